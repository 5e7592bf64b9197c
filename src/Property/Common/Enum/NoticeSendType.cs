/*
 * Lists ways a notice is sent, with None as the zero default.
 */
namespace ObteLix.O2O.Property.Common.Enum
{
    /// <summary>
    /// 公告发送的类型
    /// </summary>
    public enum NoticeSendType
    {
        None = 0,
        资讯 = 1,
        首页轮询 = 2
    }
}
