// Stand-in for the COSystemLib sign-in: not rebuilt. The host sets the signed-in back-office user.
namespace COSystemLib.Ado
{
    public static class SystemUsers
    {
        public static long UserID { get; set; }
    }
}
