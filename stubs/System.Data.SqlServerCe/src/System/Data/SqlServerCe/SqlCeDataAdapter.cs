// Stand-in for SQL Server Compact's SqlCeDataAdapter (System.Data.SqlServerCe, not served by any registry):
// the framework's DbDataAdapter over SqlCeCommand.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeDataAdapter : DbDataAdapter
	{
	}
}
