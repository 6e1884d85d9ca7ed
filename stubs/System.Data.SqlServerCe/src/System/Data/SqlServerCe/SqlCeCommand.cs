// Stand-in for SQL Server Compact's SqlCeCommand (System.Data.SqlServerCe, not served by any registry):
// the program's SQL text is run by a Microsoft.Data.Sqlite command, its SQL Server Compact constructs rewritten (SqlCeDialect).
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeCommand : DbCommand
	{
		private readonly SqliteCommand inner = new SqliteCommand();
		private SqlCeConnection connection;
		private SqlCeTransaction transaction;
		// The caller's SQL, its SQLite form and whether it is a COUNT, worked out once when the text is set.
		private string text = "", sqliteText = "";
		private bool isCount;

		public override string CommandText
		{
			get => text;
			set { text = value ?? ""; sqliteText = SqlCeDialect.ToSqlite(text); isCount = SqlCeDialect.Count.IsMatch(text); }
		}
		public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
		public override CommandType CommandType { get => inner.CommandType; set => inner.CommandType = value; }
		public override UpdateRowSource UpdatedRowSource { get => inner.UpdatedRowSource; set => inner.UpdatedRowSource = value; }
		public override bool DesignTimeVisible { get; set; }

		protected override DbConnection DbConnection
		{
			get => connection;
			set { connection = (SqlCeConnection)value; inner.Connection = connection?.Inner; }
		}

		protected override DbTransaction DbTransaction
		{
			get => transaction;
			set { transaction = (SqlCeTransaction)value; inner.Transaction = transaction?.Inner; }
		}

		protected override DbParameterCollection DbParameterCollection => inner.Parameters;

		protected override DbParameter CreateDbParameter() => new SqlCeParameter();

		public override void Cancel() => inner.Cancel();

		public override void Prepare() => Run(() => { inner.Prepare(); return 0; });

		public override int ExecuteNonQuery() => Run(inner.ExecuteNonQuery);

		public override object ExecuteScalar()
		{
			object value = Run(inner.ExecuteScalar);
			return value is long n && isCount ? (object)(int)n : value;
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Run(() => inner.ExecuteReader(behavior));

		private T Run<T>(Func<T> run)
		{
			try
			{
				inner.CommandText = sqliteText;
				return run();
			}
			catch (SqliteException e)
			{
				throw new SqlCeException(e.Message, e.SqliteErrorCode, e);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
