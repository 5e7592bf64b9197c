/*
 * Wraps one mobile phone number string, null until set.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8093
    {
        string mobilePhone;

        public string MobilePhone
        {
            get { return mobilePhone; }
            set { mobilePhone = value; }
        }
    }
}
