/*
 * Carries an owner ID and an activity ID, the same two int fields as QueryCode8089.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8092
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
    }
}
