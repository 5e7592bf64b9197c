
/*
 * Pairs an owner ID and a long product ID with an int count. Nothing prevents a zero or negative
 * count.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8054
    {
        private int ownerID;
        private long productID;
        /// <summary>
        /// Defaults to 0 when never set.
        /// </summary>
        private int productCount;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public long ProductID
        {
            get { return productID; }
            set { productID = value; }
        }
        public int ProductCount
        {
            get { return productCount; }
            set { productCount = value; }
        }
    }
}
