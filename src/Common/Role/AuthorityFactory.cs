/*
 * Builds a plain AuthorityBase, passing the menu id first and the account second.
 */
namespace ObteLix.O2O.Common.Role
{
    public static class AuthorityFactory
    {
        public static AuthorityBase Create(string account, string menuid)
        {
            return new AuthorityBase(menuid, account);
        }
    }
}
