// The reference-document indexing engine that the wrapper (RentaZo.Indexing.Indexer) calls; its native code is in
// no part, so it is written here in C#: each engine object is a handle to a managed index (a word index over the
// indexed segments, kept in the index folder) or to a session on it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using RentaZo.CoreStructures;

namespace TMEngine
{
    public struct cIndexer { private IntPtr m_Handle; }

    public struct cIndexingSession { private IntPtr m_Handle; }

    public struct cLookupSession { private IntPtr m_Handle; }

    public struct sQuerySettingsBase
    {
        public int MatchThreshold;
        public int MaxHitCount;
    }

    /// <summary>One index: the words of each indexed segment, with its context, saved in the index folder.</summary>
    internal sealed class IndexStore
    {
        internal sealed class Entry
        {
            public string ContextID;
            public DateTime LastModified;
            public uint PreHash, PostHash;
            public string[] Words;
        }

        private const string FileName = "index.dat";
        private readonly string m_Dir;
        public readonly Dictionary<uint, Entry> Entries = new Dictionary<uint, Entry>();
        public readonly Dictionary<string, HashSet<uint>> Postings = new Dictionary<string, HashSet<uint>>();
        public DateTime LastUsed, LastModified;

        private IndexStore(string dir) { m_Dir = dir; }

        public static IndexStore Create(string dir)
        {
            Directory.CreateDirectory(dir);
            var s = new IndexStore(dir) { LastUsed = DateTime.UtcNow, LastModified = DateTime.UtcNow };
            s.Save();
            return s;
        }

        /// <summary>Reads the index; a missing or unreadable file is reported as a critical engine error.</summary>
        public static IndexStore Open(string dir, bool headerOnly = false)
        {
            string file = Path.Combine(dir, FileName);
            if (!File.Exists(file))
                throw new RentaZo.ReferenceDocuments.Common.IndexerException("Index does not exist: " + dir, NativeModule.ErrNoIndex);
            var s = new IndexStore(dir);
            try
            {
                using (var r = new BinaryReader(File.OpenRead(file)))
                {
                    s.LastUsed = DateTime.FromBinary(r.ReadInt64());
                    s.LastModified = DateTime.FromBinary(r.ReadInt64());
                    int n = r.ReadInt32();
                    if (headerOnly) { s.Count = n; return s; }
                    for (int i = 0; i < n; i++)
                    {
                        uint id = r.ReadUInt32();
                        var e = new Entry { ContextID = r.ReadBoolean() ? r.ReadString() : null, LastModified = DateTime.FromBinary(r.ReadInt64()), PreHash = r.ReadUInt32(), PostHash = r.ReadUInt32() };
                        e.Words = new string[r.ReadInt32()];
                        for (int j = 0; j < e.Words.Length; j++) e.Words[j] = r.ReadString();
                        s.Put(id, e);
                    }
                }
            }
            catch (Exception ex) when (ex is EndOfStreamException || ex is IOException || ex is ArgumentException)
            {
                throw new RentaZo.ReferenceDocuments.Common.IndexerException("Index is corrupt: " + dir, NativeModule.ErrCorrupt);
            }
            return s;
        }

        private int? Count;

        public int EntryCount => Count ?? Entries.Count;

        public void Put(uint id, Entry e)
        {
            Remove(id);
            Entries[id] = e;
            foreach (string w in e.Words)
            {
                if (!Postings.TryGetValue(w, out var set)) Postings[w] = set = new HashSet<uint>();
                set.Add(id);
            }
        }

        public void Remove(uint id)
        {
            if (!Entries.TryGetValue(id, out var old)) return;
            Entries.Remove(id);
            foreach (string w in old.Words)
                if (Postings.TryGetValue(w, out var set)) set.Remove(id);
        }

        public void Save()
        {
            string file = Path.Combine(m_Dir, FileName);
            using (var w = new BinaryWriter(File.Create(file + ".tmp")))
            {
                w.Write(LastUsed.ToBinary());
                w.Write(LastModified.ToBinary());
                w.Write(Entries.Count);
                foreach (var kv in Entries)
                {
                    w.Write(kv.Key);
                    w.Write(kv.Value.ContextID != null);
                    if (kv.Value.ContextID != null) w.Write(kv.Value.ContextID);
                    w.Write(kv.Value.LastModified.ToBinary());
                    w.Write(kv.Value.PreHash);
                    w.Write(kv.Value.PostHash);
                    w.Write(kv.Value.Words.Length);
                    foreach (string word in kv.Value.Words) w.Write(word);
                }
            }
            if (File.Exists(file)) File.Delete(file);
            File.Move(file + ".tmp", file);
        }

        /// <summary>The words of a text, lower-cased in the text's culture (as written where none is given); with wildcards, a word keeps a * after it.</summary>
        public static string[] Words(string text, CultureInfo culture, bool wildcards = false)
        {
            var words = new List<string>();
            int start = -1;
            for (int i = 0; i <= text.Length; i++)
            {
                bool inWord = i < text.Length && char.IsLetterOrDigit(text[i]);
                if (inWord && start < 0) start = i;
                else if (!inWord && start >= 0)
                {
                    string word = text.Substring(start, i - start) + (wildcards && i < text.Length && text[i] == '*' ? "*" : "");
                    words.Add(culture == null ? word : word.ToLower(culture));
                    start = -1;
                }
            }
            return words.ToArray();
        }

        /// <summary>Word-level similarity of two word lists (0..100), from their word edit distance.</summary>
        public static int Similarity(string[] a, string[] b)
        {
            if (a.Length == 0 || b.Length == 0) return 0;
            int distance = Engine.WordEditDistance(a, b, StringComparer.Ordinal);
            return 100 * (Math.Max(a.Length, b.Length) - distance) / Math.Max(a.Length, b.Length);
        }
    }
}

/// <summary>The engine's module functions the wrapper calls.</summary>
internal static unsafe class NativeModule
{
    public const int ErrNoIndex = 1, ErrCorrupt = 2, ErrIO = 3;

    /// <summary>A missing or corrupt index, or a failed write, stops the indexing.</summary>
    public static bool IsCriticalError(int code) => code == ErrNoIndex || code == ErrCorrupt || code == ErrIO;

    public static void AssignString(string s, NativeStringBuffer* buffer) { buffer->Set(s); }
}

/// <summary>A string held for the engine.</summary>
internal unsafe struct NativeStringBuffer
{
    private IntPtr m_Handle;

    public void Set(string s)
    {
        if (m_Handle != IntPtr.Zero) GCHandle.FromIntPtr(m_Handle).Free();
        m_Handle = GCHandle.ToIntPtr(GCHandle.Alloc(s));
    }

    /// <summary>Returns the string and frees the buffer.</summary>
    public string Take()
    {
        var h = GCHandle.FromIntPtr(m_Handle);
        string s = (string)h.Target;
        h.Free();
        m_Handle = IntPtr.Zero;
        return s;
    }
}
