/*
 * Builds the TM import settings. With no settings for an existing project, it selects all
 * translation memories. Otherwise it maps each listed TM's ImportPath to its converted target,
 * which is null when no target is set. A duplicate ImportPath makes ToDictionary throw.
 */
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory;
using RentaZo.Project.PackageImport.Models.ImportSettings.Handoff;
using System.Linq;
using ImportSettingsTargetTM = RentaZo.Project.PackageImport.Models.ImportSettings.TargetTM;

namespace RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters.TranslationMemory
{
    internal sealed class HandoffTMLocalImportSettingsFactory
    {
        public ResourceImportSettings<ImportIntoTMTarget>? Create(HandoffPackageImportSettings? importIntoExistingProjectSettings)
        {
            if (importIntoExistingProjectSettings == null)
                return ResourceImportSettings<ImportIntoTMTarget>.CreateForAll();

            return ResourceImportSettings<ImportIntoTMTarget>.CreateForSpecific(
                importIntoExistingProjectSettings.TranslationMemories.ToDictionary(
                    x => x.ImportPath,
                    x => x.Target?.ToTMTarget()));
        }
    }
}
