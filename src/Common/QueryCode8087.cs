
/*
 * Holds an owner bank card ID and an owner ID, both ints. Nothing here ties the card to the owner.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 解绑银行卡
    /// </summary>
    public class QueryCode8087
    {
        private int ownerBankCardID;
        private int ownerID;
        public int OwnerBankCardID
        {
            get { return ownerBankCardID; }
            set { ownerBankCardID = value; }
        }
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
    }
}
