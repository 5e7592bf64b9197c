/*
 * Holds a long order ID, a free-text remark and a byte action code, each behind a plain get/set
 * pair.
 */
using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 退款
    /// </summary>
    public class QueryCode8072
    {
        private long orderID;
        private string remark;
        /// <summary>
        /// The byte caps the code at 255. Which values mean what is not defined here.
        /// </summary>
        private byte action;
        public long OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }
        public string Remark
        {
            get { return remark; }
            set { remark = value; }
        }
        public byte Action
        {
            get { return action; }
            set { action = value; }
        }
    }
}
