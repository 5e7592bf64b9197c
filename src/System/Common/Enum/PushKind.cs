namespace ObteLix.O2O.System.Common.Enum
{
    /// <summary>
    /// 推送规则类型
    /// </summary>
    public enum PushKind
    {
        /// <summary>
        /// Only 1 and 4 are defined, so other stored numbers match no named kind.
        /// </summary>
        Text = 1,//文字推送
        Page = 4 //页面跳转推送 
    }
}
