
/*
 * Groups owner, order and bank card IDs with a card number, holder name, phone, ID card number,
 * card type and certification code as settable properties. The accessors go through this but
 * behave like the plain ones elsewhere.
 */
namespace ObteLix.O2O.Common
{
    public class QueryCode8086
    {
        private int ownerID;
        /// <summary>
        /// An int here, while other classes in this namespace use long for order IDs.
        /// </summary>
        private int orderID;
        private int bankCardID;
        /// <summary>
        /// The card, phone and ID card numbers are strings, which keeps any leading zeros. No
        /// format or length is checked.
        /// </summary>
        private string bankCardNo;
        private string personName;
        private string phoneNo;
        private string iDCardNo;
        private string bankType;
        private string certCode;

        public int OwnerID
        {
            get { return this.ownerID; }
            set { this.ownerID = value; }
        }

        public int OrderID
        {
            get { return this.orderID; }
            set { this.orderID = value; }
        }

        public int BankCardID
        {
            get { return this.bankCardID; }
            set { this.bankCardID = value; }
        }

        public string BankCardNo
        {
            get { return this.bankCardNo; }
            set { this.bankCardNo = value; }
        }

        public string PersonName
        {
            get { return this.personName; }
            set { this.personName = value; }
        }

        public string PhoneNo
        {
            get { return this.phoneNo; }
            set { this.phoneNo = value; }
        }

        public string IDCardNo
        {
            get { return this.iDCardNo; }
            set { this.iDCardNo = value; }
        }

        public string BankType
        {
            get { return this.bankType; }
            set { this.bankType = value; }
        }

        public string CertCode
        {
            get { return this.certCode; }
            set { this.certCode = value; }
        }
    }
}
