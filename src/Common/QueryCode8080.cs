
/*
 * Holds one precinct name string. It stays null until assigned and is not trimmed.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 物业主页
    /// </summary>
    public class QueryCode8080
    {
        private string precinctName;
        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }
    }
}
