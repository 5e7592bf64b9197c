
/*
 * Identifies one product for one owner through an int owner ID and a long product ID, with plain
 * accessors.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 购物车删除
    /// </summary>
    public class QueryCode8057
    {
        private int ownerID;
        private long productID;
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
    }
}
