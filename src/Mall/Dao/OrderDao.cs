/*
 * Reads and updates orders and their dependent rows through the inherited DataSource. GetList
 * builds a filter string and a matching parameter list side by side, then runs one batch that
 * returns a page of orders and the total match count. SortClause and IdList check the two values
 * that are written into that SQL text rather than passed as parameters. updateOrderProcess writes
 * the order first and the detail price second, and stops after a failed first step.
 * RecoverProductStock gives each detail quantity back to its product.
 */
using System;
using System.Linq;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Common.Enum;
namespace ObteLix.O2O.Mall.Dao
{
    /// <summary>
    /// 订单信息-更新相关
    /// </summary>
    public class OrderDao : NSDAOBase
    {

        public OrderDao()
        {
            TableName = "O2O_Mall_Order";
        }
        /// <summary>
        /// 根据订单ID查找订单
        /// </summary>
        /// <param name="id"> 订单ID</param>
        public OrderEntity GetEntity(long id)
        {
            // The shop join is a LEFT JOIN, so an order whose shop row is missing still loads with
            // null shop fields; FirstOrDefault gives null when no order has the ID.
            string sql = @"
SELECT a.*,b.ShopName,b.ContactPhone AS ShopPhone FROM O2O_Mall_Order a
LEFT JOIN O2O_Mall_Shop b ON a.ShopID = b.ID
WHERE a.ID = @ID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", SqlDbType.BigInt, 8, id);
            var dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            NSList<OrderEntity> entities = new NSList<OrderEntity>(dt);
            return entities.FirstOrDefault();
        }


        /// <summary>
        /// 获取订单信息
        /// </summary>
        /// <param name="query">订单查询</param>
        /// <returns>返回订单</returns>
        public NSList<OrderEntity> GetList(OrderQuery query)
        {
            // Each filter below appends an AND clause and adds its parameter. The SQL already has
            // WHERE 1 = 1, so the clauses can start with AND, and an empty string means no filter.
            string whereString = string.Empty;
            ParameterList ps = new ParameterList();

            // 状态条件
            if (query.IsCanceled.HasValue)
            {
                whereString += " AND a.IsCanceled = @IsCanceled";
                ps.addParameter("@IsCanceled", SqlDbType.Bit, 0, query.IsCanceled.Value);
            }

            // 店铺ID
            if (query.ShopID != 0)
            {
                whereString += " AND a.ShopID = @ShopID";
                ps.addParameter("@ShopID", SqlDbType.Int, 4, query.ShopID);
            }

            // 起始时间
            if (query.BeginTime.Year > 1900 && query.BeginTime.Year < 9999)
            {
                // The year check skips an unset DateTime (year 1) and DateTime.MaxValue, so only a
                // real start date narrows the list; the end date below is handled the same way.
                whereString += " AND a.CreateTime >= @BeginTime";
                ps.addParameter("@BeginTime", SqlDbType.DateTime, 0, query.BeginTime);
            }

            // 截止时间
            if (query.EndTime.Year > 1900 && query.EndTime.Year < 9999)
            {
                whereString += " AND a.CreateTime <= @EndTime";
                ps.addParameter("@EndTime", SqlDbType.DateTime, 0, query.EndTime);
            }

            // 订单编号
            if (!string.IsNullOrEmpty(query.OrderNo))
            {
                whereString += " AND a.OrderNo LIKE @OrderNo";
                // The % on both sides makes this a substring match: OrderNo 0123 matches both
                // A0123 and 01234.
                ps.addParameter("@OrderNo", SqlDbType.NVarChar, 0, '%' + query.OrderNo + '%');
            }
            // 关键字
            if (!string.IsNullOrEmpty(query.KeyWord))
            {
                whereString += " AND (a.OrderContactName LIKE @KeyWord OR a.OrderContactPhone LIKE @KeyWord)";
                ps.addParameter("@KeyWord", SqlDbType.NVarChar, 0, '%' + query.KeyWord + '%');
            }

            // 订单状态
            if (query.OrderStatus != OrderStatus.None)
            {
                whereString += " AND a.OrderStatus = @OrderStatus";
                ps.addParameter("@OrderStatus", SqlDbType.Int, 4, query.OrderStatus);
            }

            // 权限过滤
            if (!query.Role.IsAdmin)
            {
                // Non-admin users see only orders of their own shops. The IDs pass through IdList
                // because they are written into the SQL text.
                whereString += " AND a.ShopID IN(" + IdList(query.Role.ShopIDs) + ")";
            }



            string sqlText = @"
SELECT t.*,b.ShopName ,c.Account FROM
(
    SELECT a.*,ROW_NUMBER() OVER (ORDER BY {1}) _index FROM O2O_Mall_Order a WHERE  1 = 1 {0}
) t
LEFT JOIN O2O_Mall_Shop b ON t.ShopID = b.ID
LEFT JOIN O2O_Customer_Owner c ON t.OwnerID = c.ID
WHERE t._index BETWEEN {2} AND {3}
ORDER BY {1}
SELECT COUNT(1) FROM O2O_Mall_Order a WHERE 1 = 1 {0}";
            // {0} goes into both statements, so the count uses the same filter as the page. {1}
            // orders both ROW_NUMBER and the outer result. {2} and {3} are inclusive row numbers,
            // so Begin 11 and End 20 return rows 11 to 20.
            sqlText = string.Format(sqlText, whereString, SortClause(query.Pager.OrderBy), query.Pager.Begin, query.Pager.End);
            var ds = new DataSet();
            DataSource.QueryDataSet(sqlText, ps, ds);
            // Tables[1] holds the COUNT from the second statement, so RecodeCount is the total
            // number of matching orders, not the size of this page.
            return new NSList<OrderEntity>(ds.Tables[0]) { RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) };
        }

        private static string SortClause(string orderBy)
        {
            // Accepts a comma-separated list of names made of word characters, dots and brackets,
            // each with an optional ASC or DESC. "a.CreateTime DESC, ID" passes, while null,
            // quotes, semicolons or parentheses throw before any SQL is built.
            if (orderBy == null || !Regex.IsMatch(orderBy, @"^\s*[\w\.\[\]]+(\s+(ASC|DESC))?(\s*,\s*[\w\.\[\]]+(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("Invalid sort order.", "orderBy");
            }
            return orderBy;
        }

        private static string IdList(object ids)
        {
            // Rebuilds the list from parsed longs, so " 3, 7,,12" becomes "3,7,12". Empty pieces
            // are dropped, and a non-numeric piece makes long.Parse throw, so only digits and
            // commas reach the SQL.
            return string.Join(",", Convert.ToString(ids, CultureInfo.InvariantCulture)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => long.Parse(s.Trim(), CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture))
                .ToArray());
        }

        /// <summary>
        /// 改变状态
        /// </summary>
        /// <param name="entity">订单实体</param>
        /// <param name="newStatus">新状态</param>
        /// <returns>改变状态</returns>
        public ReturnCode ChangeStatus(OrderEntity entity, OrderStatus newStatus,long userid)
        {
            // Only OrderStatus changes, and it is sent as a TinyInt; the caller gets the Execute
            // result back as it is.
            string sqlText = "UPDATE O2O_Mall_Order SET OrderStatus = @OrderStatus WHERE ID = @ID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@OrderStatus", SqlDbType.TinyInt, 1, newStatus);
            ps.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            return DataSource.Execute(sqlText, ps);
        }

        /// <summary>
        /// 更新订单
        /// </summary>
        /// <param name="entity">订单实体</param> 
        /// <returns>返回结果</returns>
        public ReturnCode updateOrderProcess(OrderEntity entity,decimal ProcessPrice)
        {

            // ProcessPrice is written to both ChargeSum and ActualChargeSum, so the two sums are
            // equal after this step.
            string sqlText = @"UPDATE O2O_Mall_Order SET PayMold = @PayMold, ProcessPicID = @ProcessPicID ,ProcessContent = @ProcessContent , ChargeSum = @ProcessPrice ,ActualChargeSum = @ProcessPrice  WHERE ID = @ID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@ProcessPrice", SqlDbType.Decimal, 18, ProcessPrice);
            ps.addParameter("@ProcessContent", SqlDbType.NText, 1024, entity.ProcessContent);
            ps.addParameter("@ProcessPicID", SqlDbType.BigInt, 8, entity.ProcessPicID);
            ps.addParameter("@PayMold", SqlDbType.BigInt, 8, entity.PayMold);
            ps.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            ReturnCode ret = DataSource.Execute(sqlText, ps);
            // A failed order update is returned as it is, and the detail prices are left alone.
            if (ret.Code < 0)
            {
                return ret;
            }

            #region  把订单内容价格更新一下

            // set rowcount 1 limits the update to one detail row. COUNT here is that row's Count
            // column, so Price becomes the unit price: a ProcessPrice of 90 with a Count of 3
            // gives 30.
            string sqlTextupdateprice = @"set rowcount 1  update O2O_Mall_OrderDetail  set Price = @ProcessPrice / COUNT  where OrderID =  @ID ";
            ps = new ParameterList();
            ps.addParameter("@ProcessPrice", SqlDbType.Decimal, 18, ProcessPrice);
            ps.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);
            ret = DataSource.Execute(sqlTextupdateprice, ps);
            #endregion

            return ret;

        }


        /// <summary>
        /// 回收储存
        /// </summary>
        /// <param name="orderid">订单ID</param>
        /// <returns>返回回收结果</returns>
        public ReturnCode RecoverProductStock(long orderid)
        {
            // Every detail row of the order adds its Count back to the product's Stock and takes
            // the same amount off DealCount. With quantities 2 and 5 on two products, those
            // products gain 2 and 5 in stock.
            string sqlText = @"
UPDATE c 
SET Stock = Stock + b.[Count],
	DealCount = DealCount - b.[Count]
FROM O2O_Mall_Order a
LEFT JOIN O2O_Mall_OrderDetail b ON a.ID = b.OrderID
LEFT JOIN dbo.O2O_Mall_Product c ON c.ID = b.ProductID
WHERE a.ID = @OrderID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@OrderID", SqlDbType.BigInt, 8, orderid);

            return DataSource.Execute(sqlText, ps);
        }


        /// <summary>
        /// 回收余额
        /// </summary>
        /// <param name="OwnerID">用户ID</param>
        ///  <param name="OrderID">订单ID</param>
        /// <returns>返回回收结果</returns> 
        public ReturnCode RecoverUserBalance(long OwnerID, long OrderID)
        {
            ParameterList ps = new ParameterList();
            // The stored procedure receives the order ID as @OrderID, and its ReturnCode is passed
            // back unchanged.
            ps.addParameter("@OrderID", SqlDbType.Int, 0, OrderID);
            return DataSource.RunProc("O2O_Mall_RecoverOrderBalance", ps);
        }
    }
}
