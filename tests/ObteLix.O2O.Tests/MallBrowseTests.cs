/*
 * Exercises the resident app's mall browsing, cart, activity and comment calls end to end against
 * a live database. Each test builds its own precincts, shops, products and owners, using the
 * back-office services or direct inserts through TestDb. It then calls the matching MallAPIDao
 * method and checks the returned DataTable or the rows it wrote. Other tests' rows can share the
 * same tables. For that reason the assertions pin down fresh IDs, filter to the rows made in the
 * test, or use Contains instead of expecting exact results. Refusals are checked by the exact
 * Exception message the DAO throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObteLix.O2O.Common;
using ObteLix.O2O.Mall.Common.Enum;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.Mall.Entity;
using ObteLix.O2O.Mall.Service;
using ObteLix.O2O.Property.Service;
using Xunit;

namespace ObteLix.O2O.Tests
{
    /// <summary>
    /// The resident app's mall calls on MallAPIDao: shop and product browsing and search (J31),
    /// the shopping cart (J32), activity sign-ups (J9) and comments (J21). Shops, products,
    /// categories and precinct flags are made through the back-office services.
    /// </summary>
    public class MallBrowseTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so each test gets its own
        /// MallAPIDao. The precinct service is static, so all tests share one.
        /// </summary>
        private readonly MallAPIDao dao = new MallAPIDao();
        private static readonly PrecinctService precincts = new PrecinctService();

        // ---- helpers ----

        private static int NewPrecinct() =>
            (int)TestDb.Insert("INSERT INTO O2O_Property_Precinct(PrecinctName) VALUES (@p0)", TestDb.Unique("小区"));

        /// <summary>A shop (approved unless told otherwise), bound to the precinct when one is given.</summary>
        private static int NewShop(string lngLat = "116.397,39.908", int precinct = 0, ShopSubmitCheck check = ShopSubmitCheck.已审核, string name = null)
        {
            // The shop is saved through ShopService rather than inserted, so Save fills whatever
            // it fills. The new ID is read back from the entity afterwards. Code 100 is the
            // success code these tests expect from every service call.
            var shop = new ShopEntity { ShopName = name ?? TestDb.Unique("店"), LngLat = lngLat, IsSubmitCheck = check, CanCOD = true,
                ContactPhone = "13800000000", PayConfig = new PayConfigEntity(), WxPayConfig = new PayConfigEntity() };
            Assert.Equal(100, new ShopService().Save(shop).Code);
            if (precinct > 0)
            {
                // ChangeShopBind takes the shop IDs as a string, the same comma-list form the
                // other precinct calls take; true binds and false unbinds.
                Assert.Equal(100, precincts.ChangeShopBind(precinct, shop.ID.ToString(), true).Code);
            }
            return (int)shop.ID;
        }

        /// <summary>
        /// OriginalPrice is set one above Price. By default the product is shelved, has a stock of
        /// 10, no buy limit and no point price, so each test only states what it checks.
        /// </summary>
        private static long NewProduct(int shop, string name, decimal price, int stock = 10, int shelves = 1, int customCategory = 0, int buyLimit = 0, int pointPrice = 0, string content = "")
        {
            var product = new ProductEntity { ShopID = shop, Name = name, Price = price, OriginalPrice = price + 1, Stock = stock, IsShelves = shelves,
                ShopCustomCagtegoryID = customCategory, BuyLimit = buyLimit, PointPrice = pointPrice, PicID = 77, Content = content, Specifications = "" };
            Assert.Equal(100, new ProductService().Save(product).Code);
            return product.ID;
        }

        /// <summary>
        /// OrderID is the sort key the custom category list uses, as the categories test shows by
        /// creating order 2 before order 1.
        /// </summary>
        private static int NewCustomCategory(int shop, string name, int order = 0)
        {
            var category = new ShopCustomCagtegoryEntity { ShopID = shop, Name = name, OrderID = order };
            Assert.Equal(100, new ShopCustomCagtegoryService().Save(category).Code);
            return (int)category.ID;
        }

        /// <summary>
        /// A precinct of 0 leaves the owner without one; the cart test passes a precinct so that
        /// its discount flags apply.
        /// </summary>
        private static int NewOwner(int precinct = 0) =>
            (int)TestDb.Insert("INSERT INTO O2O_Customer_Owner(PrecinctID, NickName, MobilePhone) VALUES (@p0, @p1, '13900000000')", precinct, TestDb.Unique("业主"));

        /// <summary>An activity whose sign-up runs from now + beginHours to now + endHours (database clock).</summary>
        private static int NewActivity(string precinctList, int beginHours, int endHours, int max = 0, int cancel = 0) =>
            (int)TestDb.Insert("INSERT INTO O2O_Mall_Activity(PrecinctID, Title, MaxJoinSum, JoinBeginTime, JoinEndTime, IsCancel) VALUES (@p0, @p1, @p2, NOW() + INTERVAL @p3 HOUR, NOW() + INTERVAL @p4 HOUR, @p5)",
                precinctList, TestDb.Unique("活动"), max, beginHours, endHours, cancel);

        /// <summary>
        /// Keeps the row order, so tests can compare ordered sequences. The column defaults to
        /// ProductID because most product lists name the ID that way.
        /// </summary>
        private static List<long> Ids(DataTable table, string column = "ProductID") =>
            table.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r[column])).ToList();

        private static int Int(object value) => Convert.ToInt32(value);

        // ---- J31 browsing and search ----

        [Fact]
        public void ShopList_GivesTheApprovedShopsOfThePrecinctNearestFirst_WithinTheDistance_Paged()
        {
            int precinct = NewPrecinct();
            int near = NewShop("116.397,39.908", precinct);              // about 111 m away
            int far = NewShop("116.497,39.908", precinct, name: TestDb.Unique("远店"));  // about 8.5 km
            NewShop("116.397,39.908");                                   // not bound to the precinct
            NewShop("116.397,39.908", precinct, ShopSubmitCheck.已提交);   // not approved yet
            // The query point lies 0.001° of latitude north of the near shop, about 111 m away.
            // The far shop is 0.1° of longitude further east, about 111.32 km × cos 39.9° × 0.1 ≈
            // 8.5 km. The unbound shop and the unapproved shop are not counted, so the total is 2,
            // nearest first.
            var query = new QueryCode8040 { PrecinctID = precinct, LngLat = "116.397,39.909", PageSize = 10 };

            DataTable all = dao.Dao8040(query, out int total);
            Assert.Equal(2, total);
            Assert.Equal(new long[] { near, far }, Ids(all, "ShopID"));
            Assert.InRange(Convert.ToDecimal(all.Rows[0]["Distance"]), 100m, 125m);

            // Distace caps the distance in metres: 2000 keeps the 111 m shop and drops the 8.5 km
            // one, and the total follows the filter down to 1.
            query.Distace = 2000;
            Assert.Equal(new long[] { near }, Ids(dao.Dao8040(query, out total), "ShopID"));
            Assert.Equal(1, total);

            // A Distace of 0 lifts the cap again. PageIndex is zero-based, so with one row per
            // page, index 1 holds the second-nearest shop while the total stays 2.
            query.Distace = 0;
            query.PageSize = 1;
            query.PageIndex = 1;
            Assert.Equal(new long[] { far }, Ids(dao.Dao8040(query, out total), "ShopID"));
            Assert.Equal(2, total);

            query.PageIndex = 0;
            // The keyword matches only the far shop's name, so the search narrows the same
            // precinct list to that one row.
            query.Keyword = "远店";
            Assert.Equal(new long[] { far }, Ids(dao.Dao8040(query, out total), "ShopID"));
        }

        [Fact]
        public void ShopDetail_CountsShelvedProductsAndSignedOrders_AndRefusesACancelledShop()
        {
            int shop = NewShop();
            NewProduct(shop, "在售", 1);
            NewProduct(shop, "下架", 1, shelves: 0);
            TestDb.Insert("INSERT INTO O2O_Mall_ShopDistributionWay(ShopID, DistributionWayTypeName, DistributionWayFee) VALUES (@p0, '送货上门', 5)", shop);
            // Only the status-4 order counts towards ShopSalesCount, and only the shelved product
            // counts towards ShopProductCount, so both come out as 1.
            TestDb.Insert("INSERT INTO O2O_Mall_Order(ShopID, OrderNo, OrderStatus) VALUES (@p0, 'a', 4), (@p0, 'b', 1)", shop);

            DataRow row = dao.Dao8041(new QueryCode8041 { ShopID = shop }).Rows[0];
            Assert.Equal(1, Int(row["ShopProductCount"]));
            Assert.Equal(1, Int(row["ShopSalesCount"]));
            Assert.Equal(1, Int(row["CanCOD"]));
            Assert.Contains("送货上门", row["RunInfo"].ToString());

            int gone = NewShop();
            // A shop cancelled through ShopService is treated as absent: the detail call throws a
            // plain Exception carrying the message the app shows.
            new ShopService().Cancel(gone);
            Assert.Equal("该门店不存在！", Assert.Throws<Exception>(() => dao.Dao8041(new QueryCode8041 { ShopID = gone })).Message);
        }

        [Fact]
        public void Categories_ShopTypesWithLevels_CustomCategoriesOfAShop_AndThePrecinctsHotOnes()
        {
            var parent = new ShopCategoryEntity { TypeName = TestDb.Unique("类") };
            new ShopCategoryService().Save(parent);
            var child = new ShopCategoryEntity { TypeName = TestDb.Unique("子类"), ParentID = parent.ID };
            new ShopCategoryService().Save(child);
            // Dao8058 takes a QueryCode8044 and returns every shop type with a Level derived from
            // its parent link: 1 for the top type, 2 for its child.
            DataTable types = dao.Dao8058(new QueryCode8044());
            Assert.Equal(1, Int(types.Select("ID = " + parent.ID)[0]["Level"]));
            Assert.Equal(2, Int(types.Select("ID = " + child.ID)[0]["Level"]));

            var productParent = new ProductCategoryEntity { Name = TestDb.Unique("品类") };
            new ProductCategoryService().Save(productParent);
            var productChild = new ProductCategoryEntity { Name = TestDb.Unique("子品类"), ParentID = productParent.ID };
            new ProductCategoryService().Save(productChild);
            // Dao8082 returns the whole product category list, so the child row is picked out by
            // its CategoryID and checked for its parent.
            DataRow childRow = dao.Dao8082(new QueryCode8082()).Select("CategoryID = " + productChild.ID)[0];
            Assert.Equal(productParent.ID, Convert.ToInt64(childRow["ParentID"]));

            int precinct = NewPrecinct();
            int shop = NewShop(precinct: precinct);
            // The categories are made with order 2 first and order 1 second. Listing by OrderID
            // rather than by creation puts the later one first.
            int second = NewCustomCategory(shop, "蔬菜", 2);
            int first = NewCustomCategory(shop, "水果", 1);
            Assert.Equal(new long[] { first, second }, Ids(dao.Dao8044(new QueryCode8044 { ShopID = shop }), "ShopCustomCategoryID"));

            // Both categories are flagged hot and then the first is unflagged, so the precinct's
            // hot list keeps only the second, together with the shop it belongs to.
            precincts.ChangeCagtegoryHot(precinct, first + "," + second, true);
            precincts.ChangeCagtegoryHot(precinct, first.ToString(), false);
            DataTable hot = dao.Dao8052(new QueryCode8052 { PrecinctID = precinct });
            Assert.Equal(new long[] { second }, Ids(hot, "ShopCustomCategoryID"));
            Assert.Equal(shop, Int(hot.Rows[0]["ShopID"]));

            // A shop ID that matches no shop makes the custom category call throw the same
            // missing-shop message as the cancelled shop's detail.
            Assert.Equal("该门店不存在！", Assert.Throws<Exception>(() => dao.Dao8044(new QueryCode8044 { ShopID = -1 })).Message);
        }

        [Fact]
        public void ProductsOfAShop_OnlyShelvedOnes_ByCustomCategory_WithTheOwnersCartCount()
        {
            int shop = NewShop();
            int fruit = NewCustomCategory(shop, "水果");
            long dear = NewProduct(shop, "车厘子", 30, customCategory: fruit);
            long cheap = NewProduct(shop, "橘子", 3, customCategory: fruit);
            NewProduct(shop, "白菜", 2);
            NewProduct(shop, "下架的梨", 4, shelves: 0, customCategory: fruit);
            long cancelled = NewProduct(shop, "作废的桃", 4, customCategory: fruit);
            // Cancel removes the product from the listing even though it is still shelved and in
            // the fruit category.
            new ProductService().Cancel((int)cancelled, 1);
            int owner = NewOwner();
            // The cart row is what lets the product list carry the owner's own count for each
            // product.
            TestDb.Insert("INSERT INTO O2O_Mall_ShoppingCart(OwnerID, ShopID, ProductID, ProductCount) VALUES (@p0, @p1, @p2, 3)", owner, shop, dear);

            // With OrderBy 2 the list comes out cheapest first: the product at 3 before the one at
            // 30. Of the four fruit products, only these two are shelved and not cancelled, so the
            // total is 2.
            var query = new QueryCode8045 { OwnerID = owner, ShopID = shop, ShopCustomCategoryID = fruit, OrderBy = 2, PageSize = 10 };
            DataTable list = dao.Dao8045(query, out int total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { cheap, dear }, Ids(list));
            // ProductCount is the owner's cart quantity: 3 for the dear product and absent from
            // the cheap one. The category name column is spelt ShopCustoCatetoryName in the
            // result.
            Assert.Equal(3, Int(list.Rows[1]["ProductCount"]));
            Assert.Equal("水果", list.Rows[0]["ShopCustoCatetoryName"]);

            // A category of 0 lists the whole shop. The order is 2, 3, 30, so the second page of
            // two holds only the dear product while the total is 3.
            query.ShopCustomCategoryID = 0;
            query.PageSize = 2;
            query.PageIndex = 1;
            Assert.Equal(new[] { dear }, Ids(dao.Dao8045(query, out total)));
            Assert.Equal(3, total);
        }

        [Fact]
        public void KeywordSearch_FindsEverySegmentedWord_OnShelfOnly_WithinTheDistance()
        {
            int shop = NewShop("116.397,39.908");
            long apple = NewProduct(shop, "红富士苹果", 5);
            long banana = NewProduct(shop, "海南香蕉", 6);
            NewProduct(shop, "砀山梨", 4);
            NewProduct(shop, "下架苹果", 4, shelves: 0);

            // The keyword holds two words run together, and each is matched separately. The
            // off-shelf apple is left out and the pear matches neither word. The order is not
            // asserted, so the IDs are sorted before comparing.
            var query = new QueryCode8046 { ShopID = shop, Keyword = "苹果香蕉", PageSize = 10 };
            DataTable found = dao.Dao8046(query, out int total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { apple, banana }, Ids(found).OrderBy(i => i));

            // With a location and a 500 m limit, both products of the shop 111 m away still match,
            // and each row carries a Distance in metres of about 111.
            query.LngLat = "116.397,39.909";
            query.Distance = 500;
            found = dao.Dao8046(query, out total);
            Assert.Equal(2, total);
            Assert.InRange(Int(found.Rows[0]["Distance"]), 100, 125);
            // Moving the query point 0.1° east puts the shop about 8.5 km off, beyond 500 m, so
            // the search finds nothing and the total is 0.
            query.LngLat = "116.497,39.909";
            Assert.Empty(dao.Dao8046(query, out total).Rows);
            Assert.Equal(0, total);
        }

        [Fact]
        public void ProductDetail_AndRichText_OfAShelvedProduct_AndAnOffShelfOneIsRefused()
        {
            int shop = NewShop();
            long product = NewProduct(shop, "牛奶", 9, stock: 12, pointPrice: 50, content: "<p>鲜奶</p>");
            // The pay config rows are inserted as type 4 then type 1. The detail joins them into
            // PayTypes in ascending order, "1,4".
            TestDb.Insert("INSERT INTO Wygl_System_PayConfig(ShopID, PayType) VALUES (@p0, 4), (@p0, 1)", shop);

            // ProductCount in the detail is the product's stock, 12, not a cart quantity.
            DataRow row = dao.Dao8047(new QueryCode8047 { ProductID = product }).Rows[0];
            Assert.Equal(shop, Int(row["ShopID"]));
            Assert.Equal(12, Int(row["ProductCount"]));
            Assert.Equal(50, Int(row["PointPrice"]));
            Assert.Equal("1,4", row["PayTypes"]);
            // Dao8048 with Type 4 and the product's ID returns the product's rich text content;
            // type 4 is also the product type in the comment tests.
            Assert.Equal("<p>鲜奶</p>", dao.Dao8048(new QueryCode8048 { TargetID = (int)product, Type = 4 }).Rows[0]["Content"]);

            // ChangeStatus with shelf status 0 takes the product off the shelf, after which the
            // detail call refuses it.
            new ProductService().ChangeStatus(product.ToString(), 0, 1);
            Assert.Equal("该商品不存在或已下架！", Assert.Throws<Exception>(() => dao.Dao8047(new QueryCode8047 { ProductID = product })).Message);
        }

        [Fact]
        public void PrecinctLists_HotProductsAndShops_DiscountAndPointsProducts()
        {
            int precinct = NewPrecinct();
            int shop = NewShop(precinct: precinct);
            int otherShop = NewShop();
            long hot = NewProduct(shop, "热卖", 1);
            long discount = NewProduct(shop, "特价", 1);
            long points = NewProduct(shop, "积分", 1, pointPrice: 100);
            long unbound = NewProduct(otherShop, "积分2", 1, pointPrice: 100);
            long offShelf = NewProduct(shop, "下架热卖", 1, shelves: 0);
            // Hot is set on three products and then taken off the discount one. The hot list
            // returns only hot: the off-shelf product is dropped even though it is flagged.
            precincts.ChangeProductHot(precinct, hot + "," + offShelf + "," + discount, true);
            precincts.ChangeProductHot(precinct, discount.ToString(), false);
            // The discount flag is separate from hot, so the discount product reaches the discount
            // list after being unflagged as hot.
            precincts.ChangeProductDiscount(precinct, discount.ToString(), true);
            // Both shops are flagged hot and the unbound one is unflagged, so only the bound shop
            // remains in the hot shop list.
            precincts.ChangeShopHot(precinct, shop + "," + otherShop, true);
            precincts.ChangeShopHot(precinct, otherShop.ToString(), false);

            Assert.Equal(new[] { hot }, Ids(dao.Dao8050(new QueryCode8050 { PrecinctID = precinct })));
            Assert.Equal(new[] { discount }, Ids(dao.Dao8076(new QueryCode8076 { PrecinctID = precinct })));
            // By precinct, the points list holds only products with a point price from shops bound
            // to it. Asking by ShopID reaches the unbound shop's points product instead.
            Assert.Equal(new[] { points }, Ids(dao.Dao8110(new QueryCode8110 { PrecinctID = precinct })));
            Assert.Contains(unbound, Ids(dao.Dao8110(new QueryCode8110 { ShopID = otherShop })));
            Assert.Equal(new long[] { shop }, Ids(dao.Dao8051(new QueryCode8051 { PrecinctID = precinct }), "ShopID"));
        }

        // ---- J32 shopping cart ----

        [Fact]
        public void Cart_AddingTwiceAddsUp_ListsByShop_CountsAndTotals_ModifyAndRemove()
        {
            int precinct = NewPrecinct();
            int owner = NewOwner(precinct);
            int shopA = NewShop();
            int shopB = NewShop();
            long apple = NewProduct(shopA, "苹果", 5);
            long special = NewProduct(shopA, "特价鸡蛋", 2);
            long milk = NewProduct(shopB, "牛奶", 3);
            // The egg product is flagged as a discount in the owner's precinct, which changes how
            // it is counted in the totals below.
            precincts.ChangeProductDiscount(precinct, special.ToString(), true);

            dao.Dao8049(new QueryCode8049 { OwnerID = owner, ShopID = shopA, ProductID = apple, ProductCount = "2" });
            // Adding the same product again adds to the existing cart line instead of making a
            // second one: 2 + 3 = 5 apples, 5 × 5 = 25.
            DataRow added = dao.Dao8049(new QueryCode8049 { OwnerID = owner, ShopID = shopA, ProductID = apple, ProductCount = "3" }).Rows[0];
            Assert.Equal(5, Int(added["ProductCount"]));
            Assert.Equal(25m, Convert.ToDecimal(added["TotalPrice"]));
            dao.Dao8049(new QueryCode8049 { OwnerID = owner, ShopID = shopA, ProductID = special, ProductCount = "4" });
            dao.Dao8049(new QueryCode8049 { OwnerID = owner, ShopID = shopB, ProductID = milk, ProductCount = "1" });

            DataTable cart = dao.Dao8053(new QueryCode8053 { OwnerID = owner });
            Assert.Equal(new[] { apple, special, milk }, Ids(cart));
            // Confirms that the two adds left exactly one cart row for the apple.
            Assert.Equal(1, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM O2O_Mall_ShoppingCart WHERE OwnerID = @p0 AND ProductID = @p1", owner, apple)));
            // Dao8055 narrows the cart to one shop; Dao8057 gives the quantity of one product.
            Assert.Equal(new[] { milk }, Ids(dao.Dao8055(new QueryCode8055 { OwnerID = owner, ShopID = shopB })));
            Assert.Equal(5, Int(dao.Dao8057(new QueryCode8057 { OwnerID = owner, ProductID = apple }).Rows[0]["ProductCount"]));

            DataRow totalA = dao.Dao8068(new QueryCode8068 { OwnerID = owner }).Select("ShopID = " + shopA)[0];
            Assert.Equal(6, Int(totalA["TotalCount"]));              // 5 apples + the discount product as one
            // TotalPrice still charges all four discount items: 5 × 5 + 4 × 2 = 33, although
            // TotalCount counts that line once.
            Assert.Equal(33m, Convert.ToDecimal(totalA["TotalPrice"]));

            // Dao8054 sets the quantity rather than adding to it, so the apple goes from 5 to 1. A
            // count of 0 deletes the milk line from the cart.
            dao.Dao8054(new QueryCode8054 { OwnerID = owner, ProductID = apple, ProductCount = 1 });
            dao.Dao8054(new QueryCode8054 { OwnerID = owner, ProductID = milk, ProductCount = 0 });
            Assert.Equal(1, Int(dao.Dao8057(new QueryCode8057 { OwnerID = owner, ProductID = apple }).Rows[0]["ProductCount"]));
            Assert.Equal(new[] { apple, special }, Ids(dao.Dao8053(new QueryCode8053 { OwnerID = owner })));
        }

        [Fact]
        public void Cart_RefusesBadCountsStockBuyLimitOffShelfAndMissingLines()
        {
            int owner = NewOwner();
            int shop = NewShop();
            long limited = NewProduct(shop, "限购", 1, stock: 10, buyLimit: 3);
            long scarce = NewProduct(shop, "紧俏", 1, stock: 2);
            long offShelf = NewProduct(shop, "下架", 1, shelves: 0);

            // Wraps a Dao8049 call that must throw and compares its message. ProductCount is a
            // string, so malformed input can be tried.
            Action<long, string, string> refused = (product, count, message) => Assert.Equal(message, Assert.Throws<Exception>(
                () => dao.Dao8049(new QueryCode8049 { OwnerID = owner, ShopID = shop, ProductID = product, ProductCount = count })).Message);
            // The count is parsed from text: a non-number and zero both get the same bad-count
            // refusal.
            refused(scarce, "abc", "商品数量不正确！");
            refused(scarce, "0", "商品数量不正确！");
            // Three units against a stock of 2 is refused for lack of stock.
            refused(scarce, "3", "商品库存不足！");
            refused(offShelf, "1", "该商品不存在或已下架！");
            // The buy limit counts what is already in the cart: 2 held plus 2 more makes 4, over
            // the limit of 3.
            dao.Dao8049(new QueryCode8049 { OwnerID = owner, ShopID = shop, ProductID = limited, ProductCount = "2" });
            refused(limited, "2", "该商品每人限购3件！");
            // The product belongs to the first shop, so naming a new shop with it is refused.
            Assert.Equal("该商品不属于此门店！", Assert.Throws<Exception>(() => dao.Dao8049(
                new QueryCode8049 { OwnerID = owner, ShopID = NewShop(), ProductID = scarce, ProductCount = "1" })).Message);

            // Setting the quantity to 4 in place is checked against the same limit of 3.
            Assert.Equal("该商品每人限购3件！", Assert.Throws<Exception>(() => dao.Dao8054(
                new QueryCode8054 { OwnerID = owner, ProductID = limited, ProductCount = 4 })).Message);
            // Every add of the scarce product was refused, so there is no cart line to modify.
            Assert.Equal("购物车中没有该商品！", Assert.Throws<Exception>(() => dao.Dao8054(
                new QueryCode8054 { OwnerID = owner, ProductID = scarce, ProductCount = 1 })).Message);
            // The refused calls left the limited product's line at the 2 first added.
            Assert.Equal(2, Int(dao.Dao8057(new QueryCode8057 { OwnerID = owner, ProductID = limited }).Rows[0]["ProductCount"]));
        }

        // ---- J9 activities ----

        [Fact]
        public void Activity_ListedForThePrecinct_JoinShowsInDetailAndList_CancelFreesThePlace()
        {
            int precinct = NewPrecinct();
            int owner = NewOwner(precinct);
            // PrecinctID holds a comma list of precinct IDs. "3," followed by the new precinct
            // includes it, while "0" is listed for every precinct in this test.
            int open = NewActivity("3," + precinct, -1, 24, max: 5);
            int everywhere = NewActivity("0", -1, 24);
            int upcoming = NewActivity(precinct.ToString(), 24, 48);
            int elsewhere = NewActivity("3", -1, 24);
            int cancelled = NewActivity(precinct.ToString(), -1, 24, cancel: 1);
            // Other tests leave activities in the same table, especially ones open to precinct
            // "0", so the lists are filtered to the ones made here.
            var mine = new long[] { open, everywhere, upcoming, elsewhere, cancelled };
            Func<int, int, List<long>> list = (queryType, joinStatus) => Ids(dao.Dao8091(new QueryCode8091
                { PrecinctID = precinct, OwnerID = owner, QueryType = queryType, JoinStatus = joinStatus }), "ID").Where(mine.Contains).ToList();

            // QueryType 0 gives activities whose sign-up is open now in this precinct. The
            // upcoming one starts in 24 hours, the elsewhere one lacks the precinct and the
            // cancelled one is flagged, so none of these three appear.
            Assert.Equal(new long[] { open, everywhere }, list(0, 0).OrderBy(i => i));
            Assert.Equal(new long[] { upcoming }, list(1, 0));

            // Signing up stores the contact details on the owner-activity relation row and raises
            // CurrentJoinSum.
            dao.Dao8090(new QueryCode8090 { ActivityID = open, OwnerID = owner, ContactName = "张三", ContactMobile = "13900000000", Memo = "两人" });
            DataRow detail = dao.Dao8089(new QueryCode8089 { ActivityID = open, OwnerID = owner }).Rows[0];
            Assert.Equal(1, Int(detail["IsJoin"]));
            Assert.Equal(1, Int(detail["CurrentJoinSum"]));
            Assert.Equal("张三", TestDb.Scalar("SELECT ContactName FROM O2O_Mall_ActivityOwnerRelation WHERE ActivityID = @p0 AND OwnerID = @p1", open, owner));
            // With QueryType 9, JoinStatus 3 returns the activity the owner joined. JoinStatus 2
            // returns the visible ones not joined, whether open or upcoming. The elsewhere and
            // cancelled activities appear in neither.
            Assert.Equal(new long[] { open }, list(9, 3));
            Assert.Equal(new long[] { everywhere, upcoming }, list(9, 2).OrderBy(i => i));

            // Cancelling the sign-up clears IsJoin and takes CurrentJoinSum back from 1 to 0.
            dao.Dao8092(new QueryCode8092 { ActivityID = open, OwnerID = owner });
            detail = dao.Dao8089(new QueryCode8089 { ActivityID = open, OwnerID = owner }).Rows[0];
            Assert.Equal(0, Int(detail["IsJoin"]));
            Assert.Equal(0, Int(detail["CurrentJoinSum"]));
        }

        [Fact]
        public void Activity_RefusesJoiningTwiceCancelledEndedNotStartedOrFull_AndCancellingWithoutSignUp()
        {
            int owner = NewOwner();
            // A one-place activity lets a second owner run into the full check once the first
            // owner has joined.
            int open = NewActivity("0", -1, 24, max: 1);
            Func<int, int, string> join = (activity, who) => Assert.Throws<Exception>(
                () => dao.Dao8090(new QueryCode8090 { ActivityID = activity, OwnerID = who })).Message;

            dao.Dao8090(new QueryCode8090 { ActivityID = open, OwnerID = owner });
            Assert.Equal("您已报名该活动，不能重复报名！", join(open, owner));
            Assert.Equal("活动报名人数已满！", join(open, NewOwner()));
            Assert.Equal("该活动已取消！", join(NewActivity("0", -1, 24, cancel: 1), owner));
            // A window from 48 to 24 hours ago has ended; one starting in 24 hours has not begun.
            Assert.Equal("活动报名已结束！", join(NewActivity("0", -48, -24), owner));
            Assert.Equal("活动报名尚未开始！", join(NewActivity("0", 24, 48), owner));
            // None of the refused sign-ups counted, so the join sum stays at the single successful
            // one.
            Assert.Equal(1, Int(TestDb.Scalar("SELECT CurrentJoinSum FROM O2O_Mall_Activity WHERE ID = @p0", open)));

            Assert.Equal("您尚未报名该活动！", Assert.Throws<Exception>(
                () => dao.Dao8092(new QueryCode8092 { ActivityID = open, OwnerID = NewOwner() })).Message);
            // The detail call refuses a cancelled activity outright instead of returning it with a
            // flag.
            Assert.Equal("该活动不存在或已取消！", Assert.Throws<Exception>(
                () => dao.Dao8089(new QueryCode8089 { ActivityID = NewActivity("0", -1, 24, cancel: 1), OwnerID = owner })).Message);
        }

        // ---- J21 comments ----

        [Fact]
        public void Comment_OnABoughtProduct_IsListedNewestFirst_MarksTheOrderLine_AndEarnsPoints()
        {
            // Adds the comment-points setting with a value of 2 only when no row for that key
            // exists. The value is then read back, since an existing row may hold another value.
            TestDb.Scalar("INSERT INTO O2O_Customer_Point_Setting(SettingName, SettingKey, SettingValue) SELECT '商品评论积分', 'ReplyProductPoint', 2 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM O2O_Customer_Point_Setting WHERE SettingKey = 'ReplyProductPoint')");
            int points = Int(TestDb.Scalar("SELECT MAX(SettingValue) FROM O2O_Customer_Point_Setting WHERE SettingKey = 'ReplyProductPoint'"));
            int owner = NewOwner();
            int shop = NewShop();
            long product = NewProduct(shop, "面包", 6);
            // The order is in status 4, which the order tests reach as signed for. The detail row
            // is the order line that the comment should mark.
            long order = TestDb.Insert("INSERT INTO O2O_Mall_Order(ShopID, OwnerID, OrderNo, OrderStatus) VALUES (@p0, @p1, 'c', 4)", shop, owner);
            long line = TestDb.Insert("INSERT INTO O2O_Mall_OrderDetail(OrderID, ProductID, Price, `Count`) VALUES (@p0, @p1, 6, 1)", order, product);
            // The older comment is a day back and inserted directly, so it does not touch the
            // product's CommentCount.
            TestDb.Insert("INSERT INTO O2O_System_Comment(TypeID, TargetID, Score, Content, CreateUserID, CreateTime) VALUES (4, @p0, 3, '旧评', @p1, NOW() - INTERVAL 1 DAY)", product, owner);

            // OrderID ties the new comment to the owner's order line for this product.
            dao.Dao8043(new QueryCode8043 { OwnerID = owner, TargetID = product, TypeID = 4, Content = "很新鲜", Score = 5, OrderID = (int)order });

            // With one row per page, newest first, page 0 holds the new comment and page 1 the
            // day-old one; the total is 2.
            var query = new QueryCode8042 { TargetID = product, TypeID = 4, PageSize = 1 };
            DataTable page = dao.Dao8042(query, out int total);
            Assert.Equal(2, total);
            Assert.Equal("很新鲜", page.Rows[0]["Content"]);
            Assert.Equal(5, Int(page.Rows[0]["Score"]));
            Assert.Equal(TestDb.Scalar("SELECT NickName FROM O2O_Customer_Owner WHERE ID = @p0", owner), page.Rows[0]["NickName"]);
            query.PageIndex = 1;
            Assert.Equal("旧评", dao.Dao8042(query, out total).Rows[0]["Content"]);

            Assert.Equal(1, Int(TestDb.Scalar("SELECT IsCommented FROM O2O_Mall_OrderDetail WHERE ID = @p0", line)));
            // CommentCount is 1 because only the comment made through Dao8043 raised it.
            Assert.Equal(1, Int(TestDb.Scalar("SELECT CommentCount FROM O2O_Mall_Product WHERE ID = @p0", product)));
            // A new owner starts without points, so the total equals one award of the setting's
            // value.
            Assert.Equal(points, Int(TestDb.Scalar("SELECT TotalPoint FROM O2O_Customer_Owner WHERE ID = @p0", owner)));
            // RecommendIndex follows the average score: (3 + 5) / 2 = 4.
            Assert.Equal(4, Int(dao.Dao8047(new QueryCode8047 { ProductID = product }).Rows[0]["RecommendIndex"]));
        }

        [Fact]
        public void Comment_RefusesAnUnknownOwnerBadTypeOrScoreAndAMissingTarget()
        {
            int owner = NewOwner();
            int shop = NewShop();
            Func<int, long, int, int, string> add = (who, target, type, score) => Assert.Throws<Exception>(() => dao.Dao8043(
                new QueryCode8043 { OwnerID = who, TargetID = target, TypeID = type, Score = score, Content = "x" })).Message;

            // Type 3 is aimed at the shop's ID. The owner, type, score and target checks each
            // refuse with their own message.
            Assert.Equal("该业主不存在！", add(-1, shop, 3, 5));
            Assert.Equal("评价类型不正确！", add(owner, shop, 9, 5));
            Assert.Equal("评分必须在1到5之间！", add(owner, shop, 3, 0));
            Assert.Equal("评价对象不存在！", add(owner, -1, 4, 5));
            // No refused call wrote a comment or raised the shop's CommentCount.
            Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM O2O_System_Comment WHERE CreateUserID = @p0", owner)));
            Assert.Equal(0, Int(TestDb.Scalar("SELECT CommentCount FROM O2O_Mall_Shop WHERE ID = @p0", shop)));
        }
    }
}
