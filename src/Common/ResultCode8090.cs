/*
 * Declares no members, so an instance carries no data beyond its type.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8090
    {
    }
}
