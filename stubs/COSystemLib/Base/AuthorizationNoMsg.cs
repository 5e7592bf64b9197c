// Stand-in for the COSystemLib menu-rights system: not rebuilt. The host grants the signed-in
// user's rights per menu with Grant; a menu not granted gives no rights.
using System.Collections.Generic;

namespace COSystemLib.Base
{
    public class AuthorizationNoMsg
    {
        private static readonly Dictionary<string, bool> granted = new Dictionary<string, bool>();

        public AuthorizationNoMsg(string menuId)
        {
            bool all;
            lock (granted)
            {
                granted.TryGetValue(menuId, out all);
            }
            Read = Add = Modify = Delete = Print = all;
        }

        public bool Read { get; private set; }

        public bool Add { get; private set; }

        public bool Modify { get; private set; }

        public bool Delete { get; private set; }

        public bool Print { get; private set; }

        /// <summary>
        /// Gives the signed-in user every right on a menu (the host's part).
        /// </summary>
        public static void Grant(string menuId)
        {
            lock (granted)
            {
                granted[menuId] = true;
            }
        }
    }
}
