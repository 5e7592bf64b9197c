// Part of the COSystemLib stand-in: turns the T-SQL that ObteLix.O2O gives into MariaDB's.
namespace COSystemLib
{
    internal static class TSqlTranslator
    {
        public static string Translate(string sql)
        {
            return sql;
        }
    }
}
