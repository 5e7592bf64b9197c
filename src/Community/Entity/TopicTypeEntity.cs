/*
 * Holds one topic type row on NSEntityBase: a long ID and picture ID, plus a name, two description
 * strings and a string creation time. Each is a plain get/set pair with no checks.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Community.Entity
{
    public class TopicTypeEntity : NSEntityBase
    {
        private long _ID;

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _TypeDescription;

        public string TypeDescription
        {
            get { return _TypeDescription; }
            set { _TypeDescription = value; }
        }
        private string _ContentDescription;

        public string ContentDescription
        {
            get { return _ContentDescription; }
            set { _ContentDescription = value; }
        }
        private string _Name;

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        /// <summary>
        /// A long picture reference that is 0 when unset; the class does not resolve it.
        /// </summary>
        private long _PicID;

        public long PicID
        {
            get { return _PicID; }
            set { _PicID = value; }
        }
        private string _CreateTime;

        public string CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
    }
}
