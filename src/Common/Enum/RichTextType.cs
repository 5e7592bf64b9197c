/*
 * Marks which module a rich-text editor entry belongs to, numbered one to six.
 */
using System;

namespace ObteLix.O2O.Common.Enum
{
    /// <summary>
    /// Ueditor富文本编辑器使用模块标识
    /// </summary>
    public enum RichTextType
    {
        物业公司 = 1,
        小区 = 2,
        店铺 = 3,
        商品 = 4,
        公告 = 5,
        商品规格 = 6
    }
}
