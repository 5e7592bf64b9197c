/*
 * Lists precinct states, with None as -1, outside the 0–2 range.
 */
namespace ObteLix.O2O.Property.Common.Enum
{
    /// <summary>
    /// 小区状态
    /// </summary>
    public enum PrecinctStatus
    {
        None = -1,
        待开通 = 0,
        开通中 = 1,
        已关闭 = 2
    }
}
