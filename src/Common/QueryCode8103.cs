/*
 * Pairs a topic ID with an owner ID, both long; it has the same shape as QueryCode8097.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8103
    {
        long topicID;

        public long TopicID
        {
            get { return topicID; }
            set { topicID = value; }
        }

        long ownerID;

        public long OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        
    }
}
