/*
 * Holds one row of an owner's points history with the same shape as the balance record, except
 * that the amounts are int instead of decimal. It is a plain container with no validation or
 * derived members, and OwnerService.GetPointRecordList returns lists of it.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Customer.Entity
{
    public class OwnerPointRecordEntity : NSEntityBase
    {
        private long _ID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        private int _ProcessType;
        /// <summary>
        /// 操作类型
        /// </summary>
        public int ProcessType
        {
            get { return _ProcessType; }
            set { _ProcessType = value; }
        }
        private string _ProcessTypeName;
        /// <summary>
        /// 操作类型名称
        /// </summary>
        public string ProcessTypeName
        {
            get { return _ProcessTypeName; }
            set { _ProcessTypeName = value; }
        }
        private int _ProcessTargetId;
        /// <summary>
        /// 操作类型标记(对应商品它就是商品ID、或者服务)
        /// </summary>
        public int ProcessTargetId
        {
            get { return _ProcessTargetId; }
            set { _ProcessTargetId = value; }
        }
        private string _ProcessMemo;
        /// <summary>
        /// 说明
        /// </summary>
        public string ProcessMemo
        {
            get { return _ProcessMemo; }
            set { _ProcessMemo = value; }
        }
        /// <summary>
        /// Point changes are whole numbers. Assigning a decimal here needs an explicit cast, and
        /// that cast truncates toward zero, so 12.9 becomes 12.
        /// </summary>
        private int _ProcessNum;
        /// <summary>
        /// 变动数量
        /// </summary>
        public int ProcessNum
        {
            get { return _ProcessNum; }
            set { _ProcessNum = value; }
        }
        /// <summary>
        /// The before, change and after values are independent fields, and the class does not check
        /// that after equals before plus change.
        /// </summary>
        private int _ProcessOriginNum;
        /// <summary>
        /// 变动前数值
        /// </summary>
        public int ProcessOriginNum
        {
            get { return _ProcessOriginNum; }
            set { _ProcessOriginNum = value; }
        }
        private int _ProcessAfterNum;
        /// <summary>
        /// 变动后数值
        /// </summary>
        public int ProcessAfterNum
        {
            get { return _ProcessAfterNum; }
            set { _ProcessAfterNum = value; }
        }
        /// <summary>
        /// CreateTime is a string, as in the balance record, not a DateTime as in OwnerEntity.
        /// </summary>
        private string _CreateTime;
        /// <summary>
        /// 时间
        /// </summary>
        public string CreateTime
        {
            get { return _CreateTime; }
            set { _CreateTime = value; }
        }
    }
}
