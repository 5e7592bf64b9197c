/*
 * Wraps a single long owner ID that defaults to 0.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8102
    {
        long ownerID;

        public long OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
    }
}
