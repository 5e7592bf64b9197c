/*
 * Paging query for the entries of one activity, chosen by ActivityID, with the role passed to
 * QueryBase.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Mall.Common.Query
{
    public class ActivityJoinQuery : QueryBase
    {
        private long activityID;

        public ActivityJoinQuery(AccountRole role)
            : base(role)
        {
        }


        public long ActivityID
        {
            get { return activityID; }
            set { activityID = value; }
        }
    }
}
