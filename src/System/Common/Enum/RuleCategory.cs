/*
 * Lists push rule categories starting at 1, so the default value zero matches no member.
 */
namespace ObteLix.O2O.System.Common.Enum
{
    /// <summary>
    /// 推送规则分类
    /// </summary>
    public enum RuleCategory
    {
        文字推送 = 1,
        新闻推送 = 2,
        保修物业处理状态变更 = 3,
        建议表扬处理状态变更 = 4,
        住址认证变化通知 = 5,
        订单状态变更通知 = 6,
        打开首页 = 7,
        快递信息 = 8
    }
}
