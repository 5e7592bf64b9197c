/*
 * Paging query for activities with an optional isJoin code; its nullable type lets a caller leave
 * the code unset.
 */
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;

namespace ObteLix.O2O.Mall.Common.Query
{
    public class ActivityQuery : QueryBase
    {
        private int? _isJoin;

        public ActivityQuery(AccountRole role)
            : base(role)
        {
        }

        /// <summary>
        /// 是否报名  0开团 1预告  2未报名 3已报名
        /// </summary>
        public int? isJoin
        {
            get { return _isJoin; }
            set { _isJoin = value; }
        }
    }
}
