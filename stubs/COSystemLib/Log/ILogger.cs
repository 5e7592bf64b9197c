// Stand-in for the COSystemLib framework: only the members that ObteLix.O2O calls.
namespace COSystemLib.Log
{
    public interface ILogger
    {
        void LogDebugTime(string msg);

        void LogMessage(string msg);
    }
}
