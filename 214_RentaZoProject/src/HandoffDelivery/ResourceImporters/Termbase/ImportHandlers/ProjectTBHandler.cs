using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using System.IO;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers;

/// <summary>
/// Contains necessary data and services needed to for <see cref="ProjectTBHandler"/>.
/// </summary>
public record ProjectTBHandlerContext : LocalTBHandlerContext
{
    public required IReadOnlyCollection<TBGlobalInfo> ProjectTBs { get; init; }
}

/// <summary>
/// An <see cref="ITBImportHandler"/> implementation that works with Project TBs.
/// </summary>
public class ProjectTBHandler : LocalTBHandler<ProjectTBHandlerContext>, ITBImportHandler, ISupportImportIntoExistingTB
{
    public ProjectTBHandler(ProjectTBHandlerContext context) : base(context)
    {
    }

    /// <summary>
    /// Project TBs are unfiltered project-specific TBs: The filter settings are inline in the TB itself.
    /// Therefore all project TBs will specify that they are targeted at the freeform
    /// project TB resource.
    /// </summary>
    public IReadOnlyCollection<TBProjectAssignment> GetTBProjectAssignments()
    {
        // Always exactly one primary, unfiltered (empty FilterGuid) assignment that is not
        // excluded from QA.
        return ImmutableSmallList.Wrap(new TBProjectAssignment(TargetLang: PackageTBTargetLangCode,
                                                               IsPrimary: true,
                                                               FilterGuid: Guid.Empty,
                                                               ExcludeFromQA: false));
    }

    protected override IReadOnlyCollection<string> GetPackageTBLanguages()
    {
        // A project TB holds exactly two languages: the project's source language and the target
        // language from the CSV file name.
        return ImmutableSmallList.Wrap(new string[] { Context.ProjectInfo.SourceLangCode, PackageTBTargetLangCode });
    }

    protected override TBGlobalInfo GetTBInfoForTBCreation()
    {
        TBGlobalInfo tbInfo = TBGlobalInfo.CreateTBGlobalInfoWithCurrentVersion();
        tbInfo.Name = Context.TBFunctions.FindUniqueTBName(DesiredTBName);
        // Languages come from the same source pair as the assignment, so the two cannot disagree.
        tbInfo.Languages.AddRange(GetPackageTBLanguages().ToArray());
        tbInfo.Directory = GetTBDirectory(tbInfo.Name);
        tbInfo.RestrictedProjectId = Context.ProjectInfo.ProjectGuid;
        tbInfo.Guid = Guid.NewGuid();
        return tbInfo;
    }

    private string GetTBDirectory(string tbName)
    {
        string directory = Path.Combine(Context.TBRootFolder, tbName);
        string rootFullPath = Path.GetFullPath(string.IsNullOrEmpty(Context.TBRootFolder) ? "." : Context.TBRootFolder)
            .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // Project names flow into the TB name, so a name resolving outside the root is refused;
        // the check ignores case.
        if (!Path.GetFullPath(directory).StartsWith(rootFullPath, StringComparison.OrdinalIgnoreCase))
        {
            throw new ApplicationException($"The TB name '{tbName}' does not denote a folder inside the TB root folder.");
        }
        return directory;
    }

    /// <summary>
    /// The CSV file name is the target language code, e.g. "de-DE.csv" gives "de-DE".
    /// </summary>
    private string PackageTBTargetLangCode => Path.GetFileNameWithoutExtension(Context.CsvPath);

    /// <summary>
    /// E.g. "Project TB (de-DE) - Alpha"; FindUniqueTBName may still change it.
    /// </summary>
    private string DesiredTBName => $"Project TB ({PackageTBTargetLangCode}) - {Context.ProjectInfo.ProjectName}";
}
