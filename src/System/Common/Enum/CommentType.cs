/*
 * Lists comment types, where None is zero and so the default.
 */
namespace ObteLix.O2O.System.Common.Enum
{
    public enum CommentType
    {
        None = 0,
        物业公司 = 1,
        小区 = 2,
        商铺 = 3,
        商品 = 4,
        公告 = 5
    }
}
