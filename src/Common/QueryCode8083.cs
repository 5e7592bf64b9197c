/*
 * Groups four int values (owner, product, precinct and shop IDs) into one settable object; none
 * are checked, and unset ones read as 0.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8083
    {
        int ownerID;

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        int productID;

        public int ProductID
        {
            get { return productID; }
            set { productID = value; }
        }

        int precinctID;

        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        int shopID;

        public int ShopID
        {
            get { return shopID; }
            set { shopID = value; }
        }
    }
}
