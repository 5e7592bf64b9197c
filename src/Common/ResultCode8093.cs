/*
 * Holds an owner's name and mobile phone with one house's name and number.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8093
    {
        /// <summary>
        /// 业主姓名
        /// </summary>
        private string customerName;
        public string CustomerName
        {
            get { return customerName; }
            set { customerName = value; }
        }

        /// <summary>
        /// 电话号码
        /// </summary>
        private string mobilePhone;
        /// <summary>
        /// A string, so leading zeros and a "+" prefix are kept as written.
        /// </summary>
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }

        /// <summary>
        /// 房屋名称
        /// </summary>
        private string houseName;
        public string HouseName
        {
            get { return houseName; }
            set { houseName = value; }
        }

        /// <summary>
        /// 房屋编号
        /// </summary>
        private long houseID;
        /// <summary>
        /// Nothing ties this number to HouseName; each is set separately.
        /// </summary>
        public long HouseID
        {
            get { return houseID; }
            set { houseID = value; }
        }
    }
}
