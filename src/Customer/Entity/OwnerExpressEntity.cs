/*
 * Describes one parcel record for an owner: the delivery company, the tracking number, the owner's
 * contact details and address, a numeric status, when the parcel arrived and was taken, and who
 * created the record. Every member is an unchecked get/set pair over a private field.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Customer.Entity
{
    public class OwnerExpressEntity : NSEntityBase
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
        /// <summary>
        /// CompanyID and CompanyName are stored side by side. The name is not looked up from the ID
        /// here, so whoever builds the record must fill both.
        /// </summary>
        private int _CompanyID;
        /// <summary>
        /// 物流公司
        /// </summary>
        public int CompanyID
        {
            get { return _CompanyID; }
            set { _CompanyID = value; }
        }
        private string _CompanyName;

        /// <summary>
        /// 物流公司名称
        /// </summary>
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }

        private string _ExpressOrderNo;
        /// <summary>
        /// 快递订单号
        /// </summary>
        public string ExpressOrderNo
        {
            get { return _ExpressOrderNo; }
            set { _ExpressOrderNo = value; }
        }
        private string _UserMobile;
        /// <summary>
        /// 业主手机号
        /// </summary>
        public string UserMobile
        {
            get { return _UserMobile; }
            set { _UserMobile = value; }
        }
        private string _UserName;
        /// <summary>
        /// 业主名称
        /// </summary>
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }
        private string _address;
        /// <summary>
        /// 地址
        /// </summary>
        public string address
        {
            get { return _address; }
            set { _address = value; }
        }
        /// <summary>
        /// Status is a raw int with no enum attached in this class, so its meaning lives with the
        /// code that sets it.
        /// </summary>
        private int _Status;
        /// <summary>
        /// 状态
        /// </summary>
        public int Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// ArriveTime, TakeTime and CreateTime are strings rather than DateTime values, so they are
        /// neither parsed nor ordered here. An empty or null TakeTime is stored just as given.
        /// </summary>
        private string _ArriveTime;
        /// <summary>
        /// 到达时间
        /// </summary>
        public string ArriveTime
        {
            get { return _ArriveTime; }
            set { _ArriveTime = value; }
        }
        private string _TakeTime;
        /// <summary>
        /// 取走时间
        /// </summary>
        public string TakeTime
        {
            get { return _TakeTime; }
            set { _TakeTime = value; }
        }
        private long _CreateUserID;
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
        }
        private string _CreateTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
    }
}
