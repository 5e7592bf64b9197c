using System;
using COSystemLib.Base;

namespace ObteLix.O2O.Mall.Entity
{
    /// <summary>
    /// 商城自定义分类（食品类，服装类等）
    /// </summary>
	public class ShopCustomCagtegoryEntity : NSEntityBase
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
    #region 属性说明
        /// <summary>
        /// 商城
        /// </summary>	
	    private int _ShopID;
        /// <summary>
        /// 商城
        /// </summary>		
		public int ShopID
		{
			// An int, while ID here and Shop.ID are long. Shop ids above int.MaxValue cannot be
			// held in this field.
			get{ return _ShopID; }
			set{ _ShopID = value; }
		}
    #endregion
    #region 分类名称
        /// <summary>
        /// 分类名称
        /// </summary>	
        private string _Name;
        /// <summary>
        /// 分类名称
        /// </summary>		
		public string Name
		{
            get { return _Name; }
            set { _Name = value; }
		}
    #endregion
    #region 图片
        /// <summary>
        /// 图片
        /// </summary>	
	    private long _PicID;
        /// <summary>
        /// 图片
        /// </summary>		
		public long PicID
		{
			get{ return _PicID; }
			set{ _PicID = value; }
		}
    #endregion
    #region 备注
        /// <summary>
        /// 备注
        /// </summary>	
        private string _Remark;
        /// <summary>
        /// 备注
        /// </summary>		
		public string Remark
		{
            get { return _Remark; }
            set { _Remark = value; }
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
			// Sort key for display order. Duplicate values are not prevented here.
			get{ return _OrderID; }
			set{ _OrderID = value; }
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
        #region Abstract
        /// <summary>
        /// Abstract
        /// </summary>
        public string Abstract
        {
            // Abstract, PicHtml, IsHot and ShopName are auto-properties with no backing field.
            // They carry display data next to the stored fields.
            get; set;
        }
        #endregion
        #region PicHtml
        /// <summary>
        /// PicHtml
        /// </summary>

        public string PicHtml
        {
            get; set;
        }
        #endregion
        /// <summary>
		/// 是否热销
		/// </summary>
		public bool IsHot
        {
            // A plain flag set by the caller. Nothing here computes it from sales.
            get;
            set;
        }
        #region ShopName
        /// <summary>
        /// ShopName
        /// </summary>
        public string ShopName
        {
            get; set;
        }
        #endregion
    }
}
