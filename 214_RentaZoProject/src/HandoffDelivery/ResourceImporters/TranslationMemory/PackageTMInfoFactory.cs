/*
 * Builds PackageTMInfo by collecting, from the package's per-object TM lists, each object that
 * references the TM's Guid.
 */
using System;
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory;
/// <inheritdoc />
public class PackageTMInfoFactory : IPackageTMInfoFactory {
    public PackageTMInfo Create(HandoffPackageInfo packageInfo, TMGlobalInfo tmInfo) {
        IReadOnlyCollection<TMProjectAssignment> tmProjectAssignments = GetTMProjectAssignments(packageInfo, tmInfo);

        return new PackageTMInfo(tmInfo, tmProjectAssignments);
    }

    private IReadOnlyCollection<TMProjectAssignment> GetTMProjectAssignments(HandoffPackageInfo packageInfo, TMGlobalInfo tmInfo) {
        // A package with no TM lists yields no assignments.
        if (packageInfo.TranslationMemories == null)
            return Array.Empty<TMProjectAssignment>();

        List<TMProjectAssignment> projectAssignments = new();
        foreach (RentaZo.Common.ResFx.ResourceListForObject resourceForObject in packageInfo.TranslationMemories) {
            // Each list adds at most one assignment, taken from its first resource with the TM's
            // Guid, and its ObjectId becomes the language code. A list for "de-DE" with the TM
            // marked primary gives (de-DE, true); lists without the TM add nothing.
            RentaZo.Common.ResFx.ResourceRef resourceForTmGuid = resourceForObject.Resources.Find(r => r.Guid == tmInfo.Guid);
            if (resourceForTmGuid != null)
                projectAssignments.Add(new TMProjectAssignment(resourceForObject.ObjectId, resourceForTmGuid.Primary));
        }

        return projectAssignments;
    }
}

public record TMProjectAssignment(string LangCode, bool IsPrimary);
