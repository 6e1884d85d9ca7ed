/*
 * Hands out SQL Server Compact commands, builders, connections, adapters and parameters through
 * the ADO.NET provider factory base class. The static constructor builds the one shared instance
 * read via Instance, and the private constructor blocks other instances.
 */
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.SqlServerCe;

namespace RentaZo.Translation.Storage
{
	class SqlCeClientFactory : DbProviderFactory
	{
		static readonly SqlCeClientFactory instance;
		static SqlCeClientFactory()
		{
			instance = new SqlCeClientFactory();
		}
		private SqlCeClientFactory() { }
		public static SqlCeClientFactory Instance
		{
			get { return instance; }
		}

		public override DbCommand CreateCommand() { return new SqlCeCommand(); }
		public override DbCommandBuilder CreateCommandBuilder() { return new SqlCeCommandBuilder(); }
		public override DbConnection CreateConnection() { return new SqlCeConnection(); }
		public override DbDataAdapter CreateDataAdapter() { return new SqlCeDataAdapter(); }
		public override DbParameter CreateParameter() { return new SqlCeParameter("@noname", System.Data.SqlDbType.Image); }
	}
}
