/*
 * Guards message sending: a message must name at least one audience before MessageDao inserts the
 * push rows.
 */
using COSystemLib.Base;
using ObteLix.O2O.System.Dao;
using ObteLix.O2O.System.Entity;

namespace ObteLix.O2O.System.Service
{
    public class MessageService
    {
        private MessageDao dao = new MessageDao();

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public ReturnCode SendMessage(MessageEntity msg)
        {
            // With no audience set nothing is inserted, and the returned ReturnCode carries only
            // this Summary text.
            if(string.IsNullOrEmpty(msg.PrecinctIDs) && string.IsNullOrEmpty(msg.OwnerIDs) && string.IsNullOrEmpty(msg.WyServiceID))
            {
                return new ReturnCode() { Summary = "发送消息必须指定发送范围！" };
            }

            return dao.SendMessage(msg);
        }
    }
}
