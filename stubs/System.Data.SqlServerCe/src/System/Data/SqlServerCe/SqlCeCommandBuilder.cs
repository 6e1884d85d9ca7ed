// Stand-in for SQL Server Compact's SqlCeCommandBuilder (System.Data.SqlServerCe, not served by any registry):
// the framework's DbCommandBuilder with "@" parameters.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
	public sealed class SqlCeCommandBuilder : DbCommandBuilder
	{
		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }
		protected override string GetParameterName(int parameterOrdinal) => "@p" + parameterOrdinal;
		protected override string GetParameterName(string parameterName) => "@" + parameterName;
		protected override string GetParameterPlaceholder(int parameterOrdinal) => "@p" + parameterOrdinal;

		// No caller builds commands from a data adapter; nothing to hook.
		protected override void SetRowUpdatingHandler(DbDataAdapter adapter) { }
	}
}
