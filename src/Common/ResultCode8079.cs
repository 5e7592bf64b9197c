/*
 * One status bucket with its display name and a count.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8079
    {
        /// <summary>
        /// A string, so callers must compare against text such as "2", not the number 2.
        /// </summary>
        private string status;
        /// <summary>
        /// 状态值
        /// 1-待支付
        /// 2-已支付
        /// 9-已取消
        /// </summary>
        public string Status
        {
            get { return status; }
            set { status = value; }
        }

        private string statusName;
        /// <summary>
        /// 状态值名称
        /// </summary>
        public string StatusName
        {
            get { return statusName; }
            set { statusName = value; }
        }

        /// <summary>
        /// Defaults to 0 when the bucket is absent or unset.
        /// </summary>
        private int count;

        public int Count
        {
            get { return count; }
            set { count = value; }
        }
    }
}
