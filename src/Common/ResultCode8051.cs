using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 推荐商家列表返回类
    /// </summary>
    public class ResultCode8051
    {
        /// <summary>
        /// 商家ID
        /// </summary>
        private Int32 _shopId;
        /// <summary>
        /// 商家名称
        /// </summary>
        private String _shopName;
        /// <summary>
        /// LOGO连接
        /// </summary>
        private String _logoUrl;
        /// <summary>
        /// 商家类型
        /// </summary>
        private Int32 _shopType;
        /// <summary>
        /// 商家ID
        /// </summary>
        public Int32 ShopID { get { return this._shopId; } set { this._shopId = value; } }
        /// <summary>
        /// 商家名称
        /// </summary>
        public String ShopName { get { return this._shopName; } set { this._shopName = value; } }
        /// <summary>
        /// LOGO连接
        /// </summary>
        public String LogoUrl { get { return this._logoUrl; } set { this._logoUrl = value; } }
        /// <summary>
        /// 商家类型
        /// </summary>
        public Int32 ShopType { get { return this._shopType; } set { this._shopType = value; } }
    }
}
