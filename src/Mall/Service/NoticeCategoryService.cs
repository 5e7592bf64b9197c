/*
 * Passes a notice category query straight to one NoticeCategoryDao and returns its list unchanged.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.Mall.Entity;

namespace ObteLix.O2O.Mall.Service
{
    /// <summary>
	/// 通知类型Service
	/// </summary>
	public class NoticeCategoryService
	{
        	    
        private readonly NoticeCategoryDao dao = new NoticeCategoryDao();

        public NSList<NoticeCategoryEntity> GetList(NoticeCategoryQuery query)
        {
            return dao.GetList(query);
        }
    }
}
