using System;

namespace ObteLix.O2O.Mall.Entity
{
    /// <summary>
    /// 公告类型实体
    /// </summary>
    public class NoticeCategoryEntity : COSystemLib.Base.NSEntityBase
    {
        /// <summary>
        /// ID
        /// </summary>
        private Int64 _iD;
        /// <summary>
        /// 项目ID
        /// </summary>
        private Int64 _precinctID;
        /// <summary>
        /// 类型Key
        /// </summary>
        private String _categoryKey;
        /// <summary>
        /// 类型名称
        /// </summary>
        private String _categoryName;

        /// <summary>
        /// ID
        /// </summary>
        public Int64 ID
        {
            // Notice category scoped to one precinct, with a key and a display name.
            get { return _iD; }
            set { _iD = value; }
        }
        /// <summary>
        /// 项目ID
        /// </summary>
        public Int64 PrecinctID
        {
            get { return _precinctID; }
            set { _precinctID = value; }
        }
        /// <summary>
        /// 类型Key
        /// </summary>
        public String CategoryKey
        {
            // CategoryKey is stored separately from the display name CategoryName.
            get { return _categoryKey; }
            set { _categoryKey = value; }
        }
        /// <summary>
        /// 类型名称
        /// </summary>
        public String CategoryName
        {
            get { return _categoryName; }
            set { _categoryName = value; }
        }
    }
}
