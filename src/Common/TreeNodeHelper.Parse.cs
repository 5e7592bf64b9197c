/*
 * Turns a flat node list into a forest in two passes. The first pass indexes every node by ID and
 * gives it a fresh Children list. The second hangs each node under its parent, or keeps it as a
 * root when no parent is found, keeping list order.
 */
using System.Collections.Generic;

namespace ObteLix.O2O.Common
{
    public partial class TreeNodeHelper<T> where T : TreeNode
    {
        /// <summary>
        /// 整理为树形：按 ParentID → ID 挂接子结点，返回根结点列表（父结点不在列表中的结点为根）
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<T> ParseTree(List<T> list)
        {
            var byId = new Dictionary<long, T>();
            foreach (T item in list)
            {
                item.Children = new List<T>();
                byId[item.ID] = item;
            }
            var roots = new List<T>();
            foreach (T item in list)
            {
                T parent;
                // A node naming itself as parent, for example ID 5 with ParentID 5, is a root.
                if (item.ParentID != item.ID && byId.TryGetValue(item.ParentID, out parent))
                {
                    parent.Children.Add(item);
                }
                else
                {
                    roots.Add(item);
                }
            }
            return roots;
        }
    }
}
