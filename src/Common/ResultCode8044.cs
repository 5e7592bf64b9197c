using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// Shop custom category without a shop ID. The Name property is backed by
    /// _shopCustomCategoryName, so the JSON key is "Name", the same key ResultCode8052 uses.
    /// Renaming the property changes that key.
    /// </summary>
    public class ResultCode8044
    {
        /// <summary>
        /// 店内自定义分类的ID
        /// </summary>
        private Int32 _shopCustomCategoryId;
        /// <summary>
        /// 店内自定义分类名称
        /// </summary>
        private String _shopCustomCategoryName;
        /// <summary>
        /// 店铺自定义类型图片
        /// </summary>
        private String _picUrl;

        /// <summary>
        /// 店内自定义分类的ID
        /// </summary>
        public Int32 ShopCustomCategoryID { get { return this._shopCustomCategoryId; } set { this._shopCustomCategoryId = value; } }
        /// <summary>
        /// 店内自定义分类名称
        /// </summary>
        public String Name { get { return this._shopCustomCategoryName; } set { this._shopCustomCategoryName = value; } }
        /// <summary>
        /// 店铺自定义类型图片
        /// </summary>
        public String PicUrl { get { return this._picUrl; } set { this._picUrl = value; } }
    }
}
