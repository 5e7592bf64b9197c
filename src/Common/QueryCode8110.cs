/*
 * Holds owner, precinct and shop IDs as ints behind plain accessors. Each defaults to 0, and none
 * is range-checked or validated.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 商品购物车查询
    /// </summary>
    public class QueryCode8110
    {
        private int ownerID;
        private int precinctID;
        private int shopID;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        public int ShopID
        {
            get { return shopID; }
            set { shopID = value; }
        }
    }
}
