/*
 * Turns handoff import settings into light-resource import settings.
 */
using RentaZo.Common.ResFx;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.PackageImport.Models.ImportSettings.Handoff;
using System.Linq;

namespace RentaZo.Project.LogicAndData.ResourceImporters.LightResource
{
    public class HandoffLightResourceLocalImportSettingsFactory
    {
        public ResourceImportSettings<object> Create(HandoffPackageImportSettings importIntoExistingProjectSettings)
        {
            if (importIntoExistingProjectSettings == null)
            {
                // Without settings for an existing project, every light resource in the package is
                // imported.
                return ResourceImportSettings<object>.CreateForAll();
            }

            // Only the listed import paths are selected, each with a null value. ToDictionary
            // throws if two entries share the same import path.
            return ResourceImportSettings<object>.CreateForSpecific(importIntoExistingProjectSettings.LightResources.ToDictionary(x => x.ImportPath, x => default(object)));
        }
    }
}
