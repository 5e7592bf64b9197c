/*
 * Data holder for one item of a precinct's grid, filled by NSList like the other entities.
 * Category is an enum, so a numeric column becomes the enum value of that number, and a text
 * column is parsed by name, ignoring case.
 */
using COSystemLib.Base;
using ObteLix.O2O.Common.Enum;
using System;

namespace ObteLix.O2O.Property.Entity
{
    /// <summary>
    /// 小区九宫格 (O2O_System_PrecinctDesktop)
    /// </summary>
    public class DesktopEntity : NSEntityBase
    {
        public long ID { get; set; }

        public int PrecinctID { get; set; }

        /// <summary>
        /// 类别
        /// </summary>
        public RuleCategory Category { get; set; }

        public long IconID { get; set; }

        public string TKey { get; set; }

        /// <summary>
        /// 值 (商品多选时为 JSON)
        /// </summary>
        public string TValue { get; set; }

        public int IsHome { get; set; }

        public int OrderID { get; set; }

        public string SectionKey { get; set; }

        public long CreateUserID { get; set; }

        public DateTime CreateTime { get; set; }

        public long UpdateUserID { get; set; }

        public DateTime UpdateTime { get; set; }
    }
}
