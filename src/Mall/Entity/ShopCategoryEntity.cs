using ObteLix.O2O.Common;
using System;

namespace ObteLix.O2O.Mall.Entity
{
    /// <summary>
    /// 商城分类
    /// </summary>
    public class ShopCategoryEntity : TreeNode
    {
        #region 属性说明
        /// <summary>
        /// 商城分类名
        /// </summary>	
        private string _TypeName;
        /// <summary>
        /// 商城分类名
        /// </summary>		
        public string TypeName
        {
            // The category label. The tree structure itself comes from the TreeNode base.
            get { return _TypeName; }
            set { _TypeName = value; }
        }
        #endregion
        #region 分类图片
        /// <summary>
        /// 分类图片
        /// </summary>	
        private long _PicID;
        /// <summary>
        /// 分类图片
        /// </summary>		
        public long PicID
        {
            get { return _PicID; }
            set { _PicID = value; }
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
            get { return _CreateUserID; }
            set { _CreateUserID = value; }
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
        #region 修改者
        /// <summary>
        /// 修改者
        /// </summary>	
        private long _UpdateUserID;
        /// <summary>
        /// 修改者
        /// </summary>		
        public long UpdateUserID
        {
            get { return _UpdateUserID; }
            set { _UpdateUserID = value; }
        }
        #endregion
        #region 修改时间
        /// <summary>
        /// 修改时间
        /// </summary>	
        private DateTime _UpdateTime;
        /// <summary>
        /// 修改时间
        /// </summary>		
        public DateTime UpdateTime
        {
            get { return _UpdateTime; }
            set { _UpdateTime = value; }
        }
        #endregion

        #region 属性说明
        /// <summary>
		/// HasChildren
		/// </summary>
		public bool HasChildren
		{
		    // Set from outside. Nothing in this class derives it from the TreeNode children.
		    get; set;
		}
        #endregion

        #region Parent
        /// <summary>
		/// ParentDescription
		/// </summary>
		public string ParentName
		{
		    // Display-only name of the parent node. It is not kept in step with the parent when
		    // that changes.
		    get; set;
		}
        #endregion
    }
}
