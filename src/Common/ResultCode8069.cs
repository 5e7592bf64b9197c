/*
 * Holds update details as plain properties; HasNewVersion is a byte but IsMustUpdate is an int,
 * and PublishDate is a string.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 安卓客户端获取APK更新信息
    /// </summary>
    public class ResultCode8069
    {
        public byte HasNewVersion { get; set; }
        public int IsMustUpdate { get; set; }
        public string VersionNumber { get; set; }
        public string UpdateInfo { get; set; }
        public string PublishDate { get; set; }
        public string PublishUrl { get; set; }
    }
}
