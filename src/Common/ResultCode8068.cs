/*
 * Holds a count, a decimal price total and a shop ID.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8068
    {
        public int TotalCount { get; set; }

        public decimal TotalPrice { get; set; }

        public int ShopID { get; set; }
    }
}
