/*
 * Holds an owner ID and a precinct ID, both long, defaulting to 0 when unset.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8095
    {
        long ownerID;

        public long OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        long precinctID;

        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

    }
}
