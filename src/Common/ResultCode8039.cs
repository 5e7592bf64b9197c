/*
 * Declares a class with no fields, properties or methods of its own.
 */
namespace ObteLix.O2O.Common
{
    public class ResultCode8039
    {
    }
}
