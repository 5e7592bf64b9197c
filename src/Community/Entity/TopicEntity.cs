/*
 * Holds one community topic row as get/set properties over private fields, on top of NSEntityBase.
 * No setter checks, converts or links any value, so whatever the caller assigns is read back
 * unchanged.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Community.Entity
{
    public class TopicEntity : NSEntityBase
    {
        /// <summary>
        /// Identifiers are long, so they are 0 on a new instance until set.
        /// </summary>
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private long _OwnerID;

        public long OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }
        private long _PrecinctID;

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        private long _TypeID;

        public long TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }
        private string _Title;

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }
        private string _Content;

        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }
        private long _PicID;

        public long PicID
        {
            get { return _PicID; }
            set { _PicID = value; }
        }
        /// <summary>
        /// Kept as a string, not a DateTime, so its format is whatever the producer writes; no
        /// parsing happens here.
        /// </summary>
        private string _CreateTime;

        public string CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }

        /// <summary>
        /// Name and mobile sit beside OwnerID and PrecinctID, but nothing in the class keeps them
        /// in step with those IDs.
        /// </summary>
        private string _PrecinctName;

        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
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
        /// The counts are plain ints that this class never increments; they hold only the number
        /// assigned to them.
        /// </summary>
        private int _CommendSum;

        public int CommendSum
        {
            get { return _CommendSum; }
            set { _CommendSum = value; }
        }
        private int _replySum;
        /// <summary>
        /// 留言数
        /// </summary>
        public int replySum
        {
            get { return _replySum; }
            set { _replySum = value; }
        }

        /// <summary>
        /// An int rather than a bool, so any integer value is accepted and stored as given.
        /// </summary>
        private int _isBlack;

        public int isBlack
        {
            get { return _isBlack; }
            set { _isBlack = value; }
        }
        
    }
}
