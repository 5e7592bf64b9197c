/*
 * Describes one order as a flat set of read/write properties plus a list of OrderDetail lines,
 * each with a product, price, count, picture and IsCommented value. Status, pay type and pay mold
 * each appear twice, as a numeric code and a separate name string, and the class never derives one
 * from the other. Money fields are decimal and times are kept as unparsed strings. The detail list
 * is held by reference, so its contents belong to whoever built it.
 */
using System;
using System.Collections.Generic;

namespace ObteLix.O2O.Common
{
    public class ResultCode8061
    {
        /// <summary>
        /// This is a long, matching ResultCode8060.OrderID, so an ID taken from there can be stored
        /// here without narrowing.
        /// </summary>
        private long _orderID;
        private string _orderNo;
        /// <summary>
        /// The status code is a byte limited to 0 to 255. OrderStatusName is set separately and is
        /// not checked against it.
        /// </summary>
        private byte _orderStatus;
        private string _orderStatusName;
        private int _shopID;
        private string _shopName;
        private int _shopType;
        /// <summary>
        /// ChargeSum and ActualChargeSum are independent decimals. The class does not compute one
        /// from the other or from UseBalance and UsePoint, so a caller wanting, say, 100.00 charged
        /// and 80.00 actual must set both.
        /// </summary>
        private decimal _chargeSum;
        private decimal _actualChargeSum;
        /// <summary>
        /// This byte code has a parallel PayTypeName string and is distinct from the int
        /// PayMold/PayMoldName pair. The two pairs are stored separately and never cross-checked.
        /// </summary>
        private byte _payType;
        private string _payTypeName;
        /// <summary>
        /// CreateTime and DealTime are strings, so no date format is enforced or parsed here.
        /// Comparing or sorting them requires the caller to parse them first.
        /// </summary>
        private string _createTime;
        private string _dealTime;
        private string _remark;
        private string _orderContactName;
        private string _orderContactPhone;
        /// <summary>
        /// OrderDeliveryAddress and OwnerDeliveryAddress are separate strings, so each may be set,
        /// equal to the other or null independently.
        /// </summary>
        private string _orderDeliveryAddress;
        private string _ownerDeliveryAddress;
        /// <summary>
        /// This list is null on a new instance until OrderDetail is assigned, so code that iterates
        /// it must check for null.
        /// </summary>
        private List<OrderDetail> _orderDetail;
        private int _payMold;
        private string _payMoldName;
        /// <summary>
        /// Type is a string, unlike the numeric codes above, so any text is accepted. OrderDetail
        /// has its own Type string with no link to this one.
        /// </summary>
        private string _type;
        /// <summary>
        /// UseBalance is decimal while UsePoint is int, so points are whole numbers only. Neither
        /// is validated against ChargeSum.
        /// </summary>
        private decimal _useBalance;
        private int _usePoint;

        public long OrderID
        {
            get
            {
                return this._orderID;
            }
            set
            {
                this._orderID = value;
            }
        }

        public string OrderNo
        {
            get
            {
                return this._orderNo;
            }
            set
            {
                this._orderNo = value;
            }
        }

        public byte OrderStatus
        {
            get
            {
                return this._orderStatus;
            }
            set
            {
                this._orderStatus = value;
            }
        }

        public string OrderStatusName
        {
            get
            {
                return this._orderStatusName;
            }
            set
            {
                this._orderStatusName = value;
            }
        }

        public int ShopID
        {
            get
            {
                return this._shopID;
            }
            set
            {
                this._shopID = value;
            }
        }
        public string ShopName
        {
            get
            {
                return this._shopName;
            }
            set
            {
                this._shopName = value;
            }
        }

        public int ShopType
        {
            get
            {
                return this._shopType;
            }
            set
            {
                this._shopType = value;
            }
        }

        public decimal ChargeSum
        {
            get
            {
                return this._chargeSum;
            }
            set
            {
                this._chargeSum = value;
            }
        }
        public decimal ActualChargeSum
        {
            get
            {
                return this._actualChargeSum;
            }
            set
            {
                this._actualChargeSum = value;
            }
        }

        public byte PayType
        {
            get
            {
                return this._payType;
            }
            set
            {
                this._payType = value;
            }
        }
        public string PayTypeName
        {
            get
            {
                return this._payTypeName;
            }
            set
            {
                this._payTypeName = value;
            }
        }

        public string CreateTime
        {
            get
            {
                return this._createTime;
            }
            set
            {
                this._createTime = value;
            }
        }
        public string DealTime
        {
            get
            {
                return this._dealTime;
            }
            set
            {
                this._dealTime = value;
            }
        }
        public string Remark
        {
            get
            {
                return this._remark;
            }
            set
            {
                this._remark = value;
            }
        }
        public string OrderContactName
        {
            get
            {
                return this._orderContactName;
            }
            set
            {
                this._orderContactName = value;
            }
        }
        public string OrderContactPhone
        {
            get
            {
                return this._orderContactPhone;
            }
            set
            {
                this._orderContactPhone = value;
            }
        }
        public string OrderDeliveryAddress
        {
            get
            {
                return this._orderDeliveryAddress;
            }
            set
            {
                this._orderDeliveryAddress = value;
            }
        }
        public string OwnerDeliveryAddress
        {
            get
            {
                return this._ownerDeliveryAddress;
            }
            set
            {
                this._ownerDeliveryAddress = value;
            }
        }
        public List<OrderDetail> OrderDetail
        {
            get
            {
                return this._orderDetail;
            }
            // The setter stores the caller's list reference itself, so later Add or Remove calls
            // on that list show up through this property.
            set
            {
                this._orderDetail = value;
            }
        }

        public int PayMold
        {
            get
            {
                return this._payMold;
            }
            set
            {
                this._payMold = value;
            }
        }
        public string PayMoldName
        {
            get
            {
                return this._payMoldName;
            }
            set
            {
                this._payMoldName = value;
            }
        }

        public string Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }
        public decimal UseBalance
        {
            get
            {
                return this._useBalance;
            }
            set
            {
                this._useBalance = value;
            }
        }
        public int UsePoint
        {
            get
            {
                return this._usePoint;
            }
            set
            {
                this._usePoint = value;
            }
        }
    }

    /// <summary>
    /// Describes one line of an order: a long product ID, name, decimal unit price, int count,
    /// picture URL, and IsCommented, Type and PointPrice values. No line total is computed, so a
    /// line with Price 12.50 and Count 3 yields 37.50 only if the caller multiplies.
    /// </summary>
    public class OrderDetail
    {
        private long _productID;
        private string _productName;
        private decimal _price;
        private int _count;
        private string _mainPicUrl;

        /// <summary>
        /// IsCommented is an int rather than a bool, so any int is stored. Which values mean
        /// "commented" is not defined in this class.
        /// </summary>
        private int _isCommented;
        private string _type;
        /// <summary>
        /// PointPrice is an int, so point costs are whole numbers, separate from the decimal Price
        /// on the same line.
        /// </summary>
        private int _pointPrice;

        public long ProductID
        {
            get
            {
                return this._productID;
            }
            set
            {
                this._productID = value;
            }
        }
        public string ProductName
        {
            get
            {
                return this._productName;
            }
            set
            {
                this._productName = value;
            }
        }

        public decimal Price
        {
            get
            {
                return this._price;
            }
            set
            {
                this._price = value;
            }
        }

        public int Count
        {
            get
            {
                return this._count;
            }
            set
            {
                this._count = value;
            }
        }
        public string MainPicUrl
        {
            get
            {
                return this._mainPicUrl;
            }
            set
            {
                this._mainPicUrl = value;
            }
        }

        public int IsCommented
        {
            get
            {
                return this._isCommented;
            }
            set
            {
                this._isCommented = value;
            }
        }
        public string Type
        {
            get
            {
                return this._type;
            }
            set
            {
                this._type = value;
            }
        }
        public int PointPrice
        {
            get
            {
                return this._pointPrice;
            }
            set
            {
                this._pointPrice = value;
            }
        }
    }
}
