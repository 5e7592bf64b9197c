/*
 * Tests that the app's crash reports and the API's log lines are stored, by writing through the
 * library's data access classes and reading the stored rows back with TestDb. Each test tags its
 * rows with a name from TestDb.Unique, so it finds only its own rows among those left by earlier
 * runs.
 */
using System;
using ObteLix.O2O.Mall.Dao;
using ObteLix.O2O.System.Dao;
using ObteLix.O2O.System.Entity;
using Xunit;

namespace ObteLix.O2O.Tests
{
    /// <summary>
    /// J36: the app's crash reports and the API's log lines.
    /// </summary>
    public class TelemetryTests
    {
        [Fact]
        public void CrashReportIsStoredWithItsUserAgentCutTo50()
        {
            string name = TestDb.Unique("crash");
            // The 80-character UserAgent lets the read-back show the cut to 50, and OwnerID goes
            // in as the string "42".
            var entity = new AppExceptionEntity { Type = 2, Name = name, OwnerID = "42", Message = "NullReferenceException at Main", UserAgent = new string('u', 80) };

            // The test treats a result Code of 100 as a successful insert.
            Assert.Equal(100, new AppExceptionDao().Add(entity).Code);

            var row = TestDb.Table("SELECT OwnerID, Message, UserAgent FROM O2O_System_AppExceptionLog WHERE Name = @p0", name).Rows;
            Assert.Single(row);
            Assert.Equal(42, Convert.ToInt32(row[0]["OwnerID"]));
            Assert.Equal("NullReferenceException at Main", row[0]["Message"]);
            Assert.Equal(new string('u', 50), row[0]["UserAgent"]);
        }

        [Fact]
        public void ApiLogLinesReachTheLogTable()
        {
            string debug = TestDb.Unique("debug");
            string plain = TestDb.Unique("plain");
            var dao = new MallAPIDao();

            // No level is given here; the timestamp pattern below expects it to be written as
            // level 1.
            dao.AddLog(debug);
            dao.AddLog(plain, 2);

            // Level 1 lines carry a time stamp before the text; other levels are written as given.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3} " + debug + "$", (string)TestDb.Scalar("SELECT Message FROM System_Log WHERE Message LIKE @p0", "%" + debug));
            // The leading % matches any prefix, so equality shows nothing was put before the level
            // 2 text.
            Assert.Equal(plain, TestDb.Scalar("SELECT Message FROM System_Log WHERE Message LIKE @p0", "%" + plain));
        }
    }
}
