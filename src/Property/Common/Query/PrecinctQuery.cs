/*
 * Query options for precincts, built from an AccountRole handed to QueryBase, plus a Status
 * filter.
 */
using System.Data.OleDb;
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.Common.Enum;
using ObteLix.O2O.Property.Common.Enum;

namespace ObteLix.O2O.Property.Common.Query
{
    /// <summary>
    /// 小区查询类
    /// </summary>
    public class PrecinctQuery : QueryBase
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="role">管理员角色类</param>
        public PrecinctQuery(AccountRole role)
            : base(role)
        {
            // Every new query starts with Status at PrecinctStatus.None until the caller sets
            // another value.
            this.Status = PrecinctStatus.None;
        }

        /// <summary>
        /// 状态
        /// </summary>
        public PrecinctStatus Status { get; set; }
    }
}
