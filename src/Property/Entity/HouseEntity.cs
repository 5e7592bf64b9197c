/*
 * Node of a house tree, holding its children in lsChild, which stays null until set. It does not
 * derive from NSEntityBase, so NSList cannot build it.
 */
using System.Collections.Generic;

namespace ObteLix.O2O.Property.Entity
{
    /// <summary>
    /// 物业系统房产节点 (物业系统接口 "18" 返回的房产树)
    /// </summary>
    public class HouseEntity
    {
        public long HouseID { get; set; }

        /// <summary>
        /// 房产类型，大于 7 的节点不同步
        /// </summary>
        public int Reskind { get; set; }

        public string AncestorID { get; set; }

        public string ResName { get; set; }

        public string AncestorName { get; set; }

        public string RoomStatus { get; set; }

        public string RoomStatusName { get; set; }

        public int Level { get; set; }

        public string OrderStr { get; set; }

        public string HouseShortName { get; set; }

        /// <summary>
        /// 子节点
        /// </summary>
        public List<HouseEntity> lsChild { get; set; }
    }
}
