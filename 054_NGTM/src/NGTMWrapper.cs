using NGTM.Exceptions;
using NGTM.Model;
using NGTM.Model.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Hit = NGTM.Model.Commands.LookupResult.Result.Hit;

namespace NGTM
{
    /// <summary>
    /// The program's translation memory engine, in process: each memory holds its entries by ID with
    /// its properties. A lookup scores every entry by the word edit distance between the query and
    /// the entry's source (100 = same text, 101 = same text and context). Answers are built as the
    /// engine's JSON and read into the result types.
    /// A memory that is not temporary is a folder (by default named after the memory under the TMs'
    /// location, or the path given at creation or registration) holding the engine's files that
    /// 169's TMOperationsHelper identifies an NGTM folder by: the store (db.rox: the properties and
    /// entries as JSON) and its pointer file (CURRENT). The store is written when the memory is made
    /// and whenever it is flushed (commit of an editing scope, backup, rename, detach, UnInit).
    /// The memories the engine knows (name and folder) are kept in registry.json under the TMs'
    /// location, so a memory made or registered at another path is opened by its name after a restart.
    /// Editing scopes (TMEStart .. TMEEnd) are ordered, filtered lists of entry IDs by scope handle.
    /// </summary>
    public class NGTMWrapper : INGTMWrapper
    {
        private const string TempDb = "temp";
        private const string StoreFile = "db.rox";
        private const string PointerFile = "CURRENT";
        private const string RegistryFile = "registry.json";

        private class TMStore
        {
            public CoreTMProperties Properties;
            public SortedDictionary<ulong, Entry> Entries = new SortedDictionary<ulong, Entry>();
            public ulong NextID = 1;
            public string Directory;
            public bool IsTemp;
            public long LastModified;
            // False for a registered memory whose store is not read yet (read on first use).
            public bool Loaded = true;
        }

        /// <summary>What db.rox holds.</summary>
        private class SavedStore
        {
            [JsonProperty("properties")]
            public CoreTMProperties Properties;
            [JsonProperty("lastModified")]
            public long LastModified;
            [JsonProperty("entries")]
            public List<Entry> Entries;
        }

        /// <summary>An editing scope: the IDs of its entries in scope order, with the heads of duplicate clusters.</summary>
        private class Scope
        {
            public string TMName;
            public List<ulong> IDs;
            public HashSet<ulong> ClusterHeads = new HashSet<ulong>();
        }

        private static readonly JsonSerializerSettings StoreSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        private readonly Dictionary<string, TMStore> tms = new Dictionary<string, TMStore>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Scope> scopes = new Dictionary<string, Scope>();
        private readonly Dictionary<string, int> progress = new Dictionary<string, int>();
        private string tmsLocation;

        public void Initialize(InitCommand cmd)
        {
            tmsLocation = cmd.TMsLocation;
            LoadRegistry();
        }

        public void UnInit()
        {
            lock (tms)
            {
                foreach (var tm in tms.Values)
                {
                    Save(tm);
                }
            }
        }

        /// <summary>Reads the memories registered under the TMs' location (their stores are read on first use).</summary>
        private void LoadRegistry()
        {
            string file = tmsLocation == null ? null : Path.Combine(tmsLocation, RegistryFile);
            if (file == null || !File.Exists(file))
            {
                return;
            }
            lock (tms)
            {
                foreach (var known in JObject.Parse(File.ReadAllText(file))["list"].ToObject<List<Dictionary<string, string>>>())
                {
                    if (!tms.ContainsKey(known["name"]))
                    {
                        tms[known["name"]] = new TMStore { Directory = known["location"], Loaded = false };
                    }
                }
            }
        }

        private void SaveRegistry()
        {
            if (tmsLocation == null)
            {
                return;
            }
            Directory.CreateDirectory(tmsLocation);
            var list = tms.Where(t => !t.Value.IsTemp && t.Value.Directory != null).Select(t => new { name = t.Key, location = t.Value.Directory }).ToList();
            File.WriteAllText(Path.Combine(tmsLocation, RegistryFile), JsonConvert.SerializeObject(new { list }));
        }

        /// <summary>Writes a memory's store and pointer file into its folder (a temporary memory has none).</summary>
        private static void Save(TMStore tm)
        {
            if (tm.IsTemp || tm.Directory == null || !tm.Loaded)
            {
                return;
            }
            Directory.CreateDirectory(tm.Directory);
            File.WriteAllText(Path.Combine(tm.Directory, StoreFile), JsonConvert.SerializeObject(new SavedStore { Properties = tm.Properties, LastModified = tm.LastModified, Entries = tm.Entries.Values.ToList() }));
            File.WriteAllText(Path.Combine(tm.Directory, PointerFile), StoreFile + "\n");
        }

        /// <summary>Reads a memory's store from its folder.</summary>
        private static void Load(string name, TMStore tm)
        {
            string file = Path.Combine(tm.Directory, StoreFile);
            if (!File.Exists(file))
            {
                throw new NGTMWrapperException(name, "The TM's store is missing at " + tm.Directory + ".");
            }
            var saved = JsonConvert.DeserializeObject<SavedStore>(File.ReadAllText(file), StoreSettings);
            tm.Properties = saved.Properties;
            tm.LastModified = saved.LastModified;
            tm.Entries.Clear();
            tm.NextID = 1;
            foreach (var entry in saved.Entries ?? new List<Entry>())
            {
                tm.Entries[entry.RootID.Value] = entry;
                tm.NextID = Math.Max(tm.NextID, entry.RootID.Value + 1);
            }
            tm.Loaded = true;
        }

        public void Create(Command<Create> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                if (tms.ContainsKey(c.TranslationMemoryName))
                {
                    throw new TMAlreadyExistsException(c.TranslationMemoryName, "A TM of this name already exists.");
                }
                bool temp = c.DBType == TempDb;
                string dir = temp ? null : c.Path ?? (tmsLocation == null ? null : Path.Combine(tmsLocation, c.TranslationMemoryName));
                var tm = new TMStore { Properties = c.Properties, Directory = dir, IsTemp = temp, LastModified = DateTime.UtcNow.Ticks };
                tms[c.TranslationMemoryName] = tm;
                Save(tm);
                SaveRegistry();
            }
        }

        public void Open(Command<Open> cmd)
        {
            lock (tms)
            {
                Get(cmd.Cmd.TranslationMemoryName);
            }
        }

        /// <summary>
        /// A known memory (its store read if not yet); a memory not registered is looked for in its
        /// default folder under the TMs' location.
        /// </summary>
        private TMStore Get(string name)
        {
            TMStore tm;
            if (!tms.TryGetValue(name, out tm))
            {
                string dir = tmsLocation == null ? null : Path.Combine(tmsLocation, name);
                if (dir == null || !File.Exists(Path.Combine(dir, StoreFile)))
                {
                    throw new NGTMWrapperException(name, "The TM does not exist.");
                }
                tm = new TMStore { Directory = dir, Loaded = false };
                tms[name] = tm;
                SaveRegistry();
            }
            if (!tm.Loaded)
            {
                Load(name, tm);
            }
            return tm;
        }

        private static T Answer<T>(object json)
        {
            return JObject.FromObject(json).ToObject<T>();
        }

        private static object AddResult(AddEntryResultType type, int legacyCode = 0)
        {
            return new { result = new { resultType = type, resultTypeString = type.ToString(), legacyCode } };
        }

        private static bool IsEmpty(Model.Segment segment)
        {
            return segment == null || string.IsNullOrWhiteSpace(segment.Text);
        }

        private static Entry WithID(Entry e, ulong id)
        {
            return new Entry(e.Source, e.Target, e.PreviousSegmentContext, e.FollowingSegmentContext, e.DoubleContext, e.MetaMap, id);
        }

        public AddEntryResult AddEntry(Command<AddEntry> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                var tm = Get(c.TranslationMemoryName);
                if (tm.Properties?.MutableProperties?.IsReadOnly == true)
                {
                    return Answer<AddEntryResult>(AddResult(AddEntryResultType.ErrorReadOnly));
                }
                if (IsEmpty(c.Entry.Source) || IsEmpty(c.Entry.Target))
                {
                    return Answer<AddEntryResult>(AddResult(AddEntryResultType.ErrorStringLength));
                }
                AddEntryResultType type = Put(tm, c.Entry);
                tm.LastModified = DateTime.UtcNow.Ticks;
                return Answer<AddEntryResult>(AddResult(type));
            }
        }

        public UpdateEntryResult UpdateEntry(Command<UpdateEntry> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                var tm = Get(c.TranslationMemoryName);
                if (tm.Properties?.MutableProperties?.IsReadOnly == true)
                {
                    return Answer<UpdateEntryResult>(AddResult(AddEntryResultType.ErrorReadOnly));
                }
                if (c.Entry.RootID == null || !tm.Entries.ContainsKey(c.Entry.RootID.Value))
                {
                    return Answer<UpdateEntryResult>(AddResult(AddEntryResultType.ErrorUnknown));
                }
                if (IsEmpty(c.Entry.Source) || IsEmpty(c.Entry.Target))
                {
                    return Answer<UpdateEntryResult>(AddResult(AddEntryResultType.ErrorStringLength));
                }
                tm.Entries[c.Entry.RootID.Value] = c.Entry;
                tm.LastModified = DateTime.UtcNow.Ticks;
                return Answer<UpdateEntryResult>(AddResult(AddEntryResultType.Modify));
            }
        }

        void INGTMWrapper.UpdateEntry(Command<UpdateEntry> cmd)
        {
            UpdateEntry(cmd);
        }

        public GetEntryResult GetEntry(Command<GetEntry> cmd)
        {
            lock (tms)
            {
                Entry entry;
                bool found = Get(cmd.Cmd.TranslationMemoryName).Entries.TryGetValue(cmd.Cmd.LegacyID, out entry);
                return Answer<GetEntryResult>(new { result = new { getResult = found ? GetEntryResultType.Success : GetEntryResultType.NotFound, entry } });
            }
        }

        public DeleteEntryResult DeleteEntry(Command<DeleteEntry> cmd)
        {
            lock (tms)
            {
                var tm = Get(cmd.Cmd.TranslationMemoryName);
                if (tm.Entries.Remove(cmd.Cmd.LegacyID))
                {
                    tm.LastModified = DateTime.UtcNow.Ticks;
                }
                return new DeleteEntryResult();
            }
        }

        private static readonly Regex Token = new Regex(@"\w+|[^\w\s]", RegexOptions.Compiled);

        /// <summary>
        /// Match rate of two texts in percent: 100 minus the word edit distance over the longer word
        /// count. Texts that differ get at most 99.
        /// </summary>
        private static uint Score(string query, string stored)
        {
            if (query == stored)
            {
                return 100;
            }
            var a = Token.Matches(query).Cast<Match>().Select(m => m.Value).ToArray();
            var b = Token.Matches(stored).Cast<Match>().Select(m => m.Value).ToArray();
            var d = new int[b.Length + 1];
            for (int j = 0; j <= b.Length; j++)
            {
                d[j] = j;
            }
            for (int i = 1; i <= a.Length; i++)
            {
                int diag = d[0];
                d[0] = i;
                for (int j = 1; j <= b.Length; j++)
                {
                    int up = d[j];
                    int cost = a[i - 1] == b[j - 1] ? 0 : (string.Equals(a[i - 1], b[j - 1], StringComparison.OrdinalIgnoreCase) ? 0 : 1);
                    d[j] = Math.Min(Math.Min(d[j] + 1, d[j - 1] + 1), diag + cost);
                    diag = up;
                }
            }
            int longer = Math.Max(Math.Max(a.Length, b.Length), 1);
            return (uint)Math.Min(99, Math.Max(0, 100 - (100 * d[b.Length] + longer - 1) / longer));
        }

        public LookupResult Lookup(Command<Lookup> cmd)
        {
            var c = cmd.Cmd;
            var settings = c.Settings;
            bool reverse = settings?.ReverseLookup == true;
            lock (tms)
            {
                var tm = Get(c.TranslationMemoryName);
                var results = new List<object>();
                foreach (var query in c.Queries)
                {
                    var hits = new List<object>();
                    if (!IsEmpty(query.Segment))
                    {
                        var scored = tm.Entries.Values
                            .Select(e =>
                            {
                                var side = reverse ? e.Target : e.Source;
                                uint score = Score(query.Segment.Text, side.Text);
                                // Same text in the same context is a context match.
                                if (score == 100 && query.PreviousSegmentContext != null && query.PreviousSegmentContext == e.PreviousSegmentContext && query.FollowingSegmentContext == e.FollowingSegmentContext)
                                {
                                    score = 101;
                                }
                                return new { e, score };
                            })
                            .Where(h => h.score > 0 && h.score >= (settings?.MatchThreshold ?? 0))
                            .OrderByDescending(h => h.score).ThenByDescending(h => h.e.RootID)
                            .Take(settings == null || settings.BestOnly ? 1 : (settings.HitLimit == 0 ? int.MaxValue : (int)settings.HitLimit));
                        foreach (var h in scored)
                        {
                            var hit = JObject.FromObject(h.e);
                            hit["score"] = h.score;
                            hit["unambiguity"] = JToken.FromObject(Hit.UnambiguityCheckResult.Skipped);
                            hits.Add(hit);
                        }
                    }
                    results.Add(new { hits, lscHits = new object[0] });
                }
                return Answer<LookupResult>(new { results });
            }
        }

        public void DeleteTM(Command<DeleteTM> cmd)
        {
            lock (tms)
            {
                var tm = Get(cmd.Cmd.TranslationMemoryName);
                tms.Remove(cmd.Cmd.TranslationMemoryName);
                EndScopes(cmd.Cmd.TranslationMemoryName);
                SaveRegistry();
                if (tm.Directory != null && Directory.Exists(tm.Directory))
                {
                    Directory.Delete(tm.Directory, true);
                }
            }
        }

        public void Detach(Command<Detach> cmd)
        {
            lock (tms)
            {
                TMStore tm;
                if (tms.TryGetValue(cmd.Cmd.TranslationMemoryName, out tm))
                {
                    Save(tm);
                    tms.Remove(cmd.Cmd.TranslationMemoryName);
                    EndScopes(cmd.Cmd.TranslationMemoryName);
                    SaveRegistry();
                }
            }
        }

        public GetTMPropertiesResult GetProperties(Command<GetProperties> cmd)
        {
            string name = cmd.Cmd.TranslationMemoryName;
            lock (tms)
            {
                TMStore tm;
                try
                {
                    tm = Get(name);
                }
                catch (NGTMWrapperException)
                {
                    throw new GetPropertiesFailedException(name, "The TM is not registered.");
                }
                return Answer<GetTMPropertiesResult>(new
                {
                    result = new
                    {
                        success = true,
                        TM = name,
                        size = (ulong)tm.Entries.Count,
                        directory = tm.Directory,
                        properties = tm.Properties,
                        dbSchemaState = DBSchemaState.NgtmReady,
                        lastModifiedUTC = (ulong)tm.LastModified,
                        lastUsedUTC = (ulong)tm.LastModified
                    }
                });
            }
        }

        public void SetProperties(Command<SetProperties> cmd)
        {
            lock (tms)
            {
                var tm = Get(cmd.Cmd.TranslationMemoryName);
                var set = cmd.Cmd.Properties;
                var old = tm.Properties?.MutableProperties;
                var m = set.MutableProperties;
                if (m != null && old != null)
                {
                    m = new MutableTMProperties(m.MetaScheme ?? old.MetaScheme, m.IsReadOnly ?? old.IsReadOnly, m.Description ?? old.Description, m.ClientID ?? old.ClientID,
                        m.ProjectID ?? old.ProjectID, m.DefaultDomain ?? old.DefaultDomain, m.DefaultSubject ?? old.DefaultSubject,
                        m.StoreDocumentName ?? old.StoreDocumentName, m.StoreFullPath ?? old.StoreFullPath);
                }
                tm.Properties = new CoreTMProperties(set.ImmutableProperties ?? tm.Properties?.ImmutableProperties, m ?? old);
            }
        }

        public ListResult List(Command<List> listCommand)
        {
            string pattern = listCommand.Cmd.Pattern;
            lock (tms)
            {
                var list = tms.Where(t => pattern == null || string.Equals(t.Key, pattern, StringComparison.OrdinalIgnoreCase))
                    .Select(t => new { name = t.Key, location = t.Value.Directory, generatedProperties = new { dbSchemaState = DBSchemaState.NgtmReady } }).ToList();
                return Answer<ListResult>(new { result = new { list } });
            }
        }

        public void SetConfig(Command<SetConfig> cmd)
        {
            tmsLocation = cmd.Cmd.TMsLocation;
            LoadRegistry();
        }

        /// <summary>The store has one format: a memory needs no migration; its store is written at the current format.</summary>
        public MigrateResult Migrate(Command<Migrate> cmd)
        {
            lock (tms)
            {
                Save(Get(cmd.Cmd.TranslationMemoryName));
            }
            return Answer<MigrateResult>(new { result = new { dbMigrationResult = DBMigrationResult.Succeeded } });
        }

        /// <summary>Copies the memory's files (flushed first) into the destination folder.</summary>
        public BackupTMResult BackupTM(Command<BackupTM> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                var tm = Get(c.TranslationMemoryName);
                if (tm.IsTemp || tm.Directory == null)
                {
                    throw new NGTMWrapperException(c.TranslationMemoryName, "A temporary TM has no files to back up.");
                }
                Save(tm);
                Directory.CreateDirectory(c.DestinationDirectory);
                foreach (string file in new[] { StoreFile, PointerFile })
                {
                    File.Copy(Path.Combine(tm.Directory, file), Path.Combine(c.DestinationDirectory, file), true);
                }
                return Answer<BackupTMResult>(new { result = new { lastModified = (ulong)tm.LastModified } });
            }
        }

        /// <summary>
        /// Copies a backup's files into the destination folder; the files they replace are kept in the
        /// temporary folder and put back if the copy fails. A memory known at that folder is read again.
        /// </summary>
        public object RestoreTM(Command<RestoreTM> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                if (!File.Exists(Path.Combine(c.SourceDirectory, StoreFile)))
                {
                    throw new NGTMWrapperException(c.TranslationMemoryName, "The backup holds no TM store.");
                }
                string rollback = c.TemporaryDirectory == null ? null : Path.Combine(c.TemporaryDirectory, c.TranslationMemoryName);
                bool keep = rollback != null && Directory.Exists(c.DestinationDirectory);
                if (keep)
                {
                    CopyFiles(c.DestinationDirectory, rollback);
                }
                try
                {
                    CopyFiles(c.SourceDirectory, c.DestinationDirectory);
                }
                catch
                {
                    if (keep)
                    {
                        CopyFiles(rollback, c.DestinationDirectory);
                    }
                    throw;
                }
                foreach (var tm in tms.Values.Where(t => t.Directory != null && SamePath(t.Directory, c.DestinationDirectory)))
                {
                    tm.Loaded = false;
                }
                return null;
            }
        }

        void INGTMWrapper.RestoreTM(Command<RestoreTM> cmd) => RestoreTM(cmd);

        private static void CopyFiles(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            }
        }

        private static bool SamePath(string a, string b)
        {
            return string.Equals(Path.GetFullPath(a).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(b).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Checks that the memory is there; the result type carries no entries (its callers read none).</summary>
        public GetEntriesResult GetEntries(Command<GetEntries> cmd)
        {
            lock (tms)
            {
                Get(cmd.Cmd.TranslationMemoryName);
            }
            return new GetEntriesResult();
        }

        /// <summary>
        /// Renames a memory; its folder moves to the new path (by default a sibling folder named after
        /// the new name). Its editing scopes end.
        /// </summary>
        public void Rename(Command<Rename> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                var tm = Get(c.TranslationMemoryName);
                if (!string.Equals(c.TranslationMemoryName, c.NewName, StringComparison.OrdinalIgnoreCase) && tms.ContainsKey(c.NewName))
                {
                    throw new TMRenameFailedException(c.TranslationMemoryName, c.NewName, c.NewPath, "a TM of the new name already exists");
                }
                string newDir = tm.Directory == null ? null : c.NewPath ?? Path.Combine(Path.GetDirectoryName(tm.Directory), c.NewName);
                if (newDir != null && !SamePath(newDir, tm.Directory))
                {
                    if (Directory.Exists(newDir))
                    {
                        throw new TMRenameFailedException(c.TranslationMemoryName, c.NewName, newDir, "the folder already exists");
                    }
                    Save(tm);
                    Directory.Move(tm.Directory, newDir);
                    tm.Directory = newDir;
                }
                tms.Remove(c.TranslationMemoryName);
                tms[c.NewName] = tm;
                EndScopes(c.TranslationMemoryName);
                SaveRegistry();
            }
        }

        /// <summary>
        /// Imports the entries of a memory of the old engine (its entries file) into this memory, through
        /// the reader the TM layer sets (the old engine's entry types are above this part).
        /// </summary>
        public void LegacyImport(Command<LegacyTMImport> cmd)
        {
            var c = cmd.Cmd;
            if (LegacyEntriesReader == null)
            {
                throw new NGTMWrapperException(c.TranslationMemoryName, "No reader for the old engine's entries is set.");
            }
            var read = LegacyEntriesReader(c.Directory).ToList();
            lock (tms)
            {
                var tm = Get(c.TranslationMemoryName);
                if (tm.Properties?.MutableProperties?.IsReadOnly == true)
                {
                    throw new ReadOnlyTMException(c.TranslationMemoryName, "The TM is read-only.");
                }
                SetProgress(c.ProgressID, 0);
                for (int i = 0; i < read.Count; i++)
                {
                    Put(tm, read[i]);
                    SetProgress(c.ProgressID, (i + 1) * 10000 / read.Count);
                }
                tm.LastModified = DateTime.UtcNow.Ticks;
                Save(tm);
                SetProgress(c.ProgressID, null);
            }
        }

        /// <summary>Reads the entries of an old-engine memory from its entries file (set by the TM layer, 169).</summary>
        public static Func<string, IEnumerable<Entry>> LegacyEntriesReader { get; set; }

        /// <summary>
        /// Registers a memory that is in a folder: a name is registered at one folder and a folder under
        /// one name. Registering it again where it is does nothing.
        /// </summary>
        public RegisterResult Register(Command<Register> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                var atPath = tms.FirstOrDefault(t => t.Value.Directory != null && SamePath(t.Value.Directory, c.Path));
                if (atPath.Value != null && !string.Equals(atPath.Key, c.TranslationMemoryName, StringComparison.OrdinalIgnoreCase))
                {
                    throw new TMAlreadyRegisteredWithLocationException(c.TranslationMemoryName, c.Path);
                }
                TMStore tm;
                if (tms.TryGetValue(c.TranslationMemoryName, out tm))
                {
                    if (atPath.Value == tm)
                    {
                        return new RegisterResult();
                    }
                    throw new TMAlreadyExistsException(c.TranslationMemoryName, "A TM of this name is registered at another location.");
                }
                if (!File.Exists(Path.Combine(c.Path, StoreFile)))
                {
                    throw new TMRegisterFailedException(c.TranslationMemoryName, "no TM store in " + c.Path);
                }
                tms[c.TranslationMemoryName] = new TMStore { Directory = c.Path, Loaded = false };
                SaveRegistry();
                return new RegisterResult();
            }
        }

        /// <summary>The progress of a running operation in hundredths of a percent; -1 when none runs under the ID.</summary>
        public int GetProgress(Command<GetProgress> cmd)
        {
            lock (progress)
            {
                int value;
                return cmd.Cmd.ProgressID != null && progress.TryGetValue(cmd.Cmd.ProgressID, out value) ? value : -1;
            }
        }

        private void SetProgress(string id, int? value)
        {
            if (id == null)
            {
                return;
            }
            lock (progress)
            {
                if (value.HasValue)
                {
                    progress[id] = value.Value;
                }
                else
                {
                    progress.Remove(id);
                }
            }
        }

        private void EndScopes(string tmName)
        {
            foreach (var handle in scopes.Where(s => string.Equals(s.Value.TMName, tmName, StringComparison.OrdinalIgnoreCase)).Select(s => s.Key).ToList())
            {
                scopes.Remove(handle);
            }
        }

        private static string MetaText(Entry e, string key)
        {
            MetaItem item;
            return e.MetaMap != null && e.MetaMap.TryGetValue(key, out item) && item?.Value != null ? Convert.ToString(item.Value, System.Globalization.CultureInfo.InvariantCulture) : null;
        }

        private static long MetaNumber(Entry e, string key)
        {
            long value;
            return long.TryParse(MetaText(e, key), out value) ? value : 0;
        }

        private static IEnumerable<string> MetaValues(Entry e, string key)
        {
            MetaItem item;
            if (e.MetaMap == null || !e.MetaMap.TryGetValue(key, out item) || item?.Value == null)
            {
                return new string[0];
            }
            var many = item.Value as System.Collections.IEnumerable;
            return many != null && !(item.Value is string) ? many.Cast<object>().Select(v => Convert.ToString(v)) : new[] { Convert.ToString(item.Value) };
        }

        private static bool Contains(string text, string part, bool caseSensitive)
        {
            return (text ?? "").IndexOf(part, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static bool Meets(Entry e, FilterCondition condition)
        {
            var values = MetaValues(e, condition.MetaName).ToList();
            switch (condition)
            {
                case SinglePickListFilterCondition pick:
                    bool any = values.Any(v => pick.Value.Contains(v, StringComparer.OrdinalIgnoreCase));
                    return pick.Operator == SinglePickListFilterCondition.SinglePickListOperatorType.IsNot ? !any : any;
                case MultiPickListFilterCondition multi:
                    if (multi.Operator == MultiPickListFilterCondition.MultiPickListOperatorType.IncludesAny)
                        return multi.Value.Any(v => values.Contains(v, StringComparer.OrdinalIgnoreCase));
                    return multi.Operator == MultiPickListFilterCondition.MultiPickListOperatorType.IncludesAll
                        ? multi.Value.All(v => values.Contains(v, StringComparer.OrdinalIgnoreCase))
                        : !multi.Value.Any(v => values.Contains(v, StringComparer.OrdinalIgnoreCase));
                case TextFilterCondition text:
                    string value = values.FirstOrDefault() ?? "";
                    switch (text.Operator)
                    {
                        case TextFilterCondition.TextOperatorType.Equal: return string.Equals(value, text.Value, StringComparison.OrdinalIgnoreCase);
                        case TextFilterCondition.TextOperatorType.NotEqual: return !string.Equals(value, text.Value, StringComparison.OrdinalIgnoreCase);
                        case TextFilterCondition.TextOperatorType.StartsWith: return value.StartsWith(text.Value ?? "", StringComparison.OrdinalIgnoreCase);
                        default: return value.EndsWith(text.Value ?? "", StringComparison.OrdinalIgnoreCase);
                    }
                case NumberFilterCondition number:
                    long n = MetaNumber(e, condition.MetaName);
                    switch (number.Operator)
                    {
                        case NumberFilterCondition.NumberOperatorType.Equal: return n == number.Value;
                        case NumberFilterCondition.NumberOperatorType.NotEqual: return n != number.Value;
                        case NumberFilterCondition.NumberOperatorType.Less: return n < number.Value;
                        case NumberFilterCondition.NumberOperatorType.LessOrEqual: return n <= number.Value;
                        case NumberFilterCondition.NumberOperatorType.Greater: return n > number.Value;
                        case NumberFilterCondition.NumberOperatorType.GreaterOrEqual: return n >= number.Value;
                        default: return n >= number.Value && n <= (number.Value2 ?? number.Value);
                    }
                case DateTimeFilterCondition date:
                    ulong t = (ulong)MetaNumber(e, condition.MetaName);
                    switch (date.Operator)
                    {
                        case DateTimeFilterCondition.DateTimeOperatorType.Less: return t < date.Value;
                        case DateTimeFilterCondition.DateTimeOperatorType.LessOrEqual: return t <= date.Value;
                        case DateTimeFilterCondition.DateTimeOperatorType.Greater: return t > date.Value;
                        case DateTimeFilterCondition.DateTimeOperatorType.GreaterOrEqual: return t >= date.Value;
                        default: return t >= date.Value && t <= (date.Value2 ?? date.Value);
                    }
                default:
                    return true;
            }
        }

        /// <summary>
        /// Whether an entry is in an editing scope's filter: all words on each side, the modification
        /// time range, the roles and the custom filter (a union needs one of its conditions, an empty one
        /// none; the other kinds all). The tag filter (Tags) is not applied.
        /// </summary>
        private static bool InScope(Entry e, TMEFilter filter)
        {
            if (filter == null)
            {
                return true;
            }
            if (filter.SourceWords != null && !filter.SourceWords.All(w => Contains(e.Source?.Text, w, filter.CaseSensitive)))
            {
                return false;
            }
            if (filter.TargetWords != null && !filter.TargetWords.All(w => Contains(e.Target?.Text, w, filter.CaseSensitive)))
            {
                return false;
            }
            long modified = MetaNumber(e, "__modifTime");
            if ((filter.ModifiedAfter > 0 && modified < filter.ModifiedAfter) || (filter.ModifiedBefore > 0 && modified > filter.ModifiedBefore))
            {
                return false;
            }
            if (filter.Roles != null && filter.Roles.Length > 0 && !filter.Roles.Contains((Roles)(byte)MetaNumber(e, "__role")))
            {
                return false;
            }
            var custom = filter.CustomFilter;
            if (custom?.Conditions != null && custom.Conditions.Count > 0)
            {
                return custom.Type == Filter.FilterType.Union ? custom.Conditions.Any(cond => Meets(e, cond)) : custom.Conditions.All(cond => Meets(e, cond));
            }
            return true;
        }

        private static IEnumerable<Entry> Sorted(IEnumerable<Entry> entries, TMESortOrder order, bool descending)
        {
            Func<Entry, IComparable> key;
            switch (order)
            {
                case TMESortOrder.BySource: key = e => e.Source?.Text ?? ""; break;
                case TMESortOrder.ByTarget: key = e => e.Target?.Text ?? ""; break;
                case TMESortOrder.ByModifiedDate: key = e => MetaNumber(e, "__modifTime"); break;
                default: key = e => e.RootID.Value; break;
            }
            var comparer = Comparer<IComparable>.Create((a, b) => a is string sa ? string.Compare(sa, (string)b, StringComparison.OrdinalIgnoreCase) : a.CompareTo(b));
            return descending ? entries.OrderByDescending(key, comparer).ThenByDescending(e => e.RootID) : entries.OrderBy(key, comparer).ThenBy(e => e.RootID);
        }

        /// <summary>
        /// Opens an editing scope: the memory's entries in the scope's filter and order. With duplicate
        /// removal options only entries sharing their source text (and context) with another are in it,
        /// each cluster together, its first entry the cluster's head.
        /// </summary>
        public TMEStartResult TMEStart(Command<TMEStart> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                var tm = Get(c.TranslationMemoryName);
                var scope = new Scope { TMName = c.TranslationMemoryName, IDs = new List<ulong>() };
                var entries = Sorted(tm.Entries.Values.Where(e => InScope(e, c.Scope?.Filter)), c.Scope?.SortOrder ?? TMESortOrder.ByScore, c.Scope?.Descending == true);
                if (c.Scope != null && c.Scope.DuplicateRemovalOptions != 0)
                {
                    foreach (var cluster in entries.GroupBy(e => e.Source.Text + "\u0001" + e.DoubleContext).Where(g => g.Count() > 1))
                    {
                        scope.ClusterHeads.Add(cluster.First().RootID.Value);
                        scope.IDs.AddRange(cluster.Select(e => e.RootID.Value));
                    }
                }
                else
                {
                    scope.IDs.AddRange(entries.Select(e => e.RootID.Value));
                }
                scopes[c.ScopeHandle] = scope;
                return Answer<TMEStartResult>(new { result = new { size = (uint)scope.IDs.Count } });
            }
        }

        private Scope GetScope(string tmName, string handle)
        {
            Scope scope;
            if (handle == null || !scopes.TryGetValue(handle, out scope))
            {
                throw new NGTMWrapperException(tmName, "The editing scope is not open.");
            }
            return scope;
        }

        /// <summary>The entries at the asked scope indexes (an entry deleted since the scope opened is left out).</summary>
        public TMEWindowResult TMEWindow(Command<TMEWindow> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                var tm = Get(c.TranslationMemoryName);
                var scope = GetScope(c.TranslationMemoryName, c.ScopeHandle);
                var results = new List<object>();
                foreach (int index in c.ScopeIndexList ?? new List<int>())
                {
                    Entry entry;
                    if (index >= 0 && index < scope.IDs.Count && tm.Entries.TryGetValue(scope.IDs[index], out entry))
                    {
                        results.Add(new { scopeIndex = index, entry, dupClusterHead = scope.ClusterHeads.Contains(entry.RootID.Value) });
                    }
                }
                return Answer<TMEWindowResult>(new { results });
            }
        }

        /// <summary>The IDs an operation works on: its scope indexes, or all of the scope but them.</summary>
        private static List<ulong> Targets(Scope scope, OperationScope opScope)
        {
            var positions = new HashSet<int>(opScope?.PosIXs ?? new List<int>());
            if (opScope != null && opScope.Type == OperationScope.OperationScopeTypes.Exclusion)
            {
                return scope.IDs.Where((id, i) => !positions.Contains(i)).ToList();
            }
            return positions.Where(i => i >= 0 && i < scope.IDs.Count).Select(i => scope.IDs[i]).ToList();
        }

        /// <summary>Adds an entry: one translation a source text (and context) unless the memory allows more. Returns the result kind.</summary>
        private static AddEntryResultType Put(TMStore tm, Entry entry)
        {
            bool multiple = tm.Properties?.ImmutableProperties?.AllowMultipleTranslations == true;
            // A new translation of a stored source overwrites the old one.
            var same = tm.Entries.Values.FirstOrDefault(e => e.Source.Text == entry.Source.Text && e.DoubleContext == entry.DoubleContext
                && (!multiple || e.Target.Text == entry.Target.Text));
            AddEntryResultType type = AddEntryResultType.Ok;
            ulong id = tm.NextID;
            if (same != null)
            {
                id = same.RootID.Value;
                type = same.Target.Text == entry.Target.Text ? AddEntryResultType.NoChange : AddEntryResultType.Overwrite;
            }
            else
            {
                tm.NextID++;
            }
            tm.Entries[id] = WithID(entry, id);
            return type;
        }

        private static readonly Regex TagName = new Regex(@"^<\s*/?\s*(?:bpt|ept|ph|it)?[^>]*?\b(?:name|ctype)=""([^""]*)""|^<\s*/?\s*([^\s/>]+)", RegexOptions.Compiled);

        private static string NameOf(Tag tag)
        {
            var m = TagName.Match(tag.Text ?? "");
            return m.Success ? (m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value) : "";
        }

        private static Model.Segment RemoveTags(Model.Segment segment, TMEOperation op)
        {
            if (segment?.Tags == null || segment.Tags.Count == 0)
            {
                return segment;
            }
            bool all = op.TagRemoveType == TMEOperation.TagRemoveTypes.AllTags || op.TagRemoveType == TMEOperation.TagRemoveTypes.IgnorePositionCountAllTags;
            var tags = new List<Tag>();
            var text = new System.Text.StringBuilder();
            int tagIndex = 0;
            foreach (char ch in segment.Text)
            {
                if (ch == Tag.Placeholder && tagIndex < segment.Tags.Count)
                {
                    var tag = segment.Tags[tagIndex++];
                    if (all || string.Equals(NameOf(tag), op.TagName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    tags.Add(tag);
                }
                text.Append(ch);
            }
            return new Model.Segment(tags, segment.FormatRanges, text.ToString());
        }

        private static Model.Segment Replace(Model.Segment segment, TMEOperation op)
        {
            if (segment == null || string.IsNullOrEmpty(op.WhatToReplace))
            {
                return segment;
            }
            string pattern = Regex.Escape(op.WhatToReplace);
            if (op.OnlyWholeWords)
            {
                pattern = @"(?<!\w)" + pattern + @"(?!\w)";
            }
            string text = Regex.Replace(segment.Text, pattern, (op.Replacement ?? "").Replace("$", "$$"), op.CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase);
            return text == segment.Text ? segment : new Model.Segment(segment.Tags, segment.FormatRanges, text);
        }

        /// <summary>Applies one editing operation to the memory. Returns whether it changed it.</summary>
        private static bool Apply(TMStore tm, Scope scope, TMEOperation op)
        {
            var targets = Targets(scope, op.Scope);
            bool changed = false;
            switch (op.Type)
            {
                case TMEOperation.OperationType.Delete:
                    foreach (ulong id in targets)
                    {
                        changed |= tm.Entries.Remove(id);
                    }
                    return changed;
                case TMEOperation.OperationType.Upsert:
                    if (op.Entry == null || IsEmpty(op.Entry.Source) || IsEmpty(op.Entry.Target))
                    {
                        return false;
                    }
                    // An entry with its ID (or at a scope index) is updated; one without is inserted.
                    ulong? key = op.Entry.RootID.HasValue && tm.Entries.ContainsKey(op.Entry.RootID.Value) ? op.Entry.RootID
                        : op.Entry.RootID.HasValue && targets.Count == 1 && tm.Entries.ContainsKey(targets[0]) ? targets[0] : (ulong?)null;
                    if (key.HasValue)
                    {
                        tm.Entries[key.Value] = WithID(op.Entry, key.Value);
                    }
                    else
                    {
                        Put(tm, op.Entry);
                    }
                    return true;
                default:
                    foreach (ulong id in targets)
                    {
                        Entry e;
                        if (!tm.Entries.TryGetValue(id, out e))
                        {
                            continue;
                        }
                        Entry updated = e;
                        if (op.Type == TMEOperation.OperationType.ReplaceAll)
                        {
                            bool source = op.ReplaceAllType != TMEOperation.ReplaceAllTypes.Target, target = op.ReplaceAllType != TMEOperation.ReplaceAllTypes.Source;
                            updated = new Entry(source ? Replace(e.Source, op) : e.Source, target ? Replace(e.Target, op) : e.Target,
                                e.PreviousSegmentContext, e.FollowingSegmentContext, e.DoubleContext, e.MetaMap, e.RootID);
                        }
                        else if (op.Type == TMEOperation.OperationType.RemoveTags)
                        {
                            updated = new Entry(RemoveTags(e.Source, op), RemoveTags(e.Target, op), e.PreviousSegmentContext, e.FollowingSegmentContext, e.DoubleContext, e.MetaMap, e.RootID);
                        }
                        else if (op.Type == TMEOperation.OperationType.SetMetaData && op.Metas != null)
                        {
                            var metas = new Dictionary<string, MetaItem>(e.MetaMap ?? new Dictionary<string, MetaItem>());
                            foreach (var meta in op.Metas)
                            {
                                metas[meta.Key] = meta.Value;
                            }
                            updated = new Entry(e.Source, e.Target, e.PreviousSegmentContext, e.FollowingSegmentContext, e.DoubleContext, metas, e.RootID);
                        }
                        if (updated.Source != e.Source || updated.Target != e.Target || updated.MetaMap != e.MetaMap)
                        {
                            tm.Entries[id] = updated;
                            changed = true;
                        }
                    }
                    return changed;
            }
        }

        /// <summary>
        /// Applies an editing scope's operations in order and writes the memory. The answer's Modified is
        /// true when the commit went through (the direct edit handler, 169, reads false as a failed commit).
        /// The progress of the commit is kept under the scope handle.
        /// </summary>
        public TMECommitResult TMECommit(Command<TMECommit> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                var tm = Get(c.TranslationMemoryName);
                var scope = GetScope(c.TranslationMemoryName, c.ScopeHandle);
                if (tm.Properties?.MutableProperties?.IsReadOnly == true)
                {
                    return Answer<TMECommitResult>(new { result = new { modified = false } });
                }
                var operations = c.Operations ?? new List<TMEOperation>();
                bool changed = false;
                try
                {
                    SetProgress(c.ScopeHandle, 0);
                    for (int i = 0; i < operations.Count; i++)
                    {
                        changed |= Apply(tm, scope, operations[i]);
                        SetProgress(c.ScopeHandle, (i + 1) * 10000 / operations.Count);
                    }
                }
                finally
                {
                    SetProgress(c.ScopeHandle, null);
                }
                if (changed)
                {
                    tm.LastModified = DateTime.UtcNow.Ticks;
                    Save(tm);
                }
                return Answer<TMECommitResult>(new { result = new { modified = true } });
            }
        }

        /// <summary>Closes an editing scope; closing one that is closed does nothing (the query windows may close twice).</summary>
        public TMEEndResult TMEEnd(Command<TMEEnd> cmd)
        {
            lock (tms)
            {
                if (cmd.Cmd.ScopeHandle != null)
                {
                    scopes.Remove(cmd.Cmd.ScopeHandle);
                }
            }
            return new TMEEndResult();
        }

        private static List<object> Ranges(string text, IEnumerable<string> parts, bool caseSensitive)
        {
            var ranges = new List<object>();
            foreach (string part in parts.Where(p => !string.IsNullOrEmpty(p)))
            {
                // A * of the expression (the wildcards the concordance form adds to its words) stands for the rest of a word.
                var pattern = new Regex(Regex.Escape(part).Replace(@"\*", @"\w*"), caseSensitive ? RegexOptions.CultureInvariant : RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
                foreach (Match found in pattern.Matches(text ?? ""))
                {
                    // Ranges are UTF-8 byte offsets of the segment's text.
                    if (found.Length > 0)
                        ranges.Add(new RangeInfo(System.Text.Encoding.UTF8.GetByteCount(text.Substring(0, found.Index)), System.Text.Encoding.UTF8.GetByteCount(found.Value)));
                }
            }
            return ranges;
        }

        /// <summary>
        /// Concordance: the entries whose searched side (the target when reversed) holds one of the texts
        /// (and whose other side holds one of the target filter strings, if any), with the ranges found,
        /// in the asked order and up to the limit. No translations of the expression are proposed.
        /// </summary>
        public ConcordanceResult Concordance(Command<Concordance> cmd)
        {
            var c = cmd.Cmd;
            lock (tms)
            {
                var tm = Get(c.TranslationMemoryName);
                var texts = c.Texts ?? new List<string>();
                var filters = (c.TargetFilterStrings ?? new List<string>()).Where(f => !string.IsNullOrEmpty(f)).ToList();
                var hits = tm.Entries.Values
                    .Select(e => new { e, searched = c.Reverse ? e.Target : e.Source, other = c.Reverse ? e.Source : e.Target })
                    .Select(h => new { h.e, h.other, ranges = Ranges(h.searched?.Text, texts, c.CaseSensitive) })
                    .Where(h => h.ranges.Count > 0 && (filters.Count == 0 || filters.Any(f => Contains(h.other?.Text, f, c.CaseSensitive))))
                    .ToList();
                IEnumerable<Entry> order;
                switch (c.SortParams?.Column ?? ColumnField.None)
                {
                    case ColumnField.Source:
                    case ColumnField.SourceText:
                        order = Sorted(hits.Select(h => h.e), TMESortOrder.BySource, c.SortParams.Ascending == false); break;
                    case ColumnField.Target:
                        order = Sorted(hits.Select(h => h.e), TMESortOrder.ByTarget, c.SortParams.Ascending == false); break;
                    case ColumnField.DateTime:
                        order = Sorted(hits.Select(h => h.e), TMESortOrder.ByModifiedDate, c.SortParams.Ascending == false); break;
                    default:
                        order = hits.Select(h => h.e); break;
                }
                var byEntry = hits.ToDictionary(h => h.e.RootID.Value);
                var result = order.Take(c.Limit > 0 ? c.Limit : int.MaxValue)
                    .Select(e => new { entry = e, textRanges = byEntry[e.RootID.Value].ranges, transRanges = new object[0] }).ToList();
                return Answer<ConcordanceResult>(new { totalResultsNum = (uint)hits.Count, result, transResult = new object[0], errors = new object[0] });
            }
        }
    }
}
