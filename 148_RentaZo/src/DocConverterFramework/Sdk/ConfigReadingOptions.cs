using System.IO;
using System.IO.Abstractions;
using RentaZo.Common;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// This class is to indicate where we read a config from and what's its name. Either the path
    /// or the filecontent have to be specified, as well as the filtername.
    /// </summary>
    public class ConfigReadingOptions
    {
        public string FilePath;
        public byte[] FileContent;
        public string FilterName;
        public IFileSystem FileSystem = DocConverterFileSystem.Default;

        /// <summary>
        /// Returns either a file stream to the file located at FilePath or a MemoryStream from FileContent.
        /// Check if ConfigReadingOptions contains either.
        /// </summary>
        /// <returns>A stream that contains the configuration (from either the FilePath or the FileContent)</returns>
        public Stream GetStreamToRead() // throws exception on invalid config data
        {
            if (!string.IsNullOrEmpty(FilePath))
            {
                return FileSystem.FileStream.New(FilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            else
            {
                MemoryStream ms = new MemoryStream();
                ms.Write(FileContent, 0, FileContent.Length);
                ms.Position = 0;
                return ms;
            }
        }
    }
}
