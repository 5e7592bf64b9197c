
/*
 * Holds an owner ID and a flag. The flag is a byte, not a bool, so any value from 0 to 255 is
 * stored.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8067
    {
        private int ownerID;
        private byte isReceivePush;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public byte IsReceivePush
        {
            get { return isReceivePush; }
            set { isReceivePush = value; }
        }
    }
}
