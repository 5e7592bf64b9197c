/*
 * Adds no filter fields of its own; the constructor only hands the account role to QueryBase.
 */
using ObteLix.O2O.Common.Query;
using COSystemLib.Base;
using ObteLix.O2O.Customer.Entity;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Community.Query
{
    public class TopicQuery : QueryBase
    {
        public TopicQuery(AccountRole role) : base(role) { }
    }
}
