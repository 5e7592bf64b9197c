/*
 * Paging query for products. The three bool? filters each have three states, so null stays
 * distinct from false, while the int category and desktop IDs default to 0.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Mall.Common.Query
{
    public class ProductQuery : QueryBase
    {

        private bool? isShelves;
        private int productCategoryID;
        private int shopCustomCagtegoryID;
        private bool? isHot;
        private bool? isDiscount;
        private int precinctDesktopID;

        /// <summary>
        /// The constructor sets none of these fields, so a new query has every nullable filter null
        /// and every ID 0.
        /// </summary>
        public ProductQuery(AccountRole role)
            : base(role)
        {
        }

        /// <summary>
        /// 是否上架
        /// </summary>
        public bool? IsShelves
        {
            get { return isShelves; }
            set { isShelves = value; }
        }

        /// <summary>
        /// 商品类目
        /// </summary>
        public int ProductCategoryID
        {
            get { return productCategoryID; }
            set { productCategoryID = value; }
        }

        /// <summary>
        /// 商铺自定义分类
        /// </summary>
        public int ShopCustomCagtegoryID
        {
            get { return shopCustomCagtegoryID; }
            set { shopCustomCagtegoryID = value; }
        }

        /// <summary>
        /// 是否新品
        /// </summary>
        public bool? IsHot
        {
            get { return isHot; }
            set { isHot = value; }
        }
        /// <summary>
        /// 是否特惠
        /// </summary>
        public bool? IsDiscount
        {
            get { return isDiscount; }
            set { isDiscount = value; }
        }
        
        /// <summary>
        /// 桌面ID
        /// </summary>
        public int PrecinctDesktopID
        {
            get { return precinctDesktopID; }
            set { precinctDesktopID = value; }
        }
    }
}
