/*
 * Saves and lists the status-history rows of an order through one OrderStatusDetailDao, and stamps
 * the creation time on save.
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
    /// 订单状态明细服务
    /// </summary>
    public class OrderStatusDetailService
    {
        #region 保存
        /// <summary>
        /// 保存订单状态明细
        /// </summary>
        /// <param name="entity">订单状态明细实体</param>
        /// <returns></returns>
        public ReturnCode Save(OrderStatusDetailEntity entity)
        {
            // Any CreateDate set by the caller is overwritten with the server's current local
            // time.
            entity.CreateDate = DateTime.Now;

            return dao.Add(entity);
        }
        #endregion 保存

        #region 列表
        /// <summary>
        /// 获取订单状态明细列表数据
        /// </summary>
        /// <param name="orderid">订单ID</param>
        /// <returns></returns>
        public NSList<OrderStatusDetailEntity> GetList(long orderid)
        {
            // Rows are selected by order ID alone; any ordering comes from the DAO.
            return dao.GetList(orderid);
        }
        #endregion 列表

        #region 变量
        /// <summary>
        /// 订单状态明细数据库层
        /// </summary>
        private readonly OrderStatusDetailDao dao = new OrderStatusDetailDao();
        #endregion 变量
    }
}
