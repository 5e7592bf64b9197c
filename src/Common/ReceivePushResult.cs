/*
 * Carries a single byte flag, IsReceivePush, with no logic or validation.
 */
namespace ObteLix.O2O.Common
{
    public class ReceivePushResult
    {
        public byte IsReceivePush { get; set; }
    }
}
