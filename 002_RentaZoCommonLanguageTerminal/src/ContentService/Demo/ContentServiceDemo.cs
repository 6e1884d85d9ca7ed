using System;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common.LanguageTerminal.ContentService;

namespace RentaZo.Common.LanguageTerminal.ContentService.Demo
{
    /// <summary>
    /// A demo for the ContentService.
    /// You will need the LTContentServiceConfig xml file on the dir of the project where the DLL is located.
    /// If you use the filesystem ContentService, you will also need a txt file in the dir you set as the content server dir and 
    /// the output directory for the downloads.
    /// The samples download and upload files will be to/from the c:\_ContentServer_\Demo\Uploadable\ and c:\_ContentServer_\Demo\out dirs.
    /// </summary>
    public static class ContentServiceDemo
    {
        /// <summary>
        /// The root directory where the filesystem ContentService stores its content.
        /// The file we are about to download should be located at FileSystemCS_DownloadDemo here.
        /// </summary>
        private static string contentServerContentDir
        {
            // Both roots come from LTContentServiceConfig.xml, through the singleton instance.
            get { return LTContentServiceConfig.Instance.FileSystemContentServiceRoot; }
        }

        private static string sampleFilesDir
        {
            get { return LTContentServiceConfig.Instance.SampleDataRoot; }
        }

        public static void FileSystemCS_DownloadDemo()
        {
            // The file-system store uses a path relative to its root as the URI, so the input file
            // must already sit in the content root.
            if (!File.Exists(Path.Combine(contentServerContentDir, "filetodownload.txt")))
                throw new Exception("The following file is used as input, it must exist: filetodownload.txt");
            
            string outgoingFilesDir = Path.Combine(sampleFilesDir, "out\\Downloaded");
            string downloadedFilePath = Path.Combine(outgoingFilesDir, "downloadedfile.txt");
            // Removes earlier output so that each run produces a fresh file.
            if (File.Exists(downloadedFilePath))
                File.Delete(downloadedFilePath);

            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(outgoingFilesDir);

            // Forces the file-system implementation, whatever ContentServiceType the config holds.
            var cs_fs = LTContentServiceProvider.GetSpecificContentService(ContentServiceType.FileSystem /*Force FileSystem impl*/, 
                /*serviceAddress=*/null,
                /*authenticationNeeded=*/true);

            // The URI is the bare file name. The stored file's length sets the maximum for
            // progress.
            cs_fs.DownloadToFile("filetodownload.txt",
                    new FileInfo(Path.Combine(contentServerContentDir, "filetodownload.txt")).Length,
                    downloadedFilePath,
                    null /*simple progress context*/,
                    true /*Set the global ProgressContext's values too*/);
        }

        public static string FileSystemCS_UploadDemo()
        {
            IContentService cs_fs = LTContentServiceProvider.GetSpecificContentService(ContentServiceType.FileSystem /*Force FileSystem impl*/,
                /*serviceAddress=*/null,
                /*authenticationNeeded=*/true);

            string inputFile = Path.Combine(sampleFilesDir, "Uploadable\\filetoupload.txt");
            // The returned ID has the form "<guid> - filetoupload.txt", because renameLocalFile
            // appends the source file's name.
            var uploadedFileId = cs_fs.UploadFromFile(inputFile, null /*simple progress context*/, true /*Set the global ProgressContext's values too*/);

            return uploadedFileId;
        }

        // Works only if the LT Content Service Web Service is up and running.
        public static string OnlineCS_UploadDownloadDemo(bool deleteContent = true)
        {
            // Forces the web-service implementation. The service must be reachable.
            IContentService cs_online = LTContentServiceProvider.GetSpecificContentService(ContentServiceType.WebService /*Force Web Service impl*/,
                /*serviceAddress=*/null,
                /*authenticationNeeded=*/true);

            string inputFile = Path.Combine(sampleFilesDir, "Uploadable\\import.idml");
            var uploadedFileId = cs_online.UploadFromFile(inputFile, null /*simple progress context*/, true /*Set the global ProgressContext's values too*/);
            
            string outgoingFilesDir = Path.Combine(sampleFilesDir, "out\\Downloaded");
            string downloadedFilePath = Path.Combine(outgoingFilesDir, "downloadedfile.txt");
            // The uploaded file's length serves as the expected download size, since the same
            // bytes should come back.
            cs_online.DownloadToFile(uploadedFileId,
                            new FileInfo(inputFile).Length,
                            downloadedFilePath,
                            null /*simple progress context*/,
                            true /*Set the global ProgressContext's values too*/);

            // Pass false to keep the uploaded content on the server for inspection.
            if (deleteContent)
                cs_online.DeleteContent(uploadedFileId);

            return uploadedFileId;
        }
    }
}
