/*
 * Writes one app exception log row per call by inserting the fields of an AppExceptionEntity with
 * a parameterized statement and returning DataSource's ReturnCode.
 */
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.System.Entity;
using System;
using System.Data;
using System.Data.SqlClient;

namespace ObteLix.O2O.System.Dao
{
    public class AppExceptionDao:NSDAOBase
    {
        public ReturnCode Add(AppExceptionEntity entity)
        {
            string querySql = @"
INSERT INTO O2O_System_AppExceptionLog(Type,Name,OwnerID,Message,UserAgent)
VALUES (@Type,@Name,@OwnerID,@Message,@UserAgent)";
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@Type", SqlDbType.Int, 4, entity.Type);
            parameterList.addParameter("@Name", SqlDbType.NVarChar, 100, entity.Name);
            parameterList.addParameter("@OwnerID", SqlDbType.Int, 0, entity.OwnerID);
            // Message is given size 0, unlike Name at 100 characters and UserAgent at 50.
            parameterList.addParameter("@Message", SqlDbType.NVarChar, 0, entity.Message);
            parameterList.addParameter("@UserAgent", SqlDbType.NVarChar, 50, entity.UserAgent);

            // Nothing is read back; callers learn the outcome only from the ReturnCode.
            return DataSource.Execute(querySql, parameterList);
        }
    }
}
