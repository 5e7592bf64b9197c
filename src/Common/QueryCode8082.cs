
/*
 * Holds a single long precinct value, unlike the int precinct IDs of neighbouring classes.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 物业店铺列表
    /// </summary>
    public class QueryCode8082
    {
        private long precinct;
        public long Precinct
        {
            get { return precinct; }
            set { precinct = value; }
        }
    }
}
