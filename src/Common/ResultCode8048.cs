using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 商品类型说明
    /// </summary>
    public class ResultCode8048
    {
        /// <summary>
        /// 说明
        /// </summary>
        private String _content;
        /// <summary>
        /// 说明
        /// </summary>
        public String Content { get { return this._content; } set { this._content = value; } }
    }
}
