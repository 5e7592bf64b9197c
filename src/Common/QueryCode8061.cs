
/*
 * Holds a long owner ID, an order status string and paging values. The page fields are plain ints
 * with no range checks.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 订单列表查询
    /// </summary>
    public class QueryCode8061
    {
        private long ownerID;
        private string orderStatus;
        /// <summary>
        /// This class does not fix whether page counting starts at 0 or 1, and both paging fields
        /// default to 0.
        /// </summary>
        private int pageIndex;
        private int pageSize;
        public long OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public string OrderStatus
        {
            get { return orderStatus; }
            set { orderStatus = value; }
        }
        public int PageIndex
        {
            get { return pageIndex; }
            set { pageIndex = value; }
        }
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; }
        }
    }
}
