using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 推荐商品返回类
    /// </summary>
    public class ResultCode8050
    {
        /// <summary>
        /// 产品ID
        /// </summary>
        private Int64 _productId;
        /// <summary>
        /// 产品名称
        /// </summary>
        private String _productName;
        /// <summary>
        /// 产品类型名称
        /// </summary>
        private String _productCategoryName;
        /// <summary>
        /// 原始价格
        /// </summary>
        private decimal _originalPrice;
        /// <summary>
        /// 售价
        /// </summary>
        private decimal _price;
        /// <summary>
        /// 图片连接
        /// </summary>
        private String _picUrl;
        /// <summary>
        /// 推荐号
        /// </summary>
        private Int32 _recommendIndex;

        /// <summary>
        /// 产品ID
        /// </summary>
        public Int64 ProductID { get { return this._productId; } set { this._productId = value; } }

        /// <summary>
        /// 产品名称
        /// </summary>
        public String ProductName { get { return this._productName; } set { this._productName = value; } }

        /// <summary>
        /// 产品类型名称
        /// </summary>
        public String ProductCategoryName { get { return this._productCategoryName; } set { this._productCategoryName = value; } }

        /// <summary>
        /// 原始价格
        /// </summary>
        public decimal OriginalPrice { get { return this._originalPrice; } set { this._originalPrice = value; } }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal Price { get { return this._price; } set { this._price = value; } }

        /// <summary>
        /// 图片连接
        /// </summary>
        public String PicUrl { get { return this._picUrl; } set { this._picUrl = value; } }

        /// <summary>
        /// 推荐号
        /// </summary>
        public Int32 RecommendIndex { get { return this._recommendIndex; } set { this._recommendIndex = value; } }
    }
}
