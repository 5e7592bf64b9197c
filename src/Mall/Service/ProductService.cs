/*
 * Wraps ProductDao for reading, saving, canceling, listing and changing the status of shop
 * products. Save inserts when ID is 0 and updates otherwise, stamping the current user and time.
 * Cancel is refused while any order contains the product. ChangeStatus applies one status to an ID
 * string after reformatting it.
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
    /// 店铺商品服务
    /// </summary>
    public class ProductService
    {
        #region 实体
        /// <summary>
        /// 获取商品实体
        /// </summary>
        /// <param name="id">商品ID</param>
        /// <returns></returns>
        public ProductEntity Get(int id)
        {
            return dao.GetEntity(id);
        }
        #endregion 实体

        #region 新增/编辑
        /// <summary>
        /// 保存商品信息
        /// </summary>
        /// <param name="entity">商品实体</param>
        /// <returns></returns>
        public ReturnCode Save(ProductEntity entity)
        {
            // Both create and update stamps take the current SystemUsers.UserID and time, whether
            // or not the product is new.
            entity.CreateUserID = entity.UpdateUserID = SystemUsers.UserID;
            entity.CreateTime = entity.UpdateTime = DateTime.Now;

            ReturnCode rcode;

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
        /// 删除商品
        /// </summary>
        /// <param name="id">商品ID</param>
        /// <returns></returns>
        public ReturnCode Cancel(int id, Int64 userid)
        {
            // Unlike the category services, the acting user here comes from the caller; a product
            // found in any order cannot be canceled.
            if (dao.ExistsOrder(id))
            {
                return new ReturnCode() { Summary = "已有订单含该商品！" };
            }
            else
                return dao.Cancel(id, userid);
        }
        #endregion 删除

        #region 列表
        /// <summary>
        /// 获取商品列表数据
        /// </summary>
        /// <param name="query">查询类</param>
        /// <returns></returns>
        public NSList<ProductEntity> GetList(ProductQuery query)
        {
            return dao.GetList(query);
        }
        #endregion 列表

        #region 改变状态
        public ReturnCode ChangeStatus(string id, int status, Int64 userid)
        {
            // The id text passes through PublicFuction.FormatStrIN first, and the DAO receives
            // only its output.
            id = PublicFuction.FormatStrIN(id);
            return dao.ChangeStatus(id, status, userid);
        }
        #endregion 改变状态

        #region 变量
        /// <summary>
        /// 商品数据库层
        /// </summary>
        private readonly ProductDao dao = new ProductDao();
        #endregion 变量
    }
}
