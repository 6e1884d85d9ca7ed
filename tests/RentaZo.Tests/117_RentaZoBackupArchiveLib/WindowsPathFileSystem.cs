using System;
using System.IO.Abstractions;

namespace RentaZo.Tests
{
    /// <summary>
    /// Test helper for the backup archive library (117), which checks paths the Windows way
    /// ("C:\..." is fully qualified). The real disk is used, but "C:/..." counts as rooted and full,
    /// so on a Unix runner such paths land below the current directory.
    /// </summary>
    internal class WindowsPathFileSystem : FileSystem
    {
        public WindowsPathFileSystem() { Path = new WindowsPath(this); }

        public override IPath Path { get; }

        public static string NewRoot() => "C:/rz" + Guid.NewGuid().ToString("N");

        private class WindowsPath : PathWrapper
        {
            public WindowsPath(IFileSystem fileSystem) : base(fileSystem) { }

            private static bool HasDrive(string path) => path.Length > 2 && path[1] == ':';

            public override bool IsPathRooted(string path) => HasDrive(path) || base.IsPathRooted(path);

            public override string GetFullPath(string path) => HasDrive(path) ? path : base.GetFullPath(path);
        }
    }
}
