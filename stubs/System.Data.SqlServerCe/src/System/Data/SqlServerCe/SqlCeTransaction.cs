// Stand-in for SQL Server Compact's SqlCeTransaction (System.Data.SqlServerCe, not served by any registry):
// a SQLite transaction of Microsoft.Data.Sqlite.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeTransaction : DbTransaction
	{
		private readonly SqlCeConnection connection;
		internal readonly SqliteTransaction Inner;

		internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner)
		{
			this.connection = connection;
			Inner = inner;
		}

		protected override DbConnection DbConnection => connection;
		public override IsolationLevel IsolationLevel => Inner.IsolationLevel;

		public override void Commit() => Inner.Commit();

		// SQLite writes a commit to the file before it returns, as CommitMode.Immediate asks.
		public void Commit(CommitMode mode) => Inner.Commit();

		public override void Rollback() => Inner.Rollback();

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
