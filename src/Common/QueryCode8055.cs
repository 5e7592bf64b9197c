
/*
 * Holds an owner ID and a shop ID. Both are ints that default to 0 when a caller leaves them
 * unset.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 购物车数量
    /// </summary>
    public class QueryCode8055
    {
        private int ownerID;
        private int shopID;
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
    }
}
