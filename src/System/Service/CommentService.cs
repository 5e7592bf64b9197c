/*
 * Passes comment lookups straight to one CommentDao instance: Get returns null when no comment has
 * the ID, and GetList returns the filtered page with its total count.
 */
using COSystemLib.Base;
using ObteLix.O2O.System.Dao;
using ObteLix.O2O.System.Entity;
using ObteLix.O2O.Mall.Common.Query;

namespace ObteLix.O2O.System.Service
{
    public class CommentService
    {
        private readonly CommentDao dao = new CommentDao();

        /// <summary>
        /// 获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CommentEntity Get(int id)
        {
            return dao.GetEntity(id);
        }

        public NSList<CommentEntity> GetList(CommentQuery query)
        {
            return dao.GetList(query);
        }
    }
}
