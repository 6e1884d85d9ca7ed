/*
 * Starts the package import wizard for a given project document and reports the outcome as a bool.
 */
using Bridarix.Utils;
using RentaZo.Project.LogicAndData;

namespace RentaZo.Project.PackageImport.Importers
{
    internal interface IPackageImporter<TProjectDocument>
        where TProjectDocument : ProjectDocumentBase
    {
        bool StartImportWizard(TProjectDocument projectDocument);
    }
}
