/*
 * Holds one mall order as a mutable record: keys, status, amounts, payment details, contact and
 * delivery data, a distribution window, shop info and its line items in Details. Every stored
 * value sits in a private field behind a plain get/set property with no validation, so any value
 * is kept as given, including null or negative ones. A few read-only properties compute display
 * text or totals from other members on each read. They always reflect whatever was last set, so no
 * call order is needed.
 */
using System;
using System.Collections.Generic;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Common.Enum;
namespace ObteLix.O2O.Mall.Entity
{
    /// <summary>
    /// No constructor is declared, so until set every field holds its type default: zero for
    /// numbers and enums, null for strings and Details, and DateTime.MinValue for the dates.
    /// </summary>
    public class OrderEntity : NSEntityBase
    {
        #region 变量

        /// <summary>
        /// ID is a long while ShopID, OwnerID and the address and distribution-way keys are int, so
        /// copying ID into any of those needs an explicit cast.
        /// </summary>
        private long _id;
        private int _userDeliveryAddressID;
        private int _shopID;
        private string _orderNo;
        private int _ownerID;
        private OrderStatus _orderStatus;
        private decimal _chargeSum;
        private decimal _actualChargeSum;
        private string _remark;
        private PayType _payType;
        private string _payCode;
        private string _orderContactName;
        private string _orderContactPhone;
        private string _orderDeliveryAddress;
        private string _orderDeliveryArea;
        private int _distributionWayID;
        private string _distributionWayTypeName;
        /// <summary>
        /// The distribution fee is kept as text, not decimal, so it never enters ChargeSumForShow
        /// or any other sum in this class and must be parsed before arithmetic.
        /// </summary>
        private string _distributionWayFee;
        private int _distributionType;
        /// <summary>
        /// The distribution window is split into two date values and two time values, all DateTime;
        /// nothing in this class ties them together or requires start to come before end.
        /// </summary>
        private DateTime _distributionStartDate;
        private DateTime _distributionEndDate;
        private DateTime _distributionStartTime;
        private DateTime _distributionEndTime;
        /// <summary>
        /// IsShow and IsCanceled are ints used as flags; any int is accepted, so code reading them
        /// should not assume only 0 or 1.
        /// </summary>
        private int _isShow;
        private int _isCanceled;
        private DateTime _createTime;
        private PayMold _payMold;
        private string _processContent;
        private long _processPicID;
        private decimal _useBalance;
        private decimal _usePoint;
        private string _picHtml;
        private string _shopName;
        private string _shopPhone;
        private string _account;
        #endregion

        #region 属性
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public int UserDeliveryAddressID
        {
            get { return _userDeliveryAddressID; }
            set { _userDeliveryAddressID = value; }
        }

        public int ShopID
        {
            get { return _shopID; }
            set { _shopID = value; }
        }

        public string OrderNo
        {
            get { return _orderNo; }
            set { _orderNo = value; }
        }

        public int OwnerID
        {
            get { return _ownerID; }
            set { _ownerID = value; }
        }

        public OrderStatus OrderStatus
        {
            get { return _orderStatus; }
            set { _orderStatus = value; }
        }
        /// <summary>
        /// Recomputed on every read from OrderStatus via Enum.ToString, which gives the member
        /// name, or the number as text when the value matches no named member.
        /// </summary>
        public string OrderStatusName
        {
            get { return OrderStatus.ToString(); }
        }

        public decimal ChargeSum
        {
            get { return _chargeSum; }
            set { _chargeSum = value; }
        }

        public decimal ActualChargeSum
        {
            get { return _actualChargeSum; }
            set { _actualChargeSum = value; }
        }

        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        public PayType PayType
        {
            get { return _payType; }
            set { _payType = value; }
        }
        /// <summary>
        /// Same enum-to-name rule as OrderStatusName, applied to PayType.
        /// </summary>
        public string PayTypeName
        {
            get { return PayType.ToString(); }
        }
        public string PayCode
        {
            get { return _payCode; }
            set { _payCode = value; }
        }

        public string OrderContactName
        {
            get { return _orderContactName; }
            set { _orderContactName = value; }
        }

        public string OrderContactPhone
        {
            get { return _orderContactPhone; }
            set { _orderContactPhone = value; }
        }

        public string OrderDeliveryAddress
        {
            get { return _orderDeliveryAddress; }
            set { _orderDeliveryAddress = value; }
        }

        public string OrderDeliveryArea
        {
            get { return _orderDeliveryArea; }
            set { _orderDeliveryArea = value; }
        }

        public int DistributionWayID
        {
            get { return _distributionWayID; }
            set { _distributionWayID = value; }
        }

        public string DistributionWayTypeName
        {
            get { return _distributionWayTypeName; }
            set { _distributionWayTypeName = value; }
        }

        public string DistributionWayFee
        {
            get { return _distributionWayFee; }
            set { _distributionWayFee = value; }
        }

        public int DistributionType
        {
            get { return _distributionType; }
            set { _distributionType = value; }
        }

        public DateTime DistributionStartDate
        {
            get { return _distributionStartDate; }
            set { _distributionStartDate = value; }
        }

        public DateTime DistributionEndDate
        {
            get { return _distributionEndDate; }
            set { _distributionEndDate = value; }
        }

        public DateTime DistributionStartTime
        {
            get { return _distributionStartTime; }
            set { _distributionStartTime = value; }
        }

        public DateTime DistributionEndTime
        {
            get { return _distributionEndTime; }
            set { _distributionEndTime = value; }
        }

        public int IsShow
        {
            get { return _isShow; }
            set { _isShow = value; }
        }

        public int IsCanceled
        {
            get { return _isCanceled; }
            set { _isCanceled = value; }
        }

        public DateTime CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }

        public PayMold PayMold
        {
            get { return _payMold; }
            set { _payMold = value; }
        }
        /// <summary>
        /// Returns a fixed label instead of the enum name only when nothing remains to charge but
        /// balance was used. ChargeSum 0 with UseBalance 30 gives the label, while ChargeSum 10
        /// with UseBalance 30, or ChargeSum 0 with UseBalance 0, gives PayMold.ToString().
        /// </summary>
        public string PayMoldName
        {
            get
            {
                if (_chargeSum == 0 && UseBalance > 0)
                {
                    return "余额支付";
                }
                return PayMold.ToString();
            }
        }
        public string ProcessContent
        {
            get { return _processContent; }
            set { _processContent = value; }
        }

        public long ProcessPicID
        {
            get { return _processPicID; }
            set { _processPicID = value; }
        }

        public decimal UseBalance
        {
            get { return _useBalance; }
            set { _useBalance = value; }
        }

        public decimal UsePoint
        {
            get { return _usePoint; }
            set { _usePoint = value; }
        }

        public string PicHtml
        {
            get { return _picHtml; }
            set { _picHtml = value; }
        }

        /// <summary>
        /// Display total adds the balance used back onto ChargeSum, e.g. ChargeSum 70 and
        /// UseBalance 30 show 100. UsePoint, ActualChargeSum and the distribution fee are not
        /// included.
        /// </summary>
        public decimal ChargeSumForShow
        {
            get { return ChargeSum + UseBalance; }
        }

        /// <summary>
        /// Joins area and address with one space. A null part becomes empty in C# string
        /// concatenation, so a missing area with address "X" yields " X" with a leading space.
        /// </summary>
        public string OrderDeliveryAddressFowShow
        {
            get { return OrderDeliveryArea + " " + OrderDeliveryAddress; }
        }
        public string ShopName
        {
            get { return _shopName; }
            set { _shopName = value; }
        }

        public string ShopPhone
        {
            get { return _shopPhone; }
            set { _shopPhone = value; }
        }

        public string Account
        {
            get { return _account; }
            set { _account = value; }
        }
        /// <summary>
        /// Line items are held in a list that starts null. The getter returns the stored reference
        /// itself, so adding to the returned list changes this order's items.
        /// </summary>
        private List<OrderDetailEntity> _details;
        public List<OrderDetailEntity> Details
        {
            get { return _details; }
            set { _details = value; }
        }
        #endregion
    }
}
