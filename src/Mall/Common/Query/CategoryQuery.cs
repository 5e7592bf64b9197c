/*
 * Paging query for categories; ParentID is nullable, so leaving the parent unset is different from
 * asking for parent ID 0.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Mall.Common.Query
{
    public class CategoryQuery : QueryBase
    {
        private int? parentID;

        public CategoryQuery(AccountRole role)
            : base(role)
        {
        }

        /// <summary>
        /// 父节点ID
        /// </summary>
        public int? ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }
    }
}
