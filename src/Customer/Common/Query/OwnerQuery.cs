/*
 * Adds an address status filter to QueryBase, set to AddressStatus.None when the query is built.
 */
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Customer.Common.Enum;

namespace ObteLix.O2O.Customer.Common.Query
{
    public class OwnerQuery : QueryBase
    {
        private AddressStatus _AddressStatus;

        public OwnerQuery(AccountRole role) : base(role) 
        {
            // Set explicitly because an enum field otherwise starts at the member whose value is
            // zero, which need not be None.
            AddressStatus = AddressStatus.None;
        }
        /// <summary>
        /// 状态
        /// </summary>
        public AddressStatus AddressStatus
        {
            get { return _AddressStatus; }
            set { _AddressStatus = value; }
        }
    }
}
