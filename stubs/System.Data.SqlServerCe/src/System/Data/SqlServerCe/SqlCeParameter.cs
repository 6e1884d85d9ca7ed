// Stand-in for SQL Server Compact's SqlCeParameter (System.Data.SqlServerCe, not served by any registry):
// a Microsoft.Data.Sqlite parameter typed from the SqlDbType the callers give.
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeParameter : SqliteParameter
	{
		public SqlCeParameter() { }

		public SqlCeParameter(string parameterName, SqlDbType dbType)
			: base(parameterName, ToSqlite(dbType))
		{
		}

		private static SqliteType ToSqlite(SqlDbType t)
		{
			switch (t)
			{
				case SqlDbType.Image: case SqlDbType.Binary: case SqlDbType.VarBinary: case SqlDbType.Timestamp: case SqlDbType.UniqueIdentifier:
					return SqliteType.Blob;
				case SqlDbType.BigInt: case SqlDbType.Int: case SqlDbType.SmallInt: case SqlDbType.TinyInt: case SqlDbType.Bit:
					return SqliteType.Integer;
				case SqlDbType.Float: case SqlDbType.Real:
					return SqliteType.Real;
				default:
					return SqliteType.Text;
			}
		}
	}
}
