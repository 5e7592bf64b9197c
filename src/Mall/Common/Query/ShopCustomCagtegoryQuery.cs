/*
 * Paging query for a shop's custom categories with one optional IsHot flag.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Mall.Common.Query
{
    public class ShopCustomCagtegoryQuery : QueryBase
    {
        private bool? isHot;

        public ShopCustomCagtegoryQuery(AccountRole role)
            : base(role)
        {
        }

        /// <summary>
        /// 是否推荐 如果为NULL则表示不用此属性
        /// </summary>
        public bool? IsHot
        {
            get { return isHot; }
            set { isHot = value; }
        }
    }
}
