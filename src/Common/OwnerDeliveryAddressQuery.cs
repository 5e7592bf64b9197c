/*
 * Holds one owner's delivery address as a flat set of get/set properties: owner and address IDs,
 * contact details, four numeric region IDs and free-text address, zip code and email fields. The
 * class has no base type and no checks, so every value is stored exactly as assigned and unset
 * members stay at zero or null.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 业主地址
    /// </summary>
    public class OwnerDeliveryAddressQuery
    {
        private int _OwnerID;
        private int _DeliveryAddressID;
        private string _ContactName;
        private string _ContactPhone;
        /// <summary>
        /// The four region IDs are separate ints and nothing here ties them together, so a city ID
        /// need not belong to the given province ID.
        /// </summary>
        private int _ProvinceID;
        private int _CityID;
        private int _AreaID;
        private int _StreetID;
        private string _Address;
        /// <summary>
        /// A byte rather than a bool, so any value from 0 to 255 can be stored; the class itself
        /// gives no meaning to these values.
        /// </summary>
        private byte _IsDefault;
        private string _ZipCode;
        private string _Email;

        public int OwnerID
        {
            get { return _OwnerID; }
            set { _OwnerID = value; }
        }

        public int DeliveryAddressID
        {
            get { return _DeliveryAddressID; }
            set { _DeliveryAddressID = value; }
        }

        public string ContactName
        {
            get { return _ContactName; }
            set { _ContactName = value; }
        }

        public string ContactPhone
        {
            get { return _ContactPhone; }
            set { _ContactPhone = value; }
        }

        public int ProvinceID
        {
            get { return _ProvinceID; }
            set { _ProvinceID = value; }
        }

        public int CityID
        {
            get { return _CityID; }
            set { _CityID = value; }
        }

        public int AreaID
        {
            get { return _AreaID; }
            set { _AreaID = value; }
        }

        public int StreetID
        {
            get { return _StreetID; }
            set { _StreetID = value; }
        }

        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        public byte IsDefault
        {
            get { return _IsDefault; }
            set { _IsDefault = value; }
        }

        public string ZipCode
        {
            get { return _ZipCode; }
            set { _ZipCode = value; }
        }

        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }
    }
}
