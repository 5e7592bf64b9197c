
/*
 * Holds one long order ID in a settable property, with no checks.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 催单
    /// </summary>
    public class QueryCode8066
    {
        private long orderID;
        public long OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }
    }
}
