/*
 * Pairs a long numeric order ID with a string order number. The two are set independently, so
 * nothing keeps them referring to the same order.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8060
    {
        private long _orderID;
        private string _orderNo;

        public long OrderID
        {
            get
            {
                return this._orderID;
            }
            set
            {
                this._orderID = value;
            }
        }

        public string OrderNo
        {
            get
            {
                return this._orderNo;
            }
            set
            {
                this._orderNo = value;
            }
        }
    }
}
