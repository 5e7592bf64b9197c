/*
 * Lists shop review submission states, with -1 for 未知 and 0–4 otherwise.
 */
namespace ObteLix.O2O.Mall.Common.Enum
{
    /// <summary>
    /// 店铺提交审核状态
    /// </summary>
    public enum ShopSubmitCheck
    {
        未知 = -1,
        待提交 = 0,
        已提交 = 1,
        已审核 = 2,
        已退回 = 3,
        已拒绝 = 4
    }
}
