/*
 * Passes each community request straight to one CommunityDao and returns the dao's list or
 * ReturnCode unchanged. There are no checks or extra steps, so null queries and unknown ids reach
 * the dao as given.
 */
using ObteLix.O2O.Community.Dao;
using ObteLix.O2O.Community.Entity;
using ObteLix.O2O.Community.Query;
using ObteLix.O2O.Customer.Entity;
using COSystemLib.Base;

namespace ObteLix.O2O.Community.Service
{
    public class CommunityService
    {
        /// <summary>
        /// Created once per service instance and reused for all of that instance's calls.
        /// </summary>
        private readonly CommunityDao dao = new CommunityDao();
        public NSList<TopicEntity> GetList(TopicQuery query) 
        {
            return dao.GetList(query);
        }
        public ReturnCode Delete(int id)
        {
            return dao.DeleteTopic(id);
        }
        public NSList<TopicReplyEntity> GetTopicReplyList(TopicReplyQuery query)
        {
            return dao.GetTopicReplyList(query);
        }
        public NSList<TopicTypeEntity> GetTopicTypeList()
        {
            return dao.GetTopicTypeList();
        }
        /// <summary>
        /// Saving a type goes to the dao's AddType.
        /// </summary>
        public ReturnCode SaveTopicType(TopicTypeEntity entity)
        {
            return dao.AddType(entity);
        }
        public ReturnCode AddTopicBlackList(int OwnerID)
        {
            return dao.AddBlackList(OwnerID);
        }
        /// <summary>
        /// Returns OwnerEntity rows rather than topic rows, as the dao supplies them.
        /// </summary>
        public NSList<OwnerEntity> GetTopicBlackList()
        {
            return dao.GetTopicBlackList();
        }
        public ReturnCode DeleteTopicReply(int id)
        {
            return dao.DeleteTopicReply(id);
        }
        public ReturnCode DeleteTopicType(int id)
        {
            return dao.DeleteTopicType(id);
        }
        public ReturnCode DeleteTopicBlackList(int id)
        {
            return dao.DeleteTopicBlackList(id);
        }
    }
}
