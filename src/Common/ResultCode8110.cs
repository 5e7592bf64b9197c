/*
 * Repeats the properties of ResultCode8076 in a separate class, so edits to one do not carry over
 * to the other.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 查询猜你喜欢商品信息（扫码）
    /// </summary>
    public class ResultCode8110
    {
        public long ProductID { get; set; }
        public string ProductName { get; set; }

        public string ProductCategoryName { get; set; }

        /// <summary>
        /// Both prices are independent decimals; nothing here makes Price the lower one or computes
        /// a discount.
        /// </summary>
        public decimal OriginalPrice { get; set; }

        public decimal Price { get; set; }

        public string PicUrl { get; set; }

        /// <summary>
        /// 已售量
        /// </summary>
        public int DealCount { get; set; }

        /// <summary>
        /// 推荐指数，越高表示喜欢的越多
        /// </summary>
        public int RecommendIndex { get; set; }
    }
}
