/*
 * Builds PackageLightResourceInfo for one package resource by finding which entries of the handoff
 * package reference its GUID. The type name chooses which package list is searched and, for some
 * types, which object ids are kept. Language-keyed lists are filtered to new target languages,
 * with the source language also kept for SegRules. Settings lists are filtered to the id "project"
 * or to ids that parse as GUIDs. Per-object lists give one assignment per matching object id,
 * reference lists give one assignment with a null id per matching reference, and unknown type
 * names give none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LightResource
{
    public class PackageLightResourceInfoFactory : IPackageLightResourceInfoFactory
    {
        public PackageLightResourceInfo Create(HandoffPackageInfo packageInfo, string resourceTypeName, ResourceInfo resourceInfo)
        {
            var projAssignments = this.GetLightResourceProjectAssignments(packageInfo, resourceTypeName, resourceInfo.Guid);
            return new PackageLightResourceInfo(resourceInfo, projAssignments);
        }

        private IReadOnlyCollection<LightResourceProjectAssignment> GetLightResourceProjectAssignments(HandoffPackageInfo packageInfo, string resourceTypeName, Guid resourceGuid)
        {
            // The comparison is ordinal and case-sensitive, so "segrules" falls through to the
            // empty result.
            if (resourceTypeName == "VeldeVik")
            {
                // Only entries whose ObjectId is in NewTargetLangCodes are kept, so a language
                // that is not new yields no assignment even if it references the GUID.
                return this.GetLightResourceProjectAssignments(
                    packageInfo.VeldeVikResources.Where(r => packageInfo.NewTargetLangCodes.Contains(r.ObjectId)),
                    resourceGuid);
            }
            else if (resourceTypeName == "SegRules")
            {
                // With source "en" and new targets {"de"}, entries for "en" and "de" pass and an
                // entry for "fr" is dropped.
                return this.GetLightResourceProjectAssignments(
                    packageInfo.SegRuleResources.Where(r => packageInfo.SourceLangCode == r.ObjectId || packageInfo.NewTargetLangCodes.Contains(r.ObjectId)),
                    resourceGuid);
            }
            else if (resourceTypeName == "NonTrans")
            {
                // This list is searched without filtering.
                return this.GetLightResourceProjectAssignments(packageInfo.NonTransResources, resourceGuid);
            }
            else if (resourceTypeName == "QASettings")
            {
                return this.GetLightResourceProjectAssignments(
                    packageInfo.QAConfigResources.Where(r => packageInfo.NewTargetLangCodes.Contains(r.ObjectId)),
                    resourceGuid);
            }
            else if (resourceTypeName == "LQA")
            {
                return this.GetLightResourceProjectAssignments(packageInfo.LQAModels, resourceGuid);
            }
            else if (resourceTypeName == "TMSettings")
            {
                // Kept ids are exactly "project" or anything Guid.TryParse accepts; for example
                // "fr-FR" is dropped, and the parsed value is discarded.
                return this.GetLightResourceProjectAssignments(
                    packageInfo.TMSettingsResources.Where(r => r.ObjectId == "project" || Guid.TryParse(r.ObjectId, out var _)),
                    resourceGuid);
            }
            else if (resourceTypeName == "CorpusSettings")
            {
                return this.GetLightResourceProjectAssignments(
                    packageInfo.CorpusSettingsResources.Where(r => r.ObjectId == "project" || Guid.TryParse(r.ObjectId, out var _)),
                    resourceGuid);
            }
            else if (resourceTypeName == "FontSubstitution")
            {
                return this.GetLightResourceProjectAssignments(packageInfo.FontSubstitutionResources, resourceGuid);
            }
            else
            {
                // Unrecognised type names yield an empty array rather than null.
                return Array.Empty<LightResourceProjectAssignment>();
            }
        }

        /// <summary>
        /// Any stops at the first match, so an object yields one assignment even if its list holds
        /// the GUID several times; order follows the input.
        /// </summary>
        private IReadOnlyCollection<LightResourceProjectAssignment> GetLightResourceProjectAssignments(IEnumerable<ResourceListForObject> resources, Guid resourceGuid)
        {
            var projAssignments = new List<LightResourceProjectAssignment>();
            projAssignments.AddRange(
                resources
                    .Where(r => r.Resources.Any(rr => rr.Guid == resourceGuid))
                    .Select(r => new LightResourceProjectAssignment(r.ObjectId)));

            // Callers get a read-only wrapper, so they cannot add to the list through the returned
            // collection.
            return projAssignments.AsReadOnly();
        }

        /// <summary>
        /// Each matching reference produces its own assignment, so a GUID listed twice gives two
        /// entries, and none of them carry an object id.
        /// </summary>
        private IReadOnlyCollection<LightResourceProjectAssignment> GetLightResourceProjectAssignments(List<ResourceRef> resources, Guid resourceGuid)
        {
            var projAssignments = new List<LightResourceProjectAssignment>();
            projAssignments.AddRange(
                resources
                    .Where(r => r.Guid == resourceGuid)
                    .Select(r => new LightResourceProjectAssignment(null)));

            return projAssignments.AsReadOnly();
        }
    }
}
