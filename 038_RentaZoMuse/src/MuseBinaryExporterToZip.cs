/*
 * A job that exports one muse, found by its Guid, to a file path. DoJob fetches the muse from
 * MuseManager, calls Export with the path, then fetches the muse's info and raises MuseExported
 * with it. Disposing the job raises ResourceReleased after the base disposal, and ResourceGuid
 * reports the exported muse's Guid.
 */
using System;
using System.IO;

using RentaZo.Common;
// using RentaZo.Common.Exception; (no part holds this namespace)
using RentaZo.Common.Job;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.ResFx;
using RentaZo.Muse.Common;
using RentaZo.Muse.Lifecycle;

namespace RentaZo.Muse
{
  public class MuseBinaryExporterToZip<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>, IResourceExclusivelyLockedHandler
    where TGuiContext : IGuiContext
  {
    private readonly Guid museGuid;
    private readonly string filePathToExportTo;

    #region Construction

    /// <summary>
    /// Shared by both public constructors to set the job type and the Guid before the path is
    /// worked out.
    /// </summary>
    private MuseBinaryExporterToZip(Guid museGuid) 
    {
      jobInfo.JobTypeId = JobTypeIds.ExportMuse;
      this.museGuid = museGuid;
    }

    public MuseBinaryExporterToZip(Guid museGuid, string filePathToExportTo) 
      : this(museGuid)
    {
      // An empty path throws ArgumentNullException just as a null one does.
      if (String.IsNullOrEmpty(filePathToExportTo))
        throw new ArgumentNullException();

      this.filePathToExportTo = filePathToExportTo;
    }

    public MuseBinaryExporterToZip(Guid museGuid, string folderToExportTo, string fileName)
      : this(museGuid)
    {
      if (String.IsNullOrEmpty(folderToExportTo))
        throw new ArgumentNullException();

      if (string.IsNullOrEmpty(fileName))
      {
        // With no file name, the job id becomes the file name with no extension; otherwise ".mmz"
        // is appended, e.g. folder "out" and name "a" give out\a.mmz.
        this.filePathToExportTo = Path.Combine(folderToExportTo, JobInfo.JobId.ToString());
      }
      else
      {
        this.filePathToExportTo = Path.Combine(folderToExportTo, fileName + ".mmz");
      }
    }
    #endregion

    #region Private Methods /Overrides

    public override void DoJob()
    {
      Muse muse = MuseManager.Instance.GetMuse(museGuid);
      muse.Export(filePathToExportTo);

      MuseInfo info = MuseManager.Instance.GetInfo(museGuid, false);
      // Copying the delegate to a local first keeps a concurrent unsubscribe from making it null
      // between the check and the call.
      var handler = MuseExported;
      if (handler != null)
      {
        handler(this, info);
      }
    }

    protected override void doDispose()
    {
      base.doDispose();
      if (ResourceReleased != null)
      {
        ResourceReleased(this, EventArgs.Empty);
      }
    }

    #endregion

    #region IResourceExclusivelyLockedHandler interface

    public Guid ResourceGuid
    {
      get { return museGuid; }
    }

    public event EventHandler ResourceReleased;

    #endregion

    /// <summary>
    /// Raised only after Export returns, so a failed export raises nothing.
    /// </summary>
    public event EventHandler<MuseInfo> MuseExported;
  }
}
