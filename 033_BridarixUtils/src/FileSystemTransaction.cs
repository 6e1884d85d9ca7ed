using System.Collections.Generic;

namespace Bridarix.Utils
{
    /// <summary>
    /// Notes the file-system changes made on this thread while a transaction is current (new folders and files,
    /// overwritten and deleted files), before they are made, so that they can be undone. Current is null when
    /// no transaction runs; callers then just make the change.
    /// </summary>
    public class FileSystemTransaction
    {
        [System.ThreadStatic]
        private static FileSystemTransaction current;

        public static FileSystemTransaction Current => current;

        private readonly List<KeyValuePair<string, string>> changes = new List<KeyValuePair<string, string>>();

        public void NewDirectory(string path) => changes.Add(new KeyValuePair<string, string>(nameof(NewDirectory), path));

        public void NewFile(string path) => changes.Add(new KeyValuePair<string, string>(nameof(NewFile), path));

        public void OverwriteFileMark(string path) => changes.Add(new KeyValuePair<string, string>(nameof(OverwriteFileMark), path));

        public void DeleteFile(string path) => changes.Add(new KeyValuePair<string, string>(nameof(DeleteFile), path));
    }
}
