/*
 * Role for the order menu whose special-permission text is always set to empty.
 */
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Mall.Common.Role
{
    public class OrderRole : RoleBase
    {
        public OrderRole(string menuid, string account)
            : base(menuid, account)
        { }

        /// <summary>
        /// The menuid argument is not used here.
        /// </summary>
        protected override void GetSpecialRole(string menuid)
        {
            this.Role.Specials = "";
        }
    }
}
