
/*
 * Wraps a single owner ID in a settable property; it is zero until assigned.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8053
    {
        private int ownerID;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
    }
}
