// Stand-in for SQL Server Compact's SqlCeInvalidDatabaseFormatException (System.Data.SqlServerCe, not served by
// any registry): the file is not a database this engine opens (SQLITE_NOTADB).
namespace System.Data.SqlServerCe
{
	public class SqlCeInvalidDatabaseFormatException : SqlCeException
	{
		internal SqlCeInvalidDatabaseFormatException(string message, int nativeError, Exception inner)
			: base(message, nativeError, inner)
		{
		}
	}
}
