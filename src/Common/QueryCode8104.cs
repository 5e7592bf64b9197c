/*
 * Pairs a reply ID with an owner ID, both long and defaulting to 0.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8104
    {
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
        
    }
}
