/*
 * Keeps the status history of an order. Add writes one history row and copies its new identity
 * back onto the entity. GetList reads an order's history newest first, together with the name of
 * the user who created each entry.
 */
using System;
using System.Data;
using COSystemLib;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Entity;
namespace ObteLix.O2O.Mall.Dao
{
    public class OrderStatusDetailDao : NSDAOBase
    {
        public OrderStatusDetailDao()
        {
            TableName = "O2O_Mall_OrderStatusDetail";
        }

        public ReturnCode Add(OrderStatusDetailEntity entity)
        {
            string sqlText = @"
INSERT INTO O2O_Mall_OrderStatusDetail(OrderID,OrderStatus,Abstract,CreateDate,Remark,CreateUserID)
VALUES (@OrderID,@OrderStatus,@Abstract,@CreateDate,@Remark,@CreateUserID)
SELECT @@IDENTITY";
            ParameterList ps = new ParameterList();
            ps.addParameter("@OrderID", SqlDbType.BigInt, 8, entity.OrderID);
            ps.addParameter("@OrderStatus", SqlDbType.TinyInt, 1, entity.OrderStatus);
            ps.addParameter("@Abstract", SqlDbType.NVarChar, 200, entity.Abstract);
            ps.addParameter("@CreateDate", SqlDbType.DateTime, 0, entity.CreateDate);
            ps.addParameter("@Remark", SqlDbType.NVarChar, 500, entity.Remark);
            ps.addParameter("@CreateUserID", SqlDbType.NVarChar, 500, entity.CreateUserID);

            var dt = new DataTable();
            var ret = DataSource.Query(sqlText, ps, dt);
            // As in the other Add methods, the ID is set only when the code is 100 and exactly one
            // row comes back; otherwise entity.ID is left as it was.
            if (ret.Code == 100 && dt.Rows.Count == 1)
            {
                entity.ID = PublicFuction.CNullToInt64(dt.Rows[0][0]);
            }

            return ret;
        }

        public NSList<OrderStatusDetailEntity> GetList(long orderid)
        {
            // Only Abstract, CreateDate, Remark and the user name are read. The LEFT JOIN keeps
            // entries whose CreateUserID has no matching user, and for those CreateUserName is
            // null.
            string sqlText = @"
SELECT a.Abstract,a.CreateDate,a.Remark,b.UserName AS CreateUserName FROM dbo.O2O_Mall_OrderStatusDetail a
LEFT JOIN System_Users b ON a.CreateUserID = b.UserID
WHERE a.OrderID = @OrderID ORDER BY a.CreateDate DESC";
            ParameterList ps = new ParameterList();
            ps.addParameter("@OrderID", SqlDbType.BigInt, 8, orderid);
            var dt = new DataTable();
            DataSource.Query(sqlText, ps, dt);

            return new NSList<OrderStatusDetailEntity>(dt);
        }
    }
}
