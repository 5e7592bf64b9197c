using System;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Ado;

namespace ObteLix.O2O.Mall.Entity
{
    /// <summary>
    /// Entity - 商品
    /// </summary>
	public class ProductEntity : NSEntityBase
	{
        
        /// <summary>
        /// 商品ID
        /// </summary>	
	    private long _ID;
        /// <summary>
        /// 商品ID
        /// </summary>		
		public long ID
		{
			get{ return _ID; }
			set{ _ID = value; }
		}
        #region 属性说明
        /// <summary>
        /// 商城ID
        /// </summary>	
	    private int _ShopID;
        /// <summary>
        /// 商城ID
        /// </summary>		
		public int ShopID
		{
			get{ return _ShopID; }
			set{ _ShopID = value; }
		}
        /// <summary>
        /// 商城ShopCustomCagtegoryID
        /// </summary>
        public int ShopCustomCagtegoryID
        {
            // Unlike ShopID and ProductCategoryID, this is an auto-property with no backing field.
            // Any code that copies fields by reflection sees it only through the property.
            get; set;
        }
        #endregion
        #region 属性说明
        /// <summary>
        /// 商城ProductCategoryID
        /// </summary>	
        private int _ProductCategoryID;
        /// <summary>
        /// 商城ProductCategoryID
        /// </summary>		
        public int ProductCategoryID
        {
            get { return _ProductCategoryID; }
            set { _ProductCategoryID = value; }
        }
        #endregion
        #region 属性说明
        /// <summary>
        /// 商城StandardID
        /// </summary>	
	    private int _StandardID;
        /// <summary>
        /// 商城StandardID
        /// </summary>		
		public int StandardID
		{
			get{ return _StandardID; }
			set{ _StandardID = value; }
		}
        #endregion
        #region  说明
        /// <summary>
        /// 商品编码
        /// </summary>	
        private string _ProductCode;
        /// <summary>
        /// 商品编码
        /// </summary>		
		public string ProductCode
		{
            get { return _ProductCode; }
            set { _ProductCode = value; }
		}
        #endregion
        #region 名称
        /// <summary>
        /// 名称
        /// </summary>	
        private string _Name;
        /// <summary>
        /// 名称
        /// </summary>		
		public string Name
		{
            get { return _Name; }
            set { _Name = value; }
		}
        #endregion
        #region 简介
        /// <summary>
        /// 简介
        /// </summary>	
        private string _Abstract;
        /// <summary>
        /// 简介
        /// </summary>		
		public string Abstract
		{
            get { return _Abstract; }
            set { _Abstract = value; }
		}
        #endregion
        #region 图片ID
        /// <summary>
        /// 图片ID
        /// </summary>	
	    private long _PicID;
        /// <summary>
        /// 图片ID
        /// </summary>		
		public long PicID
		{
			get{ return _PicID; }
			set{ _PicID = value; }
		}
        #endregion
        #region 价格
        /// <summary>
        /// 价格
        /// </summary>	
	    private decimal _Price;
        /// <summary>
        /// 价格
        /// </summary>		
		public decimal Price
		{
			get{ return _Price; }
			set{ _Price = value; }
		}
        #endregion
        #region 会员价格
        /// <summary>
        /// 会员价格
        /// </summary>	
	    private decimal _VipPrice;
        /// <summary>
        /// 会员价格
        /// </summary>		
		public decimal VipPrice
		{
			// No rule here ties VipPrice, Price and OriginalPrice together. A member price higher
			// than Price is stored as given.
			get{ return _VipPrice; }
			set{ _VipPrice = value; }
		}
        #endregion
        #region 原始价格
        /// <summary>
        /// 原始价格
        /// </summary>	
	    private decimal _OriginalPrice;
        /// <summary>
        /// 原始价格
        /// </summary>		
		public decimal OriginalPrice
		{
			get{ return _OriginalPrice; }
			set{ _OriginalPrice = value; }
		}
        #endregion
        #region 库存
        /// <summary>
        /// 库存
        /// </summary>	
	    private int _Stock;
        /// <summary>
        /// 库存
        /// </summary>		
		public int Stock
		{
			get{ return _Stock; }
			set{ _Stock = value; }
		}
        #endregion
        #region 排序
        /// <summary>
        /// 排序
        /// </summary>	
	    private int _OrderID;
        /// <summary>
        /// 排序
        /// </summary>		
		public int OrderID
		{
			get{ return _OrderID; }
			set{ _OrderID = value; }
		}
        #endregion
        #region 成交笔数
        /// <summary>
        /// 成交笔数
        /// </summary>	
	    private int _DealCount;
        /// <summary>
        /// 成交笔数
        /// </summary>		
		public int DealCount
		{
			get{ return _DealCount; }
			set{ _DealCount = value; }
		}
        #endregion
        #region 是否上架
        /// <summary>
        /// 是否上架
        /// </summary>	
	    private int _IsShelves;
        /// <summary>
        /// 是否上架
        /// </summary>		
		public int IsShelves
		{
			// Held as an int flag rather than a bool. This class gives no rule for which values
			// count as shelved, so compare it the same way the existing callers do.
			get{ return _IsShelves; }
			set{ _IsShelves = value; }
		}
        #endregion
        #region 点评量
        /// <summary>
        /// 点评量
        /// </summary>	
	    private int _CommentCount;
        /// <summary>
        /// 点评量
        /// </summary>		
		public int CommentCount
		{
			get{ return _CommentCount; }
			set{ _CommentCount = value; }
		}
        #endregion
        #region 单位
        /// <summary>
        /// 单位
        /// </summary>	
        private string _Unit;
        /// <summary>
        /// 单位
        /// </summary>		
		public string Unit
		{
            get { return _Unit; }
            set { _Unit = value; }
		}
        #endregion
        #region 是否被取消
        /// <summary>
        /// 是否被取消
        /// </summary>	
        private int _IsCanceled;
        /// <summary>
        /// 是否被取消
        /// </summary>		
        public int IsCanceled
        {
            // An int flag like IsShelves, not a bool. Nothing in this class enforces a range on
            // it.
            get { return _IsCanceled; }
            set { _IsCanceled = value; }
        }
        #endregion
        #region 创建者
        /// <summary>
        /// 创建者
        /// </summary>	
	    private long _CreateUserID;
        /// <summary>
        /// 创建者
        /// </summary>		
		public long CreateUserID
		{
			get{ return _CreateUserID; }
			set{ _CreateUserID = value; }
		}
        #endregion
        #region 创建时间
        /// <summary>
        /// 创建时间
        /// </summary>	
        private DateTime _CreateTime;
        /// <summary>
        /// 创建时间
        /// </summary>		
        public DateTime CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
        #endregion
        #region 更新者
        /// <summary>
        /// 更新者
        /// </summary>	
        private long _UpdateUserID;
        /// <summary>
        /// 更新者
        /// </summary>		
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        #endregion
        #region 更新时间
        /// <summary>
        /// 更新时间
        /// </summary>	
        private DateTime _UpdateTime;
        /// <summary>
        /// 更新时间
        /// </summary>		
        public DateTime UpdateTime
        {
            get { return _UpdateTime; }
            set { _UpdateTime = value; }
        }
        #endregion
        #region 每人限购
        /// <summary>
        /// 每人限购
        /// </summary>	
        private int _BuyLimit;
        /// <summary>
        /// 每人限购
        /// </summary>		
        public int BuyLimit
        {
            // Stored as given. This class gives no special meaning to zero or to negative values.
            get { return _BuyLimit; }
            set { _BuyLimit = value; }
        }
        #endregion
        #region 类型 0虚拟 1实体
        /// <summary>
        /// 类型 0虚拟 1实体
        /// </summary>	
        private int _Type;
        /// <summary>
        /// 类型 0虚拟 1实体
        /// </summary>		
        public int Type
        {
            // Per the region note, 0 means virtual and 1 means physical. An int field accepts
            // other values too, and no check here rejects them.
            get { return _Type; }
            set { _Type = value; }
        }
        #endregion
        #region 物流公司类型
        /// <summary>
        /// 物流公司类型
        /// </summary>	
        private string _Company;
        /// <summary>
        /// 物流公司类型
        /// </summary>		
        public string Company
        {
            get { return _Company; }
            set { _Company = value; }
        }
        #endregion
        #region 积分抵扣
        /// <summary>
        /// 积分抵扣
        /// </summary>	
	    private int _PointPrice;
        /// <summary>
        /// 积分抵扣
        /// </summary>		
		public int PointPrice
		{
			// A points amount held as an int, separate from the decimal prices. It is never
			// converted to or from Price in this class.
			get{ return _PointPrice; }
			set{ _PointPrice = value; }
		}
        #endregion
        /// <summary>
		/// ShopName
		/// </summary>
		public string ShopName
		{
		    // ShopName, PicHtml, the category names, Content and Specifications have no backing
		    // fields. They sit beside the stored columns as extra display data.
		    get; set;
		}
        #region PicHtml
        /// <summary>
        /// PicHtml
        /// </summary>

        public string PicHtml
        {
            get; set;
        }
        #endregion
        #region 分类名
        /// <summary>
        /// 分类名
        /// </summary>
        public string ShopCustomCagtegoryName
        {
            get; set;
        }
        #endregion
        #region ProductCategoryName
        /// <summary>
		/// ProductCategoryName
		/// </summary>
		public string ProductCategoryName
		{
		    get; set;
		}
        #endregion
        #region Content
        /// <summary>
		/// Content
		/// </summary>
		public string Content
		{
		    get; set;
		}
        #endregion
        #region 规格
        /// <summary>
		/// Specifications
		/// </summary>
		public string Specifications
		{
		    get; set;
		}
        #endregion
        /// <summary>
		/// 是否热销
		/// </summary>
		public bool IsHot
        {
            get;
            set;
        }
        /// <summary>
        /// 是否过期
        /// </summary>
        public bool IsDiscount
        {
            // Despite the name, the summary describes this flag as "expired". It is a plain
            // auto-property with no logic tied to price or time.
            get;
            set;
        }
    }
}
