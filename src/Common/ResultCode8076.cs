/*
 * Holds one product entry: ID, name, category, original and current price, picture URL, sold count
 * and recommend index. It has the same properties as ResultCode8110 but shares no type with it.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 查询喜好数据
    /// </summary>
    public class ResultCode8076
    {
        public long ProductID { get; set; }
        public string ProductName { get; set; }

        public string ProductCategoryName { get; set; }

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
