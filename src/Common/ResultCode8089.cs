using System;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 社区商品详细接口返回值
    /// </summary>
    public class ResultCode8089
    {
        private long id;
        /// <summary>
        /// 商品id
        /// </summary>
        public long ID
        {
            // Plain result holder; no relation between its fields is enforced.
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// 商品标题
        /// </summary>
        private string title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 商品图片
        /// </summary>
        private string pic;
        /// <summary>
        /// 商品图片
        /// </summary>
        public string Pic
        {
            get { return pic; }
            set { pic = value; }
        }

        /// <summary>
        /// 商品单价，不参团是商品的正常单价
        /// </summary>
        private decimal price;
        /// <summary>
        /// 商品单价，不参团是商品的正常单价
        /// </summary>
        public decimal Price
        {
            // Decimal keeps money amounts exact; nothing here requires Price to be at most
            // OriginalPrice.
            get { return price; }
            set { price = value; }
        }

        /// <summary>
        /// 原价
        /// </summary>
        private decimal originalPrice;
        /// <summary>
        /// 原价
        /// </summary>
        public decimal OriginalPrice
        {
            get { return originalPrice; }
            set { originalPrice = value; }
        }

        /// <summary>
        /// 已参团数量
        /// </summary>
        private int currentJoinSum;
        /// <summary>
        /// 已参团数量
        /// </summary>
        public int CurrentJoinSum
        {
            // Nothing here keeps CurrentJoinSum at or below MaxJoinSum.
            get { return currentJoinSum; }
            set { currentJoinSum = value; }
        }

        /// <summary>
        /// 最大参团数量
        /// </summary>
        private int maxJoinSum;
        /// <summary>
        /// 最大参团数量
        /// </summary>
        public int MaxJoinSum
        {
            get { return maxJoinSum; }
            set { maxJoinSum = value; }
        }

        /// <summary>
        /// 参团规则
        /// </summary>
        private string joinExplain;

        /// <summary>
        /// 参团规则
        /// </summary>
        public string JoinExplain
        {
            get { return joinExplain; }
            set { joinExplain = value; }
        }
        /// <summary>
        /// 是否是参团店铺
        /// </summary>
        private int isJoin;
        /// <summary>
        /// 是否是参团店铺,1-是，0-否
        /// </summary>
        public int IsJoin
        {
            // 1 means a join shop and 0 means not; other ints are not rejected.
            get { return isJoin; }
            set { isJoin = value; }
        }

        /// <summary>
        /// 参团开始时间
        /// </summary>
        private DateTime joinBeginTime;

        /// <summary>
        /// 参团开始时间
        /// </summary>
        public DateTime JoinBeginTime
        {
            // DateTime is not nullable, so an unset time reads as DateTime.MinValue;
            // begin-before-end is not checked.
            get { return joinBeginTime; }
            set { joinBeginTime = value; }
        }

        /// <summary>
        /// 参团结束时间
        /// </summary>
        private DateTime joinEndTime;

        /// <summary>
        /// 参团结束时间
        /// </summary>
        public DateTime JoinEndTime
        {
            get { return joinEndTime; }
            set { joinEndTime = value; }
        }

        private string createDate;
        /// <summary>
        /// 数据周期
        /// </summary>
        public string CreateDate
        {
            // String, unlike the two DateTime fields above, so its format is left to the filler.
            get { return createDate; }
            set { createDate = value; }
        }
    }
}
