/*
 * Holds a topic ID, a reply ID and an owner ID as longs, plus a content string; this class neither
 * validates nor requires any field.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8098
    {
        long topicID;

        public long TopicID
        {
            get { return topicID; }
            set { topicID = value; }
        }

        long replyID;

        public long ReplyID
        {
            get { return replyID; }
            set { replyID = value; }
        }

        long ownerID;

        public long OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        string content;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }
    }
}
