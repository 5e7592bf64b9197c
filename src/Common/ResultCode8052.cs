using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// Shop custom category entry that also carries the owning ShopID, so entries from several
    /// shops can be told apart in one list. Newtonsoft.Json writes the public property names, so
    /// renaming ShopCustomCategoryID, Name, Abstract, PicUrl or ShopID changes the JSON keys
    /// clients read.
    /// </summary>
    public class ResultCode8052
    {
        /// <summary>
        /// 店铺自定义类型ID
        /// </summary>
        private Int32 _shopCustomCategoryId;
        /// <summary>
        /// 店铺自定义类型名称
        /// </summary>
        private String _name;
        /// <summary>
        /// 店铺自定义类型介绍
        /// </summary>
        private String _abstract;
        /// <summary>
        /// 店铺自定义类型图片
        /// </summary>
        private String _picUrl;
        /// <summary>
        /// 商家ID
        /// </summary>
        private Int32 _shopId;

        /// <summary>
        /// 店铺自定义类型ID
        /// </summary>
        public Int32 ShopCustomCategoryID { get { return this._shopCustomCategoryId; } set { this._shopCustomCategoryId = value; } }
        /// <summary>
        /// 店铺自定义类型名称
        /// </summary>
        public String Name { get { return this._name; } set { this._name = value; } }
        /// <summary>
        /// 店铺自定义类型介绍
        /// </summary>
        public String Abstract { get { return this._abstract; } set { this._abstract = value; } }
        /// <summary>
        /// 店铺自定义类型图片
        /// </summary>
        public String PicUrl { get { return this._picUrl; } set { this._picUrl = value; } }
        /// <summary>
        /// 商家ID
        /// </summary>
        public Int32 ShopID { get { return this._shopId; } set { this._shopId = value; } }
    }
}
