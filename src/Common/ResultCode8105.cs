namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 积分查询
    /// </summary>
    public class ResultCode8105
    {
        /// <summary>
        /// 总积分
        /// </summary>
        private int totalPoint;
        /// <summary>
        /// 总积分
        /// </summary>
        public int TotalPoint
        {
            // Whole points only; this class never rounds fractions.
            get { return totalPoint; }
            set { totalPoint = value; }
        }
    }
}
