/*
 * Describes one administrative area as a plain property bag over NSEntityBase.
 * PrecinctService.QueryAreaList returns a list of these for a given parent value, so the areas
 * form a tree that is read one level at a time.
 */
using COSystemLib.Base;

namespace ObteLix.O2O.Property.Entity
{
    /// <summary>
    /// 系统行政区划
    /// </summary>
    public class SystemAreaEntity : NSEntityBase
    {
        /// <summary>
        /// The long ID is separate from AreaCode, and the tree links use AreaCode.
        /// </summary>
        private long _ID;
        private string _AreaName;
        private string _AreaCode;
        /// <summary>
        /// Areas link by code, not by ID: a child's ParentAreaCode string holds its parent's
        /// AreaCode.
        /// </summary>
        private string _ParentAreaCode;
        private int _OrderID;
        /// <summary>
        /// ID
        /// </summary>
        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
        /// <summary>
        /// 行政区划名称
        /// </summary>
        public string AreaName
        {
            get { return _AreaName; }
            set { _AreaName = value; }
        }
        /// <summary>
        /// 区划代码
        /// </summary>
        public string AreaCode
        {
            get { return _AreaCode; }
            set { _AreaCode = value; }
        }
        /// <summary>
        /// 父级节点代码
        /// </summary>
        public string ParentAreaCode
        {
            get { return _ParentAreaCode; }
            set { _ParentAreaCode = value; }
        }
        /// <summary>
        /// 排序ID
        /// </summary>
        public int OrderID
        {
            get { return _OrderID; }
            set { _OrderID = value; }
        }
        
    }
}
