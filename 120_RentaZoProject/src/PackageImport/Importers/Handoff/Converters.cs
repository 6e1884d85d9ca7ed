/*
 * Maps each of the three import target models to its matching ImportInto DTO, copying the Guid
 * and, for the TB target only, the AddMissingLanguages flag as well.
 */
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Project.PackageImport.Models;
using RentaZo.Project.PackageImport.Models.ImportSettings;

namespace RentaZo.Project.PackageImport.Importers.Handoff
{
    internal static class Converters
    {
        public static ImportIntoTMTarget ToDto(this TargetTM target)
        {
            return new ImportIntoTMTarget(target.Guid);
        }

        public static ImportIntoTBTarget ToDto(this TargetTB target)
        {
            return new ImportIntoTBTarget(target.Guid, target.AddMissingLanguages);
        }

        public static ImportIntoLDTarget ToDto(this TargetLD target)
        {
            return new ImportIntoLDTarget(target.Guid);
        }
    }
}
