/*
 * Provider factory that hands out new SQL Server Compact commands, command builders, connections,
 * data adapters and parameters through one shared instance. The static constructor builds that
 * instance once, and the private constructor keeps any other instance from being made.
 */
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
namespace RentaZo.Translation.Storage;

internal class SqlCeClientFactory : DbProviderFactory
{
	private static readonly SqlCeClientFactory instance;

	public static SqlCeClientFactory Instance => instance;

	static SqlCeClientFactory()
	{
		instance = new SqlCeClientFactory();
	}

	private SqlCeClientFactory()
	{
	}

	public override DbCommand CreateCommand()
	{
		return new SqlCeCommand();
	}

	public override DbCommandBuilder CreateCommandBuilder()
	{
		return new SqlCeCommandBuilder();
	}

	public override DbConnection CreateConnection()
	{
		return new SqlCeConnection();
	}

	public override DbDataAdapter CreateDataAdapter()
	{
		return new SqlCeDataAdapter();
	}

	public override DbParameter CreateParameter()
	{
		// Parameters start with the placeholder name @noname and type Image, so a caller must set
		// its own name, and its own type when that differs.
		return new SqlCeParameter("@noname", SqlDbType.Image);
	}
}
