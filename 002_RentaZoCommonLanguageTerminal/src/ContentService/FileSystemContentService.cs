/*
 * Stores content as plain files in one root directory, read from LTContentServiceConfig when the
 * service is constructed. StoreContent names each new file with a fresh GUID and returns that
 * name. RetrieveContent and DeleteContent later combine the name with the root to find the file.
 */
using System;
using System.IO;
using RentaZo.Common.LanguageTerminal.ContentService;

namespace RentaZo.Common.LanguageTerminal.ContentService
{
    /// <summary>
    /// An implementation of the <code>IContentService</code> interface that rners use a locall filesystem for file storage. 
    /// </summary>
    public class FileSystemContentService : IContentService
    {
        private readonly string contentServerDir;

        public FileSystemContentService()
        {
            contentServerDir = LTContentServiceConfig.Instance.FileSystemContentServiceRoot;
        }
        public void DeleteContent(String contentUri)
        {
            string filePath = Path.Combine(contentServerDir, contentUri);
            // Deleting a file that does not exist is a no-op, not an error.
            if (!File.Exists(filePath))
                return;
            File.Delete(filePath);
        }

        public Stream RetrieveContent(String contentUri)
        {
            string filePath = Path.Combine(contentServerDir, contentUri);
            // The caller owns the returned stream and must dispose it.
            return new FileStream(filePath, FileMode.Open, FileAccess.Read);
        }

        public String StoreContent(Stream stream)
        {
            var generatedGuid = Guid.NewGuid().ToString();
                
            using (FileStream fs = new FileStream(Path.Combine(contentServerDir, generatedGuid), FileMode.Create))
            {
                int nContentLength = 0;
                int nBytesRead = -1;
                byte[] buffer = new byte[100000];

                // Copies in 100000-byte chunks until Read returns 0. A wrapped stream that reports
                // cancellation by returning 0 therefore ends the copy and leaves a partial file.
                while (nBytesRead != 0)
                {
                    nBytesRead = stream.Read(buffer, 0, 100000);

                    if (nBytesRead > 0)
                    {
                        fs.Write(buffer, 0, nBytesRead);
                        nContentLength += nBytesRead;
                    }
                }
            }
            return generatedGuid;
        }

        public String StoreContent(Stream stream, string filename, ChecksumWrapper checksum)
        {
            // The file name and checksum are ignored; the content is stored under a GUID name
            // either way.
            return StoreContent(stream);
        }
    }
}
