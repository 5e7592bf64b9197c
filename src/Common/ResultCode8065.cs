namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 生成订单支付链接
    /// </summary>
    public class ResultCode8065
    {
        //卖家支付宝帐号
        public string SellerEmail { get; set; }

        //异步通知页面路径
        public string NotifyUrl { get; set; }

        //同步通知页面路径
        public string CallBackUrl { get; set; }

        //移动商家支付宝URL
        public string MerchantUrl { get; set; }

        /// <summary>
        /// 支付宝合作者session
        /// </summary>
        public string Partner { get; set; }

        /// <summary>
        /// 支付宝密钥
        /// </summary>
        public string AlipayKey { get; set; }

        /// <summary>
        /// RSA私钥
        /// </summary>
        public string RSAPrivateKey { get; set; }

        /// <summary>
        /// 支付宝公钥
        /// </summary>
        public string RSAPublicKey { get; set; }

        /// <summary>
        /// MD5或MSA
        /// </summary>
        public string SignType { get; set; }

        /// <summary>
        /// 字符集
        /// </summary>
        public string InputCharset { get; set; }

        //微信预支付订单号
        public string WxPrepayid { get; set; }

        //微信返回的随机字符串
        public string WxNoncestr { get; set; }
        
        //微信时间戳
        public string WxTimestamp { get; set; }

        //签名结果
        public string wxSign { get; set; }
    }
}
