/*
 * Returns all precinct desktop categories from PrecinctDesktopCategoryDao, with no query filter or
 * paging argument.
 */
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data.OleDb;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Common.Enum;

namespace ObteLix.O2O.Mall.Service
{
    public class PrecinctDesktopCategoryService
    {
        #region 列表
        /// <summary>
        /// 获取列表数据
        /// </summary>
        /// <returns></returns>
        public NSList<PrecinctDesktopCategoryEntity> GetList()
        {
            // Each call goes straight to the DAO; the service adds no caching or checks.
            return dao.GetList();
        }
        #endregion 列表

        #region 变量
        /// <summary>
        /// 数据库层
        /// </summary>
        private readonly PrecinctDesktopCategoryDao dao = new PrecinctDesktopCategoryDao();
        #endregion 变量
    }
}
