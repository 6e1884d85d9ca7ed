/*
 * Declares one method that receives a path string and returns a string.
 */
namespace RentaZo.Backup.ArchiveLib.Pipelines.Archive.Abstractions
{
    public interface IPreprocessor
    {
        string PreprocessSourcePathsFinally(string path);
    }
}
