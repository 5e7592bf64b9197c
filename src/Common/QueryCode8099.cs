/*
 * Holds topic and owner IDs as longs and an int IsCommend value.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8099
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

        /// <summary>
        /// An int flag; nothing here limits it to 0 or 1.
        /// </summary>
        int isCommend;

        public int IsCommend
        {
            get { return isCommend; }
            set { isCommend = value; }
        }
    }
}
