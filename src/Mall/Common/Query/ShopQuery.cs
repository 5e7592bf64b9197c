/*
 * Paging query for shops, filtered by category, review state, binding and recommendation.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.Mall.Common.Enum;

namespace ObteLix.O2O.Mall.Common.Query
{
    public class ShopQuery : QueryBase
    {
        private int shopCategoryID;
        private ShopSubmitCheck _isSubmitCheck;
        private bool? isBind;
        private bool? isHot;

        /// <summary>
        /// A new query starts with IsSubmitCheck 未知 and IsBind true, so the binding filter stays
        /// true unless the caller changes it, possibly to null; IsHot starts null.
        /// </summary>
        public ShopQuery(AccountRole role)
            : base(role)
        {
            this.IsSubmitCheck = ShopSubmitCheck.未知;
            this.IsBind = true;
        }

        public int ShopCategoryID
        {
            get { return shopCategoryID; }
            set { shopCategoryID = value; }
        }

        public ShopSubmitCheck IsSubmitCheck
        {
            get { return _isSubmitCheck; }
            set { _isSubmitCheck = value; }
        }

        public bool? IsBind
        {
            get { return isBind; }
            set { isBind = value; }
        }
        /// <summary>
        /// 是否推荐商户
        /// </summary>
        public bool? IsHot
        {
            get { return isHot; }
            set { isHot = value; }
        }
    }
}
