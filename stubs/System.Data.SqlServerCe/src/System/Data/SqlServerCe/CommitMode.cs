// Stand-in for SQL Server Compact's CommitMode (System.Data.SqlServerCe, not served by any registry).
namespace System.Data.SqlServerCe
{
	public enum CommitMode
	{
		Deferred = 0,
		Immediate = 1,
	}
}
