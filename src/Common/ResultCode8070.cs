namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 获取门店配送方式实体
    /// </summary>
    public class ResultCode8070
    {
        /// <summary>
        /// 配送方式编码
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 配送方式类别
        /// </summary>
        public byte Category { get; set; }
        /// <summary>
        /// 配送方式类别
        /// </summary>
        public string CategoryName { get; set; }
        /// <summary>
        /// 配送方式名称
        /// </summary>
        public string DistributionWayTypeName { get; set; }
        /// <summary>
        /// 运费
        /// </summary>
        public decimal DistributionWayFee { get; set; }
    }
}
