/*
 * Paging query for notice categories that adds no filter beyond QueryBase.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Mall.Common.Query
{
    /// <summary>
    /// 公告分类查询参数
    /// </summary>
    public class NoticeCategoryQuery : QueryBase
    {
        public NoticeCategoryQuery(AccountRole role)
            : base(role)
        {
        }
    }
}
