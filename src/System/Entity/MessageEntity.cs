/*
 * Describes one push message and its audience for MessageDao. The audience is given by one of
 * WyServiceID, OwnerIDs or PrecinctIDs. The pushed body comes from GetContent, which returns
 * Content as it is or, for PushKind.Page, a JSON object built from the rule fields.
 */
using ObteLix.O2O.System.Common.Enum;
using System;
using Newtonsoft.Json;

namespace ObteLix.O2O.System.Entity
{
    /// <summary>
    /// 消息实体
    /// </summary>
    public class MessageEntity
    {
        /// <summary>
        /// Comma-separated precinct IDs; MessageDao drops parts that are not whole numbers and uses
        /// this only when WyServiceID and OwnerIDs are both empty.
        /// </summary>
        private string precinctIDs;
        /// <summary>
        /// 小区Id
        /// </summary>
        public string PrecinctIDs
        {
            get { return this.precinctIDs; }
            set { this.precinctIDs = value; }
        }

        /// <summary>
        /// Comma-separated owner IDs, parsed the same way and used only when WyServiceID is empty.
        /// </summary>
        private string ownerIDs;
        /// <summary>
        /// 业主Id
        /// </summary>
        public string OwnerIDs
        {
            get { return this.ownerIDs; }
            set { this.ownerIDs = value; }
        }

        private string wyServiceID;
        /// <summary>
        /// 物业服务Id
        /// </summary>
        public string WyServiceID
        {
            get { return this.wyServiceID; }
            set { this.wyServiceID = value; }
        }

        private PushKind pushKind;
        /// <summary>
        /// 消息类型
        /// </summary>
        public PushKind PushKind
        {
            get { return this.pushKind; }
            set { this.pushKind = value; }
        }

        /// <summary>
        /// Bound as NVarChar of 20 characters and stored as both the ticker and the title of the
        /// push.
        /// </summary>
        private string title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return this.title; }
            set { this.title = value; }
        }

        /// <summary>
        /// Sent only when PushKind is not Page; otherwise GetContent replaces it.
        /// </summary>
        private string content;
        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get { return this.content; }
            set { this.content = value; }
        }

        //跳转页面对象
        private RuleCategory ruleCategory;
        /// <summary>
        /// 规则主题大类
        /// </summary>
        public RuleCategory RuleCategory
        {
            get { return this.ruleCategory; }
            set { this.ruleCategory = value; }
        }

        private long ruleID;
        /// <summary>
        /// 规则对象ID
        /// </summary>
        public long RuleID
        {
            get { return this.ruleID; }
            set { this.ruleID = value; }
        }

        private String ruleName;
        /// <summary>
        /// 规则对象名称
        /// </summary>
        public String RuleName
        {
            get { return this.ruleName; }
            set { this.ruleName = value; }
        }

        private string ruleTitle;
        /// <summary>
        /// 规则标题
        /// </summary>
        public string RuleTitle
        {
            get { return this.ruleTitle; }
            set { this.ruleTitle = value; }
        }

        private string ruleAbstract;
        /// <summary>
        /// 规则摘要
        /// </summary>
        public string RuleAbstract
        {
            get { return this.ruleAbstract; }
            set { this.ruleAbstract = value; }
        }

        public string GetContent()
        {
            // Page pushes carry a JSON body with RuleCategory as its integer value and the rule
            // fields under RuleValue, e.g. category 2, ID 15 and Name A give
            // {"RuleCategory":2,"RuleValue":{"ID":15,"Name":"A",...}}. MessageDao binds the result
            // as NVarChar of 500 characters.
            if (this.PushKind== PushKind.Page)
            {
                // The rule texts are written as escaped JSON strings.
                return "{\"RuleCategory\":" + (int)this.RuleCategory + ",\"RuleValue\":{\"ID\":" + this.RuleID + ",\"Name\":" + JsonConvert.ToString(this.RuleName) + ",\"Title\":" + JsonConvert.ToString(this.RuleTitle) + ",\"Abstract\":" + JsonConvert.ToString(this.RuleAbstract) + "}}";
            }
            else
                return this.Content;
        }
    }
}
