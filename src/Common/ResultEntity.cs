/*
 * Declares an empty class with no fields, properties or methods.
 */
namespace ObteLix.O2O.Common
{
    public class ResultEntity
    {
    }
}
