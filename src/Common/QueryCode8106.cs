/*
 * Collects an owner's product ID with delivery data: delivery address and precinct IDs as ints,
 * distribution type, way and time IDs, start and end dates, start and end times, and a remark.
 * Dates and times are plain strings, so this class does no parsing, format or ordering check.
 * Every field not set keeps its default of 0 or null.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8106
    {
        int ownerID;

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        int productID;

        public int ProductID
        {
            get { return productID; }
            set { productID = value; }
        }

        int ownerDeliveryAddressID;

        public int OwnerDeliveryAddressID
        {
            get { return ownerDeliveryAddressID; }
            set { ownerDeliveryAddressID = value; }
        }

        /// <summary>
        /// A byte, so values 0 to 255 fit; the meaning of each value is not defined here.
        /// </summary>
        byte distributionType;

        public byte DistributionType
        {
            get { return distributionType; }
            set { distributionType = value; }
        }
        
        int distributionWayID;

        public int DistributionWayID
        {
            get { return distributionWayID; }
            set { distributionWayID = value; }
        }

        /// <summary>
        /// Nothing checks that the start date comes before DistributionEndDate; both are stored as
        /// given.
        /// </summary>
        string distributionStartDate;

        public string DistributionStartDate
        {
            get { return distributionStartDate; }
            set { distributionStartDate = value; }
        }

        string distributionEndDate;

        public string DistributionEndDate
        {
            get { return distributionEndDate; }
            set { distributionEndDate = value; }
        }

        string distributionStartTime;

        public string DistributionStartTime
        {
            get { return distributionStartTime; }
            set { distributionStartTime = value; }
        }

        string distributionEndTime;

        public string DistributionEndTime
        {
            get { return distributionEndTime; }
            set { distributionEndTime = value; }
        }

        string remark;

        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }

        /// <summary>
        /// Also a byte, while DistributionWayID is an int, so the two IDs have different ranges.
        /// </summary>
        byte distributionTimeID;

        public byte DistributionTimeID
        {
            get { return distributionTimeID; }
            set { distributionTimeID = value; }
        }

        int precinctID;

        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
    }
}
