using System;
using COSystemLib;

namespace ObteLix.O2O.Report.Entity
{
    /// <summary>
    /// ReportUserBalanceEntity
    /// </summary>
    public class ReportUserBalanceEntity : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// 会员账户总余额
        /// </summary>
        public Decimal TotalBalance { get; set; }

        /// <summary>
        /// 会员累计使用余额
        /// </summary>
        public Decimal TotalPay { get; set; }


    }
}
