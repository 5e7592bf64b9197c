
/*
 * Holds only a long order ID behind a get/set pair, with no validation.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 取消订单
    /// </summary>
    public class QueryCode8063
    {
        private long orderID;
        public long OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }
    }
}
