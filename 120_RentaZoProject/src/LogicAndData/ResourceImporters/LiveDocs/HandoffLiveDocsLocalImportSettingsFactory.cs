/*
 * Builds the live-docs import selection for a handoff import. With no settings, every live-docs
 * resource is selected; otherwise only the listed import paths are selected, each mapped to its
 * chosen target.
 */
using System.Linq;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs;
using RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters;
using RentaZo.Project.PackageImport.Models.ImportSettings.Handoff;

namespace RentaZo.Project.LogicAndData.ResourceImporters.LiveDocs
{
    sealed class HandoffLiveDocsLocalImportSettingsFactory
    {
        public ResourceImportSettings<ImportIntoLiveDocsTarget> Create(HandoffPackageImportSettings? importIntoExistingProjectSettings)
        {
            if (importIntoExistingProjectSettings == null)
                return ResourceImportSettings<ImportIntoLiveDocsTarget>.CreateForAll();

            // An entry with a null Target maps to a null value, and duplicate ImportPath values
            // make ToDictionary throw.
            return ResourceImportSettings<ImportIntoLiveDocsTarget>
                .CreateForSpecific(
                    importIntoExistingProjectSettings.LiveDocs
                        .ToDictionary(x => x.ImportPath, x => x.Target?.ToLiveDocsTarget())
                );
        }
    }
}
