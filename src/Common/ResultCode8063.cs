namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 创建订单时返回的Json
    /// </summary>
    public class ResultCode8063
    {
    }
}
