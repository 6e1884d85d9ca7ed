/*
 * Read-only pair of an import path and a resource type name.
 */
namespace RentaZo.Project.PackageImport.Models.ImportSettings
{
	public record LightResourceImportSettings(string ImportPath, string ResourceTypeName);
}
