/*
 * Same shape as the balance query: an int OwnerID filter, 0 until set, on top of the role-bound
 * QueryBase.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Customer.Common.Query
{
    /// <summary>
    /// 余额积分查询
    /// </summary>
    public class CustomerPointQuery : QueryBase
    {
        private int _OwnerID;

        public CustomerPointQuery(AccountRole role) : base(role) { }

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }
    }
}
