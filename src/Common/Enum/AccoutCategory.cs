using System;

namespace ObteLix.O2O.Common.Enum
{
    /// <summary>
    /// 账户类型
    /// </summary>
    public enum AccoutCategory
    {
        /// <summary>
        /// 0 means no account category.
        /// </summary>
        None = 0,
        Admin = 1,//系统管理员
        Company = 2//物业公司
    }
}
