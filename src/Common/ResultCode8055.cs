/*
 * Describes a product with its shop, a single price, a count, two category ID/name pairs and a
 * picture URL, through properties that store and return values unchanged. It has the same members
 * as ResultCode8053 except ID, OriginalPrice, DealCount and RecommendIndex. The two classes share
 * no base type, so values must be copied between them member by member.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8055
    {
        private int _shopID;
        private string _shopName;
        /// <summary>
        /// ShopType is a plain int, so any value is stored as given, including 0 on an unset
        /// instance.
        /// </summary>
        private int _shopType;
        /// <summary>
        /// This long ProductID matches the long in ResultCode8053 and OrderDetail, so copying
        /// between them needs no narrowing.
        /// </summary>
        private long _productID;
        private string _productName;
        /// <summary>
        /// As a decimal, Price keeps values such as 0.10 exact. A new instance reads 0 until Price
        /// is set.
        /// </summary>
        private decimal _price;
        /// <summary>
        /// This is a plain int with no lower-bound check, so a count of 0 or below is stored
        /// unchanged.
        /// </summary>
        private int _productCount;
        private int _shopCustomCategoryID;
        private string _shopCustoCatetoryName;
        private int _productCategoryID;
        private string _productCategoryName;
        /// <summary>
        /// MainPicUrl is null until assigned, so callers that read it must handle a missing picture
        /// themselves.
        /// </summary>
        private string _mainPicUrl;

        public int ShopID
        {
            get
            {
                return this._shopID;
            }
            set
            {
                this._shopID = value;
            }
        }
        public string ShopName
        {
            get
            {
                return this._shopName;
            }
            set
            {
                this._shopName = value;
            }
        }

        public int ShopType
        {
            get
            {
                return this._shopType;
            }
            set
            {
                this._shopType = value;
            }
        }
        public long ProductID
        {
            get
            {
                return this._productID;
            }
            set
            {
                this._productID = value;
            }
        }
        public string ProductName
        {
            get
            {
                return this._productName;
            }
            set
            {
                this._productName = value;
            }
        }

        public decimal Price
        {
            get
            {
                return this._price;
            }
            set
            {
                this._price = value;
            }
        }

        public int ProductCount
        {
            get
            {
                return this._productCount;
            }
            set
            {
                this._productCount = value;
            }
        }

        public int ShopCustomCategoryID
        {
            get
            {
                return this._shopCustomCategoryID;
            }
            set
            {
                this._shopCustomCategoryID = value;
            }
        }
        public string ShopCustoCatetoryName
        {
            get
            {
                return this._shopCustoCatetoryName;
            }
            set
            {
                this._shopCustoCatetoryName = value;
            }
        }

        public int ProductCategoryID
        {
            get
            {
                return this._productCategoryID;
            }
            set
            {
                this._productCategoryID = value;
            }
        }
        public string ProductCategoryName
        {
            get
            {
                return this._productCategoryName;
            }
            set
            {
                this._productCategoryName = value;
            }
        }
        public string MainPicUrl
        {
            get
            {
                return this._mainPicUrl;
            }
            set
            {
                this._mainPicUrl = value;
            }
        }
    }
}
