// The memory of the old TM engine (was native): written in C# from its callers (169's OldTMEngine and LocalTM, the sessions
// of this part). A memory is a folder holding its info, its meta scheme and its entries (compact-serialized); the entries are
// kept in memory while the memory is open and written back on commit. The info file is the one 169's TMOperationsHelper
// identifies a folder of this engine by, and the entries file is the one the NGTM conversion (136) imports from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using Bridarix.Utils.Serialization;
using Bridarix.Utils.Threading;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.TranslationMemory.Common;
using TMEngine;

namespace RentaZo.TMEngineWrapper
{
    public class TranslationMemory : ITryDisposable, ILifecycleManaged
    {
        private const string InfoFile = "MemoQTM.mtm", SchemeFile = "tm.scheme", EntriesFile = "Entries.mtx";
        private const ulong DefaultRoleMask = 0x7F00000000000000UL;

        private readonly ThreadGuard m_ThreadGuard = new ThreadGuard();
        private readonly object m_Lock = new object();
        private string m_BasePathAsKnownByCaller;
        private TMInfo m_Info;
        private readonly SortedDictionary<int, TMEntry> m_Entries = new SortedDictionary<int, TMEntry>();
        private int m_NextKey;
        private BuildSession m_SingleBuildSession;
        internal readonly List<TMOperation> m_PendingOperations = new List<TMOperation>();
        internal bool m_ReverseIndex, m_UseContext, m_IceSpice, m_RtlSource, m_RtlTarget;
        internal CultureInfo m_SrcCulture, m_TrgCulture;
        // Registered wire members (167 RegisterTranslationMemory); this engine keeps them in m_Info and the sessions.
        private bool m_Constructed, m_MaintenanceSessionRunning; private string m_Name; private Guid m_Guid;
        private short m_SimWordThreshold, m_SimWordThresholdR; private ModifSession m_SingleModifSession; private int m_nBuildSessionsRunning, m_nModifSessionsRunning, m_nQuerySessionsRunning;
        private bool m_OpenedForRepair;

        /// <summary>
        /// The native engine that told critical from recoverable error codes is not part of this
        /// build, so every engine error code counts as critical: nothing goes on after it.
        /// </summary>
        public static bool IsCriticalError(int code)
        {
            return true;
        }

        /// <summary>The native module needed loading; the C# engine has nothing to load.</summary>
        public static void InitModule()
        {
        }

        /// <summary>
        /// RentaZoApp's start-up hands the module the custom configuration, whose engine switches (UseTMEngineCache,
        /// NativelogForAllTMs) were the native engine's: the C# engine has no cache or native log to set.
        /// </summary>
        public static void InitModule(RentaZo.Common.CustomConfig options)
        {
        }

        /// <summary>
        /// The developer button's profile viewer (120's command handler) asks for the native engine's profile (105's
        /// NativeProfileInfo, which only that engine filled); the C# engine has no profiler, so there is no profile:
        /// null, and the viewer says that profiling is not available.
        /// </summary>
        public static object GetNativeProfileInfo()
        {
            return null;
        }

        private TranslationMemory(string directory)
        {
            m_BasePathAsKnownByCaller = directory;
            m_Info = readInfo(directory);
            foreach (var e in readEntries(directory))
            {
                m_Entries[e.Key] = e;
            }
            m_NextKey = m_Entries.Count == 0 ? 1 : m_Entries.Keys.Max() + 1;
            m_ReverseIndex = m_Info.AllowReverseLookup;
            m_UseContext = m_Info.UseContext;
            m_IceSpice = m_Info.IceSpice;
            m_SrcCulture = culture(m_Info.LangCodePair.SourceLangCode, out m_RtlSource);
            m_TrgCulture = culture(m_Info.LangCodePair.TargetLangCode, out m_RtlTarget);
        }

        private static CultureInfo culture(string langCode, out bool rtl)
        {
            var culture = CultureInfo.GetCultureInfo(LanguageData.GetIsoCode2LetterFromIsoCode3Letter(langCode));
            rtl = culture.TextInfo.IsRightToLeft;
            return culture;
        }

        public static TranslationMemory Create(TMCreateInfo createInfo)
        {
            if (File.Exists(Path.Combine(createInfo.Directory, InfoFile)))
            {
                throw new TMException("A translation memory already exists in the folder '" + createInfo.Directory + "'.");
            }
            Directory.CreateDirectory(createInfo.Directory);
            var now = DateTime.UtcNow;
            writeInfo(createInfo.Directory, new TMInfo(Guid.NewGuid(), TMVersions.CurrentVersion, createInfo.Directory, createInfo.Name, createInfo.Description, createInfo.AuthorInfo,
                createInfo.ClientID, createInfo.ProjectID, createInfo.DefaultDomain, createInfo.DefaultSubject, createInfo.IsReadOnly, true,
                createInfo.LangCodePair, 0, createInfo.UseContext, createInfo.IceSpice, createInfo.AllowReverseLookup, createInfo.AllowMultipleTranslations,
                createInfo.StoreDocumentName, createInfo.StoreFullPath, now, now, TMEngineType.OldTMEngine, default));
            File.WriteAllBytes(Path.Combine(createInfo.Directory, EntriesFile), ByteBuffer.CompactSaveArrayAndGetBytes(new TMEntry[0]));
            return Open(createInfo.Directory);
        }

        public static TranslationMemory Open(string directory)
        {
            return new TranslationMemory(directory);
        }

        /// <summary>The entries are kept whole (there is no index to rebuild), so a repair opens the memory as it is.</summary>
        public static TranslationMemory OpenForRepair(string directory)
        {
            return Open(directory);
        }

        public static void Delete(string directory)
        {
            Directory.Delete(directory, true);
        }

        /// <summary>Renames the memory and its folder, which becomes a sibling of the old one named after the memory.</summary>
        public static void Rename(string directory, string newName)
        {
            string newDirectory = Path.Combine(Path.GetDirectoryName(directory), newName);
            Directory.Move(directory, newDirectory);
            var i = readInfo(newDirectory);
            writeInfo(newDirectory, with(i, newName, i.Description, i.ClientID, i.ProjectID, i.DefaultDomain, i.DefaultSubject, i.IsReadOnly, i.StoreDocumentName, i.StoreFullPath, i.EntryNumber, i.LastModified));
        }

        public static TMInfo GetInfo(string directory)
        {
            return readInfo(directory);
        }

        /// <summary>Writes the memory's info again under another format version (Migrater's last step).</summary>
        internal static void SetVersion(string directory, int version)
        {
            var i = readInfo(directory);
            writeInfo(directory, new TMInfo(i.Guid, version, i.Directory, i.Name, i.Description, i.AuthorInfo, i.ClientID, i.ProjectID, i.DefaultDomain,
                i.DefaultSubject, i.IsReadOnly, i.IsIntact, i.LangCodePair, i.EntryNumber, i.UseContext, i.IceSpice, i.AllowReverseLookup,
                i.AllowMultipleTranslations, i.StoreDocumentName, i.StoreFullPath, i.LastModified, i.LastUsed, i.TMEngineType, i.DBSchemaState));
        }

        public static void SetInfo(string directory, TMUpdateInfo u)
        {
            var i = readInfo(directory);
            writeInfo(directory, with(i, u.Name ?? i.Name, u.Description, u.ClientID, u.ProjectID, u.DefaultDomain, u.DefaultSubject, u.IsReadOnly, u.StoreDocumentName, u.StoreFullPath, i.EntryNumber, i.LastModified));
        }

        public static TMMetaScheme GetMetaScheme(string directory)
        {
            string path = Path.Combine(directory, SchemeFile);
            return File.Exists(path) ? ByteBuffer.CreateAndCompactLoad(File.ReadAllBytes(path), b => new TMMetaScheme(b)) : new TMMetaScheme();
        }

        public static void SetMetaScheme(string directory, TMMetaScheme scheme)
        {
            File.WriteAllBytes(Path.Combine(directory, SchemeFile), ByteBuffer.CompactSaveAndGetBytes(scheme));
        }

        /// <summary>A filter applies when every property it names is a built-in field or one of the memory's custom fields.</summary>
        public static bool AreFiltersApplicable(string directory, List<TMFilter> filters)
        {
            var scheme = GetMetaScheme(directory);
            return filters.SelectMany(f => f.Conditions).All(c => TMMetaScheme.IsFieldNameReserved(c.PropertyName) || scheme.IsDefined(c.PropertyName));
        }

        public static bool ArePropertiesApplicable(string directory, TMEntryMetadata metadata)
        {
            var scheme = GetMetaScheme(directory);
            return metadata.DefinedProperties.All(scheme.IsDefined);
        }

        /// <summary>
        /// Word-based similarity (0-100) of two segments' plain texts: 100 for the same words, less by the share of words
        /// inserted, deleted or replaced (case differences cost nothing).
        /// </summary>
        public static double CalculateFuzzyScore(SegmentFinalView segment1, SegmentFinalView segment2, string langCode)
        {
            string[] a = words(segment1.PlainText), b = words(segment2.PlainText);
            if (a.Length == 0 || b.Length == 0)
            {
                return 0;
            }
            int distance = TMEngine.Engine.WordEditDistance(a, b, StringComparer.OrdinalIgnoreCase);
            double score = 100.0 * (1 - (double)distance / Math.Max(a.Length, b.Length));
            // Same words but different text (punctuation, spacing) is not an exact match.
            return score == 100 && segment1.PlainText != segment2.PlainText ? 99 : score;
        }

        private static string[] words(string text) =>
            System.Text.RegularExpressions.Regex.Matches(text ?? "", @"\w+|[^\w\s]").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value).ToArray();

        private static TMInfo with(TMInfo i, string name, string description, string clientId, string projectId, string domain, string subject,
            bool readOnly, bool storeDocumentName, bool storeFullPath, int entryNumber, DateTime lastModified) =>
            new TMInfo(i.Guid, i.Version, i.Directory, name, description, i.AuthorInfo, clientId, projectId, domain, subject, readOnly, i.IsIntact,
                i.LangCodePair, entryNumber, i.UseContext, i.IceSpice, i.AllowReverseLookup, i.AllowMultipleTranslations, storeDocumentName, storeFullPath,
                lastModified, i.LastUsed, i.TMEngineType, i.DBSchemaState);

        private static TMInfo readInfo(string directory)
        {
            string path = Path.Combine(directory, InfoFile);
            if (!File.Exists(path))
            {
                throw new TMException("No translation memory in the folder '" + directory + "'.");
            }
            var i = ByteBuffer.CreateAndCompactLoad(File.ReadAllBytes(path), b => new TMInfo(b));
            // The folder may have been moved or renamed since: the info names where it is now.
            return new TMInfo(i.Guid, i.Version, directory, i.Name, i.Description, i.AuthorInfo, i.ClientID, i.ProjectID, i.DefaultDomain, i.DefaultSubject,
                i.IsReadOnly, i.IsIntact, i.LangCodePair, i.EntryNumber, i.UseContext, i.IceSpice, i.AllowReverseLookup, i.AllowMultipleTranslations,
                i.StoreDocumentName, i.StoreFullPath, i.LastModified, i.LastUsed, i.TMEngineType, i.DBSchemaState);
        }

        private static void writeInfo(string directory, TMInfo info)
        {
            File.WriteAllBytes(Path.Combine(directory, InfoFile), ByteBuffer.CompactSaveAndGetBytes(info));
        }

        public static TMEntry[] readEntries(string directory)
        {
            string path = Path.Combine(directory, EntriesFile);
            return File.Exists(path) ? ByteBuffer.CreateAndCompactLoadArray(File.ReadAllBytes(path), false, b => new TMEntry(b)) : new TMEntry[0];
        }

        public TMInfo Info
        {
            get
            {
                lock (m_Lock)
                {
                    return currentInfo(null);
                }
            }
        }

        /// <summary>The info in the folder (SetInfo may have changed it since the memory was opened) with the entries held now.</summary>
        private TMInfo currentInfo(DateTime? lastModified)
        {
            var i = readInfo(m_BasePathAsKnownByCaller);
            return with(i, i.Name, i.Description, i.ClientID, i.ProjectID, i.DefaultDomain, i.DefaultSubject, i.IsReadOnly, i.StoreDocumentName,
                i.StoreFullPath, m_Entries.Count, lastModified ?? i.LastModified);
        }

        public string Name => m_Info.Name;

        internal EngineCommon.eEntityAnalysisVersion EntityAnalysisVersion() => EngineCommon.eEntityAnalysisVersion.Normal;

        #region Entries (the engine's store)

        /// <summary>
        /// Stores an entry. An entry with the same source text and, where the memory uses context, the same context (and,
        /// where the memory keeps several translations, the same target text) is overwritten in place; a new one gets the next key.
        /// </summary>
        internal TMStorageResult Store(TMEntry entry)
        {
            lock (m_Lock)
            {
                string source = entry.SourceSegment.FinalPlainText, target = entry.TargetSegment.FinalPlainText;
                var same = m_Entries.Values.FirstOrDefault(e => e.SourceSegment.FinalPlainText == source
                    && (!m_UseContext || e.ContextID == entry.ContextID && e.PrecedingSegment?.FinalPlainText == entry.PrecedingSegment?.FinalPlainText
                        && e.FollowingSegment?.FinalPlainText == entry.FollowingSegment?.FinalPlainText)
                    && (!m_Info.AllowMultipleTranslations || e.TargetSegment.FinalPlainText == target));
                var stored = entry.Clone();
                var change = TMStorageChanges.NewEntry;
                if (same != null)
                {
                    change = same.TargetSegment.FinalPlainText == target ? TMStorageChanges.ExistingKept : TMStorageChanges.ExistingChanged;
                    stored.Key = same.Key;
                }
                else
                {
                    stored.Key = m_NextKey++;
                }
                m_Entries[stored.Key] = stored;
                entry.Key = stored.Key;
                return new TMStorageResult { StorageChange = change };
            }
        }

        internal void Replace(int key, TMEntry entry)
        {
            lock (m_Lock)
            {
                var stored = entry.Clone();
                stored.Key = key;
                m_Entries[key] = stored;
            }
        }

        internal void Remove(IEnumerable<int> keys)
        {
            lock (m_Lock)
            {
                foreach (int key in keys) m_Entries.Remove(key);
            }
        }

        internal TMEntry GetEntryByKey(int key)
        {
            lock (m_Lock)
            {
                return m_Entries.TryGetValue(key, out var e) ? e.Clone() : null;
            }
        }

        internal List<TMEntry> Entries()
        {
            lock (m_Lock)
            {
                return m_Entries.Values.Select(e => e.Clone()).ToList();
            }
        }

        internal int NextKey => m_NextKey;

        /// <summary>Writes the entries and the info (entry count, modification time) to the folder.</summary>
        internal void Save()
        {
            lock (m_Lock)
            {
                File.WriteAllBytes(Path.Combine(m_BasePathAsKnownByCaller, EntriesFile), ByteBuffer.CompactSaveArrayAndGetBytes(m_Entries.Values));
                m_Info = currentInfo(DateTime.UtcNow);
                writeInfo(m_BasePathAsKnownByCaller, m_Info);
            }
        }

        /// <summary>
        /// Applies the operations that the query windows queued (new, changed and deleted entries); returns the first key
        /// given to the new entries (IBuildSession.CommitOperations).
        /// </summary>
        internal uint CommitOperations(TMOperation.CommitDupeMode dupeMode)
        {
            lock (m_Lock)
            {
                uint first = (uint)m_NextKey;
                foreach (var op in m_PendingOperations)
                {
                    if (op.opType == TMOperation.OpTypes.New && op.Entry != null)
                    {
                        bool dupe = m_Entries.Values.Any(e => e.SourceSegment.FinalPlainText == op.Entry.SourceSegment.FinalPlainText && e.TargetSegment.FinalPlainText == op.Entry.TargetSegment.FinalPlainText);
                        if (dupe && dupeMode != TMOperation.CommitDupeMode.keep) continue;
                        var e = op.Entry.Clone();
                        e.Key = m_NextKey++;
                        m_Entries[e.Key] = e;
                    }
                    else if (op.opType == TMOperation.OpTypes.Modify && op.Entry != null && m_Entries.ContainsKey(op.Entry.Key))
                    {
                        m_Entries[op.Entry.Key] = op.Entry.Clone();
                    }
                    else if (op.opType == TMOperation.OpTypes.Delete && op.LegacyIDsToDelete != null)
                    {
                        foreach (int key in op.LegacyIDsToDelete) m_Entries.Remove(key);
                    }
                }
                m_PendingOperations.Clear();
                Save();
                return first;
            }
        }

        #endregion

        #region Sessions

        public unsafe QuerySession GetQuerySession() => GetQuerySession(false);

        public unsafe QuerySession GetQuerySession(bool batchQuery) => GetQuerySession(batchQuery, false, null, false, DefaultRoleMask);

        public unsafe QuerySession GetQuerySession(bool batchQuery, bool fragmentSearch, List<TMFilter> filters, bool sumSoftPenalties, ulong roleMaskNPenalties,
            LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.None)
        {
            return new QuerySession(Engine.New<cQuerySession>(this), this, m_ThreadGuard, Name, m_Info.Guid, m_SrcCulture, m_TrgCulture, 0, 0,
                m_UseContext, m_IceSpice, roleMaskNPenalties, m_RtlSource, m_RtlTarget, false, false, tag);
        }

        public unsafe QuerySession GetQuerySessionForPackageCreation(bool fragmentSearch, List<TMFilter> filters, bool sumSoftPenalties, ulong roleMaskNPenalties,
            LifecycleManagedResourceTag tag)
        {
            return new QuerySession(Engine.New<cQuerySession>(this), this, m_ThreadGuard, Name, m_Info.Guid, m_SrcCulture, m_TrgCulture, 0, 0,
                m_UseContext, m_IceSpice, roleMaskNPenalties, m_RtlSource, m_RtlTarget, true, false, tag);
        }

        public unsafe ModifSession GetModifSession()
        {
            return new ModifSession(Engine.New<cModifSession>(this), this, m_ThreadGuard, Name, m_SrcCulture, m_TrgCulture, m_ReverseIndex, m_UseContext,
                m_IceSpice, m_RtlSource, m_RtlTarget);
        }

        /// <summary>The query session stays open (its caller disposes it); the modification session works on the same memory.</summary>
        public ModifSession SwitchToModif(QuerySession querySession) => GetModifSession();

        public unsafe BuildSession GetBuildSession(LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.None)
        {
            return new BuildSession(Engine.New<cBuildSession>(this), this, m_ThreadGuard);
        }

        public BuildSession SwitchToBuild(QuerySession querySession, QueryWindow queryWindow) => GetBuildSession();

        public QuerySession SwitchToQuery(BuildSession buildSession, ulong roleMaskNPenalties, LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.None)
        {
            buildSession?.Commit();
            return GetQuerySession(false, false, null, false, roleMaskNPenalties, tag);
        }

        public unsafe MaintenanceSession GetMaintenanceSession(bool import)
        {
            return new MaintenanceSession(Engine.New<cMaintenanceSession>(this), m_ThreadGuard, this);
        }

        /// <summary>The build session that sessions without an engine object of their own hand their additions to.</summary>
        internal BuildSession GetMySingleBuildSession() => m_SingleBuildSession ?? (m_SingleBuildSession = GetBuildSession());

        /// <summary>The native engine counted its modification sessions; nothing here needs the count, so ending one always succeeds.</summary>
        internal bool _DecrementModifSessionsCount() => true;

        #endregion

        public bool TryDispose() => TryDisposeDirect();

        /// <summary>Fails while a session of the memory is active. Only committed changes are in the folder.</summary>
        public bool TryDisposeDirect()
        {
            if (!m_ThreadGuard.TryEnterDispose())
            {
                return false;
            }
            m_ThreadGuard.DisposeFinished();
            return true;
        }

        public void Touch() => m_ThreadGuard.Touch();

        public DateTime LastAccessed => m_ThreadGuard.LastAccessed;
    }
}
