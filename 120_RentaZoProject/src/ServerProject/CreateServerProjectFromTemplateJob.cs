/*
 * Creates a project on a server from a template and then fills it with initial content, run as a
 * client job behind a progress form. Execute builds the job, runs it and turns its outcome into a
 * project Guid. DoJob adapts the template data to what the server version supports and starts the
 * server-side creation job, waiting for its result. It then runs at most one import path, checked
 * in order: local files, translation jobs, or content-connector import. The created project's id
 * is stored as Result.
 */
namespace RentaZo.Project.ServerProject
{
  using Bridarix.Utils;
  using RentaZo.Application;
  using RentaZo.ApplicationFramework;
  using RentaZo.Common;
  using RentaZo.Common.Job;
  using RentaZo.Controls;
  using RentaZo.Controls.Job;
  using RentaZo.Controls.ResFx;
  using RentaZo.DocConverterFramework.Sdk;
  using RentaZo.Networking.Common;
  using RentaZo.Networking.Common.ServerProject;
  using RentaZo.Security;
  using RentaZo.TranslationEnvironment;
  using RentaZo.TranslationEnvironment.ProjectTemplate;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows.Forms;
  using GuiContextHelper = RentaZo.Controls.Job.GuiContextHelper;
  using ServerProjectDocument = RentaZo.Project.ServerProjectDocument;

  internal class CreateServerProjectFromTemplateJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
  {
    /// <summary>
    /// Parent window for the progress form, and passed to the import controller's Prepare.
    /// </summary>
    private readonly Form ownerForm;
    private readonly string serverUrl;
    private readonly CreateServerProjectFromTemplateParams createParams;
    private readonly CreateProjectFromTemplateDocSourceParams docSourceParams;
    private readonly ProjectCreationType creationType;

    /// <summary>
    /// Returns true and the new project's Guid only when the job ended without exception, expected
    /// error or cancellation and IsSuccessful is still set; otherwise projectGuid is null and the
    /// result is false.
    /// </summary>
    public static bool Execute(Form ownerForm, string serverUrl, CreateServerProjectFromTemplateParams createParams, CreateProjectFromTemplateDocSourceParams docSourceParams, ProjectCreationType creationType, out Guid? projectGuid)
    {
      var job = new CreateServerProjectFromTemplateJob(ownerForm, serverUrl, createParams, docSourceParams, creationType);
      // Blocks until the progress form closes, so JobInfo and Result are final when checked below.
      ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose(job, ownerForm);

      if (!job.JobInfo.HadException && !job.JobInfo.HasExpectedError && !job.JobInfo.IsCancelled && job.IsSuccessful)
      {
        projectGuid = (Guid)job.Result;
        return true;
      }
      else
      {
        projectGuid = null;
        return false;
      }
    }

    /// <summary>
    /// Starts true and is part of the success test in Execute.
    /// </summary>
    public bool IsSuccessful = true;

    public CreateServerProjectFromTemplateJob(Form ownerForm, string serverUrl, CreateServerProjectFromTemplateParams createParams, CreateProjectFromTemplateDocSourceParams docSourceParams, ProjectCreationType creationType)
    {
      this.ownerForm = ownerForm;
      this.serverUrl = serverUrl;
      this.createParams = createParams;
      this.docSourceParams = docSourceParams;
      this.creationType = creationType;
      // The description text comes from the resource manager rather than a literal.
      this.JobInfo.Description = RentaZoResourceManager.Instance.GetString("CreateServerProjectFromTemplateJob.Description");
    }

    public override void DoJob()
    {
      string sharedPath;

      // This proxy serves the creation request and the translation-job and content-connector
      // imports.
      var serverManager = RemotingObjectFactory.GetServerProjectManager(serverUrl);

      //Prevent sending AA b64's to the server - they will be in a separate resource
      createParams.TemplateData.AutomatedActions.ClearBase64EncodedContent();

      // Servers older than MissingTBLangsInTemplates get ProjectTBs rebuilt from ProjectTBsEx,
      // copying its naming rule, meta match type, QA exclusion flag and resource list.
      if (!ClientSessionManagerLogic.Instance.IsServerVersionMinimum(ServerMinVersions.MissingTBLangsInTemplates, serverUrl))
      {
        createParams.TemplateData.ProjectTBs = new TemplateHeavyResources<TemplateTBResourceInfo>()
        {
          NamingRule = createParams.TemplateData.ProjectTBsEx.NamingRule,
          MetaMatchType = createParams.TemplateData.ProjectTBsEx.MetaMatchType,
          ExcludeAutomaticallyAddedTBsFromQA = createParams.TemplateData.ProjectTBsEx.ExcludeAutomaticallyAddedTBsFromQA,
          Resources = createParams.TemplateData.ProjectTBsEx.Resources
        };
      }

      Guid jobId;
      // Older servers are sent the default ProjectCreationType instead of the caller's value.
      if (ClientSessionManagerLogic.Instance.IsServerVersionMinimum(ServerMinVersions.CreateProjectTelemetry, serverUrl))
      {
        jobId = serverManager.BeginCreateProjectFromTemplate(createParams, creationType);
      }
      else
      {
        jobId = serverManager.BeginCreateProjectFromTemplate(createParams, default(ProjectCreationType));
      }

      // Waits for the server job; a cancelled job or a null project id ends DoJob before any
      // import and leaves Result unset.
      Guid? projId = (Guid?)ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, jobId);
      if (this.JobInfo.IsCancelled || !projId.HasValue) return;

      // Import docs if necessary.
      if (docSourceParams.FilePaths != null && docSourceParams.FilePaths.Count > 0)
      {
        // Each import path adds one global progress step, resets step progress, and counts the
        // step done once it finishes.
        this.JobInfo.MaxGlobalProgress++;
        this.JobInfo.CurrentProgress = 0;
        this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateServerProjectFromTemplateJob.Step.ImportingDocuments"));
        this.JobInfo.LogInfo(null);

        // Created before the import so that, after it, the filter configurations that could not be
        // used can be listed.
        var filterConfigService = new LocalProjectTemplateFilterConfigHelper(serverUrl, createParams.TemplateData.ProjectLightResorces.FilterConfigurations);
        
        var openInfo = new ServerProjectOpenInfo(projId.Value, serverUrl);
        // The project is opened as a document so the import controller can work on it; the finally
        // block closes it whatever the import does.
        var spDocument = (ServerProjectDocument)ClientApplication.Instance.WindowManager.OnOpenDocument(RentaZoDocTypeManager.DocTypeExtensionForServerProject, openInfo);
        try
        {
          // A path whose file name is only an extension, such as "C:\in\.docx", gives an empty
          // name without extension; the user is warned once, then every such path is removed from
          // the list.
          if (docSourceParams.FilePaths.Any(sf => System.IO.Path.GetFileNameWithoutExtension(sf) == String.Empty))// "(.ext)" file was nonetheless imported into PM, we will warn the user about it
          {
            var title = RentaZoResourceManager.Instance.GetString("TranslationDocImport.InvalidDocumentName.Caption");
            var message = RentaZoResourceManager.Instance.GetString("TranslationDocImport.InvalidDocumentName.Text");
            GuiContextHelper.ShowMessageBoxFromBackgroundThread(this.GuiContext, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            //We dont need to store the invalid file for future imports.
            docSourceParams.FilePaths.RemoveAll(sf => System.IO.Path.GetFileNameWithoutExtension(sf) == String.Empty);// "(.ext)"
          }
          //This among others checks validity of the path lengths
          if (docSourceParams.FilePaths.Count > 0 && spDocument.ProjectManager.ImportShouldRunOnServer(projId.Value))
          {
            // Batch
            sharedPath = Bridarix.Utils.Utils.PathHelper.GetLongestCommonDirectory(docSourceParams.FilePaths.Select(System.IO.Path.GetDirectoryName).ToArray());
            // When the helper finds no common directory, a fixed root is used as the base path so
            // BasePath is never empty.
            if (string.IsNullOrEmpty(sharedPath))
            {
              sharedPath = @"A:\";
            }
            // Child jobs run in a scope tied to this job and are waited on before continuing.
            using (var subJobs = new RentaZo.Common.Job.JobScope(this, false))
            {
              // The export path rule follows the folder structure or places files individually,
              // according to SetExportPathRuleAsFolderStructure.
              var importController = new ServerImportController(spDocument)
              {
                SourceFiles = docSourceParams.FilePaths.ToArray(),
                BasePath = sharedPath,
                ExportPathRule = (docSourceParams.SetExportPathRuleAsFolderStructure) ? spDocument.ExportPathRulesManager.FolderExportPathRule : spDocument.ExportPathRulesManager.FileExportPathRule,
              };
              // If Prepare returns false, no import job is run and creation still counts as a
              // success.
              if (importController.Prepare(ownerForm))
              {
                importController.SetGuiContext(base.GuiContext);
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importController);
              }
            }
          }
          else if (docSourceParams.FilePaths.Count == 0)
          {
            // Do nothing; no need to import
          }
          else // No path length check is done earlier in the process, so it might fail in the middle
          {
            // Only this client-side branch fetches the LQA settings resource, first its properties
            // and then its content, before importing.
            if ((createParams.TemplateData.ProjectLightResorces.LQASettings) != null)//lqasettings need to be present locally if we do import the documents or not on client
            {
              ClientResourceManager.Instance.GetLatestProps(spDocument.ServerURLForServerProject, "LQA", new List<Guid> { createParams.TemplateData.ProjectLightResorces.LQASettings.ResourceId });
              ClientResourceManager.Instance.GetLatestSync(spDocument.ServerURLForServerProject, "LQA", createParams.TemplateData.ProjectLightResorces.LQASettings.ResourceId, false, false);
            }

            // Same base-path and import-controller setup as the branch above, reached when the
            // server-side check returns false.
            sharedPath = Bridarix.Utils.Utils.PathHelper.GetLongestCommonDirectory(docSourceParams.FilePaths.Select(System.IO.Path.GetDirectoryName).ToArray());
            if (string.IsNullOrEmpty(sharedPath))
            {
              sharedPath = @"A:\";
            }
            using (var subJobs = new RentaZo.Common.Job.JobScope(this, false))
            {
              var importController = new ServerImportController(spDocument)
              {
                SourceFiles = docSourceParams.FilePaths.ToArray(),
                BasePath = sharedPath,
                ExportPathRule = (docSourceParams.SetExportPathRuleAsFolderStructure) ? spDocument.ExportPathRulesManager.FolderExportPathRule : spDocument.ExportPathRulesManager.FileExportPathRule,
              };
              if (importController.Prepare(ownerForm))
              {
                importController.SetGuiContext(base.GuiContext);
                ClientJobExecuterForEmbedded.RegisterClientJobAndWaitForFinish(this, importController);
              }
            }
          }

          // Reached after either import branch and also when all paths were removed; only a
          // warning is logged, so the job does not fail.
          var unavailableFilterConfigs = filterConfigService.GetUnavailableFilterConfigs();
          if(unavailableFilterConfigs.Count > 0)
          {
            this.JobInfo.LogWarning(RentaZoResourceManager.Instance.GetString("CreateServerProjectFromTemplateJob.FailedToUseFilterConfig"));
            this.JobInfo.LogWarning(string.Join(Environment.NewLine, unavailableFilterConfigs.ToArray()));
          }
        }
        finally
        {
          // Runs even if an import step throws, so the opened project document is never left open.
          ClientApplication.Instance.WindowManager.OnCloseDocument(spDocument);
        }
        this.JobInfo.CurrentGlobalProgress++;
      }
      else if (docSourceParams.TranslationJobs != null && docSourceParams.TranslationJobs.Count > 0)
      {
        // Reached only when no file paths were given; the translation jobs are sent to the server
        // with the new project id and the server job is awaited.
        this.JobInfo.MaxGlobalProgress++;
        this.JobInfo.CurrentProgress = 0;
        this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateServerProjectFromTemplateJob.Step.ImportingFromCMSGateway"));
        this.JobInfo.LogInfo(null);

        var cgTranslationJobImportJobId =
            serverManager.BeginImportContentFromCG(
                new RentaZo.Networking.Common.CMSGateway.ImportContentFromCGRequest
                    (projId.Value,
                     docSourceParams.TranslationJobs.ToArray()));
        ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, cgTranslationJobImportJobId);
        this.JobInfo.CurrentGlobalProgress++;
      }
      else if ((docSourceParams.ContentSourceConnectionInfo?.ProjectIsCCConnected ?? false) && docSourceParams.ImportInitialContent)
      {
        // Runs only for content-connector projects whose initial import was requested and when
        // neither files nor translation jobs were given.
        this.JobInfo.MaxGlobalProgress++;
        this.JobInfo.CurrentProgress = 0;
        this.JobInfo.LogInfo(RentaZoResourceManager.Instance.GetString("CreateServerProjectFromTemplateJob.Step.ImportingFromContentConnector"));
        this.JobInfo.LogInfo(null);
        var importCCTaskId = serverManager.BeginImportDocumentsFromContentSource(projId.Value, false);
        ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, serverUrl, importCCTaskId);
        this.JobInfo.CurrentGlobalProgress++;
      }

      // Execute casts this to Guid to produce the returned project id.
      this.Result = projId;
    }
  }
}
