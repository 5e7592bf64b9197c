/*
 * Looks up the latest app version for a client by passing its current version number and OS to a
 * stored procedure.
 */
using ObteLix.O2O.Common;
using System;
using System.Data;
using System.Data.SqlClient;
using COSystemLib;
using COSystemLib.Base;

namespace ObteLix.O2O.System.Dao
{
    public class VersionDao
    {
        /// <summary>
        /// 获取最新版本
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetLatestVersion(QueryCode8069 queryEntity)
        {
            //调用数据库参数集合 
            ParameterList parameterList = new ParameterList();
            // The version number is capped at 50 characters and the OS at 10.
            parameterList.addParameter("@VersionNumber", SqlDbType.NVarChar, 50, queryEntity.VersionNumber);
            parameterList.addParameter("@OS", SqlDbType.NVarChar, 10, queryEntity.OS);

            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("O2O_System_GetLatestVersion", parameterList, dataTable);
            // A negative return code throws an Exception carrying the first cell of the first
            // returned row, or an empty message if no row came back.
            if (returnCode.Code < 0)
            {
                string msg = string.Empty;
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dataTable.Rows[0][0]);
                }
                throw new Exception(msg);
            }

            return dataTable;
        }

    }
}
