using ICSharpCode.SharpZipLib.Zip;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Translation
{

    /// <summary>
    /// Entry access methods that can be used to iterate over documents
    /// and query ZipEntry objects by name.
    /// </summary>
    internal class ZipEntryAccessor
    {
        /// <summary>
        /// Entry names are matched with a plain ordinal-or-culture StartsWith, so the prefix check
        /// is case sensitive and relies on the trailing slash.
        /// </summary>
        private static readonly string DocumentEntryPrefix = "doc/";
        /// <summary>
        /// Only these prefixes are grouped per document; any other entry outside "doc/" is
        /// reachable only through TryGetEntry.
        /// </summary>
        private static readonly string[] DocumentRelatedEntryPrefixes = new string[] { "skl/", "prv/", "ver/" };

        private readonly List<ZipEntry> documents = new List<ZipEntry>();
        private readonly Dictionary<string, ZipEntry> entries = new Dictionary<string, ZipEntry>();
        private readonly Dictionary<string, List<ZipEntry>> documentRelatedEntries = new Dictionary<string, List<ZipEntry>>();

        public ZipEntryAccessor(IEnumerable<ZipEntry> zipEntries)
        {
            foreach (var zipEntry in zipEntries)
            {
                // Dictionary.Add throws on a second entry with the same name, so duplicate names
                // in the archive fail construction.
                entries.Add(zipEntry.Name, zipEntry);

                if (zipEntry.Name.StartsWith(DocumentEntryPrefix))
                {
                    documents.Add(zipEntry);
                }
                else
                {
                    // The first matching prefix wins; the three prefixes cannot overlap, so at
                    // most one matches.
                    string matchingPrefix = DocumentRelatedEntryPrefixes.FirstOrDefault(zipEntry.Name.StartsWith);
                    if (matchingPrefix != null)
                    {
                        // Entries of one document under one prefix share a key, e.g.
                        // "skl/abc/x.bin" and "skl/abc/y.bin" both map to "skl/abc".
                        string key = GetKeyForDocumentRelatedEntry(zipEntry.Name, matchingPrefix);
                        if (!documentRelatedEntries.ContainsKey(key))
                        {
                            documentRelatedEntries.Add(key, new List<ZipEntry> { zipEntry });
                        }
                        else
                        {
                            documentRelatedEntries[key].Add(zipEntry);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Number of documents in the ZIP file.
        /// </summary>
        public int NumberOfDocuments => documents.Count;

        /// <summary>
        /// List of zip entries containing documents ("doc/<guid>") in the ZIP file.
        /// </summary>
        public IEnumerable<ZipEntry> Documents => documents;

        /// <summary>
        /// Tries to get an entry. Returns false if there was no entry of that name.
        /// </summary>
        public bool TryGetEntry(string entryName, out ZipEntry entry) => entries.TryGetValue(entryName, out entry);

        /// <summary>
        /// Tries to get document-related entries that have the specified prefix (snapshot, preview, etc).
        /// Returns false if there was no document entry of that prefix.
        /// </summary>
        public bool TryGetDocumentRelatedEntries(string entryNamePrefix, out IEnumerable<ZipEntry> docEntries)
        {
            // The argument must be a full key such as "prv/<guid>", not just the bare prefix.
            if (documentRelatedEntries.TryGetValue(entryNamePrefix, out var possibleDocEntries))
            {
                docEntries = possibleDocEntries;
                return true;
            }

            docEntries = null;
            return false;
        }

        /// <summary>
        /// Keeps the prefix plus the first path segment after it, e.g. "ver/abc/1.xml" gives
        /// "ver/abc". With no further slash the whole entry name is the key, so "ver/abc" yields
        /// "ver/abc".
        /// </summary>
        private static string GetKeyForDocumentRelatedEntry(string entryName, string prefix)
        {
            int slashIndex = entryName.IndexOf('/', prefix.Length);
            return slashIndex < 0 ? entryName : entryName.Substring(0, slashIndex);
        }
    }

    /// <summary>
    /// Adapter class for ZipFile to allow LINQ queries.
    /// </summary>
    internal class ZipEntryProvider : IEnumerable<ZipEntry>
    {
        private readonly ZipFile zipFile;

        public ZipEntryProvider(ZipFile zipFile) => this.zipFile = zipFile;

        /// <summary>
        /// ZipFile enumerates untyped, so Cast is needed to expose entries to LINQ.
        /// </summary>
        public IEnumerator<ZipEntry> GetEnumerator() => zipFile.Cast<ZipEntry>().GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
