using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
// ReSharper disable InconsistentNaming

namespace RentaZo.Security.Oidc.Dal.SqlServer.Migrations
{
    [DbContext(typeof(OidcDataContext))]
    [Migration("20210125153849_v46")]
    public class v46 : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql(ReadEmbeddedFile("Views", "vUserMigrationLog_create.sql"),
                suppressTransaction: false);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // "if exists" lets the revert run even when the view is already gone.
            migrationBuilder.Sql(@"drop view if exists oidc.vUserMigrationLog",
                suppressTransaction: false);
        }

        private string ReadEmbeddedFile(string folderName, string filename)
        {
            var ass = GetType().Assembly;
            // Manifest resource names join the default namespace and folder path with dots, e.g.
            // "Views" and "vUserMigrationLog_create.sql" give
            // "RentaZo.Security.Oidc.Dal.SqlServer.Views.vUserMigrationLog_create.sql"; the file
            // must be built as an embedded resource.
            var fullFilename = $"RentaZo.Security.Oidc.Dal.SqlServer.{folderName}.{filename}";
            
            // A wrong name returns a null stream, and the StreamReader constructor then throws.
            using (var stream = ass.GetManifestResourceStream(fullFilename))
            using (var reader = new System.IO.StreamReader(stream)) {
                return reader.ReadToEnd();
            }
        }
    }
}
