namespace ObteLix.O2O.Mall.Common.Enum
{
    /// <summary>
    /// 支付渠道
    /// </summary>
    public enum PayType
    {
        /// <summary>
        /// Numbering starts at 1, so a default zero matches no channel.
        /// </summary>
        支付宝 = 1,
        银联 = 2,
        财付通 = 3,
        /// <summary>
        /// 微信支付 (报表中按 PayType 4 统计)
        /// </summary>
        WeiXin = 4
    }
}
