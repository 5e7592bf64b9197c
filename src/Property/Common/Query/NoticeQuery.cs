using System.Data.OleDb;
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.Common.Enum;
using ObteLix.O2O.Property.Common.Enum;

namespace ObteLix.O2O.Property.Common.Query
{
    /// <summary>
    /// Query class for notices; the unset Status (null) and SendType default values are left to the
    /// DAO to interpret.
    /// </summary>
    public class NoticeQuery : QueryBase
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="role"></param>
        public NoticeQuery(AccountRole role)
            : base(role)
        { }


        /// <summary>
        /// 状态
        /// </summary>
        public bool? Status { get; set; }

        /// <summary>
        /// 类别
        /// </summary>
        public int Category { get; set; }

        /// <summary>
        /// 类别Key
        /// </summary>
        public string CategoryKey { get; set; }

        /// <summary>
        /// 查询的发送方式
        /// </summary>
        public NoticeSendType SendType { get; set; }
    }
}
