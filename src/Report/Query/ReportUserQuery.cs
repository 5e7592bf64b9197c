using ObteLix.O2O.Common.Query;
using COSystemLib.Base;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Report.Query
{
    /// <summary>
    /// ReportUserQuery
    /// </summary>
    public class ReportUserQuery : ObteLix.O2O.Common.Query.QueryBase
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="role">角色</param>
        public ReportUserQuery(AccountRole role) : base(role) { }

    }
}
