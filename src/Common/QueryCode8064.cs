
/*
 * Wraps one long order ID. Any value is accepted, including 0 or a negative number.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 确认收货
    /// </summary>
    public class QueryCode8064
    {
        private long orderID;
        public long OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }
    }
}
