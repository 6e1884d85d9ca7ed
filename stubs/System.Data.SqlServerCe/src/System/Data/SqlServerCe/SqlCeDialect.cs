// Stand-in for SQL Server Compact's SQL dialect (System.Data.SqlServerCe, not served by any registry): the constructs
// of it that the program's statements use, rewritten for SQLite before a command runs.
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
	internal static class SqlCeDialect
	{
		private static readonly (Regex, string)[] rules =
		{
			// Table hint: SQLite locks the whole file for a write transaction; there are no row locks to take.
			(new Regex(@"\s+WITH\s*\(\s*UPDLOCK\s*\)", RegexOptions.IgnoreCase), ""),
			// The identity of the last insert on this connection.
			(new Regex(@"@@identity\b", RegexOptions.IgnoreCase), "last_insert_rowid()"),
			// An identity key: SQLite's rowid key, never reusing a value, as IDENTITY(1,1) does not.
			(new Regex(@"\bint\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)\s+PRIMARY\s+KEY\b", RegexOptions.IgnoreCase), "INTEGER PRIMARY KEY AUTOINCREMENT"),
			// The columns of a table as the schema views list them.
			(new Regex(@"\bINFORMATION_SCHEMA\.COLUMNS\s+where\s+Table_name\s*=\s*('[^']*')\s+and\s+column_name\s*=", RegexOptions.IgnoreCase), "pragma_table_info($1) where name="),
		};

		// COUNT gives an int in SQL Server Compact, a 64-bit integer in SQLite.
		internal static readonly Regex Count = new Regex(@"^\s*select\s+count\s*\(", RegexOptions.IgnoreCase);

		internal static string ToSqlite(string sql)
		{
			foreach (var (pattern, replacement) in rules)
				sql = pattern.Replace(sql, replacement);
			return sql;
		}
	}
}
