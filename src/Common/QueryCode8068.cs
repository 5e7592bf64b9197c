
/*
 * Wraps a single int owner ID, which is 0 when unset.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8068
    {
        private int ownerID;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
    }
}
