/*
 * Declares an empty type that holds no fields or members.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8043
    {
    }
}
