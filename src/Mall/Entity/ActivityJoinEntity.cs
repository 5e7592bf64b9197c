using System;

namespace ObteLix.O2O.Mall.Entity
{
    /// <summary>
    /// 加入活动业务实体类
    /// </summary>
    public class ActivityJoinEntity : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 活动报名ID
        /// </summary>
        private Int64 _iD;
        /// <summary>
        /// 活动ID
        /// </summary>
        private Int64 _ownerID;
        /// <summary>
        /// 联系电话
        /// </summary>
        private String _contactMobile;
        /// <summary>
        /// 联系人
        /// </summary>
        private String _contactName;
        /// <summary>
        /// 备忘
        /// </summary>
        private String _memo;
        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime _createDate;
        /// <summary>
        /// 是否取消
        /// </summary>
        private String _isCancel;

        /// <summary>
        /// 活动报名ID
        /// </summary>
        public Int64 ID
        {
            // One person's sign-up for an activity, with contact details.
            get { return _iD; }
            set { _iD = value; }
        }
        /// <summary>
        /// 活动ID
        /// </summary>
        public Int64 OwnerID
        {
            // Holds the ID of the activity this sign-up belongs to.
            get { return _ownerID; }
            set { _ownerID = value; }
        }
        /// <summary>
        /// 联系电话
        /// </summary>
        public String ContactMobile
        {
            get { return _contactMobile; }
            set { _contactMobile = value; }
        }
        /// <summary>
        /// 联系人
        /// </summary>
        public String ContactName
        {
            get { return _contactName; }
            set { _contactName = value; }
        }
        /// <summary>
        /// 备忘
        /// </summary>
        public String Memo
        {
            get { return _memo; }
            set { _memo = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }
        /// <summary>
        /// 是否取消
        /// </summary>
        public String isCancel
        {
            // Cancellation flag kept as text and named with a lowercase first letter; renaming it
            // would change the column name it maps to.
            get { return _isCancel; }
            set { _isCancel = value; }
        }
    }
}
