/*
 * Summarizes one order with its ID, status code and status name, creation time as a string, and
 * abstract text.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 查询用户订单实体类
    /// </summary>
    public class ResultCode8064
    {
        public long ID { get; set; }
        public byte OrderStatus { get; set; }
        public string OrderStatusName { get; set; }
        public string CreateTime { get; set; }
        public string Abstract { get; set; }
    }
}
