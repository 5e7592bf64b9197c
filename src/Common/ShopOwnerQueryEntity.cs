/*
 * Declares a set of numbered parameter classes, each a flat bag of get/set properties with no base
 * type and no logic. Many repeat the same members, such as OwnerID, PrecinctID, ShopID, paging
 * values and keyword filters. They share no common type, so an instance of one cannot be passed
 * where another is expected. Every field starts at its type's default: zero for numeric IDs and
 * paging, null for strings. Code reading these objects sees those defaults as the unset case.
 */
using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// Carries an order ID with a status string, an int kind, and contact name, phone and remark
    /// text. OrderID is long here, while most other IDs in this file are int.
    /// </summary>
    public class QueryCode8035
    {
        private long _OrderID;
        private string _OrderStatus;
        private int _KindID;
        private string _UserName;
        private string _Phone;
        private string _Remark;

        public long OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }

        public string OrderStatus
        {
            get { return _OrderStatus; }
            set { _OrderStatus = value; }
        }

        public int KindID
        {
            get { return _KindID; }
            set { _KindID = value; }
        }

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value; }
        }

        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }
    }
    /// <summary>
    /// Owner, precinct and shop IDs as ints. Its members match QueryCode8052 exactly, yet the two
    /// classes are distinct types and not interchangeable without copying.
    /// </summary>
    public class QueryCode8050
    {
        private int _OwnerID;
        private int _PrecinctID;
        private int _ShopID;

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        public int PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        public int ShopID
        {
            get { return _ShopID; }
            set { _ShopID = value; }
        }
    }
    /// <summary>
    /// The same owner and precinct pair as QueryCode8050, without a shop ID.
    /// </summary>
    public class QueryCode8051
    {
        private int _OwnerID;
        private int _PrecinctID;

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        public int PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
        
    }
    /// <summary>
    /// Same three int members as QueryCode8050; an unset ShopID reads as 0.
    /// </summary>
    public class QueryCode8052
    {
        private int _OwnerID;
        private int _PrecinctID;
        private int _ShopID;

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        public int PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        public int ShopID
        {
            get { return _ShopID; }
            set { _ShopID = value; }
        }
    }
    /// <summary>
    /// Combines owner and precinct IDs with a location string, paging, a keyword, a byte shop
    /// category, a decimal distance and a byte sort selector.
    /// </summary>
    public class QueryCode8040
    {
        private int _OwnerID;
        private int _PrecinctID;
        /// <summary>
        /// LngLat is a single string, so splitting it into two coordinates is left to whoever reads
        /// it, and no format is checked here.
        /// </summary>
        private string _LngLat;
        /// <summary>
        /// PageIndex and PageSize are plain ints with no lower bound, so zero or negative values
        /// are stored unchanged.
        /// </summary>
        private int _PageIndex;
        private int _PageSize;
        private string _Keyword;
        private Byte _ShopCategory;
        /// <summary>
        /// Distace is decimal here, whereas QueryCode8046 holds Distance as an int. An explicit
        /// cast when moving the value across truncates the fraction, so 2.7 becomes 2.
        /// </summary>
        private decimal _Distace;
        /// <summary>
        /// OrderBy is a byte, so it accepts 0 to 255, and the class defines no named values for it.
        /// </summary>
        private byte _OrderBy;

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        public int PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }

        public string LngLat
        {
            get { return _LngLat; }
            set { _LngLat = value; }
        }

        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        public string Keyword
        {
            get { return _Keyword; }
            set { _Keyword = value; }
        }

        public Byte ShopCategory
        {
            get { return _ShopCategory; }
            set { _ShopCategory = value; }
        }

        public decimal Distace
        {
            get { return _Distace; }
            set { _Distace = value; }
        }

        public byte OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }
    }
    /// <summary>
    /// Only a shop ID, the same single member as QueryCode8044.
    /// </summary>
    public class QueryCode8041
    {
        private int _ShopID;

        public int ShopID
        {
            get { return _ShopID; }
            set { _ShopID = value; }
        }
    }
    /// <summary>
    /// Pairs a long target ID with an int type ID, plus owner and paging values. TargetID alone is
    /// long, so it can exceed int range, for example 3000000000.
    /// </summary>
    public class QueryCode8042
    {
        private int _OwnerID;
        private long _TargetID;
        private int _TypeID;
        private int _PageIndex;
        private int _PageSize;

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        public long TargetID
        {
            get { return _TargetID; }
            set { _TargetID = value; }
        }

        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
    }
    /// <summary>
    /// Carries the same owner, target and type IDs as QueryCode8042, plus content text, an int
    /// score and an order ID. Its OrderID is int while QueryCode8035 holds OrderID as long, so
    /// moving a value from there to here needs an explicit cast and can overflow.
    /// </summary>
    public class QueryCode8043
    {
        private int _OwnerID;
        private long _TargetID;
        private int _TypeID;
        private string _Content;
        private int _Score;
        private int _OrderID;

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        public long TargetID
        {
            get { return _TargetID; }
            set { _TargetID = value; }
        }

        public int TypeID
        {
            get { return _TypeID; }
            set { _TypeID = value; }
        }

        public string Content
        {
            get { return _Content; }
            set { _Content = value; }
        }

        public int Score
        {
            get { return _Score; }
            set { _Score = value; }
        }

        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }
    }
    /// <summary>
    /// A lone ShopID, identical in shape to QueryCode8041.
    /// </summary>
    public class QueryCode8044
    {
        private int _ShopID;

        public int ShopID
        {
            get { return _ShopID; }
            set { _ShopID = value; }
        }
    }
    /// <summary>
    /// Adds a shop custom category ID, a notice ID, paging values, a sort byte and a keyword to
    /// owner and shop IDs. All the ints default to 0 when not set.
    /// </summary>
    public class QueryCode8045
    {
        private int _OwnerID;
        private int _ShopID;
        private int _ShopCustomCategoryID;
        private int _PageIndex;
        private int _PageSize;
        private byte _OrderBy;
        private string _Keyword;
        private int _NoticeID;

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        public int ShopID
        {
            get { return _ShopID; }
            set { _ShopID = value; }
        }

        public int ShopCustomCategoryID
        {
            get { return _ShopCustomCategoryID; }
            set { _ShopCustomCategoryID = value; }
        }

        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        public byte OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }

        public string Keyword
        {
            get { return _Keyword; }
            set { _Keyword = value; }
        }

        public int NoticeID
        {
            get { return _NoticeID; }
            set { _NoticeID = value; }
        }
    }
    /// <summary>
    /// Shares the owner, shop, paging, sort and keyword members with QueryCode8045, and adds a
    /// product category ID, a location string and an int distance.
    /// </summary>
    public class QueryCode8046
    {
        private int _OwnerID;
        private int _ShopID;
        private int _ProductCategoryID;
        private int _PageIndex;
        private int _PageSize;
        private byte _OrderBy;
        private string _Keyword;
        private string _LngLat;
        private int _Distance;

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        public int ShopID
        {
            get { return _ShopID; }
            set { _ShopID = value; }
        }

        public int ProductCategoryID
        {
            get { return _ProductCategoryID; }
            set { _ProductCategoryID = value; }
        }

        public int PageIndex
        {
            get { return _PageIndex; }
            set { _PageIndex = value; }
        }

        public int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }

        public byte OrderBy
        {
            get { return _OrderBy; }
            set { _OrderBy = value; }
        }

        public string Keyword
        {
            get { return _Keyword; }
            set { _Keyword = value; }
        }

        public string LngLat
        {
            get { return _LngLat; }
            set { _LngLat = value; }
        }

        public int Distance
        {
            get { return _Distance; }
            set { _Distance = value; }
        }
    }
    /// <summary>
    /// Links an int owner ID to a long product ID.
    /// </summary>
    public class QueryCode8047
    {
        private int _OwnerID;
        private long _ProductID;

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        public long ProductID
        {
            get { return _ProductID; }
            set { _ProductID = value; }
        }
    }
    /// <summary>
    /// Holds an int target ID and a byte type. TargetID is int here but long in QueryCode8042 and
    /// QueryCode8043.
    /// </summary>
    public class QueryCode8048
    {
        private int _TargetID;
        private byte _Type;

        public int TargetID
        {
            get { return _TargetID; }
            set { _TargetID = value; }
        }

        public byte Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
    }
}
