/*
 * Contract for turning a package file path into PackageInfo.
 */
using RentaZo.Project.PackageImport.Models.Package;

namespace RentaZo.Project.PackageImport.PackageParsers
{
	internal interface IPackageParser
	{
		PackageInfo Parse(string packagePath);
	}
}
