namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 创建订单的时候校验门禁信息
    /// </summary>
    public class ResultCode8066
    {
    }
}
