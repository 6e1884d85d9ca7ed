/*
 * A job that imports a muse's data file from a zip package, either into an existing muse given by
 * Guid or into a newly created one when the Guid is empty. DoJob extracts the zip into a temporary
 * folder scoped to a using block, reads the package info, picks or creates the target muse, moves
 * the target's current data file aside as a backup, then moves the extracted data file in and
 * updates the target's properties. On failure a newly created muse is deleted, or an existing
 * muse's data file is restored from the backup, and the exception is rethrown. Progress counts
 * three steps, with cancellation checked between them.
 */
using System;
using System.IO;
using System.Linq;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.AsyncWorkUnit;
// using RentaZo.Common.Exception; (no part holds this namespace)
using RentaZo.Common.Job;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Muse.Common;
using RentaZo.Muse.Lifecycle;
using RentaZo.Utils.Zip;



namespace RentaZo.Muse
{
  public class MuseBinaryImporterFromZip<TGuiContext> : JobBaseWithExecutionContext<TGuiContext>, IResourceExclusivelyLockedHandler, IWorkUnitJob
    where TGuiContext : IGuiContext
  {
    /// <summary>
    /// Not readonly because creating a new muse replaces it, after which ResourceGuid,
    /// UpdateProperties and Delete all use the new muse.
    /// </summary>
    private Guid museGuid;
    private readonly bool createMuse;
    protected readonly string filePathToImportFrom;
    protected readonly bool removeZipAfterFinish;

    public string JobTypeId
    {
      get { return JobTypeIds.ImportMuse; }
    }

    #region Construction

    private MuseBinaryImporterFromZip(string filePathToImportFrom, bool removeZipAfterFinish)
      : this(Guid.Empty, filePathToImportFrom, removeZipAfterFinish)
    {
    }

    private MuseBinaryImporterFromZip(Guid museGuid, string filePathToImportFrom, bool removeZipAfterFinish)
    {
      this.museGuid = museGuid;
      if (string.IsNullOrEmpty(filePathToImportFrom))
        throw new ArgumentNullException();
      this.filePathToImportFrom = filePathToImportFrom;

      this.removeZipAfterFinish = removeZipAfterFinish;

      // Fixed at construction, so passing Guid.Empty to CreateForDataBaseImport also imports as a
      // new muse.
      createMuse = museGuid == Guid.Empty;

      jobInfo.JobTypeId = JobTypeIds.ImportMuse;

      JobInfo.HasNonGradualGlobalProgress = true;
    }

    public static MuseBinaryImporterFromZip<TGuiContext> CreateForDataBaseImport(Guid museGuid, string filePathToImportFrom, bool removeZipAfterFinish)
    {
      var importer = new MuseBinaryImporterFromZip<TGuiContext>(museGuid, filePathToImportFrom, removeZipAfterFinish);
      return importer;
    }

    public static MuseBinaryImporterFromZip<TGuiContext> CreateForImportAsNew(string filePathToImportFrom, bool removeZipAfterFinish)
    {
      var importer = new MuseBinaryImporterFromZip<TGuiContext>(filePathToImportFrom, removeZipAfterFinish);
      return importer;
    }


    #endregion

    #region Protected Methods

    public override void DoJob()
    {
      // The three steps are package read, target chosen, and data file imported.
      JobInfo.MaxGlobalProgress = 3;

      string extractedZipPath;

      using (TempPathHelper.GetTempFolderForScope(out extractedZipPath))
      {
        ZipIOHelper.ExtractFile(filePathToImportFrom, extractedZipPath);

        var infoInZip = Muse.GetInfo(extractedZipPath);
        // A null info means the extracted folder holds no readable package, so nothing has been
        // created or moved yet.
        if (infoInZip == null)
          throw new MuseException(RentaZoResourceManager.Instance.GetString(meq_s.Muse_Import_InvalidPackage));

        JobInfo.CurrentGlobalProgress++;
        if (JobInfo.IsCancelled)
          return;

        var museToImportInto = createOrGetMuseToImportInto(infoInZip);

        JobInfo.CurrentGlobalProgress++;
        // Cancelling here returns after the target muse has been chosen or created but before its
        // data file is touched.
        if (JobInfo.IsCancelled)
          return;

        string museDirectory = museToImportInto.Directory;
        string wordStoreFilePath = Muse.GetMuseDataFilePath(museDirectory);
        // The backup is placed inside the extraction folder, next to the extracted files.
        string backupFile = Path.Combine(extractedZipPath, Muse.DataFileName + ".backup");
        // The source path is the same as wordStoreFilePath; after this move the target has no data
        // file until the import moves one in.
        IOHelper.MoveFileRetry(Muse.GetMuseDataFilePath(museToImportInto.Directory), backupFile);

        importWordStoreFile(museToImportInto, extractedZipPath, wordStoreFilePath, infoInZip, museDirectory, backupFile);

        // The info passed is the one obtained before UpdateProperties, carrying the target's name.
        var handler = createMuse ? MuseCreated : MuseImported;
        handler?.Invoke(this, museToImportInto);

        // Reached only on success; failures leave through the rethrow in importWordStoreFile.
        JobInfo.CurrentGlobalProgress++;
      }
    }


    /// <summary>
    /// For an existing muse this returns MuseManager's info for it; for a new one it picks a name
    /// no current muse uses, ignoring case, by appending 1, 2 and so on, e.g. "Base" and "base1"
    /// taken gives "Base2".
    /// </summary>
    private MuseInfo createOrGetMuseToImportInto(MuseInfo infoInZip)
    {
      if (!createMuse)
        return MuseManager.Instance.GetInfo(museGuid, true);

      int i = 1;
      var uniqueName = infoInZip.Name;
      var infoList = MuseManager.Instance.GetInfoList();
      while (infoList.Any(m => m.Name.Equals(uniqueName, StringComparison.OrdinalIgnoreCase)))
        uniqueName = string.Format("{0}{1}", infoInZip.Name, i++);

      var createInfo = new MuseCreateInfo(infoInZip) { Name = uniqueName };
      var newMuseInfo = MuseManager.Instance.Create(createInfo);

      museGuid = newMuseInfo.Guid;
      return newMuseInfo;
    }

    /// <summary>
    /// Runs the move and the property update as one unit so that any failure in either is undone
    /// before the exception goes on.
    /// </summary>
    private void importWordStoreFile(MuseInfo museToImportInto, string tempPath, string wordStoreFilePath, MuseInfo info, string museDirectory, string backupFile)
    {
      try
      {
        copyWordStoreFromExtractedZip(tempPath, wordStoreFilePath);

        // Takes the package's properties but keeps the target's own name, so the unique or
        // existing name is not overwritten.
        var update = new MuseUpdateInfo(info) { Name = museToImportInto.Name };
        MuseManager.Instance.UpdateProperties(museGuid, update);
      }
      catch
      {
        if (createMuse)
        {
          MuseManager.Instance.Delete(museGuid);
        }
        else
        {
          // Passes the data file as the path that restoreFromBackup deletes and moves into.
          restoreFromBackup(wordStoreFilePath, backupFile);
        }
        // A bare throw keeps the original stack trace.
        throw;
      }
      finally
      {
        // Runs whether or not the import succeeded, and only when the caller asked for the zip to
        // be removed.
        if (removeZipAfterFinish && File.Exists(filePathToImportFrom))
        {
          IOHelper.DeleteFileRetry(filePathToImportFrom);
        }
      }
    }

    /// <summary>
    /// Moves rather than copies, so the extracted data file is gone from the temporary folder
    /// afterwards.
    /// </summary>
    private void copyWordStoreFromExtractedZip(string extractedZipPath, string wordStoreFilePath)
    {
      var wstFileInTemp = Muse.GetMuseDataFilePath(extractedZipPath);
      IOHelper.MoveFileRetry(wstFileInTemp, wordStoreFilePath);
    }

    /// <summary>
    /// Deletes any partly moved data file first so the move back from the backup has a free target
    /// path; it does nothing for a new muse.
    /// </summary>
    private void restoreFromBackup(string wordStoreFilePath, string backupFile)
    {
      if (createMuse)
        return;

      if (File.Exists(wordStoreFilePath))
        IOHelper.DeleteFileRetry(wordStoreFilePath);
      IOHelper.MoveFileRetry(backupFile, wordStoreFilePath);
    }

    protected override void doDispose()
    {
      base.doDispose();
      ResourceReleased?.Invoke(this, EventArgs.Empty);
    }

    #endregion

    #region IResourceExclusivelyLockedHandler interface

    public Guid ResourceGuid
    {
      get { return museGuid; }
    }

    public event EventHandler ResourceReleased;

    public event EventHandler<MuseInfo> MuseCreated;
    public event EventHandler<MuseInfo> MuseImported;

    /// <summary>
    /// Explicit interface property that reads and writes the base job's LogExceptionToJobInfo.
    /// </summary>
    bool IWorkUnitJob.LogExceptionToJobInfo
    {
      get { return base.LogExceptionToJobInfo; }
      set { base.LogExceptionToJobInfo = value; }
    }

    #endregion
  }
}
