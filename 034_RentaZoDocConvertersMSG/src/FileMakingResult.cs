using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// A helper class that stores the transunit mappings, the xliff file name and the folder it is in.
    /// </summary>
    internal class FileMakingResult
    {
        /// <summary>
        /// List of transunit mappings.
        /// </summary>
        public List<TransUnitMapping> EmailUnits { get; set; } = new List<TransUnitMapping>();
        /// <summary>
        /// Immutable path of folder that contains the subfolders of xliff and skl files.
        /// </summary>
        public readonly string BaseDirectory;
        /// <summary>
        /// File name of the xliff file.
        /// </summary>
        public readonly string FileName;

        /// <summary>
        /// Constructor of the class. It creates the directory at the baseDirectory.
        /// </summary>
        /// <param name="baseDirectory">Immutable path of folder that contains the subfolders of xliff and skl files.</param>
        /// <param name="fileName">File name of the xliff file.</param>
        public FileMakingResult(string baseDirectory, string fileName)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            BaseDirectory = baseDirectory;
            FileName = fileName;
            // Creating the directory does nothing if it already exists, so constructing the object
            // twice with the same path is harmless.
            fileSystem.Directory.CreateDirectory(BaseDirectory);
        }

        /// <summary>
        /// The path of the xliff file.
        /// </summary>
        public string FilePath
        {
            get
            {
                // The xliff file sits directly in the base directory, next to the skl and prv
                // subfolders.
                return Path.Combine(BaseDirectory, FileName);
            }
        }

        /// <summary>
        /// The path of the folder that contains the skl (skeleton) zip file.
        /// </summary>
        public string SkeletonPath
        {
            get
            {
                return Path.Combine(BaseDirectory, "skl");
            }
        }

        /// <summary>
        /// The path of the folder that contains the prv (preview) zip file.
        /// </summary>
        public string PreviewPath
        {
            get
            {
                return Path.Combine(BaseDirectory, "prv");
            }
        }
    }
}
