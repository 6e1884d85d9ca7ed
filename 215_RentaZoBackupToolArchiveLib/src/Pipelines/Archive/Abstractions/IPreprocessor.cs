using ZipLib = ICSharpCode.SharpZipLib.Zip;

namespace RentaZo.Backup.Tool.ArchiveLib.Pipelines.Archive.Abstractions
{
    /// <summary>
    /// Defines a preprocessing step invoked during the archival pipeline methods.
    /// </summary>
    internal interface IPreprocessor
    {

        /// <summary>
        /// Performs a final preprocessing step for a source path prior to creating archive entries.
        /// </summary>
        /// <param name="path">The source path to preprocess.</param>
        /// <returns>The preprocessed source path.</returns>
        string PreprocessSourcePathsFinally(string path);
    }
}
