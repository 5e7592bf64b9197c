/*
 * Holds a long owner ID and a password string; the class stores the password exactly as given.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8101
    {
        long ownerID;

        public long OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        string password;

        public string Password
        {
            get { return password; }
            set { password = value; }
        }
    }
}
