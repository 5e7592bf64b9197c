/*
 * Gathers one account's menu permissions and its data scope in one object. The constructor builds
 * a RoleService for the account and loads menu permissions through AuthorityFactory. Each scope
 * property asks RoleService on first read and caches the answer in a nullable field, so each query
 * runs at most once per instance. The string properties join the cached arrays with commas and
 * return "-1" for an empty list.
 */
using System;
using ObteLix.O2O.Common.Dao;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Common.Role
{
    /// <summary>
    /// 用户权限对象工厂
    /// </summary>
    public class AccountRole
    {
        /// <summary>
        /// 角色权限
        /// </summary>
        private AuthorityBase authority;

        /// <summary>
        /// 角色服务对象
        /// </summary>
        private RoleService roleService = null;

        // 账户相关权限属性
        private bool? isAdmin = null;
        /// <summary>
        /// Null marks a value as not loaded yet. After the first read the field holds the answer,
        /// even false, 0 or an empty array, so that answer is not queried again.
        /// </summary>
        private bool? isCompanyAdmin = null;
        private int? company = null;
        private int[] precincts = null;
        private int[] shops = null;
        private int[] ownerShops = null;

        /// <summary>
        /// 账户角色
        /// </summary>
        public AccountRole(string account, string menuid)
        {
            this.roleService = new RoleService(account);
            // Only menu permissions load here; role and scope queries wait for the first property
            // access.
            this.SetAuthority(account, menuid);
        }

        /// <summary>
        /// 设置权限
        /// </summary>
        public void SetAuthority(string account, string menuid)
        {
            // This can be called again to swap in permissions for another menu, while roleService
            // keeps the account given to the constructor.
            this.Authority = AuthorityFactory.Create(account, menuid);
        }

        /// <summary>
        /// 菜单权限
        /// </summary>
        public AuthorityBase Authority
        {
            get { return authority; }
            set { authority = value; }
        }

        /// <summary>
        /// 是否是管理员
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                this.isAdmin = this.isAdmin ?? this.roleService.IsAdmin();
                return this.isAdmin.Value;
            }
        }

        /// <summary>
        /// 是否是公司管理员
        /// </summary>
        public bool IsCompany
        {
            get
            {
                this.isCompanyAdmin = this.isCompanyAdmin ?? this.roleService.IsCompanyAdmin();
                return this.isCompanyAdmin.Value;
            }
        }
        
        /// <summary>
        /// 所属公司
        /// </summary>
        public int Company
        {
            get
            {
                this.company = this.company ?? this.roleService.GetCompany();
                return this.company.Value;
            }
        }

        /// <summary>
        /// 拥有的楼盘列表
        /// </summary>
        public int[] Precincts
        {
            get
            {
                // The cached array itself is returned, so a caller that changes its elements
                // changes what later reads see.
                this.precincts = this.precincts ?? this.roleService.GetPrecincts();
                return this.precincts;
            }
        }

        /// <summary>
        /// 单独的楼盘列表字符串
        /// </summary>
        public string PrecinctIDs
        {
            get
            {
                return this.ArrToString<int>(this.Precincts);
            }
        }

        /// <summary>
        /// 拥有的商铺列表 
        /// </summary>
        public int[] Shops
        {
            get
            {
                this.shops = this.shops ?? this.roleService.GetShops();
                return this.shops;
            }
        }

        /// <summary>
        /// 单独的商铺列表字符串
        /// </summary>
        public string ShopIDs
        {
            get
            {
                return this.ArrToString<int>(this.Shops);
            }
        }

        /// <summary>
        /// 商户拥有的商铺列表
        /// </summary>
        public int[] OwnerShops
        {
            get
            {
                this.ownerShops = this.ownerShops ?? this.roleService.GetOwnerShops();
                return this.ownerShops;
            }
        }

        /// <summary>
        /// 单独的商户拥有的商铺编号列表
        /// </summary>
        public string OwnerShopIDs
        {
            get
            {
                return this.ArrToString<int>(this.OwnerShops);
            }
        }

        /// <summary>
        /// 数组拼接字符串
        /// </summary>
        private string ArrToString<T>(T[] arr)
        {
            // Example: [3, 7] builds "3,7," and trims to "3,7". A null or empty array gives "-1",
            // so the result is never an empty string.
            string res = string.Empty;
            if (arr != null)
            {
                foreach (var item in arr)
                {
                    res += item.ToString() + ",";
                }
            }
            res = res.Length > 0 ? res.TrimEnd(',') : "-1";
            return res;
        }
    }
}
