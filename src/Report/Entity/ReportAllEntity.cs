using System;

namespace ObteLix.O2O.Report.Entity
{
    /// <summary>
    /// ReportAllEntity
    /// </summary>
    public class ReportAllEntity:COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 用户总数
        /// </summary>
        public Int64 AllUserCount { get; set; }

        /// <summary>
        /// 今日增加用户数
        /// </summary>
        public Int64 TodayUserCount { get; set; }

        /// <summary>
        /// 店铺总数
        /// </summary>
        public Int64 AllShopCount { get; set; }

        /// <summary>
        /// 商品总数
        /// </summary>
        public Int64 AllProductCount { get; set; }

        /// <summary>
        /// 订单总数
        /// </summary>
        public Int64 AllOrderCount { get; set; }

        /// <summary>
        /// 今日订单总数
        /// </summary>
        public Int64 TodayOrderCount { get; set; }

        /// <summary>
        /// 订单总金额
        /// </summary>
        public Int64 AllOrderPrice { get; set; }

        /// <summary>
        /// 今日订单总金额
        /// </summary>
        public Int64 TodayOrderPrice { get; set; }

        /// <summary>
        /// 订单商品总数
        /// </summary>
        public Int64 AllOrderProductCount { get; set; }

        /// <summary>
        /// 今日订单商品总数
        /// </summary>
        public Int64 TodayOrderProductCount { get; set; }

        /// <summary>
        /// 积分总数
        /// </summary>
        public Int64 AllUserPoint { get; set; }

        /// <summary>
        /// 余额总数
        /// </summary>
        public Int64 AllUserBalance { get; set; }

    }
}
