using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 商品列表返回的数据格式
    /// </summary>
    public class ResultCode8045
    {
        /// <summary>
        /// 商家ID
        /// </summary>
        private Int32 _shopId;
        /// <summary>
        /// 商品ID
        /// </summary>
        private Int64 _productId;
        /// <summary>
        /// 商品名称
        /// </summary>
        private String _productName;
        /// <summary>
        /// 商品数量
        /// </summary>
        private Int32 _productCount;
        /// <summary>
        /// 商品价格
        /// </summary>
        private String _price;
        /// <summary>
        /// 商品原始价格
        /// </summary>
        private decimal _originalPrice;
        /// <summary>
        /// 自定义分类ID
        /// </summary>
        private Int32 _shopCustomCategoryId;
        /// <summary>
        /// 自定义分类名称
        /// </summary>
        private String _shopCustoCatetoryName;
        /// <summary>
        /// 商品分类ID
        /// </summary>
        private Int32 _productCategoryId;
        /// <summary>
        /// 商品分类名称
        /// </summary>
        private String _productCategoryName;
        /// <summary>
        /// 商品主图片
        /// </summary>
        private String _mainPicUrl;
        /// <summary>
        /// 商品销售量
        /// </summary>
        private Int32 _dealCount;

        /// <summary>
        /// 推荐ID
        /// </summary>
        private Int32 _recommendIndex;

        /// <summary>
        /// 商品类型
        /// </summary>
        private String _type;

        /// <summary>
        /// 兑换积分
        /// </summary>
        private Int32 _pointPrice;

        /// <summary>
        /// 商家ID
        /// </summary>
        public Int32 ShopID { get { return this._shopId; } set { this._shopId = value; } }
        /// <summary>
        /// 商品ID
        /// </summary>
        public Int64 ProductID { get { return this._productId; } set { this._productId = value; } }

        /// <summary>
        /// 商品名称
        /// </summary>
        public String ProductName { get { return this._productName; } set { this._productName = value; } }

        /// <summary>
        /// 商品数量
        /// </summary>
        public Int32 ProductCount { get { return this._productCount; } set { this._productCount = value; } }

        /// <summary>
        /// 商品价格
        /// </summary>
        public String Price { get { return this._price; } set { this._price = value; } }

        /// <summary>
        /// 商品原始价格
        /// </summary>
        public decimal OriginalPrice { get { return this._originalPrice; } set { this._originalPrice = value; } }

        /// <summary>
        /// 自定义分类ID
        /// </summary>
        public Int32 ShopCustomCategoryID { get { return this._shopCustomCategoryId; } set { this._shopCustomCategoryId = value; } }

        /// <summary>
        /// 自定义分类名称
        /// </summary>
        public String ShopCustoCatetoryName { get { return this._shopCustoCatetoryName; } set { this._shopCustoCatetoryName = value; } }

        /// <summary>
        /// 商品分类ID
        /// </summary>
        public Int32 ProductCategoryID { get { return this._productCategoryId; } set { this._productCategoryId = value; } }

        /// <summary>
        /// 商品分类名称
        /// </summary>
        public String ProductCategoryName { get { return this._productCategoryName; } set { this._productCategoryName = value; } }

        /// <summary>
        /// 商品主图片
        /// </summary>
        public String MainPicUrl { get { return this._mainPicUrl; } set { this._mainPicUrl = value; } }

        /// <summary>
        /// 商品销售量
        /// </summary>
        public Int32 DealCount { get { return this._dealCount; } set { this._dealCount = value; } }

        /// <summary>
        /// 推荐Id
        /// </summary>
        public Int32 RecommendIndex { get { return this._recommendIndex; } set { this._recommendIndex = value; } }

        /// <summary>
        /// 商品类型
        /// </summary>
        public String Type { get { return this._type; } set { this._type = value; } }

        /// <summary>
        /// 兑换积分
        /// </summary>
        public Int32 PointPrice { get { return this._pointPrice; } set { this._pointPrice = value; } }
    }
}
