/*
 * Lists payment modes; default(PayMold) is 在线支付, not the -1 member.
 */
namespace ObteLix.O2O.Mall.Common.Enum
{
    public enum PayMold
    {
        在线支付 = 0,
        货到付款 = 1,
        未选择支付方式 = -1
    }
}
