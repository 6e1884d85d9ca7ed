namespace RentaZo.CP.Connectors.Interfaces
{
    /// <summary>
    /// Path handling in the connector's own path syntax (for example URLs joined with '/').
    /// </summary>
    public interface IPathOperations
    {
        char SeparatorChar { get; }
        string Combine(string path1, string path2);
        string Combine(params string[] paths);
        string[] GetSegments(string path);
        string GetPathRoot(string path);
        string GetDirectoryName(string path);
        string GetFileName(string path);
        string GetFileNameWithoutExtension(string path);
        string GetFileExtension(string path);
        string Trim(string path);
        bool ValidatePath(string path);
    }
}
