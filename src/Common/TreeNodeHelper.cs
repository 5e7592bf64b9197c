/*
 * Flattens a tree of nodes back into a list in depth-first pre-order, where each node is added
 * before its children and siblings keep their list order. Sort first passes the input through
 * ParseTree and then returns the flattened result. The recursive ExpandTree overload appends into
 * a list the caller supplies.
 */
using System.Collections;
using System.Collections.Generic;

namespace ObteLix.O2O.Common
{
    /// <summary>
    /// 树形排序 辅助类
    /// </summary>
    public partial class TreeNodeHelper<T> where T : TreeNode
    {
        /// <summary>
        /// 整理数据，主子列表
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static List<T> Sort(List<T> list)
        {
            List<T> treeList = ParseTree(list);
            list = ExpandTree(treeList);

            return list;
        }

        /// <summary>
        /// 拆分树形列表数据
        /// </summary>
        /// <param name="tree"></param>
        /// <returns></returns>
        public static List<T> ExpandTree(List<T> tree)
        {
            List<T> result = new List<T>();
            ExpandTree(result, tree);
            return result;
        }

        /// <summary>
        /// 拆分树形列表数据
        /// </summary>
        /// <param name="list"></param>
        /// <param name="tree"></param>
        public static void ExpandTree(List<T> list, IList tree)
        {
            if (tree == null) return;

            // Each element of the non-generic IList is cast to T, so a child of another type
            // throws InvalidCastException. Null or empty Children end the recursion for that node,
            // and a null tree adds nothing.
            foreach (T item in tree)
            {
                list.Add(item);
                if (item.Children != null && item.Children.Count > 0)
                {
                    ExpandTree(list, item.Children);
                }
            }
        }
    }
}
