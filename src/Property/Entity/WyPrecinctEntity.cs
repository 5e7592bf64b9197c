/*
 * Carries one project from the external property system, as deserialized by
 * PrecinctService.GetProjectID from ServerPost.Post. Unlike the other entities here, it does not
 * derive from NSEntityBase. CheckHouse takes PrecinctID from the first result and sends it as
 * houseid to fetch houses.
 */
namespace ObteLix.O2O.Property.Entity
{
    /// <summary>
    /// 物业系统房产小区
    /// </summary>
    public class WyPrecinctEntity
    {
        private long _PrecinctID;
        private string _PrecinctName;
        /// <summary>
        /// 小区ID
        /// </summary>
        public long PrecinctID
        {
            get
            {
                return _PrecinctID;
            }

            set
            {
                _PrecinctID = value;
            }
        }
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName
        {
            get
            {
                return _PrecinctName;
            }

            set
            {
                _PrecinctName = value;
            }
        }
    }
}
