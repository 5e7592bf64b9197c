/*
 * Reads and writes precinct rows and the per-precinct settings tied to them: shop bindings, hot
 * shops, hot products and categories, discounted products, and the house tree. Each public method
 * builds one SQL batch and runs it through DataSource. Scalar inputs are bound as parameters, ID
 * lists are split in C# and spliced in as integers, and house text goes through SqlText. GetList
 * combines the caller's filters, the role's precinct limit and a checked order-by into a paged
 * query plus a count.
 */
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Property.Common.Query;
using ObteLix.O2O.Property.Entity;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ObteLix.O2O.Property.Dao
{
    public class PrecinctDao : NSDAOBase
    {
        public PrecinctDao()
        {
            TableName = "O2O_Property_Precinct";
        }
        /// <summary>
        /// The join adds CompanyName, so a precinct whose company row is missing is not found. The
        /// result is null when no row matches.
        /// </summary>
        public PrecinctEntity GetEntity(int id)
        {
            string sql = @"
SELECT a.*,b.CompanyName FROM O2O_Property_Precinct a
JOIN O2O_Property_Company b ON a.CompanyID = b.ID
WHERE a.ID = @ID";

            ParameterList param = new ParameterList();
            param.addParameter("@ID", SqlDbType.Int, 4, id);

            DataTable dt = new DataTable();
            DataSource.Query(sql, param, dt);
            NSList<PrecinctEntity> list = new NSList<PrecinctEntity>(dt);

            return list.FirstOrDefault();
        }

        public ReturnCode Add(PrecinctEntity entity)
        {

            string sql = @"
INSERT INTO O2O_Property_Precinct(CompanyID,PrecinctName,ProvinceID,CityID,AreaID,StreetID,Address,Contact,ContactPhone,LngLat,Status,OrderID,IsCanceled,CreateUserID,CreateTime,UpdateUserID,UpdateTime,ServiceCall)
VALUES (@CompanyID,@PrecinctName,@ProvinceID,@CityID,@AreaID,@StreetID,@Address,@Contact,@ContactPhone,@LngLat,@Status,@OrderID,@IsCanceled,@CreateUserID,@CreateTime,@UpdateUserID,@UpdateTime,@ServiceCall)
SELECT @@IDENTITY";
            ParameterList param = new ParameterList();

            param.addParameter("@CompanyID", SqlDbType.Int, 4, entity.CompanyID);
            param.addParameter("@PrecinctName", SqlDbType.NVarChar, 200, entity.PrecinctName);
            param.addParameter("@ProvinceID", SqlDbType.VarChar, 20, entity.ProvinceID);
            param.addParameter("@CityID", SqlDbType.VarChar, 20, entity.CityID);
            param.addParameter("@AreaID", SqlDbType.VarChar, 20, entity.AreaID);
            param.addParameter("@StreetID", SqlDbType.VarChar, 20, entity.StreetID);
            param.addParameter("@Address", SqlDbType.NVarChar, 200, entity.Address);
            param.addParameter("@Contact", SqlDbType.NVarChar, 100, entity.Contact);
            param.addParameter("@ContactPhone", SqlDbType.NVarChar, 20, entity.ContactPhone);
            param.addParameter("@LngLat", SqlDbType.NVarChar, 20, entity.LngLat);
            param.addParameter("@Status", SqlDbType.TinyInt, 1, entity.Status);
            param.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            param.addParameter("@IsCanceled", SqlDbType.Int, 4, entity.IsCanceled);
            param.addParameter("@CreateUserID", SqlDbType.Int, 4, entity.CreateUserID);
            param.addParameter("@CreateTime", SqlDbType.DateTime, 0, entity.CreateTime);
            param.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            param.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            param.addParameter("@ServiceCall", SqlDbType.NVarChar, 50, entity.ServiceCall);
            DataTable dt = new DataTable();
            ReturnCode rc = DataSource.Query(sql, param, dt);
            if (rc.Code == 100 && dt.Rows.Count == 1)
            {
                entity.ID = dt.Rows[0][0].CNullToInt();
            }
            return rc;
        }
        /// <summary>
        /// Matches on entity.ID. CompanyID, StreetID, IsCanceled and the create fields keep their
        /// stored values. StreetID is commented out in the SQL and gets no parameter.
        /// </summary>
        public ReturnCode Update(PrecinctEntity entity)
        {
            string sql = @"
UPDATE O2O_Property_Precinct SET
    PrecinctName = @PrecinctName,
    ProvinceID = @ProvinceID,
    CityID = @CityID,
    AreaID = @AreaID,
    --StreetID = @StreetID,
    Address = @Address,
    Contact = @Contact,
    ContactPhone = @ContactPhone,
    LngLat = @LngLat,
    Status = @Status,
    OrderID = @OrderID,
    UpdateUserID = @UpdateUserID,
    UpdateTime = @UpdateTime,
    ServiceCall = @ServiceCall
WHERE ID = @ID";
            ParameterList param = new ParameterList();

            param.addParameter("@PrecinctName", SqlDbType.NVarChar, 200, entity.PrecinctName);
            param.addParameter("@ProvinceID", SqlDbType.VarChar, 20, entity.ProvinceID);
            param.addParameter("@CityID", SqlDbType.VarChar, 20, entity.CityID);
            param.addParameter("@AreaID", SqlDbType.VarChar, 20, entity.AreaID);
            param.addParameter("@Address", SqlDbType.NVarChar, 200, entity.Address);
            param.addParameter("@Contact", SqlDbType.NVarChar, 100, entity.Contact);
            param.addParameter("@ContactPhone", SqlDbType.NVarChar, 20, entity.ContactPhone);
            param.addParameter("@LngLat", SqlDbType.NVarChar, 20, entity.LngLat);
            param.addParameter("@Status", SqlDbType.TinyInt, 1, entity.Status);
            param.addParameter("@OrderID", SqlDbType.Int, 4, entity.OrderID);
            param.addParameter("@UpdateUserID", SqlDbType.Int, 4, entity.UpdateUserID);
            param.addParameter("@UpdateTime", SqlDbType.DateTime, 0, entity.UpdateTime);
            param.addParameter("@ServiceCall", SqlDbType.NVarChar, 50, entity.ServiceCall);
            param.addParameter("@ID", SqlDbType.Int, 4, entity.ID);

            return DataSource.Execute(sql, param);
        }
        /// <summary>
        /// CompanyID 0, Status None and ShopID 0 each mean no filter. The ShopID filter keeps only
        /// precincts with a relation row whose CheckStatus is 1, which is what ChangeShopBind
        /// writes when binding.
        /// </summary>
        public NSList<PrecinctEntity> GetList(PrecinctQuery query)
        {
            string sqlwhere = string.Empty;
            ParameterList param = new ParameterList();
            if (query.CompanyID != 0)
            {
                sqlwhere += " AND a.CompanyID = @CompanyID";
                param.addParameter("@CompanyID", SqlDbType.Int, 0, query.CompanyID);
            }
            if (query.Status != Common.Enum.PrecinctStatus.None)
            {
                sqlwhere += " AND Status = @Status";
                param.addParameter("@Status", SqlDbType.Int, 0, query.Status);
            }
            if (query.ShopID != 0)
            {
                sqlwhere += " AND EXISTS ( SELECT 1 FROM dbo.O2O_Mall_ShopPrecinctRealation spr WHERE a.ID = spr.PrecinctID AND spr.ShopID = @ShopID AND CheckStatus = 1 )";
                param.addParameter("@ShopID", SqlDbType.Int, 0, query.ShopID);
            }
            //角色处理
            if (!query.Role.IsAdmin)
                sqlwhere += " AND a.ID IN (" + ToIdList(query.Role.PrecinctIDs) + ")";

            // A non-admin role was limited above to the IDs in Role.PrecinctIDs that parse as
            // long. An admin role sees every precinct.
            string sql = @"
SELECT t.*,b.CompanyName FROM
(
    SELECT a.*,ROW_NUMBER() OVER (ORDER BY {1}) _index FROM O2O_Property_Precinct a WHERE  1 = 1 {0}
) t
JOIN dbo.O2O_Property_Company b ON t.CompanyID = b.ID
WHERE 1 = 1
";
            // Pager.End 0 returns all rows instead of a page. Otherwise Begin and End are
            // inclusive, so 1 and 20 give the first twenty.
            if (query.Pager.End != 0)
            {
                sql += string.Format(" AND t._index BETWEEN {0} AND {1}", query.Pager.Begin, query.Pager.End);
            }
            sql += @"
ORDER BY t._index SELECT COUNT(1) FROM O2O_Property_Precinct a WHERE 1 = 1 {0}";

            // Placeholder {0} appears twice, so the page query and the count query use the same
            // filter. The count ignores paging.
            sql = string.Format(sql, sqlwhere, OrderByText(query.Pager.OrderBy));
            // Table 0 is the page joined to company names, and table 1 is the filtered total. A
            // precinct whose company row is missing is left off the page but is still counted.
            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, param, ds);
            return new NSList<PrecinctEntity>(ds.Tables[0]) { RecodeCount = ds.Tables[1].Rows[0][0].CNullToInt() };
        }

        /// <summary>
        /// ParentID is the id of an area row. The query finds that row's AreaCode and returns its
        /// children ordered by OrderID, with their count second. An unknown id yields an empty list
        /// and a count of 0.
        /// </summary>
        public NSList<SystemAreaEntity> QueryAreaList(string ParentID)
        {
            ParameterList param = new ParameterList();

            param.addParameter("@ParentID", SqlDbType.NVarChar, 20, ParentID);

            string sql = @"
            
            select * from system_area where 
            ParentAreaCode = (select AreaCode from System_Area where  id = @ParentID) order by OrderID

            select count(id) from system_area where 
            ParentAreaCode = (select AreaCode from System_Area where  id = @ParentID)
            ";

            DataSet ds = new DataSet();
            DataSource.QueryDataSet(sql, param, ds);
            return new NSList<SystemAreaEntity>(ds.Tables[0]) { RecodeCount = ds.Tables[1].Rows[0][0].CNullToInt() };
        }

        /// <summary>
        /// Each entry whose CNullToInt value is above zero gets its own upsert block. A missing
        /// relation is inserted with CheckStatus from isBind and both dates set to now. An existing
        /// relation has CheckStatus and CheckDate updated. So "5,0,5" skips the 0 and writes shop 5
        /// twice, the second time as an update. A null shopids throws on Split.
        /// </summary>
        public ReturnCode ChangeShopBind(int precinctid, string shopids, bool isBind)
        {
            string[] split = shopids.Split(',');
            string sql = "";
            foreach (string item in split)
            {
                // Because id is an int and must be positive, only digits are spliced into the SQL.
                int id = item.CNullToInt();
                if (id > 0)
                {
                    sql += $@"
IF NOT EXISTS(SELECT 1 FROM O2O_Mall_ShopPrecinctRealation WHERE PrecinctID = @PrecinctID AND ShopID ={id})
	INSERT INTO O2O_Mall_ShopPrecinctRealation(PrecinctID,ShopID,ApplyDate,CheckDate,CheckStatus)
	VALUES(@PrecinctID,{id},GETDATE(),GETDATE(),@IsBind)
ELSE
	UPDATE O2O_Mall_ShopPrecinctRealation SET CheckStatus = @IsBind, CheckDate = GETDATE() WHERE PrecinctID = @PrecinctID AND ShopID = {id}";
                }
            }
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.Int, 4, precinctid);
            param.addParameter("@IsBind", SqlDbType.Bit, 1, isBind);
            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// Same upsert pattern as ChangeShopBind, setting IsHot in O2O_Mall_ShopPopularShow for
        /// each positive shop ID.
        /// </summary>
        public ReturnCode ChangeShopHot(int precinctid, string shopids, bool isHot)
        {
            string[] split = shopids.Split(',');
            string sql = "";
            foreach (string item in split)
            {
                int id = item.CNullToInt();
                if (id > 0)
                {
                    sql += $@"
IF NOT EXISTS(SELECT 1 FROM O2O_Mall_ShopPopularShow WHERE PrecinctID = @PrecinctID AND ShopID ={id})
	INSERT INTO O2O_Mall_ShopPopularShow(PrecinctID,ShopID,IsHot)
	VALUES(@PrecinctID,{id},@IsHot)
ELSE
	UPDATE O2O_Mall_ShopPopularShow SET IsHot = @IsHot WHERE PrecinctID = @PrecinctID AND ShopID = {id}";
                }
            }
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.Int, 4, precinctid);
            param.addParameter("@IsHot", SqlDbType.Bit, 1, isHot);
            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// Same pattern for products, setting IsHot in O2O_Mall_PrecinctProductRelation.
        /// </summary>
        public ReturnCode ChangeProductHot(int precinctid, string productids, bool isHot)
        {
            string[] split = productids.Split(',');
            string sql = "";
            foreach (string item in split)
            {
                int id = item.CNullToInt();
                if (id > 0)
                {
                    sql += $@"
IF NOT EXISTS(SELECT 1 FROM O2O_Mall_PrecinctProductRelation WHERE PrecinctID = @PrecinctID AND ProductID ={id})
	INSERT INTO O2O_Mall_PrecinctProductRelation(PrecinctID,ProductID,IsHot)
	VALUES(@PrecinctID,{id},@IsHot)
ELSE
	UPDATE O2O_Mall_PrecinctProductRelation SET IsHot = @IsHot WHERE PrecinctID = @PrecinctID AND ProductID = {id}";
                }
            }
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.Int, 4, precinctid);
            param.addParameter("@IsHot", SqlDbType.Bit, 1, isHot);
            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// Same pattern, keyed by category ID. A new row takes its ShopID from the category's row
        /// in O2O_Mall_ShopCustomCagtegory, which is NULL if that category row is absent. Existing
        /// rows get only IsHot changed.
        /// </summary>
        public ReturnCode ChangeCagtegoryHot(int precinctid, string cagtegoryids, bool isHot)
        {
            string[] split = cagtegoryids.Split(',');
            string sql = "";
            foreach (string item in split)
            {
                int id = item.CNullToInt();
                if (id > 0)
                {
                    sql += $@"
IF NOT EXISTS(SELECT 1 FROM O2O_Mall_ShopCustomCagtegoryPopularShow WHERE PrecinctID = @PrecinctID AND ShopCustomCagtegoryID ={id})
	INSERT INTO O2O_Mall_ShopCustomCagtegoryPopularShow(PrecinctID,ShopID,ShopCustomCagtegoryID,IsHot)
	VALUES(@PrecinctID,(SELECT ShopID FROM  O2O_Mall_ShopCustomCagtegory WHERE ID = {id}),{id},@IsHot)
ELSE
	UPDATE O2O_Mall_ShopCustomCagtegoryPopularShow SET IsHot = @IsHot WHERE PrecinctID = @PrecinctID AND ShopCustomCagtegoryID = {id}";
                }
            }
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.Int, 4, precinctid);
            param.addParameter("@IsHot", SqlDbType.Bit, 1, isHot);
            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// Sets each listed product on or off discount as isDiscount says: a missing row is
        /// inserted, an existing one is deleted.
        /// </summary>
        public ReturnCode ChangeProductDiscount(int precinctid, string productids, bool isDiscount)
        {
            string[] split = productids.Split(',');
            string sql = "";
            foreach (string item in split)
            {
                int id = item.CNullToInt();
                if (id > 0)
                {
                    // The flag is bound as @IsHot. When it is set, a product already on discount
                    // is left alone, so repeats add no duplicate. When it is clear, the delete
                    // runs whether or not a row exists.
                    sql += $@"
IF @IsHot = 1 AND NOT EXISTS(SELECT 1 FROM O2O_Mall_DiscountProduct WHERE PrecinctID = @PrecinctID AND ProductID ={id})
	INSERT INTO O2O_Mall_DiscountProduct(PrecinctID,ProductID)
	VALUES(@PrecinctID,{id})
ELSE IF @IsHot = 0
	DELETE FROM O2O_Mall_DiscountProduct WHERE PrecinctID = @PrecinctID AND ProductID = {id}";
                }
            }
            ParameterList param = new ParameterList();
            param.addParameter("@PrecinctID", SqlDbType.Int, 4, precinctid);
            param.addParameter("@IsHot", SqlDbType.Bit, 1, isDiscount);
            return DataSource.Execute(sql, param);
        }

        /// <summary>
        /// Writes the whole tree in one batch and, on Code 100, replaces the code with the number
        /// of nodes written. For example, a root with two children, one of them Reskind 8 with a
        /// child of its own, gives count 2. Any other code is returned unchanged.
        /// </summary>
        public ReturnCode CheckHouse(long precinctid, HouseEntity project)
        {
            int count = 0;
            // This only sets the starting capacity, and the builder grows as needed.
            StringBuilder sb = new StringBuilder(100000);
            CheckHouseSql(precinctid, project, 0, sb, ref count);

            // Every value is already inlined in the SQL, so no parameters are passed.
            ReturnCode rc = DataSource.Execute(sb.ToString(), null);

            if (rc.Code == 100)
            {
                rc.Code = count;
            }

            return rc;
        }

        /// <summary>
        /// Emits one upsert per node, keyed by PrecinctID and HouseID. It then recurses into
        /// lsChild with this node's HouseID as parentid, so children follow their parent in the
        /// batch. The root gets parentid 0, and count is shared by ref.
        /// </summary>
        private void CheckHouseSql(long precinctid, HouseEntity house, long parentid, StringBuilder sb,ref int count)
        {
            // A node with Reskind above 7 is skipped together with its whole subtree, since the
            // recursion below is never reached.
            if (house.Reskind > 7)
                return;
            // String values pass through SqlText before going inside quoted literals, and numbers
            // are inlined as they are. HouseName is filled from AncestorName. PY is not a literal
            // but a call to dbo.fun_getPY on that same name, so the database computes it.
            sb.AppendFormat(@"
IF NOT EXISTS (SELECT 1 FROM O2O_Property_HouseInfo WHERE PrecinctID = {0} AND HouseID = {1})
BEGIN
	INSERT INTO dbo.O2O_Property_HouseInfo ( PrecinctID,HouseID,ParentID,ResKind,AncestorID,ResName,HouseName,RoomStatus,RoomStatusName,PY,Level,OrderStr,HouseShortName )
	VALUES  ( {0},      -- PrecinctID - int
	          {1},      -- HouseID - bigint
	          {2},      -- ParentID - bigint
	         '{3}',     -- ResKind - varchar(10)
	         '{4}',     -- AncestorID - varchar(100)
	        N'{5}',     -- ResName - nvarchar(100)
	        N'{6}',     -- HouseName - nvarchar(200)
	        N'{7}',     -- RoomStatus - nvarchar(20)
	        N'{8}',     -- RoomStatusName - nvarchar(20)
	          {9},     -- PY - nvarchar(200)
	          {10},     -- Level - int
	         '{11}',    -- OrderStr - varchar(100)
	        N'{12}'     -- HouseShortName - nvarchar(200)
	          )
END
ELSE
BEGIN
    UPDATE O2O_Property_HouseInfo
    SET ParentID        =   {2}
       ,ResKind         =  '{3}'
       ,AncestorID      =  '{4}'
       ,ResName         = N'{5}'
       ,HouseName       = N'{6}'
       ,RoomStatus      = N'{7}'
       ,RoomStatusName  = N'{8}'
       ,PY              =   {9}
       ,Level           =   {10}
       ,OrderStr        =  '{11}'
       ,HouseShortName  = N'{12}'
    WHERE PrecinctID = {0} AND HouseID = {1}
END
", precinctid, house.HouseID, parentid, house.Reskind, SqlText(house.AncestorID), SqlText(house.ResName),
SqlText(house.AncestorName), SqlText(house.RoomStatus), SqlText(house.RoomStatusName), "dbo.fun_getPY(N'" + SqlText(house.AncestorName) + "')", house.Level, SqlText(house.OrderStr), SqlText(house.HouseShortName));
            // Counts this node before its children.
            count++;
            foreach (HouseEntity h in house.lsChild)
            {
                CheckHouseSql(precinctid, h, house.HouseID, sb,ref count);
            }
        }

        /// <summary>
        /// Returns the ServerAddress of the precinct's company. For precinctid 0 it uses the first
        /// company row from TOP 1, which has no ORDER BY. Anything but exactly one row gives an
        /// empty string.
        /// </summary>
        public string GetServerAddress(int precinctid)
        {
            string address = "";
            string sql = "SELECT b.ServerAddress FROM dbo.O2O_Property_Precinct a JOIN dbo.O2O_Property_Company b ON a.CompanyID = b.ID WHERE a.ID = " + precinctid;
            if(precinctid == 0)
                sql = "SELECT top 1 ServerAddress FROM dbo.O2O_Property_Company ";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 1)
            {
                address = dt.Rows[0][0].ToString();
            }
            return address;
        }

        /// <summary>
        /// Reads two values of one parameter type from System_ParamValue, ParamValueID 1 as the
        /// user name and 2 as the password, and returns them in that order. Each is empty unless
        /// its query returns exactly one row.
        /// </summary>
        public string[] GetServerAccount()
        {
            string userName = "";
            string userPwd = "";
            string sql = "select ParamValue from System_ParamValue where ParamTypeID = '10000010' and ParamValueID = 1";
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 1)
            {
                userName = dt.Rows[0][0].ToString();
            }

            sql = "select ParamValue from System_ParamValue where ParamTypeID = '10000010' and ParamValueID = 2";
            dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 1)
            {
                userPwd = dt.Rows[0][0].ToString();
            }
            return new string[] { userName, userPwd };
        }

        /// <summary>
        /// Returns the HouseName of the house row with this HouseID. It returns an empty string
        /// unless exactly one row matches.
        /// </summary>
        public string GetServerAccount(long houseID)
        {
            string sql = "select HouseName from O2O_Property_HouseInfo where HouseID = " + houseID;
            DataTable dt = new DataTable();
            DataSource.Query(sql, null, dt);
            if (dt.Rows.Count == 1)
            {
                return dt.Rows[0][0].ToString();
            }
            return "";
        }

        /// <summary>
        /// Keeps the trimmed comma-separated entries that parse as long, so "3, x,5" gives "3,5".
        /// When nothing parses, including for null, it returns an empty string.
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", (ids ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => { long parsed; return long.TryParse(s, out parsed); }));
        }

        /// <summary>
        /// Null becomes an empty string. Otherwise each single quote is doubled, so it's becomes
        /// it''s inside a quoted literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// Each term may be an optional qualifier, an identifier and an optional ASC or DESC. The
        /// list goes into the inner query unchanged, where a is the only table.
        /// </summary>
        private static string OrderByText(string orderBy)
        {
            const string term = @"\s*(\[?[A-Za-z_]\w*\]?\.)?\[?[A-Za-z_]\w*\]?(\s+(ASC|DESC))?\s*";
            if (orderBy == null || !Regex.IsMatch(orderBy, "^" + term + "(," + term + ")*$", RegexOptions.IgnoreCase))
                throw new ArgumentException("Invalid order by expression.", "orderBy");
            return orderBy;
        }

    }
}
