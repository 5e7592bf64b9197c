/*
 * One payment attempt made with a bank card: it links a card ID to an order ID and stores a
 * status, a message sequence string and a creation date.
 */
namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 银行卡支付记录
    /// </summary>
    public class CustomerBankCardPayRecord
    {
        private int id;

        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Matches CustomerBankCard.ID by value; nothing here checks that the card exists.
        /// </summary>
        private int bankCardID;

        public int BankCardID
        {
            get { return bankCardID; }
            set { bankCardID = value; }
        }

        /// <summary>
        /// 订单ID
        /// </summary>
        private long orderID;

        /// <summary>
        /// A long, while the card and record IDs are int.
        /// </summary>
        public long OrderID
        {
            get { return orderID; }
            set { orderID = value; }
        }

        /// <summary>
        /// 状态
        /// </summary>
        private int status;

        /// <summary>
        /// No status values are defined or checked here.
        /// </summary>
        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Stored as given; nothing here generates it or checks that it is unique.
        /// </summary>
        private string messageSeq;

        public string MessageSeq
        {
            get { return messageSeq; }
            set { messageSeq = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private string createDate;

        public string CreateDate
        {
            get { return createDate; }
            set { createDate = value; }
        }
    }
}
