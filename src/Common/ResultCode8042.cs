/*
 * Holds one shop review as plain data; each property reads and writes its private field directly,
 * with no checks, so nulls and any values pass through.
 */
using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 商家评价
    /// </summary>
    public class ResultCode8042
    {
        private String _nickName;
        private String _content;
        /// <summary>
        /// Any Int32 is accepted, since no range is enforced here.
        /// </summary>
        private Int32 _score;

        /// <summary>
        /// Kept as a string, so no date parsing or format check happens here.
        /// </summary>
        private String _createTime;

        /// <summary>
        /// 商家评价人昵称
        /// </summary>
        public String NickName { get { return this._nickName; } set { this._nickName = value; } }
        /// <summary>
        /// 商家评价的内容
        /// </summary>
        public String Content { get { return this._content; } set { this._content = value; } }
        /// <summary>
        /// 商家评分
        /// </summary>
        public Int32 Score { get { return this._score; } set { this._score = value; } }

        /// <summary>
        /// 评论时间
        /// </summary>
        public String CreateTime { get { return this._createTime; } set { this._createTime = value; } }
    }
}
