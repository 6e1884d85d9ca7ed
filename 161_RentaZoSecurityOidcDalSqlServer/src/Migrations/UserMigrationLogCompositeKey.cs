using Microsoft.EntityFrameworkCore.Migrations;

namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations {
	public partial class UserMigrationLogCompositeKey : Migration {
		#region *** Public methods ************************************************************************************
		/// <summary>
		/// CHANHED: PK_UserMigrationLog is SID && Timestamp instead of just SID.
		/// </summary>
		/// <param name="migrationBuilder">The builder being used to construct the target of the operation. Must not be null.</param>
		protected override void Up(MigrationBuilder migrationBuilder) {
			// Dropping the single-column key first is required, since a table has one primary key
			// and the new one reuses the same name; afterwards several log entries per SID can
			// coexist when their timestamps differ.
			migrationBuilder.DropPrimaryKey(
				name: "PK_UserMigrationLog",
				table: "UserMigrationLog",
				schema: "oidc");

			migrationBuilder.AddPrimaryKey(
				name: "PK_UserMigrationLog",
				table: "UserMigrationLog",
				columns: new[] { "SID", "Timestamp" },
				schema: "oidc");
		}


		protected override void Down(MigrationBuilder migrationBuilder) {
			// Restoring the SID-only key fails if any SID has more than one log row.
			migrationBuilder.DropPrimaryKey(
				name: "PK_UserMigrationLog",
				table: "UserMigrationLog",
				schema: "oidc");

			migrationBuilder.AddPrimaryKey(
				name: "PK_UserMigrationLog",
				table: "UserMigrationLog",
				column: "SID",
				schema: "oidc");
		}
		#endregion
	}
}
