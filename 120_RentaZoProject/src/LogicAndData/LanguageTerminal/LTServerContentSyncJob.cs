/*
 * Synchronizes a server project with the documents of its connected Language Terminal portal
 * project. The static Synchronize methods build a job and run it under a progress form. DoJob then
 * compares the client's documents with the portal's and downloads new or changed files into a
 * scoped temporary folder. It imports or reimports those files, reports the results back to the
 * portal and deletes content marked as removable. The steps pass state through fields in a fixed
 * order: ltIdContentIdMapping is filled while collecting server info and later matches downloads
 * to content, downloadables is set by extendContentInfos before downloadFiles reads it, and
 * outActions is built by compareAndDownload before DoJob uses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Proxies.AuthenticatedRentazoProjectService;
using RentaZo.Controls.Job;
using RentaZo.CoreStructures;
using RentaZo.Migration;
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ContentSource;
using RentaZo.Project.LogicAndData.ContentSource;
using RentaZo.QA;
using static RentaZo.Project.ContentSource.ContentSyncCompareHelper;
using Bridarix.Utils;
using RentaZo.Application;
using UserSettings = RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
  internal class LTServerContentSyncJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
  {
    /// <summary>
    /// Maps a portal document id (rentazoUUID) to its uploaded file id, so downloaded files can be
    /// matched back to content.
    /// </summary>
    private Dictionary<string, string> ltIdContentIdMapping = new Dictionary<string, string>();
    /// <summary>
    /// Portal documents for new or changed content, fetched in extendContentInfos; stays null when
    /// nothing needs to change, and downloadFiles then does nothing.
    /// </summary>
    private rentazoProjectDocument[] downloadables;
    /// <summary>
    /// Created on first use in downloadFiles; processImportResultsOnLT passes its DownloadedFiles
    /// to the portal update.
    /// </summary>
    private LTProjectDownloadJob downloadJob;
    private string ltProjectId;
    /// <summary>
    /// Built at the end of compareAndDownload; DoJob reads it only when the job was not cancelled,
    /// the only case in which compareAndDownload reaches that point.
    /// </summary>
    private DocActions outActions;
    private ServerProjectDocument projectDocument;
    private string temporaryDownloadPath;
    /// <summary>
    /// Handle for the scope of temporaryDownloadPath; DoJob disposes it in its finally block once
    /// import and deletion are done.
    /// </summary>
    private IDisposable tempPathHelper;

    /// <summary>
    /// Callers must make sure LTConnectedProjectInfo is not null, because its ProjectId is read
    /// here; both Synchronize overloads check this before constructing.
    /// </summary>
    private LTServerContentSyncJob(ServerProjectDocument projectDocument)
    {
      if (projectDocument == null)
      {
        throw new ArgumentNullException(nameof(projectDocument));
      }

      this.projectDocument = projectDocument;
      this.ltProjectId = projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo.ProjectId.ToString();
      this.tempPathHelper = Bridarix.Utils.TempPathHelper.GetTempFolderForScope(out this.temporaryDownloadPath);
    }

    /// <summary>
    /// Does nothing for projects not connected to the portal; otherwise runs the job with the
    /// application's main window as the progress form's owner.
    /// </summary>
    public static void Synchronize(ServerProjectDocument projectDocument)
    {
      if (projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo == null)
      {
        return;
      }

      LTServerContentSyncJob job = new LTServerContentSyncJob(projectDocument);
      ClientJobExecuter.ExecuteWithProgressForm(job, RentaZoApp.Instance.MainWindow, false);
    }

    /// <summary>
    /// Opens the server project through the window manager from its address and guid; an empty
    /// address or an unconnected project returns without running anything, and a null ownerForm
    /// falls back to the main window.
    /// </summary>
    public static void Synchronize(string serverAddress, Guid serverProjectGuid, Form ownerForm = null)
    {
      if (string.IsNullOrEmpty(serverAddress))
      {
        return;
      }

      ServerProjectOpenInfo info = new ServerProjectOpenInfo(serverProjectGuid, serverAddress);
      ServerProjectDocument projectDocument = (ServerProjectDocument)RentaZoApp.Instance.WindowManager.OnOpenDocument(RentaZoDocTypeManager.DocTypeExtensionForServerProject, info);
      if (projectDocument.ServerProjectDetailedInfo.LTConnectedProjectInfo == null)
      {
        return;
      }

      if (ownerForm == null)
      {
        ownerForm = RentaZoApp.Instance.MainWindow;
      }

      LTServerContentSyncJob job = new LTServerContentSyncJob(projectDocument);
      ClientJobExecuter.ExecuteWithProgressForm(job, ownerForm, false);
    }

    /// <summary>
    /// Exceptions from any step are logged, to the job as an error and to the log as a warning, and
    /// are not rethrown, so callers see no failure beyond the job log.
    /// </summary>
    public override void DoJob()
    {
      try
      {
        this.compareAndDownload();
        if (this.jobInfo.IsCancelled)
        {
          return;
        }

        ServerContentSyncImportHelper importHelper = new ServerContentSyncImportHelper(this, this.projectDocument);

        importHelper.FilterConfigurationWindowPolicy = Project.LogicAndData.ContentSource.CpFilterConfigurationWindowPolicy.ShowAlways;
        List<ImportResultMeta> ltImportResults;
        // Import runs only when there is new or changed content, and its results are pushed to the
        // portal straight away; deletion runs afterwards, even when the portal update failed.
        if (outActions.NewContent.Count() > 0 || outActions.ChangedContent.Count() > 0)
        {
          base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.ContentSync.Importing"));
          ltImportResults = importHelper.ImportAndReimportContent(this.outActions.NewContent, this.outActions.ChangedContent);
          this.processImportResultsOnLT(ltImportResults, importHelper.FilesWithAnUnsupportedType);
        }

        if (this.outActions.RemovableDocs.Count() > 0)
        {
          base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.ContentSync.Deleting"));
          importHelper.DeleteRemovedContent(this.outActions.RemovableDocs);
        }
      }
      catch (Exception e)
      {
        base.JobInfo.LogError(RentaZoResourceManager.Instance.GetString("LanguageTerminal.ContentSync.UnexpectedError"));
        Log.WriteWarning("LT document synchronization failed. " + e.Message);
      }
      finally
      {
        this.tempPathHelper.Dispose();
      }
    }

    /// <summary>
    /// Yields one entry per document in the server project, keyed by source path, target language
    /// and document guid, for comparison with the portal's content.
    /// </summary>
    protected IEnumerable<VersionedDocLangWithGuidInfo> collectClientContentInfo()
    {
      List<VersionedDocLangWithGuidInfo> versionedDocs = new List<VersionedDocLangWithGuidInfo>();
      foreach (ServerProjectTranslationDocInfo2 doc in this.projectDocument.ServerProjectDetailedInfo.Documents)
      {
        versionedDocs.Add(new VersionedDocLangWithGuidInfo(doc.SourceFilePath, doc.TargetLangCode, doc.DocumentGuid));
      }

      return versionedDocs;
    }

    /// <summary>
    /// Fetches every portal document of the project and returns one entry per uploaded file. Name
    /// and size are left empty here because extendContentInfos supplies them later for content that
    /// changes. A null or empty portal answer gives an empty list.
    /// </summary>
    protected List<ContentLangInfo> collectServerContentInfo()
    {
      rentazoProjectDocument2[] ltDocs = null;
      using (var ltClient = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
      {
        ltDocs = ltClient.getProjectDocuments2(ltProjectId);
      }

      List<ContentLangInfo> collectedContentLangInfo = new List<ContentLangInfo>();
      if (ltDocs == null || ltDocs.Length <= 0)
      {
        return collectedContentLangInfo;
      }

      // A file translated into several languages appears as several portal documents sharing one
      // uploadedFileUUID; grouping folds them into one content item.
      var ltDocGrpOnContentId = ltDocs.GroupBy(d => d.uploadedFileUUID);
      foreach (var ltDoc in ltDocGrpOnContentId)
      {
        var currDoc = ltDoc.First();
        string contentId = currDoc.uploadedFileUUID;

        // The version comes from the first document of the group only, e.g. lastChangedAt 2:05:09
        // PM on 3 March 2021 gives "20210303140509". The target languages are the group's language
        // codes that also occur in the project: de and fr against project targets de and es give
        // just de.
        ContentLangInfo cli = new ContentLangInfo(
          contentId: contentId,
          version: currDoc.lastChangedAt.ToString("yyyyMMddHHmmss"),
          name: null,
          size: 0,
          targetLangCodes: ltDoc.Select(d =>
          {
            // This runs only when ToArray enumerates the Select, and it records every portal
            // document id under its uploaded file id. Dictionary.Add throws if the portal returns
            // the same rentazoUUID twice, and a second run on the same job instance would throw
            // too.
            this.ltIdContentIdMapping.Add(d.rentazoUUID, contentId);
            return d.languageCode;
          }).Intersect(this.projectDocument.TargetLangCodes).ToArray()
          );

        collectedContentLangInfo.Add(cli);
      }

      return collectedContentLangInfo;
    }

    /// <summary>
    /// Runs the work before import: collect both sides, compare, fetch details for what changes,
    /// download, then build outActions. It stops early whenever the job is cancelled.
    /// </summary>
    private void compareAndDownload()
    {
      Dictionary<string, string> contentIdPathMapping = null;
      base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.ContentSync.CollectingInformation"));

      IEnumerable<VersionedDocLangWithGuidInfo> clientContentInfo = this.collectClientContentInfo();
      List<ContentLangInfo> serverContentInfo = this.collectServerContentInfo();
      if (this.jobInfo.IsCancelled)
      {
        return;
      }

      // The empty guid list is passed as the comparison's third input.
      RentaZo.Project.ContentSource.CpSync.DocActions docActions = GetDocActions(serverContentInfo, clientContentInfo, new List<Guid>());
      // serverContentInfo is replaced by the extended infos for new and changed content only; it
      // becomes null when nothing changes, hence the null checks when outActions is built.
      serverContentInfo = this.extendContentInfos(docActions);
      if (this.jobInfo.IsCancelled)
      {
        return;
      }

      base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.ContentSync.DownloadingContent"));
      contentIdPathMapping = new Dictionary<string, string>();

      if (downloadables != null && downloadables.Count() > 0)
      {
        this.downloadFiles();
        // Each downloaded file lists the portal document ids it covers. Each id is mapped back to
        // its content id, ids that are unknown are skipped, and the first path found for a content
        // id is kept.
        foreach (DownloadedLTDocument currDoc in this.downloadJob.DownloadedFiles)
        {
          foreach (KeyValuePair<string, string> idPair in currDoc.LanguageIdMapping)
          {
            string contentId;
            if (this.ltIdContentIdMapping.TryGetValue(idPair.Value, out contentId) && !contentIdPathMapping.ContainsKey(contentId))
            {
              contentIdPathMapping.Add(contentId, currDoc.Path);
            }
          }
        }
      }

      if (this.jobInfo.IsCancelled)
      {
        return;
      }

      base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.ContentSync.ProcessingDownloadResults"));
      // New and changed entries with no extended server info are dropped. Entries whose content
      // was not matched to a download keep a null localPath.
      this.outActions = new DocActions(
        removableDocs: docActions.RemovableDocs,
        newContent: docActions.NewContent.Where(nc => serverContentInfo != null && serverContentInfo.Any(i => i.ContentId == nc.ContentId)).Select(
          nc =>
          {
            // Single throws if two infos share a content id; the grouping in extendContentInfos
            // yields one info per uploaded file id.
            ContentLangInfo matchinInfo = serverContentInfo.Single(i => i.ContentId == nc.ContentId);
            string localPath = null;
            contentIdPathMapping.TryGetValue(nc.ContentId, out localPath);
            ContentInfo contentInfo = new ContentInfo(
                                                        contentId: nc.ContentId,
                                                        version: matchinInfo.Version,
                                                        name: matchinInfo.Name,
                                                        localPath: localPath,
                                                        filterConfig: null,
                                                        importEmbeddedObjects: UserSettings.MQLayoutSettings.Instance.ImportEmbeddedObjects,
                                                        importEmbeddedImages: UserSettings.UserApplicationData.Instance.ImportEmbeddedImages);
            return new NewContentInfo(contentInfo, nc.TargetLangCodes);
          }
        ).ToArray(),
        changedContent: docActions.ChangedContent.Where(cc => serverContentInfo != null && serverContentInfo.Any(i => i.ContentId == cc.ContentId)).Select(
          cc =>
          {
            ContentLangInfo matchingInfo = serverContentInfo.Single(i => i.ContentId == cc.ContentId);
            string localPath = null;
            contentIdPathMapping.TryGetValue(cc.ContentId, out localPath);
            ContentInfo contentInfo = new ContentInfo(
                                                        contentId: cc.ContentId,
                                                        version: matchingInfo.Version,
                                                        name: matchingInfo.Name,
                                                        localPath: localPath,
                                                        filterConfig: null,
                                                        importEmbeddedObjects: UserSettings.MQLayoutSettings.Instance.ImportEmbeddedObjects,
                                                        importEmbeddedImages: UserSettings.UserApplicationData.Instance.ImportEmbeddedImages);
            return new ChangedContentInfo(contentInfo, cc.DocumentGuids, cc.TargetLangCodes);
          }).ToArray(),
          skippedDocs: docActions.SkippedDocs);
    }

    /// <summary>
    /// A download job that already exists and has finished is not run again, so a repeated call
    /// skips the download; otherwise the job is registered as embedded in this job and the call
    /// waits for it to finish.
    /// </summary>
    private void downloadFiles()
    {
      if (downloadables == null || downloadables.Count() <= 0)
      {
        return;
      }

      if (this.downloadJob == null)
      {
        this.downloadJob = new LTProjectDownloadJob(this.downloadables, this.temporaryDownloadPath);
      }
      else if (this.downloadJob.IsFinished)
      {
        return;
      }

      ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, this.downloadJob, false, true, false);
    }

    /// <summary>
    /// Union removes a content id listed as both new and changed, so the portal is asked for each
    /// id once. Returns null when no content changes or the portal returns no documents; otherwise
    /// returns one info per uploaded file, with name and size taken from its first document.
    /// </summary>
    protected List<ContentLangInfo> extendContentInfos(RentaZo.Project.ContentSource.CpSync.DocActions docActions)
    {
      string[] modifableContentIds = docActions.NewContent.Select(nc => { return nc.ContentId; }).Union(docActions.ChangedContent.Select(cc => { return cc.ContentId; })).ToArray();
      if (modifableContentIds.Count() <= 0)
      {
        return null;
      }

      using (var ltClient = new AuthenticatedRentazoProjectServiceClient(CasSessionType.Application))
      {
        downloadables = ltClient.getSpecifiedProjectDocuments(this.ltProjectId, modifableContentIds);
      }

      if (downloadables == null || downloadables.Count() <= 0)
      {
        return null;
      }

      var rentazoProjectDocumentSets = from d in downloadables
                                     group d by d.uploadedFileUUID;
      IEnumerable<ContentLangInfo> cliList = rentazoProjectDocumentSets.Select(d =>
                                                                             {
                                                                               rentazoProjectDocument ltDoc = d.First();
                                                                               string versionAsString = ltDoc.lastChangedAt.ToString("yyyyMMddHHmmss");
                                                                               return new ContentLangInfo(
                                                                                 contentId: ltDoc.uploadedFileUUID,
                                                                                 version: versionAsString,
                                                                                 name: ltDoc.fileName,
                                                                                 size: (int)ltDoc.uploadedFile.size,
                                                                                 targetLangCodes: d.Select(i => i.language).Intersect(this.projectDocument.TargetLangCodes).ToArray());
                                                                             });

      // ToList runs the grouping query once, so the ContentLangInfo objects are created a single
      // time.
      return cliList.ToList();
    }

    /// <summary>
    /// Reports import results, downloaded files and files of unsupported type to the portal. A null
    /// result list counts as success with nothing to send. A failure is logged as a warning and
    /// returns false instead of throwing.
    /// </summary>
    private bool processImportResultsOnLT(List<ImportResultMeta> importResults, List<string> unsupportedFiles)
    {
      if (importResults == null)
      {
        return true;
      }

      base.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.UpdatingDocumentDataOnLT"));
      try
      {
        LTClientCommon.ProcessImportResults(this.ltProjectId, importResults, this.downloadJob.DownloadedFiles, unsupportedFiles);
      }
      catch (Exception e)
      {
        base.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("LanguageTerminal.Import.UpdatingDocumentDataOnLTFailed"));
        Log.WriteWarning("Failed to update document data on Language Terminal. " + e.Message);
        return false;
      }

      return true;
    }
  }
}
