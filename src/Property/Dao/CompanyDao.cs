/*
 * Reads and writes rows of the O2O_Property_Company table, mostly through inline SQL run by
 * DataSource.Query, Execute and QueryDataSet, plus one stored procedure call. GetEntity and
 * GetList turn result tables into NSList<CompanyEntity> collections. Add and Update map every
 * column of a CompanyEntity to a parameter, and Add writes the new identity back into the entity
 * it was given. GetList builds its WHERE clause, ordering and paging window as text, then runs a
 * page query and a count query in one batch. The constructor sets the base class's TableName to
 * the same table.
 */
using System;
using System.Linq;
using ObteLix.O2O.Property.Entity;
using COSystemLib.Base;
using System.Data;
using ObteLix.O2O.Common.Query;
using COSystemLib;
using ObteLix.O2O.Common;

namespace ObteLix.O2O.Property.Dao
{
    public class CompanyDao : NSDAOBase
    {
        /// <summary>
        /// 获取公司实体
        /// </summary>
        /// <param name="id">公司标识</param>
        /// <returns>公司实体</returns>
        public CompanyEntity GetEntity(int id)
        {
            string sql = "SELECT a.* FROM O2O_Property_Company a WHERE ID = @ID";
            ParameterList opart = new ParameterList();
            opart.addParameter("@ID", SqlDbType.Int, 4, id);

            DataTable dt = new DataTable();
            DataSource.Query(sql, opart, dt);

            NSList<CompanyEntity> companyList = new NSList<CompanyEntity>(dt);
            // The query filters on ID alone. FirstOrDefault yields the first row mapped to an
            // entity, or the default value when no row matches, so callers must handle the
            // no-match case.
            return companyList.FirstOrDefault();
        }

        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="entity">公司实体</param>
        /// <returns>操作结果</returns>
        public ReturnCode Add(CompanyEntity entity)
        {
            // The INSERT and the SELECT @@IDENTITY run as one batch through Query, so dt receives
            // the row holding the newly generated identity.
            string strSQL = @"
INSERT INTO O2O_Property_Company(CompanyNo,CompanyName,ProvinceID,CityID,AreaID,StreetID,Address,Contract,ContractPhone,LngLat,OrderID,IsSubmitCheck,IsCanceled,CreateUserID,CreateTime,UpdateUserID,UpdateTime)
VALUES (@CompanyNo,@CompanyName,@ProvinceID,@CityID,@AreaID,@StreetID,@Address,@Contract,@ContractPhone,@LngLat,@OrderID,@IsSubmitCheck,@IsCanceled,@CreateUserID,@CreateTime,@UpdateUserID,@UpdateTime)
SELECT @@IDENTITY";
            
            
            //参数
            ParameterList opart = new ParameterList();
            opart.addParameter("@CompanyNo", SqlDbType.NVarChar, 100, entity.CompanyNo);
            opart.addParameter("@CompanyName", SqlDbType.NVarChar, 200, entity.CompanyName);
            opart.addParameter("@ProvinceID", SqlDbType.VarChar, 20, entity.ProvinceID);
            opart.addParameter("@CityID", SqlDbType.VarChar, 20, entity.CityID);
            opart.addParameter("@AreaID", SqlDbType.VarChar, 20, entity.AreaID);
            opart.addParameter("@StreetID", SqlDbType.VarChar, 20, entity.StreetID);
            opart.addParameter("@Address", SqlDbType.NVarChar, 200, entity.Address);
            opart.addParameter("@Contract", SqlDbType.NVarChar, 100, entity.Contract);
            opart.addParameter("@ContractPhone", SqlDbType.NVarChar, 20, entity.ContractPhone);
            opart.addParameter("@LngLat", SqlDbType.NVarChar, 20, entity.LngLat);
            opart.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            opart.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 1, entity.IsSubmitCheck);
            opart.addParameter("@IsCanceled", SqlDbType.TinyInt, 1, entity.IsCanceled);
            opart.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            // CreateTime and UpdateTime are taken from the entity as given; the SQL does not fill
            // them from the server clock.
            opart.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            opart.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            opart.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);

            DataTable dt = new DataTable();
            ReturnCode code = DataSource.Query(strSQL,opart,dt);

            // The entity's ID is set only when the code equals 100 and exactly one row came back.
            // In every other case ID keeps its previous value, and the caller must inspect the
            // returned code.
            if (code.Code == 100 && dt.Rows.Count == 1)
            {
                entity.ID = PublicFuction.CNullToInt(dt.Rows[0][0]);
            }

            return code;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="entity">公司实体</param>
        /// <returns>操作结果</returns>
        public ReturnCode Update(CompanyEntity entity)
        {
            string strSQL = @"
UPDATE O2O_Property_Company 
SET     CompanyNo = @CompanyNo,
       CompanyName = @CompanyName,
       ProvinceID = @ProvinceID,
       CityID = @CityID,
       AreaID = @AreaID,
       StreetID = @StreetID,
       Address = @Address,
       Contract = @Contract,
       ContractPhone = @ContractPhone,
       LngLat = @LngLat,
       OrderID = @OrderID,
       IsSubmitCheck = @IsSubmitCheck,
       IsCanceled = @IsCanceled,
       CreateUserID = @CreateUserID,
       CreateTime = @CreateTime,
       UpdateUserID = @UpdateUserID,
       UpdateTime = @UpdateTime
WHERE ID = @ID";

            //参数
            ParameterList opart = new ParameterList();
            opart.addParameter("@CompanyNo", SqlDbType.NVarChar, 100, entity.CompanyNo);
            opart.addParameter("@CompanyName", SqlDbType.NVarChar, 200, entity.CompanyName);
            opart.addParameter("@ProvinceID", SqlDbType.VarChar, 20, entity.ProvinceID);
            opart.addParameter("@CityID", SqlDbType.VarChar, 20, entity.CityID);
            opart.addParameter("@AreaID", SqlDbType.VarChar, 20, entity.AreaID);
            opart.addParameter("@StreetID", SqlDbType.VarChar, 20, entity.StreetID);
            opart.addParameter("@Address", SqlDbType.NVarChar, 200, entity.Address);
            opart.addParameter("@Contract", SqlDbType.NVarChar, 100, entity.Contract);
            opart.addParameter("@ContractPhone", SqlDbType.NVarChar, 20, entity.ContractPhone);
            opart.addParameter("@LngLat", SqlDbType.NVarChar, 20, entity.LngLat);
            opart.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            opart.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 1, entity.IsSubmitCheck);
            opart.addParameter("@IsCanceled", SqlDbType.TinyInt, 1, entity.IsCanceled);
            // Update rewrites every column, the creation fields included. An entity loaded by
            // GetEntity and then changed keeps its CreateUserID and CreateTime, but one built from
            // scratch overwrites them.
            opart.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            opart.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            opart.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            opart.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            // @ID selects the row. An ID matching no row changes nothing, and the result is
            // whatever DataSource.Execute reports.
            opart.addParameter("@ID", SqlDbType.Int, 4, entity.ID);

            return DataSource.Execute(strSQL, opart);
        }            

        /// <summary>
        /// 获取公司列表（分页）
        /// </summary>
        /// <param name="query">查询参数</param>
        /// <returns>公司列表</returns>
        public NSList<CompanyEntity> GetList(QueryBase query)
        {
            // sqlwhere collects the optional AND clauses. It is placed into both the paged SELECT
            // and the COUNT query, so the count reflects the same filters.
            string sqlwhere = string.Empty;
            
            ParameterList opart = new ParameterList();

            //关键词查询
            if (!string.IsNullOrEmpty(query.KeyWord))
            {
                sqlwhere += " AND a.CompanyName LIKE @KeyWord";
                // The keyword is wrapped for a contains match, so Park becomes %Park%.
                opart.addParameter("@KeyWord", SqlDbType.NVarChar, 0, "%" + query.KeyWord + "%");
            }

            //权限过滤
            if (!query.Role.IsAdmin)
            {
                // A non-admin role is limited to the ids in Role.Company, which are inserted as
                // text into the IN list: 3,5 gives a.ID IN (3,5). An admin role adds no clause and
                // sees every company.
                sqlwhere += " AND a.ID IN (" + query.Role.Company + ")";
            }

            // {0} receives sqlwhere and {1} receives the ORDER BY expression. ROW_NUMBER numbers
            // the filtered rows in that order into _index, starting at 1.
            string sql = @"
SELECT t.* FROM
( 
    SELECT a.*,ROW_NUMBER() OVER (ORDER BY {1}) _index FROM O2O_Property_Company a WHERE  1 = 1 {0} 
) t
WHERE 1 = 1
";
            // An End of 0 skips the window, so all matching rows are returned. Otherwise Begin and
            // End are inclusive: Begin 11 and End 20 return rows 11 to 20, the second page of ten.
            if (query.Pager.End != 0)
            {
                sql += string.Format(" AND t._index BETWEEN {0} AND {1}",query.Pager.Begin,query.Pager.End);
            }

            sql += @"
ORDER BY t._index
SELECT COUNT(1) FROM O2O_Property_Company a WHERE 1 = 1 {0}";

            // Format runs once over the whole text, after the window has been appended, which lets
            // the count query reuse {0}. Pager.OrderBy must be a non-empty ORDER BY expression for
            // ROW_NUMBER to be valid.
            sql = string.Format(sql, sqlwhere, query.Pager.OrderBy);

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, opart, ds);

            // Tables[0] is the page and Tables[1] the single-cell count. With 45 matches and a
            // window of 11 to 20, this yields 10 entities and a RecodeCount of 45.
            return new NSList<CompanyEntity>(ds.Tables[0]) { RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) };
        }

        /// <summary>
        /// 获取公司的手机支付信息
        /// </summary>
        /// <param name="queryEntity">查询封装类</param>
        /// <returns>获取公司的手机支付信息</returns>
        public DataTable Dao8071(QueryCode8071 queryEntity)
        {
            ParameterList ospar = new ParameterList();
            ospar.addParameter("@OwnerID", SqlDbType.Int, 0, queryEntity.OwnerID);
            

            DataTable dtReturn = new DataTable();
            // A negative code throws with the first cell of the first row as its message, as in
            // the CityDao readers; otherwise the filled table is returned.
            ReturnCode code = DataSource.RunProc("O2O_System_GetWappayInfo", ospar, dtReturn);

            if (code.Code < 0)
            {
                string msg = string.Empty;
                if (dtReturn != null && dtReturn.Rows.Count > 0)
                {
                    msg = PublicFuction.CNullToStr(dtReturn.Rows[0][0]);
                }

                throw new Exception(msg);
            }

            return dtReturn;
        }
        public CompanyDao()
        {
            // TableName, a member of the NSDAOBase base class, is set to the same table that the
            // methods here query by name.
            TableName = "O2O_Property_Company";
        }
    }

    
}
