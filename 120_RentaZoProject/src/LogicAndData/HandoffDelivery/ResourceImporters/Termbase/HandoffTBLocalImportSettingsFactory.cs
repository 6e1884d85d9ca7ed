/*
 * Builds the termbase import settings. With no settings for an existing project, it selects all
 * termbases. Otherwise it maps each listed termbase's ImportPath to its converted target, which is
 * null when no target is set. A duplicate ImportPath makes ToDictionary throw.
 */
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase;
using RentaZo.Project.PackageImport.Models.ImportSettings.Handoff;
using System.Linq;
using ImportSettingsTargetTB = RentaZo.Project.PackageImport.Models.ImportSettings.TargetTB;

namespace RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters.Termbase
{
    internal sealed class HandoffTBLocalImportSettingsFactory
    {
        public ResourceImportSettings<ImportIntoTBTarget>? Create(HandoffPackageImportSettings? importIntoExistingProjectSettings)
        {
            if (importIntoExistingProjectSettings == null)
                return ResourceImportSettings<ImportIntoTBTarget>.CreateForAll();

            return ResourceImportSettings<ImportIntoTBTarget>.CreateForSpecific(
                importIntoExistingProjectSettings.Termbases.ToDictionary(
                    x => x.ImportPath,
                    x => x.Target?.ToTBTarget()));
        }
    }
}
