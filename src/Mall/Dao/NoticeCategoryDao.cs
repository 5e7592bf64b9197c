/*
 * Reads the notice-category table through the DataSource inherited from NSDAOBase. GetList turns
 * every row into a NoticeCategoryEntity, and ExistsProdcut only tests whether the table holds any
 * row at all.
 */
using ObteLix.O2O.Mall.Entity;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using ObteLix.O2O.Mall.Common.Query;
namespace ObteLix.O2O.Mall.Dao
{
    public class NoticeCategoryDao : NSDAOBase
    {
        public NoticeCategoryDao()
        {
            TableName = "O2O_Property_NoticeCategory";
        }

        /// <summary>
        /// 获取公告分类
        /// </summary>
        /// <param name="query">查询类</param>
        /// <returns>公告分类</returns>
        public NSList<NoticeCategoryEntity> GetList(NoticeCategoryQuery query)
        {
            var ps = new ParameterList();

            string sql = @"
            SELECT * FROM O2O_Property_NoticeCategory";
            var dt = new DataTable();
            // No filter or parameter is added, so the whole table is loaded into the DataTable
            // before it is mapped.
            DataSource.Query(sql, ps, dt);
            return new NSList<NoticeCategoryEntity>(dt);
        }

           /// <summary>
        /// 是否存在消息
        /// </summary>
        /// <returns></returns>
        public bool ExistsProdcut()
        {
            // The outer SELECT returns one row only when EXISTS finds a row, so the row count of
            // the result is the answer.
            string sql = "SELECT 1 WHERE EXISTS(SELECT 1 FROM O2O_Property_NoticeCategory )";
            var ps = new ParameterList();
            var dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt.Rows.Count > 0;
        }

    }
}
