/*
 * Holds one comment row from O2O_System_Comment as returned by CommentDao, plus the author's name
 * and phone, which only the list query supplies through its owner join.
 */
using COSystemLib.Base;
using System;
using ObteLix.O2O.System.Common.Enum;

namespace ObteLix.O2O.System.Entity
{
    public class CommentEntity : NSEntityBase
    {
        private long id;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// CommentDao filters this column by CommentQuery.CommentType and treats CommentType.None
        /// as no filter.
        /// </summary>
        private CommentType typeID;
        /// <summary>
        /// 评论类型
        /// </summary>
        public CommentType TypeID
        {
            get { return this.typeID; }
            set { this.typeID = value; }
        }

        /// <summary>
        /// Matched against CommentQuery.TargetID; a query value of 0 disables that filter.
        /// </summary>
        private int targetID;
        /// <summary>
        /// 评价对象标识
        /// </summary>
        public int TargetID
        {
            get { return this.targetID; }
            set { this.targetID = value; }
        }

        /// <summary>
        /// CommentDao filters on an exact score only when the query score is positive.
        /// </summary>
        private int score;
        /// <summary>
        /// 评分
        /// </summary>
        public int Score
        {
            get { return this.score; }
            set { this.score = value; }
        }

        private string content;
        /// <summary>
        /// 评注内容
        /// </summary>
        public string Content
        {
            get { return this.content; }
            set { this.content = value; }
        }

        /// <summary>
        /// Joined to O2O_Customer_Owner.ID in the list query; that inner join leaves out comments
        /// whose creator has no owner row.
        /// </summary>
        private long createUserID;
        /// <summary>
        /// 创建人
        /// </summary>
        public long CreateUserID
        {
            get { return this.createUserID; }
            set { this.createUserID = value; }
        }

        /// <summary>
        /// The list query's BeginTime and EndTime bounds are compared against this value
        /// inclusively.
        /// </summary>
        private DateTime createTime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get { return this.createTime; }
            set { this.createTime = value; }
        }

        private long updateUserID;
        /// <summary>
        /// 更新人
        /// </summary>
        public long UpdateUserID
        {
            get { return this.updateUserID; }
            set { this.updateUserID = value; }
        }

        private DateTime updateTime;
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get { return this.updateTime; }
            set { this.updateTime = value; }
        }

        /// <summary>
        /// Filled from the owner's NickName column, aliased as OwnerName; GetEntity selects only
        /// comment columns, so it provides no such column.
        /// </summary>
        private string ownerName;
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string OwnerName
        {
            get { return this.ownerName; }
            set { this.ownerName = value; }
        }

        private string ownerPhone;
        /// <summary>
        /// 创建人电话
        /// </summary>
        public string OwnerPhone
        {
            get { return this.ownerPhone; }
            set { this.ownerPhone = value; }
        }
    }
}
