/*
 * Describes one order as a flat set of auto-properties with no behavior: identifiers, status,
 * shop, amounts, payment, contact and delivery details, plus a list of line items. Codes such as
 * OrderStatus, PayType and DistributionType sit beside separate name strings, and nothing here
 * keeps each pair consistent, so whoever fills the object must set both. Every date and time is a
 * string, so its format is fixed by the code that fills it rather than here.
 */
using System.Collections.Generic;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 订单详细
    /// </summary>
    public class ResultCode8062
    {
        public long OrderID { get; set; }
        public string OrderNo { get; set; }
        public byte OrderStatus { get; set; }
        public string OrderStatusName { get; set; }
        public int ShopID { get; set; }
        public string ShopName { get; set; }
        public int ShopType { get; set; }
        /// <summary>
        /// ChargeSum and ActualChargeSum are separate decimals, and nothing here derives one from
        /// the other.
        /// </summary>
        public decimal ChargeSum { get; set; }
        public decimal ActualChargeSum { get; set; }
        public byte PayType { get; set; }
        public string PayTypeName { get; set; }
        public string CreateTime { get; set; }
        public string DealTime { get; set; }
        public string Remark { get; set; }
        public string OrderContactName { get; set; }
        public string OrderContactPhone { get; set; }
        public string OrderDeliveryAddress { get; set; }
        public byte DistributionType { get; set; }
        public string DistributionTypeName { get; set; }
        public decimal DistributionWayFee { get; set; }
        public int DistributionWayID { get; set; }
        public string DistributionWayTypeName { get; set; }
        public string DistributionStartDate { get; set; }
        public string DistributionEndDate { get; set; }
        public string DistributionStartTime { get; set; }
        public string DistributionEndTime { get; set; }
        public string OrderDeliveryArea { get; set; }
        public string OwnerDeliveryAddress { get; set; }
        public int OwnerDeliveryAddressID { get; set; }
        public string DistributionTime { get; set; }
        public byte DistributionTimeID { get; set; }
        public string PayCode { get; set; }
        public string ConfirmTime { get; set; }
        /// <summary>
        /// Starts as null, not an empty list, until assigned, so readers must check for null before
        /// iterating.
        /// </summary>
        public List<OrderDetail> OrderDetail { get; set; }
        public int PayMold { get; set; }
        public string PayMoldName { get; set; }
        public string Type { get; set; }
        public string ProcessPicID { get; set; }
        public string ProcessContent { get; set; }
        public decimal UseBalance { get; set; }
        public decimal UsePoint { get; set; }
    }
}
