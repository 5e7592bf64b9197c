/*
 * Holds one row of an owner's balance history: what kind of change happened, what it targeted, a
 * note, and the amount before, by and after the change. Every member is a plain get/set pair over
 * a private field with no validation, so whatever fills it decides the values.
 * OwnerService.GetBalanceRecordList returns lists of these rows.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Customer.Entity
{
    public class OwnerBalanceRecordEntity : NSEntityBase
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
        /// Amounts here are decimal, unlike the int amounts in OwnerPointRecordEntity, so a
        /// fractional balance change such as 12.50 is kept without rounding.
        /// </summary>
        private decimal _ProcessNum;
        /// <summary>
        /// 变动数量
        /// </summary>
        public decimal ProcessNum
        {
            get { return _ProcessNum; }
            set { _ProcessNum = value; }
        }
        /// <summary>
        /// The before, change and after values are set independently. Nothing in this class keeps
        /// after equal to before plus change, so recomputing one from the other two only matches if
        /// the source that filled them guarantees it.
        /// </summary>
        private decimal _ProcessOriginNum;
        /// <summary>
        /// 变动前数值
        /// </summary>
        public decimal ProcessOriginNum
        {
            get { return _ProcessOriginNum; }
            set { _ProcessOriginNum = value; }
        }
        private decimal _ProcessAfterNum;
        /// <summary>
        /// 变动后数值
        /// </summary>
        public decimal ProcessAfterNum
        {
            get { return _ProcessAfterNum; }
            set { _ProcessAfterNum = value; }
        }
        /// <summary>
        /// CreateTime is a string rather than a DateTime, so it is not parsed here and its format
        /// is whatever the source supplies.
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
