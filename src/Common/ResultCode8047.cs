using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 店铺商品详情
    /// </summary>
    public class ResultCode8047
    {
        /// <summary>
        /// 商品ID
        /// </summary>
        private Int64 _productId;
        /// <summary>
        /// 商品名称
        /// </summary>
        private String _productName;
        /// <summary>
        /// 商品小图连接
        /// </summary>
        private String _thumbsUrl;
        /// <summary>
        /// 商品详图连接
        /// </summary>
        private String _picsUrl;
        /// <summary>
        /// 商家ID
        /// </summary>
        private Int32 _shopId;
        /// <summary>
        /// 商家名称
        /// </summary>
        private String _shopName;
        /// <summary>
        /// 商店类型
        /// </summary>
        private Int32 _shopType;
        /// <summary>
        /// 价格
        /// </summary>
        private decimal _price;
        /// <summary>
        /// 原始价格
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
        /// 商品简介
        /// </summary>
        private String _abstract;
        /// <summary>
        /// 评论数量
        /// </summary>
        private Int32 _commentCount;
        /// <summary>
        /// 销量
        /// </summary>
        private Int32 _dealCount;
        /// <summary>
        /// 库存数量
        /// </summary>
        private Int32 _productCount;
        /// <summary>
        /// 推荐号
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
        /// 商家联系电话
        /// </summary>
        private String _contactPhone;
        /// <summary>
        /// 支付类型
        /// </summary>
        private Int32 _payMold;

        /// <summary>
        /// 支付类型
        /// </summary>
        private String _payTypes;

        /// <summary>
        /// 商品ID
        /// </summary>
        public Int64 ProductID { get { return this._productId; } set { this._productId = value; } }

        /// <summary>
        /// 商品名称
        /// </summary>
        public String ProductName { get { return this._productName; } set { this._productName = value; } }

        /// <summary>
        /// 商品小图连接
        /// </summary>
        public String ThumbsUrl { get { return this._thumbsUrl; } set { this._thumbsUrl = value; } }

        /// <summary>
        /// 商品详图连接
        /// </summary>
        public String PicsUrl { get { return this._picsUrl; } set { this._picsUrl = value; } }

        /// <summary>
        /// 商家ID
        /// </summary>
        public Int32 ShopID { get { return this._shopId; } set { this._shopId = value; } }

        /// <summary>
        /// 商家名称
        /// </summary>
        public String ShopName { get { return this._shopName; } set { this._shopName = value; } }

        /// <summary>
        /// 商店类型
        /// </summary>
        public Int32 ShopType { get { return this._shopType; } set { this._shopType = value; } }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal Price { get { return this._price; } set { this._price = value; } }

        /// <summary>
        /// 原始价格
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
        /// 商品简介
        /// </summary>
        public String Abstract { get { return this._abstract; } set { this._abstract = value; } }

        /// <summary>
        /// 评论数量
        /// </summary>
        public Int32 CommentCount { get { return this._commentCount; } set { this._commentCount = value; } }

        /// <summary>
        /// 销量
        /// </summary>
        public Int32 DealCount { get { return this._dealCount; } set { this._dealCount = value; } }

        /// <summary>
        /// 库存数量
        /// </summary>
        public Int32 ProductCount { get { return this._productCount; } set { this._productCount = value; } }

        /// <summary>
        /// 推荐号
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

        /// <summary>
        /// 商家联系电话
        /// </summary>
        public String ContactPhone { get { return this._contactPhone; } set { this._contactPhone = value; } }

        /// <summary>
        /// 支付类型
        /// </summary>
        public Int32 PayMold { get { return this._payMold; } set { this._payMold = value; } }

        /// <summary>
        /// 支付类型
        /// </summary>
        public String PayTypes { get { return this._payTypes; } set { this._payTypes = value; } }
    }
}
