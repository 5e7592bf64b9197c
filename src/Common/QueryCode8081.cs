
/*
 * Pairs a long order ID with a remark string. The remark may be null or empty, since nothing
 * checks it.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 订单备注修改
    /// </summary>
    public class QueryCode8081
    {
        private long orderID;
        private string remark;
        public long OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
    }
}
