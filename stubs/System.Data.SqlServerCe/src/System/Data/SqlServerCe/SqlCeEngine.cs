// Stand-in for SQL Server Compact's SqlCeEngine (System.Data.SqlServerCe, not served by any registry).
namespace System.Data.SqlServerCe
{
	public sealed class SqlCeEngine
	{
		private readonly string connectionString;

		public SqlCeEngine(string connectionString) { this.connectionString = connectionString; }

		// A SQLite file has one format and needs no upgrade; a file that is no database still fails at the next Open.
		public void Upgrade() { }
	}
}
