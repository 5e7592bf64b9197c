/*
 * Wraps ShopCategoryDao for getting, saving, deleting and listing shop categories. Save inserts
 * when ID is 0 and updates otherwise, stamping the current user and time on both paths. Delete is
 * refused while ExistsShop reports shops. Lists are either paged through CategoryQuery or returned
 * whole as a tree.
 */
using System;
using System.Collections.Generic;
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
    /// 店铺分类服务
    /// </summary>
    public class ShopCategoryService
    {
        #region 实体
        /// <summary>
        /// 获取店铺分类实体
        /// </summary>
        /// <param name="id">店铺分类ID</param>
        /// <returns></returns>
        public ShopCategoryEntity Get(int id)
        {
            return dao.GetEntity(id);
        }
        #endregion 实体

        #region 新增/编辑
        /// <summary>
        /// 保存店铺分类
        /// </summary>
        /// <param name="entity">店铺分类实体</param>
        /// <returns></returns>
        public ReturnCode Save(ShopCategoryEntity entity)
        {
            // The create and update fields get the same user and time; for an existing category,
            // the DAO decides which of them are stored.
            entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
            entity.CreateTime = entity.UpdateTime = DateTime.Now;

            ReturnCode rcode;

            // ID 0 is the only value that leads to Add.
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
        /// 删除店铺分类
        /// </summary>
        /// <param name="id">店铺分类ID</param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            // On refusal, the returned ReturnCode carries only the Summary message and nothing is
            // deleted.
            if (dao.ExistsShop(id))
            {
                return new ReturnCode() { Summary = "该分类或子类下已经存在店铺！" };
            }
            else
                return dao.Delete(id);
        }
        #endregion 删除

        #region 列表
        /// <summary>
        /// 获取店铺分类列表数据
        /// </summary>
        /// <param name="query">分类查询类</param>
        /// <returns></returns>
        public NSList<ShopCategoryEntity> GetList(CategoryQuery query)
        {
            return dao.GetList(query);
        }

        /// <summary>
        /// 获取树列表数据
        /// </summary>
        /// <returns></returns>
        public List<ShopCategoryEntity> GetTree()
        {
            // The tree comes back as a List built by the DAO, with no query argument.
            return dao.GetTree();
        }
        #endregion 列表

        #region 变量
        /// <summary>
        /// 店铺分类数据库层
        /// </summary>
        private readonly ShopCategoryDao dao = new ShopCategoryDao();
        #endregion 变量
    }
}
