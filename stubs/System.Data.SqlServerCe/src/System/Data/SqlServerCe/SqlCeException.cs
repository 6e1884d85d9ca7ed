// Stand-in for SQL Server Compact's SqlCeException (System.Data.SqlServerCe, not served by any registry):
// carries the SQLite error code as NativeError (the program's exception handler reads it by reflection).
using System.Data.Common;

namespace System.Data.SqlServerCe
{
	public class SqlCeException : DbException
	{
		internal SqlCeException(string message, int nativeError, Exception inner)
			: base(message, inner)
		{
			NativeError = nativeError;
		}

		public int NativeError { get; }
	}
}
