/*
 * Builds and runs the SQL for parcel records in the O2O_Express_Order table, and looks up the
 * owner whose mobile number matches a parcel. GetList adds one parameterised condition for each
 * filled-in ExpressQuery field to a "where 1 = 1" clause. It limits non-admin roles to their
 * precincts, checks the sort text, and reads a page of rows plus a total count from one
 * two-statement batch. The single-row, insert, update, delete and status methods each put their
 * values in a fresh ParameterList and pass the statement to DataSource. The methods keep no state
 * apart from the shared static sort pattern, so they can be called in any order.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Express.Entity;
using ObteLix.O2O.Express.Query;

namespace ObteLix.O2O.Express.Dao
{
    public class ExpressDao
    {
        /// <summary>
        /// 获取快递列表
        /// </summary>
        /// <param name="query">快递查询对象</param>
        /// <returns>NSList<ExpressEntity></returns>
        public NSList<ExpressEntity> GetList(ExpressQuery query)
        {
            //where子查询
            String sqlWhere = string.Empty;

            //参数列表
            ParameterList paraList = new ParameterList();
            
            // Each text filter below does a contains match by wrapping the value in % signs, so
            // CompanyName "SF" becomes "%SF%" and matches any name holding those letters; a null
            // or empty field adds no condition.
            if (!string.IsNullOrEmpty(query.CompanyName))
            {
                sqlWhere += " AND CompanyName LIKE @CompanyName";
                paraList.addParameter("@CompanyName", SqlDbType.NVarChar, 0,
                      '%' + query.CompanyName + '%');
            }

            if (!string.IsNullOrEmpty(query.address))
            {
                sqlWhere += " AND address LIKE @address";
                paraList.addParameter("@address", SqlDbType.NVarChar, 0,
                      '%' + query.address + '%');
            }

            if (!string.IsNullOrEmpty(query.ExpressOrderNo))
            {
                sqlWhere += " AND ExpressOrderNo LIKE @ExpressOrderNo";
                paraList.addParameter("@ExpressOrderNo", SqlDbType.NVarChar, 0,
                      '%' + query.ExpressOrderNo + '%');
            }

            if (!string.IsNullOrEmpty(query.UserMobile))
            {
                sqlWhere += " AND UserMobile LIKE @UserMobile";
                paraList.addParameter("@UserMobile", SqlDbType.NVarChar, 0,
                      '%' + query.UserMobile + '%');
            }

            if (!string.IsNullOrEmpty(query.UserName))
            {
                sqlWhere += " AND UserName LIKE @UserName";
                paraList.addParameter("@UserName", SqlDbType.NVarChar, 0,
                      '%' + query.UserName + '%');
            }

            // Status is compared for equality, with no wildcards, unlike the text filters above.
            if (!string.IsNullOrEmpty(query.Status))
            {
                sqlWhere += " AND Status = @Status";
                paraList.addParameter("@Status", SqlDbType.NVarChar, 0,
                      query.Status);
            }
            
            // A date bound is used only when its year is strictly between 1900 and 9999. So an
            // unset DateTime (year 1) or DateTime.MaxValue (year 9999) leaves that side of the
            // ArriveTime range open; a bound that is used is inclusive.
            if (query.BeginTime.Year > 1900 && query.BeginTime.Year < 9999)
            {
                sqlWhere += " AND ArriveTime >= @BeginTime";
                paraList.addParameter("@BeginTime", SqlDbType.DateTime, 0, query.BeginTime);
            }

            if (query.EndTime.Year > 1900 && query.EndTime.Year < 9999)
            {
                sqlWhere += " AND ArriveTime <= @EndTime";
                paraList.addParameter("@EndTime", SqlDbType.DateTime, 0, query.EndTime);
            }

            // Non-admins see rows whose comma-separated PrecinctID list contains 0 or any of their
            // own precinct IDs. Commas wrap both the column and the pattern so only whole entries
            // match: column "3,12" becomes ",3,12,", which matches ",12," but not ",2,".
            if (!query.Role.IsAdmin)
            {

                sqlWhere += " AND ( (',' +PrecinctID +','   like '%,0,%')";

                // Each ID gets its own numbered parameter, so PrecinctIDs "5,7" adds @PrecinctID0
                // = "5" and @PrecinctID1 = "7" and two OR terms; an empty PrecinctIDs still
                // produces one parameter holding an empty string.
                string[] ids = query.Role.PrecinctIDs.Split(',');
                for (int i = 0; i < ids.Length; i++)
                {
                    sqlWhere += " OR  ( ',' + PrecinctID + ','   like '%,' + @PrecinctID" + i + " + ',%')";
                    paraList.addParameter("@PrecinctID" + i, SqlDbType.NVarChar, 0, ids[i]);
                }
                sqlWhere += ")";
            }
            // The batch returns two result sets: first the page of rows, numbered by ROW_NUMBER in
            // sort order and kept from position Begin through End inclusive, then the count of all
            // rows that meet the same filter. Slot {1} appears twice, so a sort of "ArriveTime
            // DESC" becomes "t1.ArriveTime DESC" in the numbering and "ArriveTime DESC" in the
            // outer ordering.
            string Sql = @"
            select * from (
                SELECT  t1.*,
                    ROW_NUMBER() OVER (ORDER BY t1.{1}) _index 
                    from O2O_Express_Order t1 
                    where 1 = 1 {0}
            ) t2 where _index BETWEEN {2} AND {3}  ORDER BY {1}
            SELECT COUNT(id) from O2O_Express_Order where 1 = 1 {0}
            ";

            // Only the built filter text, the checked sort text and the pager bounds are placed
            // into the SQL; every filter value is sent as a parameter.
            Sql = string.Format(Sql, sqlWhere, CheckOrderBy(query.Pager.OrderBy), query.Pager.Begin, query.Pager.End);

            //数据集返回
            DataSet ds = new DataSet();

            //执行SQL
            DataSource.QueryDataSet(Sql, paraList, ds);

            //组装实体
            return new NSList<ExpressEntity>(ds.Tables[0])
            { RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) };
        }

        /// <summary>
        /// Matches one or more comma-separated column names, each optionally in square brackets and
        /// optionally followed by ASC or DESC in any case, such as "[ArriveTime] desc, ID"; text
        /// with a semicolon, a dot, a quote or any other symbol does not match.
        /// </summary>
        private static readonly Regex OrderByPattern = new Regex(
            @"^\s*\[?\w+\]?(\s+(ASC|DESC))?\s*(,\s*\[?\w+\]?(\s+(ASC|DESC))?\s*)*$",
            RegexOptions.IgnoreCase);

        /// <summary>
        /// Returns the sort text unchanged when it matches OrderByPattern, and throws
        /// ArgumentException for null or non-matching text, so GetList fails before any SQL runs.
        /// </summary>
        private static string CheckOrderBy(string orderBy)
        {
            if (orderBy == null || !OrderByPattern.IsMatch(orderBy))
            {
                throw new ArgumentException("Invalid sort expression.", "orderBy");
            }
            return orderBy;
        }

        /// <summary>
        /// 获取快递明细
        /// </summary>
        /// <param name="id">快递流水ID</param>
        /// <returns>快递对象</returns>
        public ExpressEntity GetEntity(long id)
        {
            // Returns the row with the given ID, or null from FirstOrDefault when no row matches.
            string Sql = @"
            SELECT * from O2O_Express_Order
            WHERE ID = @ID";

            //参数列表           
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.BigInt, 8, id);
            //数据集返回
            DataTable dt = new DataTable();

            DataSource.Query(Sql, paraList, dt);

            //实体列表返回
            NSList<ExpressEntity> list = new NSList<ExpressEntity>(dt);

            return list.FirstOrDefault();
        }

        /// <summary>
        /// 新增快递
        /// </summary>
        /// <param name="entity">快递实体</param>
        /// <returns>返回值对象</returns>
        public ReturnCode Add(ExpressEntity entity)
        {
            // A new row gets CompanyID 0, Status 1 (shown as 未取件) and the database server's
            // current time for both ArriveTime and CreateTime; only the parcel, recipient and
            // creator values come from the entity.
            string Sql = @"
        INSERT INTO [O2O_Express_Order]
           ([CompanyID],[CompanyName],[ExpressOrderNo],[UserMobile],[UserName],[address],[Status]
           ,[ArriveTime],[CreateUserID],[CreateTime])
        VALUES
           (0,@CompanyName,@ExpressOrderNo,@UserMobile,@UserName,@address,1
           ,getdate(),@CreateUserID,getdate())
            ";

            //参数列表
            ParameterList paraList = new ParameterList();

            paraList.addParameter("@CompanyName", SqlDbType.NVarChar, 100, entity.CompanyName);
            paraList.addParameter("@ExpressOrderNo", SqlDbType.NVarChar, 100, entity.ExpressOrderNo);
            paraList.addParameter("@UserMobile", SqlDbType.NVarChar, 50, entity.UserMobile);
            paraList.addParameter("@UserName", SqlDbType.NVarChar, 50, entity.UserName);
            paraList.addParameter("@address", SqlDbType.NVarChar, 100, entity.address);
            paraList.addParameter("@Status", SqlDbType.Int, 0, entity.Status);
            paraList.addParameter("@CreateUserID", SqlDbType.Int, 0, entity.CreateUserID);

            DataTable dt = new DataTable();

            //执行返回
            return DataSource.Query(Sql, paraList, dt);
        }

        /// <summary>
        /// 修改快递
        /// </summary>
        /// <param name="entity">快递实体</param>
        /// <returns>返回值对象</returns>
        public ReturnCode Update(ExpressEntity entity)
        {
            // Only the parcel number, company name, recipient and address are rewritten; status,
            // company ID and the stored times keep their values.
            string Sql = @"
            UPDATE [O2O_Express_Order]
               SET
                  [CompanyName] = @CompanyName
                  ,[ExpressOrderNo] = @ExpressOrderNo
                  ,[UserMobile] = @UserMobile
                  ,[UserName] = @UserName
                  ,[address] = @address
             WHERE ID = @ID";

            //参数列表
            ParameterList paraList = new ParameterList();

            paraList.addParameter("@CompanyName", SqlDbType.NVarChar, 100, entity.CompanyName);
            paraList.addParameter("@ExpressOrderNo", SqlDbType.NVarChar, 100, entity.ExpressOrderNo);
            paraList.addParameter("@UserMobile", SqlDbType.NVarChar, 50, entity.UserMobile);
            paraList.addParameter("@UserName", SqlDbType.NVarChar, 50, entity.UserName);
            paraList.addParameter("@address", SqlDbType.NVarChar, 100, entity.address);
            paraList.addParameter("@Status", SqlDbType.Int, 0, entity.Status);
            paraList.addParameter("@ID", SqlDbType.Int, 8, entity.ID);
            //执行返回
            return DataSource.Execute(Sql, paraList);
        }

        /// <summary>
        /// 删除快递记录
        /// </summary>
        /// <param name="id">快递流水ID</param>
        /// <returns>返回值对象</returns>
        public ReturnCode DeleteExpress(int id)
        {
            // Deletes the row itself instead of marking it, so the record no longer appears in
            // GetList or GetEntity.
            string Sql = @"
                Delete from [O2O_Express_Order]
                 where  ID = @ID
            ";

            //参数列表           
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.Int, 4, id);
            //执行返回
            return DataSource.Execute(Sql, paraList);
        }

        /// <summary>
        /// 更改快递状态
        /// </summary>
        /// <param name="id">快递流水ID</param>
        /// <returns>返回值对象</returns>
        public ReturnCode ChangeStatus(int id)
        {
            // Sets status 2, which ExpressEntity.StatusForShow displays as 已取件; only the status
            // column changes, and calling this again on an already collected parcel leaves the row
            // as it was.
            string Sql = @"
                update  [O2O_Express_Order]
                    set status = 2
                 where  ID = @ID
            ";

            //参数列表           
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@ID", SqlDbType.Int, 4, id);
            //执行返回
            return DataSource.Execute(Sql, paraList);
        }
                /// <summary>
        /// 获取用户ID
        /// </summary>
        /// <param name="entity">快递实体</param>
        /// <returns>用户ID，未找到时为0</returns>
        public int getOwnerID(ExpressEntity entity)
        {
            // Matches owners by exact mobile number; if several owners share the number, the first
            // row returned gives the ID, and no match gives 0.
            string Sql = @"
                select ID from O2O_Customer_Owner where MobilePhone = @UserMobile
            ";

            //参数列表           
            ParameterList paraList = new ParameterList();
            paraList.addParameter("@UserMobile", SqlDbType.NVarChar, 50, entity.UserMobile);
            DataTable dt = new DataTable();
            //执行返回
            DataSource.Query(Sql, paraList, dt);
            if (dt.Rows.Count == 0) { return 0; }
            return PublicFuction.CNullToInt(dt.Rows[0][0]);
        }
    }
}
