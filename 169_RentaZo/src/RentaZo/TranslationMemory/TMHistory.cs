// In no part of the first commit: written from its callers (OldTMEngine, LocalTM, 136's RemoteTMVersionExchanger). The
// changes made to an offline copy of a server memory, kept in the memory's folder until they are uploaded.
using System;
using System.Collections.Generic;
using System.IO;
using Bridarix.Utils.Serialization;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory
{
    public class TMHistory : IDisposable
    {
        private const string FileName = "offline.history";
        private readonly string path;
        private readonly List<TMEntry> added = new List<TMEntry>(), changed = new List<TMEntry>();
        private bool modified;

        private TMHistory(string path)
        {
            this.path = path;
            if (File.Exists(path))
            {
                var bytes = File.ReadAllBytes(path);
                var buf = new ByteBuffer(bytes, bytes.Length);
                added.AddRange(buf.CreateAndCompactLoadArray(false, b => new TMEntry(b)));
                changed.AddRange(buf.CreateAndCompactLoadArray(false, b => new TMEntry(b)));
            }
        }

        public static TMHistory Load(TMInfo tmInfo) => new TMHistory(Path.Combine(tmInfo.Directory, FileName));

        public static void DeleteHistory(TMInfo tmInfo) => File.Delete(Path.Combine(tmInfo.Directory, FileName));

        public bool HasChanges => added.Count + changed.Count > 0;

        public void AddEntry(TMEntry entry) { added.Add(entry); modified = true; }

        public void ChangeEntry(TMEntry entry) { changed.Add(entry); modified = true; }

        /// <summary>Writes the history back to the memory's folder when entries were added or changed.</summary>
        public void Dispose()
        {
            if (!modified)
                return;
            var buf = new ByteBuffer(256);
            buf.CompactSaveArray(added);
            buf.CompactSaveArray(changed);
            File.WriteAllBytes(path, buf.GetRawBufferCopy());
        }
    }
}
