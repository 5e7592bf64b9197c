
/*
 * Holds a precinct ID, an int home flag and a section key. The properties only store and return
 * what they are given.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 商家查询
    /// </summary>
    public class QueryCode8019
    {
        private int precinctID;
        private int isHome;
        private string sectionKey;
        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        /// <summary>
        /// This is an int, not a bool, so any integer is stored unchanged.
        /// </summary>
        public int IsHome
        {
            get { return isHome; }
            set { isHome = value; }
        }
        public string SectionKey
        {
            get { return sectionKey; }
            set { sectionKey = value; }
        }
    }
}
