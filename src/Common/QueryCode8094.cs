/*
 * Adds owner and precinct IDs as longs and IsSelf and TypeID as ints to the members it inherits
 * from PageQueryBase.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8094 : PageQueryBase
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

        /// <summary>
        /// An int, not a bool, so values other than 0 and 1 are accepted.
        /// </summary>
        int isSelf;

        public int IsSelf
        {
            get { return isSelf; }
            set { isSelf = value; }
        }
        int typeID;

        public int TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
    }
}
