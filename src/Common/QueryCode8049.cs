/*
 * Holds owner and shop IDs, a long product ID and a count, each behind a plain get/set pair.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 购物车添加
    /// </summary>
    public class QueryCode8049
    {
        private int ownerID;
        private int shopID;
        private long productID;
        /// <summary>
        /// The count is a string here, unlike the int count in QueryCode8054, so this class neither
        /// parses nor range-checks it.
        /// </summary>
        private string productCount;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public int ShopID
        {
            get { return shopID; }
            set { shopID = value; }
        }
        public long ProductID
        {
            get { return productID; }
            set { productID = value; }
        }
        public string ProductCount
        {
            get { return productCount; }
            set { productCount = value; }
        }
    }
}
