/*
 * Ties an owner to an order through order and delivery address IDs, an int pay type, and two
 * decimal amounts, ChargeSum and UseBalance.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8084
    {
        int ownerID;

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        int orderID;

        public int OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }

        int deliveryAddressID;

        public int DeliveryAddressID
        {
            get { return deliveryAddressID; }
            set { deliveryAddressID = value; }
        }

        int payType;

        public int PayType
        {
            get { return payType; }
            set { payType = value; }
        }

        /// <summary>
        /// Amounts use decimal, which keeps base-ten values such as 12.30 exact; no sign or range
        /// check is made here.
        /// </summary>
        decimal chargeSum;

        public decimal ChargeSum
        {
            get { return chargeSum; }
            set { chargeSum = value; }
        }

        decimal useBalance;

        public decimal UseBalance
        {
            get { return useBalance; }
            set { useBalance = value; }
        }
    }
}
