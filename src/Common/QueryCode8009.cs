
/*
 * Holds an owner ID, a long house ID, a precinct ID, an owner name and a mobile phone as a mutable
 * set of values. Every property is a plain get/set over its own private field, with no checks.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 房产验证
    /// </summary>
    public class QueryCode8009
    {
        private int ownerID;
        /// <summary>
        /// Declared long, which is wider than the int owner and precinct IDs beside it.
        /// </summary>
        private long houseID;
        private int precinctID;
        private string ownerName;
        /// <summary>
        /// Kept as free text, with no format or length enforced here.
        /// </summary>
        private string mobilePhone;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public long HouseID
        {
            get { return houseID; }
            set { houseID = value; }
        }
        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        public string OwnerName
        {
            get { return ownerName; }
            set { ownerName = value; }
        }
        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }
    }
}
