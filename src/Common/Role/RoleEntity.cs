/*
 * Holds one account's menu permission flags, which RoleBase sets, and loads the account's scope
 * through OwnerDao on first read. Each answer is cached in a nullable field. Admin status gates
 * the scope properties: an admin gets 0 or empty strings without any scope query. For other
 * accounts the shop list is loaded only when the account has no precincts.
 */
using System;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Common.Role
{
    public class RoleEntity
    {
        private string account;
        private bool read;
        private bool add;
        private bool modify;
        private bool delete;
        private bool print;
        private Object specials;

        /// <summary>
        /// Each entity has its own OwnerDao, so caches are never shared between entities.
        /// </summary>
        private OwnerDao ownerDao = new OwnerDao(); //角色dao对象

        private bool? isAdmin = null; //是否管理员
        private int? ownerCompanyID = null; //商户所属公司
        private string ownerPrecinctIDs = null; //商户所属楼盘列表
        private string ownerShopIDs = null; //商户所属商铺列表

        /// <summary>
        /// 账户角色
        /// </summary>
        public RoleEntity(string account)
        {
            this.account= account;
        }
        /// <summary>
        /// 查看
        /// </summary>
        public bool Read
        {
            get { return read; }
            set { read = value; }
        }
        /// <summary>
        /// 新增
        /// </summary>
        public bool Add
        {
            get { return add; }
            set { add = value; }
        }
        /// <summary>
        /// 修改
        /// </summary>
        public bool Modify
        {
            get { return modify; }
            set { modify = value; }
        }
        /// <summary>
        /// 删除
        /// </summary>
        public bool Delete
        {
            get { return delete; }
            set { delete = value; }
        }
        /// <summary>
        /// 打印
        /// </summary>
        public bool Print
        {
            get { return print; }
            set { print = value; }
        }
        public Object Specials
        {
            get { return specials; }
            set { specials = value; }
        }

        /// <summary>
        /// 是否是管理员
        /// </summary>
        public bool IsAdmin
        {
            get {
                // HasValue tests the cache, so a false answer is cached too and is not queried
                // again.
                if (!this.isAdmin.HasValue) {
                    this.isAdmin = this.ownerDao.IsAdmin(this.account);
                }
                return this.isAdmin.Value;
            }
        }

        /// <summary>
        /// 商户所属的公司编号
        /// </summary>
        public int OwnerCompanyID
        {
            get {
                // The admin check runs first, so for an admin only the admin query ever runs and
                // the company stays unloaded.
                if (this.IsAdmin) {
                    return 0;
                }
                if (!this.ownerCompanyID.HasValue) {
                    this.ownerCompanyID = this.ownerDao.GetCompanyID(this.account);
                }
                return this.ownerCompanyID.Value;
            }
        }

        /// <summary>
        /// 商户拥有的楼盘列表
        /// </summary>
        public string OwnerPrecinctIDs
        {
            get {
                if (this.IsAdmin) {
                    return "";
                }
                // An empty string from OwnerDao is not null and so is cached; only null means not
                // loaded.
                if (this.ownerPrecinctIDs == null) {
                    this.ownerPrecinctIDs = this.ownerDao.GetPrecinctIDs(this.account);
                }
                return this.ownerPrecinctIDs;
            }
        }

        /// <summary>
        /// 商户拥有的商铺列表
        /// </summary>
        public string OwnerShopIDs
        {
            get {
                if (this.IsAdmin) {
                    return "";
                }
                // Reading this loads precincts first. Example: precincts "5,9" make it return ""
                // without querying shops, while precincts "" lead to the shop query. An empty
                // result can mean admin, precinct scope or no shops, and the string alone does not
                // say which.
                if (!string.IsNullOrEmpty(OwnerPrecinctIDs)) {
                    return "";
                }
                if (this.ownerShopIDs == null) {
                    this.ownerShopIDs = this.ownerDao.GetShopIDs(this.account);
                }
                return this.ownerShopIDs;
            }
        }
    }
}
