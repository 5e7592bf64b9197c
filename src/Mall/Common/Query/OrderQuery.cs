/*
 * Paging query for orders, filtered by order status and order number.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.Mall.Common.Enum;

namespace ObteLix.O2O.Mall.Common.Query
{
    public class OrderQuery : QueryBase
    {
        private OrderStatus orderStatus;
        private string orderNo;

        public OrderQuery(AccountRole role)
            : base(role)
        {
            // A new query starts with OrderStatus.None and a null order number.
            this.orderStatus = OrderStatus.None;
        }

        public OrderStatus OrderStatus
        {
            get { return orderStatus; }
            set { orderStatus = value; }
        }

        public string OrderNo
        {
            get { return orderNo; }
            set { orderNo = value; }
        }

    }
}
