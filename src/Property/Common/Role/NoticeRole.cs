/*
 * Declares an empty internal NoticeRole class with no members.
 */
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Property.Common.Role
{
    class NoticeRole
    {
    }
}
