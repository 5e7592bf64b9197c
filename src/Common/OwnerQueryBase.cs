/*
 * Gathers owner account input in one object: login and password fields, an SMS code, current and
 * new phone numbers and passwords, a push client ID, and house, customer and precinct details.
 * Every member is a plain property over its own backing field with no validation or defaults.
 * Callers fill only the fields a given request needs, and the rest stay null or zero.
 */
using System;
using Newtonsoft.Json;

namespace ObteLix.O2O.Common
{
    public class OwnerQueryBase : O2OQueryEntity
    {
        private string _Account;
        private string _Password;
        private string _SMSCode;
        private string _MobilePhone;
        /// <summary>
        /// Old and new values sit in separate fields, so one object can carry both the current and
        /// the replacement phone number or password together.
        /// </summary>
        private string _NewMobilePhone;
        private string _OldPassword;
        private string _NewPassword;
        private byte _Type;
        private string _PushClientID;
        /// <summary>
        /// HouseID and PrecinctID are long here, while ServiceQuery declares PrecinctID as int, so
        /// assigning this value there needs an explicit cast and only values within int range
        /// survive it.
        /// </summary>
        private long _HouseID;
        private string _HouseName;
        private string _CustomerName;
        private string _IDNumber;
        private long _PrecinctID;

        public string Account
        {
            get { return _Account; }
            set { _Account = value; }
        }

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        public string SMSCode
        {
            get { return _SMSCode; }
            set { _SMSCode = value; }
        }

        public string MobilePhone
        {
            get { return _MobilePhone; }
            set { _MobilePhone = value; }
        }

        public string NewMobilePhone
        {
            get { return _NewMobilePhone; }
            set { _NewMobilePhone = value; }
        }

        public string OldPassword
        {
            get { return _OldPassword; }
            set { _OldPassword = value; }
        }

        public string NewPassword
        {
            get { return _NewPassword; }
            set { _NewPassword = value; }
        }

        public byte Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public string PushClientID
        {
            get { return _PushClientID; }
            set { _PushClientID = value; }
        }

        public long HouseID
        {
            get { return _HouseID; }
            set { _HouseID = value; }
        }

        public string HouseName
        {
            get { return _HouseName; }
            set { _HouseName = value; }
        }

        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }

        public string IDNumber
        {
            get { return _IDNumber; }
            set { _IDNumber = value; }
        }

        public long PrecinctID
        {
            get { return _PrecinctID; }
            set { _PrecinctID = value; }
        }
    }
}
