/*
 * Builds back-office statistics for members, orders, balances and points by running SQL Server
 * batches through DataSource.QueryDataSet and mapping the result tables into report entities.
 * Summary methods select one row of scalar subqueries and return its first mapped entity. List
 * methods page a ROW_NUMBER ranking by the query's Pager.Begin and Pager.End, and send a second
 * SELECT COUNT in the same batch whose result fills RecodeCount. Each method builds its own
 * ParameterList and DataSet, so calls share no state and can run in any order.
 */
using System.Linq;
using System.Text.RegularExpressions;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Report.Entity;
using ObteLix.O2O.Report.Query;
using System.Data;
using ObteLix.O2O.Customer.Entity;

namespace ObteLix.O2O.Report.Dao
{
    public class ReportDao
    {
        /// <summary>
        /// GetAllReport
        /// </summary>
        /// <returns>GetAllReport</returns>
        public ReportAllEntity GetAllReport()
        {
            // The list stays empty because none of these queries binds parameters.
            ParameterList pl = new ParameterList();

            // Every subquery returns one scalar, so the batch yields exactly one row. "Today"
            // compares only the date part of CreateTime with the server's current date. Price and
            // product totals cover OrderStatus 2 to 5 only, and SUM gives NULL when no row
            // matches. An order where ChargeSum or UseBalance is NULL adds nothing, because the
            // addition is NULL and SUM skips it.
            string strSQL = @"
            select
            (select COUNT(id) from O2O_Customer_Owner) as AllUserCount
            ,(select COUNT(id) from O2O_Customer_Owner where CONVERT(date,O2O_Customer_Owner.CreateTime) = CONVERT(date,GETDATE()) ) as TodayUserCount
            ,(select COUNT(id) from O2O_Mall_Shop) as AllShopCount
            ,(select COUNT(id) from O2O_Mall_Product) as AllProductCount
            ,(select COUNT(id) from O2O_Mall_Order) as AllOrderCount
            ,(select COUNT(id) from O2O_Mall_Order where CONVERT(date,O2O_Mall_Order.CreateTime) = CONVERT(date,GETDATE()) ) as TodayOrderCount
            ,(select sum(O2O_Mall_Order.ChargeSum + O2O_Mall_Order.UseBalance) from O2O_Mall_Order where O2O_Mall_Order.OrderStatus in (2,3,4,5)) as AllOrderPrice
            ,(select sum(O2O_Mall_Order.ChargeSum + O2O_Mall_Order.UseBalance) from O2O_Mall_Order where O2O_Mall_Order.OrderStatus in (2,3,4,5) and CONVERT(date,O2O_Mall_Order.CreateTime) = CONVERT(date,GETDATE())) as TodayOrderPrice
            ,(select sum(O2O_Mall_OrderDetail.Count) from O2O_Mall_Order left join O2O_Mall_OrderDetail on O2O_Mall_Order.ID =  O2O_Mall_OrderDetail.OrderID where O2O_Mall_Order.OrderStatus in (2,3,4,5)) as AllOrderProductCount
            ,(select sum(O2O_Mall_OrderDetail.Count) from O2O_Mall_Order left join O2O_Mall_OrderDetail on O2O_Mall_Order.ID =  O2O_Mall_OrderDetail.OrderID where O2O_Mall_Order.OrderStatus in (2,3,4,5) and CONVERT(date,O2O_Mall_Order.CreateTime) = CONVERT(date,GETDATE())) as TodayOrderProductCount
            ,(select sum(O2O_Customer_Owner.TotalPoint) from O2O_Customer_Owner) as AllUserPoint
            ,(select sum(O2O_Customer_Owner.TotalBalance) from O2O_Customer_Owner) as AllUserBalance
            ";
            var ds = new DataSet();
            DataSource.QueryDataSet(strSQL, pl, ds);
            // Tables[0] holds the single row, and FirstOrDefault returns null only if the mapped
            // list is empty.
            return new NSList<ReportAllEntity>(ds.Tables[0]).FirstOrDefault();

        }

        /// <summary>
        /// GetUserReport
        /// </summary>
        /// <returns>GetUserReport</returns>
        public ReportUserEntity GetUserReport()
        {
            ParameterList pl = new ParameterList();

            // A member counts as checked when PrecinctID is not 0, and a NULL PrecinctID fails the
            // != test as well. Example: members with PrecinctID 0, 5 and 7 give AllUserCount 3 and
            // AllCheckedUserCount 2.
            string strSQL = @"
            select
            (select COUNT(id) from O2O_Customer_Owner) as AllUserCount
            ,(select COUNT(id) from O2O_Customer_Owner where CONVERT(date,O2O_Customer_Owner.CreateTime) = CONVERT(date,GETDATE()) ) as TodayUserCount
            ,(select COUNT(id) from O2O_Customer_Owner where PrecinctID != 0) as AllCheckedUserCount
            ,(select COUNT(id) from O2O_Customer_Owner where PrecinctID != 0 and CONVERT(date,O2O_Customer_Owner.CreateTime) = CONVERT(date,GETDATE()) ) as TodayCheckedUserCount
            ";
            var ds = new DataSet();
            DataSource.QueryDataSet(strSQL, pl, ds);
            return new NSList<ReportUserEntity>(ds.Tables[0]).FirstOrDefault();

        }

        /// <summary>
        /// GetTodayRegisterList
        /// </summary>
        /// <param name="query">query</param>
        /// <returns>GetTodayRegisterList</returns>
        public NSList<OwnerEntity> GetTodayRegisterList(ReportUserQuery query)
        {
            string select = string.Empty;
            ParameterList pl = new ParameterList();


            // {1} is the sort clause, used both for numbering and for the final order. {2} and {3}
            // are inclusive row-number bounds, and ROW_NUMBER starts at 1, so Begin 11 and End 20
            // return the eleventh to twentieth registrations of today. The second SELECT becomes
            // Tables[1] and counts all of today's registrations, not just the page.
            string strSQL = @"
            select * from (
                SELECT  t1.*, ROW_NUMBER() OVER (ORDER BY t1.{1}) _index 
                    from O2O_Customer_Owner t1
                    where CONVERT(date,t1.CreateTime) = CONVERT(date,GETDATE())
            ) t2 where _index BETWEEN {2} AND {3}  ORDER BY {1}
            SELECT COUNT(id) from O2O_Customer_Owner where CONVERT(date,CreateTime) = CONVERT(date,GETDATE())
            ";
            string orderBy = query.Pager.OrderBy;
            // The sort text is placed into the SQL as written, so it must be one word, optionally
            // followed by asc or desc. "CreateTime desc" passes and becomes t1.CreateTime desc,
            // while a null value or "Name, ID" falls back to ID.
            if (orderBy == null || !Regex.IsMatch(orderBy, @"^\w+(\s+(asc|desc))?$", RegexOptions.IgnoreCase))
            {
                orderBy = "ID";
            }
            // string.Format also writes the Begin and End numbers into the batch as literal text.
            strSQL = string.Format(strSQL, select, orderBy, query.Pager.Begin, query.Pager.End);
            var ds = new DataSet();
            DataSource.QueryDataSet(strSQL, pl, ds);
            // Tables[1] row 0 column 0 is the total count and goes into RecodeCount, while the
            // list itself holds only the page.
            return new NSList<OwnerEntity>(ds.Tables[0]) { RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) };

        }

        /// <summary>
        /// GetOrderReport
        /// </summary>
        /// <returns>GetOrderReport</returns>
        public ReportOrderEntity GetOrderReport()
        {
            ParameterList pl = new ParameterList();

            // The inner query turns each order into 0/1 flags, one per OrderStatus 1 to 8, and the
            // outer SUM counts them. Example: orders with status 1, 1 and 2 give dfk 2 and dfh 1.
            // alipay and tenpay sum ChargeSum for PayType 1 and 4 respectively. With no orders at
            // all, every SUM is NULL.
            string strSQL = @"
            select SUM(dfk) as dfk,SUM(dfh) as dfh ,SUM(yfh) as yfh,SUM(yqs) as yqs,SUM(tkz) as tkz,SUM(ytk) as ytk,SUM(yqx) as yqx,SUM(dqr) as dqr,SUM(alipay) as alipay,SUM(tenpay) as tenpay from (
                select
                case when OrderStatus = 1 then 1 else 0 end as dfk 
                ,case when OrderStatus = 2 then 1 else 0 end as dfh 
                ,case when OrderStatus = 3 then 1 else 0 end as yfh 
                ,case when OrderStatus = 4 then 1 else 0 end as yqs 
                ,case when OrderStatus = 5 then 1 else 0 end as tkz 
                ,case when OrderStatus = 6 then 1 else 0 end as ytk 
                ,case when OrderStatus = 7 then 1 else 0 end as yqx 
                ,case when OrderStatus = 8 then 1 else 0 end as dqr 
                ,case when PayType = 1 then ChargeSum  else 0 end as alipay
                ,case when PayType = 4 then ChargeSum  else 0 end as tenpay
                from O2O_Mall_Order 
            ) t1
            ";
            var ds = new DataSet();
            DataSource.QueryDataSet(strSQL, pl, ds);
            return new NSList<ReportOrderEntity>(ds.Tables[0]).FirstOrDefault();

        }


        /// <summary>
        /// GetOrderTopUserList
        /// </summary>
        /// <param name="query">query</param>
        /// <returns>GetOrderTopUserList</returns>
        public NSList<OwnerEntity> GetOrderTopUserList(ReportUserQuery query)
        {
            ParameterList pl = new ParameterList();


            // Order details are summed per order first, so each order counts once. Members without
            // orders stay in the list with NULL sums.
            string strSQL = @"
            select * from (
                SELECT  t1.ID ,t1.NickName,t1.MobilePhone,t1.CreateTime,SUM(ChargeSum) as OrderChargeSum,COUNT(t2.ID) as orderCount, SUM(t3.count) as prudocutCount ,ROW_NUMBER() OVER (ORDER BY sum(ChargeSum) desc) _index 
                    from O2O_Customer_Owner t1
                    left join O2O_Mall_Order t2 on t1.ID = t2.OwnerID
                    left join (select OrderID, SUM(Count) as count from O2O_Mall_OrderDetail group by OrderID) t3 on t2.ID = t3.OrderID
                    group by t1.ID ,t1.NickName,t1.MobilePhone,t1.CreateTime
            ) tt where _index BETWEEN {0} AND {1}  ORDER BY OrderChargeSum desc
            SELECT COUNT(id) from O2O_Customer_Owner 
            ";
            // The ranking is by each member's summed ChargeSum, descending, and SQL Server sorts
            // NULL lowest, so members without orders come after every buyer. COUNT(t2.ID) gives
            // them 0 because the left join leaves t2.ID NULL. The second SELECT counts every
            // member, which matches the ranked set since grouping keeps one row per member.
            strSQL = string.Format(strSQL, query.Pager.Begin, query.Pager.End);
            var ds = new DataSet();
            DataSource.QueryDataSet(strSQL, pl, ds);
            return new NSList<OwnerEntity>(ds.Tables[0]) { RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) };

        }

        /// <summary>
        /// GetBalanceReport
        /// </summary>
        /// <returns>GetBalanceReport</returns>
        public ReportUserBalanceEntity GetBalanceReport()
        {
            ParameterList pl = new ParameterList();

            // ProcessNum < 0 keeps only outgoing records, and ABS makes their negative total
            // positive: records of -30 and -20 give TotalPay 50.
            string strSQL = @"
           select 
            (select SUM(TotalBalance) from O2O_Customer_Owner) as TotalBalance
            ,(select ABS(SUM(ProcessNum)) from O2O_Customer_Process_Record where ProcessNum < 0) as TotalPay
            ";
            var ds = new DataSet();
            DataSource.QueryDataSet(strSQL, pl, ds);
            return new NSList<ReportUserBalanceEntity>(ds.Tables[0]).FirstOrDefault();

        }

        /// <summary>
        /// GetPointReport
        /// </summary>
        /// <returns>GetPointReport</returns>
        public ReportUserPointEntity GetPointReport()
        {
            ParameterList pl = new ParameterList();

            // Follows the same shape as the balance report, but over point records: current
            // TotalPoint plus the absolute total of negative ProcessNum values.
            string strSQL = @"
           select 
            (select SUM(TotalPoint) from O2O_Customer_Owner) as TotalPoint
            ,(select ABS(SUM(ProcessNum)) from O2O_Customer_Point_Record where ProcessNum < 0) as TotalPay
            ";
            var ds = new DataSet();
            DataSource.QueryDataSet(strSQL, pl, ds);
            return new NSList<ReportUserPointEntity>(ds.Tables[0]).FirstOrDefault();

        }

        /// <summary>
        /// GetTopBalanceUserList
        /// </summary>
        /// <param name="query">query</param>
        /// <returns>GetTopBalanceUserList</returns>
        public NSList<OwnerEntity> GetTopBalanceUserList(ReportUserQuery query)
        {
            ParameterList pl = new ParameterList();


            // Members with a zero balance are left out of both the ranking and the count, so
            // RecodeCount matches the number of rows that can be paged.
            string strSQL = @"
            select * from (
                SELECT  t1.*, ROW_NUMBER() OVER (ORDER BY TotalBalance desc) _index 
                    from O2O_Customer_Owner t1
                where TotalBalance != 0
            ) t2 where _index BETWEEN {0} AND {1}  ORDER BY TotalBalance desc
            SELECT COUNT(id) from O2O_Customer_Owner where TotalBalance != 0
            ";
            strSQL = string.Format(strSQL, query.Pager.Begin, query.Pager.End);
            var ds = new DataSet();
            DataSource.QueryDataSet(strSQL, pl, ds);
            return new NSList<OwnerEntity>(ds.Tables[0]) { RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) };

        }


        /// <summary>
        /// GetTopPointUserList
        /// </summary>
        /// <param name="query">query</param>
        /// <returns>GetTopPointUserList</returns>
        public NSList<OwnerEntity> GetTopPointUserList(ReportUserQuery query)
        {
            ParameterList pl = new ParameterList();


            // Mirrors the balance ranking using TotalPoint, and zero-point members are excluded
            // from the page and the count alike.
            string strSQL = @"
            select * from (
                SELECT  t1.*, ROW_NUMBER() OVER (ORDER BY TotalPoint desc) _index 
                    from O2O_Customer_Owner t1
                where TotalPoint != 0
            ) t2 where _index BETWEEN {0} AND {1}  ORDER BY TotalPoint desc
            SELECT COUNT(id) from O2O_Customer_Owner where TotalPoint != 0
            ";
            strSQL = string.Format(strSQL, query.Pager.Begin, query.Pager.End);
            var ds = new DataSet();
            DataSource.QueryDataSet(strSQL, pl, ds);
            return new NSList<OwnerEntity>(ds.Tables[0]) { RecodeCount = PublicFuction.CNullToInt(ds.Tables[1].Rows[0][0]) };

        }

    }
}
