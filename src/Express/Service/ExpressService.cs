/*
 * Thin layer over a single ExpressDao instance for parcel records. Reads, deletes and status
 * changes go straight through to the DAO. Save chooses insert or update by ID. After a new parcel
 * is added with result code 100, Save builds a text push for the owner whose mobile number matches
 * the parcel and sends it through MessageService. No notice is sent for updates, or when no owner
 * matches.
 */
using COSystemLib.Base;
using ObteLix.O2O.Express.Dao;
using ObteLix.O2O.Express.Entity;
using ObteLix.O2O.Express.Query;
using ObteLix.O2O.System.Common.Enum;
using ObteLix.O2O.System.Entity;
using ObteLix.O2O.System.Service;

namespace ObteLix.O2O.Express.Service
{
    public class ExpressService
    {
        private readonly ExpressDao dao = new ExpressDao();

        /// <summary>
        /// 获取快递列表
        /// </summary>
        /// <param name="query">快递查询对象</param>
        /// <returns>NSList<ExpressEntity></returns>
        public NSList<ExpressEntity> GetList(ExpressQuery query)
        {
            return dao.GetList(query);
        }

        /// <summary>
        /// 获取快递明细
        /// </summary>
        /// <param name="id">快递流水ID</param>
        /// <returns>快递对象</returns>
        public ExpressEntity Get(long id)
        {
            return dao.GetEntity(id);
        }

        /// <summary>
        /// 保存快递实体
        /// </summary>
        /// <param name="entity">快递对象</param>
        /// <returns>返回值对象</returns>
        public ReturnCode Save(ExpressEntity entity)
        {
            ReturnCode res;
            // A null entity gets a ReturnCode holding only a summary message and changes no data;
            // an ID of 0 means a new parcel to insert, and any other ID updates that row.
            if (entity == null)
            {
                res = new ReturnCode { Summary = "快递对象不能为空！" };
            }
            else
            {
                //新增快递
                if (entity.ID == 0)
                {
                    res = dao.Add(entity);
                }
                //快递修改
                else
                {
                    res = dao.Update(entity);
                }
            }
            // The arrival notice is sent only for a new parcel that was stored.
            MessageEntity message = entity == null || entity.ID != 0 || res.Code != 100 ? null : GetChangeMessage(entity);
            //发送消息
            if (message != null)
            {
                // The message stays null, and nothing is sent, unless the entity is new, the add
                // returned code 100 and GetChangeMessage found an owner; the null check on entity
                // comes first, so res.Code is never read in that case.
                new MessageService().SendMessage(message);
            }
            return res;
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="id">快递流水ID</param>
        /// <returns>返回值对象</returns>
        public ReturnCode DeleteExpress(int id)
        {
            return dao.DeleteExpress(id);
        }

        /// <summary>
        /// 更改状态
        /// </summary>
        /// <param name="id">快递流水ID</param>
        /// <returns>返回值对象</returns>
        public ReturnCode ChangeStatus(int id)
        {
            return dao.ChangeStatus(id);
        }
        
        #region 获取变更后推送的消息对象

        /// <summary>
        /// Returns null when getOwnerID finds no owner for the parcel's mobile number. Otherwise it
        /// builds a text push for that one owner ID, uses the same title in all four title fields,
        /// and puts the parcel number and courier company in the content.
        /// </summary>
        private MessageEntity GetChangeMessage(ExpressEntity entity)
        {
            string title="快递通知";
            string content=string.Format("您有新的快递送达物业，请及时去提取。快递单号：{0}({1})",entity.ExpressOrderNo,entity.CompanyName);
            int ownerid = dao.getOwnerID(entity);
            if(ownerid == 0){return null;}
            return new MessageEntity
            {
                PushKind = PushKind.Text,
                OwnerIDs = ownerid.ToString(),
                Content = content,
                RuleCategory = RuleCategory.快递信息,
                RuleName = title,
                Title = title,
                RuleAbstract = title,
                RuleTitle = title
            };
        }

        #endregion
    }
}
