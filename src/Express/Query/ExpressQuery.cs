/*
 * Holds the filter values that ExpressDao.GetList reads for a parcel search, plus the account role
 * passed to QueryBase. A null or empty string turns its filter off.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Express.Query
{
    public class ExpressQuery : QueryBase
    {
        private string companyName;
        private string expressOrderNo;
        private string userMobile;
        private string userName;
        private string _address;
        private string status;

        /// <summary>
        /// A role is required because GetList reads query.Role for the admin check and the precinct
        /// list.
        /// </summary>
        public ExpressQuery(AccountRole role)
            : base(role)
        {
        }

        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        public string ExpressOrderNo
        {
            get { return expressOrderNo; }
            set { expressOrderNo = value; }
        }

        public string UserMobile
        {
            get { return userMobile; }
            set { userMobile = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public string address
        {
            get { return _address; }
            set { _address = value; }
        }

        /// <summary>
        /// Compared for equality, so it must hold the status number as text, such as "1" or "2".
        /// </summary>
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

    }
}
