// Stand-in for the COSystemLib SMS gateway: not rebuilt. It records each message in System_SmsLog
// instead of sending it, and reports success.
using System.Data;
using COSystemLib.Base;

namespace COSystemLib.Ado
{
    public class SystemSendMobile
    {
        public ReturnCode PrepareToSend(string mobile, string message)
        {
            var pars = new ParameterList();
            pars.addParameter("@Mobile", SqlDbType.VarChar, 50, mobile);
            pars.addParameter("@Message", SqlDbType.NVarChar, 0, message);
            return DataSource.Execute("INSERT INTO System_SmsLog(Mobile,Message,CreateTime) VALUES (@Mobile,@Message,GETDATE())", pars);
        }
    }
}
