/*
 * Plain data holders for a community board: topic categories, topics, replies to topics and likes
 * on topics. Each class keeps private fields behind get/set properties that store and return
 * values unchanged, with no validation. A topic refers to its category only by the number in
 * TypeID, and replies and likes refer to their topic by TopicID. CommunityTopicResult can also
 * carry its replies and likes as nested lists. Times are plain strings rather than DateTime, so
 * their format is whatever the code filling them chose.
 */
using System.Collections.Generic;

namespace ObteLix.O2O.Common
{
    #region 社区主题类别
    /// <summary>
    /// 社区主题类别返回Result
    /// </summary>
    public class CommunityTopicTypeResult
    {
        /// <summary>
        /// 社区主题类别ID
        /// </summary>
        private long iD;

        /// <summary>
        /// Stays 0 until assigned, so an unfilled category cannot be told apart from one whose ID
        /// really is 0.
        /// </summary>
        public long ID
        {
            get { return iD; }
            set { iD = value; }
        }

        /// <summary>
        /// 小区ID
        /// </summary>
        private long precinctID;

        /// <summary>
        /// Nothing here checks this against the PrecinctID of the topics that use this category.
        /// </summary>
        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        /// <summary>
        /// 类目名称
        /// </summary>
        private string typeName;

        /// <summary>
        /// Null until assigned; no length or emptiness check is made.
        /// </summary>
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        /// <summary>
        /// 类目图标
        /// </summary>
        private string typePic;

        /// <summary>
        /// Kept exactly as given; nothing here builds or checks a path or address.
        /// </summary>
        public string TypePic
        {
            get { return typePic; }
            set { typePic = value; }
        }

        /// <summary>
        /// 类目描述
        /// </summary>
        private string typeDescription;

        /// <summary>
        /// Held apart from ContentDescription; the two strings are set and read independently.
        /// </summary>
        public string TypeDescription
        {
            get { return typeDescription; }
            set { typeDescription = value; }
        }

        /// <summary>
        /// 发帖描述
        /// </summary>
        private string contentDescription;

        public string ContentDescription
        {
            get { return contentDescription; }
            set { contentDescription = value; }
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        private string createTime;

        /// <summary>
        /// Because this is a string, sorting or comparing times compares text, which only orders
        /// correctly if every writer uses one fixed-width format.
        /// </summary>
        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }
    }
    #endregion

    #region 社区主题
    /// <summary>
    /// 社区主题返回
    /// </summary>
    public class CommunityTopicResult
    {
        /// <summary>
        /// 社区主题ID
        /// </summary>
        private long iD;

        /// <summary>
        /// Replies and likes point back to a topic by copying this value into their own TopicID.
        /// </summary>
        public long ID
        {
            get { return iD; }
            set { iD = value; }
        }

        /// <summary>
        /// 小区ID
        /// </summary>
        private long precinctID;

        public long PrecinctID
        {
            get { return precinctID; }
            set { precinctID = value; }
        }

        /// <summary>
        /// 社区主题类型ID
        /// </summary>
        private long typeID;

        /// <summary>
        /// Matches CommunityTopicTypeResult.ID by value only; no reference to the category object
        /// is held.
        /// </summary>
        public long TypeID
        {
            get { return typeID; }
            set { typeID = value; }
        }
        /// <summary>
        /// ＜summary＞
        /// 类目名称
        /// ＜/summary＞
        private string typeName;

        /// <summary>
        /// This and TypePic copy the category's values onto the topic, and nothing here keeps them
        /// in step if the category changes.
        /// </summary>
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }
        /// <summary>
        /// 类目图标
        /// </summary>
        private string typePic;

        public string TypePic
        {
            get { return typePic; }
            set { typePic = value; }
        }
        /// <summary>
        /// 标题
        /// </summary>
        private string title;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// ＜summary＞
        /// 内容
        /// ＜/summary＞
        private string content;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        /// <summary>
        /// 多个图片地址
        /// </summary>
        private string pic;

        /// <summary>
        /// One string holds every picture address; no separator is defined or split here, so
        /// readers must know the format used by whoever filled it.
        /// </summary>
        public string Pic
        {
            get { return pic; }
            set { pic = value; }
        }
        /// ＜summary＞
        /// 创建人
        /// ＜/summary＞
        private long ownerID;

        /// <summary>
        /// A long here, while CustomerBankCard.OwnerID is an int, so moving an owner ID between
        /// them needs a cast that can overflow.
        /// </summary>
        public long OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }
        /// ＜summary＞
        /// 创建人头像
        /// ＜/summary＞
        private string ownerHeadPic;

        public string OwnerHeadPic
        {
            get { return ownerHeadPic; }
            set { ownerHeadPic = value; }
        }
        /// ＜summary＞
        /// 创建人姓名
        /// ＜/summary＞
        private string ownerName;

        public string OwnerName
        {
            get { return ownerName; }
            set { ownerName = value; }
        }

        /// <summary>
        /// 是否推荐
        /// </summary>
        private int isCommend;

        /// <summary>
        /// An int rather than a bool, and no range is enforced, so any value can be stored.
        /// </summary>
        public int IsCommend
        {
            get { return isCommend; }
            set { isCommend = value; }
        }

        /// <summary>
        /// 回复数量
        /// </summary>
        private int replySum;

        /// <summary>
        /// Set on its own and not derived from CommunityTopicReplyList.Count, so the two can
        /// disagree, for example 5 here with an empty or null list.
        /// </summary>
        public int ReplySum
        {
            get { return replySum; }
            set { replySum = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private string createTime;

        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }
        /// <summary>
        /// 点亮赞数量
        /// </summary>
        private int commendSum;

        /// <summary>
        /// Like ReplySum, stored separately from CommunityTopicCommendList and never recomputed
        /// from it.
        /// </summary>
        public int CommendSum
        {
            get { return commendSum; }
            set { commendSum = value; }
        }
        /// <summary>
        /// 回复列表
        /// </summary>
        private List<CommunityTopicReplyResult> communityTopicReplyList;

        /// <summary>
        /// Null unless assigned, so callers must check for null before iterating or adding.
        /// </summary>
        public List<CommunityTopicReplyResult> CommunityTopicReplyList
        {
            get { return communityTopicReplyList; }
            set { communityTopicReplyList = value; }
        }

        /// <summary>
        /// 点亮赞列表
        /// </summary>
        private List<CommunityTopicCommendResult> communityTopicCommendList;

        /// <summary>
        /// Also null until assigned; an empty list and a null list are different states here.
        /// </summary>
        public List<CommunityTopicCommendResult> CommunityTopicCommendList
        {
            get { return communityTopicCommendList; }
            set { communityTopicCommendList = value; }
        }
    }
    #endregion

    #region 社区主题回复
    /// <summary>
    /// 社区主题回复
    /// </summary>
    public class CommunityTopicReplyResult
    {
        /// <summary>
        /// 主题回复ID
        /// </summary>
        private long iD;

        public long ID
        {
            get { return iD; }
            set { iD = value; }
        }

        /// <summary>
        /// 社区主题ID
        /// </summary>
        private long topicID;

        /// <summary>
        /// Holds the ID of the CommunityTopicResult this reply belongs to; nothing here checks that
        /// the topic exists.
        /// </summary>
        public long TopicID
        {
            get { return topicID; }
            set { topicID = value; }
        }

        /// <summary>
        /// 回复ID,默认为0
        /// 
        /// </summary>
        private long replyID;

        /// <summary>
        /// Nothing here checks a nonzero value against any existing reply ID.
        /// </summary>
        public long ReplyID
        {
            get { return replyID; }
            set { replyID = value; }
        }

        /// <summary>
        /// 回复内容
        /// </summary>
        private string content;

        public string Content
        {
            get { return content; }
            set { content = value; }
        }

        /// <summary>
        /// 回复人
        /// </summary>
        private long ownerID;

        public long OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        /// <summary>
        /// 回复时间
        /// </summary>
        private string createTime;

        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }

        /// <summary>
        /// 回复人头像
        /// </summary>
        private string ownerHeadPic;

        public string OwnerHeadPic
        {
            get { return ownerHeadPic; }
            set { ownerHeadPic = value; }
        }

        /// <summary>
        /// 回复人姓名
        /// </summary>
        private string ownerName;

        /// <summary>
        /// Shares its doc text with ReplyOwnerName below, but the two are separate fields that are
        /// set and read independently.
        /// </summary>
        public string OwnerName
        {
            get { return ownerName; }
            set { ownerName = value; }
        }           

        /// ＜summary＞
        /// 回复人姓名
        /// ＜/summary＞
        private string replyOwnerName;

        /// <summary>
        /// Independent of OwnerName; assigning one never changes the other.
        /// </summary>
        public string ReplyOwnerName
        {
            get { return replyOwnerName; }
            set { replyOwnerName = value; }
        }


    }
    #endregion

    #region 社区主题点赞
    /// <summary>
    /// 社区主题点赞返回Result
    /// </summary>
    public class CommunityTopicCommendResult
    {
        /// <summary>
        /// 主题点赞ID
        /// </summary>
        private long iD;

        public long ID
        {
            get { return iD; }
            set { iD = value; }
        }

        /// ＜summary＞
        /// 社区主题ID
        /// ＜/summary＞
        private long topicID;

        /// <summary>
        /// Points at CommunityTopicResult.ID by value, the same way a reply's TopicID does.
        /// </summary>
        public long TopicID
        {
            get { return topicID; }
            set { topicID = value; }
        }

        /// <summary>
        /// 点赞人
        /// </summary>
        private long ownerID;

        /// <summary>
        /// A long, like the topic and reply owner IDs, and unlike CustomerBankCard.OwnerID, which
        /// is an int.
        /// </summary>
        public long OwnerID
        {
            get { return ownerID; }
            set { ownerID = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private string createTime;

        public string CreateTime
        {
            get { return createTime; }
            set { createTime = value; }
        }

        /// <summary>
        /// 点赞人头像
        /// </summary>
        private string ownerHeadPic;

        public string OwnerHeadPic
        {
            get { return ownerHeadPic; }
            set { ownerHeadPic = value; }
        }

        /// <summary>
        /// 点赞人姓名
        /// </summary>
        private string ownerName;

        public string OwnerName
        {
            get { return ownerName; }
            set { ownerName = value; }
        }
    }
    #endregion
}
