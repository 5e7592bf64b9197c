/*
 * Carries one owner's account, profile, balance, points and current address data, plus counters
 * for products and orders. Most members are get/set pairs over private fields with no checks.
 * AddressStatusName is the only computed member, and it turns the AddressStatus enum into display
 * text. OwnerService hands these objects out from Get and GetList, and it reads MobilePhone from
 * one when syncing an address to a company server.
 */
using System;
using COSystemLib.Base;
using ObteLix.O2O.Customer.Common.Enum;

namespace ObteLix.O2O.Customer.Entity
{
    public class OwnerEntity : NSEntityBase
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
        /// PrecinctID links the owner to a residential area. PrecinctName and HouseName are
        /// separate strings, and nothing here keeps them in step with PrecinctID or AddressID.
        /// </summary>
        private int _PrecinctID;
        /// <summary>
        /// 住宅小区
        /// </summary>
        public int PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        /// <summary>
        /// Account and MobilePhone are separate fields. OwnerService.AddOwnerAddress sends
        /// MobilePhone, not Account, to the company server to identify the owner.
        /// </summary>
        private string _Account;
        /// <summary>
        /// Account
        /// </summary>
        public string Account
        {
            get { return _Account; }
            set { _Account = value; }
        }
        private string _MobilePhone;
        /// <summary>
        /// MobilePhone
        /// </summary>
        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }
        private string _Password;
        /// <summary>
        /// Password
        /// </summary>
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }
        private string _NickName;
        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName
        {
            get { return _NickName; }
            set { _NickName = value; }
        }
        private string _OwnerName;
        /// <summary>
        /// 姓名
        /// </summary>
        public string OwnerName
        {
            get { return _OwnerName; }
            set { _OwnerName = value; }
        }
        private int _Sex;
        /// <summary>
        /// 性别
        /// </summary>
        public int Sex
        {
            get { return _Sex; }
            set { _Sex = value; }
        }
        /// <summary>
        /// Birthday and the other DateTime members are non-nullable. An owner with no value loaded
        /// therefore reads as DateTime.MinValue rather than null, so test for that before showing
        /// or comparing dates.
        /// </summary>
        private DateTime _Birthday;
        /// <summary>
        /// Birthday
        /// </summary>
        public DateTime Birthday
        {
            get { return _Birthday; }
            set { _Birthday = value; }
        }
        private long _HeadPicID;
        /// <summary>
        /// 头像
        /// </summary>
        public long HeadPicID
        {
            get { return _HeadPicID; }
            set { _HeadPicID = value; }
        }
        private DateTime _LastReadDate;
        /// <summary>
        /// LastReadDate
        /// </summary>
        public DateTime LastReadDate
        {
            get { return _LastReadDate; }
            set { _LastReadDate = value; }
        }
        private DateTime _LastLaunchDate;
        /// <summary>
        /// LastLaunchDate
        /// </summary>
        public DateTime LastLaunchDate
        {
            get { return _LastLaunchDate; }
            set { _LastLaunchDate = value; }
        }
        private DateTime _CreateTime;
        /// <summary>
        /// CreateTime
        /// </summary>
        public DateTime CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
        /// <summary>
        /// TotalBalance is the numeric balance. TotalBalanceForShow is a separate string that this
        /// class does not derive from it, so changing one leaves the other as it was.
        /// </summary>
        private decimal _TotalBalance;
        /// <summary>
        /// 余额
        /// </summary>
        public decimal TotalBalance
        {
            get { return _TotalBalance; }
            set { _TotalBalance = value; }
        }
        /// <summary>
        /// Points are whole numbers, which matches the int amounts in OwnerPointRecordEntity.
        /// </summary>
        private int _TotalPoint;
        /// <summary>
        /// 积分
        /// </summary>
        public int TotalPoint
        {
            get { return _TotalPoint; }
            set { _TotalPoint = value; }
        }
        private int _AddressID;
        /// <summary>
        /// 地址ID
        /// </summary>
        public int AddressID
        {
            get { return _AddressID; }
            set { _AddressID = value; }
        }
        private string _PrecinctName;
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName
        {
            get { return _PrecinctName; }
            set { _PrecinctName = value; }
        }
        private string _HouseName;
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }
        /// <summary>
        /// OwnerService.ChangeAddressStatus changes this status through the dao.
        /// OwnerService.AddOwnerAddress starts it at 未认证 unless a company server returns another
        /// value.
        /// </summary>
        private AddressStatus _AddressStatus;
        /// <summary>
        /// 地址认证状态
        /// </summary>
        public AddressStatus AddressStatus
        {
            get { return _AddressStatus; }
            set { _AddressStatus = value; }
        }

        /// <summary>
        /// 地址认证状态名
        /// </summary>
        public string AddressStatusName
        {
            // Returns an empty string for AddressStatus.None and otherwise the enum member's name
            // from ToString; for example, AddressStatus.未认证 gives "未认证". A numeric value with no
            // defined member would come back as its digits. There is no setter, so the result
            // always follows the current AddressStatus.
            get
            {
                if (this.AddressStatus == Common.Enum.AddressStatus.None)
                {
                    return "";
                }
                else
                {
                    return this.AddressStatus.ToString();
                }
            }
        }
        /// <summary>
        /// LastActiveTime is kept apart from LastLaunchDate and LastReadDate, and this class
        /// updates none of them itself.
        /// </summary>
        private DateTime _LastActiveTime;

        /// <summary>
        /// 最近登录时间，区分用户活跃度
        /// </summary>
        public DateTime LastActiveTime
        {
            get { return _LastActiveTime; }
            set { _LastActiveTime = value; }
        }

        private string _TotalBalanceForShow;
        /// <summary>
        /// 用于显示余额
        /// </summary>
        public string TotalBalanceForShow
        {
            get { return _TotalBalanceForShow; }
            set { _TotalBalanceForShow = value; }
        }

        /// <summary>
        /// prudocutCount, orderCount and OrderChargeSum are aggregate figures carried with the
        /// owner. Nothing in this class computes them, so they stay at zero unless the code that
        /// loads the owner fills them.
        /// </summary>
        private int _prudocutCount;
        /// <summary>
        /// 总商品数量
        /// </summary>
        public int prudocutCount
        {
            get { return _prudocutCount; }
            set { _prudocutCount = value; }
        }

        private int _orderCount;
        /// <summary>
        /// 订购次数
        /// </summary>
        public int orderCount
        {
            get { return _orderCount; }
            set { _orderCount = value; }
        }

        private decimal _OrderChargeSum;
        /// <summary>
        /// 订购总金额
        /// </summary>
        public decimal OrderChargeSum
        {
            get { return _OrderChargeSum; }
            set { _OrderChargeSum = value; }
        }
    }
}
