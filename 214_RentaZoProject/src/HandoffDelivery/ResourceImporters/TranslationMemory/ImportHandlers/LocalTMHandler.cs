/*
 * Base for handlers that import TMX content into a local TM. Import runs a fixed sequence: it asks
 * FindExistingTM for a TM and returns that TM untouched if one is found. Otherwise it creates the
 * TM from GetTMInfoForTMCreation, applies a metadata scheme if the package has one, imports the
 * TMX content and calls PrepareTMAfterImport. ImportIntoExistingTM skips creation, scheme and
 * preparation and only imports content into the given TM.
 */
using System;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;

public abstract class LocalTMHandler<TContext> where TContext : LocalTMHandlerContext {
    protected LocalTMHandler(TContext context) {
        Context = context ?? throw new ArgumentNullException(nameof(context));
    }

    protected TContext Context { get; }

    protected virtual TMGlobalInfo FindExistingTM() => null;

    protected abstract TMGlobalInfo GetTMInfoForTMCreation();

    protected virtual void PrepareTMAfterImport(TMGlobalInfo tmInfo) {
        // template method
    }

    public ResourceImportResult<TMGlobalInfo> Import() {
        TMGlobalInfo tmInfo = FindExistingTM();
        if (tmInfo != null)
            return ResourceImportResult<TMGlobalInfo>.CreateForExistingOrRemoteResource(tmInfo);

        TMGlobalInfo tmInfoToCreate = GetTMInfoForTMCreation();
        // The Guid returned by CreateLocalTM replaces any Guid set before, and the info is read
        // again so later steps work on the stored TM.
        tmInfo = CreateNewTM(tmInfoToCreate);
        // The scheme is applied before the TMX content is imported.
        FindAndSetTMMetaScheme(tmInfo);
        ImportTMContent(tmInfo);
        PrepareTMAfterImport(tmInfo);

        return ResourceImportResult<TMGlobalInfo>.CreateForNewResource(tmInfo);
    }

    public ResourceImportResult<TMGlobalInfo> ImportIntoExistingTM(Guid intoTMGuid) {
        TMGlobalInfo tmInfo = Context.TMFunctions.GetTMInfo(intoTMGuid);
        ImportTMContent(tmInfo);

        return ResourceImportResult<TMGlobalInfo>.CreateForExistingOrRemoteResource(tmInfo);
    }

    private TMGlobalInfo CreateNewTM(TMGlobalInfo tmInfo) {
        tmInfo.Guid = Context.TMFunctions.CreateLocalTM(tmInfo);
        return Context.TMFunctions.GetTMInfo(tmInfo.Guid);
    }

    private void ImportTMContent(TMGlobalInfo tmInfo) {
        using (Stream tmxStream = Context.TMSource.GetTmxStream(Context.TmxPath))
        {
            // A missing TMX entry is an error, unlike a missing scheme.
            if (tmxStream == null)
                throw new ApplicationException($"Cannot find resource info file for '{Context.TmxPath}' in the handoff package.");

            Context.ProgressContext.LogInfoLocalized(ExceptionMessageSources.Unknown, "Project.Handoff.Import.ImportingTM", tmInfo.Name);
            Context.TMFunctions.ImportFromTmx(Context.ParentJob, tmxStream, tmInfo.Guid);
        }
    }

    private void FindAndSetTMMetaScheme(TMGlobalInfo tmInfo) {
        // Path.ChangeExtension adds the dot, so "a.tmx" looks for "a.tmschema"; if there is no
        // such entry, the TM is left without a scheme.
        using (Stream tmMetaSchemeStream = Context.TMSource.GetTMMetaSchemeStream(Path.ChangeExtension(Context.TmxPath, "tmschema")))
        {
            if (tmMetaSchemeStream == null)
                return;

            TMMetaScheme tmMetaScheme = Context.TMFunctions.GetTMMetaSchemeFromStream(tmMetaSchemeStream);
            Context.TMFunctions.SetTMMetaScheme(tmInfo, tmMetaScheme);
        }
    }
}
