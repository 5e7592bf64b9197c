namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 我的钱包余额查询
    /// </summary>
    public class ResultCode8100
    {
        /// <summary>
        /// 账户余额
        /// </summary>
        private decimal totalBalance;
        /// <summary>
        /// 账户余额
        /// </summary>
        public decimal TotalBalance
        {
            // Decimal keeps the balance free of binary rounding.
            get { return totalBalance; }
            set { totalBalance = value; }
        }
    }
}
