
/*
 * Carries one int shop ID through a plain get/set property.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 店铺配送方式查询
    /// </summary>
    public class QueryCode8070
    {
        private int shopID;
        public int ShopID
        {
            get { return shopID; }
            set { shopID = value; }
        }
    }
}
