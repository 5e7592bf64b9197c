/*
 * Exercises the app-facing Daos (CityDao, ServicesDao, VersionDao, CommunityDao) as xUnit tests
 * against the database that TestDb reaches. Each test first builds its own rows, either through
 * the back-office services or with raw SQL through TestDb. Most tests give names and codes a
 * suffix from TestDb.Unique so that keyword, code and owner filters match only that test's rows.
 * The test then calls one Dao method and checks the returned DataTable, usually through Column.
 * Refusals are checked as a plain Exception carrying an exact message. Setup must run in
 * dependency order: a company before its precincts, and a precinct and owner before houses,
 * addresses, requests or topics.
 */
using System;
using System.Data;
using System.Linq;
using ObteLix.O2O.Common;
using ObteLix.O2O.Community.Dao;
using ObteLix.O2O.Property.Dao;
using ObteLix.O2O.Property.Entity;
using ObteLix.O2O.Property.Service;
using ObteLix.O2O.Services.Dao;
using ObteLix.O2O.System.Dao;
using Xunit;

namespace ObteLix.O2O.Tests
{
    /// <summary>
    /// J30, J15, J18 (app side), J34, J35 and J20 (publishing) through the Daos the app calls.
    /// </summary>
    public class CityServicesTests
    {
        /// <summary>
        /// xUnit creates a new instance of the test class for every test, so these Dao objects are
        /// never shared between tests.
        /// </summary>
        private readonly CityDao city = new CityDao();
        private readonly ServicesDao services = new ServicesDao();

        /// <summary>
        /// Saves a company through the same service the back office uses. The service must answer
        /// Code 100, and the test reads the new ID back from the entity once Save returns.
        /// </summary>
        private static int NewCompany(string u)
        {
            // ContractPhone and Address are the values that SwitchPrecinct, Dao8037 and
            // GetPrecinctOwnerAddress are later expected to echo as CompanyCall, the second phone
            // and CompanyAddress.
            var company = new CompanyEntity { CompanyNo = u, CompanyName = "物业" + u, Address = "公司路1号", ContractPhone = "0571-8888" };
            Assert.Equal(100, new CompanyService().Save(company).Code);
            // The back office does not write the server address.
            TestDb.Scalar("UPDATE O2O_Property_Company SET ServerAddress = 'http://wy.example/' WHERE ID = @p0", company.ID);
            return company.ID;
        }

        /// <summary>
        /// Status defaults to 1, the value the precinct list and SwitchPrecinct treat as open. The
        /// tests use 0 and 2 for precincts that must be left out or refused.
        /// </summary>
        private static int NewPrecinct(int companyId, string name, long cityId, string lngLat, int status = 1, string serviceCall = "")
        {
            // CityID is a string on the entity, so the numeric area ID is converted here. Callers
            // pass 0 when a precinct belongs to no city.
            var precinct = new PrecinctEntity { CompanyID = companyId, PrecinctName = name, CityID = cityId.ToString(), LngLat = lngLat, Status = status, ServiceCall = serviceCall, Address = "小区路2号" };
            Assert.Equal(100, new PrecinctService().Save(precinct).Code);
            return precinct.ID;
        }

        /// <summary>
        /// Builds a company and a precinct with no city and no coordinates, for tests that only
        /// need a valid precinct ID.
        /// </summary>
        private static int Precinct(string u)
        {
            return NewPrecinct(NewCompany(u), "小区" + u, 0, "");
        }

        private static int NewOwner(string u)
        {
            return (int)TestDb.Insert("INSERT INTO O2O_Customer_Owner(NickName, OwnerName, MobilePhone) VALUES (@p0, '张三', @p1)", "n" + u, u.Substring(u.Length - 11));
        }

        /// <summary>
        /// Every area gets OrderID 1, so any ordering the tests check must come from another
        /// column. ParentAreaCode links an area to its parent's AreaCode, which is how the tests
        /// build the province, city and district trees.
        /// </summary>
        private static long NewArea(string name, string code, string parent, int hot = 0, string py = "")
        {
            return TestDb.Insert("INSERT INTO System_Area(AreaName, AreaCode, ParentAreaCode, OrderID, IsHot, PY) VALUES (@p0, @p1, @p2, 1, @p3, @p4)", name, code, parent, hot, py);
        }

        /// <summary>
        /// HouseID is written to both HouseID and OrderStr, and ResName to both ResName and
        /// HouseName. ParentID 0 marks a top-level node.
        /// </summary>
        private static void NewHouse(int precinctId, long houseId, long parentId, string name)
        {
            TestDb.Insert("INSERT INTO O2O_Property_HouseInfo(PrecinctID, HouseID, ParentID, ResKind, ResName, HouseName, OrderStr) VALUES (@p0, @p1, @p2, '4', @p3, @p3, @p1)", precinctId, houseId, parentId, name);
        }

        /// <summary>
        /// Status is the verification state. The tests treat 1 as verified and expect 0 and 2 to be
        /// left out or refused.
        /// </summary>
        private static void NewAddress(int ownerId, int precinctId, long houseId, int status)
        {
            TestDb.Insert("INSERT INTO O2O_Customer_OwnerAddress(OwnerID, HouseID, HouseName, PrecinctID, Status, OwnerName) VALUES (@p0, @p1, '1号楼101', @p2, @p3, '张三')", ownerId, houseId, precinctId, status);
        }

        /// <summary>
        /// Assert.Throws&lt;Exception&gt; requires the thrown type to be exactly Exception, not a
        /// subclass, and then the message must match word for word.
        /// </summary>
        private static void Refused(string message, Action call)
        {
            Assert.Equal(message, Assert.Throws<Exception>(call).Message);
        }

        /// <summary>
        /// Turns one column into strings so whole result sets, order included, can be compared with
        /// a single Assert.Equal. A DBNull cell becomes an empty string.
        /// </summary>
        private static string[] Column(DataTable table, string column)
        {
            return table.Rows.Cast<DataRow>().Select(r => Convert.ToString(r[column])).ToArray();
        }

        // ---- J30 city and precinct pages ----

        [Fact]
        public void GetCityListGivesTheCitiesOfTheKeywordAndOnlyHotOnesForType1()
        {
            // Builds a province with parent "0001", a hot city and a cold city under it, and a
            // district under the hot city.
            string u = TestDb.Unique("c");
            NewArea("省" + u, "P" + u, "0001");
            NewArea("热城" + u, "H" + u, "P" + u, 1, "RC" + u);
            NewArea("冷城" + u, "L" + u, "P" + u, 0, "LC" + u);
            NewArea("区" + u, "Q" + u, "H" + u);

            // A bare keyword returns only the two cities, cold first. The province above them and
            // the district below them are left out even though their names contain u.
            Assert.Equal(new[] { "冷城" + u, "热城" + u }, Column(city.GetCityList(new CityQuery { KeyWord = u }), "CityName"));
            // Type 1 keeps only cities with IsHot set.
            Assert.Equal(new[] { "热城" + u }, Column(city.GetCityList(new CityQuery { KeyWord = u, Type = 1 }), "CityName"));
            // The keyword also matches the PY column, because "LC" + u appears only in the cold
            // city's PY.
            Assert.Equal(new[] { "冷城" + u }, Column(city.GetCityList(new CityQuery { KeyWord = "LC" + u }), "CityName"));
        }

        [Fact]
        public void GetPrecinctListPagesTheOpenPrecinctsOfTheCityNearestFirst()
        {
            string u = TestDb.Unique("p");
            // The city's parent code is not created, so this test depends only on the area ID it
            // gets back.
            long cityId = NewArea("城" + u, "C" + u, "P" + u);
            int company = NewCompany(u);
            int far = NewPrecinct(company, "远" + u, cityId, "120.0,30.0");
            int near = NewPrecinct(company, "近" + u, cityId, "120.1,30.0");
            // Same position as near but Status 0, so it must count neither in the page nor in the
            // total.
            NewPrecinct(company, "未开通" + u, cityId, "120.1,30.0", status: 0);
            NewHouse(far, 7001, 0, "远1期");

            int total;
            // Paging is zero-based: with PageSize 1, index 0 is the nearest precinct and index 1
            // the next one. The user's position equals near's, so near's distance is 0.
            DataTable first = city.GetPrecinctList(new CityQuery { CityID = (int)cityId, LngLat = "120.1,30.0", PageSize = 1 }, out total);
            DataTable second = city.GetPrecinctList(new CityQuery { CityID = (int)cityId, LngLat = "120.1,30.0", PageSize = 1, PageIndex = 1 }, out total);

            // Total counts only the two open precincts, not the page size.
            Assert.Equal(2, total);
            Assert.Equal(near, Convert.ToInt32(first.Rows[0]["PrecinctID"]));
            Assert.Equal("城" + u, first.Rows[0]["AreaName"]);
            Assert.Equal(far, Convert.ToInt32(second.Rows[0]["PrecinctID"]));
            Assert.InRange(Convert.ToDecimal(second.Rows[0]["Distance"]), 9500m, 9700m);
            Assert.Equal(7001L, Convert.ToInt64(second.Rows[0]["HouseID"]));
        }

        [Fact]
        public void GetChildDistrictListsTheAreasUnderACode()
        {
            string u = TestDb.Unique("d");
            NewArea("甲" + u, "A" + u, "X" + u);
            NewArea("乙" + u, "B" + u, "X" + u);
            NewArea("丙" + u, "C" + u, "A" + u);

            // Only direct children of the code are returned. 丙 sits under A, one level deeper, and
            // must not appear.
            DataTable table = city.GetChildDistrict(new DistrictQueryBase { AreaCode = "X" + u });

            Assert.Equal(new[] { "A" + u, "B" + u }, Column(table, "AreaCode"));
        }

        [Fact]
        public void SwitchPrecinctMovesTheOwnerAndGivesThePrecinctPhones()
        {
            string u = TestDb.Unique("s");
            int company = NewCompany(u);
            // The service phone set here must come back as ServiceCall. The company's
            // ContractPhone comes back separately as CompanyCall.
            int precinct = NewPrecinct(company, "新家" + u, 0, "", serviceCall: "96001");
            int owner = NewOwner(u);

            // The call has a side effect. It writes the new precinct onto the owner row as well as
            // returning the precinct and company phones.
            DataTable table = city.SwitchPrecinct(new HouseQueryBase { OwnerID = owner, PrecinctID = precinct });

            Assert.Equal(precinct, Convert.ToInt32(TestDb.Scalar("SELECT PrecinctID FROM O2O_Customer_Owner WHERE ID = @p0", owner)));
            Assert.Equal("新家" + u, table.Rows[0]["PrecinctName"]);
            Assert.Equal("96001", table.Rows[0]["ServiceCall"]);
            Assert.Equal("0571-8888", table.Rows[0]["CompanyCall"]);
        }

        [Fact]
        public void SwitchPrecinctRefusesAClosedPrecinctAndAnUnknownOwner()
        {
            string u = TestDb.Unique("s");
            // Status 2 is enough to count as closed or not opened. The precinct check refuses
            // anything the switch does not accept.
            int closed = NewPrecinct(NewCompany(u), "关闭" + u, 0, "", status: 2);
            int owner = NewOwner(u);

            Refused("该小区不存在或未开通！", () => city.SwitchPrecinct(new HouseQueryBase { OwnerID = owner, PrecinctID = closed }));
            // The refused switch leaves the owner's PrecinctID at its starting value.
            Assert.Equal(0, Convert.ToInt32(TestDb.Scalar("SELECT PrecinctID FROM O2O_Customer_Owner WHERE ID = @p0", owner)));
            // The precinct here is still the closed one, yet the expected message is the
            // unknown-owner one. The owner is therefore checked before the precinct. A negated ID
            // is used as an ID no row has.
            Refused("该业主不存在！", () => city.SwitchPrecinct(new HouseQueryBase { OwnerID = -owner, PrecinctID = closed }));
        }

        [Fact]
        public void GetPrecinctPageLinkGivesTheCompanyLinksAndThePrecinctsOwn()
        {
            string u = TestDb.Unique("l");
            int company = NewCompany(u);
            int mine = NewPrecinct(company, "甲" + u, 0, "");
            int other = NewPrecinct(company, "乙" + u, 0, "");
            // PrecinctID 0 marks a company-wide link that every precinct of the company should
            // see.
            string insert = "INSERT INTO O2O_Property_PageLink(CompanyID, PrecinctID, Type, Name, Url, OrderID) VALUES (@p0, @p1, 1, @p2, 'http://x', @p3)";
            TestDb.Insert(insert, company, 0, "缴费", 2);
            TestDb.Insert(insert, company, mine, "论坛", 1);
            TestDb.Insert(insert, company, other, "别处", 1);

            // The precinct's own link (OrderID 1) comes before the company-wide one (OrderID 2).
            // The sibling precinct's link is left out.
            Assert.Equal(new[] { "论坛", "缴费" }, Column(city.GetPrecinctPageLink(new HouseQueryBase { PrecinctID = mine }), "Name"));
            Refused("该小区不存在！", () => city.GetPrecinctPageLink(new HouseQueryBase { PrecinctID = -mine }));
        }

        [Fact]
        public void GetHomePagePicsGivesThePublishedCarouselNoticesOfThePrecinct()
        {
            string u = TestDb.Unique("h");
            int precinct = Precinct(u);
            // Inserts a notice published now and ties it to the test's precinct through the
            // relation table. Returns the notice ID.
            Func<string, int, int, long, string, long> notice = (title, sendType, status, picId, key) =>
            {
                long id = TestDb.Insert("INSERT INTO O2O_Property_Notice(Title, SendType, Status, PicID, CategoryKey, PublishTime) VALUES (@p0, @p1, @p2, @p3, @p4, NOW())", title, sendType, status, picId, key);
                TestDb.Insert("INSERT INTO O2O_Property_PrecinctNoticeRelation(NoticeID, PrecinctID) VALUES (@p0, @p1)", id, precinct);
                return id;
            };
            // Only this notice passes every filter: SendType 2, Status 1, a non-zero PicID and
            // CategoryKey "news". The others each fail exactly one of these: status, send type,
            // picture or category.
            long shown = notice("轮播", 2, 1, 55, "news");
            notice("草稿", 2, 0, 56, "news");
            notice("资讯", 1, 1, 57, "news");
            notice("无图", 2, 1, 0, "news");
            notice("活动", 2, 1, 58, "act");

            DataTable table = city.GetHomePagePics(new HouseQueryBase { PrecinctID = precinct, CategoryKey = "news" });

            Assert.Equal(new[] { shown.ToString() }, Column(table, "NoticeID"));
            // PicUrl holds the picture ID as text, "55" for PicID 55.
            Assert.Equal("55", table.Rows[0]["PicUrl"]);
            // With no CategoryKey the category filter is dropped. Both carousel notices with
            // pictures, "news" and "act", come back.
            Assert.Equal(2, city.GetHomePagePics(new HouseQueryBase { PrecinctID = precinct }).Rows.Count);
        }

        [Fact]
        public void Dao8037GivesTheServiceDeskTheCompanyThenTheContacts()
        {
            string u = TestDb.Unique("t");
            int precinct = NewPrecinct(NewCompany(u), "电话" + u, 0, "", serviceCall: "96002");
            // The two contacts carry OrderID 2 and 1, so they must come back in the reverse of
            // insertion order.
            TestDb.Insert("INSERT INTO O2O_Property_Contact(PrecinctID, Name, Phone, Category, CategoryName, OrderID) VALUES (@p0, '门岗', '110', 3, '安保', 2)", precinct);
            TestDb.Insert("INSERT INTO O2O_Property_Contact(PrecinctID, Name, Phone, Category, CategoryName, OrderID) VALUES (@p0, '保洁', '120', 4, '保洁', 1)", precinct);

            DataTable table = city.Dao8037(new QueryCode8037 { PrecinctID = precinct });

            // Order is the precinct's ServiceCall, then the company's ContractPhone, then contacts
            // by OrderID: 保洁 (1) before 门岗 (2).
            Assert.Equal(new[] { "96002", "0571-8888", "120", "110" }, Column(table, "Phone"));
            Refused("该小区不存在！", () => city.Dao8037(new QueryCode8037 { PrecinctID = -precinct }));
        }

        // ---- J15 precinct tiles ----

        [Fact]
        public void GetPrecinctDesktopGivesTheTilesTheBackOfficeSaved()
        {
            string u = TestDb.Unique("k");
            int precinct = Precinct(u);
            Action<Common.Enum.RuleCategory, string, string, int, int, string> save = (category, key, value, isHome, order, section) =>
                Assert.Equal(100, new DesktopService().Save(new DesktopEntity { PrecinctID = precinct, Category = category, TKey = key, TValue = value, IconID = order * 9, IsHome = isHome, OrderID = order, SectionKey = section }).Code);
            save(Common.Enum.RuleCategory.URL, "缴费", "http://pay", 1, 2, "S1");
            // A multi-select goods tile whose value is a JSON list. It must come back unchanged as
            // RuleValue.
            save(Common.Enum.RuleCategory.商品多选, "好货", "[{\"id\":1,\"name\":\"米\"}]", 1, 1, "S1");
            save(Common.Enum.RuleCategory.URL, "更多", "http://more", 0, 1, "S2");

            DataTable home = city.GetPrecinctDesktop(new QueryCode8019 { PrecinctID = precinct, IsHome = 1 });

            // Home tiles come ordered by OrderID, 好货 (1) before 缴费 (2). The non-home tile in
            // section S2 is excluded.
            Assert.Equal(new[] { "好货", "缴费" }, Column(home, "TKey"));
            Assert.Equal("[{\"id\":1,\"name\":\"米\"}]", home.Rows[0]["RuleValue"]);
            // The test expects 11 as the stored value of the multi-select category.
            Assert.Equal(11, Convert.ToInt32(home.Rows[0]["RuleCategory"]));
            Assert.Equal("18", home.Rows[1]["IconUrl"]);
            Assert.Equal(new[] { "更多" }, Column(city.GetPrecinctDesktop(new QueryCode8019 { PrecinctID = precinct, SectionKey = "S2" }), "TKey"));
            // IsHome and SectionKey combine: the only S2 tile is not on the home page, so the
            // result is empty.
            Assert.Empty(city.GetPrecinctDesktop(new QueryCode8019 { PrecinctID = precinct, IsHome = 1, SectionKey = "S2" }).Rows);
        }

        // ---- J18 house tree and the owner's address ----

        [Fact]
        public void GetChildHouseWalksTheHouseTreeAndMarksItsLastLevels()
        {
            string u = TestDb.Unique("b");
            int precinct = Precinct(u);
            // Tree: building 1 at the top, unit 2 under it, rooms 3 and 4 under the unit.
            NewHouse(precinct, 1, 0, "1号楼");
            NewHouse(precinct, 2, 1, "1单元");
            NewHouse(precinct, 3, 2, "101");
            NewHouse(precinct, 4, 2, "102");

            DataTable unit = city.GetChildHouse(new HouseQueryBase { PrecinctID = precinct, HouseID = 1 });
            DataTable rooms = city.GetChildHouse(new HouseQueryBase { PrecinctID = precinct, HouseID = 2 });

            // With no HouseID only top-level nodes (ParentID 0) are listed.
            Assert.Equal(new[] { "1号楼" }, Column(city.GetChildHouse(new HouseQueryBase { PrecinctID = precinct }), "ResName"));
            Assert.Equal(new[] { "2" }, Column(unit, "HouseID"));
            // Unit 2 has children, so DeepestNode is 0. Its children are all leaves, so
            // SecDeepestNode is 1. Concatenated they read "01".
            Assert.Equal("01", Column(unit, "DeepestNode")[0] + Column(unit, "SecDeepestNode")[0]);
            Assert.Equal(new[] { "101", "102" }, Column(rooms, "ResName"));
            // Rooms have no children, so each is marked as a deepest node.
            Assert.Equal(new[] { "1", "1" }, Column(rooms, "DeepestNode"));
            // An unknown parent HouseID is refused rather than answered with an empty table.
            Refused("该房屋不存在！", () => city.GetChildHouse(new HouseQueryBase { PrecinctID = precinct, HouseID = 99 }));
        }

        [Fact]
        public void GetPrecinctOwnerAddressGivesOnlyVerifiedHousesWithTheCompanyAddress()
        {
            string u = TestDb.Unique("a");
            int precinct = Precinct(u);
            int owner = NewOwner(u);
            // House 11 is verified (status 1) and house 12 is not (status 0). Only 11 may be
            // returned.
            NewAddress(owner, precinct, 11, 1);
            NewAddress(owner, precinct, 12, 0);

            DataTable table = city.GetPrecinctOwnerAddress(new HouseQueryBase { OwnerID = owner, PrecinctID = precinct });

            Assert.Equal(new[] { "11" }, Column(table, "HouseID"));
            Assert.Equal("公司路1号", table.Rows[0]["CompanyAddress"]);
            // The owner is looked up first, and an unknown owner is refused.
            Refused("该业主不存在！", () => city.GetPrecinctOwnerAddress(new HouseQueryBase { OwnerID = -owner, PrecinctID = precinct }));
        }

        // ---- J34 property service requests ----

        private long AddService(int owner, int precinct, string catalog, string content = "水管漏水")
        {
            // Every request is filed for house 11, but no address row is made, so AddServices is
            // expected not to require a verified address. The new ID is read from the ServiceID
            // column of the returned row.
            DataTable added = services.AddServices(new ServiceQuery { OwnerID = owner, PrecinctID = precinct, HouseID = 11, StyleCatalog = catalog, ContactName = "张三", ContactPhone = "138", Content = content });
            return Convert.ToInt64(added.Rows[0]["ServiceID"]);
        }

        private DataTable List(int owner, int precinct, string catalog, out int total, string status = null, int pageIndex = 0, int pageSize = 20)
        {
            return services.GetServicesList(new ServiceQuery { OwnerID = owner, PrecinctID = precinct, StyleCatalog = catalog, Status = status, PageIndex = pageIndex, PageSize = pageSize }, out total);
        }

        private int StatusCount(int owner, int precinct, string catalog, int status)
        {
            DataTable counts = services.GetServicesStatus(new QueryCode8078 { OwnerID = owner, PrecinctID = precinct, StyleCatalog = catalog });
            return Convert.ToInt32(counts.Rows.Cast<DataRow>().Single(r => Convert.ToInt32(r["Status"]) == status)["Count"]);
        }

        [Fact]
        public void GetWyServiceInfoGivesTheVerifiedHouseAndRefusesAnUnverifiedOne()
        {
            string u = TestDb.Unique("w");
            int precinct = Precinct(u);
            int owner = NewOwner(u);
            NewAddress(owner, precinct, 11, 1);
            // House 12 has status 2, which the service refuses just like an unverified house.
            NewAddress(owner, precinct, 12, 2);

            DataTable info = services.GetWyServiceInfo(new ServiceQuery { OwnerID = owner, PrecinctID = precinct, HouseID = 11 });

            // ServerAddress comes from the company row written directly by NewCompany.
            Assert.Equal("http://wy.example/", info.Rows[0]["ServerAddress"]);
            Assert.Equal("1号楼101", info.Rows[0]["HouseName"]);
            Refused("该房屋尚未认证，不能申请物业服务！", () => services.GetWyServiceInfo(new ServiceQuery { OwnerID = owner, PrecinctID = precinct, HouseID = 12 }));
        }

        [Fact]
        public void AddServicesFilesAPendingRequestWithANewPictureId()
        {
            string u = TestDb.Unique("w");
            int precinct = Precinct(u);
            int owner = NewOwner(u);

            DataTable added = services.AddServices(new ServiceQuery { OwnerID = owner, PrecinctID = precinct, HouseID = 11, StyleCatalog = "w", ContactName = "张三", ContactPhone = "138", Content = "水管漏水" });
            int total;
            DataTable list = List(owner, precinct, "w", out total);

            long picId = Convert.ToInt64(added.Rows[0]["PhotoAnnexID"]);
            Assert.Equal(1L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM System_File WHERE ID = @p0", picId)));
            Assert.Equal(1, total);
            Assert.Equal(added.Rows[0]["ServiceID"].ToString(), list.Rows[0]["ServiceID"].ToString());
            // A new request starts at status 0, shown as 待处理.
            Assert.Equal("待处理", list.Rows[0]["StatusName"]);
            Assert.Equal(1, StatusCount(owner, precinct, "w", 0));
            // Content of a single space is treated as empty and refused.
            Refused("服务内容不能为空！", () => services.AddServices(new ServiceQuery { OwnerID = owner, PrecinctID = precinct, Content = " " }));
        }

        [Fact]
        public void GetServicesListSplitsRepairsFromOtherKindsAndFiltersByStatus()
        {
            string u = TestDb.Unique("w");
            int precinct = Precinct(u);
            int owner = NewOwner(u);
            AddService(owner, precinct, "w");
            long advice = AddService(owner, precinct, "j", "建议");
            AddService(owner, precinct, "8", "表扬");
            // Only the "j" request moves to status 1. The others stay at 0.
            services.UpdateServicesStatus(new QueryCode8035 { OrderID = advice, OrderStatus = "1" });

            int total;
            // Catalog "x" lists every request whose catalog is not "w", so it finds the "j" and
            // "8" requests: total 2.
            List(owner, precinct, "x", out total);
            Assert.Equal(2, total);
            // Total stays at 2 while page index 1 of size 1 holds a single row.
            DataTable page = List(owner, precinct, "x", out total, pageIndex: 1, pageSize: 1);
            Assert.Single(page.Rows);
            // Filtering by "1,2" keeps only requests in status 1 or 2, so only the advice request
            // remains.
            DataTable busy = List(owner, precinct, "x", out total, "1,2");
            Assert.Equal(new[] { advice.ToString() }, Column(busy, "ServiceID"));
            List(owner, precinct, "j", out total);
            Assert.Equal(1, total);
        }

        [Fact]
        public void UpdateServicesStatusMovesTheRequestAndRecordsWhoChangedIt()
        {
            string u = TestDb.Unique("w");
            int precinct = Precinct(u);
            int owner = NewOwner(u);
            long id = AddService(owner, precinct, "w");

            services.UpdateServicesStatus(new QueryCode8035 { OrderID = id, OrderStatus = "1", KindID = 3, UserName = "李四维修师傅工号一二三", Phone = "139", Remark = "已派工" });

            Assert.Equal(0, StatusCount(owner, precinct, "w", 0));
            Assert.Equal(1, StatusCount(owner, precinct, "w", 1));
            DataTable detail = services.GetServicesDetail(new ServiceQuery { ServiceID = id });
            // The detail gives one flow row per status change, in order: the pending row made on
            // filing, then the change to in progress.
            Assert.Equal(new[] { "待处理", "处理中" }, Column(detail, "FlowStatusName"));
            Assert.Equal("李四维修师傅工号一二", detail.Rows[1]["ChangeUserName"]);
            Assert.Equal("已派工", detail.Rows[1]["Remark"]);
        }

        [Fact]
        public void UpdateServicesStatusRefusesAnUnknownStatusAnUnknownRequestAndAnEvaluatedOne()
        {
            string u = TestDb.Unique("w");
            int precinct = Precinct(u);
            int owner = NewOwner(u);
            long id = AddService(owner, precinct, "w");

            Refused("服务状态不正确！", () => services.UpdateServicesStatus(new QueryCode8035 { OrderID = id, OrderStatus = "9" }));
            Refused("该服务单不存在！", () => services.UpdateServicesStatus(new QueryCode8035 { OrderID = -id, OrderStatus = "1" }));
            // Status 2 is the completed state that EvaluationServices requires.
            services.UpdateServicesStatus(new QueryCode8035 { OrderID = id, OrderStatus = "2" });
            services.EvaluationServices(new ServiceQuery { ServiceID = id, Score = 5 });
            Refused("该服务单已评价，不能再更改状态！", () => services.UpdateServicesStatus(new QueryCode8035 { OrderID = id, OrderStatus = "1" }));
            // After evaluation the request counts under status 9.
            Assert.Equal(1, StatusCount(owner, precinct, "w", 9));
        }

        [Fact]
        public void EvaluationServicesRatesOnlyACompletedRequestWithAScoreFrom1To5()
        {
            string u = TestDb.Unique("w");
            int precinct = Precinct(u);
            long id = AddService(NewOwner(u), precinct, "w");

            // A pending request cannot be rated. Only a completed one can.
            Refused("服务单未完成或已评价，不能评价！", () => services.EvaluationServices(new ServiceQuery { ServiceID = id, Score = 4 }));
            services.UpdateServicesStatus(new QueryCode8035 { OrderID = id, OrderStatus = "2" });
            // The score must lie between 1 and 5, so 6 is refused.
            Refused("评分必须在1到5之间！", () => services.EvaluationServices(new ServiceQuery { ServiceID = id, Score = 6 }));

            services.EvaluationServices(new ServiceQuery { ServiceID = id, Score = 4, Remark = "及时" });

            // The evaluation adds a final flow row carrying the score and remark.
            DataRow last = services.GetServicesDetail(new ServiceQuery { ServiceID = id }).Rows.Cast<DataRow>().Last();
            Assert.Equal("已评价", last["StatusName"]);
            Assert.Equal(4, Convert.ToInt32(last["Score"]));
            Assert.Equal("及时", last["Remark"]);
        }

        [Fact]
        public void DeleteServiceWithdrawsTheRequestOnce()
        {
            string u = TestDb.Unique("w");
            int precinct = Precinct(u);
            int owner = NewOwner(u);
            long id = AddService(owner, precinct, "w");

            // After withdrawal the request disappears from the list, the status counts, a second
            // delete and the detail.
            services.DeleteService(new ServiceQuery { ServiceID = id });

            int total;
            List(owner, precinct, "w", out total);
            Assert.Equal(0, total);
            Assert.Equal(0, StatusCount(owner, precinct, "w", 0));
            Refused("该服务单不存在！", () => services.DeleteService(new ServiceQuery { ServiceID = id }));
            Refused("该服务单不存在！", () => services.GetServicesDetail(new ServiceQuery { ServiceID = id }));
        }

        // ---- J35 version check ----

        [Fact]
        public void GetLatestVersionOffersTheNewestPublishedVersionOfThePlatform()
        {
            // A random 10-character platform name keeps these version rows apart from any other
            // data.
            string os = "t" + Guid.NewGuid().ToString("N").Substring(0, 9);
            // UpdateInfo and PublishUrl reuse the version text, and @p3 shifts PublishDate by
            // whole days from now.
            string insert = "INSERT INTO O2O_System_AppVersion(OS, VersionNumber, IsMustUpdate, UpdateInfo, PublishDate, PublishUrl) VALUES (@p0, @p1, @p2, @p1, NOW() + INTERVAL @p3 DAY, @p1)";
            // 1.9 is a must-update version published three days ago. 1.10 was published yesterday.
            // 2.0 is dated tomorrow and must not be offered yet.
            TestDb.Insert(insert, os, "1.9", 1, -3);
            TestDb.Insert(insert, os, "1.10", 0, -1);
            TestDb.Insert(insert, os, "2.0", 0, 1);
            // The same suffix under another platform name. Its 3.0 release must not leak into this
            // platform's answer.
            TestDb.Insert(insert, "x" + os.Substring(1), "3.0", 0, -1);
            var dao = new VersionDao();

            DataRow old = dao.GetLatestVersion(new QueryCode8069 { OS = os, VersionNumber = "1.8" }).Rows[0];
            DataRow recent = dao.GetLatestVersion(new QueryCode8069 { OS = os, VersionNumber = "1.9" }).Rows[0];
            DataRow current = dao.GetLatestVersion(new QueryCode8069 { OS = os, VersionNumber = "1.10" }).Rows[0];

            Func<DataRow, string> show = r => r["VersionNumber"] + "/" + r["HasNewVersion"] + "/" + r["IsMustUpdate"];
            // From 1.8 the newest published version is 1.10, and the flag is 1 because the
            // must-update 1.9 lies above 1.8.
            Assert.Equal("1.10/1/1", show(old));
            // From 1.9 there is still a newer version, but IsMustUpdate is 0.
            Assert.Equal("1.10/1/0", show(recent));
            // A caller already on 1.10 gets HasNewVersion 0. "1.10" therefore counts as newer than
            // "1.9", which plain string order would not give.
            Assert.Equal("1.10/0/0", show(current));
            Refused("系统类型不能为空！", () => dao.GetLatestVersion(new QueryCode8069 { OS = "", VersionNumber = "1.0" }));
        }

        // ---- J20 publishing a topic ----

        [Fact]
        public void PublishTopicShowsInTheTopicListAndEarnsThePublishingPoints()
        {
            string u = TestDb.Unique("f");
            int precinct = Precinct(u);
            int owner = NewOwner(u);
            // The points setting is inserted without the unique suffix. The test checks only that
            // points were earned and recorded, not the amount.
            TestDb.Insert("INSERT INTO O2O_Customer_Point_Setting(SettingName, SettingKey, SettingValue) VALUES ('社区发帖积分', 'PubTopicPoint', 7)");
            var dao = new CommunityDao();

            dao.publishTopic(new CommunityTopicEntitiy { OwnerID = owner, PrecinctID = precinct, Title = "标题" + u, Content = "内容" });

            DataTable topics = dao.queryTopicList(new QueryCode8094 { PrecinctID = precinct, OwnerID = owner, PageSize = 10 });
            Assert.Equal(new[] { "标题" + u }, Column(topics, "Title"));
            // A single point record must exist for the owner. Its ProcessNum equals the owner's
            // new TotalPoint and its target is the new topic's ID.
            DataTable record = TestDb.Table("SELECT ProcessNum, ProcessAfterNum, ProcessTargetId FROM O2O_Customer_Point_Record WHERE OwnerID = @p0", owner);
            int points = Convert.ToInt32(TestDb.Scalar("SELECT TotalPoint FROM O2O_Customer_Owner WHERE ID = @p0", owner));
            Assert.True(points > 0);
            Assert.Equal(points, Convert.ToInt32(record.Rows.Cast<DataRow>().Single()["ProcessNum"]));
            Assert.Equal(topics.Rows[0]["ID"].ToString(), record.Rows[0]["ProcessTargetId"].ToString());
        }

        [Fact]
        public void PublishTopicRefusesABlacklistedOwner()
        {
            string u = TestDb.Unique("f");
            int precinct = Precinct(u);
            int owner = NewOwner(u);
            // Blacklisting goes through the same Dao, and it must stop the publish before any
            // topic or points are written.
            new CommunityDao().AddBlackList(owner);

            Refused("该用户无法发布", () => new CommunityDao().publishTopic(new CommunityTopicEntitiy { OwnerID = owner, PrecinctID = precinct, Title = "t", Content = "c" }));
            // The refused publish must write neither a topic nor a point change for the owner.
            Assert.Equal(0L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM O2O_Community_Topic WHERE OwnerID = @p0", owner)));
            Assert.Equal(0, Convert.ToInt32(TestDb.Scalar("SELECT TotalPoint FROM O2O_Customer_Owner WHERE ID = @p0", owner)));
        }
    }
}
