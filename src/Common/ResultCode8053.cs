/*
 * Describes one product record with its shop, two category ID/name pairs, two prices, a picture
 * URL and two int counters, all as plain read/write properties. Each getter returns its backing
 * field unchanged and each setter overwrites it. A new instance starts with zeros and null strings
 * until populated. Nothing ties an ID field to its matching name field or checks one price against
 * the other.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8053
    {
        /// <summary>
        /// ID and ProductID are separate fields of different types, int and long, so assigning one
        /// never changes the other.
        /// </summary>
        private int _id;
        private int _shopID;
        private string _shopName;
        private int _shopType;
        /// <summary>
        /// This is a long, unlike the int shop and category IDs. A product key above Int32.MaxValue
        /// (2,147,483,647) fits here but would wrap if copied into an int with an unchecked cast.
        /// </summary>
        private long _productID;
        private string _productName;
        /// <summary>
        /// OriginalPrice and Price are decimal, so values such as 19.90 stay exact in base 10.
        /// Nothing here requires Price to be at most OriginalPrice.
        /// </summary>
        private decimal _originalPrice;
        private decimal _price;
        private int _productCount;
        private int _shopCustomCategoryID;
        /// <summary>
        /// The property ShopCustoCatetoryName keeps this exact spelling, and anything that binds by
        /// name must use it as written.
        /// </summary>
        private string _shopCustoCatetoryName;
        private int _productCategoryID;
        private string _productCategoryName;
        /// <summary>
        /// This is stored as a plain string, with no URL format or path check applied.
        /// </summary>
        private string _mainPicUrl;
        /// <summary>
        /// DealCount and RecommendIndex are plain ints with no range check, so negative values are
        /// accepted as set.
        /// </summary>
        private int _dealCount;
        private int _recommendIndex;

        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }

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

        public decimal OriginalPrice
        {
            get
            {
                return this._originalPrice;
            }
            set
            {
                this._originalPrice = value;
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

        public int DealCount
        {
            get
            {
                return this._dealCount;
            }
            set
            {
                this._dealCount = value;
            }
        }

        public int RecommendIndex
        {
            get
            {
                return this._recommendIndex;
            }
            set
            {
                this._recommendIndex = value;
            }
        }
    }
}
