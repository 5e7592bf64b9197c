/*
 * Describes one precinct: its ID, its name and a server address.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8080
    {
        private long precinctID;
        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
        
        private string precinctName;
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }

        /// <summary>
        /// Kept exactly as given, with no trailing-separator handling or format check.
        /// </summary>
        private string serverAddress;
        /// <summary>
        /// 服务器地址
        /// </summary>
        public string ServerAddress
        {
            get { return serverAddress; }
            set { serverAddress = value; }
        }
    }
}
