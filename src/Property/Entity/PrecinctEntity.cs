/*
 * Data holder for one precinct, tied to its company through CompanyID. NSList fills it by column
 * name, ignoring case, so a column with no matching writable property is skipped.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.O2O.Property.Entity
{
    /// <summary>
    /// 小区 (O2O_Property_Precinct)
    /// </summary>
    public class PrecinctEntity : NSEntityBase
    {
        public int ID { get; set; }

        /// <summary>
        /// 物业公司ID
        /// </summary>
        public int CompanyID { get; set; }

        /// <summary>
        /// 物业公司名称 (查询时联出)
        /// </summary>
        public string CompanyName { get; set; }

        public string PrecinctName { get; set; }

        public string ProvinceID { get; set; }

        public string CityID { get; set; }

        public string AreaID { get; set; }

        public string StreetID { get; set; }

        public string Address { get; set; }

        public string Contact { get; set; }

        public string ContactPhone { get; set; }

        public string LngLat { get; set; }

        /// <summary>
        /// Status and IsCanceled are plain ints, so any stored number passes through unchanged.
        /// </summary>
        public int Status { get; set; }

        public int OrderID { get; set; }

        public int IsCanceled { get; set; }

        /// <summary>
        /// 服务电话
        /// </summary>
        public string ServiceCall { get; set; }

        public long CreateUserID { get; set; }

        /// <summary>
        /// Not nullable: a NULL column reads as DateTime.MinValue.
        /// </summary>
        public DateTime CreateTime { get; set; }

        public long UpdateUserID { get; set; }

        public DateTime UpdateTime { get; set; }
    }
}
