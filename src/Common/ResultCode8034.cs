namespace ObteLix.O2O.Common
{
    /// <summary>
    /// These are contact numbers shown to users. All three fields are plain strings with no format
    /// enforced.
    /// </summary>
    public class ResultCode8034
    {   
        /// <summary>
        /// 在线客服电话
        /// </summary>
        public string ServiceCall { get; set; }

        /// <summary>
        /// 在线客服Logo
        /// </summary>
        public string ServiceCallLogo { get; set; }
        /// <summary>
        /// 企业总机电话
        /// </summary>
        public string CompanyCall { get; set; }
    }
}
