/*
 * Holds one shop-to-account link row as a property bag over private backing fields, derived from
 * NSEntityBase, and ShopAccountService returns these in an NSList from its query. The numeric IDs
 * identify the row, the shop, the account and the creating user, while the string properties carry
 * account and creator text alongside those IDs.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.O2O.Property.Entity
{
    /// <summary>
    /// 店铺账号
    /// </summary>
    public class ShopAccountEntity : NSEntityBase
    {
        /// <summary>
        /// The row ID and CreateUserID are long, while ShopID and AccountID are int, so values
        /// copied between them must fit the narrower type.
        /// </summary>
        private long _ID;
        private int _ShopID;
        private int _AccountID;
        private DateTime _CreateTime;
        private long _CreateUserID;
        private string _Account;
        private string _AccountName;
        private string _CreateUserName;

        /// <summary>
        /// ID
        /// </summary>
        public long ID { get { return _ID; } set { _ID = value; } }

        /// <summary>
        /// 店铺ID
        /// </summary>
        public int ShopID { get { return _ShopID; } set { _ShopID = value; } }

        /// <summary>
        /// 账号ID
        /// </summary>
        public int AccountID { get { return _AccountID; } set { _AccountID = value; } }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get { return _CreateTime; } set { _CreateTime = value; } }

        /// <summary>
        /// 创建人ID
        /// </summary>
        public long CreateUserID { get { return _CreateUserID; } set { _CreateUserID = value; } }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get { return _Account; } set { _Account = value; } }

        public string AccountName { get { return _AccountName; } set { _AccountName = value; } }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string CreateUserName { get { return _CreateUserName; } set { _CreateUserName = value; } }

    }
}
