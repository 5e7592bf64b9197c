using System;
using System.Collections.Generic;

namespace ObteLix.O2O.Common
{
    #region 小区
    /// <summary>
    /// 小区
    /// </summary>
    public class PrecinctResult
    {
        /// <summary>
        /// 小区城市
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 小区ID
        /// </summary>
        public int PrecinctID { get; set; }

        /// <summary>
        /// 小区名
        /// </summary>
        public string PrecinctName { get; set; }

        /// <summary>
        /// 距离
        /// </summary>
        public decimal Distance { get; set; }

        /// <summary>
        /// 物业系统ID
        /// </summary>
        public long HouseID { get; set; }
    }
    #endregion

    #region 地址
    /// <summary>
    /// 地址(业主)基类
    /// </summary>
    public class OwnerAddressBaseResult
    {
        /// <summary>
        /// 地址编号
        /// </summary>
        public int AddressID { get; set; }
    }
    /// <summary>
    /// 地址(业主)
    /// </summary>
    public class OwnerAddressResult : OwnerAddressBaseResult
    {
        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// 1-新建，2-已确认，9-无效
        /// </summary>
        public byte Status { get; set; }
        /// <summary>
        /// 状态名称
        /// </summary>
        public string StatusName { get; set; }
        /// <summary>
        /// 小区号
        /// </summary>
        public int PrecinctID { get; set; }
        /// <summary>
        /// 小区名称
        /// </summary>
        public string PrecinctName { get; set; }
        /// <summary>
        /// 房屋Id，关联商户系统物业房屋表
        /// </summary>
        public int HouseID { get; set; }
        /// <summary>
        /// 房屋名称
        /// </summary>
        public string HouseName { get; set; }
        /// <summary>
        /// 小区简称
        /// </summary>
        public string PrecinctShortName { get; set; }
        /// <summary>
        /// 业主姓名
        /// </summary>
        public string OwnerName { get; set; }
    }
    #endregion

    #region 商户系统物业房屋详情
    /// <summary>
    /// 商户系统物业房屋详情
    /// </summary>
    public class PropertyHouseInfoResult
    {
        /// <summary>
        /// 房屋Id
        /// </summary>
        public long HouseID { get; set; }

        /// <summary>
        /// 小区名称
        /// </summary>
        public string ResName { get; set; }

        /// <summary>
        /// 房屋编码
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 房屋种类 ，0：无 1：自然单元2：街巷3：行楼4：楼房5：平房6：自定义
        /// </summary>
        public int Reskind { get; set; }

        /// <summary>
        /// 居住情况
        /// </summary>
        public string RoomStatus { get; set; }

        /// <summary>
        /// 居住情况显示值
        /// </summary>
        public string RoomStatusName { get; set; }

        /// <summary>
        /// 房屋层级
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// 房屋最深节点
        /// </summary>
        public int DeepestNode { get; set; }

        /// <summary>
        /// 房屋第二最深节点
        /// </summary>
        public int SecDeepestNode { get; set; }
    }
    #endregion

    #region 地区
    /// <summary>
    /// 地区
    /// </summary>
    public class DistrictResult
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 区域编码
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 地区名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 父级地区编码
        /// </summary>
        public string ParentAreaCode { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int OrderID { get; set; }
    }
    #endregion

    #region 送货地址
    /// <summary>
    /// 送货地址基类
    /// </summary>
    public class DeliveryAddressBaseResult
    {
        /// <summary>
        /// 送货地址ID
        /// </summary>
        public int DeliveryAddressID { get; set; }
    }

    /// <summary>
    /// 送货地址
    /// </summary>
    public class OwnerDeliveryAddressResult : DeliveryAddressBaseResult
    {
        /// <summary>
        /// 用户编号
        /// </summary>
        public int OwnerID { get; set; }

        /// <summary>
        /// 联系人姓名
        /// </summary>
        public string ContactName { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactPhone { get; set; }

        /// <summary>
        /// 省ID
        /// </summary>
        public int ProvinceID { get; set; }

        /// <summary>
        /// 市ID
        /// </summary>
        public int CityID { get; set; }

        /// <summary>
        /// 区ID
        /// </summary>
        public int AreaID { get; set; }

        /// <summary>
        /// 省名称
        /// </summary>
        public string ProvinceName { get; set; }

        /// <summary>
        /// 市名称
        /// </summary>
        public string CityName { get; set; }

        /// <summary>
        /// 区名称
        /// </summary>
        public string AreaName { get; set; }

        /// <summary>
        /// 街道ID
        /// </summary>
        public int StreetID { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 是否默认:0不是，1-是
        /// </summary>
        public byte IsDefault { get; set; }

        /// <summary>
        /// 邮编
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
    }
    #endregion

    #region 服务请求
    /// <summary>
    /// 服务请求基类
    /// </summary>
    public class ServiceBaseResult
    {
        /// <summary>
        /// 图片Id
        /// </summary>
        public long PhotoAnnexID { get; set; }

        /// <summary>
        /// 服务单ID
        /// </summary>
        public long ServiceID { get; set; }

        /// <summary>
        /// 物业图片Id
        /// </summary>
        public long WyPhotoAnnexID { get; set; }
    }

    /// <summary>
    /// 服务跟进卡片
    /// </summary>
    public class Flows
    {
        /// <summary>
        /// 状态显示值
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 操作个数
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string ChangeUserName { get; set; }

        /// <summary>
        /// 操作人电话
        /// </summary>
        public string ChangeUserPhone { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
    /// <summary>
    /// 服务请求列表
    /// </summary>
    public class ServiceResult : ServiceBaseResult
    {
        /// <summary>
        /// 一级类型
        /// </summary>
        public string StyleCatalog { get; set; }

        /// <summary>
        /// 一级类型
        /// </summary>
        public string StyleCatalogName { get; set; }

        /// <summary>
        /// 二级类型
        /// </summary>
        public byte CatalogType { get; set; }

        /// <summary>
        /// 二级类型
        /// </summary>
        public string CatalogTypeName { get; set; }

        /// <summary>
        /// 服务备注
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 地址名
        /// </summary>
        public string HouseName { get; set; }

        /// <summary>
        /// 服务状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 服务状态显示值
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string ContactName { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContactPhone { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 图片连接串
        /// </summary>
        public string PicUrls { get; set; }

        /// <summary>
        /// 物业服务单号
        /// </summary>
        public string WyServiceNo { get; set; }
    }
    /// <summary>
    /// 服务单详情
    /// </summary>
    public class ServicesDetailResult : ServiceResult
    {
        /// <summary>
        /// 卡片内容
        /// </summary>
        public List<Flows> Flows { get; set; }
    }
    /// <summary>
    /// 服务状态
    /// </summary>
    public class ServicesStatus
    {
        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 状态显示值
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// 总数
        /// </summary>
        public int Count { get; set; }
    }
    #endregion

    #region 通知
    /// <summary>
    /// Notice shown to an owner, carrying its own content and a link to a target. TargetID only has
    /// meaning together with TargetType, since both kinds of target are numbered by the same field.
    /// RuleCategory and RuleValue are paired the same way: read RuleValue by its category. NoticeID
    /// is a long here but an int in NoticeInfoResult, and RuleCategory is a byte here but a string
    /// there. Values passed between the two types must fit the narrower type or be converted.
    /// CreateTime is a string, so its format is whatever the producer writes, and it cannot be
    /// compared as a date without parsing.
    /// </summary>
    public class NoticeResult
    {
        /// <summary>
        /// 图片URL
        /// </summary>
        public string PicUrl { get; set; }

        /// <summary>
        /// 1=智小小管家，2=新闻
        /// </summary>
        public byte TargetType { get; set; }

        /// <summary>
        /// 目标ID
        /// </summary>
        public long TargetID { get; set; }

        /// <summary>
        /// 目标标题
        /// </summary>
        public string TargetTitle { get; set; }

        /// <summary>
        /// 规则值类型
        /// </summary>
        public byte RuleCategory { get; set; }

        /// <summary>
        /// 规则值
        /// </summary>
        public string RuleValue { get; set; }

        /// <summary>
        /// 通知内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 通知Id
        /// </summary>
        public long NoticeID { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
    }
    #endregion

    #region 分页链接
    /// <summary>
    /// PC端门店栏目详情
    /// </summary>
    public class PrecinctDesktop
    {
        /// <summary>
        /// 入口规则类型
        /// </summary>
        public byte RuleCategory { get; set; }

        /// <summary>
        /// 区分PC端门店栏目唯一标识
        /// </summary>
        public string TKey { get; set; }

        /// <summary>
        /// 按入口规则类型返回值：123返回字符串;126返回JSON
        /// </summary>
        public string RuleValue { get; set; }

        /// <summary>
        /// 图标URL
        /// </summary>
        public string IconUrl { get; set; }

        /// <summary>
        /// 排序编号
        /// </summary>
        public long OrderID { get; set; }
    }

    /// <summary>
    /// 框架结构中的分页链接
    /// </summary>
    public class PageLink
    {
        /// <summary>
        /// Link kind as a single byte. No values are defined in this file, so anything reading it
        /// must agree with the producer on the codes. Json.NET writes it as a number.
        /// </summary>
        public byte Type { get; set; }

        /// <summary>
        /// Display text for the link. Its JSON key comes from the property name, so renaming the
        /// property changes the output.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Target address of the link, passed through as a string with no checking here. It may be
        /// null when the producer sets nothing.
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Image for the link, named like PicUrl in NoticeResult and NoticeInfoResult so the same
        /// JSON key appears across these shapes.
        /// </summary>
        public string PicUrl { get; set; }
    }
    #endregion

    #region 获取新闻详情
    /// <summary>
    /// 数量
    /// </summary>
    public class CountResult
    {
        /// <summary>
        /// Wraps a single total in an object, so the serialized form is an object with a Count
        /// member rather than a bare number. Json.NET takes the member name from the property, so
        /// renaming it changes what callers read. The value is an int and cannot hold a total above
        /// Int32.MaxValue.
        /// </summary>
        public int Count { get; set; }
    }

    /// <summary>
    /// 新闻基类
    /// </summary>
    public class NoticeInfoResult
    {
        /// <summary>
        /// 新闻编号
        /// </summary>
        public int NoticeID { get; set; }

        /// <summary>
        /// 新闻种类
        /// </summary>
        public byte Category { get; set; }

        /// <summary>
        /// 新闻种类名
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 新闻标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }

        /// <summary>
        /// 图片URL
        /// </summary>
        public string PicUrl { get; set; }

        /// <summary>
        /// 详细编号
        /// </summary>
        public int DetailID { get; set; }

        /// <summary>
        /// 详细内容
        /// </summary>
        public string DetailText { get; set; }

        /// <summary>
        /// 规则值类型
        /// </summary>
        public string RuleCategory { get; set; }

        /// <summary>
        /// 规则值
        /// </summary>
        public string RuleValue { get; set; }
    }
    #endregion
}
