/*
 * Links a PrecinctID to an AccountID and carries the Account, AccountName and CreateUserName text
 * beside them. It has no update fields.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.O2O.Property.Entity
{
    /// <summary>
    /// 小区账号 (O2O_Property_PrecinctAccountRight)
    /// </summary>
    public class PrecinctAccountEntity : NSEntityBase
    {
        public long ID { get; set; }

        public int PrecinctID { get; set; }

        public int AccountID { get; set; }

        public DateTime CreateTime { get; set; }

        public string Account { get; set; }

        public string AccountName { get; set; }

        public string CreateUserName { get; set; }
    }
}
