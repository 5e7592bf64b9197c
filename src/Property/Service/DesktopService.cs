using ObteLix.O2O.Property.Common.Query;
using ObteLix.O2O.Property.Dao;
using ObteLix.O2O.Property.Entity;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;



namespace ObteLix.O2O.Property.Service
{
    /// <summary>
    /// 九宫格服务类
    /// </summary>
    public class DesktopService
    {
        /// <summary>
        /// Each service instance owns its own DAO.
        /// </summary>
        private readonly DesktopDao dao = new DesktopDao();
        /// <summary>
        /// 获取九宫格
        /// </summary>
        /// <param name="id">唯一标识</param>
        /// <returns>对象实体 Entity.Desktop</returns>
        public DesktopEntity Get(int id)
        {
            return dao.GetEntity(id);
        }
        /// <summary>
        /// 保存实体 Entity.Desktop
        /// </summary>
        /// <param name="entity">实体 Entity.Desktop</param>
        /// <returns>大于0，以identity标识为值、小于0操作失败</returns>
        public ReturnCode Save(Entity.DesktopEntity entity)
        {
            // Creator and updater fields are set to the same user and time on every save, whether
            // adding or updating.
            entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
            entity.CreateTime = entity.UpdateTime = DateTime.Now;
            ReturnCode rc;
            // A zero ID selects insert; any other value selects update.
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
        /// 删除小九宫格样式
        /// </summary>
        /// <param name="id">九宫格ID</param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            return dao.Delete(id, SystemUsers.UserID);
        }
        /// <summary>
        /// 删除小宫格的产品
        /// </summary>
        /// <param name="ids">产品multiples</param>
        /// <param name="PrecinctDesktopID">九宫格ID</param>
        /// <returns></returns>
        public ReturnCode DeleteProducts(string ids, string PrecinctDesktopID)
        {
            // ids is passed through as a single string holding several product IDs; its format is
            // decided by the DAO.
            return dao.DeleteProducts(ids, PrecinctDesktopID);
        }
        /// <summary>
        /// 导入其他小区的九宫格
        /// </summary>
        /// <param name="toPrecinctid">导入的小区</param>
        /// <param name="fromPrecinctid">模版小区</param>
        /// <returns></returns>
        public ReturnCode Import(int toPrecinctid, int fromPrecinctid)
        {
            // Copies the tile grid of the template community fromPrecinctid into toPrecinctid. The
            // argument order matters: swapping them overwrites the template.
            return dao.Import(toPrecinctid, fromPrecinctid);
        }
        /// <summary>
        /// 根据条件获取九宫格列表
        /// </summary>
        /// <param name="DesktopQuery">查询条件，继承基类QueryBase</param>
        /// <returns>结果集合 NSList.Entity.Desktop</returns>
        public NSList<DesktopEntity> GetList(DesktopQuery query)
        {
            return dao.GetList(query);
        }
    }
}
