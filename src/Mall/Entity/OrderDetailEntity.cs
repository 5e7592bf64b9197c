using System;

namespace ObteLix.O2O.Mall.Entity
{
    /// <summary>
    /// 订单详细业务实体
    /// </summary>
    public class OrderDetailEntity : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// ID
        /// </summary>
        private Int64 _iD;
        /// <summary>
        /// 订单ID
        /// </summary>
        private Int64 _orderID;
        /// <summary>
        /// 产品ID
        /// </summary>
        private Int64 _productID;
        /// <summary>
        /// 定价
        /// </summary>
        private decimal _price;
        /// <summary>
        /// 数量
        /// </summary>
        private Int32 _count;
        /// <summary>
        /// 创建时间
        /// </summary>
        private DateTime _createDate;
        /// <summary>
        /// 是否取消
        /// </summary>
        private Int32 _isCanceled;
        /// <summary>
        /// 产品名称
        /// </summary>
        private String _productName;

        /// <summary>
        /// ID
        /// </summary>
        public Int64 ID
        {
            // One product line of an order: unit price, quantity and the product's name and unit
            // at the time of the order.
            get { return _iD; }
            set { _iD = value; }
        }
        /// <summary>
        /// 订单ID
        /// </summary>
        public Int64 OrderID
        {
            get { return _orderID; }
            set { _orderID = value; }
        }
        /// <summary>
        /// 产品ID
        /// </summary>
        public Int64 ProductID
        {
            get { return _productID; }
            set { _productID = value; }
        }
        /// <summary>
        /// 定价
        /// </summary>
        public decimal Price
        {
            // Unit price for this line; a line total is Price times Count, e.g. 12.50 × 3 = 37.50,
            // and is not stored here.
            get { return _price; }
            set { _price = value; }
        }
        /// <summary>
        /// 数量
        /// </summary>
        public Int32 Count
        {
            get { return _count; }
            set { _count = value; }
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
        public Int32 IsCanceled
        {
            // Cancellation flag stored as a number, unlike the text flag used for activity
            // sign-ups.
            get { return _isCanceled; }
            set { _isCanceled = value; }
        }
        /// <summary>
        /// 产品名称
        /// </summary>
        public String ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }

        /// <summary>
        /// Despite its name, this field holds the product's unit, as its property comment says.
        /// </summary>
        private String _company;
        /// <summary>
        /// 产品单位
        /// </summary>
        public String Company
        {
            get { return _company; }
            set { _company = value; }
        }
    }
}
