/*
 * Lets the import wizard be closed with its final WizardState result.
 */
using RentaZo.Common.Job;

namespace RentaZo.Project.PackageImport.Wizard
{
    internal interface IImportPackageWizard
    {
        void CloseWithResult(WizardState result);
    }
}
