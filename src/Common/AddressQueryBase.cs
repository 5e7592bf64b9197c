/*
 * Adds a single settable address ID to the inherited house query fields.
 */
namespace ObteLix.O2O.Common
{
    public class AddressQueryBase : HouseQueryBase
    {
        private int _AddressID;

        public int AddressID
        {
            get { return _AddressID; }
            set { _AddressID = value; }
        }
    }
}
