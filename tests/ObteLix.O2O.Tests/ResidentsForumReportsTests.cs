/*
 * Integration tests that run against a live database through TestDb: static helpers insert owners,
 * precincts, property accounts and mall orders straight into tables under unique names, then each
 * fact drives the services and DAOs and checks both their results and the rows they wrote. Tests
 * rely on fresh rows, not cleanup, so they mostly filter by the IDs or marks they created. The
 * point settings table is shared by all test classes: Setting only lifts zero values, and the
 * settings-save fact restores every row in its finally block. Report totals change as other
 * classes write concurrently, so they are compared as before/after deltas and retried through
 * Settled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using COSystemLib.Base;
using ObteLix.O2O.Common;
using ObteLix.O2O.Common.Query;
using ObteLix.O2O.Common.Role;
using ObteLix.O2O.Community.Dao;
using ObteLix.O2O.Community.Entity;
using ObteLix.O2O.Community.Query;
using ObteLix.O2O.Community.Service;
using ObteLix.O2O.Customer.Common.Query;
using ObteLix.O2O.Customer.Entity;
using ObteLix.O2O.Customer.Service;
using ObteLix.O2O.Mall.Common.Query;
using ObteLix.O2O.Report.Query;
using ObteLix.O2O.Report.Service;
using ObteLix.O2O.System.Common.Enum;
using ObteLix.O2O.System.Service;
using Xunit;
using AppOwnerDao = ObteLix.O2O.Customer.Dao.OwnerDao;

namespace ObteLix.O2O.Tests
{
    /// <summary>Balance and points (J19), forum (J20), comments (J21), reports (J22), roles (J24).</summary>
    public class ResidentsForumReportsTests
    {
        /// <summary>
        /// xUnit creates a new instance for each fact, so these service and DAO objects are not
        /// shared between tests; only the database is.
        /// </summary>
        private readonly OwnerService owners = new OwnerService();
        /// <summary>
        /// App-side owner DAO (totals, app record lists, payment password), set against the
        /// admin-side OwnerService above.
        /// </summary>
        private readonly AppOwnerDao app = new AppOwnerDao();
        private readonly CommunityService forum = new CommunityService();
        private readonly CommunityDao forumApp = new CommunityDao();
        private readonly ReportService reports = new ReportService();

        private static long Owner(string password = "", decimal balance = 0, int points = 0, int precinct = 0, int daysAgo = 0)
        {
            return TestDb.Insert("INSERT INTO O2O_Customer_Owner(Account, MobilePhone, NickName, OwnerName, `Password`, TotalBalance, TotalPoint, PrecinctID, CreateTime) VALUES (@p0, @p0, @p0, @p0, @p1, @p2, @p3, @p4, NOW() - INTERVAL @p5 DAY)",
                TestDb.Unique("rf"), password, balance, points, precinct, daysAgo);
        }

        private static int Precinct(int company = 0)
        {
            // The status is 1 and the name is unique; the inserted ID is narrowed to int because
            // precinct IDs are int elsewhere.
            return (int)TestDb.Insert("INSERT INTO O2O_Property_Precinct(CompanyID, PrecinctName, `Status`) VALUES (@p0, @p1, 1)", company, TestDb.Unique("苑"));
        }

        /// <summary>
        /// precincts and shops are comma-separated ID lists, each adding one right row; an empty
        /// string adds none because of RemoveEmptyEntries. For example, "12,15" gives two
        /// PrecinctAccountRight rows. The account name is returned, not its ID, because AccountRole
        /// and RoleFactory take the name.
        /// </summary>
        private static string Account(int category, int company = 0, string precincts = "", string shops = "")
        {
            string name = TestDb.Unique("acc");
            long id = TestDb.Insert("INSERT INTO O2O_Property_Account(Category, Account, `Status`, CompanyID) VALUES (@p0, @p1, 1, @p2)", category, name, company);
            foreach (string p in precincts.Split(',', StringSplitOptions.RemoveEmptyEntries))
                TestDb.Insert("INSERT INTO O2O_Property_PrecinctAccountRight(PrecinctID, AccountID) VALUES (@p0, @p1)", p, id);
            foreach (string s in shops.Split(',', StringSplitOptions.RemoveEmptyEntries))
                TestDb.Insert("INSERT INTO O2O_Property_ShopAccountRight(ShopID, AccountID) VALUES (@p0, @p1)", s, id);
            return name;
        }

        private static AccountRole Admin()
        {
            // Category 1 is the category the roles fact shows as IsAdmin; the empty menu ID is
            // used wherever menu rights do not matter.
            return new AccountRole(Account(1), "");
        }

        /// <summary>
        /// Null and DBNull both read as 0, so COUNT and SUM results with no rows still convert; Int
        /// then truncates, so 2.9 becomes 2.
        /// </summary>
        private static decimal Dec(object v) { return v == null || v == DBNull.Value ? 0 : Convert.ToDecimal(v); }

        private static int Int(object v) { return (int)Dec(v); }

        private static int Count(string table, string where, params object[] values)
        {
            // table and where are spliced into the SQL text; values bind to @p0, @p1 and onwards
            // in order.
            return Int(TestDb.Scalar("SELECT COUNT(1) FROM " + table + " WHERE " + where, values));
        }

        /// <summary>The one row of a setting only this class uses (LoginPoint, ReplyTopicPoint), made non-zero.</summary>
        private static int Setting(string key, int value)
        {
            // The row is inserted only when the key is missing.
            if (Count("O2O_Customer_Point_Setting", "SettingKey = @p0", key) == 0)
                TestDb.Insert("INSERT INTO O2O_Customer_Point_Setting(SettingName, SettingKey, SettingValue) VALUES (@p0, @p0, @p1)", key, value);
            // Only a zero value is replaced, so a non-zero value set by another class stays in
            // force.
            TestDb.Scalar("UPDATE O2O_Customer_Point_Setting SET SettingValue = @p1 WHERE SettingKey = @p0 AND SettingValue = 0", key, value);
            // The latest row's value is returned, and callers must use it instead of their
            // argument: with LoginPoint already 5, Setting("LoginPoint", 3) returns 5.
            return Int(TestDb.Scalar("SELECT SettingValue FROM O2O_Customer_Point_Setting WHERE SettingKey = @p0 ORDER BY ID DESC LIMIT 1", key));
        }

        /// <summary>Checks over all rows, which other test classes write to at the same time: retried on fresh rows.</summary>
        private static void Settled(Action attempt)
        {
            // Up to 20 attempts with 250 ms between them; the filter stops catching on the 20th,
            // so that failure is reported. Only assertion failures are retried, and any other
            // exception fails at once.
            for (int i = 1; ; i++)
            {
                try { attempt(); return; }
                catch (Xunit.Sdk.XunitException) when (i < 20) { global::System.Threading.Thread.Sleep(250); }
            }
        }

        // ---- J19 balance and points ----

        [Fact]
        public void Wallet_AdminTopUp_ShowsInAdminAndAppRecords()
        {
            // Balance 10.50 and 7 points are the starting values the later sums add to.
            long owner = Owner("pay-7", 10.50m, 7);
            // Makes sure the login award is non-zero so the point change below is visible.
            Setting("LoginPoint", 3);

            // Code 100 is what every fact here expects from a successful service call.
            Assert.Equal(100, owners.EditBalance((int)owner, "add", 5.25m, "充值").Code);
            var balances = owners.GetBalanceRecordList(new CustomerBalanceQuery(Admin()) { OwnerID = (int)owner, Pager = new Pager(1, 10, "ID desc") });
            OwnerBalanceRecordEntity record = Assert.Single(balances);
            // An admin "add" is recorded with ProcessType 5 and the memo as given.
            Assert.Equal(new object[] { 1, 5, 5.25m, "充值" }, new object[] { balances.RecodeCount, record.ProcessType, record.ProcessNum, record.ProcessMemo });
            // 10.50 + 5.25 = 15.75.
            Assert.Equal(15.75m, app.GetCustomerTotalBalance(owner));
            var appBalances = app.QueryBalanceRecordList(new QueryCode8102 { OwnerID = owner });
            // The app list must show the very same ledger row as the admin list.
            Assert.Equal(record.ID, Assert.Single(appBalances).ID);

            // The award is read from the admin view rather than from Setting, so the assertion
            // tracks whatever value is in force.
            int login = Int(owners.GetPointSettingView().LoginPoint);
            app.LoginAddPoint(owner);
            Assert.Equal(7 + login, app.GetCustomerTotalPoint(owner));
            var points = owners.GetPointRecordList(new CustomerPointQuery(Admin()) { OwnerID = (int)owner });
            // A login award is ProcessType 3, with origin 7 and after 7 + login.
            Assert.Equal(new object[] { 1, 3, login, 7, 7 + login }, new object[] { points.RecodeCount, points[0].ProcessType, points[0].ProcessNum, points[0].ProcessOriginNum, points[0].ProcessAfterNum });
            Assert.Equal(1, app.QueryPointRecordList(new QueryCode8108 { OwnerID = (int)owner }).RecodeCount);

            // The stored password is the plain text inserted by Owner, and only an exact match
            // verifies.
            Assert.True(app.VerifyCustomerPaymentPassword(owner, "pay-7"));
            Assert.False(app.VerifyCustomerPaymentPassword(owner, "pay-8"));
        }

        [Fact]
        public void EditBalance_AddAndSub_LedgerKeepsCents_AndBalanceMayGoNegative()
        {
            // Starting at 10.50, add 5.25 gives 15.75 and subtracting 20 gives -4.25; no floor at
            // zero is applied.
            long owner = Owner(balance: 10.50m);

            owners.EditBalance((int)owner, "add", 5.25m, "发放");
            owners.EditBalance((int)owner, "sub", 20m, "扣除");

            Assert.Equal(-4.25m, app.GetCustomerTotalBalance(owner));
            DataTable ledger = TestDb.Table("SELECT ProcessType, ProcessTypeName, ProcessNum, ProcessOriginNum, ProcessAfterNum FROM O2O_Customer_Process_Record WHERE OwnerID = @p0 ORDER BY ID", owner);
            // A subtraction is stored as ProcessType 4 with a negative ProcessNum, and each type
            // name is a fixed prefix plus the memo. Values print with the invariant culture, so
            // decimals use '.' and keep the two places read back from the columns.
            Assert.Equal(new[] { "5|管理员操作-发放|5.25|10.50|15.75", "4|管理员操作-扣除|-20.00|15.75|-4.25" },
                ledger.Rows.Cast<DataRow>().Select(row => string.Join("|", row.ItemArray.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))));
        }

        [Fact]
        public void SavePointSetting_ReplacesEveryRowWithTheSixKeys()
        {
            // Snapshot of every row, restored in the finally block.
            DataTable saved = TestDb.Table("SELECT * FROM O2O_Customer_Point_Setting ORDER BY ID");
            // the values in force stay as they are (other tests read them meanwhile); the row set changes
            PointSettingViewEntity view = owners.GetPointSettingView();
            // An empty view value falls back to a default; LoginPoint 3 and ReplyTopicPoint 2
            // match the Setting calls in the other facts, so those stay non-zero while this runs.
            Func<string, int, string> keep = (v, other) => string.IsNullOrEmpty(v) ? other.ToString() : v;
            var entity = new PointSettingViewEntity
            {
                BuyPoint = keep(view.BuyPoint, 0), LoginPoint = keep(view.LoginPoint, 3), PubTopicPoint = keep(view.PubTopicPoint, 0),
                RegisterPoint = keep(view.RegisterPoint, 0), ReplyProductPoint = keep(view.ReplyProductPoint, 0), ReplyTopicPoint = keep(view.ReplyTopicPoint, 2),
                CreateUserID = 900000 + DateTime.Now.Millisecond,
            };
            // A marker row with an extra LoginPoint key; it must be gone after saving, which shows
            // the save replaces all rows rather than updating matching keys.
            TestDb.Insert("INSERT INTO O2O_Customer_Point_Setting(SettingName, SettingKey, SettingValue) VALUES ('旧', 'LoginPoint', @p0)", entity.LoginPoint);
            try
            {
                Assert.Equal(100, owners.SavePointSetting(entity).Code);

                // The column really is spelled CreatUserID; filtering by it picks only the rows
                // this save wrote.
                DataTable rows = TestDb.Table("SELECT SettingKey, SettingValue FROM O2O_Customer_Point_Setting WHERE CreatUserID = @p0 ORDER BY SettingKey", entity.CreateUserID);
                Assert.Equal("BuyPoint LoginPoint PubTopicPoint RegisterPoint ReplyProductPoint ReplyTopicPoint",
                    string.Join(" ", rows.Rows.Cast<DataRow>().Select(r => r[0])));
                // The expected values follow the alphabetical SettingKey order of the query above.
                Assert.Equal(new[] { entity.BuyPoint, entity.LoginPoint, entity.PubTopicPoint, entity.RegisterPoint, entity.ReplyProductPoint, entity.ReplyTopicPoint },
                    rows.Rows.Cast<DataRow>().Select(r => r[1].ToString()).ToArray());
                Assert.Equal(0, Count("O2O_Customer_Point_Setting", "SettingName = '旧'"));
                PointSettingViewEntity back = owners.GetPointSettingView();
                Assert.Equal(entity.ReplyTopicPoint + "/" + entity.LoginPoint, back.ReplyTopicPoint + "/" + back.LoginPoint);
            }
            finally
            {
                // put the rows back as they were, in one transaction
                var sql = "START TRANSACTION; DELETE FROM O2O_Customer_Point_Setting WHERE CreatUserID = @p0 OR SettingName = '旧';";
                var values = new List<object> { entity.CreateUserID };
                foreach (DataRow r in saved.Rows)
                {
                    // @p0 is taken by CreateUserID, so row k uses @p(6k+1) to @p(6k+6): the first
                    // row binds @p1–@p6 and the second @p7–@p12. Original IDs and CreateTime are
                    // reinserted unchanged.
                    sql += string.Format(" INSERT INTO O2O_Customer_Point_Setting(ID, SettingName, SettingKey, SettingValue, CreateTime, CreatUserID) VALUES (@p{0}, @p{1}, @p{2}, @p{3}, @p{4}, @p{5});",
                        values.Count, values.Count + 1, values.Count + 2, values.Count + 3, values.Count + 4, values.Count + 5);
                    values.AddRange(new[] { r["ID"], r["SettingName"], r["SettingKey"], r["SettingValue"], r["CreateTime"], r["CreatUserID"] });
                }
                // The delete and all reinserts are sent as one statement batch ending in COMMIT.
                TestDb.Scalar(sql + " COMMIT;", values.ToArray());
            }
        }

        [Fact]
        public void LoginAddPoint_AwardsTheLoginSettingOncePerDay()
        {
            // The returned value, not 3, is the award to expect.
            int login = Setting("LoginPoint", 3);
            long owner = Owner(points: 1);
            // yesterday's check-in and today's other awards do not count
            TestDb.Insert("INSERT INTO O2O_Customer_Point_Record(OwnerID, ProcessType, ProcessNum, CreateTime) VALUES (@p0, 3, 1, NOW() - INTERVAL 1 DAY)", owner);
            TestDb.Insert("INSERT INTO O2O_Customer_Point_Record(OwnerID, ProcessType, ProcessNum) VALUES (@p0, 4, 1)", owner);

            // The first login of the day returns the award and the second returns 0, because
            // today's type-3 record already exists.
            Assert.Equal(login, app.LoginAddPoint(owner));
            Assert.Equal(0, app.LoginAddPoint(owner));

            Assert.Equal(1 + login, app.GetCustomerTotalPoint(owner));
            // Exactly one login record dated today with the award amount; the back-dated row falls
            // before CURDATE.
            Assert.Equal(1, Count("O2O_Customer_Point_Record", "OwnerID = @p0 AND ProcessType = 3 AND CreateTime >= CURDATE() AND ProcessNum = @p1", owner, login));
        }

        // ---- J20 forum ----

        private long Publish(long owner, long precinct, long type, string content)
        {
            // publishTopic returns a table whose first row holds the new TopicID; Content carries
            // the mark that later searches filter on.
            DataTable t = forumApp.publishTopic(new CommunityTopicEntitiy { OwnerID = owner, PrecinctID = precinct, TypeID = type, Title = "t", Content = content });
            return Convert.ToInt64(t.Rows[0]["TopicID"]);
        }

        [Fact]
        public void Forum_ResidentsPost_AndModeratorsManage()
        {
            int precinct = Precinct();
            long author = Owner(), reader = Owner();
            var type = new TopicTypeEntity { Name = TestDb.Unique("类"), TypeDescription = "d", ContentDescription = "c", PicID = 8 };
            // SaveTopicType also writes the new ID back into the entity, as the next two asserts
            // check.
            Assert.Equal(100, forum.SaveTopicType(type).Code);
            long typeId = forum.GetTopicTypeList().Single(t => t.Name == type.Name).ID;
            Assert.Equal(typeId, type.ID);
            // Types saved this way carry PrecinctID 0 and are listed for any precinct.
            Assert.Contains(forumApp.queryTopicTypeList(precinct).Rows.Cast<DataRow>(), r => Convert.ToInt64(r["ID"]) == typeId && Int(r["PrecinctID"]) == 0);

            string mark = TestDb.Unique("话题");
            long topic = Publish(author, precinct, typeId, mark);
            // The precinct is fresh, so the reader sees exactly this topic, not yet favoured by
            // them (IsCommend 0).
            DataRow listed = Assert.Single(forumApp.queryTopicList(new QueryCode8094 { PrecinctID = precinct, OwnerID = reader }).Rows.Cast<DataRow>());
            Assert.Equal(new object[] { topic, type.Name, 0 }, new object[] { Convert.ToInt64(listed["ID"]), listed["TypeName"], Int(listed["IsCommend"]) });
            // IsSelf = 1 limits the list to the reader's own topics, of which there are none.
            Assert.Empty(forumApp.queryTopicList(new QueryCode8094 { PrecinctID = precinct, OwnerID = reader, IsSelf = 1 }).Rows.Cast<DataRow>());

            forumApp.AddCommunityReply(new QueryCode8098 { TopicID = topic, OwnerID = reader, Content = "回复" });
            forumApp.AddCommunityCommend(new QueryCode8099 { TopicID = topic, OwnerID = reader });
            // A second favour by the same reader is not counted again: CommendSum stays 1 below.
            forumApp.AddCommunityCommend(new QueryCode8099 { TopicID = topic, OwnerID = reader });
            DataSet detail = forumApp.queryTopicDetail(topic, reader);
            DataRow head = detail.Tables[0].Rows[0];
            Assert.Equal(new[] { 1, 1, 1 }, new[] { Int(head["IsCommend"]), Int(head["CommendSum"]), Int(head["ReplySum"]) });
            Assert.Equal("回复", detail.Tables[1].Rows[0]["Content"]);
            Assert.Equal(2, detail.Tables[2].Rows.Count);
            forumApp.DeleteCommunityCommend(new QueryCode8099 { TopicID = topic, OwnerID = reader });
            // Removing the favour deletes its row, leaving none for the topic.
            Assert.Equal(0, Count("O2O_Community_Favour", "TopicID = @p0", topic));

            AccountRole admin = Admin();
            // Keyword plus a window of one day either side of now finds only this topic.
            var topics = forum.GetList(new TopicQuery(admin) { KeyWord = mark, BeginTime = DateTime.Now.AddDays(-1), EndTime = DateTime.Now.AddDays(1) });
            TopicEntity row = Assert.Single(topics);
            Assert.Equal(new object[] { 1, 1, precinct, (long)typeId }, new object[] { topics.RecodeCount, row.replySum, (int)row.PrecinctID, row.TypeID });
            // An order text containing a semicolon is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => forum.GetList(new TopicQuery(admin) { Pager = new Pager(1, 9, "ID;--") }));
            var replies = forum.GetTopicReplyList(new TopicReplyQuery(admin) { TopicID = (int)topic });
            Assert.Equal(reader, Assert.Single(replies).OwnerID);

            // moderators delete by the IDs they were listed
            Assert.Equal(topic, row.ID);
            // The reply is deleted by the ID it was listed with.
            Assert.Equal(100, forum.DeleteTopicReply((int)replies[0].ID).Code);
            Assert.Equal(0, forum.GetTopicReplyList(new TopicReplyQuery(admin) { TopicID = (int)topic }).RecodeCount);
            forumApp.AddCommunityReply(new QueryCode8098 { TopicID = topic, OwnerID = reader, Content = "再回复" });
            Assert.Equal(100, forum.Delete((int)row.ID).Code);
            // Deleting the topic also removes its replies, including the second one added after
            // the first was deleted.
            Assert.Equal(0, Count("O2O_Community_Topic", "ID = @p0", topic) + Count("O2O_Community_Reply", "TopicID = @p0", topic));
            Assert.Equal(100, forum.DeleteTopicType((int)typeId).Code);
            Assert.DoesNotContain(forum.GetTopicTypeList(), t => t.ID == typeId);
        }

        [Fact]
        public void Reply_EarnsReplyPoints_ButABlacklistedOwnerIsRefused()
        {
            // The reply award in force, at least 2.
            int points = Setting("ReplyTopicPoint", 2);
            long author = Owner(), replier = Owner(points: 4);
            long topic = Publish(author, Precinct(), 0, TestDb.Unique("话题"));

            forumApp.AddCommunityReply(new QueryCode8098 { TopicID = topic, OwnerID = replier, Content = "一" });
            // Replying credits the award: 4 + points.
            Assert.Equal(4 + points, app.GetCustomerTotalPoint(replier));
            // Reply awards are ProcessType 4, with ProcessAfterNum equal to the new total.
            Assert.Equal(1, Count("O2O_Customer_Point_Record", "OwnerID = @p0 AND ProcessType = 4 AND ProcessNum = @p1 AND ProcessAfterNum = @p2", replier, points, 4 + points));

            forum.AddTopicBlackList((int)replier);
            // Adding the same owner twice still leaves one blacklist entry.
            forum.AddTopicBlackList((int)replier);
            var black = forum.GetTopicBlackList();
            Assert.Single(black, o => o.ID == replier);
            // A blacklisted owner's reply fails with a plain Exception carrying this message,
            // before any reply row or points are written.
            Assert.Equal("该用户无法发布", Assert.Throws<Exception>(() => forumApp.AddCommunityReply(new QueryCode8098 { TopicID = topic, OwnerID = replier, Content = "二" })).Message);
            Assert.Equal(1, Count("O2O_Community_Reply", "TopicID = @p0", topic));
            Assert.Equal(4 + points, app.GetCustomerTotalPoint(replier));
            // The admin reply list flags the owner's earlier reply as blacklisted.
            Assert.True(forum.GetTopicReplyList(new TopicReplyQuery(Admin()) { TopicID = (int)topic })[0].isBlack > 0);

            Assert.Equal(100, forum.DeleteTopicBlackList((int)replier).Code);
            forumApp.AddCommunityReply(new QueryCode8098 { TopicID = topic, OwnerID = replier, Content = "三" });
            // After removal from the blacklist the owner can reply again: two replies in all.
            Assert.Equal(2, Count("O2O_Community_Reply", "TopicID = @p0", topic));
        }

        [Fact]
        public void Resident_DeletesOnlyOwnTopicsAndReplies()
        {
            long author = Owner(), other = Owner();
            long topic = Publish(author, Precinct(), 0, TestDb.Unique("话题"));
            forumApp.AddCommunityReply(new QueryCode8098 { TopicID = topic, OwnerID = other, Content = "回复" });
            long reply = Convert.ToInt64(TestDb.Scalar("SELECT ID FROM O2O_Community_Reply WHERE TopicID = @p0", topic));

            // Deletes asked for by someone who is not the author leave both rows in place, without
            // throwing.
            forumApp.DeleteCommunityTopic(new QueryCode8103 { TopicID = topic, OwnerID = other });
            forumApp.DeleteCommunityReply(new QueryCode8104 { ReplyID = reply, OwnerID = author });
            Assert.Equal(new[] { 1, 1 }, new[] { Count("O2O_Community_Topic", "ID = @p0", topic), Count("O2O_Community_Reply", "ID = @p0", reply) });

            forumApp.DeleteCommunityReply(new QueryCode8104 { ReplyID = reply, OwnerID = other });
            // The reply goes first; then the author deletes the topic, and both counts drop to 0.
            forumApp.DeleteCommunityTopic(new QueryCode8103 { TopicID = topic, OwnerID = author });
            Assert.Equal(new[] { 0, 0 }, new[] { Count("O2O_Community_Topic", "ID = @p0", topic), Count("O2O_Community_Reply", "ID = @p0", reply) });
        }

        // ---- J21 comments ----

        [Fact]
        public void Comments_GetAndFilteredPagedList()
        {
            long owner = Owner();
            string name = Convert.ToString(TestDb.Scalar("SELECT OwnerName FROM O2O_Customer_Owner WHERE ID = @p0", owner));
            // A random target between 1,500,000,000 and 2,099,999,999, still inside int, keeps
            // other runs' comments out of these filters.
            int target = 1500000000 + new Random().Next(600000000);
            Func<int, int, string, int, long> add = (type, score, text, days) => TestDb.Insert(
                "INSERT INTO O2O_System_Comment(TypeID, TargetID, Score, Content, CreateUserID, CreateTime) VALUES (@p0, @p1, @p2, @p3, @p4, NOW() - INTERVAL @p5 DAY)", type, target, score, text, owner, days);
            // Two comments of type 4 (today, score 5; three days old, score 3) and one of type 3
            // (today, score 5).
            long good = add(4, 5, "好", 0), old = add(4, 3, "一般", 3), shop = add(3, 5, "店好", 0);

            var service = new CommentService();
            var one = service.Get((int)good);
            Assert.Equal(new object[] { CommentType.商品, 5, "好", owner }, new object[] { one.TypeID, one.Score, one.Content, one.CreateUserID });
            // An unknown ID returns null rather than throwing.
            Assert.Null(service.Get(-1));

            // Page size 2 sorted by Score desc: RecodeCount is still the full 3, and the page
            // holds the two score-5 comments.
            var all = service.GetList(new CommentQuery(Admin()) { TargetID = target, Pager = new Pager(1, 2, "Score desc") });
            Assert.Equal(3, all.RecodeCount);
            Assert.Equal(new[] { 5, 5 }, all.Select(c => c.Score));
            // OwnerName comes from the owner who created the comment.
            Assert.Equal(name, all[0].OwnerName);
            // Type and score filter together leave only the older score-3 comment.
            var typed = service.GetList(new CommentQuery(Admin()) { TargetID = target, CommentType = CommentType.商品, Score = 3 });
            Assert.Equal(old, Assert.Single(typed).ID);
            // Matching by owner name within a day of now leaves out the three-day-old comment.
            var recent = service.GetList(new CommentQuery(Admin()) { OwnerInfo = name, BeginTime = DateTime.Now.AddDays(-1), EndTime = DateTime.Now.AddDays(1) });
            Assert.Equal(new[] { good, shop }, recent.Select(c => c.ID).OrderBy(i => i));
            var unpaged = service.GetList(new CommentQuery(Admin()) { TargetID = target, Pager = new Pager(1, 0, "Content; drop") });
            // With page size 0 and an order text containing a semicolon, all three rows come back
            // in insertion order.
            Assert.Equal(new[] { good, old, shop }, unpaged.Select(c => c.ID));
        }

        // ---- J22 reports ----

        private static long Order(long owner, int status, int payType, decimal charge, decimal balance, params int[] lineCounts)
        {
            long id = TestDb.Insert("INSERT INTO O2O_Mall_Order(OwnerID, OrderNo, OrderStatus, PayType, ChargeSum, UseBalance) VALUES (@p0, @p1, @p2, @p3, @p4, @p5)",
                owner, TestDb.Unique("R"), status, payType, charge, balance);
            // Each line count becomes one detail row with price 1, so an order's item count is the
            // sum of its counts.
            foreach (int count in lineCounts)
                TestDb.Insert("INSERT INTO O2O_Mall_OrderDetail(OrderID, ProductID, Price, `Count`) VALUES (@p0, 1, 1, @p1)", id, count);
            return id;
        }

        [Fact]
        public void Reports_UserListsShowTheOwnersMade()
        {
            long today = Owner(balance: 8m, points: 6), old = Owner(daysAgo: 2);
            Order(today, 4, 1, 30m, 0m, 1, 2);
            Order(today, 7, 1, 12m, 0m, 2);
            // One page of int.MaxValue rows with an order text containing a semicolon; the asserts
            // below check each report's own ordering.
            var query = new ReportUserQuery(Admin()) { Pager = new Pager(1, int.MaxValue, "x;y") };

            var registered = reports.GetTodayRegisterList(query);
            Assert.Contains(registered, o => o.ID == today);
            Assert.DoesNotContain(registered, o => o.ID == old);
            // Today's registrations come back in ascending ID order.
            Assert.Equal(registered.Select(o => o.ID).OrderBy(i => i), registered.Select(o => o.ID));

            OwnerEntity buyer = reports.GetOrderTopUserList(query).Single(o => o.ID == today);
            // Both orders count, including status 7: charges 30 + 12 = 42, 2 orders and 1 + 2 + 2
            // = 5 items.
            Assert.Equal(new object[] { 42m, 2, 5 }, new object[] { buyer.OrderChargeSum, buyer.orderCount, buyer.prudocutCount });

            var rich = reports.GetTopBalanceUserList(query);
            Assert.Equal(8m, rich.Single(o => o.ID == today).TotalBalance);
            Assert.DoesNotContain(rich, o => o.ID == old);
            // The balance list is sorted highest first.
            Assert.Equal(rich.Select(o => o.TotalBalance).OrderByDescending(b => b), rich.Select(o => o.TotalBalance));
            var keen = reports.GetTopPointUserList(query);
            Assert.Equal(6, keen.Single(o => o.ID == today).TotalPoint);
            Assert.DoesNotContain(keen, o => o.ID == old);
        }

        [Fact]
        public void Reports_TotalsMoveByTheRowsMade()
        {
            // Each attempt takes fresh "before" totals and makes new rows, so a retry measures
            // only its own rows plus whatever else arrived meanwhile.
            Settled(() =>
            {
                var all = reports.GetAllReport();
                var users = reports.GetUserReport();
                var orders = reports.GetOrderReport();
                var balance = reports.GetBalanceReport();
                var point = reports.GetPointReport();

                int precinct = Precinct();
                // Four owners: a and the last one are created today, and a and the third one have
                // a precinct.
                long a = Owner(balance: 6m, points: 5, precinct: precinct), b = Owner(balance: 4m, daysAgo: 3);
                Owner(precinct: precinct, daysAgo: 3);
                Owner();
                Order(a, 2, 1, 20m, 2m, 1, 2);   // paid: 22, 3 items
                Order(a, 5, 4, 8m, 0m, 4);       // refunding (paid): 8, 4 items
                Order(b, 7, 1, 100m, 0m, 9);     // cancelled: not in the paid sums
                TestDb.Insert("INSERT INTO O2O_Customer_Process_Record(OwnerID, ProcessNum) VALUES (@p0, -2.5), (@p0, 9)", a);
                TestDb.Insert("INSERT INTO O2O_Customer_Point_Record(OwnerID, ProcessNum) VALUES (@p0, -3), (@p0, 7)", a);

                var all2 = reports.GetAllReport();
                // Paid sums come from a's two orders: (20 + 2) + (8 + 0) = 30 and 3 + 4 = 7 items;
                // the cancelled order adds to the order count (3) but not to price or items.
                // Points add 5 and balances 6 + 4 = 10.
                Assert.Equal(new long[] { 4, 2, 3, 3, 30, 30, 7, 7, 5, 10 }, new[]
                {
                    all2.AllUserCount - all.AllUserCount, all2.TodayUserCount - all.TodayUserCount, all2.AllOrderCount - all.AllOrderCount,
                    all2.TodayOrderCount - all.TodayOrderCount, all2.AllOrderPrice - all.AllOrderPrice, all2.TodayOrderPrice - all.TodayOrderPrice,
                    all2.AllOrderProductCount - all.AllOrderProductCount, all2.TodayOrderProductCount - all.TodayOrderProductCount,
                    all2.AllUserPoint - all.AllUserPoint, all2.AllUserBalance - all.AllUserBalance,
                });
                var users2 = reports.GetUserReport();
                // Owners with a precinct count as checked: a and the third owner, of whom only a
                // is from today.
                Assert.Equal(new long[] { 4, 2, 2, 1 }, new[]
                {
                    users2.AllUserCount - users.AllUserCount, users2.TodayUserCount - users.TodayUserCount,
                    users2.AllCheckedUserCount - users.AllCheckedUserCount, users2.TodayCheckedUserCount - users.TodayCheckedUserCount,
                });
                var orders2 = reports.GetOrderReport();
                // The status-2, status-5 and status-7 orders each add 1 to their bucket; alipay
                // sums the PayType 1 charges, 20 + 100 = 120, the cancelled one included, and
                // tenpay gets the PayType 4 order's 8.
                Assert.Equal(new object[] { 0L, 1L, 0L, 0L, 1L, 0L, 1L, 0L, 120m, 8m }, new object[]
                {
                    orders2.dfk - orders.dfk, orders2.dfh - orders.dfh, orders2.yfh - orders.yfh, orders2.yqs - orders.yqs, orders2.tkz - orders.tkz,
                    orders2.ytk - orders.ytk, orders2.yqx - orders.yqx, orders2.dqr - orders.dqr, orders2.alipay - orders.alipay, orders2.tenpay - orders.tenpay,
                });
                var balance2 = reports.GetBalanceReport();
                // Balances grow by 10, and only the -2.5 record counts as paid out; the +9 record
                // is left out.
                Assert.Equal(new[] { 10m, 2.5m }, new[] { balance2.TotalBalance - balance.TotalBalance, balance2.TotalPay - balance.TotalPay });
                var point2 = reports.GetPointReport();
                // Points grow by 5 and the -3 record counts as 3 paid.
                Assert.Equal(new[] { 5m, 3m }, new[] { point2.TotalPoint - point.TotalPoint, point2.TotalPay - point.TotalPay });
            });
        }

        // ---- J24 roles ----

        [Fact]
        public void Roles_ScopesOfAdminCompanyPrecinctAndShopAccounts()
        {
            // A random company ID keeps other runs' precincts out of the company lists; the
            // precinct under company + 1 must not appear.
            int company = 600000000 + new Random().Next(100000000);
            int p1 = Precinct(company), p2 = Precinct(company), elsewhere = Precinct(company + 1);
            int s1 = (int)TestDb.Insert("INSERT INTO O2O_Mall_Shop(ShopName) VALUES (@p0)", TestDb.Unique("店"));
            int s2 = (int)TestDb.Insert("INSERT INTO O2O_Mall_Shop(ShopName) VALUES (@p0)", TestDb.Unique("店"));
            int own = (int)TestDb.Insert("INSERT INTO O2O_Mall_Shop(ShopName) VALUES (@p0)", TestDb.Unique("店"));
            // s1 is linked to p1 with CheckStatus 1 and s2 with 0; only s1 shows up in the
            // precinct account's ShopIDs.
            TestDb.Insert("INSERT INTO O2O_Mall_ShopPrecinctRealation(ShopID, PrecinctID, CheckStatus) VALUES (@p0, @p1, 1), (@p2, @p1, 0)", s1, p1, s2);
            string menu = TestDb.Unique("menu");
            // Grants the new menu so read access can be checked against an account and menu that
            // were never granted.
            COSystemLib.Base.AuthorizationNoMsg.Grant(menu);

            // Categories 1, 2, 0 and 3 give the admin, company, precinct and shop scopes asserted
            // below; the shop account also needs the ShopUser row inserted next.
            string admin = Account(1), companyAdmin = Account(2, company), precinct = Account(0, company, p1.ToString()), shop = Account(3, 0, "", own.ToString());
            TestDb.Insert("INSERT INTO O2O_Mall_ShopUser(ShopID, Account, `Status`) VALUES (@p0, @p1, 1)", own, shop);
            Func<string, string, string> scope = (account, menuId) =>
            {
                var r = new AccountRole(account, menuId);
                // Shows the parsed precinct array when it has entries, else the raw PrecinctIDs
                // text, which is "-1" when there is no precinct scope.
                string precincts = r.Precincts.Length == 0 ? r.PrecinctIDs : string.Join(",", r.Precincts.OrderBy(i => i));
                return string.Join(" ", r.IsAdmin, r.IsCompany, r.Company, precincts, r.ShopIDs, r.OwnerShopIDs, r.Authority.Read);
            };
            Assert.Equal("True False 0 -1 -1 -1 True", scope(admin, menu));
            Assert.Equal($"False True {company} {p1},{p2} -1 -1 True", scope(companyAdmin, menu));
            Assert.Equal($"False False {company} {p1} {s1} -1 True", scope(precinct, menu));
            Assert.Equal($"False False 0 -1 {own} {own} True", scope(shop, menu));
            // An unknown account on a never-granted menu gets no scope and no read access.
            Assert.Equal("False False 0 -1 -1 -1 False", scope(TestDb.Unique("nobody"), TestDb.Unique("menu")));

            Func<string, string> entity = account =>
            {
                RoleEntity e = RoleFactory.Create(menu, account);
                // The entity carries ID lists as text, empty when there is no restriction: the
                // company admin gets only its company, with no precinct list.
                return string.Join(" ", e.IsAdmin, e.OwnerCompanyID, "[" + e.OwnerPrecinctIDs + "]", "[" + e.OwnerShopIDs + "]", e.Delete);
            };
            Assert.Equal("True 0 [] [] True", entity(admin));
            Assert.Equal($"False {company} [{p1}] [] True", entity(precinct));
            Assert.Equal($"False 0 [] [{own}] True", entity(shop));
            Assert.Equal($"False {company} [] [] True", entity(companyAdmin));
            // An empty menu ID gives no read access, even to a shop account that has read access
            // on the granted menu.
            Assert.False(RoleFactory.Create("", shop).Read);
        }

        [Fact]
        public void PrecinctAccount_SeesOnlyTopicsOfItsPrecinctsAndShared()
        {
            int mine = Precinct(), theirs = Precinct();
            string account = Account(0, 0, mine.ToString());
            string mark = TestDb.Unique("范围");
            long owner = Owner();
            // One topic in the account's precinct, one in another precinct and one with precinct
            // 0, which is shared.
            Publish(owner, mine, 0, mark + "本");
            Publish(owner, theirs, 0, mark + "他");
            Publish(owner, 0, 0, mark + "公");

            var query = new TopicQuery(new AccountRole(account, "")) { KeyWord = mark, BeginTime = DateTime.Now.AddDays(-1) };
            var seen = forum.GetList(query);
            // The precinct account sees its own and the shared topic, compared in ordinal order so
            // the result does not depend on culture.
            Assert.Equal(new[] { mark + "公", mark + "本" }, seen.Select(t => t.Content).OrderBy(c => c, StringComparer.Ordinal));
            Assert.Equal(2, seen.RecodeCount);
            // The admin account has no precinct limit and sees all three.
            Assert.Equal(3, forum.GetList(new TopicQuery(Admin()) { KeyWord = mark }).RecodeCount);
        }
    }
}
