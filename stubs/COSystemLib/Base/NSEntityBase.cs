// Stand-in for the COSystemLib framework: only the members that ObteLix.O2O calls.
namespace COSystemLib.Base
{
    /// <summary>
    /// Base of the entities that NSList builds from rows.
    /// </summary>
    public abstract class NSEntityBase
    {
    }
}
