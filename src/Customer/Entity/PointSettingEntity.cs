/*
 * Represents one named points setting as a key/value pair of strings, with its own ID and creation
 * time. The value is not typed, so reading it as a number means parsing SettingValue wherever it
 * is used.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Customer.Entity
{
    public class PointSettingEntity : NSEntityBase
    {
        private long _ID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private string _SettingName;
        /// <summary>
        /// SettingName
        /// </summary>
        public string SettingName
        {
            get { return _SettingName; }
            set { _SettingName = value; }
        }
        /// <summary>
        /// SettingKey and SettingName are independent strings. Nothing here requires a key to be
        /// present or unique.
        /// </summary>
        private string _SettingKey;
        /// <summary>
        /// SettingKey
        /// </summary>
        public string SettingKey
        {
            get { return _SettingKey; }
            set { _SettingKey = value; }
        }
        private string _SettingValue;
        /// <summary>
        /// SettingValue
        /// </summary>
        public string SettingValue
        {
            get { return _SettingValue; }
            set { _SettingValue = value; }
        }
        private string _CreateTime;
        /// <summary>
        /// CreateTime
        /// </summary>
        public string CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
    }
}
