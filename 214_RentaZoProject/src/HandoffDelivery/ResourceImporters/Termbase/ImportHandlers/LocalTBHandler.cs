using RentaZo.Termbase.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers;

/// <summary>
/// Base class for all TB handlers that create or update local TBs on a rentaZo server instance.
/// </summary>
/// <typeparam name="TContext">
/// Context object of the derived class. The derived class may have further requirements for the context, like null checks for certain properties.
/// </typeparam>
/// <remarks>
/// * Expects a package that contains only the TB resource, without any content resource.
/// * The package may or may not contain the TB's reference documents.
/// * Uses the services of <see cref="IHandoffTBFunctions"/> and <see cref="IHandoffTBSource"/> to create the actual TBs.
/// </remarks>
public abstract class LocalTBHandler<TContext> where TContext : LocalTBHandlerContext
{
    /// <summary>
    /// The TB languages from the handoff package.
    /// </summary>
    protected abstract IReadOnlyCollection<string> GetPackageTBLanguages();

    /// <summary>
    /// Get an appropriate <see cref="TBGlobalInfo"/> to create a new TB resource.
    /// </summary>
    protected abstract TBGlobalInfo GetTBInfoForTBCreation();

    protected LocalTBHandler(TContext context)
    {
        // Fails at construction so the import methods can use Context without null checks.
        Context = context ?? throw new ArgumentNullException(nameof(context));
    }
    
    protected TContext Context { get; }

    /// <summary>
    /// Find an earlier TB that was created (or chosen by the user) to represent the handoff TB in this rentaZo Server instance.
    /// </summary>
    protected virtual TBGlobalInfo? FindExistingTB()
    {
        return null;
    }

    /// <summary>
    /// Find a TB to import the handoff TB's content into.
    /// </summary>
    protected virtual TBGlobalInfo? FindMatchingTBToImportInto()
    {
        return null;
    }

    /// <summary>
    /// Do any required changes in the imported TB resource before returning it to the caller.
    /// </summary>
    /// <param name="tbInfo">The imported TB.</param>
    protected virtual void PrepareTBAfterImport(TBGlobalInfo tbInfo)
    {
    }

    /// <summary>
    /// Imports the TB under the following circumstances:
    /// 
    /// 1. If there is a previous import in the rentaZo server instance of the same TB and the user chose to consider this new handoff TB to \
    ///    represent the existing TB in the rentaZo server, the existing TB will keep its current content (which may have been created by the user since the import).
    ///    The same TB info will be returned as from the previous import.
    /// 2. If a matching TB is found in the rentaZo server that the user chose to import the new TB's content into, the map TB's content will be imported into that TB.
    /// ex. 2.1 The matching TB may be earlier import of another, owner-specific version of the same TB.
    /// ex. 2.2 The matching TB may have been explicitly chosen by the user in an earlier import.
    /// 3. If none of the above, a new local TB will be created.
    /// </summary>
    /// <returns>The rentaZo server instance's own version of the TB. This is either a TB created during this import, or a previous import that users wants to use again as it is.</returns>
    public ResourceImportResult<TBGlobalInfo> Import()
    {
        // Order matters: an existing representation is returned untouched, before any import into
        // a matching TB or creation of a new one.
        TBGlobalInfo? tbInfo = FindExistingTB();
        if (tbInfo != null)
        {
            // No content is imported here, so edits made in the existing TB since the earlier
            // import are kept.
            return ResourceImportResult<TBGlobalInfo>.CreateForExistingOrRemoteResource(tbInfo);
        }

        tbInfo = FindMatchingTBToImportInto();
        if (tbInfo != null)
        {
            return ImportIntoExistingTB(tbInfo);
        }

        return ImportIntoNewTB();
    }

    /// <summary>
    /// Imports content into an existing TB and return it.
    /// </summary>
    /// <param name="intoTBGuid">TB to receive the import content.</param>
    /// <param name="addMissingLanguages">Controls whether the target TB's languages will be updated to be in sync with the languages of the language pairs in the handoff package.</param>
    public ResourceImportResult<TBGlobalInfo> ImportIntoExistingTB(Guid intoTBGuid, bool addMissingLanguages)
    {
        // The null-forgiving operator assumes the Guid exists; an unknown Guid passes null on and
        // fails later.
        TBGlobalInfo tbInfo = Context.TBFunctions.GetTBInfo(intoTBGuid)!;
        return ImportIntoExistingTB(tbInfo, addMissingLanguages);
    }

    private ResourceImportResult<TBGlobalInfo> ImportIntoExistingTB(TBGlobalInfo tbInfo, bool addMissingLanguages = true)
    {
        // Languages are added and saved before the CSV import so the target TB already holds every
        // package language.
        if (addMissingLanguages)
        {
            AddMissingLanguages(tbInfo, GetPackageTBLanguages());
        }

        // The same flag lets the CSV import add languages, so turning it off keeps the target TB's
        // language set unchanged.
        ImportTBContent(tbInfo, addMissingLanguages);
        // Results from importing into an existing TB are reported like existing resources, so
        // PrepareTBAfterImport is skipped here.
        return ResourceImportResult<TBGlobalInfo>.CreateForExistingOrRemoteResource(tbInfo);
    }

    private ResourceImportResult<TBGlobalInfo> ImportIntoNewTB()
    {
        TBGlobalInfo tbInfo = GetTBInfoForTBCreation();

        TBGlobalInfo newLocalTBInfo = CreateNewTB(tbInfo);
        // Content is imported before PrepareTBAfterImport, which may make the TB read-only.
        ImportTBContent(newLocalTBInfo, allowAddNewLanguges: true);

        PrepareTBAfterImport(newLocalTBInfo);

        return ResourceImportResult<TBGlobalInfo>.CreateForNewResource(newLocalTBInfo);
    }

    private TBGlobalInfo CreateNewTB(TBGlobalInfo tbInfo)
    {
        // The Guid returned by the store replaces the one set during preparation, and the TB info
        // is reread to get the stored state.
        tbInfo.Guid = Context.TBFunctions.CreateLocalTB(tbInfo);
        return Context.TBFunctions.GetTBInfo(tbInfo.Guid)!;
    }

    private void AddMissingLanguages(TBGlobalInfo tbInfo, IReadOnlyCollection<string> newLanguages)
    {
        foreach (string newLanguage in newLanguages)
        {
            if (!tbInfo.ContainsLanguage(newLanguage))
            {
                tbInfo.AddLanguage(newLanguage);
            }
        }

        // Saved even when no language was missing.
        Context.TBFunctions.UpdateLocalTB(tbInfo);
    }

    private void ImportTBContent(TBGlobalInfo tbInfo, bool allowAddNewLanguges)
    {
        Context.ProgressContext.LogInfoLocalized(
            RentaZo.Common.ExceptionMessageSources.RentaZoLocalStrings,
            "Project.Handoff.Import.ImportingTB", tbInfo.Name);

        Context.TBFunctions.ImportFromCsv(
            Context.ParentJob,
            openCsvStream: () => Context.TBSource.GetTBCsvStream(Context.CsvPath) ??
            throw new ApplicationException($"Cannot find exported TB file for '{Context.CsvPath}' in the handoff package."),
            tbInfo.Guid,
            Context.DefaultUsernameForImport,
            allowAddNewLanguges);
    }
}
