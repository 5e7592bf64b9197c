/*
 * Pairs an owner ID with a precinct ID. Both are ints that default to 0 and accept any value.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 指定下单查看物业发货地址
    /// </summary>
    public class QueryCode8111
    {
        private int ownerID;
        private int precinctID;
        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }
    }
}
