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
    /// engine's JSON and read into the result types. Memories that are not temporary are written
    /// as JSON under the memory folder on UnInit, and read back by Open.
    /// </summary>
    public class NGTMWrapper : INGTMWrapper
    {
        private const string TempDb = "temp";
        private const string StoreFile = "entries.json";

        private class TMStore
        {
            public CoreTMProperties Properties;
            public SortedDictionary<ulong, Entry> Entries = new SortedDictionary<ulong, Entry>();
            public ulong NextID = 1;
            public string Directory;
            public bool IsTemp;
            public long LastModified;
        }

        private readonly Dictionary<string, TMStore> tms = new Dictionary<string, TMStore>(StringComparer.OrdinalIgnoreCase);
        private string tmsLocation;

        public void Initialize(InitCommand cmd)
        {
            tmsLocation = cmd.TMsLocation;
        }

        public void UnInit()
        {
            lock (tms)
            {
                foreach (var tm in tms.Values.Where(t => !t.IsTemp && t.Directory != null))
                {
                    Directory.CreateDirectory(tm.Directory);
                    File.WriteAllText(Path.Combine(tm.Directory, StoreFile), JsonConvert.SerializeObject(new { properties = tm.Properties, entries = tm.Entries.Values }));
                }
            }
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
                string dir = c.Path ?? (tmsLocation == null ? null : Path.Combine(tmsLocation, c.TranslationMemoryName));
                tms[c.TranslationMemoryName] = new TMStore { Properties = c.Properties, Directory = dir, IsTemp = c.DBType == TempDb, LastModified = DateTime.UtcNow.Ticks };
            }
        }

        public void Open(Command<Open> cmd)
        {
            string name = cmd.Cmd.TranslationMemoryName;
            lock (tms)
            {
                if (tms.ContainsKey(name))
                {
                    return;
                }
                string file = tmsLocation == null ? null : Path.Combine(tmsLocation, name, StoreFile);
                if (file == null || !File.Exists(file))
                {
                    throw new NGTMWrapperException(name, "The TM does not exist.");
                }
                var saved = JObject.Parse(File.ReadAllText(file));
                var tm = new TMStore { Properties = saved["properties"].ToObject<CoreTMProperties>(), Directory = Path.GetDirectoryName(file) };
                foreach (var entry in saved["entries"].ToObject<List<Entry>>())
                {
                    tm.Entries[entry.RootID.Value] = entry;
                    tm.NextID = Math.Max(tm.NextID, entry.RootID.Value + 1);
                }
                tms[name] = tm;
            }
        }

        private TMStore Get(string name)
        {
            TMStore tm;
            if (!tms.TryGetValue(name, out tm))
            {
                throw new NGTMWrapperException(name, "The TM is not open.");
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
                bool multiple = tm.Properties?.ImmutableProperties?.AllowMultipleTranslations == true;
                // One translation a source text (and context) unless the memory allows more: a new
                // translation of a stored source overwrites the old one.
                var same = tm.Entries.Values.FirstOrDefault(e => e.Source.Text == c.Entry.Source.Text && e.DoubleContext == c.Entry.DoubleContext
                    && (!multiple || e.Target.Text == c.Entry.Target.Text));
                AddEntryResultType type = AddEntryResultType.Ok;
                ulong id = tm.NextID;
                if (same != null)
                {
                    id = same.RootID.Value;
                    type = same.Target.Text == c.Entry.Target.Text ? AddEntryResultType.NoChange : AddEntryResultType.Overwrite;
                }
                else
                {
                    tm.NextID++;
                }
                tm.Entries[id] = WithID(c.Entry, id);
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
                tms.Remove(cmd.Cmd.TranslationMemoryName);
            }
        }

        public GetTMPropertiesResult GetProperties(Command<GetProperties> cmd)
        {
            string name = cmd.Cmd.TranslationMemoryName;
            lock (tms)
            {
                TMStore tm;
                if (!tms.TryGetValue(name, out tm))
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
                    .Select(t => new { name = t.Key, location = t.Value.Directory }).ToList();
                return Answer<ListResult>(new { result = new { list } });
            }
        }

        public void SetConfig(Command<SetConfig> cmd)
        {
            tmsLocation = cmd.Cmd.TMsLocation;
        }

        public MigrateResult Migrate(Command<Migrate> cmd) => throw NotHere("Migrate");
        public BackupTMResult BackupTM(Command<BackupTM> cmd) => throw NotHere("BackupTM");
        public object RestoreTM(Command<RestoreTM> cmd) => throw NotHere("RestoreTM");
        void INGTMWrapper.RestoreTM(Command<RestoreTM> cmd) => RestoreTM(cmd);
        public GetEntriesResult GetEntries(Command<GetEntries> cmd) => throw NotHere("GetEntries");
        public void Rename(Command<Rename> cmd) => throw NotHere("Rename");
        public void LegacyImport(Command<LegacyTMImport> cmd) => throw NotHere("LegacyImport");
        public RegisterResult Register(Command<Register> cmd) => throw NotHere("Register");
        public int GetProgress(Command<GetProgress> cmd) => 100;
        public TMEStartResult TMEStart(Command<TMEStart> cmd) => throw NotHere("TMEStart");
        public TMEWindowResult TMEWindow(Command<TMEWindow> cmd) => throw NotHere("TMEWindow");
        public TMECommitResult TMECommit(Command<TMECommit> cmd) => throw NotHere("TMECommit");
        public TMEEndResult TMEEnd(Command<TMEEnd> cmd) => throw NotHere("TMEEnd");
        public ConcordanceResult Concordance(Command<Concordance> cmd) => throw NotHere("Concordance");

        private static NotSupportedException NotHere(string command)
        {
            return new NotSupportedException(command + " is not supported by the in-process TM engine.");
        }
    }
}
