/*
 * Drives the app's order flow through MallAPIDao: cart lines become orders, the balance and the
 * payment notification settle them, and owners list, change, cancel, hide and refund them. Shops,
 * products, owners, addresses and delivery ways are inserted directly with TestDb. AddToCart and
 * Place then go through the same DAO calls the app uses. Assertions read the order, product, owner
 * and ledger rows back with SQL, so each step's effect on stock, balance and status is checked.
 * Stock is taken when an order is paid or set to cash on delivery, not when it is placed. Refusals
 * are matched on the exact Exception message.
 */
using System;
using System.Data;
using System.Linq;
using ObteLix.O2O.Common;
using ObteLix.O2O.Mall.Common.Enum;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.Mall.Service;
using ObteLix.O2O.Property.Dao;
using Xunit;

namespace ObteLix.O2O.Tests
{
    /// <summary>
    /// The resident app's order calls on MallAPIDao (J33: placing, paying, tracking), the app side
    /// of the pay configuration (J2: Dao8065, CompanyDao.Dao8071) and the balance refund step of
    /// the back-office order workflow (J8).
    /// </summary>
    public class MallOrderTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own MallAPIDao.
        /// </summary>
        private readonly MallAPIDao dao = new MallAPIDao();

        // ---- helpers ----

        private static int NewShop(string phone = "13800000000", string useAlipayDefault = "")
        {
            // Inserted directly as already approved (IsSubmitCheck 2). UseAlipayDefault lets a
            // shop use the platform's shared pay row instead of its own.
            return (int)TestDb.Insert("INSERT INTO O2O_Mall_Shop(ShopName, ContactPhone, IsSubmitCheck, ShopType, UseAlipayDefault) VALUES (@p0, @p1, 2, 1, @p2)",
                TestDb.Unique("店"), phone, useAlipayDefault);
        }

        private static long NewProduct(int shop, decimal price, int stock)
        {
            // Always shelved with DealCount 0, so the sales sum checked after payment counts from
            // zero.
            return TestDb.Insert("INSERT INTO O2O_Mall_Product(ShopID, Name, Price, Stock, DealCount, IsShelves, PicID) VALUES (@p0, @p1, @p2, @p3, 0, 1, 77)",
                shop, TestDb.Unique("商品"), price, stock);
        }

        private static int NewOwner(decimal balance)
        {
            // OwnerName is what Dao8071 later returns as CustomerName.
            return (int)TestDb.Insert("INSERT INTO O2O_Customer_Owner(NickName, OwnerName, TotalBalance) VALUES (@p0, '李四', @p1)", TestDb.Unique("业主"), balance);
        }

        private static int NewAddress(int owner)
        {
            return (int)TestDb.Insert("INSERT INTO O2O_Customer_DeliveryAddress(OwnerID, ContactName, ContactPhone, Address) VALUES (@p0, '张三', '13700000000', '幸福路1号')", owner);
        }

        private static int NewWay(int shop, decimal fee)
        {
            // The way's fee is added to the goods when an order is placed with it.
            return (int)TestDb.Insert("INSERT INTO O2O_Mall_ShopDistributionWay(ShopID, Category, CategoryName, DistributionWayTypeName, DistributionWayFee) VALUES (@p0, 1, '送货上门', '快递', @p1)", shop, fee);
        }

        /// <summary>Puts the product in the owner's cart as the app does (8049); the cart row's ID.</summary>
        private long AddToCart(int owner, int shop, long product, int count)
        {
            dao.Dao8049(new QueryCode8049 { OwnerID = owner, ShopID = shop, ProductID = product, ProductCount = count.ToString() });
            // Reads the cart row's ID back. There is one row per owner and product, because adding
            // again sums into the existing row.
            return Convert.ToInt64(TestDb.Scalar("SELECT ID FROM O2O_Mall_ShoppingCart WHERE OwnerID = @p0 AND ProductID = @p1", owner, product));
        }

        private DataTable Place(int owner, string cartIds, decimal useBalance, int payMold = 0, int address = 0, int way = 0)
        {
            // The delivery date and times are fixed, and the order detail shows them joined as
            // "2030-01-02 09:00-11:30". Address and way default to 0, meaning none.
            return dao.Dao8060(new QueryCode8060
            {
                ShoppingCartIDS = cartIds, OwnerID = owner, OwnerDeliveryAddressID = address, DistributionWayID = way,
                DistributionType = 1, DistributionStartDate = "2030-01-02", DistributionStartTime = "09:00", DistributionEndTime = "11:30",
                Remark = "放门口", PayMold = payMold, UseBalance = useBalance
            });
        }

        /// <summary>Places an order of one product from the cart; its OrderID.</summary>
        private long PlaceOne(int owner, int shop, long product, int count, decimal useBalance, int payMold = 0)
        {
            // One product from one shop makes one order, so the first row's OrderID is the order.
            return Convert.ToInt64(Place(owner, AddToCart(owner, shop, product, count).ToString(), useBalance, payMold).Rows[0]["OrderID"]);
        }

        private static object Cell(string sql, params object[] values)
        {
            return TestDb.Scalar(sql, values);
        }

        private static decimal Balance(int owner)
        {
            return Convert.ToDecimal(Cell("SELECT TotalBalance FROM O2O_Customer_Owner WHERE ID = @p0", owner));
        }

        private static int Stock(long product)
        {
            return Convert.ToInt32(Cell("SELECT Stock FROM O2O_Mall_Product WHERE ID = @p0", product));
        }

        private static int Status(long order)
        {
            return Convert.ToInt32(Cell("SELECT OrderStatus FROM O2O_Mall_Order WHERE ID = @p0", order));
        }

        private static string OrderNo(long order)
        {
            return Convert.ToString(Cell("SELECT OrderNo FROM O2O_Mall_Order WHERE ID = @p0", order));
        }

        private static int Count(string sql, params object[] values)
        {
            return Convert.ToInt32(Cell(sql, values));
        }

        private static string Refusal(Func<object> call)
        {
            // Assert.Throws<Exception> passes only when exactly Exception is thrown, not a
            // subclass, so each refusal must come as a plain Exception.
            return Assert.Throws<Exception>(call).Message;
        }

        // ---- J33 the app's order run ----

        [Fact]
        public void OrderRun_CartToPaidOrderThenTracking()
        {
            int shop = NewShop();
            long p1 = NewProduct(shop, 10.50m, 5), p2 = NewProduct(shop, 3m, 10);
            int owner = NewOwner(50m), address = NewAddress(owner), way = NewWay(shop, 5m);
            string cart = AddToCart(owner, shop, p1, 2) + "," + AddToCart(owner, shop, p2, 3);

            // goods 21 + 9, delivery 5: 35, of which 20 from the balance
            DataTable placed = Place(owner, cart, 20m, address: address, way: way);
            // All cart lines come from one shop, so placing makes exactly one order.
            long order = Convert.ToInt64(((DataRow)Assert.Single(placed.Rows))["OrderID"]);
            DataRow row = TestDb.Table("SELECT * FROM O2O_Mall_Order WHERE ID = @p0", order).Rows[0];
            Assert.Equal(placed.Rows[0]["OrderNo"].ToString(), row["OrderNo"].ToString());
            Assert.Equal(1, Convert.ToInt32(row["OrderStatus"]));
            // The order waits for payment in status 1, with ChargeSum 35 − 20 = 15 left to pay.
            Assert.Equal(15m, Convert.ToDecimal(row["ChargeSum"]));
            Assert.Equal(20m, Convert.ToDecimal(row["UseBalance"]));
            Assert.Equal("张三", row["OrderContactName"]);
            // Placing leaves the stock at 5 and 10; it is taken only on payment.
            Assert.Equal(new[] { 5, 10 }, new[] { Stock(p1), Stock(p2) });
            Assert.Equal(30m, Balance(owner));
            DataRow ledger = TestDb.Table("SELECT * FROM O2O_Customer_Process_Record WHERE OwnerID = @p0", owner).Rows.Cast<DataRow>().Single();
            // One ledger row records the deduction: −20 from 50, leaving 30.
            Assert.Equal(new[] { -20m, 50m, 30m }, new[] { "ProcessNum", "ProcessOriginNum", "ProcessAfterNum" }.Select(c => Convert.ToDecimal(ledger[c])));
            // The settled cart lines are removed, and the status history gets its first,
            // awaiting-payment entry.
            Assert.Equal(0, Count("SELECT COUNT(1) FROM O2O_Mall_ShoppingCart WHERE OwnerID = @p0", owner));
            Assert.Equal(1, Count("SELECT COUNT(1) FROM O2O_Mall_OrderStatusDetail WHERE OrderID = @p0 AND OrderStatus = 1", order));

            // 8084: pay by Alipay, 5 more from the balance
            dao.Dao8084(new QueryCode8084 { OwnerID = owner, OrderID = (int)order, PayType = 1, ChargeSum = 10m, UseBalance = 25m });
            // Raising UseBalance from 20 to 25 takes 5 more (30 → 25), and ChargeSum becomes 35 −
            // 25 = 10.
            Assert.Equal(25m, Balance(owner));
            Assert.Equal(10m, Convert.ToDecimal(Cell("SELECT ChargeSum FROM O2O_Mall_Order WHERE ID = @p0", order)));

            // the gateway notifies twice: paid once
            string tradeNo = TestDb.Unique("T");
            // The first success notification pays the order and returns 100. The repeat with the
            // same trade number returns 0 and changes nothing.
            Assert.Equal(100, dao.OrderCharge(OrderNo(order), tradeNo, "TRADE_SUCCESS"));
            Assert.Equal(0, dao.OrderCharge(OrderNo(order), tradeNo, "TRADE_SUCCESS"));
            Assert.Equal(2, Status(order));
            Assert.Equal(tradeNo, Cell("SELECT PayCode FROM O2O_Mall_Order WHERE ID = @p0", order));
            // Payment takes the stock, 5 − 2 = 3 and 10 − 3 = 7, and adds 2 + 3 = 5 to DealCount.
            Assert.Equal(new[] { 3, 7 }, new[] { Stock(p1), Stock(p2) });
            Assert.Equal(5, Count("SELECT SUM(DealCount) FROM O2O_Mall_Product WHERE ID IN (@p0, @p1)", p1, p2));

            int total;
            // OrderStatus is a text filter, so "2" finds the paid order and "1" no longer does.
            // The list has one row per order line.
            DataTable list = dao.Dao8061(new QueryCode8061 { OwnerID = owner, OrderStatus = "2", PageIndex = 0, PageSize = 10 }, out total);
            Assert.Equal(1, total);
            Assert.Equal(new[] { p1, p2 }, list.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["ProductID"])).OrderBy(x => x));
            Assert.All(list.Rows.Cast<DataRow>(), r => Assert.Equal("待发货", r["OrderStatusName"]));
            dao.Dao8061(new QueryCode8061 { OwnerID = owner, OrderStatus = "1", PageIndex = 0, PageSize = 10 }, out total);
            Assert.Equal(0, total);

            DataTable detail = dao.Dao8062(new QueryCode8062 { OrderID = order });
            Assert.Equal(2, detail.Rows.Count);
            Assert.Equal(5m, Convert.ToDecimal(detail.Rows[0]["DistributionWayFee"]));
            Assert.Equal("2030-01-02 09:00-11:30", detail.Rows[0]["DistributionTime"]);
            Assert.Equal(tradeNo, detail.Rows[0]["PayCode"]);

            DataTable history = dao.Dao8064(new QueryCode8064 { OrderID = order });
            // The history comes newest first: the awaiting-shipping entry before the
            // awaiting-payment one.
            Assert.Equal(new[] { "待发货", "待付款" }, history.Rows.Cast<DataRow>().Select(r => r["OrderStatusName"].ToString()));

            DataTable counts = dao.Dao8079(new QueryCode8079 { OwnerID = owner });
            // Dao8079 gives per-status counts for the owner; status 2 holds the one paid order.
            Assert.Equal(1, Convert.ToInt32(counts.Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["Status"]) == 2)["Count"]));
        }

        [Fact]
        public void Reservation_WaitsForTheShopAndTextsItsPhone()
        {
            string phone = TestDb.NewPhone();
            int shop = NewShop(phone);
            long product = NewProduct(shop, 88m, 3);
            int owner = NewOwner(0m);

            // Dao8083 makes a reservation order in status 8 for the shop without touching stock,
            // and logs a text to the shop's contact phone.
            DataTable result = dao.Dao8083(new QueryCode8083 { OwnerID = owner, ProductID = (int)product, ShopID = shop, PrecinctID = 1 });

            long order = Convert.ToInt64(result.Rows[0]["OrderID"]);
            string orderNo = result.Rows[0]["OrderNo"].ToString();
            Assert.Equal(8, Status(order));
            Assert.Equal(shop, Count("SELECT ShopID FROM O2O_Mall_Order WHERE ID = @p0", order));
            Assert.Equal(3, Stock(product));
            // The newest log row for the phone given to this shop carries the new order number.
            string sms = Convert.ToString(Cell("SELECT Message FROM System_SmsLog WHERE Mobile = @p0 ORDER BY ID DESC LIMIT 1", phone));
            Assert.Contains("订单编号：" + orderNo, sms);

            int other = NewShop();
            // Naming a shop the product does not belong to gets the same refusal as an off-shelf
            // product.
            Assert.Equal("该商品不存在或已下架！", Refusal(() => dao.Dao8083(new QueryCode8083 { OwnerID = owner, ProductID = (int)product, ShopID = other })));
            TestDb.Scalar("UPDATE O2O_Mall_Product SET Stock = 0 WHERE ID = @p0", product);
            // With the stock at 0, a reservation is refused.
            Assert.Contains("库存不足", Refusal(() => dao.Dao8083(new QueryCode8083 { OwnerID = owner, ProductID = (int)product, ShopID = shop })));
        }

        [Fact]
        public void DirectOrder_WithADeliveryWayOfTheShop()
        {
            int shop = NewShop();
            long product = NewProduct(shop, 12m, 1);
            int owner = NewOwner(0m), address = NewAddress(owner);
            NewWay(shop, 4m);

            // Dao8070 lists the shop's delivery ways; the one made above is the only one.
            DataRow way = dao.Dao8070(new QueryCode8070 { ShopID = shop }).Rows.Cast<DataRow>().Single();
            Assert.Equal("快递", way["DistributionWayTypeName"]);
            var query = new QueryCode8106 { OwnerID = owner, ProductID = (int)product, OwnerDeliveryAddressID = address, DistributionWayID = Convert.ToInt32(way["ID"]) };
            // Dao8106 orders the single product directly: 12 plus the 4 fee gives a ChargeSum of
            // 16, status 1, with stock still 1.
            long order = Convert.ToInt64(dao.Dao8106(query).Rows[0]["OrderID"]);

            Assert.Equal(1, Status(order));
            Assert.Equal(16m, Convert.ToDecimal(Cell("SELECT ChargeSum FROM O2O_Mall_Order WHERE ID = @p0", order)));
            Assert.Equal(1, Stock(product));
            Assert.Equal(100, dao.OrderCharge(OrderNo(order), TestDb.Unique("T"), "TRADE_SUCCESS"));
            Assert.Equal(0, Stock(product));
            // Payment took the last unit, so a second direct order is refused at placing.
            Assert.Contains("库存不足", Refusal(() => dao.Dao8106(query)));
        }

        [Fact]
        public void AdminCancel_OfAnUnpaidOrder_LeavesTheStock()
        {
            int shop = NewShop();
            long product = NewProduct(shop, 12m, 3);
            int owner = NewOwner(0m);
            // A direct order without an address or delivery way is still placed.
            long order = Convert.ToInt64(dao.Dao8106(new QueryCode8106 { OwnerID = owner, ProductID = (int)product }).Rows[0]["OrderID"]);

            // The back-office cancel moves the order to status 7. The unpaid order had taken no
            // stock, so 3 remain.
            Assert.Equal(100, new OrderService().ChangeStatus(order, OrderStatus.已取消, 1, "").Code);

            Assert.Equal(7, Status(order));
            Assert.Equal(3, Stock(product));
        }

        // ---- J2 pay parameters for the app ----

        [Fact]
        public void PayConfig_ForAnOrderAndWapPayInfo()
        {
            int shop = NewShop();
            int owner = NewOwner(0m);
            long order = PlaceOne(owner, shop, NewProduct(shop, 9m, 5), 1, 0m);
            string seller = TestDb.Unique("alipay") + "@shop";
            TestDb.Insert("INSERT INTO Wygl_System_PayConfig(PayType, ShopID, SellerEmail, Partner, SignType) VALUES (1, @p0, @p1, 'P001', '0001')", shop, seller);

            // Dao8065 returns the shop's own Alipay row for the order and records PayType 1 on it.
            DataTable config = dao.Dao8065(new QueryCode8065 { OrderID = order, PayType = 1 });
            Assert.Equal(seller, config.Rows[0]["SellerEmail"]);
            Assert.Equal("P001", config.Rows[0]["Partner"]);
            Assert.Equal(1, Count("SELECT PayType FROM O2O_Mall_Order WHERE ID = @p0", order));

            // The owner is linked by address to house 9001 in a precinct of a new company, and
            // that company has its own pay row.
            int company = (int)TestDb.Insert("INSERT INTO O2O_Property_Company(CompanyName, ServerAddress) VALUES (@p0, 'http://127.0.0.1:9/')", TestDb.Unique("公司"));
            int precinct = (int)TestDb.Insert("INSERT INTO O2O_Property_Precinct(CompanyID, PrecinctName) VALUES (@p0, @p1)", company, TestDb.Unique("小区"));
            TestDb.Insert("INSERT INTO O2O_Property_HouseInfo(PrecinctID, HouseID, HouseName, HouseShortName) VALUES (@p0, 9001, '1栋101', '1-101')", precinct);
            TestDb.Insert("INSERT INTO O2O_Customer_OwnerAddress(OwnerID, HouseID, PrecinctID, `Status`) VALUES (@p0, 9001, @p1, 1)", owner, precinct);
            TestDb.Insert("INSERT INTO Wygl_System_PayConfig(PayType, CompanyID, MD5Key, NWPartner, PrecinctShortName, ObtelixServeeUrl) VALUES (1, @p0, 'k123', '01', 'XQ', 'http://127.0.0.1:9/newseeserver.aspx')", company);

            // Dao8071 follows the owner's address to the company's pay row. It returns the
            // configured URL, the precinct and house short names, the owner name and the partner.
            DataRow info = new CompanyDao().Dao8071(new QueryCode8071 { OwnerID = owner }).Rows[0];
            Assert.Equal("http://127.0.0.1:9/newseeserver.aspx", info["Url"]);
            Assert.Equal(new[] { "XQ", "1-101", "李四", "01" }, new[] { "PrecinctShortName", "HouseShortName", "CustomerName", "NWPartner" }.Select(c => info[c].ToString()));
            // Sign is the MD5 of RequestData followed by the key, recomputed here in SQL, and the
            // key column itself is not returned.
            Assert.Equal(Cell("SELECT MD5(CONCAT(@p0, 'k123'))", info["RequestData"]), info["Sign"]);
            Assert.False(info.Table.Columns.Contains("MD5Key"));
        }

        [Fact]
        public void PayConfig_SharedConfigAndRefusals()
        {
            int owner = NewOwner(0m);
            int ownShop = NewShop();
            long order = PlaceOne(owner, ownShop, NewProduct(ownShop, 9m, 5), 1, 0m);
            // No pay row of type 3 exists for the shop, so that pay type is refused; an unknown
            // order is refused before that.
            Assert.Equal("该支付方式暂未开通！", Refusal(() => dao.Dao8065(new QueryCode8065 { OrderID = order, PayType = 3 })));
            Assert.Equal("该订单不存在！", Refusal(() => dao.Dao8065(new QueryCode8065 { OrderID = -1, PayType = 1 })));

            // a shop set to use the platform's shared configuration gets it, not its own row
            int shared = NewShop(useAlipayDefault: "1");
            long sharedOrder = PlaceOne(owner, shared, NewProduct(shared, 9m, 5), 1, 0m);
            // The shop's own row is inserted yet ignored, because the shop uses the shared
            // configuration.
            TestDb.Insert("INSERT INTO Wygl_System_PayConfig(PayType, ShopID, SellerEmail) VALUES (1, @p0, 'own@shop')", shared);
            TestDb.Insert("INSERT INTO Wygl_System_PayConfig(PayType, ShopID, PrecinctID, CompanyID, SellerEmail) VALUES (1, 0, 0, 0, @p0)", TestDb.Unique("platform"));
            // Other runs may have added platform rows (all three owner IDs 0), so the expected one
            // is the earliest by ID.
            object expected = Cell("SELECT SellerEmail FROM Wygl_System_PayConfig WHERE PayType = 1 AND ShopID = 0 AND PrecinctID = 0 AND CompanyID = 0 ORDER BY ID LIMIT 1");
            Assert.Equal(expected, dao.Dao8065(new QueryCode8065 { OrderID = sharedOrder, PayType = 1 }).Rows[0]["SellerEmail"]);

            // "SUCCESS" is accepted as a paid status as well as "TRADE_SUCCESS". Once paid, the
            // order is no longer given pay parameters.
            Assert.Equal(100, dao.OrderCharge(OrderNo(order), TestDb.Unique("T"), "SUCCESS"));
            Assert.Equal("该订单不是待付款订单！", Refusal(() => dao.Dao8065(new QueryCode8065 { OrderID = order, PayType = 1 })));
        }

        // ---- J8 the balance refund step of the back-office workflow ----

        [Fact]
        public void AdminRefund_GivesTheBalanceBackOnce()
        {
            int shop = NewShop();
            long product = NewProduct(shop, 10m, 5);
            int owner = NewOwner(40m);
            // Two at 10 makes 20, with 15 taken from a balance of 40 (leaving 25) and 5 to pay.
            long order = PlaceOne(owner, shop, product, 2, 15m);
            Assert.Equal(100, dao.OrderCharge(OrderNo(order), TestDb.Unique("T"), "TRADE_SUCCESS"));
            Assert.Equal(3, Stock(product));
            // Action 5 moves the paid order to status 5, but the balance stays at 25 until the
            // refund is approved.
            dao.OrderHandle(new QueryCode8072 { OrderID = order, Remark = "质量问题", Action = 5 });
            Assert.Equal(5, Status(order));
            Assert.Equal(25m, Balance(owner));

            // Approving the refund sets status 6, returns the 2 units (3 → 5) and returns 15 to
            // the balance (25 → 40). The ledger records it as one type-2 row of 15.
            new OrderService().ChangeStatus(order, OrderStatus.已退款, 1, "同意退款");

            Assert.Equal(6, Status(order));
            Assert.Equal(5, Stock(product));
            Assert.Equal(40m, Balance(owner));
            Assert.Equal(1, Count("SELECT COUNT(1) FROM O2O_Customer_Process_Record WHERE OwnerID = @p0 AND ProcessType = 2 AND ProcessNum = 15", owner));
            // A second recovery returns code 1000 and leaves the balance at 40, so the balance
            // goes back only once; an unknown order gives −1.
            Assert.Equal(1000, new OrderDao().RecoverUserBalance(0, order).Code);
            Assert.Equal(40m, Balance(owner));
            Assert.Equal(-1, new OrderDao().RecoverUserBalance(0, -1).Code);
        }

        // ---- rules and refusals ----

        [Fact]
        public void PlaceOrder_RefusesMoreThanTheStockOrTheBalance_AndChangesNothing()
        {
            int shop = NewShop();
            long product = NewProduct(shop, 10m, 3);
            int owner = NewOwner(5m);
            // Three units at 10 make 30 in the cart. The stock is then lowered to 2 below that.
            long cart = AddToCart(owner, shop, product, 3);
            TestDb.Scalar("UPDATE O2O_Mall_Product SET Stock = 2 WHERE ID = @p0", product);

            // Each refusal has one trigger: 3 wanted against a stock of 2, then 6 asked from a
            // balance of 5, then 31 asked against an order of 30. Last, another owner names this
            // cart ID and finds nothing of theirs to settle.
            Assert.Contains("库存不足", Refusal(() => Place(owner, cart.ToString(), 0m)));
            TestDb.Scalar("UPDATE O2O_Mall_Product SET Stock = 3 WHERE ID = @p0", product);
            Assert.Equal("余额不足！", Refusal(() => Place(owner, cart.ToString(), 6m)));
            TestDb.Scalar("UPDATE O2O_Customer_Owner SET TotalBalance = 100 WHERE ID = @p0", owner);
            Assert.Equal("使用余额不能超过订单金额！", Refusal(() => Place(owner, cart.ToString(), 31m)));
            Assert.Equal("请选择要结算的商品！", Refusal(() => Place(NewOwner(0m), cart.ToString(), 0m)));

            // Every refusal left the stock, balance, orders and cart line as they were.
            Assert.Equal(3, Stock(product));
            Assert.Equal(100m, Balance(owner));
            Assert.Equal(0, Count("SELECT COUNT(1) FROM O2O_Mall_Order WHERE OwnerID = @p0", owner));
            Assert.Equal(1, Count("SELECT COUNT(1) FROM O2O_Mall_ShoppingCart WHERE ID = @p0", cart));
        }

        [Fact]
        public void PlaceOrder_TwoShops_OneOrderEach_PaidByOneNotification()
        {
            int shopA = NewShop(), shopB = NewShop();
            long pa = NewProduct(shopA, 10m, 5), pb = NewProduct(shopB, 4m, 5);
            int owner = NewOwner(12m);
            string cart = AddToCart(owner, shopA, pa, 1) + "," + AddToCart(owner, shopB, pb, 1);

            DataTable placed = Place(owner, cart, 12m);

            // Cart lines from two shops become one order per shop. The balance of 12 is spread
            // over them against goods of 10 + 4 = 14, leaving 2 to charge.
            Assert.Equal(2, placed.Rows.Count);
            var orders = TestDb.Table("SELECT ShopID, ChargeSum, UseBalance, OrderStatus, OrderNo FROM O2O_Mall_Order WHERE OwnerID = @p0 ORDER BY ShopID", owner).Rows.Cast<DataRow>().ToList();
            Assert.Equal(new[] { shopA, shopB }, orders.Select(r => Convert.ToInt32(r["ShopID"])));
            Assert.Equal(14m, orders.Sum(r => Convert.ToDecimal(r["ChargeSum"]) + Convert.ToDecimal(r["UseBalance"])));
            Assert.Equal(12m, orders.Sum(r => Convert.ToDecimal(r["UseBalance"])));
            Assert.Equal(0m, Balance(owner));

            // A notification for the first order's number pays both orders placed together.
            Assert.Equal(100, dao.OrderCharge(orders[0]["OrderNo"].ToString(), TestDb.Unique("T"), "TRADE_SUCCESS"));
            Assert.Equal(2, Count("SELECT COUNT(1) FROM O2O_Mall_Order WHERE OwnerID = @p0 AND OrderStatus = 2", owner));
        }

        [Fact]
        public void PlaceOrder_CashOnDeliveryOrWhollyFromBalance_AwaitsShipping()
        {
            int shop = NewShop();
            long product = NewProduct(shop, 10m, 5);
            int owner = NewOwner(10m);

            // An order with PayMold 1 skips payment and waits for shipping. So does one paid
            // wholly from the balance (10 of 10), which is named as balance payment.
            Assert.Equal(2, Status(PlaceOne(owner, shop, product, 1, 0m, payMold: 1)));
            long byBalance = PlaceOne(owner, shop, product, 1, 10m);
            Assert.Equal(2, Status(byBalance));
            Assert.Equal("余额支付", dao.Dao8062(new QueryCode8062 { OrderID = byBalance }).Rows[0]["PayMoldName"]);
        }

        [Fact]
        public void PayCharge_OnlyASuccessfulTradeOfAnUnpaidOrderPays()
        {
            int shop = NewShop();
            int owner = NewOwner(0m);
            long order = PlaceOne(owner, shop, NewProduct(shop, 10m, 5), 1, 0m);

            // A trade still waiting for the buyer returns 0 and leaves status 1. An unknown order
            // number returns −1, and a cancelled order returns −2 and stays in status 7.
            Assert.Equal(0, dao.OrderCharge(OrderNo(order), "T1", "WAIT_BUYER_PAY"));
            Assert.Equal(1, Status(order));
            Assert.Equal(-1, dao.OrderCharge(TestDb.Unique("none"), "T1", "TRADE_SUCCESS"));
            dao.Dao8063(new QueryCode8063 { OrderID = order });
            Assert.Equal(-2, dao.OrderCharge(OrderNo(order), "T2", "TRADE_SUCCESS"));
            Assert.Equal(7, Status(order));
        }

        [Fact]
        public void UpdateOrder_BalanceComesBackWhenLowered_PaidOrdersAreRefused()
        {
            int shop = NewShop();
            int owner = NewOwner(30m);
            long product = NewProduct(shop, 20m, 5);
            long order = PlaceOne(owner, shop, product, 1, 15m);
            // Price 20 with 15 from a balance of 30 leaves 15.
            Assert.Equal(15m, Balance(owner));

            // Lowering UseBalance to 5 returns 10 (15 → 25), and ChargeSum becomes 20 − 5 = 15.
            dao.Dao8084(new QueryCode8084 { OwnerID = owner, OrderID = (int)order, PayType = 4, UseBalance = 5m, ChargeSum = 15m });
            Assert.Equal(25m, Balance(owner));
            Assert.Equal(15m, Convert.ToDecimal(Cell("SELECT ChargeSum FROM O2O_Mall_Order WHERE ID = @p0", order)));
            // Another owner cannot change this order; it is refused as not found.
            Assert.Equal("该订单不存在！", Refusal(() => dao.Dao8084(new QueryCode8084 { OwnerID = NewOwner(50m), OrderID = (int)order, UseBalance = 20m })));

            // UseBalance 20 covers the whole price, so the order is paid at once. Status becomes
            // 2, the extra 15 comes off the balance (25 → 10) and the stock drops 5 → 4.
            dao.Dao8084(new QueryCode8084 { OwnerID = owner, OrderID = (int)order, UseBalance = 20m });
            Assert.Equal(2, Status(order));
            Assert.Equal(10m, Balance(owner));
            Assert.Equal(4, Stock(product));
            // A paid order cannot be changed, and the refusal leaves the balance at 10.
            Assert.Equal("该订单不是待付款订单，不能修改！", Refusal(() => dao.Dao8084(new QueryCode8084 { OwnerID = owner, OrderID = (int)order, UseBalance = 0m })));
            Assert.Equal(10m, Balance(owner));

            // an owner below zero may still change an order that takes no more balance
            int indebted = NewOwner(-5m);
            long unpaid = PlaceOne(indebted, shop, product, 1, 0m);
            // Changing only the pay type with no balance used passes despite the negative balance.
            dao.Dao8084(new QueryCode8084 { OwnerID = indebted, OrderID = (int)unpaid, PayType = 4, UseBalance = 0m });
            Assert.Equal(4, Count("SELECT PayType FROM O2O_Mall_Order WHERE ID = @p0", unpaid));
            // Asking for 1 from a balance of −5 is refused.
            Assert.Equal("余额不足！", Refusal(() => dao.Dao8084(new QueryCode8084 { OwnerID = indebted, OrderID = (int)unpaid, UseBalance = 1m })));
        }

        [Fact]
        public void CancelGivesBalanceAndStockBack_HideRemovesFromTheList()
        {
            int shop = NewShop();
            long product = NewProduct(shop, 10m, 5);
            int owner = NewOwner(20m);
            long unpaid = PlaceOne(owner, shop, product, 1, 0m);
            long order = PlaceOne(owner, shop, product, 2, 8m, payMold: 1);
            // Only the order placed with PayMold 1 took stock (2 units, 5 → 3); it also took 8
            // from the balance (20 → 12).
            Assert.Equal(3, Stock(product));

            // only the stock that an order took comes back: the cash-on-delivery order's
            dao.Dao8063(new QueryCode8063 { OrderID = unpaid });
            // Cancelling returns the 2 units (3 → 5) and the 8 of balance (12 → 20); the order
            // ends in status 7.
            dao.Dao8063(new QueryCode8063 { OrderID = order });

            Assert.Equal(7, Status(order));
            Assert.Equal(5, Stock(product));
            Assert.Equal(20m, Balance(owner));
            // A cancelled order cannot be cancelled again, and the refusal gives nothing back
            // twice.
            Assert.Equal("该订单当前状态不能取消！", Refusal(() => dao.Dao8063(new QueryCode8063 { OrderID = order })));
            Assert.Equal(20m, Balance(owner));

            int total;
            // An empty status filter lists orders in every status, cancelled ones included. Hiding
            // one with Dao8066 takes the count from 2 to 1.
            dao.Dao8061(new QueryCode8061 { OwnerID = owner, OrderStatus = "", PageIndex = 0, PageSize = 10 }, out total);
            Assert.Equal(2, total);
            dao.Dao8066(new QueryCode8066 { OrderID = order });
            dao.Dao8061(new QueryCode8061 { OwnerID = owner, OrderStatus = "", PageIndex = 0, PageSize = 10 }, out total);
            Assert.Equal(1, total);
        }

        [Fact]
        public void OrderList_PagesNewestFirst_TotalIsAllOrders()
        {
            int shop = NewShop();
            long product = NewProduct(shop, 1m, 10);
            int owner = NewOwner(0m);
            long[] orders = Enumerable.Range(0, 3).Select(i => PlaceOne(owner, shop, product, 1, 0m)).ToArray();

            int total;
            // "1,2" is a comma list of statuses. Newest first, the second page of two holds only
            // the oldest order while the total counts all 3.
            DataTable page = dao.Dao8061(new QueryCode8061 { OwnerID = owner, OrderStatus = "1,2", PageIndex = 1, PageSize = 2 }, out total);

            Assert.Equal(3, total);
            Assert.Equal(orders[0], Convert.ToInt64(((DataRow)Assert.Single(page.Rows))["OrderID"]));
        }

        [Fact]
        public void RefundRequest_OnlyForAPaidOrder_ConfirmOnlyWhenShipped()
        {
            int shop = NewShop();
            int owner = NewOwner(0m);
            long order = PlaceOne(owner, shop, NewProduct(shop, 10m, 5), 1, 0m);

            // A refund request (Action 5) on an unpaid order is refused. After payment, marking it
            // signed for (Action 4) is refused until it is shipped.
            Assert.Equal("订单状态无法从待付款改为退款中！", Refusal(() => dao.OrderHandle(new QueryCode8072 { OrderID = order, Action = 5 })));
            dao.OrderCharge(OrderNo(order), TestDb.Unique("T"), "TRADE_SUCCESS");
            Assert.Equal("订单状态无法从待发货改为已签收！", Refusal(() => dao.OrderHandle(new QueryCode8072 { OrderID = order, Action = 4 })));
            dao.OrderHandle(new QueryCode8072 { OrderID = order, Remark = "不想要了", Action = 5 });

            Assert.Equal(5, Status(order));
            // The request's remark is stored on the status-5 entry of the order's history.
            Assert.Equal("不想要了", Cell("SELECT Remark FROM O2O_Mall_OrderStatusDetail WHERE OrderID = @p0 AND OrderStatus = 5", order));
        }
    }
}
