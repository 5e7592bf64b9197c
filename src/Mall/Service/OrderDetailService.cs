/*
 * Forwards get, save, delete and list calls on order detail records to one OrderDetailDao
 * instance.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.Mall.Entity;
using System;

namespace ObteLix.O2O.Mall.Service
{
	public class OrderDetailService
	{
        private readonly OrderDetailDao dao = new OrderDetailDao();

        /// <summary>
        /// 获取订单
        /// </summary>
        public OrderDetailEntity Get(int id)
        {
            return dao.GetEntity(id);
        }
        /// <summary>
        /// 保存订单
        /// </summary>
        public ReturnCode Save(OrderDetailEntity entity)
        {
            // CreateDate is overwritten with local time on every save, updates included, so a
            // value set by the caller is lost; a null entity throws here.
            entity.CreateDate = DateTime.Now;
            ReturnCode result;
            // A nonzero ID updates the existing record, and 0 adds a new one.
            if (entity.ID != 0)
            {  
                result = dao.Update(entity);
            }
            else
            {
                result = dao.Add(entity);
            }
            return result;
        }
        /// <summary>
        /// 物理删除
        /// </summary>
        public ReturnCode Delete(int id)
        {
            // Passes the current SystemUsers.UserID along with the id.
            return dao.Delete(id, SystemUsers.UserID);
        }
        #region 订单列表
        /// <summary>
        /// 订单列表
        /// </summary>
        public NSList<OrderDetailEntity> GetList(long orderid)
        {
            // Filters by the parent order id rather than a query object.
            return dao.GetList(orderid);
        }
        #endregion
    }
}
