using System;
using ObteLix.O2O.Mall.Common.Enum;
using COSystemLib.Base;

namespace ObteLix.O2O.Mall.Entity
{
    /// <summary>
    /// 商城
    /// </summary>
	public class ShopEntity : NSEntityBase
	{
        
    #region 属性说明
        /// <summary>
        /// ID
        /// </summary>	
	    private long _ID;
        /// <summary>
        /// ID
        /// </summary>		
		public long ID
		{
			get{ return _ID; }
			set{ _ID = value; }
		}
    #endregion
    #region 分类
        /// <summary>
        /// 分类
        /// </summary>	
	    private int _ShopCategoryID;
        /// <summary>
        /// 分类
        /// </summary>		
		public int ShopCategoryID
		{
			get{ return _ShopCategoryID; }
			set{ _ShopCategoryID = value; }
		}
    #endregion
    #region 商户名称
        /// <summary>
        /// 商户名称
        /// </summary>	
        private string _ShopName;
        /// <summary>
        /// 商户名称
        /// </summary>		
		public string ShopName
		{
            get { return _ShopName; }
            set { _ShopName = value; }
		}
    #endregion
    #region 商户LogoID
        /// <summary>
        /// 商户LogoID
        /// </summary>	
	    private long _LogoID;
        /// <summary>
        /// 商户LogoID
        /// </summary>		
		public long LogoID
		{
			get{ return _LogoID; }
			set{ _LogoID = value; }
		}
    #endregion
    #region 所在位置
        /// <summary>
        /// 所在位置
        /// </summary>	
        private string _StreetAddress;
        /// <summary>
        /// 所在位置
        /// </summary>		
		public string StreetAddress
		{
            get { return _StreetAddress; }
            set { _StreetAddress = value; }
		}
    #endregion
    #region 门店简介
        /// <summary>
        /// 门店简介
        /// </summary>	
        private string _MainDescription;
        /// <summary>
        /// 门店简介
        /// </summary>		
		public string MainDescription
		{
            get { return _MainDescription; }
            set { _MainDescription = value; }
		}
    #endregion
    #region 营业时间1
        /// <summary>
        /// 营业时间1
        /// </summary>	
        private string _BusinessDate;
        /// <summary>
        /// 营业时间1
        /// </summary>		
		public string BusinessDate
		{
            get { return _BusinessDate; }
            set { _BusinessDate = value; }
		}
    #endregion
    #region 营业时间2
        /// <summary>
        /// 营业时间2
        /// </summary>	
        private string _BusinessTime;
        /// <summary>
        /// 营业时间2
        /// </summary>		
		public string BusinessTime
		{
            get { return _BusinessTime; }
            set { _BusinessTime = value; }
		}
    #endregion
    #region 经纬度
        /// <summary>
        /// 经纬度
        /// </summary>	
        private string _LngLat;
        /// <summary>
        /// 经纬度
        /// </summary>		
		public string LngLat
		{
            // Longitude and latitude packed into one string. The separator and the order are set
            // by whoever writes it.
            get { return _LngLat; }
            set { _LngLat = value; }
		}
    #endregion
    #region 联系人
        /// <summary>
        /// 联系人
        /// </summary>	
        private string _ContactName;
        /// <summary>
        /// 联系人
        /// </summary>		
		public string ContactName
		{
            get { return _ContactName; }
            set { _ContactName = value; }
		}
    #endregion
    #region 联系电话
        /// <summary>
        /// 联系电话
        /// </summary>	
        private string _ContactPhone;
        /// <summary>
        /// 联系电话
        /// </summary>		
		public string ContactPhone
		{
            get { return _ContactPhone; }
            set { _ContactPhone = value; }
		}
    #endregion
    #region 推荐指数
        /// <summary>
        /// 推荐指数
        /// </summary>	
        private string _RecommendIndex;
        /// <summary>
        /// 推荐指数
        /// </summary>		
		public string RecommendIndex
		{
            // A string rather than a number, so sorting by it orders values as text.
            get { return _RecommendIndex; }
            set { _RecommendIndex = value; }
		}
    #endregion
    #region 商家主人姓名
        /// <summary>
        /// 商家主人姓名
        /// </summary>	
        private string _Shopkeeper;
        /// <summary>
        /// 商家主人姓名
        /// </summary>		
		public string Shopkeeper
		{
            get { return _Shopkeeper; }
            set { _Shopkeeper = value; }
		}
    #endregion
    #region 商家主人身份证号
        /// <summary>
        /// 商家主人身份证号
        /// </summary>	
        private string _ShopkeeperCardNo;
        /// <summary>
        /// 商家主人身份证号
        /// </summary>		
		public string ShopkeeperCardNo
		{
            // Holds the owner's ID-card number. It is an ordinary string with no format check in
            // this class.
            get { return _ShopkeeperCardNo; }
            set { _ShopkeeperCardNo = value; }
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
    #region 提交审核
        /// <summary>
        /// 提交审核
        /// </summary>	
        private ShopSubmitCheck  _IsSubmitCheck;
        /// <summary>
        /// 提交审核
        /// </summary>		
		public ShopSubmitCheck  IsSubmitCheck
		{
			// Typed as the ShopSubmitCheck enum, so SubmitCheckName below renders its member name.
			get{ return _IsSubmitCheck; }
			set{ _IsSubmitCheck = value; }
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
			get{ return _IsCanceled; }
			set{ _IsCanceled = value; }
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
			get{ return _UpdateUserID; }
			set{ _UpdateUserID = value; }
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
        #region 是否支持货到付款
        private bool _CanCOD;
        /// <summary>
        /// 是否支持货到付款
        /// </summary>
        public bool CanCOD
        {
            // The only payment option held as a bool. The Alipay and WeChat flags below are
            // strings.
            get { return _CanCOD; }
            set { _CanCOD = value; }
        }
        #endregion
        #region 商铺类型 0门铺 1美食
        /// <summary>
        /// 商铺类型 0门铺 1美食
        /// </summary>
        private int _ShopType;
        /// <summary>
        /// 商铺类型 0门铺 1美食
        /// </summary>
        public int ShopType
        {
            // Per the region note, 0 means a storefront and 1 means food. Other ints are not
            // rejected here.
            get { return _ShopType; }
            set { _ShopType = value; }
        }
        #endregion
        #region 是否使用支付宝统一支付设置
        /// <summary>
        /// 是否使用支付宝统一支付设置
        /// </summary>
        private string _UseAlipayDefault;
        /// <summary>
        /// 是否使用支付宝统一支付设置
        /// </summary>
        public string UseAlipayDefault
        {
            // Kept as a string, not a bool. Any comparison must match the exact stored text.
            get { return _UseAlipayDefault; }
            set { _UseAlipayDefault = value; }
        }
        #endregion
        #region 是否使用微信统一支付设置
        /// <summary>
        /// 是否使用微信统一支付设置
        /// </summary>
        private string _UseWxpayDefault;
        /// <summary>
        /// 是否使用微信统一支付设置
        /// </summary> 
        public string UseWxpayDefault
        {
            // A string flag like UseAlipayDefault. PayConfig and WxPayConfig hold the shop's own
            // settings for each gateway.
            get { return _UseWxpayDefault; }
            set { _UseWxpayDefault = value; }
        }
        #endregion
        /// <summary>
		/// store
		/// </summary>
		public string ShopSalesInfo
        {
            get;
            set;
        }
        /// <summary>
        /// ShopCategoryName
        /// </summary>
        public string ShopCategoryName
        {
            get; set;
        }
        /// <summary>
        /// DetailContent
        /// </summary>
        public string DetailContent
        {
            get; set;
        }
        /// <summary>
        /// LogoHtml
        /// </summary>
        public string LogoHtml
        {
            get; set;
        }
        /// <summary>
        /// IsSubmitCheckName
        /// </summary>
        public string SubmitCheckName
        {
            // Read-only and derived on each read through Enum.ToString. An undefined numeric value
            // prints as its number. Renaming an enum member changes this text.
            get { return IsSubmitCheck.ToString(); }
        }
        #region Property of Bind
        /// <summary>
        /// Bind property
        /// </summary>
        public bool IsBind
        {
            get;
            set;
        }
        #endregion
        /// <summary>
        /// Hot property
        /// </summary>
        public bool IsHot
        {
            get;
            set;
        }
        #region 支付宝设置
        /// <summary>
        /// 支付宝设置
        /// </summary>
        public PayConfigEntity PayConfig { get; set; }
        #endregion
        #region 微信设置
        /// <summary>
        /// 微信设置
        /// </summary>
        public PayConfigEntity WxPayConfig { get; set; }
        #endregion
        #region 小区名称
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctNames
        {
            // Precinct names for display. The value is set from outside, not computed here.
            get; set;
        }
        #endregion
    }
}
