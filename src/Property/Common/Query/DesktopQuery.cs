using System.Data.OleDb;
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.Common.Enum;

namespace ObteLix.O2O.Property.Common.Query
{
    /// <summary>
    /// 电脑桌面查询类
    /// </summary>
    public class DesktopQuery : QueryBase
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="role">管理员角色类</param>
        public DesktopQuery(AccountRole role)
            : base(role)
        {
            // None presumably means no rule-category filter; the default is set here so an unset
            // query does not filter by category.
            this.RuleCategory = RuleCategory.None;
        }

        /// <summary>
        /// 规则类别
        /// </summary>
        public RuleCategory RuleCategory { get; set; }


        /// <summary>
        /// 分级Key
        /// </summary>
        public string SectionKey { get; set; }


        /// <summary>
        /// 是否首页
        /// </summary>
        public bool? IsHome { get; set; }
    }
}
