/*
 * Records one status step of an order: which order it belongs to, the status reached, a short
 * abstract and remark, when it was created and by whom. All members are plain get/set properties
 * over private fields with no checks, so the caller fills an instance and reads it back unchanged.
 */
using COSystemLib.Base;
using System;
using ObteLix.O2O.Mall.Common.Enum;

namespace ObteLix.O2O.Mall.Entity
{
    public class OrderStatusDetailEntity : NSEntityBase
    {
        #region 变量

        private long _id;
        /// <summary>
        /// Holds the key of the owning order, the same long type as OrderEntity.ID.
        /// </summary>
        private long _orderID;
        private OrderStatus _orderStatus;
        private string _abstract;
        private DateTime _createDate;
        private string _remark;
        /// <summary>
        /// CreateUserID and CreateUserName are stored independently; setting one never updates the
        /// other.
        /// </summary>
        private long _createUserID;
        private string _createUserName;
        #endregion

        #region 实例属性
        public long ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public long OrderID
        {
            get { return _orderID; }
            set { _orderID = value; }
        }

        public OrderStatus OrderStatus
        {
            get { return _orderStatus; }
            set { _orderStatus = value; }
        }

        public string Abstract
        {
            get { return _abstract; }
            set { _abstract = value; }
        }

        public DateTime CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }

        public string Remark
        {
            get { return _remark; }
            set { _remark = value; }
        }

        public long CreateUserID
        {
            get { return _createUserID; }
            set { _createUserID = value; }
        }

        public string CreateUserName
        {
            get { return _createUserName; }
            set { _createUserName = value; }
        }
        #endregion
    }
}
