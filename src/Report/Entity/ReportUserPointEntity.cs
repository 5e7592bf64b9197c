using System;
using COSystemLib;

namespace ObteLix.O2O.Report.Entity
{
    /// <summary>
    /// ReportUserPointEntity
    /// </summary>
    public class ReportUserPointEntity : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 会员现有积分
        /// </summary>
        public Decimal TotalPoint { get; set; }

        /// <summary>
        /// 会员累计兑换积分
        /// </summary>
        public Decimal TotalPay { get; set; }


    }
}
