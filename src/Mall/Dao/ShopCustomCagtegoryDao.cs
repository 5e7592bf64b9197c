/*
 * Handles categories defined per shop: loading one, inserting, updating some fields, a paged and
 * filtered list with a total count, and a check for active products. GetList builds WHERE text
 * from the query and the caller's role, then formats it into one batch that holds a ROW_NUMBER
 * page query and a count query with the same joins and filters, read back as two tables of one
 * DataSet. Shop ID lists and the sort expression go through SafeIdList and SafeOrderBy before
 * being spliced into SQL text, while keyword and flag values are passed as parameters.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Entity;

namespace ObteLix.O2O.Mall.Dao
{
    public class ShopCustomCagtegoryDao : NSDAOBase
    {
        public ShopCustomCagtegoryDao()
        {
            TableName = "O2O_Mall_ShopCustomCagtegory";
        }

        #region 获取实体属性
        /// <summary>
        /// Returns null when no row has this ID.
        /// </summary>
        public ShopCustomCagtegoryEntity GetEntity(int id)
        {
            string sql = @"SELECT a.* FROM O2O_Mall_ShopCustomCagtegory a WHERE ID = @ID";
            var pars = new ParameterList();
            pars.addParameter("@ID", SqlDbType.Int, 4, id);

            var dt = new DataTable();
            DataSource.Query(sql, pars, dt);
            var list = new NSList<ShopCustomCagtegoryEntity>(dt);
            return list.FirstOrDefault();
        }

        #endregion

        #region 增删改
        public ReturnCode Add(ShopCustomCagtegoryEntity entity)
        {
            // This follows the same identity pattern as the shop category insert: entity.ID is set
            // only when the code is 100 and one row comes back.
            string sql = @"
INSERT INTO O2O_Mall_ShopCustomCagtegory(ShopID,Name,PicID,Remark,OrderID,CreateUserID,CreateTime,UpdateUserID,UpdateTime,Abstract)
VALUES (@ShopID,@Name,@PicID,@Remark,@OrderID,@CreateUserID,@CreateTime,@UpdateUserID,@UpdateTime,@Abstract)
SELECT @@IDENTITY";

            var pars = new ParameterList();
            pars.addParameter("@ShopID", SqlDbType.Int, 4, entity.ShopID);
            pars.addParameter("@Name", SqlDbType.NVarChar, 200, entity.Name);
            pars.addParameter("@PicID", SqlDbType.BigInt, 8, entity.PicID);
            pars.addParameter("@Remark", SqlDbType.NVarChar, 500, entity.Remark);
            pars.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);

            pars.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            pars.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            pars.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            pars.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            pars.addParameter("@Abstract", SqlDbType.NVarChar, 200, entity.Abstract);

            var dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, pars, dt);
            if (rc.Code == 100 && dt.Rows.Count == 1)
            {
                entity.ID = dt.Rows[0][0].CNullToInt64();
            }
            return rc;
        }

        public ReturnCode Update(ShopCustomCagtegoryEntity entity)
        {
            // Only these six columns change; ShopID, PicID, CreateUserID and CreateTime keep their
            // stored values.
            string sql = @"
UPDATE O2O_Mall_ShopCustomCagtegory
SET Name = @Name,
    Abstract = @Abstract,
    Remark = @Remark,
    OrderID = @OrderID,
    UpdateUserID = @UpdateUserID,
    UpdateTime = @UpdateTime
WHERE ID = @ID";

            var pars = new ParameterList();
            pars.addParameter("@Name", SqlDbType.NVarChar, 200, entity.Name);
            pars.addParameter("@Remark", SqlDbType.NVarChar, 500, entity.Remark);
            pars.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);

            pars.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            pars.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            pars.addParameter("@Abstract", SqlDbType.NVarChar, 200, entity.Abstract);
            pars.addParameter("@ID", SqlDbType.Int, 4, entity.ID);
            return DataSource.Execute(sql, pars);

        }
        #endregion



        public NSList<ShopCustomCagtegoryEntity> GetList(ShopCustomCagtegoryQuery query)
        {
            string strWhere = string.Empty;
            var pars = new ParameterList();
            if (!string.IsNullOrEmpty(query.KeyWord))
            {
                strWhere += " AND a.Name LIKE @KeyWord";
                pars.addParameter("@KeyWord", SqlDbType.NVarChar, 0, '%' + query.KeyWord + '%');
            }
            // ShopID 0 means no shop filter; in that case only categories whose shop, joined as c,
            // has IsSubmitCheck 2 are listed.
            if (query.ShopID != 0)
            {
                strWhere += " AND a.ShopID = @ShopID";
                pars.addParameter("@ShopID", SqlDbType.Int, 4, query.ShopID);
            }
            else
            {
                strWhere += " AND c.IsSubmitCheck = 2";
            }
            // Roles that are not admin are limited to the numeric entries of their ShopIDs.
            if (!query.Role.IsAdmin)
            {
                strWhere += " AND a.ShopID IN(" + SafeIdList(query.Role.ShopIDs) + ")";
            }
            // @PrecinctID is always added because the LEFT JOIN to the popular-show table in both
            // queries uses it, even when no precinct filter applies.
            pars.addParameter("@PrecinctID", SqlDbType.Int, 4, query.PrecinctID);
            if (query.IsHot.HasValue)
            {
                // A category with no popular-show row for the precinct counts as IsHot 0, so IsHot
                // = 0 also matches categories that were never marked.
                strWhere += " AND ISNULL(b.IsHot,0) = @IsHot";
                pars.addParameter("@IsHot", SqlDbType.Int, 4, query.IsHot.Value);
            }
            if (query.PrecinctID != 0)
            {
                // The shop must have a relation to the precinct with CheckStatus 1; the alias b
                // here is the subquery's own and is not the outer popular-show join.
                strWhere += " AND EXISTS( SELECT 1 FROM O2O_Mall_ShopPrecinctRealation b WHERE a.ShopID = b.ShopID AND b.PrecinctID = @PrecinctID AND b.CheckStatus = 1)";
            }
            if (!query.Role.IsAdmin)
            {
                strWhere += " AND a.ShopID IN(" + SafeIdList(query.Role.ShopIDs) + ")";
            }
            // {1} fills both the ROW_NUMBER ordering and the final ORDER BY. Only the first column
            // gets the "a." prefix: "OrderID DESC" becomes "a.OrderID DESC".
            string sql = @"
SELECT t.*,b.ShopName FROM
(
    SELECT a.*,
           ROW_NUMBER() OVER (ORDER BY a.{1}) _index,
           ISNULL(b.IsHot, 0) AS IsHot  
    FROM O2O_Mall_ShopCustomCagtegory a
         LEFT JOIN O2O_Mall_ShopCustomCagtegoryPopularShow b ON a.ID = b.ShopCustomCagtegoryID AND b.PrecinctID = @PrecinctID
         JOIN O2O_Mall_Shop c ON a.ShopID = c.ID
    WHERE  1 = 1 {0}
) t
LEFT JOIN dbo.O2O_Mall_Shop b ON t.ShopID = b.ID
WHERE 1 = 1";

            if (query.Pager.End != 0)
            {
                // _index starts at 1 and BETWEEN is inclusive, so Begin 11 and End 20 return the
                // second page of ten. When End is 0, every row is returned.
                sql += string.Format(" AND t._index BETWEEN {0} AND {1}", query.Pager.Begin, query.Pager.End);
            }
            // The count query repeats the joins and strWhere, so the total follows the filters but
            // ignores paging.
            sql += @"
ORDER BY {1} 
SELECT COUNT(1) 
FROM O2O_Mall_ShopCustomCagtegory a
     LEFT JOIN O2O_Mall_ShopCustomCagtegoryPopularShow b ON a.ID = b.ShopCustomCagtegoryID AND b.PrecinctID = @PrecinctID
     JOIN O2O_Mall_Shop c ON a.ShopID = c.ID
WHERE 1 = 1 {0}";
            sql = string.Format(sql, strWhere, SafeOrderBy(query.Pager.OrderBy));

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, pars, ds);
            var list = new NSList<ShopCustomCagtegoryEntity>(ds.Tables[0]);
            // RecodeCount comes from the single value in the count query's table.
            list.RecodeCount = ds.Tables[1].Rows[0][0].CNullToInt();
            return list;
        }


        /// <summary>
        /// 是否存在商品
        /// </summary>
        /// <param name="categoryid"></param>
        /// <returns></returns>
        public bool ExistsProdcut(int categoryid)
        {
            // The result is true when the category has any product with IsCanceled 0.
            string sql = @"SELECT 1 WHERE EXISTS(SELECT 1 FROM O2O_Mall_ShopCustomCagtegory a JOIN O2O_Mall_Product b ON b.ShopCustomCagtegoryID = a.ID AND b.IsCanceled = 0 AND a.ID = @ID)";
            var pars = new ParameterList();
            pars.addParameter("@ID", SqlDbType.Int, 4, categoryid);
            var dt = new DataTable();
            DataSource.Query(sql, pars, dt);
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// The value is turned into text, split on commas, trimmed of spaces and single quotes, and
        /// only parts that parse as long are kept. For example, "3, '7',x" becomes "3,7", and null
        /// yields an empty string.
        /// </summary>
        private static string SafeIdList(object ids)
        {
            var parts = Convert.ToString(ids).Split(',')
                .Select(s => s.Trim().Trim('\''))
                .Where(s => { long n; return long.TryParse(s, out n); });
            return string.Join(",", parts);
        }

        /// <summary>
        /// Strips every character other than word characters, whitespace, commas, dots and square
        /// brackets, and null stays null. For example, "OrderID DESC" is unchanged, while "Name(1)"
        /// becomes "Name1".
        /// </summary>
        private static string SafeOrderBy(string orderBy)
        {
            return orderBy == null ? null : Regex.Replace(orderBy, @"[^\w\s,\.\[\]]", string.Empty);
        }
    }
}
