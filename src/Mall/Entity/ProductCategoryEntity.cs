/*
 * Describes one product category and derives from TreeNode, adding a name, remark, picture, create
 * and update stamps, a HasChildren flag and the parent's name. Every added member is a plain
 * get/set property. HasChildren and ParentName are therefore stored values supplied by the caller,
 * not computed in this class, and stay as set until changed.
 */
using System;

using ObteLix.O2O.Common;

namespace ObteLix.O2O.Mall.Entity
{
    public class ProductCategoryEntity : TreeNode
    {
        #region 变量
        private string _name;
        private string _remark;
        /// <summary>
        /// PicID and PicHtml are independent; changing PicID does not refresh PicHtml.
        /// </summary>
        private long _picID;
        private string _picHtml;
        private long _createUserID;
        private DateTime _createTime;
        /// <summary>
        /// Update stamps default to 0 and DateTime.MinValue; nothing in this class sets them when
        /// other properties change.
        /// </summary>
        private long _updateUserID;
        private DateTime _updateTime;
        private bool _hasChildren;
        private string _parentName;
        #endregion

        #region 属性
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }
        public long PicID
        {
            get { return _picID; }
            set { _picID = value; }
        }
        public string PicHtml
        {
            get { return _picHtml; }
            set { _picHtml = value; }
        }
        public long CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }
        public DateTime CreateTime
        {
            get { return _createTime; }
            set { _createTime = value; }
        }
        public long UpdateUserID
        {
            get { return _updateUserID; }
            set { _updateUserID = value; }
        }
        public DateTime UpdateTime
        {
            get { return _updateTime; }
            set { _updateTime = value; }
        }
        public bool HasChildren
        {
            get { return _hasChildren; }
            set { _hasChildren = value; }
        }
        public string ParentName
        {
            get { return _parentName; }
            set { _parentName = value; }
        } 
        #endregion
    }
}
