/*
 * Serves precincts. Local reads, saves, deletes and the shop, product and category flag changes
 * pass through to PrecinctDao, and the current user is added on save and delete. CheckHouse is the
 * one method with its own logic: it matches a local precinct to the external property system by
 * name over ServerPost, then hands the first house found to the dao. The dao supplies the server
 * address for each precinct, and the two private helpers only wrap the remote posts.
 */
using COSystemLib.Base;
using COSystemLib.Ado;
using System;
using System.Collections.Generic;
using System.Linq;
using ObteLix.O2O.Property.Dao;
using ObteLix.O2O.Property.Entity;
using ObteLix.O2O.Property.Common.Query;
using ObteLix.O2O.Common;

namespace ObteLix.O2O.Property.Service
{
    /// <summary>
    /// 小区服务类
    /// </summary>
    public class PrecinctService
    {
        /// <summary>
        /// Each instance owns one PrecinctDao, and CheckHouse reaches it both directly and through
        /// Get and GetServerAddress.
        /// </summary>
        private readonly PrecinctDao dao = new PrecinctDao();
        /// <summary>
        /// 获取小区
        /// </summary>
        /// <param name="id">唯一标识</param>
        /// <returns>对象实体 Entity.DbEntity</returns>
        public PrecinctEntity Get(int id)
        {
            return dao.GetEntity(id);
        }
        /// <summary>
        /// 获取小区通过小区名称
        /// </summary>
        /// <param name="shortName">小区名称</param>
        /// <returns></returns>
        public PrecinctEntity GetByName(string shortName)
        {
            // The name is matched exactly inside a condition string: null becomes empty and each
            // single quote is doubled, so Lake's Edge is sent as 'Lake''s Edge'. With several
            // matches only the first returned is used, and with none the result is null.
            return dao.QueryByCondition<PrecinctEntity>(" AND PrecinctName = '" + (shortName ?? "").Replace("'", "''") + "'").FirstOrDefault();
        }
        /// <summary>
        /// 保存实体 Entity.DbEntity
        /// </summary>
        /// <param name="entity">实体 Entity.DbEntity</param>
        /// <returns>大于0，以identity标识为值、小于0操作失败</returns>
        public ReturnCode Save(Entity.PrecinctEntity entity)
        {
            // Create and update audit fields are stamped with the same user and time on both
            // insert and update, and the entity passed in is modified.
            entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
            entity.CreateTime = entity.UpdateTime = DateTime.Now;
            ReturnCode rc;
            // ID 0 selects Add, and every non-zero ID selects Update.
            if (entity.ID != 0)
            {
                rc = dao.Update(entity);
            }
            else
            {
                rc = dao.Add(entity);
            }
            return rc;
        }
        /// <summary>
        /// 删除小区
        /// </summary>
        /// <param name="id">小区唯一标识</param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            return dao.Delete(id, SystemUsers.UserID);
        }
        /// <summary>
        /// 根据条件获取小区列表
        /// </summary>
        /// <param name="PrecinctQuery">查询条件，继承基类QueryBase</param>
        /// <returns>结果集合 NSList.Entity.Precinct</returns>
        public NSList<PrecinctEntity> GetList(PrecinctQuery query)
        {
            return dao.GetList(query);
        }
        /// <summary>
        /// 默认取得的全是省
        /// </summary>
        /// <param name="ParentID">行政区划父级ID</param>
        /// <returns>结果集合 NSList.Entity.Precinct</returns>
        public NSList<SystemAreaEntity> QueryAreaList(string ParentID)
        {
            // ParentID is handed to the dao unchanged, so which level comes back depends on that
            // value.
            return dao.QueryAreaList(ParentID);
        }
        /// <summary>
        /// 设置商家与小区绑定关系
        /// </summary>
        /// <param name="precinctid">小区ID</param>
        /// <param name="shopids">商家ID列表</param>
        /// <param name="isBind">绑定,取消</param>
        /// <returns></returns>
        public ReturnCode ChangeShopBind(int precinctid, string shopids, bool isBind)
        {
            // The ID list stays a single string and isBind picks bind or unbind. Parsing the list
            // is left to the dao, as in the other Change methods below.
            return dao.ChangeShopBind(precinctid, shopids, isBind);
        }
        /// <summary>
        /// 热点推荐商家    
        /// </summary>
        /// <param name="precinctid">小区ID</param>
        /// <param name="shopids">商家ID列表</param>
        /// <param name="isBind">推荐,取消</param>
        /// <returns></returns>
        public ReturnCode ChangeShopHot(int precinctid, string shopids, bool isBind)
        {
            return dao.ChangeShopHot(precinctid, shopids, isBind);
        }
        /// <summary>
        /// 热点推荐商品  
        /// </summary>
        /// <param name="precinctid">小区ID</param>
        /// <param name="shopids">商家ID列表</param>
        /// <param name="isBind">推荐,取消</param>
        /// <returns></returns>
        public ReturnCode ChangeProductHot(int precinctid, string productids, bool isHot)
        {
            return dao.ChangeProductHot(precinctid, productids, isHot);
        }
        /// <summary>
        /// 热点推荐分类        
        /// </summary>
        /// <param name="precinctid">小区ID</param>
        /// <param name="shopids">分类ID列表</param>
        /// <param name="isBind">推荐,取消</param>
        /// <returns></returns>
        public ReturnCode ChangeCagtegoryHot(int precinctid, string cagtegoryids, bool isHot)
        {
            return dao.ChangeCagtegoryHot(precinctid, cagtegoryids, isHot);
        }
        /// <summary>
        /// 当前特价商品
        /// </summary>
        /// <param name="precinctid">小区ID</param>
        /// <param name="productids">商品ID列表</param>
        /// <param name="isHot">设置,取消</param>
        /// <returns></returns>
        public ReturnCode ChangeProductDiscount(int precinctid, string productids, bool isHot)
        {
            return dao.ChangeProductDiscount(precinctid, productids, isHot);
        }
        /// <summary>
        /// 检查小区是否可以生产订单
        /// </summary>
        /// <param name="precinctid">小区ID</param>
        /// <returns></returns>
        public ReturnCode CheckHouse(int precinctid)
        {
            // The local precinct is loaded first because its name is the key used to find the
            // matching project in the property system.
            PrecinctEntity precinct = Get(precinctid);
            if (precinct == null)
            {
                // Each failure returns a ReturnCode with only Summary set, and no remote call is
                // made.
                return new ReturnCode() { Summary = "小区不存在！" };
            }
            // The address is looked up for each precinct, so precincts may point at different
            // property servers; a null or empty address stops here.
            string server = GetServerAddress(precinctid);
            if (string.IsNullOrEmpty(server))
            {
                return new ReturnCode() { Summary = "未配置物业系统服务地址！" };
            }
            ServerPost post = new ServerPost(server);
            List<WyPrecinctEntity> wys = GetProjectID(post, precinct.PrecinctName);
            if (wys.Count == 0)
            {
                return new ReturnCode() { Summary = "物业系统中无对应房产项目！" };
            }
            // If several projects share the name, only the first one returned is used.
            long wyhouseid = wys[0].PrecinctID;
            List<HouseEntity> hs = GetHouseList(post, wyhouseid);
            // An empty house list gives the same message as having no matching project.
            if (hs.Count == 0)
            {
                return new ReturnCode() { Summary = "物业系统中无对应房产项目！" };
            }
            // Only the local ID and the first house are passed on, and the dao decides the result.
            return dao.CheckHouse(precinct.ID, hs[0]);

            
        }
        /// <summary>
        /// 按小区名称查询物业系统房产项目
        /// </summary>
        /// <param name="serverPost"></param>
        /// <param name="precinctName"></param>
        /// <returns></returns>
        private List<WyPrecinctEntity> GetProjectID(ServerPost serverPost, string precinctName)
        {
            
            // The precinct name is sent as an anonymous object with a precinctName member, and the
            // reply is deserialized into WyPrecinctEntity items.
            return serverPost.Post<List<WyPrecinctEntity>>("54", new { precinctName });
           
        }
        /// <summary>
        /// 获取物业系统房产列表
        /// </summary>
        /// <param name="serverPost"></param>
        /// <param name="houseid"></param>
        /// <returns></returns>
        private List<HouseEntity> GetHouseList(ServerPost serverPost, long houseid)
        {
           
            // The project ID from CheckHouse is sent under the member name houseid.
            return serverPost.Post<List<HouseEntity>>("18", new { houseid });
           
        }
        #region 物业系统接口调用
        /// <summary>
        /// 获取小区对应的服务地址
        /// </summary>
        /// <param name="precinctid">小区ID</param>
        /// <returns>服务地址</returns>
        public string GetServerAddress(int precinctid)
        {
            // CheckHouse treats a null or empty result from this method as an address that is not
            // configured.
            return dao.GetServerAddress(precinctid);
        }
        /// <summary>
        /// 获取物业sdk查询账号
        /// </summary>
        /// <returns></returns>
        public string[] GetServerAccount()
        {
            return dao.GetServerAccount();
        }
        #endregion
    }
}
