
/*
 * Groups owner, precinct and shop IDs, all ints, as settable properties. None is checked, and each
 * is 0 until assigned.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 店铺详细
    /// </summary>
    public class QueryCode8076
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
