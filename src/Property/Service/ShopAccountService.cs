using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Property.Dao;
using ObteLix.O2O.Property.Entity;
using COSystemLib.Ado;
using COSystemLib.Base;

namespace ObteLix.O2O.Property.Service
{
    /// <summary>
    /// 店铺账号服务类
    /// </summary>
    public class ShopAccountService
    {
        private readonly ShopAccountDao dao = new ShopAccountDao();
        /// <summary>
        /// 保存实体 Entity.ShopAccount
        /// </summary>
        /// <param name="entity">实体 Entity.ShopAccount</param>
        /// <returns>大于0，以identity标识为值、小于0操作失败</returns>
        public ReturnCode Save(int shopid, string userids)
        {
            // userids carries several account IDs in one string, all linked to the shop in one
            // call; the current user is recorded as creator.
            return dao.Add(shopid, userids, SystemUsers.UserID);
        }
        /// <summary>
        /// 删除店铺账号
        /// </summary>
        /// <param name="id">店铺账号ID</param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            // The current user is passed so the DAO can record who removed the link.
            return dao.Delete(id, SystemUsers.UserID);
        }
        /// <summary>
        /// 根据条件获取店铺账号列表
        /// </summary>
        /// <param name="ShopAccountQuery">查询条件，继承基类QueryBase</param>
        /// <returns>结果集合 NSList.Entity.ShopAccount</returns>
        public NSList<ShopAccountEntity> GetList(QueryBase query)
        {
            // A plain QueryBase is taken, not a shop-account-specific query type.
            return dao.GetList(query);
        }
    }
}
