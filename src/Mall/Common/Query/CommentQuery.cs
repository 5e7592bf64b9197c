/*
 * Holds the comment list filters read by CommentDao.GetList, alongside the date range and pager
 * inherited from QueryBase; the role is only passed on to the base constructor.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.System.Common.Enum;

namespace ObteLix.O2O.Mall.Common.Query
{ 
    public class CommentQuery : QueryBase
    {
        public CommentQuery(AccountRole role)
            : base(role)
        {
        }

        /// <summary>
        /// A value of 0 means no target filter.
        /// </summary>
        private int targetID;

        /// <summary>
        /// 评论对象ID
        /// </summary>
        public int TargetID
        {
            get { return this.targetID; }
            set { this.targetID = value; }
        }

        /// <summary>
        /// CommentType.None leaves the comment type unfiltered.
        /// </summary>
        private CommentType commentType;
        /// <summary>
        /// 评论类型
        /// </summary>
        public CommentType CommentType
        {
            get { return this.commentType; }
            set { this.commentType = value; }
        }

        /// <summary>
        /// Only a positive score filters the list, and then by exact match.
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

        /// <summary>
        /// Matched as a substring of the owner's name or mobile phone; null or empty skips this
        /// filter.
        /// </summary>
        private string ownerInfo;
        /// <summary>
        /// 评论者信息
        /// </summary>
        public string OwnerInfo
        {
            get { return this.ownerInfo; }
            set { this.ownerInfo = value; }
        }
    }
}
