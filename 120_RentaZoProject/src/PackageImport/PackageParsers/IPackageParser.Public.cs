/*
 * Turns the package at a file path into a PackageInfo.
 */
using RentaZo.Project.PackageImport.Models.Package;

namespace RentaZo.Project.PackageImport.PackageParsers
{
    public interface IPackageParser
    {
        PackageInfo Parse(string packagePath);
    }
}
