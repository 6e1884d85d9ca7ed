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

        /// <summary>Entries added to the offline copy since the last upload (136's TMSynchronizerJob uploads them).</summary>
        public IReadOnlyList<TMEntry> AddedEntries => added;

        /// <summary>Entries changed in the offline copy since the last upload.</summary>
        public IReadOnlyList<TMEntry> ChangedEntries => changed;

        private const string DownloadDateFileName = "offline.download";

        /// <summary>
        /// When the server's changes were last downloaded into the offline copy (UTC); DateTime.MinValue before the first
        /// synchronization, which makes the server send everything (BeginSynchronizeOfflineParams.LastDownloadDate).
        /// </summary>
        public static DateTime GetLastDownloadDate(TMInfo tmInfo)
        {
            string file = Path.Combine(tmInfo.Directory, DownloadDateFileName);
            if (!File.Exists(file) || !long.TryParse(File.ReadAllText(file).Trim(), out long ticks))
                return DateTime.MinValue;
            return new DateTime(ticks, DateTimeKind.Utc);
        }

        public static void SetLastDownloadDate(TMInfo tmInfo, DateTime downloadDateUtc)
        {
            File.WriteAllText(Path.Combine(tmInfo.Directory, DownloadDateFileName), downloadDateUtc.Ticks.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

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
