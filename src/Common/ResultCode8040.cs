using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 商家列表返回的数据格式
    /// </summary>
    public class ResultCode8040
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
        /// 评论数
        /// </summary>
        private Int32 _commentCount;

        /// <summary>
        /// 营业日期
        /// </summary>
        private String _businessDate;
        
        /// <summary>
        /// 营业时间
        /// </summary>
        private String _businessTime;
        
        /// <summary>
        /// 配送费信息
        /// </summary>
        private String _runInfo;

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
        /// 评论数
        /// </summary>
        public Int32 CommentCount { get { return this._commentCount; } set { this._commentCount = value; } }
        /// <summary>
        /// 营业日期
        /// </summary>
        public String BusinessDate { get { return this._businessDate; } set { this._businessDate = value; } }
        /// <summary>
        /// 营业时间
        /// </summary>
        public String BusinessTime { get { return this._businessTime; } set { this._businessTime = value; } }
        /// <summary>
        /// 配送费信息
        /// </summary>
        public String RunInfo { get { return this._runInfo; } set { this._runInfo = value; } }
    }
}
