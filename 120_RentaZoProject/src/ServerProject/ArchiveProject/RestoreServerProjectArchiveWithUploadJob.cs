/*
 * A client-side job uploads a local archive to a server and then hands over to a server-side
 * restore. Global progress has a maximum of 2, and the job itself only sets it to 1, after the
 * upload. Next it builds settings keyed by a newly generated upload id and starts the restore on
 * the server. Finally it registers that server job so the job can finish without this client.
 */
namespace RentaZo.Project.ServerProject.ArchiveProject
{
  using RentaZo.Common;
  using RentaZo.Common.Job;
  using RentaZo.Controls.Job;
  using RentaZo.Controls.Utils;
  using RentaZo.Networking.Common.ServerProject.ArchiveProject;
  using System;

  internal class RestoreServerProjectArchiveWithUploadJob : JobBaseWithExecutionContext<IGuiContextProgressForm>
  {
    private readonly string archiveFilePath;
    private readonly string serverUrl;

    public RestoreServerProjectArchiveWithUploadJob( string serverUrl, string archiveFilePath )
    {
      this.archiveFilePath = archiveFilePath;
      this.serverUrl = serverUrl;
      JobInfo.Description = RentaZoResourceManager.Instance.GetString( "ArchiveServerProject.RestoreJob.Description" );
      JobInfo.HasNonGradualGlobalProgress = true;
      JobInfo.MaxGlobalProgress = 2;
      LogExceptionToJobInfo = false;
    }

    public override void DoJob()
    {
      // This fresh id names the uploaded file, and the server restore then finds the file by it.
      Guid uploadedFileId = Guid.NewGuid();
      ClientUploaderDownloader.UploadFile( serverUrl, uploadedFileId, archiveFilePath, JobInfo, false );
      JobInfo.CurrentGlobalProgress = 1;
      // Cancellation is checked only after the upload returns. A cancelled job never starts the
      // server restore.
      if ( JobInfo.IsCancelled )
      {
        return;
      }

      RestoreProjectArchiveSettings setting = RestoreServerProjectArchiveHelper.GetSettingsWithUploadedFileId( uploadedFileId );
      Guid jobId = RestoreServerProjectArchiveHelper.StartRestoreJobOnServer( setting, serverUrl );

      // GuiContext may be null, so making the form hideable is optional.
      if ( GuiContext != null )
      {
        GuiContext.MakeProgressFormHideable();
      }

      ClientJobExecuterForEmbedded.RegisterServerJobAsFinishableWithoutClient( this, serverUrl, jobId, true, false );
    }
  }
}
