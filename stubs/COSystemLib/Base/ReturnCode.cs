// Stand-in for the COSystemLib framework (its maker's library, not served by any registry):
// only the members that ObteLix.O2O calls.
namespace COSystemLib.Base
{
    /// <summary>
    /// Result of a framework call: Code 100 is success; a new ReturnCode is not a success.
    /// </summary>
    public class ReturnCode
    {
        public int Code { get; set; }

        public string Summary { get; set; }
    }
}
