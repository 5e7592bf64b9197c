/*
 * Lists order states, with None as zero, so an unset value means no status.
 */
namespace ObteLix.O2O.Mall.Common.Enum
{
    /// <summary>
    /// 订单状态
    /// </summary>
    public enum OrderStatus
    {
        None = 0,
        待付款 = 1,
        待发货 = 2,
        已发货 = 3,
        已签收 = 4,
        退款中 = 5,
        已退款 = 6,
        已取消 = 7,
        待确认 = 8
    }
}
