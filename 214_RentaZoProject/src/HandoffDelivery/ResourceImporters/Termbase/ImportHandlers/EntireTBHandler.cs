/*
 * Imports a packaged TB as a whole by supplying the lookup, creation and post-import hooks that
 * LocalTBHandler.Import calls in order. Import first reuses a local TB whose Guid equals the
 * package TB's Guid, then one recorded in AlreadyImportedTBGuidMapping. Otherwise it creates a
 * project-restricted clone, imports the CSV into it and records the new Guid in the mapping.
 */
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using System.IO;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers;

/// <summary>
/// Contains necessary data and services needed to for <see cref="EntireTBHandler"/>.
/// </summary>
public record EntireTBHandlerContext : LocalTBHandlerContext
{
    public required PackageTBInfo PackageTBInfo { get; init; }
    public required Dictionary<Guid, Guid> AlreadyImportedTBGuidMapping { get; init; }
}

/// <summary>
/// An <see cref="ITBImportHandler"/> implementation that works with TB resources that need to 
/// be imported into a local rentaZo server instance in their entirety.
/// </summary>
public class EntireTBHandler : LocalTBHandler<EntireTBHandlerContext>, ITBImportHandler, ISupportImportIntoExistingTB
{
    public EntireTBHandler(EntireTBHandlerContext context) : base(context)
    {
    }

    public IReadOnlyCollection<TBProjectAssignment> GetTBProjectAssignments()
    {
        return Context.PackageTBInfo.TBProjectAssignments;
    }

    protected override TBGlobalInfo? FindExistingTB()
    {
        return Context.TBFunctions.GetTBInfo(Context.PackageTBInfo.TBInfo.Guid);
    }

    protected override TBGlobalInfo? FindMatchingTBToImportInto()
    {
        // The mapping holds an entry only once an import with this dictionary has already created
        // a local TB for the same package TB.
        if (Context.AlreadyImportedTBGuidMapping.TryGetValue(Context.PackageTBInfo.TBInfo.Guid, out Guid importedTargetTBGuid))
        {
            return Context.TBFunctions.GetTBInfo(importedTargetTBGuid);
        }
        return null;
    }

    protected override IReadOnlyCollection<string> GetPackageTBLanguages()
    {
        return ImmutableSmallList.Wrap(Context.PackageTBInfo.TBInfo.LanguagesAsArray.ToArray());
    }

    protected override TBGlobalInfo GetTBInfoForTBCreation()
    {
        TBGlobalInfo clonedTBInfo = Context.PackageTBInfo.TBInfo.Clone();
        clonedTBInfo.Version = TBGlobalInfo.CurrentVersion;
        // The clone is forced writable so the CSV content can be imported; PrepareTBAfterImport
        // restores the package's read-only flag afterwards.
        clonedTBInfo.ReadOnly = false;
        clonedTBInfo.Name = Context.TBFunctions.FindUniqueTBName(clonedTBInfo.Name);
        clonedTBInfo.MasterResourceGuid = Context.PackageTBInfo.TBInfo.Guid;
        clonedTBInfo.RestrictedProjectId = Context.ProjectInfo.ProjectGuid;
        clonedTBInfo.Directory = GetTBDirectory(clonedTBInfo.Name);
        // CreateNewTB overwrites this Guid with the one CreateLocalTB returns.
        clonedTBInfo.Guid = Guid.NewGuid();
        return clonedTBInfo;
    }

    private string GetTBDirectory(string tbName)
    {
        string directory = Path.Combine(Context.TBRootFolder, tbName);
        // The trailing separator stops a root such as C:\TB from matching C:\TBX\A by prefix; an
        // empty root resolves to the current directory.
        string rootFullPath = Path.GetFullPath(string.IsNullOrEmpty(Context.TBRootFolder) ? "." : Context.TBRootFolder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // Names that resolve outside the root are rejected: root C:\TB with name ..\Other gives
        // C:\Other and throws.
        if (!Path.GetFullPath(directory).StartsWith(rootFullPath, StringComparison.OrdinalIgnoreCase))
        {
            throw new ApplicationException($"The TB name '{tbName}' does not denote a folder inside the TB root folder.");
        }
        return directory;
    }

    protected override void PrepareTBAfterImport(TBGlobalInfo tbInfo)
    {
        // Dictionary.Add throws if this package TB Guid is already mapped.
        Context.AlreadyImportedTBGuidMapping.Add(Context.PackageTBInfo.TBInfo.Guid, tbInfo.Guid);

        if (Context.PackageTBInfo.TBInfo.ReadOnly)
        {
            tbInfo.ReadOnly = true;
            Context.TBFunctions.UpdateLocalTB(tbInfo);
        }
    }
}
