/*
 * Checks that TreeNodeHelper.Sort turns a flat, unordered list of categories into depth-first tree
 * order.
 */
using System.Collections.Generic;
using System.Linq;
using ObteLix.O2O.Common;
using ObteLix.O2O.Mall.Entity;
using Xunit;

namespace ObteLix.O2O.Tests
{
    public class TreeNodeHelperTests
    {
        private static ShopCategoryEntity Node(long id, long parentId)
        {
            return new ShopCategoryEntity { ID = id, ParentID = parentId, TypeName = "c" + id };
        }

        [Fact]
        public void SortPutsEachParentBeforeItsDescendants()
        {
            // Children come before their parents and two roots are interleaved.
            var flat = new List<ShopCategoryEntity> { Node(4, 2), Node(2, 1), Node(5, 3), Node(1, 0), Node(3, 0), Node(6, 1) };

            List<ShopCategoryEntity> sorted = TreeNodeHelper<ShopCategoryEntity>.Sort(flat);

            // Roots 1 and 3 (parent 0) keep input order; under 1 come 2, then its child 4, then 6;
            // then root 3 and its child 5.
            Assert.Equal(new long[] { 1, 2, 4, 6, 3, 5 }, sorted.Select(n => n.ID).ToArray());
        }
    }
}
