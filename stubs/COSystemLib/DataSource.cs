// Stand-in for the COSystemLib database gateway, which ran on SQL Server: here it runs on MariaDB
// through MySqlConnector. The given T-SQL is turned into MariaDB's by TSqlTranslator first.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using COSystemLib.Base;
using MySqlConnector;

namespace COSystemLib
{
    public static class DataSource
    {
        private const int Success = 100;

        /// <summary>
        /// The connection: environment variable O2O_CONNECTION, else the database of db/start.sh.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                string setting = Environment.GetEnvironmentVariable("O2O_CONNECTION");
                var builder = new MySqlConnectionStringBuilder(string.IsNullOrEmpty(setting)
                    ? "Server=127.0.0.1;Port=3306;Database=o2o;User ID=o2o;Password=o2o;" : setting);
                builder.AllowUserVariables = true;
                builder.CharacterSet = "utf8mb4";
                builder.ConvertZeroDateTime = true;
                return builder.ConnectionString;
            }
        }

        public static ReturnCode Query(string sql, ParameterList p, DataTable result)
        {
            var ds = new DataSet();
            ReturnCode rc = QueryDataSet(sql, p, ds);
            CopyFirstTable(ds, result);
            return rc;
        }

        public static ReturnCode QueryDataSet(string sql, ParameterList p, DataSet result)
        {
            return Run(TSqlTranslator.Translate(sql, BoundNames(p)), p, result);
        }

        public static ReturnCode Execute(string sql, ParameterList p)
        {
            return Run(TSqlTranslator.Translate(sql, BoundNames(p)), p, new DataSet());
        }

        private static IEnumerable<string> BoundNames(ParameterList p)
        {
            return (p ?? new ParameterList()).Select(par => par.Name);
        }

        public static ReturnCode RunProc(string proc, ParameterList p)
        {
            return RunProc(proc, p, new DataSet());
        }

        public static ReturnCode RunProc(string proc, ParameterList p, DataTable result)
        {
            var ds = new DataSet();
            ReturnCode rc = RunProc(proc, p, ds);
            CopyFirstTable(ds, result);
            return rc;
        }

        /// <summary>
        /// Calls the procedure with its declared parameters, bound by name from p (NULL for one not
        /// supplied); Code is its OUT ReturnValue. A database error gives a negative Code, with the
        /// message in Summary and in the first cell of the first table.
        /// </summary>
        public static ReturnCode RunProc(string proc, ParameterList p, DataSet result)
        {
            var supplied = new Dictionary<string, Parameter>(StringComparer.OrdinalIgnoreCase);
            foreach (Parameter par in p ?? new ParameterList())
            {
                supplied[par.Name.Trim().TrimStart('@')] = par;
            }
            try
            {
                using (var conn = new MySqlConnection(ConnectionString))
                {
                    conn.Open();
                    var declared = new List<string>();
                    using (var cmd = new MySqlCommand("SELECT PARAMETER_NAME FROM information_schema.PARAMETERS WHERE SPECIFIC_SCHEMA = DATABASE() AND SPECIFIC_NAME = @proc AND ROUTINE_TYPE = 'PROCEDURE' AND PARAMETER_NAME IS NOT NULL ORDER BY ORDINAL_POSITION", conn))
                    {
                        cmd.Parameters.AddWithValue("@proc", proc);
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                declared.Add(reader.GetString(0));
                            }
                        }
                    }
                    using (var cmd = new MySqlCommand { Connection = conn })
                    {
                        var args = new List<string>();
                        foreach (string name in declared)
                        {
                            if (name.Equals("ReturnValue", StringComparison.OrdinalIgnoreCase))
                            {
                                args.Add("@o2o_ReturnValue");
                                continue;
                            }
                            Parameter par;
                            supplied.TryGetValue(name, out par);
                            string arg = "@o2o_p" + args.Count;
                            cmd.Parameters.AddWithValue(arg, par == null ? DBNull.Value : ToDbValue(par));
                            args.Add(arg);
                        }
                        cmd.CommandText = "SET @o2o_ReturnValue = NULL; CALL `" + proc.Replace("`", "") + "`(" + string.Join(",", args) + ")";
                        Fill(cmd, result);
                        cmd.Parameters.Clear();
                        cmd.CommandText = "SELECT @o2o_ReturnValue";
                        return new ReturnCode { Code = cmd.ExecuteScalar().CNullToInt(), Summary = "" };
                    }
                }
            }
            catch (MySqlException ex)
            {
                var table = new DataTable();
                table.Columns.Add("Message", typeof(string));
                table.Rows.Add(ex.Message);
                result.Tables.Add(table);
                return new ReturnCode { Code = -Math.Abs(ex.Number == 0 ? 1 : ex.Number), Summary = ex.Message };
            }
        }

        private static ReturnCode Run(string sql, ParameterList p, DataSet result)
        {
            if (string.IsNullOrWhiteSpace(sql))
            {
                // An empty batch does nothing and succeeds, as on SQL Server.
                return new ReturnCode { Code = Success, Summary = "" };
            }
            try
            {
                using (var conn = new MySqlConnection(ConnectionString))
                {
                    conn.Open();
                    using (var cmd = new MySqlCommand(sql, conn))
                    {
                        foreach (Parameter par in p ?? new ParameterList())
                        {
                            string name = par.Name.Trim();
                            if (!cmd.Parameters.Contains(name))
                            {
                                cmd.Parameters.AddWithValue(name, ToDbValue(par));
                            }
                        }
                        Fill(cmd, result);
                        return new ReturnCode { Code = Success, Summary = "" };
                    }
                }
            }
            catch (MySqlException ex)
            {
                return new ReturnCode { Code = -Math.Abs(ex.Number == 0 ? 1 : ex.Number), Summary = ex.Message };
            }
        }

        /// <summary>
        /// One DataTable for each result set that has columns.
        /// </summary>
        private static void Fill(MySqlCommand cmd, DataSet result)
        {
            using (var reader = cmd.ExecuteReader())
            {
                do
                {
                    if (reader.FieldCount == 0)
                    {
                        continue;
                    }
                    var table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        string name = reader.GetName(i);
                        while (table.Columns.Contains(name))
                        {
                            name += "1";
                        }
                        table.Columns.Add(name, reader.GetFieldType(i));
                    }
                    var values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                    result.Tables.Add(table);
                }
                while (reader.NextResult());
            }
        }

        /// <summary>
        /// The first result set, when there is one, into the caller's table.
        /// </summary>
        private static void CopyFirstTable(DataSet from, DataTable to)
        {
            if (from.Tables.Count == 0)
            {
                return;
            }
            DataTable first = from.Tables[0];
            foreach (DataColumn column in first.Columns)
            {
                if (!to.Columns.Contains(column.ColumnName))
                {
                    to.Columns.Add(column.ColumnName, column.DataType);
                }
            }
            foreach (DataRow row in first.Rows)
            {
                to.Rows.Add(first.Columns.Cast<DataColumn>().Select(c => row[c]).ToArray());
            }
        }

        /// <summary>
        /// The value as the database takes it: enums as numbers, text cut to its size.
        /// </summary>
        private static object ToDbValue(Parameter par)
        {
            object value = par.Value;
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value is Enum)
            {
                return Convert.ToInt64(value);
            }
            switch (par.Type)
            {
                case SqlDbType.VarChar:
                case SqlDbType.NVarChar:
                case SqlDbType.Char:
                case SqlDbType.NChar:
                case SqlDbType.Text:
                case SqlDbType.NText:
                    string text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                    return par.Size > 0 && text.Length > par.Size ? text.Substring(0, par.Size) : text;
                default:
                    return value;
            }
        }
    }
}
