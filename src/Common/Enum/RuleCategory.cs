/*
 * Lists rule categories with None as -1; the values jump from 8 to 11, so they are not contiguous.
 */
namespace ObteLix.O2O.Common.Enum
{
    /// <summary>
    /// 规则分类
    /// </summary>
    public enum RuleCategory
    {
        None = -1,
        系统 = 0,
        公告消息 = 1,
        店铺分类 = 2,
        店铺 = 3,
        商品分类 = 4,
        店铺自定义分类 = 5,
        商品 = 6,
        新闻 = 7,
        URL = 8,
        商品多选 = 11,
        物业专供 = 12
    }
}
