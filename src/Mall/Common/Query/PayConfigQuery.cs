/*
 * Plain holder of IDs and a pay type for pay-configuration lookups. Unlike the other query classes
 * here, it has no base class and takes no role, and every value starts at 0.
 */
namespace ObteLix.O2O.Mall.Common.Query
{
    public class PayConfigQuery
    {
        private long iD;
        private long companyID;
        private long precinctID;
        private long shopID;
        private int payType;

        public long ID
        {
            get { return iD; }
            set { iD = value; }
        }

        public long CompanyID
        {
            get { return companyID; }
            set { companyID = value; }
        }

        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        public long ShopID
        {
            get { return shopID; }
            set { shopID = value; }
        }

        public int PayType
        {
            get { return payType; }
            set { payType = value; }
        }
    }
}
