
/*
 * Holds a version number and an OS name as strings. Versions are not parsed or compared here, so
 * any text is kept.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 升级状态查询
    /// </summary>
    public class QueryCode8069
    {
        private string versionNumber;
        private string oS;
        public string VersionNumber
        {
            get { return versionNumber; }
            set { versionNumber = value; }
        }
        public string OS
        {
            get { return oS; }
            set { oS = value; }
        }
    }
}
