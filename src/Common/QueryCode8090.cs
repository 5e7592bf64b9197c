/*
 * Holds an owner ID and an activity ID together with a contact mobile, contact name and memo, all
 * stored as given with no validation.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8090
    {
        int ownerID;

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        int activityID;

        public int ActivityID
        {
            get { return activityID; }
            set { activityID = value; }
        }

        /// <summary>
        /// The mobile number is a string, so leading zeros and symbols such as + are kept as
        /// entered.
        /// </summary>
        string contactMobile;

        public string ContactMobile
        {
            get { return contactMobile; }
            set { contactMobile = value; }
        }

        string contactName;

        public string ContactName
        {
            get { return contactName; }
            set { contactName = value; }
        }

        string memo;

        public string Memo
        {
            get { return memo; }
            set { memo = value; }
        }
        
    }
}
