
/*
 * Holds only an int owner ID, which defaults to 0 and is not checked.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 优惠券查询
    /// </summary>
    public class QueryCode8071
    {
        private int ownerID;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
    }
}
