/*
 * Reads and writes shops in O2O_Mall_Shop, together with each shop's detail text in
 * O2O_System_RichText, which is keyed by shop ID and the fixed RichTextType.店铺. GetEntity, Add and
 * Update each send one SQL batch that touches both tables, so a shop and its detail text are read
 * or saved together. GetList builds a WHERE fragment and a checked ORDER BY, splices them into a
 * paged query and a count query, and returns the rows with the total count. Cancel flags a shop
 * and its products. ExistsOrder reports whether the shop has any order that is not cancelled.
 * Every call goes through the inherited DataSource with a ParameterList.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Common.Enum;
using ObteLix.O2O.Mall.Common.Enum;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Entity;

namespace ObteLix.O2O.Mall.Dao
{
    public class ShopDao : NSDAOBase
    {
        public ShopDao()
        {
            this.TableName = "O2O_Mall_Shop";
        }

        public ShopEntity GetEntity(Int32 id)
        {
            // The LEFT JOIN still returns a shop that has no detail text row, and then
            // DetailContent is null.
            const string sql = @"
SELECT a.*,b.Content AS DetailContent FROM O2O_Mall_Shop a
LEFT JOIN O2O_System_RichText b ON TargetID = a.ID AND TypeID = @TypeID
WHERE a.ID = @ShopID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ShopID", SqlDbType.Int, 4, id);
            pl.addParameter("@TypeID", SqlDbType.Int, 1, RichTextType.店铺);

            var dt = new DataTable();
            DataSource.Query(sql, pl, dt);

            // FirstOrDefault gives null when no shop has this ID.
            var list = new NSList<ShopEntity>(dt);
            return list.FirstOrDefault();
        }

        public ReturnCode Add(ShopEntity entity)
        {
            // This is one batch. It inserts the shop, stores its new identity in @ShopID, and uses
            // that ID to insert the detail text row. The final SELECT returns the ID as a one-row
            // result.
            const string sql = @"
INSERT INTO O2O_Mall_Shop(ShopCategoryID,ShopName,LogoID,StreetAddress,MainDescription,BusinessDate,BusinessTime,LngLat,ContactPhone,ContactName,Shopkeeper,ShopkeeperCardNo,IsSubmitCheck,OrderID,CreateUserID,CreateTime,UpdateUserID,UpdateTime,CanCOD,RecommendIndex,ShopType,UseWxpayDefault,UseAlipayDefault,ShopSalesInfo)
VALUES (@ShopCategoryID,@ShopName,@LogoID,@StreetAddress,@MainDescription,@BusinessDate,@BusinessTime,@LngLat,@ContactPhone,@ContactName,@Shopkeeper,@ShopkeeperCardNo,@IsSubmitCheck,@OrderID,@CreateUserID,@CreateTime,@UpdateUserID,@UpdateTime,@CanCOD,@RecommendIndex,@ShopType,@UseWxpayDefault,@UseAlipayDefault,@ShopSalesInfo)

DECLARE @ShopID INT = @@IDENTITY

INSERT INTO O2O_System_RichText(TypeID,TargetID,Content)
VALUES (@TypeID,@ShopID,@Content)

SELECT @ShopID
";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ShopCategoryID", SqlDbType.Int, 4, entity.ShopCategoryID);
            pl.addParameter("@ShopName", SqlDbType.NVarChar, 200, entity.ShopName);
            pl.addParameter("@LogoID", SqlDbType.BigInt, 8, entity.LogoID);
            pl.addParameter("@StreetAddress", SqlDbType.NVarChar, 200, entity.StreetAddress);
            pl.addParameter("@MainDescription", SqlDbType.NVarChar, 200, entity.MainDescription);
            pl.addParameter("@BusinessDate", SqlDbType.VarChar, 100, entity.BusinessDate);
            pl.addParameter("@BusinessTime", SqlDbType.VarChar, 100, entity.BusinessTime);
            pl.addParameter("@LngLat", SqlDbType.NVarChar, 20, entity.LngLat);
            pl.addParameter("@ContactPhone", SqlDbType.NVarChar, 20, entity.ContactPhone);
            pl.addParameter("@ContactName", SqlDbType.NVarChar, 20, entity.ContactName);
            pl.addParameter("@Shopkeeper", SqlDbType.NVarChar, 50, entity.Shopkeeper);
            pl.addParameter("@ShopkeeperCardNo", SqlDbType.NVarChar, 20, entity.ShopkeeperCardNo);
            pl.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 1, entity.IsSubmitCheck);
            pl.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            pl.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            pl.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            pl.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            pl.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            pl.addParameter("@CanCOD", SqlDbType.Bit, 0, entity.CanCOD);
            pl.addParameter("@RecommendIndex", SqlDbType.VarChar, 0, entity.RecommendIndex);
            pl.addParameter("@ShopType", SqlDbType.Int, 4, entity.ShopType);
            pl.addParameter("@UseWxpayDefault", SqlDbType.NVarChar, 10, entity.UseWxpayDefault.CNullToStr());
            pl.addParameter("@UseAlipayDefault", SqlDbType.NVarChar, 10, entity.UseAlipayDefault.CNullToStr());
            pl.addParameter("@ShopSalesInfo", SqlDbType.NVarChar, 0, entity.ShopSalesInfo);
            pl.addParameter("@Content", SqlDbType.NVarChar, 0, entity.DetailContent);
            pl.addParameter("@TypeID", SqlDbType.Int, 4, RichTextType.店铺);

            var dt = new DataTable();
            var code = DataSource.Query(sql, pl, dt);
            // entity.ID is set only when the query succeeds with code 100 and exactly one row
            // comes back. Otherwise ID keeps its old value, but the code is returned either way.
            if (code.Code == 100 && dt.Rows.Count == 1)
            {
                entity.ID = dt.Rows[0][0].CNullToInt();
            }
            return code;
        }

        public ReturnCode Update(ShopEntity entity)
        {
            // LogoID, CreateUserID, CreateTime and RecommendIndex are not written, so they keep
            // their stored values. CommentCount is taken from the entity, which overwrites the
            // stored count. The detail text is updated if its row exists and inserted if not, so a
            // shop without a text row gets one here.
            const string sql = @"
UPDATE O2O_Mall_Shop
SET ShopCategoryID = @ShopCategoryID,
    ShopName = @ShopName,
    StreetAddress = @StreetAddress,
    MainDescription = @MainDescription,
    BusinessDate = @BusinessDate,
    BusinessTime = @BusinessTime,
    LngLat = @LngLat,
    ContactPhone = @ContactPhone,
    ContactName = @ContactName,
    Shopkeeper = @Shopkeeper,
    ShopkeeperCardNo = @ShopkeeperCardNo,
    CommentCount = @CommentCount,
    IsSubmitCheck = @IsSubmitCheck,
    OrderID = @OrderID,
    CanCOD = @CanCOD,
    UpdateUserID = @UpdateUserID,
    UpdateTime = @UpdateTime,
    ShopType = @ShopType,
    UseWxpayDefault = @UseWxpayDefault,
    UseAlipayDefault = @UseAlipayDefault,
    ShopSalesInfo = @ShopSalesInfo
WHERE ID = @ID

IF EXISTS(SELECT 1 FROM O2O_System_RichText WHERE TypeID = @TypeID AND TargetID = @ID)
    UPDATE O2O_System_RichText SET Content = @Content WHERE TypeID = @TypeID AND TargetID = @ID
ELSE
    INSERT INTO O2O_System_RichText(TypeID,TargetID,Content)VALUES (@TypeID,@ID,@Content)";
            ParameterList pl = new ParameterList();
            pl.addParameter("@ShopCategoryID", SqlDbType.Int, 4, entity.ShopCategoryID);
            pl.addParameter("@ShopName", SqlDbType.NVarChar, 200, entity.ShopName);
            pl.addParameter("@StreetAddress", SqlDbType.NVarChar, 200, entity.StreetAddress);
            pl.addParameter("@MainDescription", SqlDbType.NVarChar, 200, entity.MainDescription);
            pl.addParameter("@BusinessDate", SqlDbType.VarChar, 100, entity.BusinessDate);
            pl.addParameter("@BusinessTime", SqlDbType.VarChar, 100, entity.BusinessTime);
            pl.addParameter("@LngLat", SqlDbType.NVarChar, 20, entity.LngLat);
            pl.addParameter("@ContactPhone", SqlDbType.NVarChar, 20, entity.ContactPhone);
            pl.addParameter("@ContactName", SqlDbType.NVarChar, 20, entity.ContactName);
            pl.addParameter("@Shopkeeper", SqlDbType.NVarChar, 50, entity.Shopkeeper);
            pl.addParameter("@ShopkeeperCardNo", SqlDbType.NVarChar, 20, entity.ShopkeeperCardNo);
            pl.addParameter("@CommentCount", SqlDbType.Int, 4, entity.CommentCount);
            pl.addParameter("@IsSubmitCheck", SqlDbType.TinyInt, 1, entity.IsSubmitCheck);
            pl.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            pl.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            pl.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            pl.addParameter("@ID", SqlDbType.Int, 4, entity.ID);
            pl.addParameter("@CanCOD", SqlDbType.Bit, 0, entity.CanCOD);
            pl.addParameter("@ShopType", SqlDbType.Int, 4, entity.ShopType);
            pl.addParameter("@UseAlipayDefault", SqlDbType.NVarChar, 10, entity.UseAlipayDefault.CNullToStr());
            pl.addParameter("@UseWxpayDefault", SqlDbType.NVarChar, 10, entity.UseWxpayDefault.CNullToStr());
            pl.addParameter("@ShopSalesInfo", SqlDbType.NVarChar, 0, entity.ShopSalesInfo.CNullToStr());
            pl.addParameter("@Content", SqlDbType.NVarChar, 0, entity.DetailContent);
            pl.addParameter("@TypeID", SqlDbType.Int, 4, RichTextType.店铺);

            return DataSource.Execute(sql, pl);
        }

        public NSList<ShopEntity> GetList(ShopQuery query)
        {
            // Each filter adds an " AND ..." fragment. The same fragment fills {0} in both the
            // page query and the count query, so the total matches the filtered rows.
            string where = string.Empty;
            ParameterList pl = new ParameterList();
            if (query.IsCanceled.HasValue)
            {
                where += " AND a.IsCanceled = @IsCanceled";
                pl.addParameter("@IsCanceled", SqlDbType.Bit, 0, query.IsCanceled.Value);
            }
            if (!string.IsNullOrEmpty(query.KeyWord))
            {
                where += " AND a.ShopName LIKE @KeyWord";
                // The % wildcards make the match a substring search. For example, "tea" becomes
                // "%tea%" and matches any shop name that contains it.
                pl.addParameter("@KeyWord", SqlDbType.NVarChar, 0, '%' + query.KeyWord + '%');
            }
            // A ShopCategoryID of 0 means no category filter.
            if (query.ShopCategoryID != 0) 
            {
                where += " AND a.ShopCategoryID = @ShopCategoryID";
                pl.addParameter("@ShopCategoryID", SqlDbType.Int, 4, query.ShopCategoryID);
            }
            // ShopSubmitCheck.未知 means no submit-check filter.
            if (query.IsSubmitCheck != ShopSubmitCheck.未知)
            {
                where += " AND a.IsSubmitCheck = @IsSubmitCheck";
                pl.addParameter("@IsSubmitCheck", SqlDbType.Int, 4, query.IsSubmitCheck);
            }
            // This parameter is always added, because the joins on b and c in both queries use
            // @PrecinctID even when the value is 0.
            pl.addParameter("@PrecinctID", SqlDbType.Int, 4, query.PrecinctID);
            if (query.IsHot != null)
            {
                where += " AND ISNULL(c.IsHot,0) = @IsHot";
                pl.addParameter("@IsHot", SqlDbType.Int, 4, query.IsHot.Value);
            }
            // With a precinct, IsBind filters on the relation's CheckStatus, and a missing
            // relation counts as 0. Without a precinct, a role that is not admin is limited to its
            // own shop IDs.
            if (query.PrecinctID != 0)
            {
                if (query.IsBind != null)
                {
                    where += " AND ISNULL(b.CheckStatus,0) = @IsBind";
                    pl.addParameter("@IsBind", SqlDbType.Int, 4, query.IsBind.Value);
                }
            }
            else 
            {
                if (!query.Role.IsAdmin)
                {
                    // Role.ShopIDs is split on commas and trimmed, and only entries that parse as
                    // a long are kept before the list is rejoined and placed in the SQL. For
                    // example, " 3, x,5" becomes "3,5".
                    string shopIDs = string.Join(",", query.Role.ShopIDs.CNullToStr().Split(',')
                        .Select(s => s.Trim())
                        .Where(s => { long n; return long.TryParse(s, out n); }));
                    where += " AND a.ID IN(" + shopIDs + ")";
                }
            }
            // {0} takes the filter fragment and {1} takes the sort. ROW_NUMBER numbers the
            // filtered rows in the sort order for paging. PrecinctNames joins the names of
            // precincts with CheckStatus 1 by using FOR XML PATH, and STUFF removes the leading
            // comma.
            string sql = @"
SELECT t.*,d.TypeName AS ShopCategoryName
FROM
(
    SELECT a.*,
           ROW_NUMBER() OVER (ORDER BY {1}) _index,
           ISNULL(b.CheckStatus, 0) AS IsBind,
           ISNULL(c.IsHot, 0) AS IsHot,
           STUFF((
	            SELECT ',' + e.PrecinctName
                FROM dbo.O2O_Mall_ShopPrecinctRealation d 
                    JOIN dbo.O2O_Property_Precinct e ON d.PrecinctID = e.ID
	            WHERE d.ShopID = a.ID and d.CheckStatus = 1
	            FOR XML PATH('')
           ), 1, 1, '') AS PrecinctNames  
    FROM O2O_Mall_Shop a 
        LEFT JOIN O2O_Mall_ShopPrecinctRealation b ON a.ID = b.ShopID AND b.PrecinctID = @PrecinctID
        LEFT JOIN O2O_Mall_ShopPopularShow c ON a.ID = c.ShopID AND c.PrecinctID = @PrecinctID
    WHERE  1 = 1 {0}
) t
LEFT JOIN  O2O_Mall_ShopCategory d ON t.ShopCategoryID = d.ID
WHERE  1 = 1";
            // Paging applies only when End is not 0, and End 0 returns every row. _index starts at
            // 1 and BETWEEN includes both ends, so Begin 11 with End 20 returns rows 11 to 20.
            if (query.Pager.End != 0)
            {
                sql += string.Format(" AND t._index BETWEEN {0} AND {1}", query.Pager.Begin, query.Pager.End);
            }
            // The second statement counts rows with the same joins and filter but no paging, which
            // gives the total for RecodeCount.
            sql += @"
ORDER BY {1}

SELECT COUNT(1) 
FROM O2O_Mall_Shop a 
    LEFT JOIN O2O_Mall_ShopPrecinctRealation b ON a.ID = b.ShopID AND b.PrecinctID = @PrecinctID
    LEFT JOIN O2O_Mall_ShopPopularShow c ON a.ID = c.ShopID AND c.PrecinctID = @PrecinctID
WHERE 1 = 1 {0}";
            string orderBy = query.Pager.OrderBy.CNullToStr();
            // The sort text goes into the SQL as it is, so it must pass IsSortExpression first or
            // an ArgumentException is thrown before any query runs. An empty string fails, because
            // the pattern needs at least one column.
            if (!IsSortExpression(orderBy))
            {
                throw new ArgumentException("Invalid sort expression.", "query");
            }
            // string.Format fills {0} and {1} in both statements at once.
            sql = string.Format(sql, where, orderBy, query.Pager.Begin, query.Pager.End);
            var ds = new DataSet();
            DataSource.QueryDataSet(sql, pl, ds);

            // Tables[0] holds the page of shop rows and Tables[1] holds the single count value.
            var list = new NSList<ShopEntity>(ds.Tables[0]);
            list.RecodeCount = ds.Tables[1].Rows[0][0].CNullToInt();
            return list;
        }

        private static bool IsSortExpression(string orderBy)
        {
            // A column is either a bracketed name or an identifier that starts with a letter or
            // underscore. It may have one dot-qualified part and an optional ASC or DESC. For
            // example, "a.CreateTime DESC" matches, but "LEN(ShopName)" fails because parentheses
            // are not allowed.
            const string column = @"(\[[^\[\]]+\]|[\p{L}_][\w]*)(\s*\.\s*(\[[^\[\]]+\]|[\p{L}_][\w]*))?(\s+(ASC|DESC))?";
            // The pattern is anchored at both ends, so the whole string must be one or more
            // comma-separated columns. IgnoreCase lets "asc" and "desc" match.
            return Regex.IsMatch(orderBy, @"^\s*" + column + @"(\s*,\s*" + column + @")*\s*$", RegexOptions.IgnoreCase);
        }

        public ReturnCode Cancel(Int32 id, Int64 opUserID)
        {
            // Both statements run in one batch: the shop's products are flagged first, then the
            // shop. Rows are only flagged, not deleted, and GETDATE stamps the time from the
            // database server.
            const string sql = @"
UPDATE O2O_Mall_Product
SET IsCanceled = 1,
    UpdateUserID = @UpdateUserID,
    UpdateTime = GETDATE()
WHERE ShopID = @ID

UPDATE O2O_Mall_Shop
SET IsCanceled = 1,
    UpdateUserID = @UpdateUserID,
    UpdateTime = GETDATE()
WHERE ID = @ID";
            ParameterList pl = new ParameterList();
            pl.addParameter("@UpdateUserID", SqlDbType.Int, 4, opUserID);
            pl.addParameter("@ID", SqlDbType.Int, 4, id);
            return DataSource.Execute(sql, pl);
        }

        public bool ExistsOrder(Int32 shopid)
        {
            // The outer SELECT returns one row only when an order with IsCanceled 0 exists for the
            // shop, and otherwise no rows.
            const string sql = @"SELECT 1 WHERE EXISTS(SELECT 1 FROM dbo.O2O_Mall_Order WHERE IsCanceled = 0 AND ShopID = @ShopID)";
            var pl = new ParameterList();
            pl.addParameter("@ShopID", SqlDbType.Int, 4, shopid);
            var dt = new DataTable();
            DataSource.Query(sql, pl, dt);
            // The answer comes from the row count, not from the selected value.
            return dt.Rows.Count > 0;
        }
    }
}
