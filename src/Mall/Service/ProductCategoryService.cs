/*
 * Wraps ProductCategoryDao for getting, saving, deleting and listing product categories. Save
 * chooses insert or update by whether ID is 0 and stamps the current user and time. Delete is
 * refused while ExistsProduct reports products. Lists come either paged through CategoryQuery as
 * an NSList or whole as a tree.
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
    /// 商品分类服务
    /// </summary>
    public class ProductCategoryService
    {
        #region 实体
        /// <summary>
        /// 获取商品分类实体
        /// </summary>
        /// <param name="id">商品分类ID</param>
        /// <returns></returns>
        public ProductCategoryEntity Get(int id)
        {
            return dao.GetEntity(id);
        }
        #endregion 实体

        #region 新增/编辑
        /// <summary>
        /// 保存商品分类
        /// </summary>
        /// <param name="entity">商品分类实体</param>
        /// <returns></returns>
        public ReturnCode Save(ProductCategoryEntity entity)
        {
            // Create and update stamps are both set on every save; on update, the DAO decides
            // which of them are written.
            entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
            entity.CreateTime = entity.UpdateTime = DateTime.Now;

            ReturnCode rcode;

            // An ID of 0 marks a new category; any other value, including a negative one, goes to
            // Update.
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
        /// 删除商品分类
        /// </summary>
        /// <param name="id">商品分类ID</param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            // A refusal returns a ReturnCode with only Summary set, and the DAO is never asked to
            // delete.
            if (dao.ExistsProduct(id))
            {
                return new ReturnCode() { Summary = "该分类或子类下已经存在商品！" };
            }
            else
                return dao.Delete(id);
        }
        #endregion 删除

        #region 列表
        /// <summary>
        /// 获取列表数据
        /// </summary>
        /// <param name="query">分类查询类</param>
        /// <returns></returns>
        public NSList<ProductCategoryEntity> GetList(CategoryQuery query)
        {
            return dao.GetList(query);
        }

        /// <summary>
        /// 获取树列表数据
        /// </summary>
        /// <returns></returns>
        public List<ProductCategoryEntity> GetTree()
        {
            // Returns a plain List rather than an NSList, built entirely by the DAO.
            return dao.GetTree();
        }
        #endregion 列表

        #region 变量
        /// <summary>
        /// 商品分类数据库层
        /// </summary>
        private readonly ProductCategoryDao dao = new ProductCategoryDao();
        #endregion 变量
    }
}
