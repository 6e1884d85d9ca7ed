/*
 * Imports an entire local TM from a handoff package. It reuses a TM that already has the package
 * TM's Guid. Otherwise it creates a writable copy with a unique name, a new folder under the TM
 * root and the package Guid as master, restricted to the current project. After content import it
 * records the Guid change and restores the read-only flag.
 */
using System.Collections.Generic;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;

public class EntireTMHandler : LocalTMHandler<EntireTMHandlerContext>, ITMImportHandler, ISupportImportIntoExistingTM {
    public EntireTMHandler(EntireTMHandlerContext context) : base(context) { }

    /// <inheritdoc />
    public IReadOnlyCollection<TMProjectAssignment> GetTMProjectAssignments(string tmInfoOrTmxPath) => Context.PackageTMInfo.TMProjectAssignments;

    protected override TMGlobalInfo FindExistingTM() => Context.TMFunctions.GetTMInfo(Context.PackageTMInfo.TMInfo.Guid);

    protected override TMGlobalInfo GetTMInfoForTMCreation() {
        TMGlobalInfo tmInfo = Context.PackageTMInfo.TMInfo.Clone();
        tmInfo.Version = 5;
        tmInfo.ReadOnly = false;

        tmInfo.Name = Context.TMFunctions.FindUniqueTMName(tmInfo.Name);
        tmInfo.MasterResourceGuid = Context.PackageTMInfo.TMInfo.Guid;
        tmInfo.RestrictedProjectId = Context.ProjectInfo.ProjectGuid;
        tmInfo.Directory = CombineWithinRootFolder(Context.TMRootFolder, tmInfo.Name);
        tmInfo.Guid = System.Guid.NewGuid();

        return tmInfo;
    }

    /// <summary>
    /// Throws unless root plus name resolves to a full path strictly below the root, compared
    /// ignoring case. For root "C:\TMs", the name "A" gives "C:\TMs\A" and passes, while ".." or an
    /// empty name resolves to the root or above it and throws. The unresolved combined path is what
    /// gets returned.
    /// </summary>
    private static string CombineWithinRootFolder(string rootFolder, string name) {
        string directory = System.IO.Path.Combine(rootFolder, name);
        string fullRoot = System.IO.Path.GetFullPath(string.IsNullOrEmpty(rootFolder) ? "." : rootFolder)
            .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
        string fullDirectory = System.IO.Path.GetFullPath(directory);
        if (fullDirectory.Length <= fullRoot.Length || !fullDirectory.StartsWith(fullRoot, System.StringComparison.OrdinalIgnoreCase))
            throw new System.ApplicationException($"The translation memory name '{name}' does not denote a folder inside the translation memory root folder.");
        return directory;
    }

    protected override void PrepareTMAfterImport(TMGlobalInfo tmInfo) {
        // remember tm guid change for assigning tms to translation memories resource manager later
        Context.TMGuidMapping.Add(Context.PackageTMInfo.TMInfo.Guid, tmInfo.Guid);
        
        // The created TM was made writable. A read-only package TM gets the flag set again here,
        // and the change is saved through UpdateLocalTM.
        if (Context.PackageTMInfo.TMInfo.ReadOnly) {
            // Keep read-only setting
            tmInfo.ReadOnly = true;
            Context.TMFunctions.UpdateLocalTM(tmInfo);
        }
    }
}
