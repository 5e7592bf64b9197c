/*
 * Wraps a single int owner ID with no other fields.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8108
    {
        int ownerID;

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
    }
}
