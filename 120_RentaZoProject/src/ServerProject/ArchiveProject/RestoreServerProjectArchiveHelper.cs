/*
 * Starts restores of server project archives and opens the task tracker on the resulting job. Each
 * settings object is routed by its archive location. A file already in the server's archive store
 * is restored by a server job that is started directly and then registered with the client job
 * manager. Any other location uses a local job that uploads the file and starts the server restore
 * itself. The public helpers that build settings and start the server job are shared with that
 * upload job.
 */
namespace RentaZo.Project.ServerProject.ArchiveProject
{
  using RentaZo.Common.Remoting;
  using RentaZo.Controls;
  using RentaZo.Controls.Job;
  using ClientJobManager = RentaZo.Common.Job.ClientJobManager;
  using RentaZo.Networking.Common.ServerProject;
  using RentaZo.Networking.Common.ServerProject.ArchiveProject;
  using System;
  using System.Collections.Generic;

  internal static class RestoreServerProjectArchiveHelper
  {
    public static void Execute( IEnumerable<RestoreProjectArchiveSettings> settingsList )
    {
      // With an empty list, the tracker is shown for Guid.Empty.
      Guid jobId = Guid.Empty;
      foreach ( RestoreProjectArchiveSettings settings in settingsList )
      {
        // Every job is started, but only the last job id reaches the tracker.
        jobId = execute( settings );
      }

      TaskTrackerView.ShowTaskTrackerWindow( jobId );
    }

    public static void Execute( RestoreProjectArchiveSettings settings )
    {
      TaskTrackerView.ShowTaskTrackerWindow( execute( settings ) );
    }

    /// <summary>
    /// Any location other than Server takes the upload path.
    /// </summary>
    private static Guid execute( RestoreProjectArchiveSettings settings )
    {
      Guid jobId;
      if ( settings.ArchiveFileLocation == RestoreProjectArchiveSettings.RestoringArchiveFileLocation.Server )
      {
        jobId = executeOnServer( settings );
      }
      else
      {
        jobId = executeWithUpload( settings );
      }

      return jobId;
    }

    private static Guid executeWithUpload( RestoreProjectArchiveSettings settings )
    {
      RestoreServerProjectArchiveWithUploadJob job = new RestoreServerProjectArchiveWithUploadJob( settings.ServerURL, settings.ArchiveFilePath );
      // The local job does the upload, and the tracker follows the id from its JobInfo.
      ClientJobManager.Instance.RegisterLocalJob( job, true, null );
      return job.JobInfo.JobId;
    }

    private static Guid executeOnServer( RestoreProjectArchiveSettings settings )
    {
      // The archive path is used as the file name inside the server's archive store. Only that
      // name goes into the new settings, and the server URL is passed separately.
      Guid jobId = StartRestoreJobOnServer( GetSettingsWithFileOnServer( settings.ArchiveFilePath ), settings.ServerURL );
      ClientJobManager.Instance.RegisterServerJob( settings.ServerURL, jobId, true );
      return jobId;
    }

    public static Guid StartRestoreJobOnServer( RestoreProjectArchiveSettings settings, string serverUrl )
    {
      IServerProjectManager manager = RemotingObjectFactory.GetServerProjectManager( serverUrl, RemotingGuiBehavior.Silent );
      Guid jobId = manager.BeginRestoreArchive( settings );
      return jobId;
    }

    /// <summary>
    /// Only ArchiveStoreFileName is set, and the other properties keep their defaults.
    /// </summary>
    public static RestoreProjectArchiveSettings GetSettingsWithFileOnServer( string fileNameInServerArchiveStore )
    {
      return new RestoreProjectArchiveSettings
      {
        ArchiveStoreFileName = fileNameInServerArchiveStore
      };
    }

    public static RestoreProjectArchiveSettings GetSettingsWithUploadedFileId( Guid fileId )
    {
      return new RestoreProjectArchiveSettings
      {
        UploadedFileId = fileId
      };
    }
  }
}
