/*
 * Holds four int values: owner and precinct IDs plus JoinStatus and QueryType codes, whose allowed
 * values are not defined in this class.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8091
    {
        int ownerID;

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        int precinctID;

        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        /// <summary>
        /// Plain int with default 0; any value, including a negative one, is accepted.
        /// </summary>
        int joinStatus;

        public int JoinStatus
        {
            get { return joinStatus; }
            set { joinStatus = value; }
        }

        int queryType;

        public int QueryType
        {
            get { return queryType; }
            set { queryType = value; }
        }
    }
}
