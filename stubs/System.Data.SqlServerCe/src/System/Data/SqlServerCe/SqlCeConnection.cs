// Stand-in for SQL Server Compact's SqlCeConnection (System.Data.SqlServerCe, not served by any registry):
// the .sdf file is opened as a SQLite database file through Microsoft.Data.Sqlite.
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeConnection : DbConnection
	{
		internal readonly SqliteConnection Inner = new SqliteConnection();
		private string connectionString = "";
		private long maxDatabaseSizeMB;

		public SqlCeConnection() { }

		public SqlCeConnection(string connectionString) { ConnectionString = connectionString; }

		// "Data Source = x.sdf; Max Database Size = ..; Mode = Exclusive": the file and its size limit in MB (256 if
		// not given, as with SQL Server Compact) are used. As with SQL Server Compact, the file must exist; connections
		// are not pooled, so Close releases the file.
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
				maxDatabaseSizeMB = ce.TryGetValue("Max Database Size", out object size) ? Convert.ToInt64(size) : 256;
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
				// A template database shipped as its schema script (SQL Server Compact SQL, starting with a "--" comment)
				// in place of the database file becomes a database at its first Open: the file is emptied, and the
				// script runs into it.
				string script = null;
				if (File.Exists(DataSource))
					using (var reader = new StreamReader(DataSource))
						if (reader.Read() == '-' && reader.Read() == '-')
							script = "--" + reader.ReadToEnd();
				if (script != null)
					File.WriteAllBytes(DataSource, new byte[0]);
				Inner.Open();
				// SQLite reads the file only at the first statement: a file that is no database fails here, at Open.
				using (var cmd = new SqlCeCommand { Connection = this, CommandText = script ?? "PRAGMA schema_version" })
				{
					cmd.ExecuteNonQuery();
					// The size limit, in pages of the file.
					cmd.CommandText = "PRAGMA page_size";
					long pageSize = (long)cmd.ExecuteScalar();
					cmd.CommandText = "PRAGMA max_page_count = " + maxDatabaseSizeMB * 1024 * 1024 / pageSize;
					cmd.ExecuteNonQuery();
				}
			}
			catch (SqlCeException e)
			{
				Inner.Close();
				if (e.NativeError == 26) // SQLITE_NOTADB
					throw new SqlCeInvalidDatabaseFormatException(e.Message, e.NativeError, e.InnerException);
				throw;
			}
			catch (SqliteException e)
			{
				Inner.Close();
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
