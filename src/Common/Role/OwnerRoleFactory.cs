/*
 * RoleFactory turns a menu id and an account into a RoleEntity. RoleBase creates the entity and,
 * when the menu id is not empty, copies the menu's permission flags from AuthorizationNoMsg. It
 * then calls the empty GetSpecialRole hook.
 */
namespace ObteLix.O2O.Common.Role
{
    public class RoleBase
    {
        private RoleEntity role;
        public RoleEntity Role
        {
            get { return role; }
            set { role = value; }
        }

        public RoleBase(string menuid, string account)
        {
            this.Role = new RoleEntity(account);
            if (!string.IsNullOrEmpty(menuid))
            {
                COSystemLib.Base.AuthorizationNoMsg auth = new COSystemLib.Base.AuthorizationNoMsg(menuid);
                this.Role.Read = auth.Read;
                this.Role.Add = auth.Add;
                this.Role.Modify = auth.Modify;
                this.Role.Delete = auth.Delete;
                this.Role.Print = auth.Print;

                GetSpecialRole(menuid);
            }
        }

        /// <summary>
        /// 获取不同账户的特殊权限
        /// </summary>
        protected virtual void GetSpecialRole(string menuid) { }
    }

    public static class RoleFactory
    {
        public static RoleEntity Create(string menuid, string account)
        {
            // The RoleBase is discarded and only its RoleEntity is returned. Because the base
            // class is used, GetSpecialRole does nothing.
            RoleBase rolebase = new RoleBase(menuid, account);
            return rolebase.Role;
        }
    }
}
