
/*
 * Wraps one int owner ID in a plain property; it is 0 until set.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 清空购物车
    /// </summary>
    public class QueryCode8079
    {
        private int ownerID;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
    }
}
