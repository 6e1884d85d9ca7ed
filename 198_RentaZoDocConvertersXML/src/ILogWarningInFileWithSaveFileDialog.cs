/*
 * Declares a single method that takes a warning message string to log.
 */
namespace RentaZo.DocConverters.XML
{
    public interface ILogWarningInFileWithSaveFileDialog
    {
         void LogWarning(string message);
    }
}
