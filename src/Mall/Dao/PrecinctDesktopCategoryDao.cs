/*
 * Reads the O2O_System_PrecinctDesktopCategory table through the inherited DataSource. GetList
 * maps every row to a PrecinctDesktopCategoryEntity, and ExistsProdcut only reports whether the
 * table has any row.
 */
using ObteLix.O2O.Mall.Entity;
using COSystemLib;
using COSystemLib.Base;
using System.Data;
using ObteLix.O2O.Mall.Common.Query;
namespace ObteLix.O2O.Mall.Dao
{
    public class PrecinctDesktopCategoryDao : NSDAOBase
    {
        public PrecinctDesktopCategoryDao()
        {
            TableName = "O2O_System_PrecinctDesktopCategory";
        }

        /// <summary>
        /// 获取小区桌面分类
        /// </summary>
        /// <returns>小区桌面分类</returns>
        public NSList<PrecinctDesktopCategoryEntity> GetList()
        {
            var ps = new ParameterList();

            string sql = @"
            SELECT * FROM O2O_System_PrecinctDesktopCategory";
            var dt = new DataTable();
            // No filter is applied, so all rows are loaded before they are mapped.
            DataSource.Query(sql, ps, dt);
            return new NSList<PrecinctDesktopCategoryEntity>(dt);
        }

        /// <summary>
        /// 是否存在消息
        /// </summary>
        /// <returns></returns>
        public bool ExistsProdcut()
        {
            // One row comes back only when EXISTS finds a row, so a non-zero row count means the
            // table is not empty.
            string sql = "SELECT 1 WHERE EXISTS(SELECT 1 FROM O2O_System_PrecinctDesktopCategory )";
            var ps = new ParameterList();
            var dt = new DataTable();
            DataSource.Query(sql, ps, dt);
            return dt.Rows.Count > 0;
        }

    }
}
