/*
 * Plain property bags used as query conditions, layered by inheritance. PageQueryBase carries
 * paging, and O2OQueryEntity adds a location string and owner identity fields. OwnerInfoQuery,
 * HouseQueryBase and NoticeQuery each extend that with their own filters, so a NoticeQuery also
 * carries house, owner and paging fields. DistrictQueryBase stands apart with only an area code.
 * No property checks or transforms its value, and defaults come only from field initializers.
 */
namespace ObteLix.O2O.Common
{
    public class PageQueryBase
    {
        /// <summary>
        /// PageIndex starts at 0 because the field has no initializer; nothing here defines whether
        /// pages count from zero or one.
        /// </summary>
        private int _paeIndex;

        public int PageIndex
        {
            get { return _paeIndex; }
            set { _paeIndex = value; }
        }

        /// <summary>
        /// A new query asks for 20 rows per page unless the caller overrides it; zero or negative
        /// values are stored as given.
        /// </summary>
        private int _pageSize = 20;

        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
    }

    public class O2OQueryEntity : PageQueryBase
    {
        private string _lngLat;
        private int _ownerID;
        private string _openID;

        public string LngLat
        {
            get { return _lngLat; }
            set { _lngLat = value; }
        }
        public int OwnerID
        {
            get { return _ownerID; }
            set { _ownerID = value; }
        }
        public string OpenID
        {
            get { return _openID; }
            set { _openID = value; }
        }
    }

    public class OwnerInfoQuery : O2OQueryEntity
    {
        private string _ownerName;
        private string _nickname;
        private byte _sex;
        private string _birthday;

        public string OwnerName
        {
            get { return _ownerName; }
            set { _ownerName = value; }
        }
        public string NickName
        {
            get { return _nickname; }
            set { _nickname = value; }
        }
        public byte Sex
        {
            get { return _sex; }
            set { _sex = value; }
        }
        public string Birthday
        {
            get { return _birthday; }
            set { _birthday = value; }
        }
    }

    public class DistrictQueryBase
    {
        /// <summary>
        /// This default area code applies until a caller sets another value; any string, null
        /// included, is accepted.
        /// </summary>
        private string _areaCode = "0001";
        public string AreaCode
        {
            get { return _areaCode; }
            set { _areaCode = value; }
        }
    }

    public class HouseQueryBase : O2OQueryEntity
    {
        private int _precinctID;
        /// <summary>
        /// HouseID is a long while PrecinctID and OwnerID are ints, so callers passing house ids
        /// need the wider type.
        /// </summary>
        private long _houseID;
        private string _ownerName;
        private string _isHome;
        private string _categoryKey;

        public int PrecinctID
        {
            get { return _precinctID; }
            set { _precinctID = value; }
        }
        public long HouseID
        {
            get { return _houseID; }
            set { _houseID = value; }
        }
        public string OwnerName
        {
            get { return _ownerName; }
            set { _ownerName = value; }
        }
        public string IsHome
        {
            get { return _isHome; }
            set { _isHome = value; }
        }
        public string CategoryKey
        {
            get { return _categoryKey; }
            set { _categoryKey = value; }
        }
    }

    public class NoticeQuery : HouseQueryBase
    {
        private int _category;
        public int Category
        {
            get { return _category; }
            set { _category = value; }
        }
    }
}
