/*
 * Marked Obsolete, so uses are flagged at build time; values 0–8 match the same-named members of
 * the Common RuleCategory.
 */
using System;

namespace ObteLix.O2O.Property.Common.Enum
{
    /// <summary>
    /// 公告推送的规则分类
    /// </summary>
    [Obsolete("该枚举已过时，请使用NewSee.O2O.Common.Enum.RuleCategory")]
    public enum NoticeRuleCategory
    {
        系统 = 0,
        公告消息 = 1,
        店铺分类 = 2,
        店铺 = 3,
        商品分类 = 4,
        店铺自定义分类 = 5,
        商品 = 6,
        新闻 = 7,
        URL = 8
    }
}
