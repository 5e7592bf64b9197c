using System;

namespace ObteLix.O2O.Mall.Entity
{
    /// <summary>
    /// 活动实体
    /// </summary>
    public class ActivityEntity : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 活动ID
        /// </summary>
        private Int64 _iD;
        /// <summary>
        /// 项目ID
        /// </summary>
        private String _precinctID;
        /// <summary>
        /// 活动标题
        /// </summary>
        private String _title;
        /// <summary>
        /// 图片ID
        /// </summary>
        private Int64 _pic;
        /// <summary>
        /// 价格
        /// </summary>
        private decimal _price;
        /// <summary>
        /// 原价
        /// </summary>
        private decimal _originalPrice;
        /// <summary>
        /// 当前参加人数
        /// </summary>
        private Int32 _currentJoinSum;
        /// <summary>
        /// 人数上限
        /// </summary>
        private Int32 _maxJoinSum;
        /// <summary>
        /// 参加开始时间
        /// </summary>
        private DateTime _joinBeginTime;
        /// <summary>
        /// 参加结束时间
        /// </summary>
        private DateTime _joinEndTime;
        /// <summary>
        /// 参加说明
        /// </summary>
        private String _joinExplain;
        /// <summary>
        /// 文章创建时间
        /// </summary>
        private DateTime _createDate;
        /// <summary>
        /// 活动图片凭借
        /// </summary>
        private String _picHtml;

        /// <summary>
        /// 活动ID
        /// </summary>
        public Int64 ID
        {
            // Activity record holding pricing, a sign-up window and participant limits.
            get { return _iD; }
            set { _iD = value; }
        }
        /// <summary>
        /// 项目ID
        /// </summary>
        public String PrecinctID
        {
            // Stored as text here, while NoticeCategoryEntity keeps its precinct ID as a number.
            get { return _precinctID; }
            set { _precinctID = value; }
        }
        /// <summary>
        /// 活动标题
        /// </summary>
        public String Title
        {
            get { return _title; }
            set { _title = value; }
        }
        /// <summary>
        /// 图片ID
        /// </summary>
        public Int64 Pic
        {
            // Holds an image ID, not the image itself; PicHtml holds markup for the pictures.
            get { return _pic; }
            set { _pic = value; }
        }
        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price
        {
            get { return _price; }
            set { _price = value; }
        }
        /// <summary>
        /// 原价
        /// </summary>
        public decimal OriginalPrice
        {
            get { return _originalPrice; }
            set { _originalPrice = value; }
        }
        /// <summary>
        /// 当前参加人数
        /// </summary>
        public Int32 CurrentJoinSum
        {
            // Counts current participants; nothing in this class keeps it at or below MaxJoinSum.
            get { return _currentJoinSum; }
            set { _currentJoinSum = value; }
        }
        /// <summary>
        /// 人数上限
        /// </summary>
        public Int32 MaxJoinSum
        {
            get { return _maxJoinSum; }
            set { _maxJoinSum = value; }
        }
        /// <summary>
        /// 参加开始时间
        /// </summary>
        public DateTime JoinBeginTime
        {
            // Nothing here checks that JoinBeginTime comes before JoinEndTime.
            get { return _joinBeginTime; }
            set { _joinBeginTime = value; }
        }
        /// <summary>
        /// 参加结束时间
        /// </summary>
        public DateTime JoinEndTime
        {
            get { return _joinEndTime; }
            set { _joinEndTime = value; }
        }
        /// <summary>
        /// 参加说明
        /// </summary>
        public String JoinExplain
        {
            get { return _joinExplain; }
            set { _joinExplain = value; }
        }
        /// <summary>
        /// 文章创建时间
        /// </summary>
        public DateTime CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }
        /// <summary>
        /// 活动图片凭借
        /// </summary>
        public String PicHtml
        {
            get { return _picHtml; }
            set { _picHtml = value; }
        }
    }
}
