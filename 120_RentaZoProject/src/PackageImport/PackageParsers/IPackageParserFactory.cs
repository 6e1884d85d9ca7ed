/*
 * Creates a parser for the package at a given path.
 */
namespace RentaZo.Project.PackageImport.PackageParsers
{
    public interface IPackageParserFactory
    {
        IPackageParser CreateParser(string packagePath);
    }
}
