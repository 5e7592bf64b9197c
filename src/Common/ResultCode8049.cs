/*
 * Pairs an int count with a decimal total, both stored as given. Nothing here keeps TotalPrice
 * consistent with TotalCount or rejects negative values.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8049
    {
        private int _totalCount;
        private decimal _totalPrice;

        public int TotalCount
        {
            get
            {
                return this._totalCount;
            }
            set
            {
                this._totalCount = value;
            }
        }

        public decimal TotalPrice
        {
            get
            {
                return this._totalPrice;
            }
            set
            {
                this._totalPrice = value;
            }
        }
    }
}
