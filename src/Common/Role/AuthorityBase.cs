/*
 * Carries the menu-level permissions of read, add, modify, delete and print, plus an untyped
 * Specials slot. The constructor copies these flags from AuthorizationNoMsg for the given menu id.
 * It then calls the GetSpecialRole hook, which does nothing in this class.
 */
using System;
using COSystemLib.Base;

namespace ObteLix.O2O.Common.Role
{
    /// <summary>
    /// 权限基类，根据菜单编号从权限系统获取权限
    /// </summary>
    public class AuthorityBase
    {
        private bool read;
        private bool add;
        private bool modify;
        private bool delete;
        private bool print;
        private Object specials;

        /// <summary>
        /// 查看权限
        /// </summary>
        public bool Read
        {
            get { return read; }
            set { read = value; }
        }
        /// <summary>
        /// 添加权限
        /// </summary>
        public bool Add
        {
            get { return add; }
            set { add = value; }
        }
        /// <summary>
        /// 修改权限
        /// </summary>
        public bool Modify
        {
            get { return modify; }
            set { modify = value; }
        }
        /// <summary>
        /// 删除权限
        /// </summary>
        public bool Delete
        {
            get { return delete; }
            set { delete = value; }
        }
        /// <summary>
        /// 打印权限
        /// </summary>
        public bool Print
        {
            get { return print; }
            set { print = value; }
        }

        /// <summary>
        /// 表示账户的特殊(管理员，楼盘管理员，商铺管理员等)权限
        /// </summary>
        public Object Specials
        {
            get { return specials; }
            set { specials = value; }
        }

        /// <summary>
        /// 初始化权限系统权限
        /// </summary>
        /// <param name="menuid">菜单编号</param>
        /// <param name="account">账号</param>
        public AuthorityBase(string menuid, string account)
        {
            // With a null or empty menu id no lookup runs: every flag stays false and Specials
            // stays null.
            if (!string.IsNullOrEmpty(menuid))
            {
                AuthorizationNoMsg auth = new AuthorizationNoMsg(menuid);
                this.Read = auth.Read;
                this.Add = auth.Add;
                this.Modify = auth.Modify;
                this.Delete = auth.Delete;
                this.Print = auth.Print;

                // This runs as the last constructor step, so an override sees the flags already
                // set. Because it is a virtual call made from a constructor, an override runs
                // before the subclass constructor body.
                GetSpecialRole(menuid);
            }
        }

        /// <summary>
        /// 获取不同账户的特殊权限
        /// </summary>
        protected virtual void GetSpecialRole(string menuid)
        {
        }
    }
}
