
/*
 * Carries only an int owner ID through a plain get/set property.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 业主银行卡申请
    /// </summary>
    public class QueryCode8085
    {
        private int ownerID;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
    }
}
