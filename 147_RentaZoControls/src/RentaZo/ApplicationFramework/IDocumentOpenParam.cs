/*
 * Declares what opening a document needs: its file path and its document environment.
 */
namespace RentaZo.ApplicationFramework
{
    public interface IDocumentOpenParam
    {
        string FilePath { get; }
        IDocumentEnvironment DocumentEnvironment { get; }
    }
}
