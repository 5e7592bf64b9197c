using System;
using System.Data;
using COSystemLib;
using MySqlConnector;

namespace ObteLix.O2O.Tests
{
    /// <summary>
    /// Direct access to the test database, for making the rows a test needs and reading back what
    /// the library wrote. Values go in as parameters: Scalar("… @p0 …", value0, …).
    /// </summary>
    public static class TestDb
    {
        private static int counter;
        private static readonly Random random = new Random();

        /// <summary>
        /// A name no other test run has used.
        /// </summary>
        public static string Unique(string prefix)
        {
            return prefix + DateTime.Now.ToString("HHmmssfff") + global::System.Threading.Interlocked.Increment(ref counter);
        }

        /// <summary>
        /// A mobile phone number that no owner has.
        /// </summary>
        public static string NewPhone()
        {
            while (true)
            {
                string phone;
                lock (random)
                {
                    phone = "13" + random.Next(0, 1000000000).ToString("D9");
                }
                if (Convert.ToInt32(Scalar("SELECT COUNT(1) FROM O2O_Customer_Owner WHERE MobilePhone = @p0", phone)) == 0)
                {
                    return phone;
                }
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (var conn = new MySqlConnection(DataSource.ConnectionString))
            {
                conn.Open();
                return Command(conn, sql, values).ExecuteScalar();
            }
        }

        public static long Insert(string sql, params object[] values)
        {
            return Convert.ToInt64(Scalar(sql + "; SELECT LAST_INSERT_ID()", values));
        }

        public static DataTable Table(string sql, params object[] values)
        {
            using (var conn = new MySqlConnection(DataSource.ConnectionString))
            {
                conn.Open();
                var table = new DataTable();
                using (var reader = Command(conn, sql, values).ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            }
        }

        private static MySqlCommand Command(MySqlConnection conn, string sql, object[] values)
        {
            var cmd = new MySqlCommand(sql, conn);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
            }
            return cmd;
        }
    }
}
