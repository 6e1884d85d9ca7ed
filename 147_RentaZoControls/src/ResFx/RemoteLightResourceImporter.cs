/*
 * Runs as a job that imports a light resource file into a server. DoJob refuses a resource the
 * server already has and loads the file's content after its header. It serializes that content
 * into a one-entry zip in memory and uploads it under the job's id. It then creates the resource
 * on the server, starts the server-side import of that upload and waits for it, leaving the loaded
 * data in Result. Progress runs over four global steps.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common.ResFx;
using RentaZo.Common;
using Bridarix.Utils;
using RentaZo.Common.Job;
using CommonProgressTexts = RentaZo.Common.Job.CommonProgressTexts;
using RentaZo.Controls.Job;
using RentaZo.Common.Remoting;
using RentaZo.Controls.Utils;
using RentaZo.ApplicationFramework;
using RentaZo.Security;
using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;

namespace RentaZo.Controls.ResFx
{
  public class RemoteLightResourceImporter : JobBaseWithExecutionContext<IGuiContextProgressForm>
  {
    /// <summary>
    /// Guid assigned by the server in CreateResource; it stays Guid.Empty until DoJob reaches that
    /// call.
    /// </summary>
    public Guid ResourceGuidOnServer
    {
      get { return this.resourceGuidOnServer; }
    }

    private string importPath;
    protected string serverUrl;
    protected string resourceTypeName;
    protected ResourceInfo resourceInfo;
    protected Guid jobIdOnServer;
    protected long uploadOffset;
    protected Guid uploadedFileGuid = Guid.Empty;
    private Guid resourceGuidOnServer = Guid.Empty;

    protected IServerJobManager __serverJobManager;
    /// <summary>
    /// Created on first use against serverUrl with quiet remoting behaviour; serverResourceManager
    /// below works the same way.
    /// </summary>
    protected IServerJobManager serverJobManager
    {
      get
      {
        if (__serverJobManager == null)
        {
          __serverJobManager = ServerJobManagerFactory.GetServerJobManager(this.serverUrl, RemotingGuiBehavior.Quiet);
        }
        return __serverJobManager;
      }
    }

    protected IServerResourceManager __serverResourceManager;
    protected IServerResourceManager serverResourceManager
    {
      get
      {
        if (__serverResourceManager == null)
        {
          __serverResourceManager = RemotingObjectFactory.GetServerServerResourceManager(serverUrl, RemotingGuiBehavior.Quiet);
        }
        return __serverResourceManager;
      }
    }

    public RemoteLightResourceImporter(Form ownerForm, string resourceTypeName, string urlOfServer, ResourceInfo resourceInfo, string importPath)
    {
      this.importPath = importPath;
      this.serverUrl = urlOfServer;
      this.resourceInfo = resourceInfo;
      this.resourceTypeName = resourceTypeName;
      this.JobInfo.Description = RentaZoResourceManager.Instance.GetResFxString("BasicResourceControl.Messages.ImportLightResource.Caption");
      this.JobInfo.JobTypeId = JobTypeIds.SyncLightResource;
    }



    public override void DoJob()
    {
      // Fails early, through ThrowResourceAlreadyExists, before anything is read or uploaded.
      if (this.serverResourceManager.ResourceExists(this.resourceTypeName, this.resourceInfo))
      {
        ResourceManager.Instance.ThrowResourceAlreadyExists(this.resourceTypeName, this.resourceInfo);
      }

      this.JobInfo.MaxGlobalProgress = 4;
      this.JobInfo.CurrentGlobalProgress = 0;

      this.JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Unknown, "JobManagement.Phase.LocalProcessingBeforeRemoteImport");
      this.JobInfo.LogInfo(CommonProgressTexts.DotEllipsis);
      
      uploadOffset = 0;
      IResourceHandler resourceHandler = ResourceManager.Instance.GetResType(resourceTypeName).ResourceHandler;
      IDataWithTimestamp resData = null;
      using (FileStream fromStream = new FileStream(importPath, FileMode.Open, FileAccess.Read))
      {
        // The content is read while a compatibility scope for the server's version is open.
        using (new LightResourceCompatibilityScope(ClientSessionManager.Instance.GetServerVersion(this.serverUrl)))
        {
          // Moves past the file header so LoadDataContent sees only the content.
          ResourceManager.Instance.SetPositionAfterHeaderInStream(fromStream, true);
          resData = resourceHandler.LoadDataContent(fromStream, resourceInfo, true);
        }
      }

      using (MemoryStream outputStream = new MemoryStream())
      {
        ZipOutputStream zipStream = new ZipOutputStream(outputStream);
        // Zip64 is off and compression is at maximum; the single entry is named "0".
        zipStream.UseZip64 = UseZip64.Off;
        zipStream.SetLevel(9);

        zipStream.PutNextEntry(new ZipEntry("0"));

        List<IDataWithTimestamp> orderedObjectsToUpload = new List<IDataWithTimestamp>();
        orderedObjectsToUpload.Add(resData);

        // Upload the file using our specialized upload/download code
        bool prefetchSafeLegacySerialization = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.EliminateBinaryFormatterPart11_6, this.serverUrl);
        var rh = ResourceManager.Instance.GetHandler(resourceTypeName);
        // The flag is negated, so servers at or above that minimum version get the non-legacy form
        // and older servers get the legacy one.
        var streamData = rh.SerializeList(orderedObjectsToUpload, !prefetchSafeLegacySerialization);
        zipStream.Write(streamData, 0, streamData.Length);

        zipStream.Flush();
        zipStream.Finish();

        // The upload is stored under this job's id, which BeginImportFromZip later uses to find
        // it.
        this.uploadedFileGuid = this.JobInfo.JobId;
        ClientUploaderDownloader.UploadStream(this.serverUrl, this.uploadedFileGuid, outputStream, this.JobInfo, false);

        // A cancelled upload ends the job here, before any server resource is created.
        if (this.JobInfo.IsCancelled) return;

        this.JobInfo.LogInfo(CommonProgressTexts.Done);
      }

      this.JobInfo.CurrentProgress = 0;
      this.jobInfo.CurrentGlobalProgress++;
      this.JobInfo.StatusNewPhaseLocalized(ExceptionMessageSources.Unknown, "JobMessage.Phase.WaitingForServer");
      this.JobInfo.LogInfo(CommonProgressTexts.DotEllipsis);

      // The server creates the resource first, and its Guid then targets the import of the
      // uploaded zip.
      this.resourceGuidOnServer = this.serverResourceManager.CreateResource(this.resourceTypeName, this.resourceInfo);
      this.jobIdOnServer = this.serverResourceManager.BeginImportFromZip(this.resourceTypeName, this.resourceGuidOnServer, this.uploadedFileGuid);
      // Blocks until the server-side import job finishes.
      ClientJobExecuterForEmbedded.RegisterServerJobAndWaitForFinish(this, this.serverUrl, this.jobIdOnServer, false, false, false);
      this.jobInfo.CurrentGlobalProgress++;

      // Result holds the data loaded locally, not anything read back from the server.
      this.Result = resData;
      this.JobInfo.LogInfo(CommonProgressTexts.Done);
      this.JobInfo.LogInfo(string.Format(RentaZoResourceManager.Instance.GetTrickyString("TaskTracker.ImportedFrom"), this.importPath));
      this.jobInfo.CurrentGlobalProgress++;
      this.JobInfo.CurrentProgress = 0;
      // The four increments (after the upload, after the server job and two here) bring
      // CurrentGlobalProgress to the maximum of 4.
      this.jobInfo.CurrentGlobalProgress++;
    }

    protected override void onGUIContextAttached()
    {
      // Lets the user hide the progress form while the job runs.
      this.GuiContext.MakeProgressFormHideable();
      base.onGUIContextAttached();
    }
  }
}
