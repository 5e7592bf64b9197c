/*
 * Runs the back-office mall services against the test database: shops, pay configs, shop and
 * product categories, custom categories, products, orders and their history, activities, messages
 * and account roles. Each test inserts its own rows, mostly through the raw SQL helpers at the
 * bottom. It then calls a service and checks both the ReturnCode and the stored rows. Names, tags
 * and order numbers come from TestDb.Unique, so lists are filtered down to this test's rows rather
 * than expecting empty tables. Roles come from fresh accounts, and refusals are matched by their
 * Summary text.
 */
using System;
using System.Data;
using System.Linq;
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.Mall.Common.Enum;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Mall.Service;
using ObteLix.O2O.System.Entity;
using ObteLix.O2O.System.Service;
using Xunit;
using PushKind = ObteLix.O2O.System.Common.Enum.PushKind;

namespace ObteLix.O2O.Tests
{
    /// <summary>
    /// The back-office mall jobs run through their Services against the test database.
    /// </summary>
    public class BackOfficeMallTests
    {
        /// <summary>
        /// Passed as the acting user to ChangeStatus, Cancel and SaveProcess, and also stored by
        /// the constructor in SystemUsers.UserID.
        /// </summary>
        private const long Operator = 77;

        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one.
        /// SystemUsers.UserID is static, so the value is shared by the whole test process.
        /// </summary>
        public BackOfficeMallTests()
        {
            SystemUsers.UserID = Operator;
        }

        [Fact]
        public void ShopSave_StoresShopAndPayConfigs_GetAndListReadThemBack()
        {
            // Saves a shop with both pay configs, links it to a precinct with CheckStatus 1, then
            // reads it back through Get and through a precinct-filtered GetList.
            var svc = new ShopService();
            int category = Id("INSERT INTO O2O_Mall_ShopCategory(TypeName) VALUES (@p0)", TestDb.Unique("cat"));
            int precinct = Precinct();
            var shop = NewShop(category);
            Ok(svc.Save(shop));
            Link(precinct, shop.ID, 1);

            ShopEntity got = svc.Get((int)shop.ID);
            // NewShop sets neither RecommendIndex nor an Alipay MD5Key, so the expected 4 and
            // 123456 come from the save path or the database. The fields are joined so one assert
            // shows every mismatch.
            Assert.Equal(shop.ShopName + "|4|about|pub|123456|wxkey", string.Join("|", got.ShopName, got.RecommendIndex, got.DetailContent,
                got.PayConfig.RSAPublicKey, got.PayConfig.MD5Key, got.WxPayConfig.MD5Key));

            // Admin scope filtered by precinct: the linked shop is the only row. It is flagged
            // IsBind, and its category and precinct names are joined in from their own tables.
            ShopEntity row = Assert.Single(svc.GetList(new ShopQuery(Admin()) { PrecinctID = precinct }));
            Assert.Equal(shop.ID, row.ID);
            Assert.True(row.IsBind);
            Assert.Equal(Col("O2O_Mall_ShopCategory", "TypeName", category), row.ShopCategoryName);
            Assert.Equal(Col("O2O_Property_Precinct", "PrecinctName", precinct), row.PrecinctNames);
            // A shop with no link to the precinct is listed when IsBind is false. Its unique name
            // as keyword keeps other unlinked shops out of the result.
            string unlinkedName = TestDb.Unique("unlinked");
            int unlinked = Shop(unlinkedName);
            Assert.Equal(unlinked, Assert.Single(svc.GetList(new ShopQuery(Admin()) { PrecinctID = precinct, IsBind = false, KeyWord = unlinkedName })).ID);
            // A sort text carrying a semicolon must make GetList throw ArgumentException rather
            // than run.
            var badSort = new ShopQuery(Admin()) { Pager = new Pager(1, 20, "ID;DROP") };
            Assert.Throws<ArgumentException>(() => svc.GetList(badSort));
        }

        [Fact]
        public void ShopSave_PayConfigWithAnEmptyField_IsDeleted()
        {
            var svc = new ShopService();
            // The other shop is saved first and holds its own Alipay config, so the check below
            // can prove the deletion stays within this shop.
            ShopEntity shop = NewShop(0), other = NewShop(0);
            Ok(svc.Save(other));
            Ok(svc.Save(shop));

            // blank Alipay fields: the delete goes by this shop's scope
            ShopEntity got = svc.Get((int)shop.ID);
            // Only SellerEmail is filled, so Partner and the keys are null. Saving this must drop
            // the stored Alipay row and leave the WeChat config in place.
            got.PayConfig = new PayConfigEntity { SellerEmail = "a@b" };
            Ok(svc.Save(got));
            got = svc.Get((int)shop.ID);
            Assert.Null(got.PayConfig);
            Assert.NotNull(got.WxPayConfig);
            Assert.NotNull(svc.Get((int)other.ID).PayConfig);

            // Blanking one field of the WeChat config removes it too, so the shop ends with no
            // rows in Wygl_System_PayConfig.
            got.WxPayConfig.Partner = null;
            Ok(svc.Save(got));
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM Wygl_System_PayConfig WHERE ShopID=@p0", shop.ID));
        }

        [Fact]
        public void ShopCancel_RefusedWhileAnOrderIsOpen_ElseCancelsShopAndProducts()
        {
            var svc = new ShopService();
            int shop = Shop();
            long product = Product(shop);
            // An uncancelled order at OrderStatus.待付款 is enough to refuse cancelling the shop.
            long order = Order(shop, 0, OrderStatus.待付款, PayMold.在线支付);

            ReturnCode refused = svc.Cancel(shop);
            Assert.NotEqual(100, refused.Code);
            Assert.Equal("该店铺下存在订单！", refused.Summary);
            // The refusal must not touch the shop: IsCanceled stays 0.
            Assert.Equal(0L, Num("O2O_Mall_Shop", "IsCanceled", shop));

            // Marking the order canceled by SQL lifts the block. The successful Cancel then flags
            // both the shop and its product.
            Cancel("O2O_Mall_Order", order);
            Ok(svc.Cancel(shop));
            Assert.Equal(1L, Num("O2O_Mall_Shop", "IsCanceled", shop));
            Assert.Equal(1L, Num("O2O_Mall_Product", "IsCanceled", product));
        }

        [Fact]
        public void NonAdminLists_ShowOnlyTheAccountsShops()
        {
            // The tag is the start of both shop names, product names and order numbers, so one
            // keyword or OrderNo filter reaches both shops' rows.
            string tag = TestDb.Unique("scope");
            int mine = Shop(tag + "mine"), other = Shop(tag + "other");
            // This role holds a shop right for mine only.
            AccountRole role = NonAdmin(mine);
            foreach (int shop in new[] { mine, other })
            {
                Product(shop, tag + shop);
                Order(shop, 0, OrderStatus.待付款, PayMold.在线支付, tag + shop);
            }

            // Shop, product and order lists built from the role show only mine, while an admin
            // sees both. A non-admin with no shop rights sees nothing.
            Assert.Equal(new long[] { mine }, new ShopService().GetList(new ShopQuery(role) { KeyWord = tag }).Select(s => s.ID));
            Assert.Equal(2, new ShopService().GetList(new ShopQuery(Admin()) { KeyWord = tag }).Count);
            Assert.Equal(new[] { mine }, new ProductService().GetList(new ProductQuery(role) { KeyWord = tag }).Select(p => p.ShopID));
            Assert.Equal(new[] { mine }, new OrderService().GetList(new OrderQuery(role) { OrderNo = tag }).Select(o => o.ShopID));
            Assert.Empty(new ShopService().GetList(new ShopQuery(NonAdmin()) { KeyWord = tag }));
        }

        [Fact]
        public void PayConfigSave_AddsThenUpdatesTheSameScope_DeleteRemovesIt()
        {
            var svc = new PayConfigService();
            int shop = Shop(), alipay = (int)PayType.支付宝, weixin = (int)PayType.WeiXin;
            // Saves a config for the shop and pay type and returns the ID that Save writes back
            // into the entity.
            Func<int, string, string, long> save = (type, email, key) =>
            {
                var config = new PayConfigEntity { ShopID = shop, PayType = type, SellerEmail = email, MD5Key = key };
                Ok(svc.Save(config));
                return config.ID;
            };
            // On the first Alipay save the key 'sent' is passed, yet the stored MD5Key is expected
            // as 123456. SignType, NWPartner and CallBackUrl, which the caller never sets, are
            // expected filled.
            long first = save(alipay, "s1", "sent");
            PayConfigEntity stored = svc.Get((int)first);
            Assert.Equal("123456|0001|01|https://o2o.test/web/callBack.html", stored.MD5Key + "|" + stored.SignType + "|" + stored.NWPartner + "|" + stored.CallBackUrl);
            // Saving again for the same shop and pay type updates the existing row, so the ID
            // equals first. The WeChat pair behaves the same way.
            Assert.Equal(first, save(alipay, "s2", "other"));
            long wx = save(weixin, "w", "k1");
            Assert.Equal(wx, save(weixin, "w", "k2"));

            // The shop has one row per pay type. Alipay's SellerEmail follows the latest save
            // while its MD5Key stays 123456, but WeChat's MD5Key takes the new k2.
            Assert.Equal(2L, Count("SELECT COUNT(*) FROM Wygl_System_PayConfig WHERE ShopID=@p0", shop));
            stored = svc.Query(new PayConfigQuery { ShopID = shop, PayType = alipay });
            Assert.Equal("s2|123456", stored.SellerEmail + "|" + stored.MD5Key);
            Assert.Equal("k2", svc.Query(new PayConfigQuery { ShopID = shop, PayType = weixin }).MD5Key);

            // Deleting by shop and pay type removes only the Alipay row, so the shop-only Query
            // then lands on the WeChat row.
            Ok(svc.Delete(new PayConfigEntity { ShopID = shop, PayType = alipay }));
            Assert.Null(svc.Get((int)first));
            Assert.Equal(wx, svc.Query(new PayConfigQuery { ShopID = shop }).ID);
            // Deleting by the ID of a row that is already gone is still expected to report
            // success.
            Ok(svc.Delete(new PayConfigEntity { ID = first }));
        }

        [Fact]
        public void ShopCategory_SaveGetListTree()
        {
            var svc = new ShopCategoryService();
            // Builds a three-level chain: root, then child under root, then leaf under child.
            var root = new ShopCategoryEntity { TypeName = TestDb.Unique("root") };
            Ok(svc.Save(root));
            var child = new ShopCategoryEntity { TypeName = TestDb.Unique("child"), ParentID = (int)root.ID };
            Ok(svc.Save(child));
            var leaf = new ShopCategoryEntity { TypeName = TestDb.Unique("leaf"), ParentID = (int)child.ID };
            Ok(svc.Save(leaf));

            // Get fills ParentName from the parent row. The renamed child is saved again to cover
            // updating an existing category.
            child = svc.Get((int)child.ID);
            Assert.Equal(root.TypeName, child.ParentName);
            child.TypeName += "R";
            Ok(svc.Save(child));

            // Listing by ParentID gives only the direct child, not the leaf. HasChildren is true
            // because the leaf hangs under it.
            ShopCategoryEntity listed = Assert.Single(svc.GetList(new CategoryQuery(Admin()) { ParentID = (int)root.ID }));
            Assert.Equal(child.TypeName, listed.TypeName);
            Assert.True(listed.HasChildren);
            Assert.Equal(leaf.ID, Assert.Single(svc.GetList(new CategoryQuery(Admin()) { KeyWord = leaf.TypeName })).ID);

            // Other tests' categories may sit anywhere in the tree, so only relative order is
            // checked: root before child before leaf.
            var tree = svc.GetTree().Select(c => c.ID).ToList();
            Assert.True(tree.IndexOf(root.ID) >= 0 && tree.IndexOf(root.ID) < tree.IndexOf(child.ID) && tree.IndexOf(child.ID) < tree.IndexOf(leaf.ID));
        }

        [Fact]
        public void ProductCategory_SaveGetListTree()
        {
            var svc = new ProductCategoryService();
            var root = new ProductCategoryEntity { Name = TestDb.Unique("proot") };
            Ok(svc.Save(root));
            var child = new ProductCategoryEntity { Name = TestDb.Unique("pchild"), ParentID = (int)root.ID };
            Ok(svc.Save(child));

            ProductCategoryEntity got = svc.Get((int)child.ID);
            Assert.Equal(root.Name, got.ParentName);
            got.Name += "R";
            Ok(svc.Save(got));
            Assert.Equal(got.Name, svc.Get((int)child.ID).Name);

            // The root's unique name matches only the root, which now has a child.
            Assert.True(Assert.Single(svc.GetList(new CategoryQuery(Admin()) { KeyWord = root.Name })).HasChildren);
            Assert.Equal(child.ID, Assert.Single(svc.GetList(new CategoryQuery(Admin()) { ParentID = (int)root.ID })).ID);
            Assert.Equal(child.ID, Assert.Single(svc.GetList(new CategoryQuery(Admin()) { KeyWord = got.Name })).ID);

            // The tree carries the renamed child's new name and lists the root before it.
            var tree = svc.GetTree();
            Assert.Equal(root.Name, tree.Single(c => c.ID == root.ID).Name);
            Assert.Equal(got.Name, tree.Single(c => c.ID == child.ID).Name);
            Assert.True(tree.FindIndex(c => c.ID == root.ID) < tree.FindIndex(c => c.ID == child.ID));
        }

        [Fact]
        public void CategoryDelete_RefusedWhileTheSubtreeIsUsed_ElseDeletesTheWholeSubtree()
        {
            var shopCategories = new ShopCategoryService();
            var productCategories = new ProductCategoryService();
            // s and p each hold a three-level chain of shop and product categories. Index 0 is a
            // root with ParentID 0, and each later level is the child of the one before.
            long[] s = new long[3], p = new long[3];
            for (int i = 0; i < 3; i++)
            {
                var c = new ShopCategoryEntity { ParentID = i == 0 ? 0 : (int)s[i - 1] };
                var d = new ProductCategoryEntity { ParentID = i == 0 ? 0 : (int)p[i - 1] };
                Ok(shopCategories.Save(c));
                Ok(productCategories.Save(d));
                s[i] = c.ID;
                p[i] = d.ID;
            }
            // A shop in the deepest category refuses the delete of the root, so the check spans
            // the whole subtree and not just the category itself.
            int shop = Id("INSERT INTO O2O_Mall_Shop(ShopName,ShopCategoryID) VALUES ('s',@p0)", s[2]);
            Assert.Equal("该分类或子类下已经存在店铺！", shopCategories.Delete((int)s[0]).Summary);
            Assert.NotNull(shopCategories.Get((int)s[2]));
            // With the shop marked canceled, deleting the middle category removes it and its
            // child. Of the three IDs only the root remains.
            Cancel("O2O_Mall_Shop", shop);
            Ok(shopCategories.Delete((int)s[1]));
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM O2O_Mall_ShopCategory WHERE ID IN (@p0,@p1,@p2)", s[0], s[1], s[2]));

            // The product side repeats the pattern: a product in the leaf blocks deleting the
            // root. Once the product is canceled, deleting the root removes all three levels.
            long product = Product(Shop(), "p", p[2]);
            Assert.Equal("该分类或子类下已经存在商品！", productCategories.Delete((int)p[0]).Summary);
            Cancel("O2O_Mall_Product", product);
            Ok(productCategories.Delete((int)p[0]));
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM O2O_Mall_ProductCategory WHERE ID IN (@p0,@p1,@p2)", p[0], p[1], p[2]));
        }

        [Fact]
        public void ShopCustomCategory_SaveListAndDelete()
        {
            var svc = new ShopCustomCagtegoryService();
            string tag = TestDb.Unique("cc");
            // checkedShop is named tag+"shop" through Shop. submittedShop is inserted with
            // IsSubmitCheck 1 and named just tag.
            int checkedShop = Shop(tag + "shop");
            int submittedShop = Id("INSERT INTO O2O_Mall_Shop(ShopName,IsSubmitCheck) VALUES (@p0,1)", tag);
            var category = new ShopCustomCagtegoryEntity { ShopID = checkedShop, Name = tag + "a" };
            Ok(svc.Save(category));
            Ok(svc.Save(new ShopCustomCagtegoryEntity { ShopID = submittedShop, Name = tag + "b" }));
            ShopCustomCagtegoryEntity got = svc.Get((int)category.ID);
            got.Name = tag + "c";
            Ok(svc.Save(got));

            // Both categories' names contain the tag, yet the admin list without ShopID returns
            // only the checkedShop one, with ShopName joined in. The submittedShop category
            // appears only when its ShopID is asked for.
            ShopCustomCagtegoryEntity listed = Assert.Single(svc.GetList(new ShopCustomCagtegoryQuery(Admin()) { KeyWord = tag }));
            Assert.Equal(tag + "c|" + tag + "shop", listed.Name + "|" + listed.ShopName);
            Assert.Single(svc.GetList(new ShopCustomCagtegoryQuery(Admin()) { KeyWord = tag, ShopID = submittedShop }));
            // A non-admin holding a right to submittedShop only gets nothing when it asks for
            // checkedShop.
            Assert.Empty(svc.GetList(new ShopCustomCagtegoryQuery(NonAdmin(submittedShop)) { KeyWord = tag, ShopID = checkedShop }));

            // A product filed under the custom category blocks its delete until the product is
            // marked canceled.
            long product = Product(checkedShop, "p", 0, category.ID);
            Assert.Equal("该自定义分类下已经存在商品!", svc.Delete((int)category.ID).Summary);
            Cancel("O2O_Mall_Product", product);
            Ok(svc.Delete((int)category.ID));
            Assert.Null(svc.Get((int)category.ID));
        }

        [Fact]
        public void Product_SaveShelveListAndCancel()
        {
            var svc = new ProductService();
            string tag = TestDb.Unique("prod");
            int shop = Shop(tag);
            var a = new ProductEntity { ShopID = shop, Name = tag + "a", Price = 12.5m, Content = "desc", Specifications = "spec" };
            var b = new ProductEntity { ShopID = shop, Name = tag + "b" };
            Ok(svc.Save(a));
            Ok(svc.Save(b));

            ProductEntity got = svc.Get((int)a.ID);
            // The price comes back with two decimals: 12.5 reads as 12.50.
            Assert.Equal("12.50|spec", got.Price + "|" + got.Specifications);
            got.Content = "desc2";
            // Save ignores IsShelves: 1 is sent but 0 is read back. Shelving goes only through
            // ChangeStatus.
            got.IsShelves = 1;
            Ok(svc.Save(got));
            got = svc.Get((int)a.ID);
            Assert.Equal("desc2", got.Content);
            Assert.Equal(0, got.IsShelves);

            // ChangeStatus takes a comma-separated ID list. Both products are shelved, then b is
            // taken off, leaving a as the only shelved one. The unfiltered list still counts both.
            Ok(svc.ChangeStatus(a.ID + "," + b.ID, 1, Operator));
            Assert.Equal(2, svc.GetList(new ProductQuery(Admin()) { KeyWord = tag, IsShelves = true }).Count);
            Ok(svc.ChangeStatus(b.ID.ToString(), 0, Operator));
            Assert.Equal(new[] { a.ID }, svc.GetList(new ProductQuery(Admin()) { KeyWord = tag, IsShelves = true }).Select(p => p.ID));
            Assert.Equal(2, svc.GetList(new ProductQuery(Admin()) { KeyWord = tag }).RecodeCount);

            // An order line for a blocks Cancel until the line is marked canceled. After that, a
            // drops out of the list and only b is left.
            long line = Line(Order(shop, 0, OrderStatus.待付款, PayMold.在线支付), a.ID, 1, 0);
            Assert.Equal("已有订单含该商品！", svc.Cancel((int)a.ID, Operator).Summary);
            Cancel("O2O_Mall_OrderDetail", line);
            Ok(svc.Cancel((int)a.ID, Operator));
            Assert.Equal(new[] { b.ID }, svc.GetList(new ProductQuery(Admin()) { KeyWord = tag }).Select(p => p.ID));
        }

        [Fact]
        public void Order_LinesHistoryGetListAndDelete()
        {
            string no = TestDb.Unique("NO");
            int shop = Shop(no + "shop");
            long product = Product(shop);
            // The owner receives pushes and belongs to no precinct.
            long owner = Owner(1, 0, out _);
            // The two order numbers share the prefix no, so an OrderNo filter of no reaches both
            // orders.
            long order = Order(shop, owner, OrderStatus.待发货, PayMold.在线支付, no);
            long other = Order(shop, owner, OrderStatus.待付款, PayMold.在线支付, no + "b");

            var lines = new OrderDetailService();
            // The line is added with Count 3, then updated to 4. An extra line is added and
            // deleted, so one line remains.
            var line = new OrderDetailEntity { OrderID = order, ProductID = product, Price = 10, Count = 3 };
            Ok(lines.Save(line));
            line = lines.Get((int)line.ID);
            line.Count = 4;
            Ok(lines.Save(line));
            long extra = Line(order, product, 1, 0);
            Ok(lines.Delete((int)extra));

            var svc = new OrderService();
            OrderEntity got = svc.Get(order);
            OrderDetailEntity gotLine = Assert.Single(got.Details);
            // The single remaining line has Count 4, and its Company 'co' matches the product row
            // made by Product.
            Assert.Equal("待发货|" + no + "shop|4|co", got.OrderStatusName + "|" + got.ShopName + "|" + gotLine.Count + "|" + gotLine.Company);

            // The status filter narrows the two orders with this prefix to the OrderStatus.待发货
            // one. Account is joined in from the owner row.
            OrderEntity listed = Assert.Single(svc.GetList(new OrderQuery(Admin()) { OrderNo = no, OrderStatus = OrderStatus.待发货 }));
            Assert.Equal(order, listed.ID);
            Assert.Equal(Col("O2O_Customer_Owner", "Account", owner), listed.Account);
            Assert.Equal(2, svc.GetList(new OrderQuery(Admin()) { OrderNo = no }).RecodeCount);

            var history = new OrderStatusDetailService();
            // A history row saved through its own service is listed back for the order by Remark.
            Ok(history.Save(new OrderStatusDetailEntity { OrderID = order, OrderStatus = OrderStatus.已发货, Abstract = "abs", Remark = "rem" }));
            Assert.Equal("rem", Assert.Single(history.GetList(order)).Remark);

            // Delete makes the other order unreadable: Get then returns null.
            Ok(svc.Delete((int)other));
            Assert.Null(svc.Get(other));
        }

        [Fact]
        public void OrderChangeStatus_Ship_WritesHistoryAndStatusAndPushesToTheOwner()
        {
            long owner = Owner(1, 0, out string token);
            long order = Order(Shop(), owner, OrderStatus.待发货, PayMold.在线支付);

            // Moving from 待发货 to 已发货 must update the status and add one history row. Its Abstract
            // names both states and its Remark holds the note.
            Ok(new OrderService().ChangeStatus(order, OrderStatus.已发货, Operator, "shipped"));

            Assert.Equal((long)OrderStatus.已发货, Num("O2O_Mall_Order", "OrderStatus", order));
            Assert.Equal("状态[待发货]-状态[已发货]|shipped", Scalar("SELECT CONCAT(Abstract,'|',Remark) FROM O2O_Mall_OrderStatusDetail WHERE OrderID=@p0", order));
            // The owner's token is unique to this owner, so Single proves exactly one push was
            // queued for it.
            DataRow push = Assert.Single(TestDb.Table("SELECT Title,Text FROM System_MobileMsgPush WHERE PushClientID=@p0", token).Rows.Cast<DataRow>());
            Assert.Equal("订单发货通知", push["Title"]);
            Assert.Contains("已发货", (string)push["Text"]);
        }

        [Fact]
        public void OrderChangeStatus_FollowsTheTransitionTable()
        {
            var svc = new OrderService();
            int shop = Shop();
            long product = Product(shop);

            long online = Order(shop, 0, OrderStatus.已发货, PayMold.在线支付);
            // An online-paid order at 已发货 can go neither to 已取消 nor back to 待发货. Each refusal
            // writes no history and leaves the status as it was.
            ReturnCode refused = svc.ChangeStatus(online, OrderStatus.已取消, Operator, "");
            Assert.NotEqual(100, refused.Code);
            Assert.Equal("订单状态无法从已发货改为已取消！", refused.Summary);
            Assert.Equal("订单状态无法从已发货改为待发货！", svc.ChangeStatus(online, OrderStatus.待发货, Operator, "").Summary);
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM O2O_Mall_OrderStatusDetail WHERE OrderID=@p0", online));
            Assert.Equal((long)OrderStatus.已发货, Num("O2O_Mall_Order", "OrderStatus", online));

            // A cash-on-delivery order at 已发货 may be canceled, and cancelling returns its line's
            // units. Stock 5 + 2 = 7 and DealCount 3 − 2 = 1 give "7/1".
            long cod = Order(shop, 0, OrderStatus.已发货, PayMold.货到付款);
            Line(cod, product, 2, 0);
            Ok(svc.ChangeStatus(cod, OrderStatus.已取消, Operator, ""));
            Assert.Equal("7/1", Stock(product));

            // Confirming a 待确认 order that has no pay mode moves it to 待发货 and queues a
            // confirmation push. Going on to 待付款 from there is refused.
            long pending = Order(shop, Owner(1, 0, out string token), OrderStatus.待确认, PayMold.未选择支付方式);
            Ok(svc.ChangeStatus(pending, OrderStatus.待发货, Operator, ""));
            DataRow push = Assert.Single(TestDb.Table("SELECT Title,Text FROM System_MobileMsgPush WHERE PushClientID=@p0", token).Rows.Cast<DataRow>());
            Assert.Equal("订单确认通知", push["Title"]);
            Assert.Contains("已确认，", (string)push["Text"]);
            Assert.Equal("订单状态无法从待发货改为待付款！", svc.ChangeStatus(pending, OrderStatus.待付款, Operator, "").Summary);

            // A canceled order is refused as invalid whatever status is requested.
            long cancelled = Order(shop, 0, OrderStatus.待付款, PayMold.在线支付);
            Cancel("O2O_Mall_Order", cancelled);
            Assert.Equal("该订单无效！", svc.ChangeStatus(cancelled, OrderStatus.已取消, Operator, "").Summary);
        }

        [Fact]
        public void OrderChangeStatus_Refund_GivesBalanceBackAndRestoresStock()
        {
            int shop = Shop();
            long owner = Owner(1, 0, out string token);
            long product = Product(shop);
            long order = Order(shop, owner, OrderStatus.退款中, PayMold.在线支付);
            // UseBalance is set by SQL. The refund adds it to TotalBalance, which Owner starts at
            // 0, so the balance ends at 4.5.
            TestDb.Scalar("UPDATE O2O_Mall_Order SET UseBalance=4.5 WHERE ID=@p0", order);
            // Two units go back to the product, so the same 5 + 2 and 3 − 2 arithmetic gives
            // "7/1".
            Line(order, product, 2, 0);

            Ok(new OrderService().ChangeStatus(order, OrderStatus.已退款, Operator, "refund"));

            Assert.Equal(4.5m, Convert.ToDecimal(Col("O2O_Customer_Owner", "TotalBalance", owner)));
            Assert.Equal("7/1", Stock(product));
            Assert.Equal("订单退款通知", Scalar("SELECT Title FROM System_MobileMsgPush WHERE PushClientID=@p0", token));
        }

        [Fact]
        public void OrderSaveProcess_SetsStatusProcessFieldsAndPrices()
        {
            var svc = new OrderService();
            long owner = Owner(1, 0, out string token);
            long order = Order(Shop(), owner, OrderStatus.待确认, PayMold.未选择支付方式);
            // Two identical lines, each Count 4 at Price 1, with no product.
            Line(order, 0, 4, 1);
            Line(order, 0, 4, 1);

            // Arguments: target 待付款, process picture 12, content "done", charge 100 and pay mold
            // 货到付款.
            Ok(svc.SaveProcess(order, OrderStatus.待付款, Operator, "done", 12, 100m, PayMold.货到付款));

            // All six columns are read in one CONCAT_WS. Status and pay mold are stored as
            // numbers, and ChargeSum and ActualChargeSum both take 100.
            Assert.Equal("1|1|12|done|100.00|100.00", Scalar("SELECT CONCAT_WS('|',OrderStatus,PayMold,ProcessPicID,ProcessContent,ChargeSum,ActualChargeSum) FROM O2O_Mall_Order WHERE ID=@p0", order));
            // The sorted prices read back as 1.00 and 25.00, so exactly one of the two equal lines
            // is repriced.
            Assert.Equal("1.00,25.00", Scalar("SELECT GROUP_CONCAT(Price ORDER BY Price) FROM O2O_Mall_OrderDetail WHERE OrderID=@p0", order));
            // This path queues no push for the owner.
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM System_MobileMsgPush WHERE PushClientID=@p0", token));
            // The order now sits at 待付款, from which going to 已发货 is refused.
            Assert.Equal("订单状态无法从待付款改为已发货！", svc.SaveProcess(order, OrderStatus.已发货, Operator, "", 0, 1m, PayMold.在线支付).Summary);
        }

        [Fact]
        public void Activity_SaveListUpdateJoinsAndCancel()
        {
            var svc = new ActivityService();
            string tag = TestDb.Unique("act");
            // A null entity and a missing precinct are each refused with their own Summary.
            Assert.Equal("活动不能为空！", svc.Save(null).Summary);
            Assert.Equal("小区不能为空！", svc.Save(new ActivityEntity { Title = tag }).Summary);
            // PrecinctID is text here, and "0" is accepted as a value.
            Ok(svc.Save(new ActivityEntity { Title = tag + "a", PrecinctID = "0", Price = 9, JoinBeginTime = DateTime.Now, JoinEndTime = DateTime.Now.AddDays(1) }));

            // The saved entity was built inline, so its ID is taken from the keyword listing.
            ActivityEntity listed = Assert.Single(svc.GetList(new ActivityQuery(Admin()) { KeyWord = tag }));
            ActivityEntity got = svc.Get(listed.ID);
            Assert.Equal(9m, got.Price);
            got.Title = tag + "b";
            Ok(svc.Save(got));
            Assert.Equal(tag + "b", svc.Get(listed.ID).Title);

            // Two join rows are added, one with isCancel 'yes'. Only the other is counted.
            TestDb.Insert("INSERT INTO O2O_Mall_ActivityOwnerRelation(ActivityID,OwnerID,isCancel) VALUES (@p0,1,''),(@p0,2,'yes')", listed.ID);
            Assert.Equal(1, svc.GetJoinList(new ActivityJoinQuery(Admin()) { ActivityID = listed.ID }).RecodeCount);

            // A canceled activity no longer appears in the list.
            Ok(svc.Cancel((int)listed.ID));
            Assert.Empty(svc.GetList(new ActivityQuery(Admin()) { KeyWord = tag }));
        }

        [Fact]
        public void ActivityGetList_FiltersBySignUpTimeAndPrecinctScope()
        {
            var svc = new ActivityService();
            string tag = TestDb.Unique("act");
            int mine = Precinct(), other = Precinct();
            DateTime now = DateTime.Now;
            // The sign-up window opens `from` days after now and lasts two days. open runs −1 to
            // +1 (running), soon +1 to +3 (not yet open), and past −3 to −1 (ended).
            Action<string, string, int> add = (title, precincts, from) => Ok(svc.Save(new ActivityEntity
            { Title = tag + title, PrecinctID = precincts, JoinBeginTime = now.AddDays(from), JoinEndTime = now.AddDays(from + 2) }));
            add("open", other + "," + mine, -1);
            add("soon", "0", 1);
            add("past", other.ToString(), -3);
            // Returns the titles with the tag stripped, sorted by Title through the Pager, for a
            // given role and isJoin value.
            Func<AccountRole, int?, string> titles = (role, join) => string.Join(",", svc.GetList(new ActivityQuery(role)
            { KeyWord = tag, isJoin = join, Pager = new Pager(1, 20, "Title") }).Select(a => a.Title.Substring(tag.Length)));

            // isJoin 2 gives the running window, 1 the one not yet open, and 3 the ended one.
            Assert.Equal("open", titles(Admin(), 2));
            Assert.Equal("soon", titles(Admin(), 1));
            Assert.Equal("past", titles(Admin(), 3));
            // A non-admin with a precinct right on mine alone, and no isJoin, sees open (which
            // lists mine) and soon (saved with "0"). past, for other only, is left out.
            long accountId = Account(0, 0, out string account);
            TestDb.Insert("INSERT INTO O2O_Property_PrecinctAccountRight(PrecinctID,AccountID) VALUES (@p0,@p1)", mine, accountId);
            Assert.Equal("open,soon", titles(new AccountRole(account, null), null));
            var badSort = new ActivityQuery(Admin()) { Pager = new Pager(1, 20, "Title; DROP TABLE x") };
            Assert.Throws<ArgumentException>(() => svc.GetList(badSort));
        }

        [Fact]
        public void SendMessage_QueuesPushesForTheReceivingOwnersOfOneScope()
        {
            var svc = new MessageService();
            // A message with only a title names no owners, precincts or service and is refused.
            Assert.Equal("发送消息必须指定发送范围！", svc.SendMessage(new MessageEntity { Title = "t" }).Summary);
            int precinct = Precinct();
            // a receives pushes in the precinct. silent is in the same precinct with IsReceivePush
            // 0. b receives pushes outside the precinct and is tied to the service by the row
            // below.
            long a = Owner(1, precinct, out string ta), silent = Owner(0, precinct, out _), b = Owner(1, 0, out string tb);
            string title = TestDb.Unique("m"), service = TestDb.Unique("wy");
            TestDb.Insert("INSERT INTO O2O_Service_Services(OwnerID,WyServiceID) VALUES (@p0,@p1)", b, service);

            // The owner list reaches a but not silent, so only a's token gets the text push.
            Ok(svc.SendMessage(new MessageEntity { OwnerIDs = a + "," + silent, PrecinctIDs = "0", Title = title + "o", Content = "body", PushKind = PushKind.Text }));
            // With WyServiceID set, the push goes to b, the service's owner, and not to a from
            // OwnerIDs.
            Ok(svc.SendMessage(new MessageEntity { WyServiceID = service, OwnerIDs = a.ToString(), Title = title + "s", Content = "c", PushKind = PushKind.Text }));
            // The precinct scope reaches a only, since silent opted out. A Page push carries JSON
            // rule data as its Text.
            Ok(svc.SendMessage(new MessageEntity { PrecinctIDs = precinct.ToString(), Title = title + "p", PushKind = PushKind.Page, RuleID = 5, RuleName = "n" }));

            // Each message has its own title suffix, so GROUP_CONCAT over that title lists every
            // push queued for it. A single entry means a single recipient.
            Func<string, string> sent = suffix => (string)Scalar("SELECT GROUP_CONCAT(CONCAT_WS('|',PushKind,Ticker,PushClientID,Text)) FROM System_MobileMsgPush WHERE Title=@p0", title + suffix);
            Assert.Equal("1|" + title + "o|" + ta + "|body", sent("o"));
            Assert.Equal("1|" + title + "s|" + tb + "|c", sent("s"));
            Assert.StartsWith("4|" + title + "p|" + ta + "|{\"RuleCategory\":0,\"RuleValue\":{\"ID\":5,\"Name\":\"n\"", sent("p"));
        }

        [Fact]
        public void AccountRole_ReadsAdminCompanyAndShopScope()
        {
            Assert.True(Admin().IsAdmin);
            int company = Id("INSERT INTO O2O_Property_Company(CompanyName) VALUES (@p0)", TestDb.Unique("company"));
            int p1 = Id("INSERT INTO O2O_Property_Precinct(CompanyID) VALUES (@p0)", company);
            int p2 = Id("INSERT INTO O2O_Property_Precinct(CompanyID) VALUES (@p0)", company);
            // A category-2 account tied to the company reads as a company role. Its Precincts are
            // exactly the company's two precincts.
            Account(2, company, out string companyAccount);
            var co = new AccountRole(companyAccount, null);
            Assert.Equal("False|True|" + company + "|" + p1 + "," + p2, co.IsAdmin + "|" + co.IsCompany + "|" + co.Company + "|" + string.Join(",", co.Precincts.OrderBy(p => p)));

            string menu = TestDb.Unique("menu");
            // A fresh menu name is granted, so Authority for it reads as Read and Delete.
            AuthorizationNoMsg.Grant(menu);
            // linked is in p1 with CheckStatus 1 and notChecked with 0. direct is granted to the
            // account by a shop right, and the account also holds a precinct right on p1.
            int linked = Shop(), notChecked = Shop(), direct = Shop();
            Link(p1, linked, 1);
            Link(p1, notChecked, 0);
            long accountId = Account(0, 0, out string account);
            TestDb.Insert("INSERT INTO O2O_Property_PrecinctAccountRight(PrecinctID,AccountID) VALUES (@p0,@p1)", p1, accountId);
            TestDb.Insert("INSERT INTO O2O_Property_ShopAccountRight(ShopID,AccountID) VALUES (@p0,@p1)", direct, accountId);
            var role = new AccountRole(account, menu);
            Assert.True(role.Authority.Read && role.Authority.Delete);
            Assert.Equal(p1.ToString(), role.PrecinctIDs);
            // Shops holds linked and direct but not notChecked. OwnerShopIDs lists only the
            // directly granted shop.
            Assert.Equal(new[] { linked, direct }, role.Shops.OrderBy(s => s));
            Assert.Equal(direct.ToString(), role.OwnerShopIDs);

            // With Status 0 and a fresh, ungranted menu, ShopIDs reads "-1" and Read is false.
            TestDb.Scalar("UPDATE O2O_Property_Account SET Status=0 WHERE ID=@p0", accountId);
            var inactive = new AccountRole(account, TestDb.Unique("menu"));
            Assert.Equal("-1", inactive.ShopIDs);
            Assert.False(inactive.Authority.Read);
        }

        /// <summary>
        /// Code 100 is success. On failure, code and summary go into the assert message.
        /// </summary>
        private static void Ok(ReturnCode rc) => Assert.True(rc.Code == 100, rc.Code + " " + rc.Summary);

        /// <summary>
        /// Inserts an active account (Status 1) with a unique name and returns its ID. Admin uses
        /// category 1 and NonAdmin category 0.
        /// </summary>
        private static long Account(int category, int company, out string account)
        {
            account = TestDb.Unique("account");
            return TestDb.Insert("INSERT INTO O2O_Property_Account(Category,Account,Status,CompanyID) VALUES (@p0,@p1,1,@p2)", category, account, company);
        }

        private static AccountRole Admin()
        {
            // Every call makes a new account, so roles never share state across tests.
            Account(1, 0, out string account);
            return new AccountRole(account, null);
        }

        private static AccountRole NonAdmin(params int[] shops)
        {
            // With no arguments the account holds no shop rights at all.
            long id = Account(0, 0, out string account);
            foreach (int shop in shops)
            {
                TestDb.Insert("INSERT INTO O2O_Property_ShopAccountRight(ShopID,AccountID) VALUES (@p0,@p1)", shop, id);
            }
            return new AccountRole(account, null);
        }

        /// <summary>
        /// Both pay configs carry SellerEmail and Partner. The Alipay one has keys but no MD5Key,
        /// and the WeChat one an MD5Key.
        /// </summary>
        private static ShopEntity NewShop(int category) => new ShopEntity
        {
            ShopName = TestDb.Unique("shop"), ShopCategoryID = category, DetailContent = "about", IsSubmitCheck = ShopSubmitCheck.已审核,
            PayConfig = new PayConfigEntity { SellerEmail = "a@b", Partner = "p", AlipayKey = "k", RSAPrivateKey = "pri", RSAPublicKey = "pub" },
            WxPayConfig = new PayConfigEntity { SellerEmail = "wx", Partner = "wp", MD5Key = "wxkey" }
        };

        /// <summary>
        /// Inserted by SQL, so ShopService never sees it. The default name is not unique, so
        /// callers that filter by name pass their own.
        /// </summary>
        private static int Shop(string name = "shop") => Id("INSERT INTO O2O_Mall_Shop(ShopName,IsSubmitCheck,ContactPhone) VALUES (@p0,2,'555')", name);

        private static int Precinct() => Id("INSERT INTO O2O_Property_Precinct(PrecinctName) VALUES (@p0)", TestDb.Unique("pre"));

        /// <summary>
        /// Every product starts at Stock 5 and DealCount 3 with Company 'co'. These are the base of
        /// the "7/1" checks and of the Company assert.
        /// </summary>
        private static long Product(int shop, string name = "p", long category = 0, long custom = 0) =>
            TestDb.Insert("INSERT INTO O2O_Mall_Product(ShopID,Name,ProductCategoryID,ShopCustomCagtegoryID,Stock,DealCount,Company) VALUES (@p0,@p1,@p2,@p3,5,3,'co')", shop, name, category, custom);

        /// <summary>
        /// Callers pass owner 0 where no owner is needed. A unique order number is made when none
        /// is given.
        /// </summary>
        private static long Order(int shop, long owner, OrderStatus status, PayMold payMold, string no = null) =>
            TestDb.Insert("INSERT INTO O2O_Mall_Order(ShopID,OwnerID,OrderNo,OrderStatus,PayMold) VALUES (@p0,@p1,@p2,@p3,@p4)", shop, owner, no ?? TestDb.Unique("NO"), (int)status, (int)payMold);

        private static long Line(long order, long product, int count, decimal price) =>
            TestDb.Insert("INSERT INTO O2O_Mall_OrderDetail(OrderID,ProductID,Count,Price) VALUES (@p0,@p1,@p2,@p3)", order, product, count, price);

        private static void Link(int precinct, long shop, int checkStatus) =>
            TestDb.Insert("INSERT INTO O2O_Mall_ShopPrecinctRealation(PrecinctID,ShopID,CheckStatus) VALUES (@p0,@p1,@p2)", precinct, shop, checkStatus);

        /// <summary>
        /// The table name is spliced into the SQL text, while the ID goes in as a parameter.
        /// </summary>
        private static void Cancel(string table, long id) => TestDb.Scalar("UPDATE " + table + " SET IsCanceled=1 WHERE ID=@p0", id);

        // An owner with a device token (PushClientID) of its own.
        private static long Owner(int receivePush, int precinct, out string token)
        {
            // "13", a unique part and three random digits make the phone. The token and the key
            // row both derive from it, so each owner's pushes are found by its own token.
            string phone = "13" + TestDb.Unique("") + new Random().Next(100, 999);
            token = "token" + phone;
            TestDb.Scalar("INSERT INTO System_MobileTokenKey(UserIDMac,PushClientID) VALUES (@p0,@p1)", "1_" + phone, token);
            return TestDb.Insert("INSERT INTO O2O_Customer_Owner(MobilePhone,IsReceivePush,PrecinctID,Account,TotalBalance) VALUES (@p0,@p1,@p2,@p3,0)", phone, receivePush, precinct, TestDb.Unique("owner"));
        }

        private static int Id(string sql, params object[] values) => (int)TestDb.Insert(sql, values);

        /// <summary>
        /// A scalar that arrives as a byte array is decoded as UTF-8 text, so asserts can compare
        /// it with strings.
        /// </summary>
        private static object Scalar(string sql, params object[] values)
        {
            object value = TestDb.Scalar(sql, values);
            return value is byte[] bytes ? global::System.Text.Encoding.UTF8.GetString(bytes) : value;
        }

        /// <summary>
        /// Table and column are spliced into the SQL text, and the ID is a parameter.
        /// </summary>
        private static object Col(string table, string column, long id) => Scalar("SELECT " + column + " FROM " + table + " WHERE ID=@p0", id);

        private static long Num(string table, string column, long id) => Convert.ToInt64(Col(table, column, id));

        /// <summary>
        /// Convert.ToInt64 accepts whichever integer type COUNT(*) comes back as.
        /// </summary>
        private static long Count(string sql, params object[] values) => Convert.ToInt64(TestDb.Scalar(sql, values));

        /// <summary>
        /// Reads "Stock/DealCount", e.g. "7/1" after two units go back to a product made at 5 and
        /// 3.
        /// </summary>
        private static object Stock(long product) => Scalar("SELECT CONCAT(Stock,'/',DealCount) FROM O2O_Mall_Product WHERE ID=@p0", product);
    }
}
