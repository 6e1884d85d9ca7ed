/*
 * Declares a factory that gives, for a PackageType, an importer working on one kind of project
 * document.
 */
using RentaZo.Project.PackageImport.Models.Package;

namespace RentaZo.Project.PackageImport.Importers
{
    internal interface IPackageImporterFactory<TProjectDocument> where TProjectDocument : ProjectDocumentBase
    {
        IPackageImporter<TProjectDocument> CreateImporter(PackageType packageType);
    }
}
