/*
 * Exposes the report queries by forwarding each call unchanged to one ReportDao instance created
 * with the service. It adds no logic of its own, so every result comes straight from the DAO's
 * SQL, including a null summary row or a paged list with RecodeCount. Because the DAO keeps no
 * state between calls, the shared instance can serve these methods in any order.
 */
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Report.Dao;
using ObteLix.O2O.Report.Entity;
using ObteLix.O2O.Report.Query;
using ObteLix.O2O.Customer.Entity;

namespace ObteLix.O2O.Report.Service
{
    /// <summary>
    /// ReportService 
    /// </summary>
    public class ReportService
    {
        /// <summary>
        /// dao 初始化
        /// </summary>
        readonly ReportDao dao = new ReportDao();

        /// <summary>
        /// GetAllReport
        /// </summary>
        /// <returns>GetAllReport</returns>
        public ReportAllEntity GetAllReport()
        {
            // Returns the one-row dashboard totals, and each call runs the queries again.
            return dao.GetAllReport();
        }

        /// <summary>
        /// GetUserReport
        /// </summary>
        /// <returns>GetUserReport</returns>
        public ReportUserEntity GetUserReport()
        {
            return dao.GetUserReport();
        }

        /// <summary>
        /// GetOrderReport
        /// </summary>
        /// <returns>GetOrderReport</returns>
        public ReportOrderEntity GetOrderReport()
        {
            return dao.GetOrderReport();
        }

        /// <summary>
        /// GetBalanceReport
        /// </summary>
        /// <returns>GetBalanceReport</returns>
        public ReportUserBalanceEntity GetBalanceReport()
        {
            return dao.GetBalanceReport();
        }

        /// <summary>
        /// GetPointReport
        /// </summary>
        /// <returns>GetPointReport</returns>
        public ReportUserPointEntity GetPointReport()
        {
            return dao.GetPointReport();
        }

        /// <summary>
        /// GetTodayRegisterList
        /// </summary>
        /// <param name="query">query</param>
        /// <returns>GetTodayRegisterList</returns>
        public NSList<OwnerEntity> GetTodayRegisterList(ReportUserQuery query)
        {
            // The query's Pager supplies the sort text and the row bounds; inside the DAO, sort
            // text that fails its pattern falls back to ID.
            return dao.GetTodayRegisterList(query);
        }
        /// <summary>
        /// GetOrderTopUserList
        /// </summary>
        /// <param name="query">query</param>
        /// <returns>GetOrderTopUserList</returns>
        public NSList<OwnerEntity> GetOrderTopUserList(ReportUserQuery query)
        {
            // Paging bounds come from query.Pager, and RecodeCount is the total number of members.
            return dao.GetOrderTopUserList(query);
        }
        /// <summary>
        /// GetTopBalanceUserList
        /// </summary>
        /// <param name="query">query</param>
        /// <returns>GetTopBalanceUserList</returns>
        public NSList<OwnerEntity> GetTopBalanceUserList(ReportUserQuery query)
        {
            // Members with a zero balance are absent from both the page and RecodeCount.
            return dao.GetTopBalanceUserList(query);
        }
        /// <summary>
        /// GetTopPointUserList
        /// </summary>
        /// <param name="query">query</param>
        /// <returns>GetTopPointUserList</returns>
        public NSList<OwnerEntity> GetTopPointUserList(ReportUserQuery query)
        {
            // Works like the balance ranking, using TotalPoint in place of TotalBalance.
            return dao.GetTopPointUserList(query);
        }

    }
}
