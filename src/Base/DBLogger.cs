/*
 * Sends every log message to the database as one inserted row of System_Log, stamped with the
 * server's GETDATE(). The timed variant only puts the local clock, to the millisecond, in front of
 * the text and then goes through the same insert.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using COSystemLib.Log;

namespace ObteLix.Base
{
    /// <summary>
    /// 数据库日志：每条日志写入 System_Log 表
    /// </summary>
    public class DBLogger : ILogger
    {
        /// <summary>
        /// 记录带时间的调试信息
        /// </summary>
        public void LogDebugTime(string msg)
        {
            LogMessage(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + msg);
        }

        /// <summary>
        /// 记录信息
        /// </summary>
        public void LogMessage(string msg)
        {
            var pars = new ParameterList();
            pars.addParameter("@Message", SqlDbType.NVarChar, 0, msg);
            DataSource.Execute("INSERT INTO System_Log(Message,CreateTime) VALUES (@Message,GETDATE())", pars);
        }
    }
}
