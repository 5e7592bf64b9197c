/*
 * Carries one parcel record from O2O_Express_Order between ExpressDao and its callers, as private
 * fields behind plain get/set properties. Times are held as strings rather than DateTime values.
 * StatusForShow turns the numeric status into the label users see. The class derives from
 * NSEntityBase, and ExpressDao builds NSList collections of it from query result tables.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Express.Entity
{
    public class ExpressEntity : NSEntityBase
    {
        /// <summary>
        /// 物业公司ID
        /// </summary>
        private long companyID;

        /// <summary>
        /// 快递公司
        /// </summary>
        private string companyName;

        /// <summary>
        /// 快递单号
        /// </summary>
        private string expressOrderNo;

        /// <summary>
        /// 用户手机
        /// </summary>
        private string userMobile;

        /// <summary>
        /// 用户姓名
        /// </summary>
        private string userName;

        /// <summary>
        /// 地址描述
        /// </summary>
        private string _address;

        /// <summary>
        /// 状态：1未取件 2 已取件
        /// </summary>
        private int status;

        /// <summary>
        /// 送达时间
        /// </summary>
        private string arriveTime;

        /// <summary>
        /// 领取时间
        /// </summary>
        private string takeTime;

        /// <summary>
        /// 创建时间
        /// </summary>
        private string createTime;

        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID { get; set; }

        /// <summary>
        /// ExpressDao.Add stores 0 in this column whatever this property holds.
        /// </summary>
        public long CompanyID
        {
            get { return companyID; }
            set { companyID = value; }
        }

        public string CompanyName
        {
            get { return companyName; }
            set { companyName = value; }
        }

        public string ExpressOrderNo
        {
            get { return expressOrderNo; }
            set { expressOrderNo = value; }
        }

        public string UserMobile
        {
            get { return userMobile; }
            set { userMobile = value; }
        }

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }

        public string address
        {
            get { return _address; }
            set { _address = value; }
        }

        /// <summary>
        /// ExpressDao.Add ignores this value and stores 1; ExpressDao.ChangeStatus is the only
        /// shown path that sets 2.
        /// </summary>
        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Set by the database with getdate() when a parcel is added; GetList filters on this
        /// column by date range.
        /// </summary>
        public string ArriveTime
        {
            get { return arriveTime; }
            set { arriveTime = value; }
        }

        public string TakeTime
        {
            get { return takeTime; }
            set { takeTime = value; }
        }

        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }

        /// <summary>
        /// Any status other than 2, including 0 on a newly created entity, shows as 未取件.
        /// </summary>
        public string StatusForShow
        {
            get
            {
                if (this.Status == 2) { return "已取件"; }
                else { return "未取件"; }
            }
        }

    }
}
