
/*
 * Pairs a long order ID with a byte pay type. The byte limits the code to 0 through 255, and
 * nothing narrows it further.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 订单支付方式修改
    /// </summary>
    public class QueryCode8065
    {
        private long orderID;
        private byte payType;
        public long OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }
        public byte PayType
        {
            get { return payType; }
            set { payType = value; }
        }
    }
}
