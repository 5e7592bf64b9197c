
/*
 * Groups an owner ID, a precinct ID and a location string behind plain accessors, with no
 * validation.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8037
    {
        private int ownerID;
        /// <summary>
        /// A single string that this class never parses or format-checks.
        /// </summary>
        private string lngLat;
        private int precinctID;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public string LngLat
        {
            get { return lngLat; }
            set { lngLat = value; }
        }
        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
    }
}
