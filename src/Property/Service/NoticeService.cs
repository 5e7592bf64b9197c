using ObteLix.O2O.Property.Common.Query;
using ObteLix.O2O.Property.Dao;
using ObteLix.O2O.Property.Entity;
using COSystemLib.Ado;
using COSystemLib.Base;
using System;
using ObteLix.O2O.System.Entity;
using ObteLix.O2O.System.Service;
using ObteLix.O2O.System.Common.Enum;
using ObteLix.O2O.Common.Enum;

namespace ObteLix.O2O.Property.Service
{
    /// <summary>
    /// 公告服务类
    /// </summary>
    public class NoticeService
    {
        private readonly NoticeDao dao = new NoticeDao();
        /// <summary>
        /// 获取公告
        /// </summary>
        /// <param name="id">唯一标识</param>
        /// <returns>对象实体 Entity.Notice</returns>
        public NoticeEntity Get(long id)
        {
            return dao.GetEntity(id);
        }
        /// <summary>
        /// 保存实体 Entity.Notice
        /// </summary>
        /// <param name="entity">实体 Entity.Notice</param>
        /// <returns>大于0，以identity标识为值、小于0操作失败</returns>
        public ReturnCode Save(NoticeEntity entity)
        {
            ReturnCode rc;
            if (entity == null)
            {
                // Both validation failures return a ReturnCode with only Summary set. No DAO call
                // is made and no message is sent.
                rc = new ReturnCode() { Summary = "公告不能为空！" };
            }
            else if (string.IsNullOrEmpty(entity.PrecinctIDs))
            {
                rc = new ReturnCode() { Summary = "小区不能为空！" };
            }
            else
            {
                // Update, create and publish stamps are all set to the current user and time, on
                // edits as well as new notices.
                entity.UpdateUserID = entity.CreateUserID = entity.PublishUserID = SystemUsers.UserID;
                entity.UpdateTime = entity.CreateTime = entity.PublishTime = DateTime.Now;
                bool isNotice = entity.RuleCategory == ObteLix.O2O.Common.Enum.RuleCategory.公告消息;
                bool isNew = entity.ID == 0;
                // Only notice-type messages keep their body text; for every other rule category
                // Content is cleared before saving.
                if(!isNotice)
                {
                    entity.Content = "";
                }
                // Built before the update overwrites the status it checks; after it, edits never pushed.
                MessageEntity message = GetNoticeMessage(entity, isNew);
                rc = isNew ? dao.Add(entity) : dao.Update(entity);
                // 100 is the success code. Every later step runs only while the code is still 100.
                if (rc.Code == 100)
                {
                    if (isNotice)
                    {
                        // For a notice, the rule points back at the notice itself, so this must
                        // run after Add has assigned entity.ID.
                        entity.RuleValueID = entity.ID.ToString();
                        entity.RuleValueName = entity.Title;
                    }
                    // The rule value is written for notices, and for new entries unless their
                    // category is 商品分类, 商品多选 or URL. Those three categories are never written
                    // here, even on create.
                    if (isNotice || (isNew && entity.RuleCategory != ObteLix.O2O.Common.Enum.RuleCategory.商品分类 && entity.RuleCategory != ObteLix.O2O.Common.Enum.RuleCategory.商品多选 && entity.RuleCategory != ObteLix.O2O.Common.Enum.RuleCategory.URL))
                    {
                        rc = dao.SetRuleValue(entity);
                    }
                    if (rc.Code == 100)
                    {
                        // The push is sent only after the save and the rule write both succeed.
                        if (message != null)
                        {
                            // The message is linked to the saved notice's ID.
                            message.RuleID = entity.ID;
                            rc = new MessageService().SendMessage(message);
                        }
                    }
                }
            }
            return rc;
        }
        /// <summary>
        /// 根据条件获取公告列表
        /// </summary>
        /// <param name="NoticeQuery">查询条件，继承基类QueryBase</param>
        /// <returns>结果集合 NSList.Entity.Notice</returns>
        public NSList<NoticeEntity> GetList(NoticeQuery query)
        {
            return dao.GetList(query);
        }

        /// <summary>
        /// 删除公告.
        /// </summary>
        /// <param name="id">公告ID.</param>
        /// <returns>是否操作成功</returns>
        public ReturnCode Delete(int id)
        {
            return dao.Delete(id);
        }
        /// <summary>
        /// 得到公告 消息
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="isNew"></param>
        /// <returns></returns>
        private MessageEntity GetNoticeMessage(NoticeEntity entity, bool isNew)
        {
            // A push is sent only when the notice is published (Status 1) with IsPush set. When
            // editing, the stored copy must still have Status 0, so re-saving a notice that is
            // already published does not push it again.
            bool shouldPush = entity.Status == 1 && entity.IsPush;
            if (shouldPush && !isNew)
            {
                // This reads the stored row, but only when a push is a candidate. Save calls this
                // before the update, so it sees the status stored before this save.
                NoticeEntity old = Get(entity.ID);
                shouldPush = old.Status == 0;
            }
            MessageEntity message = null;
            if (shouldPush)
            {
                message = new MessageEntity()
                {
                    PushKind = PushKind.Page,
                    RuleCategory = ObteLix.O2O.System.Common.Enum.RuleCategory.新闻推送,
                    RuleName = entity.Title,
                    Title = entity.Title,
                    RuleAbstract = entity.Title,
                    RuleTitle = entity.Title,
                    PrecinctIDs = entity.PrecinctIDs
                };
            }
            return message;
        }

    }
}
