/*
 * Holds an int owner ID and an int Status; any int value is accepted for either.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8109
    {
        int ownerID;

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        int status;

        public int Status
        {
            get { return status; }
            set { status = value; }
        }
    }
}
