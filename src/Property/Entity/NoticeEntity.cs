/*
 * Data holder for one notice, filled by NSList like the other entities. Category is a plain int,
 * while RuleCategory is an enum read either by number or by name.
 */
using COSystemLib.Base;
using ObteLix.O2O.Common.Enum;
using System;

namespace ObteLix.O2O.Property.Entity
{
    /// <summary>
    /// 公告 (O2O_Property_Notice)
    /// </summary>
    public class NoticeEntity : NSEntityBase
    {
        public int ID { get; set; }

        public int Category { get; set; }

        public string CategoryKey { get; set; }

        public string Title { get; set; }

        public int SendType { get; set; }

        public long PicID { get; set; }

        public int UserType { get; set; }

        /// <summary>
        /// 状态：0 未发布，1 已发布
        /// </summary>
        public int Status { get; set; }

        public string Content { get; set; }

        /// <summary>
        /// 规则类别
        /// </summary>
        public RuleCategory RuleCategory { get; set; }

        /// <summary>
        /// 规则值 (JSON)
        /// </summary>
        public string RuleValue { get; set; }

        public string RuleValueID { get; set; }

        public string RuleValueName { get; set; }

        /// <summary>
        /// From a text column, only "1" or "true" in any case gives true. A number gives true when
        /// it is not zero.
        /// </summary>
        public bool IsPush { get; set; }

        /// <summary>
        /// 小区ID，逗号分隔
        /// </summary>
        public string PrecinctIDs { get; set; }

        public long PublishUserID { get; set; }

        /// <summary>
        /// Not nullable: a notice whose PublishTime column is NULL reads as DateTime.MinValue
        /// through NSList.
        /// </summary>
        public DateTime PublishTime { get; set; }

        public long CreateUserID { get; set; }

        public DateTime CreateTime { get; set; }

        public long UpdateUserID { get; set; }

        public DateTime UpdateTime { get; set; }
    }
}
