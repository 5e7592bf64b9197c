
/*
 * Holds owner and precinct IDs plus a style catalog string. The string is stored as given, is null
 * when unset and is never parsed.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 所有款式
    /// </summary>
    public class QueryCode8078
    {
        private int ownerID;
        private int precinctID;
        private string styleCatalog;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        public string StyleCatalog
        {
            get { return styleCatalog; }
            set { styleCatalog = value; }
        }
    }
}
