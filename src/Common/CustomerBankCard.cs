/*
 * Holds one bank card record for an owner: the card number, the holder's name, phone and ID card
 * number, the bank type and a creation date, all in get/set properties with no checks.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 业主银行卡
    /// </summary>
    public class CustomerBankCard
    {
        /// <summary>
        /// An int key; CustomerBankCardPayRecord.BankCardID holds this value to refer back to the
        /// card.
        /// </summary>
        private int id;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// An int here, while the community classes use long owner IDs, so values above int range
        /// cannot be stored.
        /// </summary>
        private int ownerID;

        public int OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        /// <summary>
        /// 银行卡号
        /// </summary>
        private string bankCardNo;

        /// <summary>
        /// Stored as a string, so leading zeros survive; no length, digit or checksum test is made.
        /// </summary>
        public string BankCardNo
        {
            get { return bankCardNo; }
            set { bankCardNo = value; }
        }

        /// <summary>
        /// 持卡人姓名
        /// </summary>
        private string personName;

        public string PersonName
        {
            get { return personName; }
            set { personName = value; }
        }

        /// <summary>
        /// 电话号码
        /// </summary>
        private string phoneNo;

        public string PhoneNo
        {
            get { return phoneNo; }
            set { phoneNo = value; }
        }

        /// <summary>
        /// 身份证号
        /// </summary>
        private string iDCardNo;

        /// <summary>
        /// A plain string with no format validation.
        /// </summary>
        public string IDCardNo
        {
            get { return iDCardNo; }
            set { iDCardNo = value; }
        }

        /// <summary>
        /// 银行类型
        /// </summary>
        private string bankType;

        /// <summary>
        /// A free-form string; no set of allowed values is defined here.
        /// </summary>
        public string BankType
        {
            get { return bankType; }
            set { bankType = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private string createDate;

        /// <summary>
        /// A string, so its date format depends on the writer.
        /// </summary>
        public string CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }
    }
}
