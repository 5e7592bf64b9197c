/*
 * Defines two plain data holders for an owner. OwnerResult has int owner and precinct IDs, a
 * nickname, logo URL, precinct name, service and company call strings and a push flag.
 * OwnerInfoResult inherits all of those and adds name, birthday, sex name and mobile phone.
 * Properties read and write their fields with no checks, so any field not set keeps its default of
 * 0 or null.
 */
namespace ObteLix.O2O.Common
{
    public class OwnerResult
    {
        int ownerID;

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        string nickName;

        public string NickName
        {
            get { return nickName; }
            set { nickName = value; }
        }

        string logoUrl;

        public string LogoUrl
        {
            get { return logoUrl; }
            set { logoUrl = value; }
        }

        int precinctID;

        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        string precinctName;

        public string PrecinctName
        {
            get { return precinctName; }
            set { precinctName = value; }
        }

        string serviceCall;

        public string ServiceCall
        {
            get { return serviceCall; }
            set { serviceCall = value; }
        }

        string serviceCallLogo;

        public string ServiceCallLogo
        {
            get { return serviceCallLogo; }
            set { serviceCallLogo = value; }
        }

        string companyCall;

        public string CompanyCall
        {
            get { return companyCall; }
            set { companyCall = value; }
        }

        /// <summary>
        /// A byte, so 0 to 255 fit; nothing here restricts it to 0 and 1.
        /// </summary>
        byte isReceivePush;

        public byte IsReceivePush
        {
            get { return isReceivePush; }
            set { isReceivePush = value; }
        }
    }

    /// <summary>
    /// Inherits every OwnerResult property, so an OwnerInfoResult can be passed wherever an
    /// OwnerResult is expected.
    /// </summary>
    public class OwnerInfoResult : OwnerResult
    {
        string ownerName;

        public string OwnerName
        {
            get { return ownerName; }
            set { ownerName = value; }
        }

        /// <summary>
        /// Birthday is kept as a string; no date parsing or format check happens here.
        /// </summary>
        string birthday;

        public string Birthday
        {
            get { return birthday; }
            set { birthday = value; }
        }

        string sexName;

        public string SexName
        {
            get { return sexName; }
            set { sexName = value; }
        }

        string mobilePhone;

        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }
   }
}
