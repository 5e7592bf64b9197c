/*
 * Carries one hot-search term as a string.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 热搜词语
    /// </summary>
    public class ResultCode8111
    {
        /// <summary>
        /// Null until assigned.
        /// </summary>
        private string hotSearchName;
        /// <summary>
        /// 搜索内容
        /// </summary>
        public string HotSearchName
        {
            get { return hotSearchName; }
            set { hotSearchName = value; }
        }
    }
}
