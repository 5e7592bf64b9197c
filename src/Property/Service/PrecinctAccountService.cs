using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Property.Dao;
using ObteLix.O2O.Property.Entity;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace ObteLix.O2O.Property.Service
{
    /// <summary>
    /// 小区账号服务类
    /// </summary>
    public class PrecinctAccountService
    {
        private readonly PrecinctAccountDao dao = new PrecinctAccountDao();
        /// <summary>
        /// 保存实体 Entity.PrecinctAccount
        /// </summary>
        /// <param name="entity">实体 Entity.PrecinctAccount</param>
        /// <returns>大于0，以identity标识为值、小于0操作失败</returns>
        public ReturnCode Save(int precinctid,string userids)
        {
            // userids carries several account IDs in one string, all bound to the community in one
            // call; the current user is recorded as creator.
            return dao.Add(precinctid, userids, SystemUsers.UserID);
        }
        /// <summary>
        /// 删除小区账号
        /// </summary>
        /// <param name="id">小区账号ID</param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            // The current user is passed so the DAO can record who removed the binding.
            return dao.Delete(id, SystemUsers.UserID);
        }
        /// <summary>
        /// 根据条件获取小区账号列表
        /// </summary>
        /// <param name="precinctAccountQuery">查询条件，继承基类QueryBase</param>
        /// <returns>结果集合 NSList.Entity.PrecinctAccount</returns>
        public NSList<PrecinctAccountEntity> GetList(QueryBase query)
        {
            // A plain QueryBase is taken, not a community-specific query type.
            return dao.GetList(query);
        }
    }
}
