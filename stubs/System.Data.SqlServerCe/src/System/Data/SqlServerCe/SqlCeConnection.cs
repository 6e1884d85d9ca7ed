// Stand-in for SQL Server Compact's SqlCeConnection (System.Data.SqlServerCe, not served by any registry):
// the .sdf file is opened as a SQLite database file through Microsoft.Data.Sqlite.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeConnection : DbConnection
	{
		internal readonly SqliteConnection Inner = new SqliteConnection();
		private string connectionString = "";

		public SqlCeConnection() { }

		public SqlCeConnection(string connectionString) { ConnectionString = connectionString; }

		// "Data Source = x.sdf; Max Database Size = ..; Mode = Exclusive": only the file is handed on. As with
		// SQL Server Compact, the file must exist; connections are not pooled, so Close releases the file.
		public override string ConnectionString
		{
			get { return connectionString; }
			set
			{
				connectionString = value ?? "";
				var ce = new DbConnectionStringBuilder { ConnectionString = connectionString };
				var b = new SqliteConnectionStringBuilder { Mode = SqliteOpenMode.ReadWrite, Pooling = false };
				if (ce.TryGetValue("Data Source", out object file))
					b.DataSource = (string)file;
				Inner.ConnectionString = b.ToString();
			}
		}

		public override string Database => Inner.Database;
		public override string DataSource => Inner.DataSource;
		public override string ServerVersion => Inner.ServerVersion;
		public override ConnectionState State => Inner.State;

		public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);

		public override void Open()
		{
			try
			{
				Inner.Open();
				// SQLite reads the file only at the first statement: a file that is no database fails here, at Open.
				using (var cmd = Inner.CreateCommand())
				{
					cmd.CommandText = "PRAGMA schema_version";
					cmd.ExecuteScalar();
				}
			}
			catch (SqliteException e)
			{
				Inner.Close();
				if (e.SqliteErrorCode == 26) // SQLITE_NOTADB
					throw new SqlCeInvalidDatabaseFormatException(e.Message, e.SqliteErrorCode, e);
				throw new SqlCeException(e.Message, e.SqliteErrorCode, e);
			}
		}

		public override void Close() => Inner.Close();

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
			=> new SqlCeTransaction(this, Inner.BeginTransaction(isolationLevel));

		protected override DbCommand CreateDbCommand() => new SqlCeCommand { Connection = this };

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
