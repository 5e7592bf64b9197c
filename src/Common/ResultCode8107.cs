namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 积分累计
    /// </summary>
    public class ResultCode8107
    {
        /// <summary>
        /// 返回积分结果
        /// </summary>
        private int addPoint;
        /// <summary>
        /// 积分
        /// </summary>
        public int AddPoint
        {
            // An int, so it can hold a negative value; nothing here rejects one.
            get { return addPoint; }
            set { addPoint = value; }
        }
    }
}
