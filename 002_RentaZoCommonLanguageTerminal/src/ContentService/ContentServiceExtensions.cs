using System;
using System.IO;
using System.Security.Cryptography;
using Bridarix.Utils;
using RentaZo.Common.LanguageTerminal.ContentService;
using RentaZo.Common;

namespace RentaZo.Common.LanguageTerminal.ContentService
{
    /// <summary>
    /// Helpers that move a whole file between a local path and any IContentService, reporting byte
    /// counts to an optional IProgressContext.
    /// </summary>
    public static class ContentServiceExtensions
    {
        /// <summary>
        /// Simple download to file helper function. Use this to download the content of an object stored in the ContentService 
        /// to a file.
        /// </summary>
        /// <param name="contentService">The ContentService instance.</param>
        /// <param name="remoteFileUri">The URI of the object to download.</param>
        /// <param name="fileSize">The size of the entire object in the ContentService/</param>
        /// <param name="targetFilePath">The path of the local file to which the object should be downloaded.</param>
        /// <param name="progressContext">Interface for getting progress/set progress with callback.</param>
        /// <param name="setGlobalProgress">true, if global progress also should be set.</param>
        public static void DownloadToFile(this IContentService contentService, string remoteFileUri, long fileSize, string targetFilePath, IProgressContext progressContext, bool setGlobalProgress)
        {
            // FileMode.Create needs the parent folder to exist, and it truncates any file already
            // at the target path.
            IOHelper.EnsureDirExistsForFile(targetFilePath);
            using (FileStream fs = new FileStream(targetFilePath, FileMode.Create))
            {
                using (Stream content = contentService.RetrieveContent(remoteFileUri))
                {
                    int nContentLength = 0;
                    int nBytesRead = -1;
                    byte[] buffer = new byte[100000];

                    int nBytesReadSinceLastProgressUpdate = 0;
                    
                    // Progress units are bytes, and the progress properties are int, so the long
                    // size is cast.
                    if (progressContext != null)
                        progressContext.MaxProgress = (int)fileSize;

                    if (progressContext != null && setGlobalProgress)
                        progressContext.MaxGlobalProgress = (int)fileSize;

                    // nBytesRead starts at -1 so the first pass always runs. The loop ends only
                    // when Read returns 0, which marks the end of the stream.
                    while (nBytesRead != 0)
                    {
                        // Cancellation is polled once per buffer, so it takes effect within at
                        // most 100000 bytes. Returning here also skips the final progress update.
                        if (progressContext != null && progressContext.IsCancelled)
                            return;

                        nBytesRead = content.Read(buffer, 0, 100000);

                        if (nBytesRead > 0)
                        {
                            fs.Write(buffer, 0, nBytesRead);
                            nContentLength += nBytesRead;
                            nBytesReadSinceLastProgressUpdate += nBytesRead;
                        }
                        // Prevent progress increment for styles to be not so visible 
                        if (nBytesReadSinceLastProgressUpdate > 25000)
                        {
                            // Values are clamped to the maximum, so a stream longer than fileSize
                            // never pushes progress past 100%.
                            if (progressContext != null)
                                progressContext.CurrentProgress = nContentLength < progressContext.MaxProgress ? nContentLength : progressContext.MaxProgress;

                            if (progressContext != null && setGlobalProgress)
                                progressContext.CurrentGlobalProgress = nContentLength < progressContext.MaxGlobalProgress ? nContentLength : progressContext.MaxGlobalProgress;

                            nBytesReadSinceLastProgressUpdate = 0;
                        }
                    }

                    // After the loop, progress is forced to its maximum, because the last chunk
                    // may not have crossed the 25000-byte reporting threshold.
                    if (progressContext != null)
                        progressContext.CurrentProgress = progressContext.MaxProgress;

                    if (progressContext != null && setGlobalProgress)
                        progressContext.CurrentGlobalProgress = progressContext.MaxGlobalProgress;
                }
            }
        }

        /// <summary>
        /// Simple upload file to the ContentService helper function. Use this to upload the content of a local file to the ContentService.
        /// </summary>
        /// <param name="contentService">The ContentService instance.</param>
        /// <param name="sourceFilePath">The path of the local file to be uploaded.</param>
        /// <param name="progressContext">Interface for getting progress/set progress with callback.</param>
        /// <param name="setGlobalProgress">true, if global progress also should be set.</param>
        public static string UploadFromFile(this IContentService contentService, string sourceFilePath, IProgressContext progressContext, bool setGlobalProgress)
        {
            // Fails with a plain Exception before any progress value is touched.
            if (!File.Exists(sourceFilePath))
                throw new Exception("Source file does not exist.");

            long fileSize = new FileInfo(sourceFilePath).Length;
            if (progressContext != null)
                progressContext.MaxProgress = (int)fileSize;

            if (progressContext != null && setGlobalProgress)
                progressContext.MaxGlobalProgress = (int)fileSize;
            
            string uploadedContentUri;
            // Progress follows what the service pulls from the stream. The cancel callback makes
            // reads return 0, which ends the upload stream early.
            using (var sourceStream = new StreamWithProgress(
                new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read),
                (nAllBytesWritten) =>
                {
                    if (progressContext != null)
                        progressContext.CurrentProgress = nAllBytesWritten < progressContext.MaxProgress ? nAllBytesWritten : progressContext.MaxProgress;

                    if (progressContext != null && setGlobalProgress)
                        progressContext.CurrentGlobalProgress = nAllBytesWritten < progressContext.MaxGlobalProgress ? nAllBytesWritten : progressContext.MaxGlobalProgress;
                },
                () => progressContext != null && progressContext.IsCancelled))
            {
                // calculateChecksum runs before StoreContent and opens the file a second time to
                // hash it fully. FileShare.Read on the upload stream allows that concurrent
                // read-only open.
                uploadedContentUri = contentService.StoreContent(sourceStream, Path.GetFileName(sourceFilePath), calculateChecksum(sourceFilePath));
            }

            // Give the file its own name so it can be identified if errors occur.
            renameLocalFile(contentService, sourceFilePath, ref uploadedContentUri);

            // Progress is set to its maximum only after the store, and after any rename, has
            // completed.
            if (progressContext != null)
                progressContext.CurrentProgress = progressContext.MaxProgress;

            if (progressContext != null && setGlobalProgress)
                progressContext.CurrentGlobalProgress = progressContext.MaxGlobalProgress;
            
            return uploadedContentUri;
        }

        /// <summary>
        /// Helper function to calculate the checksum of a file at a given path.
        /// </summary>
        /// <param name="sourceFilePath">The path of the file for which to generate the checksum.</param>
        /// <returns>A <code>ChecksumWrapper</code> with the calculated checksum svalue. Uses SHA256.</returns>
        private static ChecksumWrapper calculateChecksum(string sourceFilePath)
        {
            byte[] hashValue = null;
            using (SHA256 mySHA256 = SHA256.Create())
            using (FileStream fs = File.OpenRead(sourceFilePath))
                hashValue = mySHA256.ComputeHash(fs);

            // The hash bytes become lowercase hex with no separators. 32 bytes give 64 characters,
            // e.g. bytes AB 01 become "ab01".
            var checksumString = BitConverter.ToString(hashValue).Replace("-", String.Empty).ToLower();
            return new ChecksumWrapper(ChecksumWrapper.Algorithms.Sha256, checksumString);
        }

        /// <summary>
        /// Helper function to add the original filename to the uploaded content's name when using uploading to the FileSystem ContentService.
        /// No-op if the ContentService instance is not a FileSystem ContentService.
        /// </summary>
        private static void renameLocalFile(IContentService contentService, string sourceFilePath, ref string uploadedContentUri)
        {
            // Only the file-system store names files on disk. Web-service URIs are returned
            // unchanged.
            if (!(contentService is FileSystemContentService))
                return;

            // The URI is a path relative to the configured root. For example, "<guid>" uploaded
            // from "a.txt" becomes "<guid> - a.txt", and the returned URI changes to match so
            // later retrieve and delete calls find the file.
            string uploadedFilepath = Path.Combine(LTContentServiceConfig.Instance.FileSystemContentServiceRoot, uploadedContentUri);
            string originalFileName = Path.GetFileName(sourceFilePath);
            string newFilepath = Path.Combine(Path.GetDirectoryName(uploadedFilepath), $"{uploadedContentUri} - {originalFileName}");
            // File.Move throws if a file with the new name already exists.
            File.Move(uploadedFilepath, newFilepath);
            uploadedContentUri = $"{uploadedContentUri} - {originalFileName}";
        }
    }
}
