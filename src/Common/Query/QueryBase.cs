/*
 * Holds common filter conditions for list queries, together with a paging object and the caller's
 * AccountRole, which carries the account's scope. Callers set only the filters they need. Unset
 * int filters stay 0, unset times stay DateTime.MinValue, and KeyWord stays null.
 */
using System;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Common.Query
{
    /// <summary>
    /// 查询条件基类
    /// </summary>
    public class QueryBase
    {
        private int companyID;
        private int precinctID;
        private int shopID;
        private DateTime beginTime;
        private DateTime endTime;
        private string keyWord;
        private int? isCanceled;
        private Pager pager;
        private AccountRole role;

        /// <summary>
        /// Every instance starts with a default Pager covering rows 1 to 20 ordered by ID, and with
        /// IsCanceled at 0 rather than null. The role is stored as given, null included.
        /// </summary>
        public QueryBase(AccountRole role)
        {
            this.Pager = new Pager();
            this.IsCanceled = 0;
            this.Role = role;
        }

        /// <summary>
        /// 公司编号
        /// </summary>
        public int CompanyID
        {
            get { return companyID; }
            set { companyID = value; }
        }

        /// <summary>
        /// 楼盘编号
        /// </summary>
        public int PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        /// <summary>
        /// 商铺编号
        /// </summary>
        public int ShopID
        {
            get { return shopID; }
            set { shopID = value; }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime
        {
            get { return beginTime; }
            set { beginTime = value; }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime
        {
            get { return endTime; }
            set { endTime = value; }
        }

        /// <summary>
        /// 关键字
        /// </summary>
        public string KeyWord
        {
            get { return keyWord; }
            set { keyWord = value; }
        }

        /// <summary>
        /// 是否作废
        /// </summary>
        public int? IsCanceled
        {
            // IsCanceled is nullable, so a caller can set it to null, unlike the int filters
            // above, which always hold a number.
            get { return isCanceled; }
            set { isCanceled = value; }
        }

        /// <summary>
        /// 查询结果分页对象
        /// </summary>
        public Pager Pager
        {
            get { return pager; }
            set { pager = value; }
        }

        /// <summary>
        /// 角色
        /// </summary>
        public AccountRole Role
        {
            get { return role; }
            set { role = value; }
        }
    }
}
