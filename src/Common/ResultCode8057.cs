/*
 * Wraps a single int product count, stored and returned without any range check.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8057
    {
        private int _productCount;

        public int ProductCount
        {
            get
            {
                return this._productCount;
            }
            set
            {
                this._productCount = value;
            }
        }
    }
}
