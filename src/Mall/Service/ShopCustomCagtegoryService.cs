/*
 * Wraps ShopCustomCagtegoryDao for custom categories. It gets a single category, saves with insert
 * or update chosen by ID, deletes only when ExistsProdcut finds no products, and lists with paging
 * through ShopCustomCagtegoryQuery.
 */
using System;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data.OleDb;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Common.Enum;

namespace ObteLix.O2O.Mall.Service
{
    /// <summary>
    /// 店铺自定义分类服务
    /// </summary>
    public class ShopCustomCagtegoryService
    {
        #region 实体
        /// <summary>
        /// 获取店铺自定义分类实体
        /// </summary>
        /// <param name="id">店铺自定义分类ID</param>
        /// <returns></returns>
        public ShopCustomCagtegoryEntity Get(int id)
        {
            return dao.GetEntity(id);
        }
        #endregion 实体

        #region 新增/编辑
        /// <summary>
        /// 保存店铺自定义分类
        /// </summary>
        /// <param name="entity">店铺自定义分类实体</param>
        /// <returns></returns>
        public ReturnCode Save(ShopCustomCagtegoryEntity entity)
        {
            // Both stamp pairs are set on every save, with the current SystemUsers.UserID and the
            // local time.
            entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
            entity.CreateTime = entity.UpdateTime = DateTime.Now;

            ReturnCode rcode;

            // A nonzero ID updates; 0 inserts.
            if (entity.ID != 0)
            {
                rcode = dao.Update(entity);
            }
            else
            {
                rcode = dao.Add(entity);
            }

            return rcode;
        }
        #endregion 新增/编辑

        #region 删除
        /// <summary>
        /// 删除店铺自定义分类
        /// </summary>
        /// <param name="id">店铺自定义分类ID</param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            // Products in the category block the delete, which then returns just a Summary
            // message.
            if (dao.ExistsProdcut(id))
            {
                return new ReturnCode() { Summary = "该自定义分类下已经存在商品!" };
            }
            else
                return dao.Delete(id, 0);
        }
        #endregion 删除

        #region 列表
        /// <summary>
        /// 获取店铺自定义分类列表数据
        /// </summary>
        /// <param name="query">店铺自定义分类查询类</param>
        /// <returns></returns>
        public NSList<ShopCustomCagtegoryEntity> GetList(ShopCustomCagtegoryQuery query)
        {
            // Filtering and paging come entirely from the query object.
            return dao.GetList(query);
        }
        #endregion 列表

        #region 变量
        /// <summary>
        /// 店铺自定义分类数据库层
        /// </summary>
        private readonly ShopCustomCagtegoryDao dao = new ShopCustomCagtegoryDao();
        #endregion 变量
    }
}
