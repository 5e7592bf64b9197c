
/*
 * Gathers cart, delivery and payment values in one mutable object: cart IDs in one string; owner,
 * shop, address and precinct IDs; decimal amounts; delivery type, way, slot and window strings; a
 * remark; and a pay code. Each property reads or writes its own field, so no rule between fields,
 * such as a start coming before an end, is enforced here.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8060
    {
        /// <summary>
        /// Several cart IDs travel in one string. This class does not split it or define a
        /// separator.
        /// </summary>
        private string shoppingCartIDS;
        private int ownerID;
        private int shopID;
        private int ownerDeliveryAddressID;
        /// <summary>
        /// Decimal keeps amounts such as 12.50 exact. No rounding or sign check is applied, so a
        /// negative value is stored as given.
        /// </summary>
        private decimal chargeSum;
        private byte distributionType;
        private int distributionWayID;
        /// <summary>
        /// Dates and times are kept as separate strings rather than DateTime, so nothing is parsed
        /// or ordered when they are set.
        /// </summary>
        private string distributionStartDate;
        private string distributionEndDate;
        private string distributionStartTime;
        private string distributionEndTime;
        private string remark;
        /// <summary>
        /// A byte, unlike the int DistributionWayID, so it holds only 0 to 255.
        /// </summary>
        private byte distributionTimeID;
        private int precinctID;
        /// <summary>
        /// An int code; this class defines no set of allowed values.
        /// </summary>
        private int payMold;
        /// <summary>
        /// Not compared with ChargeSum here, so a balance larger than the charge is accepted.
        /// </summary>
        private decimal useBalance;
        public string ShoppingCartIDS
        {
            get { return shoppingCartIDS; }
            set { shoppingCartIDS = value; }
        }
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public int ShopID
        {
            get { return shopID; }
            set { shopID = value; }
        }
        public int OwnerDeliveryAddressID
        {
            get { return ownerDeliveryAddressID; }
            set { ownerDeliveryAddressID = value; }
        }
        public decimal ChargeSum
        {
            get { return chargeSum; }
            set { chargeSum = value; }
        }
        public byte DistributionType
        {
            get { return distributionType; }
            set { distributionType = value; }
        }
        public int DistributionWayID
        {
            get { return distributionWayID; }
            set { distributionWayID = value; }
        }
        public string DistributionStartDate
        {
            get { return distributionStartDate; }
            set { distributionStartDate = value; }
        }
        public string DistributionEndDate
        {
            get { return distributionEndDate; }
            set { distributionEndDate = value; }
        }
        public string DistributionStartTime
        {
            get { return distributionStartTime; }
            set { distributionStartTime = value; }
        }
        public string DistributionEndTime
        {
            get { return distributionEndTime; }
            set { distributionEndTime = value; }
        }
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        public byte DistributionTimeID
        {
            get { return distributionTimeID; }
            set { distributionTimeID = value; }
        }
        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        public int PayMold
        {
            get { return payMold; }
            set { payMold = value; }
        }
        public decimal UseBalance
        {
            get { return useBalance; }
            set { useBalance = value; }
        }
    }
}
