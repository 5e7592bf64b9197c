/*
 * Holds one reply row as get/set properties on NSEntityBase, with TopicID and ReplyID as separate
 * long fields beside its own ID. Like the topic entity, it carries owner name and mobile next to
 * OwnerID without tying them together.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Community.Entity
{
    public class TopicReplyEntity : NSEntityBase
    {
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        private long _TopicID;

        public long TopicID
        {
            get { return _TopicID; }
            set { _TopicID = value; }
        }
        /// <summary>
        /// ReplyID is stored independently of ID and TopicID; the class does not check how they
        /// relate.
        /// </summary>
        private long _ReplyID;

        public long ReplyID
        {
            get { return _ReplyID; }
            set { _ReplyID = value; }
        }
        private string _Content;

        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        private long _OwnerID;

        public long OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }
        /// <summary>
        /// A string timestamp, passed through without parsing.
        /// </summary>
        private string _CreateTime;

        public string CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }

        private string _OwnerName;

        public string OwnerName
        {
            get { return _OwnerName; }
            set { _OwnerName = value; }
        }

        private string _OwnerMobile;

        public string OwnerMobile
        {
            get { return _OwnerMobile; }
            set { _OwnerMobile = value; }
        }
        /// <summary>
        /// An int, not a bool; any integer is kept as assigned.
        /// </summary>
        private int _isBlack;

        public int isBlack
        {
            get { return _isBlack; }
            set { _isBlack = value; }
        }
    }
}
