using System;

namespace ObteLix.O2O.Report.Entity
{
    /// <summary>
    /// ReportUserEntity
    /// </summary>
    public class ReportUserEntity : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 用户总数
        /// </summary>
        public Int64 AllUserCount { get; set; }

        /// <summary>
        /// 验证用户总数
        /// </summary>
        public Int64 AllCheckedUserCount { get; set; }

        /// <summary>
        /// 今日增加用户数
        /// </summary>
        public Int64 TodayUserCount { get; set; }

        /// <summary>
        /// 今日增加验证数
        /// </summary>
        public Int64 TodayCheckedUserCount { get; set; }
    }
}
