using System;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.O2O.Report.Entity
{
    /// <summary>
    /// ReportOrderEntity
    /// </summary>
    public class ReportOrderEntity:COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 待付款数
        /// </summary>
        public Int64 dfk { get; set; }

        /// <summary>
        /// 待发货数
        /// </summary>
        public Int64 dfh { get; set; }

        /// <summary>
        /// 已发货数
        /// </summary>
        public Int64 yfh { get; set; }

        /// <summary>
        /// 已签收数
        /// </summary>
        public Int64 yqs { get; set; }

        /// <summary>
        /// 退款中数
        /// </summary>
        public Int64 tkz { get; set; }

        /// <summary>
        /// 已退款数
        /// </summary>
        public Int64 ytk { get; set; }

        /// <summary>
        /// 已取消数
        /// </summary>
        public Int64 yqx { get; set; }

        /// <summary>
        /// 待确认数
        /// </summary>
        public Int64 dqr { get; set; }

        /// <summary>
        /// 支付宝支付
        /// </summary>
        public Decimal alipay { get; set; }

        /// <summary>
        /// 微信
        /// </summary>
        public Decimal tenpay { get; set; }
    }
}
