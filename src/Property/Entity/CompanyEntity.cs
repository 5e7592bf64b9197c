/*
 * Data holder for one property company, made only of public get/set properties. It can be built
 * with new() and filled column by column by NSList, which matches column names to properties
 * ignoring case.
 */
using COSystemLib.Base;
using System;

namespace ObteLix.O2O.Property.Entity
{
    /// <summary>
    /// 物业公司 (O2O_Property_Company)
    /// </summary>
    public class CompanyEntity : NSEntityBase
    {
        public int ID { get; set; }

        /// <summary>
        /// 公司编号
        /// </summary>
        public string CompanyNo { get; set; }

        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName { get; set; }

        public string ProvinceID { get; set; }

        public string CityID { get; set; }

        public string AreaID { get; set; }

        public string StreetID { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string Contract { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContractPhone { get; set; }

        public string LngLat { get; set; }

        public int OrderID { get; set; }

        /// <summary>
        /// Kept as int, not bool or an enum, so a stored number passes through as it is.
        /// </summary>
        public int IsSubmitCheck { get; set; }

        public int IsCanceled { get; set; }

        /// <summary>
        /// 物业系统服务地址 (ServerPost 的 url)
        /// </summary>
        public string ServerAddress { get; set; }

        public long CreateUserID { get; set; }

        /// <summary>
        /// Not nullable: a NULL column comes back as DateTime.MinValue through NSList.
        /// </summary>
        public DateTime CreateTime { get; set; }

        public long UpdateUserID { get; set; }

        public DateTime UpdateTime { get; set; }
    }
}
