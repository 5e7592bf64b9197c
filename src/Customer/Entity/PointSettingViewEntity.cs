/*
 * Gathers all the points rules into one object, with one string property per rule plus the ID of
 * the user who saves them. OwnerService reads the whole object through GetPointSettingView and
 * writes it back whole through SavePointSetting.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Customer.Entity
{
    public class PointSettingViewEntity : NSEntityBase
    {
        /// <summary>
        /// 设置人ID
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// Every rule value is a string, so a blank or non-numeric entry is accepted here. Any
        /// parsing or range check has to happen before saving or wherever the value is used.
        /// </summary>
        private string _RegisterPoint;
        /// <summary>
        /// 注册
        /// </summary>
        public string RegisterPoint
        {
            get { return _RegisterPoint; }
            set { _RegisterPoint = value; }
        }
        private string _LoginPoint;
        /// <summary>
        /// 每次登录
        /// </summary>
        public string LoginPoint
        {
            get { return _LoginPoint; }
            set { _LoginPoint = value; }
        }
        private string _BuyPoint;
        /// <summary>
        /// 每元购物
        /// </summary>
        public string BuyPoint
        {
            get { return _BuyPoint; }
            set { _BuyPoint = value; }
        }
        private string _ReplyProductPoint;
        /// <summary>
        /// 每次点评
        /// </summary>
        public string ReplyProductPoint
        {
            get { return _ReplyProductPoint; }
            set { _ReplyProductPoint = value; }
        }
        private string _PubTopicPoint;
        /// <summary>
        /// 每次发帖
        /// </summary>
        public string PubTopicPoint
        {
            get { return _PubTopicPoint; }
            set { _PubTopicPoint = value; }
        }
        private string _ReplyTopicPoint;
        /// <summary>
        /// 每次跟帖
        /// </summary>
        public string ReplyTopicPoint
        {
            get { return _ReplyTopicPoint; }
            set { _ReplyTopicPoint = value; }
        }
    }
}
