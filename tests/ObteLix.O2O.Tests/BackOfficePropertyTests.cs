/*
 * Drives the back-office property services through companies, precincts, merchandising flags,
 * house sync, staff rights, desktop tiles, notices, parcels and owner addresses, checking both the
 * returned codes and the rows read back with plain SQL. Every test first calls SignInAdmin, which
 * sets the process-wide SystemUsers.UserID and grants the menu. Each test then builds its own rows
 * through NewUser, NewCompany, NewPrecinct and NewOwner, with names taken from TestDb.Unique.
 * Pushes are checked by counting and reading System_MobileMsgPush rows for the device id that
 * NewOwner registers. Tests that need the property server start a PropertyServerHost and store its
 * address on the company.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib.Ado;
using COSystemLib.Base;
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.Customer.Common.Enum;
using ObteLix.O2O.Customer.Common.Query;
using ObteLix.O2O.Customer.Entity;
using ObteLix.O2O.Customer.Service;
using ObteLix.O2O.Express.Entity;
using ObteLix.O2O.Express.Query;
using ObteLix.O2O.Express.Service;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Mall.Service;
using ObteLix.O2O.Property.Common.Enum;
using ObteLix.O2O.Property.Common.Query;
using ObteLix.O2O.Property.Entity;
using ObteLix.O2O.Property.Service;
using PropertyServer;
using Xunit;
using NoticeQuery = ObteLix.O2O.Property.Common.Query.NoticeQuery;
using QueryCode8009 = ObteLix.O2O.Common.QueryCode8009;
using Rule = ObteLix.O2O.Common.Enum.RuleCategory;

namespace ObteLix.O2O.Tests
{
    /// <summary>
    /// SystemUsers.UserID (the signed-in back-office user) is process-wide, and these tests read
    /// back the stamps it leaves, so they run while no other test class runs.
    /// </summary>
    [CollectionDefinition("BackOfficeProperty", DisableParallelization = true)]
    public class BackOfficePropertyCollection
    {
    }

    /// <summary>
    /// The back-office property jobs (J10–J18) run through their Services, as the back office
    /// calls them.
    /// </summary>
    [Collection("BackOfficeProperty")]
    public class BackOfficePropertyTests
    {
        /// <summary>
        /// Menu key granted by SignInAdmin and passed to every AccountRole built here, so the
        /// rights of admins and staff are checked against the same menu.
        /// </summary>
        private const string Menu = "BackOfficeProperty";

        // Data of the property-server stand-in (houses.json): the project 阳光花园, its room 101
        // with owner phone 13800000001, and a room of another project.
        private const string Project = "阳光花园";
        /// <summary>
        /// House IDs nest by appending digits: project 3001, building 300101, unit 30010101, room
        /// 3001010101. J13 reads this room back as the level-4 row whose ParentID is 30010101.
        /// </summary>
        private const long Room101 = 3001010101;
        /// <summary>
        /// J18 registers an owner with this phone, so the server answers status 1 for Room101.
        /// </summary>
        private const string Room101Owner = "13800000001";
        /// <summary>
        /// J18 expects the server to answer status 2 for this room when the Room101 owner claims
        /// it.
        /// </summary>
        private const long OtherProjectRoom = 3002030201;

        [Fact]
        public void J10_CompanySavedReadListedAndDeleted()
        {
            // The returned admin role is what the list queries below filter with.
            AccountRole role = SignInAdmin();
            var service = new CompanyService();
            var company = new CompanyEntity { CompanyNo = "WY-1", CompanyName = TestDb.Unique("物业公司"), Contract = "张三", ContractPhone = "13800000000", Address = "人民路1号", OrderID = 3 };

            // Code 100 is the success code that every service call in these tests returns; on
            // insert Save fills company.ID, as the next line checks.
            Assert.Equal(100, service.Save(company).Code);
            Assert.True(company.ID > 0);
            // The entity now has an ID, so this second Save must update the same row rather than
            // insert a new one.
            company.CompanyName += "改";
            company.ContractPhone = "13900000000";
            Assert.Equal(100, service.Save(company).Code);

            CompanyEntity stored = service.Get(company.ID);
            Assert.Equal(company.CompanyName, stored.CompanyName);
            Assert.Equal("13900000000", stored.ContractPhone);
            Assert.Equal("张三", stored.Contract);
            // The keyword is the unique company name, so exactly one row may match; RecodeCount is
            // the total the list reports, and it must agree with the single item.
            NSList<CompanyEntity> list = service.GetList(new QueryBase(role) { KeyWord = company.CompanyName, Pager = new Pager(1, 20, "a.ID") });
            Assert.Equal(company.ID, Assert.Single(list).ID);
            Assert.Equal(1, list.RecodeCount);

            // Get returning null after Delete shows that the row is gone, not just flagged.
            Assert.Equal(100, service.Delete(company.ID).Code);
            Assert.Null(service.Get(company.ID));
        }

        [Fact]
        public void J11_PrecinctSavedFoundByNameListedAndAreasLookedUp()
        {
            AccountRole role = SignInAdmin();
            int companyId = NewCompany();
            var service = new PrecinctService();
            // The apostrophe in the name checks that GetByName still finds the row when the name
            // holds a quote.
            var precinct = new PrecinctEntity { CompanyID = companyId, PrecinctName = TestDb.Unique("O'Hare花园"), StreetID = "S1", Address = "1号", Contact = "李四", Status = (int)PrecinctStatus.开通中, ServiceCall = "96110" };

            Assert.Equal(100, service.Save(precinct).Code);
            Assert.True(precinct.ID > 0);
            Assert.Equal(precinct.ID, service.GetByName(precinct.PrecinctName).ID);

            // An update keeps the company and the street.
            precinct.PrecinctName += "二期";
            // Company and street are both changed here, but the assertions below show that an
            // update keeps the stored ones (companyId and S1).
            precinct.CompanyID = NewCompany();
            precinct.StreetID = "S2";
            Assert.Equal(100, service.Save(precinct).Code);
            PrecinctEntity stored = service.Get(precinct.ID);
            Assert.Equal(precinct.PrecinctName, stored.PrecinctName);
            Assert.Equal(companyId, stored.CompanyID);
            Assert.Equal("S1", stored.StreetID);
            // CompanyName on the precinct is not saved on the precinct itself; it must equal the
            // name in the company table for the kept companyId.
            Assert.Equal(TestDb.Scalar("SELECT CompanyName FROM O2O_Property_Company WHERE ID = @p0", companyId), stored.CompanyName);

            // A second precinct of the same company with the other status, so the status filter
            // below must leave it out.
            NewPrecinct(companyId, status: (int)PrecinctStatus.待开通);
            NSList<PrecinctEntity> open = service.GetList(new PrecinctQuery(role) { CompanyID = companyId, Status = PrecinctStatus.开通中, Pager = new Pager(1, 20, "a.ID") });
            Assert.Equal(precinct.ID, Assert.Single(open).ID);
            Assert.Equal(1, open.RecodeCount);

            string code = TestDb.Unique("A");
            // The province row's AreaCode is the unique code, and its parent code is '0'.
            long province = TestDb.Insert("INSERT INTO System_Area(AreaName, AreaCode, ParentAreaCode, OrderID) VALUES ('省', @p0, '0', 1)", code);
            // Scalar runs an insert that returns nothing. Parameters: @p0 = code, @p1 = code+"B",
            // @p2 = code+"A". 乙市 gets OrderID 2 and 甲市 gets OrderID 1, inserted in reverse order.
            TestDb.Scalar("INSERT INTO System_Area(AreaName, AreaCode, ParentAreaCode, OrderID) VALUES ('乙市', @p1, @p0, 2), ('甲市', @p2, @p0, 1)", code, code + "B", code + "A");
            // QueryAreaList gets the province's row ID, not its AreaCode. It still returns the
            // children whose ParentAreaCode is that code, so the ID must be resolved to the code.
            NSList<SystemAreaEntity> areas = service.QueryAreaList(province.ToString());
            // 甲市 (OrderID 1, code ending A) must come before 乙市 (OrderID 2, code ending B),
            // although it was inserted second.
            Assert.Equal(new[] { "甲市", "乙市" }, areas.Select(a => a.AreaName).ToArray());
            Assert.Equal(2, areas.RecodeCount);

            Assert.Equal(100, service.Delete(precinct.ID).Code);
            Assert.Null(service.Get(precinct.ID));
        }

        [Fact]
        public void J12_MerchandisingUpsertsFlagsAndSetsDiscounts()
        {
            AccountRole role = SignInAdmin();
            int precinctId = NewPrecinct(NewCompany());
            // IDs derived from the new precinct, so no other test uses them.
            long a = precinctId * 10L + 1, b = precinctId * 10L + 2;
            // For precinctId 57 this is "571,x,0,572". Only a and b rows appear below, so the
            // services skip the non-number and the zero.
            string ids = a + ",x,0," + b;
            var service = new PrecinctService();

            Assert.Equal(100, service.ChangeShopBind(precinctId, ids, true).Code);
            // Turning a off must leave its row in place with 0 rather than delete it, as the next
            // line expects "a:0,b:1".
            Assert.Equal(100, service.ChangeShopBind(precinctId, a.ToString(), false).Code);
            Assert.Equal(a + ":0," + b + ":1", Flags("SELECT ShopID, CheckStatus FROM O2O_Mall_ShopPrecinctRealation WHERE PrecinctID = @p0 ORDER BY ShopID", precinctId));
            // A precinct list by shop shows only checked bindings.
            Assert.Contains(service.GetList(new PrecinctQuery(role) { ShopID = (int)b }), p => p.ID == precinctId);
            // Shop a's binding is unchecked (0), so the list by shop a must not show the precinct.
            Assert.DoesNotContain(service.GetList(new PrecinctQuery(role) { ShopID = (int)a }), p => p.ID == precinctId);

            Assert.Equal(100, service.ChangeShopHot(precinctId, ids, true).Code);
            // Same upsert rule as the bindings: the off call updates b's row to 0 and keeps a at
            // 1.
            Assert.Equal(100, service.ChangeShopHot(precinctId, b.ToString(), false).Code);
            Assert.Equal(a + ":1," + b + ":0", Flags("SELECT ShopID, IsHot FROM O2O_Mall_ShopPopularShow WHERE PrecinctID = @p0 ORDER BY ShopID", precinctId));

            Assert.Equal(100, service.ChangeProductHot(precinctId, ids, true).Code);
            Assert.Equal(100, service.ChangeProductHot(precinctId, b.ToString(), false).Code);
            Assert.Equal(a + ":1," + b + ":0", Flags("SELECT ProductID, IsHot FROM O2O_Mall_PrecinctProductRelation WHERE PrecinctID = @p0 ORDER BY ProductID", precinctId));

            // A custom category owned by shop a. The popular-show row records that ShopID, as the
            // "a:0" result shows.
            long category = TestDb.Insert("INSERT INTO O2O_Mall_ShopCustomCagtegory(ShopID) VALUES (@p0)", a);
            Assert.Equal(100, service.ChangeCagtegoryHot(precinctId, category.ToString(), true).Code);
            // Off after on leaves a single row holding 0, not two rows.
            Assert.Equal(100, service.ChangeCagtegoryHot(precinctId, category.ToString(), false).Code);
            Assert.Equal(a + ":0", Flags("SELECT ShopID, IsHot FROM O2O_Mall_ShopCustomCagtegoryPopularShow WHERE PrecinctID = @p0", precinctId));

            // A discount is set on or off as the flag says, whatever it was.
            Assert.Equal(100, service.ChangeProductDiscount(precinctId, a + "," + b, true).Code);
            // Setting b on again while it is on must not add a second row; the final list holds b
            // once.
            Assert.Equal(100, service.ChangeProductDiscount(precinctId, b.ToString(), true).Code);
            // Turning a discount off removes the row, so the table keeps only the products with a
            // discount.
            Assert.Equal(100, service.ChangeProductDiscount(precinctId, a.ToString(), false).Code);
            Assert.Equal(b.ToString(), string.Join(",", Column("SELECT ProductID FROM O2O_Mall_DiscountProduct WHERE PrecinctID = @p0", precinctId)));
        }

        [Fact]
        public void J13_CheckHouseUpsertsTheProjectTreeWithoutParkingSpaces()
        {
            SignInAdmin();
            // The server host is disposed when the block ends, after the sync has run against it.
            using (var server = new PropertyServerHost())
            {
                // server.Start() gives the address stored as the company's ServerAddress. The
                // precinct is named after Project, so the server can match it to its project.
                int precinctId = NewPrecinct(NewCompany(server.Start()), Project);
                var service = new PrecinctService();

                // On success CheckHouse's Code carries the number of houses synced (6) rather than
                // 100.
                Assert.Equal(6, service.CheckHouse(precinctId).Code);
                // A second sync updates the same rows.
                Assert.Equal(6, service.CheckHouse(precinctId).Code);

                DataTable houses = TestDb.Table("SELECT HouseID, ParentID, HouseName, PY, Level, HouseShortName, RoomStatusName FROM O2O_Property_HouseInfo WHERE PrecinctID = @p0 ORDER BY OrderStr", precinctId);
                // Rows are read in OrderStr order, which must put the project first, then
                // building, unit and rooms.
                Assert.Equal(new long[] { 3001, 300101, 30010101, Room101, 3001010102, 3001010201 }, houses.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["HouseID"])).ToArray());
                // The project row is the tree's root, with ParentID 0.
                Assert.Equal(0L, Convert.ToInt64(houses.Rows[0]["ParentID"]));
                // Index 3 is Room101 in the order asserted above.
                DataRow room = houses.Rows[3];
                Assert.Equal(30010101L, Convert.ToInt64(room["ParentID"]));
                // The full name joins project, building, unit and room.
                Assert.Equal("阳光花园1号楼1单元101", room["HouseName"]);
                // PY takes the pinyin initials of the Chinese characters and keeps the digits:
                // 阳光花园 gives YGHY, 1号楼 gives 1HL, 1单元 gives 1DY, and then 101.
                Assert.Equal("YGHY1HL1DY101", room["PY"]);
                Assert.Equal(4, Convert.ToInt32(room["Level"]));
                // The short name drops the project and joins the parts with dashes.
                Assert.Equal("1号楼-1单元-101", room["HouseShortName"]);
                Assert.Equal("已入住", room["RoomStatusName"]);
            }
        }

        [Fact]
        public void J13_CheckHouseRefusesUnknownPrecinctMissingServerAndUnknownProject()
        {
            SignInAdmin();
            var service = new PrecinctService();
            // -1 matches no precinct, so CheckHouse stops before any server call.
            Assert.Equal("小区不存在！", service.CheckHouse(-1).Summary);

            // NewCompany with no argument stores an empty ServerAddress, which CheckHouse reports
            // as a missing server address.
            int noServer = NewPrecinct(NewCompany(), Project);
            Assert.Equal("未配置物业系统服务地址！", service.CheckHouse(noServer).Summary);

            using (var server = new PropertyServerHost())
            {
                // The server is running but knows no project of this unique name.
                int unknown = NewPrecinct(NewCompany(server.Start()), TestDb.Unique("无此项目"));
                ReturnCode rc = service.CheckHouse(unknown);
                Assert.Equal("物业系统中无对应房产项目！", rc.Summary);
                Assert.NotEqual(100, rc.Code);
                // Neither refused sync may leave house rows behind.
                Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM O2O_Property_HouseInfo WHERE PrecinctID IN (@p0, @p1)", noServer, unknown)));
            }
        }

        [Fact]
        public void J14_StaffGetPrecinctAndShopRightsOnce()
        {
            AccountRole role = SignInAdmin();
            // The admin's UserName is read back to check the CreateUserName stamped on each staff
            // row.
            string admin = (string)TestDb.Scalar("SELECT UserName FROM System_Users WHERE UserID = @p0", SystemUsers.UserID);
            int companyId = NewCompany();
            int precinctId = NewPrecinct(companyId);
            // For precinct 57 the shop ID is 573.
            int shopId = precinctId * 10 + 3;
            string first = TestDb.Unique("staff"), second = TestDb.Unique("staff");
            long u1 = NewUser(first), u2 = NewUser(second);

            var precincts = new PrecinctAccountService();
            // The "x" item is skipped. Saving only u1 and then an empty string afterwards removes
            // nobody, and u1 is not added twice, as the count of 2 below shows.
            Assert.Equal(100, precincts.Save(precinctId, u1 + ",x," + u2).Code);
            Assert.Equal(100, precincts.Save(precinctId, u1.ToString()).Code);
            Assert.Equal(100, precincts.Save(precinctId, "").Code);
            NSList<PrecinctAccountEntity> precinctStaff = precincts.GetList(new QueryBase(role) { PrecinctID = precinctId });
            Assert.Equal(new[] { first, second }, precinctStaff.Select(s => s.Account).OrderBy(s => s).ToArray());
            Assert.Equal(2, precinctStaff.RecodeCount);
            Assert.All(precinctStaff, s => Assert.Equal(admin, s.CreateUserName));
            // A precinct binding gives the account a Category 0 row that carries the precinct's
            // company.
            Assert.Equal("0:" + companyId, Flags("SELECT Category, CompanyID FROM O2O_Property_Account WHERE Account = @p0", first));
            // A role built for the second staff account lists the bound precinct.
            Assert.Equal(new[] { precinctId }, new AccountRole(second, Menu).Precincts);

            var shops = new ShopAccountService();
            // Same add-only and once-only rule for shop staff.
            Assert.Equal(100, shops.Save(shopId, u1 + "," + u2).Code);
            Assert.Equal(100, shops.Save(shopId, u1.ToString()).Code);
            Assert.Equal(100, shops.Save(shopId, "").Code);
            NSList<ShopAccountEntity> shopStaff = shops.GetList(new QueryBase(role) { ShopID = shopId });
            Assert.Equal(new[] { first, second }, shopStaff.Select(s => s.Account).OrderBy(s => s).ToArray());
            // The shop binding adds a Category 3 row with CompanyID 0 next to the Category 0 row,
            // sorted by Category.
            Assert.Equal("0:" + companyId + ",3:0", Flags("SELECT Category, CompanyID FROM O2O_Property_Account WHERE Account = @p0 ORDER BY Category", first));
            // OwnerShops lists the shop the account was bound to.
            Assert.Equal(new[] { shopId }, new AccountRole(first, Menu).OwnerShops);

            // Delete takes the staff entity's ID, removes only that one binding, and leaves the
            // other in the list.
            Assert.Equal(100, precincts.Delete((int)precinctStaff[0].ID).Code);
            Assert.Single(precincts.GetList(new QueryBase(role) { PrecinctID = precinctId }));
            Assert.Equal(100, shops.Delete((int)shopStaff[0].ID).Code);
            Assert.Single(shops.GetList(new QueryBase(role) { ShopID = shopId }));
        }

        [Fact]
        public void J15_DesktopTilesLinkProductsListImportAndDelete()
        {
            AccountRole role = SignInAdmin();
            int companyId = NewCompany();
            int template = NewPrecinct(companyId), target = NewPrecinct(companyId);
            string section = TestDb.Unique("sec");
            // Desktop categories are seeded by SQL. Their service's GetList takes no query, so the
            // check just looks for this section among all of them.
            TestDb.Scalar("INSERT INTO O2O_System_PrecinctDesktopCategory(PrecinctID, SectionKey, SectionName) VALUES (@p0, @p1, '便民服务')", template, section);
            Assert.Contains(new PrecinctDesktopCategoryService().GetList(), c => c.SectionKey == section && c.SectionName == "便民服务");
            var service = new DesktopService();

            // The product list repeats id 11. The link table below holds 11 and 12 once each.
            var products = new DesktopEntity { PrecinctID = template, Category = Rule.商品多选, TKey = "精选", TValue = "[{\"id\":11,\"name\":\"米\"},{\"id\":12,\"name\":\"油\"},{\"id\":11,\"name\":\"米\"}]", IsHome = 1, OrderID = 1, SectionKey = section };
            Assert.Equal(100, service.Save(products).Code);
            Assert.Equal("11,12", string.Join(",", Column("SELECT ProductID FROM O2O_Mall_PrecinctDesktopProducts WHERE PrecinctDesktopID = @p0 ORDER BY ProductID", products.ID)));
            // Saving a new TValue replaces the linked products: only 13 remains.
            products.TValue = "[{\"id\":13,\"name\":\"面\"}]";
            Assert.Equal(100, service.Save(products).Code);
            Assert.Equal("13", string.Join(",", Column("SELECT ProductID FROM O2O_Mall_PrecinctDesktopProducts WHERE PrecinctDesktopID = @p0", products.ID)));

            // A shop tile keeps its shop IDs as a plain comma list in TValue.
            var shopsTile = new DesktopEntity { PrecinctID = template, Category = Rule.店铺, TKey = "店铺", TValue = "5,7,17", IsHome = 0, OrderID = 2, SectionKey = section };
            Assert.Equal(100, service.Save(shopsTile).Code);
            // Sorted by OrderID, the products tile (1) comes before the shop tile (2).
            NSList<DesktopEntity> tiles = service.GetList(new DesktopQuery(role) { PrecinctID = template, Pager = new Pager(1, 20, "a.OrderID") });
            Assert.Equal(new[] { "精选", "店铺" }, tiles.Select(t => t.TKey).ToArray());
            Assert.Equal(2, tiles.RecodeCount);
            // IsHome = true keeps only the products tile, which was saved with IsHome 1.
            Assert.Equal(Rule.商品多选, Assert.Single(service.GetList(new DesktopQuery(role) { PrecinctID = template, IsHome = true })).Category);

            // Removing "7" from "5,7,17" gives "5,17". 17 holds a 7 and stays, so removal matches
            // whole items only.
            Assert.Equal(100, service.DeleteProducts("7", shopsTile.ID.ToString()).Code);
            Assert.Equal("5,17", service.Get((int)shopsTile.ID).TValue);

            // Import copies the template precinct's tiles to the target; the order is not checked,
            // so the keys are sorted before comparing.
            Assert.Equal(100, service.Import(target, template).Code);
            Assert.Equal(new[] { "店铺", "精选" }, service.GetList(new DesktopQuery(role) { PrecinctID = target }).Select(t => t.TKey).OrderBy(k => k).ToArray());

            Assert.Equal(100, service.Delete((int)products.ID).Code);
            Assert.Null(service.Get((int)products.ID));
        }

        [Fact]
        public void J16_NoticeSavedListedDeletedAndPushedWhenPublished()
        {
            AccountRole role = SignInAdmin();
            int precinctId = NewPrecinct(NewCompany());
            string device;
            // The owner belongs to the notice's precinct and has a device, so a published notice
            // reaches it.
            NewOwner(precinctId, TestDb.Unique("1"), out device);
            string categoryKey = TestDb.Unique("nc");
            TestDb.Scalar("INSERT INTO O2O_Property_NoticeCategory(PrecinctID, CategoryKey, CategoryName) VALUES (@p0, @p1, '通知')", precinctId, categoryKey);
            Assert.Contains(new NoticeCategoryService().GetList(new NoticeCategoryQuery(role)), c => c.CategoryKey == categoryKey);
            var service = new NoticeService();

            // A null entity and an empty precinct list are both refused with their own summaries
            // before anything is stored.
            Assert.Equal("公告不能为空！", service.Save(null).Summary);
            Assert.Equal("小区不能为空！", service.Save(new NoticeEntity { Title = "x", PrecinctIDs = "" }).Summary);

            // Status 1 with IsPush set publishes and pushes at once. In "57,x" the x is dropped,
            // so only the precinct ID is stored.
            var notice = new NoticeEntity { Title = TestDb.Unique("停水"), CategoryKey = categoryKey, Content = "明日停水", RuleCategory = Rule.公告消息, Status = 1, IsPush = true, SendType = (int)NoticeSendType.资讯, PrecinctIDs = precinctId + ",x" };
            Assert.Equal(100, service.Save(notice).Code);
            NoticeEntity stored = service.Get(notice.ID);
            Assert.Equal("明日停水", stored.Content);
            Assert.Equal(precinctId.ToString(), stored.PrecinctIDs);
            // The stored RuleValue is JSON with the ID as a string and the title under Name.
            Assert.Equal("{\"ID\":\"" + notice.ID + "\",\"Name\":\"" + notice.Title + "\"}", stored.RuleValue);
            Assert.Equal(1, Pushes(device));
            // In the pushed text the ID inside RuleValue is a number, unlike the stored string.
            Assert.Contains("\"RuleValue\":{\"ID\":" + notice.ID + ",", LastPush(device));
            NoticeQuery query = new NoticeQuery(role) { KeyWord = notice.Title, CategoryKey = categoryKey, Status = true, SendType = NoticeSendType.资讯, Pager = new Pager(1, 20, "a.PublishTime") };
            Assert.Equal(notice.ID, Assert.Single(service.GetList(query)).ID);

            // Other rule categories lose their content; several products are linked.
            var products = new NoticeEntity { Title = TestDb.Unique("特价"), Content = "丢弃", RuleCategory = Rule.商品多选, RuleValue = "[{\"id\":21,\"name\":\"米\"}]", PrecinctIDs = precinctId.ToString() };
            Assert.Equal(100, service.Save(products).Code);
            // Content is emptied for this category even though "丢弃" was given.
            Assert.Equal("", service.Get(products.ID).Content);
            // Products from the RuleValue JSON are linked to the notice, here just 21.
            Assert.Equal("21", string.Join(",", Column("SELECT ProductID FROM O2O_Mall_NoticeProducts WHERE NoticeID = @p0", products.ID)));

            Assert.Equal(100, service.Delete(notice.ID).Code);
            Assert.Null(service.Get(notice.ID));
            // Deleting the notice also removes its precinct relation rows.
            Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM O2O_Property_PrecinctNoticeRelation WHERE NoticeID = @p0", notice.ID)));
        }

        [Fact]
        public void J16_EditingADraftToPublishedPushesOnce()
        {
            SignInAdmin();
            int precinctId = NewPrecinct(NewCompany());
            string device;
            NewOwner(precinctId, TestDb.Unique("1"), out device);
            var service = new NoticeService();
            // The title holds double quotes, which the pushed JSON must escape for the parse below
            // to succeed.
            var notice = new NoticeEntity { Title = TestDb.Unique("\"草稿\""), Content = "c", RuleCategory = Rule.公告消息, Status = 0, IsPush = true, PrecinctIDs = precinctId.ToString() };

            Assert.Equal(100, service.Save(notice).Code);
            // A draft (Status 0) is not pushed even with IsPush set.
            Assert.Equal(0, Pushes(device));
            notice.Status = 1;
            // Publishing the draft by editing Status to 1 pushes once.
            Assert.Equal(100, service.Save(notice).Code);
            Assert.Equal(1, Pushes(device));
            Assert.Contains("\"ID\":" + notice.ID + ",", LastPush(device));
            // The pushed RuleValue carries the title under Title, and the title must come back
            // intact after JSON parsing.
            Assert.Equal(notice.Title, global::System.Text.Json.JsonDocument.Parse(LastPush(device)).RootElement.GetProperty("RuleValue").GetProperty("Title").GetString());
            // Saving it again while published does not push again.
            Assert.Equal(100, service.Save(notice).Code);
            Assert.Equal(1, Pushes(device));
        }

        [Fact]
        public void J17_ParcelSavedListedCollectedAndPushedToTheMatchingOwner()
        {
            AccountRole role = SignInAdmin();
            string mobile = TestDb.Unique("1"), device, otherDevice;
            // Owners with precinct 0. The parcel reaches an owner through the mobile number, not
            // the precinct.
            NewOwner(0, mobile, out device);
            NewOwner(0, TestDb.Unique("1"), out otherDevice);
            var service = new ExpressService();
            Assert.Equal("快递对象不能为空！", service.Save(null).Summary);

            string orderNo = TestDb.Unique("SF");
            // Status 9 and CompanyID 5 are given on purpose. The list below shows that an insert
            // stores Status 1 and CompanyID 0 instead.
            var parcel = new ExpressEntity { CompanyName = "顺丰", ExpressOrderNo = orderNo, UserMobile = mobile, UserName = "李四", address = "1-101", Status = 9, CompanyID = 5, CreateUserID = SystemUsers.UserID };
            Assert.Equal(100, service.Save(parcel).Code);
            Assert.Equal(1, Pushes(device));
            // The message ends with the order number and the courier name in parentheses.
            Assert.Equal("您有新的快递送达物业，请及时去提取。快递单号：" + orderNo + "(顺丰)", LastPush(device));
            // Only the owner whose phone matches UserMobile is pushed.
            Assert.Equal(0, Pushes(otherDevice));

            ExpressEntity listed = Assert.Single(service.GetList(new ExpressQuery(role) { ExpressOrderNo = orderNo }));
            Assert.Equal(1, listed.Status);
            Assert.Equal(0, listed.CompanyID);
            ExpressEntity stored = service.Get(listed.ID);
            stored.UserName = "王五";
            // Saving an existing parcel updates it without a second push.
            Assert.Equal(100, service.Save(stored).Code);
            Assert.Equal("王五", service.Get(listed.ID).UserName);
            Assert.Equal(1, Pushes(device));

            // ChangeStatus marks the parcel as collected. The list filter then finds it under
            // status "2".
            Assert.Equal(100, service.ChangeStatus((int)listed.ID).Code);
            Assert.Equal("已取件", service.Get(listed.ID).StatusForShow);
            Assert.Single(service.GetList(new ExpressQuery(role) { ExpressOrderNo = orderNo, Status = "2" }));

            Assert.Equal(100, service.DeleteExpress((int)listed.ID).Code);
            Assert.Null(service.Get(listed.ID));
        }

        [Fact]
        public void J18_AddressVerifiedByTheCompanyServerThenChangedWithPush()
        {
            AccountRole role = SignInAdmin();
            using (var server = new PropertyServerHost())
            {
                int precinctId = NewPrecinct(NewCompany(server.Start()), Project);
                // The house tree must be synced first, so the address names below can be read from
                // it.
                Assert.Equal(6, new PrecinctService().CheckHouse(precinctId).Code);
                string device;
                long ownerId = NewOwner(precinctId, Room101Owner, out device);
                var service = new OwnerService();
                Assert.Equal(Room101Owner, service.Get((int)ownerId).MobilePhone);

                var request = new QueryCode8009 { OwnerID = (int)ownerId, PrecinctID = precinctId, OwnerName = "张三", MobilePhone = Room101Owner };
                // The server's answer replaces the status: 1 for the owner's room, 2 for a room
                // of someone else, 0 when it does not know the house.
                request.HouseID = Room101;
                // AddOwnerAddress returns a table with one row for the added address.
                Assert.Single(service.AddOwnerAddress(request).Rows);
                request.HouseID = OtherProjectRoom;
                service.AddOwnerAddress(request);
                request.HouseID = 999;
                // The overload with status 1 is still overridden: the server does not know house
                // 999, so 0 is stored.
                service.AddOwnerAddress(request, 1);
                // Ordered by ID, the three addresses show the statuses in insertion order: 1, 2,
                // 0.
                Assert.Equal(Room101 + ":1," + OtherProjectRoom + ":2,999:0", Flags("SELECT HouseID, Status FROM O2O_Customer_OwnerAddress WHERE OwnerID = @p0 ORDER BY ID", ownerId));

                request.OwnerID = -1;
                // An unknown owner raises a plain Exception with this message instead of returning
                // a code.
                Assert.Equal("该业主不存在！", Assert.Throws<Exception>(() => service.AddOwnerAddress(request)).Message);

                // Only the Room101 address has status 1, so the verified filter returns this one
                // owner with the synced house name.
                OwnerEntity verified = Assert.Single(service.GetList(new OwnerQuery(role) { PrecinctID = precinctId, AddressStatus = AddressStatus.认证通过 }));
                Assert.Equal(ownerId, verified.ID);
                Assert.Equal("阳光花园1号楼1单元101", verified.HouseName);

                Assert.Equal(100, service.ChangeAddressStatus((int)ownerId, verified.AddressID, AddressStatus.认证不通过, SystemUsers.UserID).Code);
                // Refusing stores status 2 and the checking user's ID.
                Assert.Equal("2:" + SystemUsers.UserID, Flags("SELECT Status, CheckUserID FROM O2O_Customer_OwnerAddress WHERE ID = @p0", verified.AddressID));
                // The refusal push quotes the house name inside the message text.
                Assert.Contains("您的住址\"阳光花园1号楼1单元101\"认证不通过", Column("SELECT Text FROM System_MobileMsgPush WHERE PushClientID = @p0", device));
            }

            // Without a company server the given status stays.
            int plainPrecinct = NewPrecinct(NewCompany());
            string unused;
            long owner = NewOwner(plainPrecinct, TestDb.Unique("1"), out unused);
            // The company has an empty ServerAddress, so status 1 is stored as given.
            new OwnerService().AddOwnerAddress(new QueryCode8009 { OwnerID = (int)owner, PrecinctID = plainPrecinct, HouseID = 42 }, 1);
            Assert.Equal("42:1", Flags("SELECT HouseID, Status FROM O2O_Customer_OwnerAddress WHERE OwnerID = @p0", owner));
        }

        [Fact]
        public void NonAdminListsShowOnlyTheStaffsOwnPrecincts()
        {
            SignInAdmin();
            int companyId = NewCompany(), otherCompany = NewCompany();
            int mine = NewPrecinct(companyId), other = NewPrecinct(companyId);
            string staff = TestDb.Unique("staff");
            // The staff account is bound to mine only, not to the other precinct of the same
            // company.
            Assert.Equal(100, new PrecinctAccountService().Save(mine, NewUser(staff).ToString()).Code);
            var role = new AccountRole(staff, Menu);
            // The only Property account row of this user is the Category 0 row added by
            // PrecinctAccountService.Save, so the role is not admin.
            Assert.False(role.IsAdmin);

            // Both precincts belong to companyId, yet the staff sees only the bound one.
            Assert.Equal(mine, Assert.Single(new PrecinctService().GetList(new PrecinctQuery(role) { CompanyID = companyId })).ID);
            // Every NewCompany name contains 物业, so many companies match. The staff sees only the
            // company of its precinct, not otherCompany.
            Assert.Equal(companyId, Assert.Single(new CompanyService().GetList(new QueryBase(role) { KeyWord = "物业" })).ID);

            string tag = TestDb.Unique("N");
            var notices = new NoticeService();
            // Both notices are saved without Status. The keyword list must still hide the one for
            // the other precinct.
            notices.Save(new NoticeEntity { Title = tag + "mine", RuleCategory = Rule.公告消息, PrecinctIDs = mine.ToString() });
            notices.Save(new NoticeEntity { Title = tag + "other", RuleCategory = Rule.公告消息, PrecinctIDs = other.ToString() });
            Assert.Equal(tag + "mine", Assert.Single(notices.GetList(new NoticeQuery(role) { KeyWord = tag })).Title);

            // Parcels of every precinct (0) and of a list holding the staff's precinct.
            string no = TestDb.Unique("E");
            // PrecinctID is text: '0' stands for every precinct, and "99,"+mine is a list holding
            // the staff's precinct. @p0–@p2 are the order numbers, and @p3 and @p4 are the
            // precinct values.
            TestDb.Scalar("INSERT INTO O2O_Express_Order(ExpressOrderNo, PrecinctID) VALUES (@p0, '0'), (@p1, @p3), (@p2, @p4)", no + "all", no + "mine", no + "other", "99," + mine, other.ToString());
            NSList<ExpressEntity> parcels = new ExpressService().GetList(new ExpressQuery(role) { ExpressOrderNo = no, Pager = new Pager(1, 20, "ExpressOrderNo") });
            // Sorted by ExpressOrderNo, "all" comes before "mine"; the other precinct's parcel is
            // hidden.
            Assert.Equal(new[] { no + "all", no + "mine" }, parcels.Select(p => p.ExpressOrderNo).ToArray());

            string nick = TestDb.Unique("nick");
            // Two owners share one nickname, one in each precinct, so only the precinct filter
            // tells them apart.
            TestDb.Scalar("INSERT INTO O2O_Customer_Owner(PrecinctID, NickName) VALUES (@p0, @p2), (@p1, @p2)", mine, other, nick);
            Assert.Equal(mine, Assert.Single(new OwnerService().GetList(new OwnerQuery(role) { KeyWord = nick })).PrecinctID);
        }

        /// <summary>
        /// Creates a user, makes it the process-wide SystemUsers.UserID that the services stamp on
        /// rows (as J14 reads back), adds a Category 1 account with CompanyID 0, and grants Menu.
        /// The role returned is built from that account.
        /// </summary>
        private static AccountRole SignInAdmin()
        {
            string account = TestDb.Unique("admin");
            SystemUsers.UserID = NewUser(account);
            TestDb.Insert("INSERT INTO O2O_Property_Account(Category, Account, Status, CompanyID) VALUES (1, @p0, 1, 0)", account);
            AuthorizationNoMsg.Grant(Menu);
            return new AccountRole(account, Menu);
        }

        private static long NewUser(string account)
        {
            // UserName and Account are both set to the account text. The returned value is the
            // inserted row's ID, used as SystemUsers.UserID and as the staff IDs.
            return TestDb.Insert("INSERT INTO System_Users(UserName, Account) VALUES (@p0, @p0)", account);
        }

        private static int NewCompany(string serverAddress = "")
        {
            // The default empty address stores a company with no server, which CheckHouse refuses
            // and which leaves AddOwnerAddress's given status unchanged.
            return (int)TestDb.Insert("INSERT INTO O2O_Property_Company(CompanyName, ServerAddress) VALUES (@p0, @p1)", TestDb.Unique("物业"), serverAddress);
        }

        private static int NewPrecinct(int companyId, string name = null, int status = 1)
        {
            // A null name becomes a unique name. Status defaults to 1 unless a test passes
            // another.
            return (int)TestDb.Insert("INSERT INTO O2O_Property_Precinct(CompanyID, PrecinctName, Status) VALUES (@p0, @p1, @p2)", companyId, name ?? TestDb.Unique("小区"), status);
        }

        /// <summary>
        /// An owner of the precinct with a device (its own push client id) that takes pushes.
        /// </summary>
        private static long NewOwner(int precinctId, string mobile, out string device)
        {
            device = TestDb.Unique("device");
            // The token key "1_" plus the mobile ties the device to the owner's phone, which is
            // how the push checks find its messages.
            TestDb.Scalar("INSERT INTO System_MobileTokenKey(UserIDMac, PushClientID) VALUES (@p0, @p1)", "1_" + mobile, device);
            // NickName is set to the mobile too, and IsReceivePush 1 lets the owner receive
            // pushes.
            return TestDb.Insert("INSERT INTO O2O_Customer_Owner(PrecinctID, MobilePhone, NickName, IsReceivePush) VALUES (@p0, @p1, @p1, 1)", precinctId, mobile);
        }

        private static int Pushes(string device)
        {
            // Counts all messages queued for the device, so a second push of the same item would
            // show as 2.
            return Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM System_MobileMsgPush WHERE PushClientID = @p0", device));
        }

        private static string LastPush(string device)
        {
            // The highest ID is the latest message; LIMIT 1 returns only that row's text.
            return Convert.ToString(TestDb.Scalar("SELECT Text FROM System_MobileMsgPush WHERE PushClientID = @p0 ORDER BY ID DESC LIMIT 1", device));
        }

        private static List<string> Column(string sql, params object[] values)
        {
            // Only the first column is read, and each value is turned into a string for joining or
            // Contains checks.
            return TestDb.Table(sql, values).Rows.Cast<DataRow>().Select(r => Convert.ToString(r[0])).ToList();
        }

        /// <summary>
        /// The rows as "first:second" pairs, booleans as 0/1, joined by commas.
        /// </summary>
        private static string Flags(string sql, params object[] values)
        {
            // Booleans become 1 or 0, so bit and integer columns compare the same way. For
            // example, ShopID 571 with CheckStatus false gives "571:0".
            Func<object, string> text = v => v is bool flag ? (flag ? "1" : "0") : Convert.ToString(v);
            // Only the first two columns of each row are used, in the query's own order.
            return string.Join(",", TestDb.Table(sql, values).Rows.Cast<DataRow>().Select(r => text(r[0]) + ":" + text(r[1])));
        }
    }
}
