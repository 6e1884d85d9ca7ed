using System.IO.Abstractions;

namespace Bridarix.Utils.Utils
{
    /// <summary>
    /// The file system that file access goes through; Default is the real disk.
    /// </summary>
    public static class BridarixUtilsFileSystem
    {
        public static IFileSystem Default { get; } = new FileSystem();
    }
}
