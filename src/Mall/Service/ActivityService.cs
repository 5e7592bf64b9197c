/*
 * Wraps one ActivityDao so callers can fetch, cancel, list and save activities and list their join
 * records. Only Save adds logic of its own, checking input before it reaches the data layer; every
 * other method returns the dao result unchanged.
 */
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.Mall.Entity;
using System;

namespace ObteLix.O2O.Mall.Service
{
    /// <summary>
    /// 活动Service
    /// </summary>
	public class ActivityService
	{
         private readonly ActivityDao dao = new ActivityDao();

        public ActivityEntity Get(long id)
        {
            return dao.GetEntity(id);
        }
        /// <summary>
        /// 取消
        /// </summary>
        public ReturnCode Cancel(int id)
        {
            return dao.Cancel(id);
        }
        /// <summary>
        /// 保存
        /// </summary>
        public ReturnCode Save(ActivityEntity entity)
        {
            ReturnCode result;
            if (entity == null)
            {
                // A null entity, or a null or exactly empty PrecinctID, returns a ReturnCode
                // holding only a Summary message, and the dao is never called.
                result = new ReturnCode() { Summary = "活动不能为空！" };
            }
            else if(entity.PrecinctID == null || entity.PrecinctID.Equals(""))
            {
                result = new ReturnCode() { Summary = "小区不能为空！" };
            }
            else
            {
                // An ID of 0 marks a new activity and goes to Add; any other ID, for example 42,
                // goes to Update.
                result = entity.ID == 0 ? dao.Add(entity) : dao.Update(entity);
            }
            return result;
        }

        public NSList<ActivityEntity> GetList(ActivityQuery query)
        {
            return dao.GetList(query);
        }
        public NSList<ActivityJoinEntity> GetJoinList(ActivityJoinQuery query)
        {
            return dao.GetJoinList(query);
        }
    }
}
