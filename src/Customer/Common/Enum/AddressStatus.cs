namespace ObteLix.O2O.Customer.Common.Enum
{
    /// <summary>
    /// 会员住址信息状态
    /// </summary>
    /// <remarks>审核住址信息状态</remarks>
    public enum AddressStatus
    {
        /// <summary>
        /// -1 means all statuses, so it serves as a filter value rather than a stored state.
        /// </summary>
        None = -1,      //全部  
        未认证 = 0,
        认证通过 = 1,
        认证不通过 = 2
    }
}
