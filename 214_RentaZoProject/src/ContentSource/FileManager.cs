/*
 * Moves files between local disk and a remote file service in 512000-byte chunks, reporting
 * progress and honouring cancellation through an IProgressContext. Each transfer opens a chunked
 * session on the service and loops chunk by chunk. It then closes the session in a finally block,
 * whether the transfer finished, was cancelled or threw. Downloads also delete the service-side
 * file afterwards and remove the partial local file on cancel.
 */
namespace RentaZo.Project.ContentSource
{
  using RentaZo.Common;
  using RentaZo.Common.Job;
  using Bridarix.Utils;
  using System;
  using System.Text;
  using System.IO;

  public static class FileManager
  {
    /// <summary>
    /// Length of a Guid in its default string form, 36 characters, used to strip a trailing Guid
    /// from file names.
    /// </summary>
    private static readonly int guidLen;

    static FileManager()
    {
      // Every Guid has the same default string length, so measuring Guid.Empty gives the length
      // for all of them.
      Guid emptyGuid = Guid.Empty;
      guidLen = emptyGuid.ToString().Length;
    }

    // returns true if the file was succesfully downloaded, returns false on cancel
    public static bool DownloadFileToPath(IFileManagerService fileManager, IProgressContext progressContext, Guid fileGuid, string targetPath)
    {
      FileStream stream = null;
      Guid fileGuid2 = Guid.Empty;
      // Same 512000-byte chunk as uploads; it is the most bytes requested from the service per
      // call.
      int chunkSize = 100 * 1024 * 5;
      byte[] bytes = new byte[chunkSize];
      try
      { // prepare file on service
        string fileNameWithGuid;
        int fileSize;
        fileGuid2 = fileManager.BeginChunkedFileDownload(fileGuid, false, out fileNameWithGuid, out fileSize);
        stream = new FileStream(targetPath, FileMode.Create);
        int remainingLength = fileSize;
        // The display name comes from the target path with its trailing Guid stripped, so the name
        // returned by the service is not used.
        fileNameWithGuid = FileManager.getFileNameWithoutGuid(Path.GetFileName(targetPath));
        progressContext.StatusNewPhase(String.Format(RentaZoResourceManager.Instance.GetString("FileManager.DownloadingFile"),
          fileNameWithGuid));
        progressContext.StatusNewPhase(CommonProgressTexts.UploadFile);
        progressContext.MaxProgress = fileSize;
        progressContext.CurrentProgress = 0;
        // Counts down by the real chunk lengths: a 1,100,000-byte file takes three calls returning
        // 512000, 512000 and 76000 bytes.
        while (remainingLength > 0)
        {
          bytes = fileManager.GetNextFileChunk(fileGuid2, chunkSize);
          stream.Write(bytes, 0, bytes.Length);
          remainingLength -= bytes.Length;

          progressContext.CurrentProgress += chunkSize;
          if (progressContext.IsCancelled)
          {
            return false;
          }
        }
        progressContext.StatusNewPhase(CommonProgressTexts.FileTransferComplete);
        return true;
      }
      finally
      {
        if (stream != null)
        {
          stream.Close();
        } // else we cannot help it...
        // On cancel the partial local file is removed so no truncated copy is left at targetPath.
        if (progressContext.IsCancelled && targetPath != null)
        {
          File.Delete(targetPath);
        }
        // Service cleanup errors are only logged, so they neither hide an exception from the try
        // block nor change the returned value.
        try
        {
          if (fileGuid2 != Guid.Empty)
          {
            fileManager.EndChunkedFileDownload(fileGuid2);
          }
          // The service-side file is deleted after success, cancel or failure alike.
          fileManager.DeleteFile(fileGuid);
        }
        catch (Exception wex)
        {
          Log.WriteVerbose(wex.ToString());
        }
      }
    }

    // returns true if the file was succesfully uploaded, returns false on cancel
    public static bool UploadFile(IFileManagerService fileManager, IProgressContext progressContext, string filePath, out Guid fileGuid)
    {
      FileStream fileStream = null;
      // Set before anything can throw, so callers see Guid.Empty when no upload session was begun.
      fileGuid = Guid.Empty;
      int chunkSize = 100 * 1024 * 5; //512000 bytes, around 500 kilobytes.
      byte[] fileData = new byte[chunkSize]; 
      try
      {
        fileStream = File.OpenRead(filePath);
        progressContext.StatusNewPhase(String.Format(RentaZoResourceManager.Instance.GetString("ExportToContentSource.UploadingDocument"),
          Path.GetFileName(filePath)));
        progressContext.StatusNewPhase(CommonProgressTexts.UploadFile);
        progressContext.MaxProgress = (int)(fileStream.Length);
        progressContext.CurrentProgress = 0;
        fileGuid = fileManager.BeginChunkedFileUpload(Path.GetFileName(filePath), false);
        int readLen;
        byte[] data;
        while ((readLen = fileStream.Read(fileData, 0, chunkSize))!= 0)
        {
          // A full chunk sends the shared buffer as is; a short final read is copied into an
          // exact-size array so no leftover bytes from the previous chunk are sent.
          if (readLen == chunkSize)
          {//complete chunk
            data = fileData;
          }
          else
          { //last chunk
            data = new byte[readLen];
            Array.Copy(fileData, data, readLen);
          }
          fileManager.AddNextFileChunk(fileGuid, data);
          progressContext.CurrentProgress += chunkSize;
          if (progressContext.IsCancelled)
          {
            return false;
          }
        }
        progressContext.StatusNewPhase(CommonProgressTexts.FileTransferComplete);
        return true;
      }
      finally
      {
        if (fileStream != null)
        {
          fileStream.Close();
        } // else we cannot help it...
        // The session is ended on success and on cancel alike, and fileGuid is still returned to
        // the caller either way.
        if (fileGuid != Guid.Empty)
        {
          fileManager.EndChunkedFileUpload(fileGuid);
        }
      }
    }

    private static string getFileNameWithoutGuid(string fileNameWithGuid)
    {
      // Drops the Guid and one separator character: "notes.txt" plus separator plus Guid is 46
      // characters, and Substring(0, 46 - 37) leaves "notes.txt"; names shorter than 37 characters
      // make Substring throw.
      int idlen = FileManager.guidLen + 1;
      return fileNameWithGuid.Substring(0, fileNameWithGuid.Length - idlen);
    }


  }
}
