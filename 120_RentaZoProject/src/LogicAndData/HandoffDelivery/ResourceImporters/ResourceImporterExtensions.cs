/*
 * Extension methods that turn a project document and import-settings targets into the value
 * objects the resource importers take. The project becomes its basic info: Guid, name, source
 * language and target language codes. Each translation memory, termbase or LiveDocs setting
 * becomes an import target built from its Guid.
 */
using System;
using System.Linq;
using RentaZo.Project.HandoffDelivery.ResourceImporters;
using RentaZo.Project.PackageImport.Models.ImportSettings;

namespace RentaZo.Project.LogicAndData.HandoffDelivery.ResourceImporters
{
    static class ResourceImporterExtensions
    {
        public static ProjectBasicInfo ToProjectBasicInfo(this ProjectDocument projectDoc)
        {
            // ToArray copies the target language codes at call time, so later changes to the
            // project's list do not show in the result.
            return new ProjectBasicInfo(projectDoc.ProjectGuid, projectDoc.ProjectName, projectDoc.SourceLangCode, projectDoc.TargetLangCodes.ToArray());
        }

        public static RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportIntoTMTarget ToTMTarget(this RentaZo.Project.PackageImport.Models.ImportSettings.TargetTM target)
        {
            return new RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportIntoTMTarget(target.Guid);
        }

        public static RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportIntoTBTarget ToTBTarget(this RentaZo.Project.PackageImport.Models.ImportSettings.TargetTB target)
        {
            // Of the three targets, only the termbase one also carries whether missing languages
            // should be added.
            return new RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportIntoTBTarget(target.Guid, target.AddMissingLanguages);
        }

        public static RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportIntoLiveDocsTarget ToLiveDocsTarget(this RentaZo.Project.PackageImport.Models.ImportSettings.TargetLD target)
        {
            return new RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportIntoLiveDocsTarget(target.Guid);
        }
    }
}
