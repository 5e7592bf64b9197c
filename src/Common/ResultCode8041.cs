using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 商家详细返回的数据格式
    /// </summary>
    public class ResultCode8041
    {
        /// <summary>
        /// 商家ID
        /// </summary>
        private Int32 _shopId;
        /// <summary>
        /// 商家LOGO连接
        /// </summary>
        private String _logoUrl;
        /// <summary>
        /// 商家名称
        /// </summary>
        private String _shopName;
        /// <summary>
        /// 商家类型
        /// </summary>
        private Int32 _shopType;
        /// <summary>
        /// 推荐号
        /// </summary>
        private String _recommendIndex;
        /// <summary>
        /// 距离 M
        /// </summary>
        private decimal _distance;
        /// <summary>
        /// 街道地址
        /// </summary>
        private String _streetAddress;
        /// <summary>
        /// 经纬度
        /// </summary>
        private String _lngLat;
        /// <summary>
        /// 客服电话
        /// </summary>
        private String _contactPhone;
        /// <summary>
        /// 配送费信息
        /// </summary>
        private String _runInfo;
        /// <summary>
        /// 商家说明
        /// </summary>
        private String _mainDescription;
        /// <summary>
        /// 评论数
        /// </summary>
        private Int32 _commentCount;
        /// <summary>
        /// 能否货到付款
        /// </summary>
        private Int32 _canCOD;
        /// <summary>
        /// 商家的商品数
        /// </summary>
        private Int32 _shopProductCount;
        /// <summary>
        /// 达成的交易数
        /// </summary>
        private Int32 _shopSalesCount;
        /// <summary>
        /// 销售额情况
        /// </summary>
        private String _shopSalesInfo;

        /// <summary>
        /// 商家ID
        /// </summary>
        public Int32 ShopID { get { return this._shopId; } set { this._shopId = value; } }
        /// <summary>
        /// 商家LOGO连接
        /// </summary>
        public String LogoUrl { get { return this._logoUrl; } set { this._logoUrl = value; } }
        /// <summary>
        /// 商家名称
        /// </summary>
        public String ShopName { get { return this._shopName; } set { this._shopName = value; } }
        /// <summary>
        /// 商家类型
        /// </summary>
        public Int32 ShopType { get { return this._shopType; } set { this._shopType = value; } }
        /// <summary>
        /// 推荐号
        /// </summary>
        public String RecommendIndex { get { return this._recommendIndex; } set { this._recommendIndex = value; } }
        /// <summary>
        /// 距离 M
        /// </summary>
        public decimal Distance { get { return this._distance; } set { this._distance = value; } }
        /// <summary>
        /// 街道地址
        /// </summary>
        public String StreetAddress { get { return this._streetAddress; } set { this._streetAddress = value; } }
        /// <summary>
        /// 经纬度
        /// </summary>
        public String LngLat { get { return this._lngLat; } set { this._lngLat = value; } }
        /// <summary>
        /// 客服电话
        /// </summary>
        public String ContactPhone { get { return this._contactPhone; } set { this._contactPhone = value; } }
        /// <summary>
        /// 配送费信息
        /// </summary>
        public String RunInfo { get { return this._runInfo; } set { this._runInfo = value; } }
        /// <summary>
        /// 商家说明
        /// </summary>
        public String MainDescription { get { return this._mainDescription; } set { this._mainDescription = value; } }
        /// <summary>
        /// 评论数
        /// </summary>
        public Int32 CommentCount { get { return this._commentCount; } set { this._commentCount = value; } }
        /// <summary>
        /// 能否货到付款
        /// </summary>
        public Int32 CanCOD { get { return this._canCOD; } set { this._canCOD = value; } }
        /// <summary>
        /// 商家的商品数
        /// </summary>
        public Int32 ShopProductCount { get { return this._shopProductCount; } set { this._shopProductCount = value; } }
        /// <summary>
        /// 达成的交易数
        /// </summary>
        public Int32 ShopSalesCount { get { return this._shopSalesCount; } set { this._shopSalesCount = value; } }
        /// <summary>
        /// 销售额情况
        /// </summary>
        public String ShopSalesInfo { get { return this._shopSalesInfo; } set { this._shopSalesInfo = value; } }
    } 
}
