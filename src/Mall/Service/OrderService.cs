/*
 * Loads, lists and deletes orders through OrderDao, and runs status changes as a chain of steps.
 * ChangeStatus and SaveProcess both reload the order, reject it when it is missing or canceled,
 * check the move with CanChange, write an OrderStatusDetail history row and then update the order.
 * Each later step runs only if the one before returned Code 100, and the first other result is
 * what the caller gets. After that, ChangeStatus refunds the balance, restores stock and sends a
 * notice built by GetChangeMessage, while SaveProcess stores the processing content, picture, pay
 * mode and price instead.
 */
using System;
using COSystemLib.Base;
using COSystemLib.Ado;
using System.Data.OleDb;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.System.Entity;
using ObteLix.O2O.System.Service;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Common.Enum;

namespace ObteLix.O2O.Mall.Service
{
    /// <summary>
    /// 订单服务
    /// </summary>
    public class OrderService
    {
        #region 实体
        /// <summary>
        /// 获取订单实体
        /// </summary>
        /// <param name="id">订单ID</param>
        /// <returns></returns>
        public OrderEntity Get(long id)
        {
            // Details are filled from OrderDetailService only when the order exists, so a missing
            // ID yields null without a second query.
            OrderEntity model = dao.GetEntity(id);

            if (model != null)
            {
                model.Details = new OrderDetailService().GetList(id);
            }

            return model;
        }
        #endregion 实体

        #region 删除
        /// <summary>
        /// 删除订单
        /// </summary>
        /// <param name="id">订单ID</param>
        /// <returns></returns>
        public ReturnCode Delete(int id)
        {
            // The deleting user is always the current SystemUsers.UserID, never a value from the
            // caller.
            return dao.Delete(id, SystemUsers.UserID);
        }
        #endregion 删除

        #region 列表
        /// <summary>
        /// 获取订单列表数据
        /// </summary>
        /// <param name="query">查询类</param>
        /// <returns></returns>
        public NSList<OrderEntity> GetList(OrderQuery query)
        {
            return dao.GetList(query);
        }
        #endregion 列表

        #region 改变状态

        /// <summary>
        /// Changes an order's status on an operator action; userid is recorded as the creator of
        /// the history row and is also passed to the DAO steps.
        /// </summary>
        public ReturnCode ChangeStatus(long id, OrderStatus newStatus, long userid, string remark)
        {
            OrderEntity order = dao.GetEntity(id);

            // Orders with IsCanceled == 1 are rejected before any transition check, whatever their
            // OrderStatus.
            if (order == null || order.IsCanceled == 1)
            {
                return new ReturnCode() { Summary = "该订单无效！" };
            }

            if (!CanChange(order, newStatus))
            {
                return new ReturnCode() { Summary = string.Format("订单状态无法从{0}改为{1}！", order.OrderStatusName, newStatus.ToString()) };
            }
            // The history row is written first and uses the order's status name from before the
            // change, so its Abstract reads old status to new.
            ReturnCode rcode = new OrderStatusDetailDao().Add(new OrderStatusDetailEntity
            {
                OrderID = order.ID,
                CreateDate = DateTime.Now,
                Abstract = string.Format("状态[{0}]-状态[{1}]", order.OrderStatusName, newStatus.ToString()),
                OrderStatus = newStatus,
                Remark = remark,
                CreateUserID = userid
            });

            //修改订单状态
            if (rcode.Code == 100)
            {
                rcode = dao.ChangeStatus(order, newStatus, userid);
            }

            //订单已退款或已取消，退款给用户
            if (rcode.Code == 100)
            {
                if (newStatus == OrderStatus.已退款 || newStatus == OrderStatus.已取消)
                {
                    rcode = dao.RecoverUserBalance(userid, order.ID);
                    // The balance step reports 1000 when it completes; it is mapped to 100 so the
                    // stock and message steps, which test for 100, still run.
                    if (rcode.Code == 1000)
                    {
                        rcode.Code = 100;
                    }
                }
            }

            //订单已退款或货到付款订单已取消，恢复商品库存
            if (rcode.Code == 100)
            {
                // Stock comes back on every refund, but on cancellation only when PayMold is 货到付款;
                // other canceled orders get the balance step above but keep their stock unchanged.
                if (newStatus == OrderStatus.已退款 || (order.PayMold == PayMold.货到付款 && newStatus == OrderStatus.已取消))
                {
                    rcode = dao.RecoverProductStock(order.ID);
                }
            }

            //发送订单状态变更消息
            if (rcode.Code == 100)
            {
                MessageEntity message = GetChangeMessage(order, newStatus);

                // The notice is sent only after every data step returned 100; its result becomes
                // the method's result, so a failed send is reported even though the status has
                // already changed.
                rcode = new MessageService().SendMessage(message);
            }

            return rcode;
        }

        /// <summary>
        /// Moves an order to newStatus like ChangeStatus but, instead of the refund, stock and
        /// notice steps, stores the processing details; the history remark is a fixed text.
        /// </summary>
        public ReturnCode SaveProcess(long id, OrderStatus newStatus, long userid, string ProcessContent, long ProcessPicID, decimal processPrice, PayMold PayMold)
        {
            OrderEntity order = dao.GetEntity(id);

            if (order == null || order.IsCanceled == 1)
            {
                return new ReturnCode() { Summary = "该订单无效！" };
            }

            if (!CanChange(order, newStatus))
            {
                return new ReturnCode() { Summary = string.Format("订单状态无法从{0}改为{1}！", order.OrderStatusName, newStatus.ToString()) };
            }
            ReturnCode rcode = new OrderStatusDetailDao().Add(new OrderStatusDetailEntity
            {
                OrderID = order.ID,
                CreateDate = DateTime.Now,
                Abstract = string.Format("状态[{0}]-状态[{1}]", order.OrderStatusName, newStatus.ToString()),
                OrderStatus = newStatus,
                Remark = "处理待确认订单",
                CreateUserID = userid
            });

            //修改订单状态
            if (rcode.Code == 100)
            {
                rcode = dao.ChangeStatus(order, newStatus, userid);
            }

            if (rcode.Code == 100)
            {
                // These fields are set on the order loaded above and saved together with
                // processPrice, and only after the status change returned 100.
                order.ProcessContent = ProcessContent;
                order.ProcessPicID = ProcessPicID;
                order.PayMold = PayMold;
                rcode = dao.updateOrderProcess(order, processPrice);
            }

            return rcode;
        }

        /// <summary>
        /// Lists every allowed move. For example, 待付款 can only go to 已取消, and 已发货 can go to 已取消
        /// only when PayMold is 货到付款; any pair not listed returns false.
        /// </summary>
        private bool CanChange(OrderEntity order, OrderStatus newStatus)
        {
            return (order.OrderStatus == OrderStatus.待付款 && newStatus == OrderStatus.已取消)
                || (order.OrderStatus == OrderStatus.待发货 && newStatus == OrderStatus.已发货)
                || (order.OrderStatus == OrderStatus.退款中 && newStatus == OrderStatus.已退款)
                || (order.OrderStatus == OrderStatus.退款中 && newStatus == OrderStatus.待发货)
                || (order.PayMold == PayMold.货到付款 && ((order.OrderStatus == OrderStatus.待发货 || order.OrderStatus == OrderStatus.已发货)) && newStatus == OrderStatus.已取消)
                 || (order.OrderStatus == OrderStatus.待确认 && newStatus == OrderStatus.已取消)
                //对于待确认订单， 可以变成待付款订单或者待发货订单
                 || (order.OrderStatus == OrderStatus.待确认 && newStatus == OrderStatus.待付款)
                 || (order.OrderStatus == OrderStatus.待确认 && newStatus == OrderStatus.待发货);
        }

        /// <summary>
        /// Builds the owner's notice for each status that CanChange allows.
        /// </summary>
        private MessageEntity GetChangeMessage(OrderEntity entity, OrderStatus newStatus)
        {
            string title = string.Empty;
            // The doubled braces survive this first Format as a literal {0}, which the switch then
            // fills in. Shop A, order N1 and phone P give "...订单N1{0}...", which becomes
            // "...订单N1已发货..." for 已发货.
            string content = string.Format("您在“{0}”的订单{1}{{0}}，有任何问题请致电商家电话{2}！", entity.ShopName, entity.OrderNo, entity.ShopPhone);

            switch (newStatus)
            {
                // Both of these targets share the confirmation title and the text 已确认.
                case OrderStatus.待付款:
                case OrderStatus.待发货:
                    title = "订单确认通知";
                    content = string.Format(content, "已确认");
                    break;
                case OrderStatus.已发货:
                    title = "订单发货通知";
                    content = string.Format(content, "已发货");
                    break;
                case OrderStatus.已取消:
                    ShopDao shopDao = new ShopDao();

                    title = "订单取消通知";
                    content = string.Format(content, "已被取消");
                    break;
                case OrderStatus.已退款:
                    shopDao = new ShopDao();

                    title = "订单退款通知";
                    content = string.Format(content, "已退款");
                    break;
            }

            return new MessageEntity()
            {
                PushKind = System.Common.Enum.PushKind.Text,
                OwnerIDs = entity.OwnerID.ToString(),
                Title = title,
                Content = content
            };
        }
        #endregion 改变状态

        #region 变量
        /// <summary>
        /// 订单数据库层
        /// </summary>
        private readonly OrderDao dao = new OrderDao();
        #endregion 变量
    }
}
