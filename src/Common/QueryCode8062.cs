
/*
 * Carries a single long order ID through a plain property; it is 0 until set.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 订单详细
    /// </summary>
    public class QueryCode8062
    {
        private long orderID;
        public long OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }
    }
}
