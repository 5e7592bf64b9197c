/*
 * Reads and writes order detail rows, one for each product line of an order. Add inserts a row and
 * copies the new identity back onto the entity, Update rewrites the order, product, price and
 * quantity of an existing row, and GetList returns an order's uncanceled lines with the product's
 * Company attached.
 */
using System;
using System.Linq;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Entity;
namespace ObteLix.O2O.Mall.Dao
{
    /// <summary>
    /// 订单详情信息- 更新相关
    /// </summary>
    public class OrderDetailDao : NSDAOBase
    {
        public OrderDetailDao()
        {
            TableName = "O2O_Mall_OrderDetail";
        }

        /// <summary>
        /// 得到实体
        /// </summary>
        /// <param name="id"> </param>
        public OrderDetailEntity GetEntity(int id)
        {
            string sqlText = @"SELECT a.* FROM O2O_Mall_OrderDetail a WHERE ID = @ID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@ID", SqlDbType.Int, 4, id);
            var dt = new DataTable();
            DataSource.Query(sqlText, ps, dt);
            NSList<OrderDetailEntity> entities = new NSList<OrderDetailEntity>(dt);
            // FirstOrDefault yields null when no detail row has the ID.
            return entities.FirstOrDefault();
        }

        public ReturnCode Add(OrderDetailEntity entity)
        {
            // SELECT @@IDENTITY runs in the same batch as the INSERT, so its single result row
            // carries the ID just created.
            string sqlText = @"
INSERT INTO O2O_Mall_OrderDetail(OrderID,ProductID,Price,Count,CreateDate,IsCanceled)
VALUES (@OrderID,@ProductID,@Price,@Count,@CreateDate,@IsCanceled)
SELECT @@IDENTITY";
            ParameterList ps = new ParameterList();
            ps.addParameter("@OrderID", SqlDbType.BigInt, 8, entity.OrderID);
            ps.addParameter("@ProductID", SqlDbType.BigInt, 8, entity.ProductID);
            ps.addParameter("@Price", SqlDbType.Decimal, 9, entity.Price);
            ps.addParameter("@Count", SqlDbType.Int, 4, entity.Count);
            ps.addParameter("@CreateDate", SqlDbType.DateTime, 0, entity.CreateDate);
            ps.addParameter("@IsCanceled", SqlDbType.TinyInt, 1, entity.IsCanceled);

            var dt = new DataTable();
            var ret = DataSource.Query(sqlText, ps, dt);
            // The ID is copied back only when the query reports code 100 and returns exactly one
            // row. Otherwise entity.ID keeps its old value, and the caller must check the returned
            // code.
            if (ret.Code == 100 && dt.Rows.Count == 1)
            {
                entity.ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }

            return ret;
        }

        public ReturnCode Update(OrderDetailEntity entity)
        {
            // CreateDate and IsCanceled are not in the SET list, so an update keeps their stored
            // values.
            string sqlText = @"
UPDATE O2O_Mall_OrderDetail
SET OrderID = @OrderID,
    ProductID = @ProductID,
    Price = @Price,
    Count = @Count
WHERE ID = @ID";
            ParameterList ps = new ParameterList();
            ps.addParameter("@OrderID", SqlDbType.BigInt, 8, entity.OrderID);
            ps.addParameter("@ProductID", SqlDbType.BigInt, 8, entity.ProductID);
            ps.addParameter("@Price", SqlDbType.Decimal, 9, entity.Price);
            ps.addParameter("@Count", SqlDbType.Int, 4, entity.Count);
            ps.addParameter("@ID", SqlDbType.BigInt, 8, entity.ID);

            return DataSource.Execute(sqlText, ps);
        }


        /// <summary>
        /// 获取订单详情列表
        /// </summary>
        /// <param name="orderid"> 订单信息</param>
        public NSList<OrderDetailEntity> GetList(long orderid)
        {
            // Rows with IsCanceled set are left out. Company comes from a correlated subquery and
            // is null when the product row is missing.
            string sqlText = @"SELECT a.*,(select Company from O2O_Mall_Product b where b.ID = a.ProductID ) as Company FROM O2O_Mall_OrderDetail a WHERE a.OrderID = @OrderID AND IsCanceled = 0";
            ParameterList ps = new ParameterList();
            ps.addParameter("@OrderID", SqlDbType.BigInt, 8, orderid);
            var dt = new DataTable();
            DataSource.Query(sqlText, ps, dt);
            return new NSList<OrderDetailEntity>(dt);
        }
    }
}
