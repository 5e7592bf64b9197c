/*
 * Extends QueryBase with a TopicID filter that stays 0 until set; the role goes straight to the
 * base constructor.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Community.Query
{
    public class TopicReplyQuery : QueryBase
    {
        private int _TopicID;

        public int TopicID
        {
            get { return _TopicID; }
            set { _TopicID = value; }
        }

        public TopicReplyQuery(AccountRole role) : base(role) { }
    }
}
