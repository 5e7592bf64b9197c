/*
 * Wraps the service-order stored procedures and one inline statistics query. Each method turns a
 * query object into a ParameterList, runs it through DataSource and returns the filled DataTable.
 * Every method handles failure the same way: a negative ReturnCode.Code raises an Exception whose
 * message is the first cell of the first returned row, or empty if nothing came back.
 * GetServicesList also reports the total count through its out parameter, taken from that same
 * code. The methods share no state, so they can be called in any order.
 */
using COSystemLib;
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.O2O.Common;
using System;
using System.Data;
using System.Data.SqlClient;

namespace ObteLix.O2O.Services.Dao
{
    /// <summary>
    /// Each call builds its own parameters and table, so one instance can serve any number of
    /// calls.
    /// </summary>
    public class ServicesDao
    {
        /// <summary>
        /// 获取物业服务信息
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetWyServiceInfo(ServiceQuery queryEntity)
        {
            //附件标识
            long fileid = new SystemFile().getFileId();

            //调用数据库参数集合 
            ParameterList parameterList = new ParameterList();
            // Owner, precinct and house together identify the request; the same three values are
            // also passed by AddServices.
            parameterList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            parameterList.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, queryEntity.HouseID);

            DataTable dataTable = new DataTable();
            // The procedure fills dataTable with its result set and reports success or failure
            // through ReturnCode.Code.
            ReturnCode returnCode = DataSource.RunProc("O2O_Services_GetWyServicesInfo", parameterList, dataTable);
            // A negative code means the procedure failed; zero and positive codes count as success
            // and the table is returned as filled.
            if (returnCode.Code < 0)
            {
                string msg = string.Empty;
                // On failure the procedure's error text is read from the first column of the first
                // row; with no rows the exception carries an empty message.
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dataTable.Rows[0][0]);
                }
                throw new Exception(msg);
            }

            return dataTable;
        }

        /// <summary>
        /// 添加服务
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable AddServices(ServiceQuery queryEntity)
        {
            //附件标识
            long fileid = new SystemFile().getFileId();

            //调用数据库参数集合 
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            // The sizes cap the text parameters, e.g. StyleCatalog at 10 characters and
            // ContactPhone at 20.
            parameterList.addParameter("@StyleCatalog", SqlDbType.NVarChar, 10, queryEntity.StyleCatalog);
            parameterList.addParameter("@CatalogType", SqlDbType.TinyInt, 0, queryEntity.CatalogType);
            parameterList.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            parameterList.addParameter("@HouseID", SqlDbType.BigInt, 0, queryEntity.HouseID);
            parameterList.addParameter("@ContactName", SqlDbType.NVarChar, 200, queryEntity.ContactName);
            parameterList.addParameter("@ContactPhone", SqlDbType.NVarChar, 20, queryEntity.ContactPhone);
            parameterList.addParameter("@Content", SqlDbType.NVarChar, 200, queryEntity.Content);
            // PicID comes from the file identifier fetched through SystemFile at the top of this
            // method rather than from queryEntity.
            parameterList.addParameter("@PicID", SqlDbType.BigInt, 0, fileid);
            parameterList.addParameter("@BusinessID", SqlDbType.BigInt, 0, queryEntity.BusinessID);
            parameterList.addParameter("@WyPhotoAnnexID", SqlDbType.BigInt, 0, queryEntity.WyPhotoAnnexID);
            parameterList.addParameter("@WyServiceNo", SqlDbType.NVarChar, 100, queryEntity.WyServiceNo);

            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("O2O_Services_AddServices", parameterList, dataTable);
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

        /// <summary>
        /// 获取服务详情
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetServicesDetail(ServiceQuery queryEntity)
        {
            //调用数据库参数集合 
            ParameterList parameterList = new ParameterList();
            // The service ID is the only input, so the procedure finds the record from it alone.
            parameterList.addParameter("@ServiceID", SqlDbType.BigInt, 0, queryEntity.ServiceID);

            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("O2O_Services_GetServicesDetail", parameterList, dataTable);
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

        /// <summary>
        /// 获取服务列表
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetServicesList(ServiceQuery queryEntity, out int total)
        {
            //调用数据库参数集合 
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            // LngLat is passed through as text of at most 20 characters; its format is left to the
            // procedure.
            parameterList.addParameter("@LngLat", SqlDbType.NVarChar, 20, queryEntity.LngLat);
            parameterList.addParameter("@StyleCatalog", SqlDbType.NVarChar, 10, queryEntity.StyleCatalog);
            parameterList.addParameter("@Status", SqlDbType.VarChar, 0, queryEntity.Status);
            parameterList.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            // PageIndex and PageSize are passed unchanged, so the paging arithmetic happens inside
            // the procedure.
            parameterList.addParameter("@PageIndex", SqlDbType.Int, 0, queryEntity.PageIndex);
            parameterList.addParameter("@PageSize", SqlDbType.Int, 0, queryEntity.PageSize);

            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("O2O_Services_GetServicesList", parameterList, dataTable);
            if (returnCode.Code < 0)
            {
                string msg = string.Empty;
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dataTable.Rows[0][0]);
                }
                throw new Exception(msg);
            }

            // On success the return code doubles as the total count: e.g. a code of 57 with
            // PageSize 10 means 57 matching services, while dataTable holds the rows the procedure
            // returned for the requested page.
            total = returnCode.Code;

            return dataTable;

        }

        /// <summary>
        /// 删除服务
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable DeleteService(ServiceQuery queryEntity)
        {
            //调用数据库参数集合 
            ParameterList parameterList = new ParameterList();
            // Deletion is keyed by ServiceID alone; the returned table carries whatever the
            // procedure selects.
            parameterList.addParameter("@ServiceID", SqlDbType.BigInt, 0, queryEntity.ServiceID);

            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("O2O_Services_DeleteService", parameterList, dataTable);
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

        /// <summary>
        /// 评价服务
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable EvaluationServices(ServiceQuery queryEntity)
        {
            //调用数据库参数集合 
            ParameterList parameterList = new ParameterList();
            // No range check is done here on Score, so a value such as 0 or 10 reaches the
            // procedure unchanged.
            parameterList.addParameter("@ServiceID", SqlDbType.BigInt, 0, queryEntity.ServiceID);
            parameterList.addParameter("@Score", SqlDbType.Int, 0, queryEntity.Score);
            parameterList.addParameter("@Remark", SqlDbType.NVarChar, 500, queryEntity.Remark);

            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("O2O_Services_EvaluationServices", parameterList, dataTable);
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

        /// <summary>
        /// 更新服务状态
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable UpdateServicesStatus(QueryCode8035 queryEntity)
        {
            //调用数据库参数集合 
            ParameterList parameterList = new ParameterList();
            // Takes a QueryCode8035 rather than a ServiceQuery and maps its order fields onto the
            // service: OrderID becomes @ID and OrderStatus becomes @WorkStatus.
            parameterList.addParameter("@ID", SqlDbType.BigInt, 0, queryEntity.OrderID);
            // OrderStatus is converted with CNullToInt before binding, as @WorkStatus is an Int
            // parameter.
            parameterList.addParameter("@WorkStatus", SqlDbType.Int, 0, PublicFuction.CNullToInt(queryEntity.OrderStatus));
            parameterList.addParameter("@KindID", SqlDbType.Int, 0, queryEntity.KindID);
            // The changing user's name is capped at 10 characters and the phone at 20.
            parameterList.addParameter("@ChangeUserName", SqlDbType.NVarChar, 10, queryEntity.UserName);
            parameterList.addParameter("@ChangeUserPhone", SqlDbType.NVarChar, 20, queryEntity.Phone);
            parameterList.addParameter("@Remark", SqlDbType.NVarChar, 500, queryEntity.Remark);

            DataTable dataTable = new DataTable();
            ReturnCode returnCode = DataSource.RunProc("O2O_Services_UpdateServicesStatus", parameterList, dataTable);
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

        /// <summary>
        /// 获取服务状态统计
        /// </summary>
        /// <param name="queryEntity"></param>
        /// <returns></returns>
        public DataTable GetServicesStatus(QueryCode8078 queryEntity)
        {
            //调用数据库参数集合 
            ParameterList parameterList = new ParameterList();
            parameterList.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            parameterList.addParameter("@PrecinctID", SqlDbType.Int, 0, queryEntity.PrecinctID);
            // StyleCatalog is bound as VarChar and compared in the query below against the single
            // characters 'w', '8' and 'j'.
            parameterList.addParameter("@StyleCatalog", SqlDbType.VarChar, 0, queryEntity.StyleCatalog);

            DataTable dataTable = new DataTable();
            // Builds a fixed list of four statuses (0, 1, 2, 9) with display order 1 to 4, then
            // LEFT JOINs the services of the given owner and precinct that are not canceled and
            // counts them per status. Because of the LEFT JOIN and COUNT(b.ID), a status with no
            // services still appears with Count 0, so the result has four rows in OrderID order.
            // StyleCatalog 'w', '8' or 'j' counts only services of that catalog; any other value
            // counts every service whose catalog is not 'w', e.g. 'x' also counts '8' and 'j'
            // services.
            string querySql = @"
DECLARE @status TABLE
(
	Status INT,
	StatusName VARCHAR(50),
    OrderID INT
)

INSERT INTO @status VALUES
(0,'待处理',1),(1,'处理中',2),(2,'已完成',3),(9,'已评价',4)

SELECT a.*,Count(b.ID) AS Count FROM  @status a LEFT JOIN O2O_Service_Services b
    ON a.Status = b.Status 
    AND OwnerID = @OwnerID AND PrecinctID = @PrecinctID
    AND b.IsCanceled = 0
    AND ((( @StyleCatalog = 'w' OR @StyleCatalog = '8' OR @StyleCatalog = 'j' ) AND b.StyleCatalog = @StyleCatalog) OR ((@StyleCatalog <> 'w' AND @StyleCatalog <> '8' AND @StyleCatalog <> 'j') AND b.StyleCatalog <> 'w'))
GROUP BY a.Status,a.StatusName,a.OrderID
ORDER BY a.OrderID";

            // Unlike the other methods this runs inline SQL through DataSource.Query, but failure
            // is handled the same way.
            ReturnCode returnCode = DataSource.Query(querySql, parameterList, dataTable);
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
