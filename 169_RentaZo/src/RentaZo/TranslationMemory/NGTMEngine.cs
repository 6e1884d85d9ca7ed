/*
 * Implements the ITMEngine contract on top of one NGTMWrapper instance. Each public method wraps
 * an NGTM command object in a Command<T>, sends it through that wrapper, converts the reply into
 * the host's entry, hit, info or exception types, and addresses memories by name, which is the
 * last segment of a path wherever a directory is passed. The constructor must call Initialize on
 * the wrapper before any other call, and UnInit ends its use. An engine built in temporary-TM-only
 * mode refuses to create non-temporary memories and refuses SetConfig. Lookup results pass through
 * CorrectAttr, which copies translatable tag attributes from the query into each hit's target.
 * Entry-editing scopes follow a fixed sequence: TMEStart, then TMEWindow or TMECommit calls, then
 * TMEEnd, all sharing one scope handle string.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Diagnostics;
// using RentaZo.Common.Exception; (no part holds this namespace)
// using RentaZo.Common.Expr.Concordance; (no part holds this namespace)
using RentaZo.Common.ResFx.Heavy;
using RentaZo.CoreStructures;
// using RentaZo.CoreStructures.Helpers; (no part holds this namespace)
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
// using RentaZo.TranslationMemory.Common.Helpers; (no part holds this namespace)
using Microsoft.Extensions.DependencyInjection;
using NGTM;
using NGTM.Exceptions;
using NGTM.Model;
using NGTM.Model.Commands;
using NGTM.Model.Extensions;
using NGTM.Model.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Schema;
using static RentaZo.TranslationMemory.TemporaryTM;
using ConcordanceResult = RentaZo.CoreStructures.ConcordanceResult;
using DBSchemaState = RentaZo.TranslationMemory.Common.DBSchemaState;
using Segment = RentaZo.CoreStructures.Segment;
using TMSettings = NGTM.Model.TMSettings;
using TMException = RentaZo.TranslationMemory.Common.TMException;
using TMReadOnlyException = RentaZo.TranslationMemory.Common.TMReadOnlyException;
using TMExclusionException = RentaZo.TranslationMemory.Common.TMExclusionException;

namespace RentaZo.TranslationMemory
{
    using TranslationMemory = RentaZo.TMEngineWrapper.TranslationMemory;

    public class NGTMEngine : ITMEngine
    {
        /// <summary>
        /// The single wrapper that every command goes through; it is created and initialized in the
        /// private constructor and never replaced afterwards.
        /// </summary>
        NGTMWrapper ngtmWrapper;

        /// <summary>
        /// Static, so every NGTMEngine constructed sets it again to the same path under the temp
        /// root; the last constructed instance determines its value for the whole process.
        /// </summary>
        public static string TempDirectory
        {
            get;private set;
        }

        /// <summary>
        /// Calls to this method are kept only in builds that define DEBUG; its body is empty.
        /// </summary>
        [Conditional("DEBUG")]
        private void ngtmTrace(string ngtmWrapperMethodName, string tmName = null, object cmd = null)
        {
        }

        /// <summary>
        /// Set once at construction; CreateNGTM and SetConfig check it to block non-temporary work.
        /// </summary>
        public bool IsTempTMOnly { get; }


        /// <summary>
        /// Database type names handed to the Create command: CreateWithGuid passes TempDb for
        /// temporary memories and RocksDb otherwise, and CreateNGTM compares against TempDb.
        /// </summary>
        private const string RocksDb = "rocksdb";
        private const string TempDb = "temp";

        /// <summary>
        /// Public entry point for a normal engine: builds a full InitCommand for the given TMs
        /// location and always passes false for temporary-only mode.
        /// </summary>
        public NGTMEngine(string tmsLocation, string logDirectory, System.Diagnostics.TraceLevel logLevel) : this(BuildInitCommand(tmsLocation, logDirectory, logLevel), false)
        {

        }

        /// <summary>
        /// All construction goes through here so that the wrapper is always initialized before the
        /// legacy reader and temp directory are set.
        /// </summary>
        private NGTMEngine(InitCommand initCommand, bool isTempTMOnly)
        {
            this.IsTempTMOnly = isTempTMOnly;

            // Initialize must run first; the later wrapper calls in this class assume an
            // initialized wrapper.
            this.ngtmWrapper = new NGTMWrapper();
            this.ngtmWrapper.Initialize(initCommand);
            // LegacyImport reads the old engine's entries file (078) through this reader.
            NGTMWrapper.LegacyEntriesReader = entriesFile => TranslationMemory.readEntries(Path.GetDirectoryName(entriesFile)).Select(e => e.ToNGTMEntry(true));

            // The __NGTM folder under the temp path reported by TempPathHelper.GetTempPathC
            // becomes the static TempDirectory.
            TempDirectory = Path.Combine(TempPathHelper.GetTempPathC(), "__NGTM");
        }

        /// <summary>
        /// Builds an engine that can only host temporary memories; the custom config from the
        /// dependency container supplies the spectre-processing and index-behaviour options, and
        /// the engine is marked temp-only so CreateNGTM and SetConfig reject other work.
        /// </summary>
        public static NGTMEngine CreateTempTMOnly(string logDirectory, System.Diagnostics.TraceLevel logLevel)
        {
            var config = MSDependencyContainer.Instance.ServiceProvider.GetService<INGTMCustomConfig>();
            var temporaryInitCommand = InitCommand.CreateTempTMOnly(logDirectory, ToNGTMLogLevel(logLevel), config.SimplifiedSpectreProcessing, config.NGTMIndexBehaviour);
            return new NGTMEngine(temporaryInitCommand, true);
        }

        /// <summary>
        /// Same config lookup as CreateTempTMOnly, but the InitCommand also carries the TMs
        /// location, so memories on disk can be used.
        /// </summary>
        private static InitCommand BuildInitCommand(string tmsLocation, string logDirectory, System.Diagnostics.TraceLevel logLevel)
        {
            var config = MSDependencyContainer.Instance.ServiceProvider.GetService<INGTMCustomConfig>();
            return new InitCommand(tmsLocation, logDirectory, ToNGTMLogLevel(logLevel), config.SimplifiedSpectreProcessing, config.NGTMIndexBehaviour);
        }

        /// <summary>
        /// Maps a .NET TraceLevel to the one-letter level string NGTM takes. Off and Error both
        /// give "E", Warning gives "W", Info gives "I" and Verbose gives "D"; any value outside the
        /// switch keeps the initial "E".
        /// </summary>
        private static string ToNGTMLogLevel(System.Diagnostics.TraceLevel logLevel)
        {
            string ngtmLogLevel = "E";

            switch(logLevel)
            {
                case System.Diagnostics.TraceLevel.Off:
                case System.Diagnostics.TraceLevel.Error:
                    ngtmLogLevel = "E";
                    break;
                case System.Diagnostics.TraceLevel.Warning:
                    ngtmLogLevel = "W";
                    break;
                case System.Diagnostics.TraceLevel.Info:
                    ngtmLogLevel = "I";
                    break;
                case System.Diagnostics.TraceLevel.Verbose:
                    ngtmLogLevel = "D";
                    break;
            }

            return ngtmLogLevel;
        }

        /// <summary>
        /// Hands shutdown to the wrapper; further commands through this engine depend on the
        /// wrapper still accepting them afterwards.
        /// </summary>
        public void UnInit()
        {
            this.ngtmWrapper.UnInit();
        }

        /// <summary>
        /// The memory object and the offline flag are not used: the entry is always added by name,
        /// outside import mode.
        /// </summary>
        public void AddEntryByModifSession(string tmName, TranslationMemory a, TMEntry tmEntry, bool offline)
        {
            this.AddEntry(tmName, tmEntry, false);
        }

        /// <summary>
        /// Gives the new memory a fresh random Guid and returns it, using the default tag
        /// strictness and a non-temporary database.
        /// </summary>
        public Guid Create(TMCreateInfo createInfo)
        {
            return this.CreateWithGuid(createInfo, Guid.NewGuid());
        }

        /// <summary>
        /// Creates the memory under createInfo.Name and returns newGuid. The Guid is stored among
        /// the immutable properties, so it is fixed from creation on.
        /// </summary>
        public Guid CreateWithGuid(TMCreateInfo createInfo, Guid newGuid, TMITagStrictness tagStrictness = TMITagStrictness.Loose, bool isTemporary = false)
        {
            // Settings are adjusted first so that the immutable and mutable property sets built
            // below already hold the adjusted values.
            createInfo.EnsureNgtmCompatibleSettings();

            this.CreateNGTM(createInfo.Name, isTemporary? TempDb: RocksDb, createInfo.ToImmutableTMProperties(newGuid), createInfo.ToMutableTMProperties(), createInfo.Directory);
            
            // Only temporary memories are opened right after creation; a regular memory stays
            // closed until Open or OpenAsTryDisposable is called for it.
            if(isTemporary)
            {
                this.OpenNGTM(createInfo.Name);
            }

            return newGuid;
        }

        /// <summary>
        /// Either deletes a memory's data or only detaches it from the engine, depending on the
        /// flags.
        /// </summary>
        public void Delete(Guid guid, string directory, bool deleteOldTMFiles, bool isTemporary = false)
        {
            try
            {
                // A temporary memory is named by its Guid string; any other memory is resolved by
                // reading its info through the directory's last path segment.
                string name = isTemporary ? guid.ToString() : GetInfo(directory).Name;

                // Data is deleted when the caller asks for old files to go or when the memory is
                // temporary; in every other case the memory is only detached and its files remain.
                if (deleteOldTMFiles || isTemporary)
                {
                    var cmd = new Command<DeleteTM>(new DeleteTM(name));
                    this.ngtmWrapper.DeleteTM(cmd);
                }
                else
                {
                    var cmd = new Command<Detach>(new Detach(name));
                    this.ngtmWrapper.Detach(cmd);
                }
            }
            catch (NGTMWrapperException ex)
            {
                // Only wrapper exceptions are turned into TMExclusionException, with a fixed
                // message when the wrapper gave none.
                throw new TMExclusionException(ex.Message ?? "Delete operation failed.");
            }
        }

        /// <summary>
        /// Renames through the wrapper, then checks the outcome by listing memories: the old name
        /// must match none and the new name exactly one, otherwise null is returned instead of
        /// info. For example, if the listing still finds the old name once, the method returns null
        /// even though Rename itself did not throw.
        /// </summary>
        public TMInfo Rename(string tmName, Guid guid, string currentDirectory, string newName, string newPath = null)
        {
            string tmNameOld = tmName;

            var cmd = new Command<Rename>(new Rename(tmNameOld, newName, newPath));
            this.ngtmWrapper.Rename(cmd);

            // Each ListTMs call sends a List command with the name as its pattern, so this check
            // costs two extra round trips.
            if (this.ListTMs(tmNameOld).Result.Count != 0 || this.ListTMs(newName).Result.Count != 1)
            {
                return null;
            }

            var info = this.GetInfoByName(newName);
            return info;
        }

        /// <summary>
        /// Opens the memory named by the directory's last path segment and always returns null;
        /// callers use the name, not a returned object, for later calls.
        /// </summary>
        public TranslationMemory Open(string tmDirectory, bool a)
        {
            string tmName = Path.GetFileName(tmDirectory);
            this.OpenNGTM(tmName);

            return null;
        }

        /// <summary>
        /// The disposable carries the memory name, taken from the directory the same way Open takes
        /// it.
        /// </summary>
        public ITryDisposable OpenAsTryDisposable(string tmDirectory, bool IsRepairNeeded)
        {
            this.Open(tmDirectory, IsRepairNeeded);
            return new NGTMTryDisposable(this, Path.GetFileName(tmDirectory));
        }

        /// <summary>
        /// The int key is cast to ulong for the engine. Null is returned when the wrapper returns
        /// nothing, when the result type is not Success, or when the entry is missing.
        /// </summary>
        public TMEntry GetEntry(string tmName, TranslationMemory a, int key)
        {
            var cmd = new Command<GetEntry>(new GetEntry(tmName, (ulong)key));
            var result = this.ngtmWrapper.GetEntry(cmd);

            if (result != null && result.Result?.GetResult == GetEntryResultType.Success)
            {
                return result?.Result?.Entry?.ToRentaZoEntry();
            }

            return null;
        }

        /// <summary>
        /// The update result is not passed on, but UpdateEntry(string, TMEntry) still throws when
        /// the engine reports an error; the memory object and offline flag are not used.
        /// </summary>
        public void UpdateEntry(string tmName, TranslationMemory a, TMEntry entry, bool offline)
        {
            var result = this.UpdateEntry(tmName, entry);
        }

        /// <summary>
        /// Converts the entry, sends the update, and turns an error result into a host exception
        /// whose message is prefixed with the memory name in brackets.
        /// </summary>
        public UpdateEntryResult UpdateEntry(string tmName, TMEntry entry)
        {

            var result = this.ngtmWrapper.UpdateEntry(new Command<UpdateEntry>(new UpdateEntry(tmName, entry.ToNGTMEntry())));

            if (result.IsError)
            {
                throw this.ConvertException(result.Result.ResultType, "[" + tmName + "]: " + result.Result.ResultTypeString, result.Result.LegacyCode);
            }

            return result;
        }

        /// <summary>
        /// The int key is cast to ulong and forwarded; the delete result is not passed on.
        /// </summary>
        public void DeleteEntry(string tmName, TranslationMemory a, int key)
        {
            var result = this.DeleteEntry(tmName, (ulong)key);
        }

        /// <summary>
        /// Maps each position in segment.Tags to its index among the non-None tags, with -1 for
        /// None tags. For tags [None, Open, None, Close] the list is [-1, 0, -1, 1].
        /// </summary>
        List<int> AllTagIX2ItagIX(NGTM.Model.Segment segment)
        {
            var allToI = new List<int>(segment.Tags.Count);
            int currentI = 0;
            for (int i = 0; i < segment.Tags.Count; i++)
            {
                if (segment.Tags[i].Type != NGTM.Model.Tag.TagType.None)
                {
                    allToI.Add(currentI++);
                }
                else
                {
                    allToI.Add(-1);
                }
            }
            return allToI;
        }

        /// <summary>
        /// Copies lookup inline tags that carry a translatable attribute into the hit's target
        /// segment, at the positions given by luToDestTags. In every early exit rentaZoDest comes
        /// back unchanged: when the lookup has no tags, when the map is empty, when the map is
        /// shorter than a tag index, or when no tag qualifies.
        /// </summary>
        Segment CorrectAttr(
            NGTM.Model.Segment lookup,
            NGTM.Model.Segment destination,
            List<int> luToDestTags,
            SegmentFinalView rentaZoLookup,
            Segment rentaZoDest)
        {
            if (lookup.Tags == null || lookup.Tags.Count == 0)
            {
                return rentaZoDest;
            }

            if (luToDestTags == null || luToDestTags.Count == 0)
            {
                return rentaZoDest;
            }

            // Built lazily on the first translatable attribute, so destinations whose lookup tags
            // have no translatable attributes never pay for the mapping.
            List<int> allToI = null;

            // Counts the lookup's non-None tags that reach this point and indexes
            // rentaZoLookup.ITags in step with them.
            int currentI = 0;
            var destITags = new List<int>(destination.Tags.Count);
            var luITags = new List<InlineTag>(destination.Tags.Count);
            // luToDestTags is indexed by the lookup's position in Tags, counting None tags too,
            // while currentI counts only the non-None tags. Example: lookup tags [Open, Close],
            // map [1, -1], destination tags [None, Open] (all-to-I [-1, 0]); at i = 0, ITags[0]
            // has a translatable attribute, so destination ITag 0 receives lookup ITag 0; at i = 1
            // the -1 skips the tag but still advances currentI.
            for (int i = 0; i != lookup.Tags.Count(); i++)
            {
                var currTag = lookup.Tags[i];
                if (currTag.Type == NGTM.Model.Tag.TagType.None)
                {
                    continue;
                }

                // A map shorter than the lookup's tag list abandons the whole correction,
                // including pairs already collected.
                if (i >= luToDestTags.Count)
                {
                    return rentaZoDest;
                }

                // A -1 entry means this lookup tag has no counterpart in the destination; currentI
                // still advances so the following tags stay aligned with rentaZoLookup.ITags.
                if (luToDestTags[i] == -1)
                {
                    ++currentI;
                    continue;
                }

                var iTag = rentaZoLookup.ITags[currentI];
                ++currentI;

                // One translatable attribute is enough to take the whole tag; the break stops
                // after the first one, so each lookup tag is added at most once.
                foreach (var attr in iTag.Attributes)
                {
                    if (!attr.IsTranslatable)
                    {
                        continue;
                    }

                    if (allToI == null)
                    {
                        allToI = AllTagIX2ItagIX(destination);
                    }
                    var destITag = allToI[luToDestTags[i]];
                    destITags.Add(destITag);
                    luITags.Add(iTag);

                    break;
                }
            }

            if (destITags.Count == 0)
            {
                return rentaZoDest;
            }
            // The collected destination ITag positions and lookup tags are paired by list index,
            // and the replacement is done on rentaZoDest.
            return RentaZo.CoreStructures.SegmentBuilder.ReplaceInlineTagByITagPos(rentaZoDest, destITags, luITags);
        }

        /// <summary>
        /// Runs a single-segment lookup: builds the NGTM settings and query, reads only the first
        /// result, converts each hit with tag-attribute correction, and returns LSC hits through
        /// sourceInfo.
        /// </summary>
        public TMHit[] Lookup(Guid tmGuid, string tmName, TranslationMemory a, IQuerySession querySession, TMQueryInfo queryInfo, ServerLookupParams lookupParams, out LookupSourceInfo sourceInfo)
        {
            var tmSettings = LookupHelpers.ToTMSettings(tmGuid, queryInfo, lookupParams.BestOnly, lookupParams.UnambiguityCheck, simplifiedSpectreProcessing: CustomConfig.Instance.SimplifiedSpectreProcessing, lookupParams: lookupParams, lscOptions: null);

            var query = LookupHelpers.ToLookupQuery(lookupParams.Segment, lookupParams.PrecedingSegment, lookupParams.FollowingSegment, lookupParams.ContextId);
            // The Lookup command takes a list of queries; here it always holds just this one,
            // which is why only the first result is read below.
            var queries = new List<Lookup.Query>() { query };

            var cmd = new Command<Lookup>(new Lookup(tmName, queries, tmSettings));

            LookupResult lookupResult = this.ngtmWrapper.Lookup(cmd);

            var result = lookupResult.Results?.First();
            // Arrays are sized from the hit counts, with 0 when a list is null, so a result with
            // no hits yields empty arrays rather than null.
            var tmHits = new TMHit[result.Hits?.Count ?? 0];
            var lscHits = new LSCHit[result.LSCHits?.Count ?? 0];

            if (result.Hits != null)
            {
                int hitIndex = 0;
                foreach (var hit in result.Hits)
                {
                    // Fragment ranges are converted against the query segment; the true flag here
                    // differs from the false used for LSC ranges below.
                    var ranges = NGTM.Model.Extensions.SegmentExtensions.RangeTransform(query.Segment, hit.FragmentRanges, true);
                    var tmHit = hit.ToMemoQTMHit(tmGuid, queryInfo.ReverseLookup, tmName, ranges);

                    // In a reverse lookup the stored source side plays the role of the target, so
                    // tag correction works on that side.
                    NGTM.Model.Segment target = queryInfo.ReverseLookup ? hit.Source : hit.Target;

                    // The converted target is replaced by the corrected one; CorrectAttr returns
                    // the same segment when no tag qualifies.
                    tmHit.SetTargetSegment(
                        CorrectAttr(
                            query.Segment,
                            target,
                            hit.LuToDestTags,
                            lookupParams.Segment,
                            tmHit.TargetSegment));

                    tmHits[hitIndex++] = tmHit;
                }
            }

            if (result.LSCHits != null)
            {
                int j = 0;
                foreach (var lscHit in result.LSCHits)
                {
                    // Each LSC hit has a single range, wrapped in a one-item list for
                    // RangeTransform; only the first transformed range is used for start and
                    // length.
                    var ranges = NGTM.Model.Extensions.SegmentExtensions.RangeTransform(query.Segment, new List<NGTM.Model.Commands.RangeInfo>() { lscHit.Range }, false);
                    var rentazoHit = new LSCHit((CharIndex)ranges[0].Start, ranges[0].Length, lscHit.HitCount);
                    // Confidence is fixed at 1.0 for every LSC hit.
                    rentazoHit.TargetConfidence = 1.0;
                    // Placeholder characters are removed so the target is plain text.
                    rentazoHit.Target = new string(lscHit.Target.Where((c) => { return c != NGTM.Model.Tag.Placeholder; }).ToArray());
                    lscHits[j++] = rentazoHit;
                }
            }

            // sourceInfo is set on every path that reaches here, even when there are no LSC hits.
            sourceInfo = new LookupSourceInfo(lscHits, tmName);
            return tmHits;
        }

        /// <summary>
        /// Shared body of both BatchLookup overloads: the index functions hide whether items come
        /// from BatchLookupBestItem objects or parallel arrays. Results go into allHits[tmIndex,
        /// i], one row per TM.
        /// </summary>
        void BatchLookupImpl(
            TMHit[,][] allHits,
            int lookupItemsLength,
            Func<int, Segment> segments,
            Func<int, Segment> precedingSegments,
            Func<int, Segment> followingSegments,
            Func<int, string> contextIds,
            IQuerySession a, bool bestOnly, bool unambiguityCheck, TMQueryInfo queryInfo, LSCOptions lscOptions, Guid tmGuid, string tmName, List<TimeSpan> lookupTimes, int tmIndex, bool registerMeasurement)
        {
            // The stopwatch exists only when measurement is requested; both uses below are inside
            // registerMeasurement checks.
            Stopwatch stopwatch = null;
            if (registerMeasurement)
            {
                stopwatch = Stopwatch.StartNew();
            }
            var tmSettings = LookupHelpers.ToTMSettings(tmGuid, queryInfo, bestOnly, unambiguityCheck, simplifiedSpectreProcessing: CustomConfig.Instance.SimplifiedSpectreProcessing, lscOptions: lscOptions);

            // All items become queries of one Lookup command, so the engine is called once per
            // batch.
            var queries = new List<Lookup.Query>(lookupItemsLength);
            for (int i = 0; i < lookupItemsLength; i++)
            {
                var query = LookupHelpers.ToLookupQuery(segments(i), precedingSegments(i), followingSegments(i), contextIds(i));
                queries.Add(query);
            }

            var cmd = new Command<Lookup>(new Lookup(tmName, queries, tmSettings));

            LookupResult lookupResult = this.ngtmWrapper.Lookup(cmd);

            /* Get all queries and hits*/
            int resultIndex = 0;
            // Results are paired with queries by position; results beyond lookupItemsLength are
            // ignored, and if fewer results come back the remaining cells of allHits are left as
            // they were.
            for (int cmdIndex = 0; cmdIndex < lookupResult.Results.Count && cmdIndex < lookupItemsLength; cmdIndex++)
            {
                var result = lookupResult.Results[cmdIndex];
                var tmHits = new TMHit[result.Hits.Count()];
                int hitIndex = 0;

                foreach (var hit in result.Hits)
                {
                    // resultIndex and cmdIndex hold the same value here, because resultIndex is
                    // incremented once per loop pass while cmdIndex stays below lookupItemsLength.
                    var ranges = NGTM.Model.Extensions.SegmentExtensions.RangeTransform(queries[resultIndex].Segment, hit.FragmentRanges, true);
                    var tmHit = hit.ToMemoQTMHit(tmGuid, queryInfo.ReverseLookup, tmName, ranges);

                    NGTM.Model.Segment target = queryInfo.ReverseLookup ? hit.Source : hit.Target;
                    tmHit.SetTargetSegment(
                        CorrectAttr(
                            queries[cmdIndex].Segment,
                            target,
                            hit.LuToDestTags,
                            segments(cmdIndex),
                            tmHit.TargetSegment));

                    tmHits[hitIndex++] = tmHit;
                }

                // Always true inside this loop, since the loop condition already keeps cmdIndex,
                // and therefore resultIndex, below lookupItemsLength.
                if (resultIndex < lookupItemsLength)
                {
                    allHits[tmIndex, resultIndex++] = tmHits;
                }
            }

            if (registerMeasurement)
            {
                stopwatch.Stop();
                if (lookupTimes != null)
                {
                    lookupTimes.Add(stopwatch.Elapsed);
                }

                // Elapsed milliseconds divided by the number of results, with at least 1 as
                // divisor, using integer division. For example, 250 ms over 4 results gives 62; 0
                // results divides by 1.
                long timePerHit = stopwatch.ElapsedMilliseconds / Math.Max(lookupResult.Results.Count, 1);
                // Measurements are recorded only when a batch diagnostic scope is active on the
                // current context.
                var scope = DiagnosticManagerBatchScope<TMBatchLookupDiagnosticResult, TMBatchLookupDiagnosticScopeItem>.Current;
                if (scope != null)
                {
                    int scopeItemsIndex = 0;
                    foreach (var result in lookupResult.Results)
                    {
                        // Scope items are paired with results in order; results past
                        // lookupItemsLength are not recorded.
                        if (scopeItemsIndex < lookupItemsLength)
                        {
                            scope.DiagnosticManager.RegisterMeasurementResult(new TMBatchLookupDiagnosticResult(scope.ScopeItems[scopeItemsIndex++], tmGuid, tmName, result.Hits.Count, timePerHit));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adapts an array of BatchLookupBestItem to the index functions; this overload passes no
        /// lookupTimes list, so elapsed times are not collected.
        /// </summary>
        public void BatchLookup(
            TMHit[,][] allHits,
            BatchLookupBestItem[] lookupItems,
            IQuerySession querySession,
            bool bestOnly,
            bool unambiguityCheck,
            TMQueryInfo queryInfo,
            LSCOptions lscOptions,
            Guid tmGuid,
            string tmName,
            int tmIndex,
            bool registerMeasurement)
        {
            BatchLookupImpl(
                allHits,
                lookupItems.Length,
                (i) => lookupItems[i].Segment,
                (i) => lookupItems[i].PrecedingSegment,
                (i) => lookupItems[i].FollowingSegment,
                (i) => lookupItems[i].ContextId,
                querySession,
                bestOnly,
                unambiguityCheck,
                queryInfo,
                lscOptions,
                tmGuid,
                tmName,
                null,
                tmIndex,
                registerMeasurement);
        }

        /// <summary>
        /// Adapts four parallel arrays to the index functions. segments.Length sets the item count,
        /// so the other three arrays must be at least that long.
        /// </summary>
        public void BatchLookup(
            TMHit[,][] allHits,
            Segment[] segments,
            Segment[] precedingSegments,
            Segment[] followingSegments,
            string[] contextIds,
            IQuerySession querySession,
            bool bestOnly,
            bool unambiguityCheck,
            TMQueryInfo queryInfo,
            LSCOptions lscOptions,
            Guid tmGuid,
            string tmName,
            List<TimeSpan> lookupTimes,
            int tmIndex,
            bool registerMeasurement)
        {
            BatchLookupImpl(
                allHits,
                segments.Length,
                (i) => segments[i],
                (i) => precedingSegments[i],
                (i) => followingSegments[i],
                (i) => contextIds[i],
                querySession,
                bestOnly,
                unambiguityCheck,
                queryInfo,
                lscOptions,
                tmGuid,
                tmName,
                lookupTimes,
                tmIndex,
                registerMeasurement);
        }

        /// <summary>
        /// Sends only mutable properties, with no immutable set and no metadata, to the memory
        /// named by the directory's last path segment.
        /// </summary>
        public void UpdateInfo(string directory, TMUpdateInfo updateInfo)
        {
            string tmName = Path.GetFileName(directory);

            var mutableProperties = new MutableTMProperties(
                metaData: null,
                IsReadOnly: updateInfo.IsReadOnly,
                Description: updateInfo.Description,
                ClientID: updateInfo.ClientID,
                ProjectID: updateInfo.ProjectID,
                DefaultDomain: updateInfo.DefaultDomain,
                DefaultSubject: updateInfo.DefaultSubject,
                StoreDocumentName: updateInfo.StoreDocumentName,
                StoreFullPath: updateInfo.StoreFullPath);

            var cmd = new Command<SetProperties>(new SetProperties(tmName, new CoreTMProperties(immutableProperties: null, mutableProperties)));
            this.ngtmWrapper.SetProperties(cmd);
        }

        /// <summary>
        /// Reads the memory's properties and converts them into a metadata scheme; the memory is
        /// named by the directory's last path segment.
        /// </summary>
        public TMMetaScheme GetMetaScheme(string tmDirectory)
        {
            string tmName = Path.GetFileName(tmDirectory);

            var cmd = new Command<GetProperties>(new GetProperties(tmName));
            var tmProperties = this.ngtmWrapper.GetProperties(cmd)?.Result;

            return tmProperties.ToMetaScheme();
        }

        /// <summary>
        /// The memory is opened before its metadata scheme is changed; only metaData is set among
        /// the mutable properties.
        /// </summary>
        public void SetMetaScheme(string tmName, string tmDirectory, TMMetaScheme newscheme)
        {
            this.OpenNGTM(tmName);

            var mutableProperties = new MutableTMProperties(metaData: newscheme.ToNGTMMetaScheme());
            var cmd = new Command<SetProperties>(new SetProperties(tmName, new CoreTMProperties(immutableProperties: null, mutableProperties)));
            this.ngtmWrapper.SetProperties(cmd);
        }

        /// <summary>
        /// Resolves the memory by the directory's last path segment, then behaves like
        /// GetInfoByName.
        /// </summary>
        public TMInfo GetInfo(string tmDirectory, bool throwIfNotFound = true)
        {
            string tmName = Path.GetFileName(tmDirectory);
            return this.GetInfoByName(tmName, throwIfNotFound);
        }

        /// <summary>
        /// Returns null only when GetProperties returned null, for example when the memory is not
        /// registered and throwIfNotFound is false.
        /// </summary>
        public TMInfo GetInfoByName(string tmName, bool throwIfNotFound = true)
        {
            var tmProperties = this.GetProperties(tmName, throwIfNotFound);
            if (tmProperties == null)
            {
                return null;
            }

            return tmProperties.ToTMInfo();
        }

        /// <summary>
        /// Only GetPropertiesFailedException is handled; with throwIfNotFound false it is logged
        /// and null is returned, and other exceptions pass through unchanged.
        /// </summary>
        public TMProperties GetProperties(string tmName, bool throwIfNotFound = true)
        {
            try
            {
                var cmdGetProperties = new Command<GetProperties>(new GetProperties(tmName));
                return this.ngtmWrapper.GetProperties(cmdGetProperties)?.Result;
            }
            catch (GetPropertiesFailedException ex)
            {
                if (throwIfNotFound)
                {
                    throw;
                }

                Log.WriteVerbose("The TM is not registered in the engine yet, its properties are not available. This is expected when the TM is about to be registered.", ex);
                return null;
            }
        }

        /// <summary>
        /// Runs a concordance search. Any TM filters are ignored apart from a log line, and any
        /// exception is logged and turned into an empty ConcordanceResult instead of propagating.
        /// </summary>
        public ConcordanceResult ConcordanceEx(string tmName, Guid tmGuid, TranslationMemory a, string[] texts, ConcordanceSettings settings, bool reverseLookup, TMSettingsFilter tmSettings)
        {
            // Stays null on every path, so the Concordance command always receives a null search
            // mode.
            string searchMode = null;
            if (tmSettings?.TMFilters?.Count > 0)
            {
                Log.WriteVerbose("Omitted TMFilters in Concordance.");
            }

            try
            {
                var concordance = new Concordance(
                    tmName,
                    texts.ToList(),
                    reverseLookup,
                    settings.CaseSensitive,
                    settings.NumericEquivalence,
                    settings.Limit,
                    settings.TargetFilterStrings,
                    settings.SortData.ToNGTM(),
                    settings.transSettings?.ToNGTM(),
                    searchMode);

                var cmd = new Command<Concordance>(concordance);
                var result = this.ngtmWrapper.Concordance(cmd);

                // The reverse flag, name and Guid are needed to orient and label the converted
                // result.
                return result.ToRentaZoConcordanceResult(reverseLookup, tmName, tmGuid);
            }
            catch (Exception ex)
            {
                Log.WriteVerbose("Confluence unexpected error.", ex);
            }

            return new ConcordanceResult();
        }

        /// <summary>
        /// New and changed entries are both stored through AddEntry, each list in parallel. The
        /// second loop starts only after the first has finished, and an AddEntry failure surfaces
        /// as an AggregateException from Parallel.ForEach.
        /// </summary>
        public void StoreOfflineChanges(string tmName, TranslationMemory a, List<TMEntry> newEntries, List<TMEntry> changedEntries)
        {
            Parallel.ForEach(newEntries, entry =>
            {
                this.AddEntry(tmName, entry, false);
            });
            Parallel.ForEach(changedEntries, entry =>
            {
                this.AddEntry(tmName, entry, false);
            });
        }

        /// <summary>
        /// True only when every condition of every filter names a field of the memory's scheme with
        /// the same property type; an empty filter list gives true.
        /// </summary>
        public bool AreFiltersApplicable(string tmDirectory, List<TMFilter> fList)
        {
            var metaScheme = this.GetMetaScheme(tmDirectory);

            var fieldNames = metaScheme.FieldNames;
            foreach (var filter in fList)
            {
                foreach (var condition in filter.Conditions)
                {
                    if (!fieldNames.Contains(condition.PropertyName))
                    {
                        return false;
                    }

                    if (metaScheme[condition.PropertyName].PropertyType != condition.PropertyType)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks each metadata property against the scheme: the field must exist with the same
        /// type, a Predefined value must be in the field's value set, and each value of a Dependent
        /// list must be too. One failing property gives false; no properties gives true.
        /// </summary>
        public bool ArePropertiesApplicable(string tmDirectory, TMEntryMetadata metadata)
        {
            var metaScheme = this.GetMetaScheme(tmDirectory);

            var fieldNames = metaScheme.FieldNames;
            for (int i = 0; i < metadata.PropertyCount; i++)
            {
                var property = metadata.GetProperty(i);

                if (!fieldNames.Contains(property.Name))
                {
                    return false;
                }

                if (metaScheme[property.Name].PropertyType != property.PropertyType)
                {
                    return false;
                }

                if (metaScheme[property.Name].PropertyType == TMPropertyTypes.Predefined)
                {
                    if (!metaScheme[property.Name].ValueSet.Contains(property.Value as string))
                    {
                        return false;
                    }
                }
                else if (metaScheme[property.Name].PropertyType == TMPropertyTypes.Dependent)
                {
                    // Dependent values are expected as a List<string>.
                    var values = property.Value as System.Collections.Generic.List<string>;
                    foreach (var value in values)
                    {
                        if (!metaScheme[property.Name].ValueSet.Contains(value))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Backs up the memory to destinationDirectory and returns its last-modified time, read
        /// from the result as UTC ticks.
        /// </summary>
        public DateTime Backup(string tmName, string tmDirectory, string destinationDirectory)
        {
            var cmd = new Command<BackupTM>(new BackupTM(tmName, destinationDirectory));
            var res = this.ngtmWrapper.BackupTM(cmd);
            DateTime dateTime = new DateTime((long)res.Result.LastModified, DateTimeKind.Utc);
            return dateTime;
        }

        /// <summary>
        /// Any exception from the restore, of any type, is swallowed and reported as false; the
        /// wrapper's result object is not examined.
        /// </summary>
        public bool Restore(string tmName, string sourceDirectory, string destinationDirectory, string temporaryDirectory, string db)
        {
            bool actionFailed = false;

            var cmd = new Command<RestoreTM>(new RestoreTM(tmName, sourceDirectory, destinationDirectory, temporaryDirectory, db));

            try
            {
                var res = this.ngtmWrapper.RestoreTM(cmd);
            }
            catch
            {
                actionFailed = true;
            }

            return !actionFailed;
        }

        /// <summary>
        /// Looks up one segment with context and reports only the best score. With minimum score 1
        /// and minimum score difference 0, the first hit of the first result gives the score, and 0
        /// is used when there is no result or hit.
        /// </summary>
        public TemporaryMemoryHit GetBestHit(string tmName, Segment segment, string contextId, Segment precedingSegment, Segment followingSegment, TMITagStrictness tagStrictness)
        {
            var ngtmSegment = segment.ToNGTMSegment();

            (var ngtmPrecSegment, var ngtmFollSegment) = ContextHelpers.ToNGTMPNContext(precedingSegment, followingSegment);

            // These limits go into the first two TMSettings arguments.
            const uint currMinScore = 1;
            const uint currMinScoreDiff = 0;

            var tmSettings = new TMSettings(currMinScore, currMinScoreDiff, null, tagStrictness.ToNGTMTagStrictness(), true, null, null, null, null, null, CustomConfig.Instance.SimplifiedSpectreProcessing, null, null);

            var cmd = new Command<Lookup>(new Lookup(tmName, new List<Lookup.Query>()
            {
                new Lookup.Query(ngtmSegment, ngtmPrecSegment, ngtmFollSegment, contextId)
            }, tmSettings));

            var res = this.ngtmWrapper.Lookup(cmd);

            var currentScore = res.Results.Any() && res.Results.First().Hits.Any()  ? res.Results.First().Hits.First().Score : 0;

            var tmHit = new TemporaryMemoryHit((int)currentScore, false);

            return tmHit;
        }

        /// <summary>
        /// Lookups by Guid are not supported here; this overload always throws.
        /// </summary>
        public TemporaryMemoryHit GetBestHit(Guid currTMGuid, Segment currSegment, string contextId, Segment prcSegment, Segment follSegment)
        {
            throw new NotSupportedException("NGTMEngine looks up by TM name; use GetBestHit(string, ...).");
        }

        /// <summary>
        /// Without a filter no query session is created: a plain all-entries window is returned
        /// with a null session. With a filter a new NGTMQuerySession builds the window, and both
        /// are returned so the caller can manage the session.
        /// </summary>
        public (IQuerySession querySession, IQueryWindow queryWindow) CreateQueryWindow(TMInfo info, uint windowSize = 0, QueryWindowSortDimension sortDimension = QueryWindowSortDimension.EntryId, QueryWindowSortOrder sortOrder = QueryWindowSortOrder.Ascending, QueryFilter filter = null, uint duplicateRemovalOptions = 0)
        {
            if (filter == null)
            {
                return (null, this.CreateAllEntriesQueryWindow(info, windowSize));
            }

            // A non-batch, non-fragment session with no TM filters; the fixed hexadecimal value is
            // passed as roleMaskNPenalties.
            var session = new NGTMQuerySession(this, info.Guid, info.Name, false, false, null, false, 0x7F00000000000000UL, LifecycleManagedResourceTag.QuerySession);
            var queryWindow = session.GetWindow((int)windowSize, sortDimension, sortOrder, filter, duplicateRemovalOptions);
            return (session, queryWindow);
        }

        IQueryWindow CreateAllEntriesQueryWindow(TMInfo info, uint windowSize = 0)
        {
            return new NGTMQueryWindow(this, info.Name, windowSize);
        }

        /// <summary>
        /// Without a path nothing is registered and no error is raised.
        /// </summary>
        public void Register(string tmName, string tmPath = null)
        {
            if (tmPath == null)
            {
                return;
            }
            var cmd = new Command<Register>(new Register(tmName, tmPath));

            // Catch clauses are tried in order, so both already-exists cases become
            // ResouceAlreadyExistsException with the same resource text before the general wrapper
            // case is reached.
            try
            {
                this.ngtmWrapper.Register(cmd);
            }
            catch (TMAlreadyExistsException ex)
            {
                string msg = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMAlreadyExists.Text");
                throw new ResouceAlreadyExistsException(ExceptionMessageSources.TranslationMemory, string.Format(msg, tmName));
            }
            catch (TMAlreadyRegisteredWithLocationException ex)
            {
                string msg = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMAlreadyExists.Text");
                throw new ResouceAlreadyExistsException(ExceptionMessageSources.TranslationMemory, string.Format(msg, tmName));
            }
            catch (NGTMWrapperException ex)
            {
                // Any other wrapper failure becomes ResourceNotFoundException carrying the memory
                // name and the wrapper message, with the original exception kept as inner
                // exception.
                throw new ResourceNotFoundException(Guid.Empty, ExceptionMessageSources.TranslationMemory,
                    "TranslationMemory.TMRegisterFailed", new string[] { tmName, ex.Message }, ex);
            }
        }

        /// <summary>
        /// Unregistering is a Detach, so the memory's files are left in place; a null or empty name
        /// does nothing.
        /// </summary>
        public void UnRegister(string tmName)
        {
            if (string.IsNullOrEmpty(tmName))
            {
                return;
            }
            var cmd = new Command<Detach>(new Detach(tmName));

            try
            {
                this.ngtmWrapper.Detach(cmd);
            }
            catch (NGTMWrapperException ex)
            {
                throw new ResourceNotFoundException(Guid.Empty, ExceptionMessageSources.TranslationMemory,
                    "TranslationMemory.TMUnregisterFailed", new string[] { tmName, ex.Message }, ex);
            }
        }

        /// <summary>
        /// Imports the memory stored in tmDirectory under tmName; progressID can be passed to
        /// GetProgress to follow the import.
        /// </summary>
        public void LegacyImport(string tmName, string tmDirectory, string progressID = null)
        {
           this.ngtmWrapper.LegacyImport(new Command<NGTM.Model.Commands.LegacyTMImport>(new LegacyTMImport(tmName, progressID, tmDirectory)));
        }

        /// <summary>
        /// Points the engine at a new TMs location; refused in temporary-TM-only mode, where there
        /// is no TMs location to change.
        /// </summary>
        public void SetConfig(string tmsLocation)
        {
            if (this.IsTempTMOnly)
            {
                throw new InvalidOperationException("SetConfig is not allowed: this NGTM engine runs in temporary-TM-only mode.");
            }

            var cmd = new Command<SetConfig>(new SetConfig(tmsLocation));
            this.ngtmWrapper.SetConfig(cmd);
        }

        /// <summary>
        /// A null pattern is passed on unchanged to the List command; Rename and GetDBSchemaState
        /// call this with a memory name as the pattern.
        /// </summary>
        public ListResult ListTMs(string pattern = null)
        {
            var cmd = new Command<List>(new List(pattern));
            return this.ngtmWrapper.List(cmd);
        }

       
        public int GetProgress(string progressID)
        {
            return this.ngtmWrapper.GetProgress(new Command<GetProgress>(new GetProgress(progressID)));
        }

        /// <summary>
        /// Maps an engine result type to a host exception. Access, exclusion, invalid-character and
        /// unknown errors give a plain TMException without a legacy code; read-only gives
        /// TMReadOnlyException and size or string-length errors give TMException, both carrying
        /// legacyCode. Any other value gives a generic "Unknown exception" and drops message and
        /// code.
        /// </summary>
        RentaZo.TranslationMemory.Common.TMException ConvertException(AddEntryResultType resultType, string message, int legacyCode)
        {
            switch(resultType)
            {
                case AddEntryResultType.ErrorAccessDenied:
                case AddEntryResultType.ErrorExclusionFailed:
                case AddEntryResultType.ErrorInvalidCharacters:
                case AddEntryResultType.ErrorUnknown:
                    return new TMException(message);

                case AddEntryResultType.ErrorReadOnly:
                    return new TMReadOnlyException(message, legacyCode);

                case AddEntryResultType.ErrorSizeExceeded:
                case AddEntryResultType.ErrorStringLength:
                    return new TMException(message, legacyCode);
            }

            return new TMException("Unknown exception");
        }

        /// <summary>
        /// Adds the converted entry and returns the wrapper's result. A missing result object is
        /// treated as ErrorUnknown with legacy code -1, and any error result becomes a host
        /// exception prefixed with the memory name.
        /// </summary>
        public AddEntryResult AddEntry(string tmName, TMEntry tmEntry, bool isImportMode)
        {
            var result = this.ngtmWrapper.AddEntry(new Command<AddEntry>(new AddEntry(tmName, tmEntry.ToNGTMEntry(), isImportMode)));
            if (result.Result == null)
            {
                throw this.ConvertException(NGTM.Model.Commands.AddEntryResultType.ErrorUnknown, "[" + tmName + "]: Unknown", -1);
            }

            if (result.IsError)
            {
                throw this.ConvertException(result.Result.ResultType, "[" + tmName + "]: " + result.Result.ResultTypeString, result.Result.LegacyCode);
            }
            return result;
        }

        /// <summary>
        /// Explicit interface implementation that discards the AddEntryResult but still throws on
        /// errors.
        /// </summary>
        void ITMEngine.AddEntry(string tmName, TMEntry tmEntry, bool isImportMode)
        {
            this.AddEntry(tmName, tmEntry, isImportMode);
        }

        /// <summary>
        /// Adding by Guid is not supported here; this overload always throws.
        /// </summary>
        public void AddEntry(Guid tmGuid, TMEntry tmEntry)
        {
            throw new NotSupportedException("NGTMEngine adds entries by TM name; use AddEntry(string, TMEntry, bool).");
        }

        /// <summary>
        /// Unlike UpdateEntry and AddEntry, the result is returned without checking for errors.
        /// </summary>
        public DeleteEntryResult DeleteEntry(string tmName, ulong legacyID)
        {
            var result = this.ngtmWrapper.DeleteEntry(new Command<DeleteEntry>(new DeleteEntry(tmName, legacyID, true)));
            return result;
        }

        private void OpenNGTM(string tmName)
        {
            var cmd = new Command<Open>(new Open(tmName));
            this.ngtmWrapper.Open(cmd);
        }

        /// <summary>
        /// Only here is the temp-only rule enforced for creation, so every creation path must go
        /// through this method.
        /// </summary>
        private void CreateNGTM(string tmName, string dbType, ImmutableTMProperties immutables, MutableTMProperties mutables, string tmPath = null)
        {
            if (this.IsTempTMOnly && dbType != TempDb)
            {
                throw new InvalidOperationException("Only temporary TMs can be created: this NGTM engine runs in temporary-TM-only mode.");
            }

            var properties = new CoreTMProperties(immutableProperties: immutables, mutableProperties: mutables);
            var cmd = new Command<Create>(new Create(tmName, dbType, properties, tmPath));
            this.ngtmWrapper.Create(cmd);
        }

        /// <summary>
        /// Opens an edit scope named by scopeHandle, with sorting, filtering and duplicate removal
        /// turned into an NGTM scope, and returns the scope's size. The same handle must be used
        /// for TMEWindow, TMECommit and TMEEnd.
        /// </summary>
        public uint TMEStart(string tmName, string scopeHandle, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortDirection, QueryFilter queryFilter, uint duplicateRemovalOptions)
        {
            var scopeObj = NGTM.Model.Extensions.TMEOperationExtensions.ToTMEScope(sortDimension, sortDirection, queryFilter, duplicateRemovalOptions);
            var cmd = new Command<TMEStart>(new TMEStart(tmName, scopeHandle, scopeObj));
            var result = this.ngtmWrapper.TMEStart(cmd);
            return result.Result.Size;
        }

        /// <summary>
        /// Fetches the rows at the given positions of an open scope.
        /// </summary>
        public List<TMEWindowResult.Result> TMEWindow(string tmName, string scopeHandle, List<int> scopeIndexList)
        {
            var cmd = new Command<TMEWindow>(new TMEWindow(tmName, scopeHandle, scopeIndexList));
            var result = this.ngtmWrapper.TMEWindow(cmd);
            return result.Results;
        }

        /// <summary>
        /// Operations that ToTMEOperation turns into null are dropped without notice; the result
        /// tells whether the memory was modified.
        /// </summary>
        public bool TMECommit(string tmName, string scopeHandle, List<TMOperation> operations)
        {
            var commitList = new List<TMEOperation>();
            foreach (var operation in operations)
            {
                var ngtmOperation = operation.ToTMEOperation();
                if (ngtmOperation != null)
                {
                    commitList.Add(ngtmOperation);
                }
            }

            var cmd = new Command<TMECommit>(new TMECommit(tmName, scopeHandle, commitList));
            var result = this.ngtmWrapper.TMECommit(cmd);
            return result.Result.Modified;
        }

        /// <summary>
        /// Commits queued edit operations outside an edit screen's scope (LocalNGTMEditHandler): a scope
        /// over the whole memory in its internal order is opened, the operations committed and the scope
        /// closed. The engine numbers new entries itself, so firstNewEntryID is not handed on. Returns
        /// the number of operations not committed (0, or all of them when the memory refused the commit).
        /// </summary>
        public uint CommitOperations(string tmName, List<TMOperation> operations, uint firstNewEntryID)
        {
            var scopeHandle = Guid.NewGuid().ToString();
            this.TMEStart(tmName, scopeHandle, QueryWindowSortDimension.Internal, QueryWindowSortOrder.Ascending, new QueryFilter(), 0);
            try
            {
                // Returns 0 when the commit modified the memory and the full operation count when
                // it did not, with nothing in between.
                return this.TMECommit(tmName, scopeHandle, operations) ? 0u : (uint)operations.Count;
            }
            finally
            {
                // The scope is always ended, even when the commit throws.
                this.TMEEnd(tmName, scopeHandle);
            }
        }

        public void TMEEnd(string tmName, string scopeHandle)
        {
            var cmd = new Command<TMEEnd>(new TMEEnd(tmName, scopeHandle));
            this.ngtmWrapper.TMEEnd(cmd);
        }

        /// <summary>
        /// Reads the schema state from the NGTM engine in TMEngineCollection, not through this
        /// instance. Exactly one listed match gives its state, with a missing state read as
        /// LegacyFormat; no match or several matches give NgtmReady.
        /// </summary>
        public DBSchemaState GetDBSchemaState(string tmName)
        {
            var engine = TMEngineCollection.GetTMEngine(TMEngineType.NGTM) as NGTMEngine;
            var listTmNames = engine.ListTMs(tmName);
            var enumerator = listTmNames.Result.List;
            if (enumerator?.Count == 1)
            {
                var currentElement = enumerator[0];
                NGTM.Model.DBSchemaState state = currentElement.GeneratedProperties.DBSchemaState ?? NGTM.Model.DBSchemaState.LegacyFormat;
                return state.ToMemoQDBSchemaState();
            }

            return DBSchemaState.NgtmReady;
        }

        /// <summary>
        /// True only when the migration result is Succeeded; progressID can be passed to
        /// GetProgress to follow the migration.
        /// </summary>
        public bool Migrate(string tmName, string progressID = null)
        {
            var res = this.ngtmWrapper.Migrate(new Command<Migrate>(new Migrate(tmName, progressID)));
            return res.Result.DBMigrationResult == DBMigrationResult.Succeeded;
        }

        /// <summary>
        /// Returns up to count entries starting at idFrom, as the wrapper's raw result.
        /// </summary>
        public GetEntriesResult GetEntries(string tmName, ulong idFrom, uint count)
        {
            var cmd = new Command<GetEntries>(new GetEntries(tmName, idFrom, count));
            return this.ngtmWrapper.GetEntries(cmd);
        }

        /// <summary>
        /// The memory object is not used; the session works through this engine and the memory
        /// name.
        /// </summary>
        public IQuerySession GetQuerySession(Guid tmGuid, string tmName, TranslationMemory a, bool batchQuery, bool fragmentSearch, List<TMFilter> filters, bool sumSoftPenalties, ulong roleMaskNPenalties, LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.QuerySession)
        {
            return new NGTMQuerySession(this, tmGuid, tmName, batchQuery, fragmentSearch,
                filters, sumSoftPenalties, roleMaskNPenalties, tag);
        }


        /// <summary>
        /// Package creation is always a non-batch query session.
        /// </summary>
        public IQuerySession GetQuerySessionForPackageCreation(Guid tmGuid, string tmName, TranslationMemory tm, bool fragmentSearch, List<TMFilter> filters, bool sumSoftPenalties, ulong roleMaskNPenalties, LifecycleManagedResourceTag tag)
        {
            return this.GetQuerySession(tmGuid, tmName, tm, false, fragmentSearch, filters, sumSoftPenalties, roleMaskNPenalties, tag);
        }

        /// <summary>
        /// Every call returns a new direct build session over this engine; the memory object and
        /// resource tag are not used.
        /// </summary>
        public IBuildSession GetBuildSession(string tmName, TranslationMemory a, LifecycleManagedResourceTag resourceTag)
        {
            return new NGTMDirectBuildSession(this, tmName);
        }

        public IMaintenanceSession GetMaintenanceSession(string tmName, TranslationMemory a, bool import)
        {
            return new NGTMMaintenanceSession(this, tmName);
        }

        /// <summary>
        /// When the window is an NGTMQueryWindow it is linked to the new build session; any other
        /// window type is left unlinked, and the query session is not used.
        /// </summary>
        public IBuildSession SwitchToBuild(string tmName, TranslationMemory a, IQuerySession querySession, IQueryWindow queryWindow)
        {
            NGTMDirectBuildSession result;
            result = new NGTMDirectBuildSession(this, tmName);
            if (queryWindow is NGTMQueryWindow)
            {
                (queryWindow as NGTMQueryWindow).BuildSession = result;
            }
            return result;
        }

        /// <summary>
        /// The build session is not used: a fresh non-batch, non-fragment query session without
        /// filters is created.
        /// </summary>
        public IQuerySession SwitchToQuery(Guid tmGuid, string tmName, TranslationMemory a, IBuildSession buildSession, ulong roleMaskNPenalties, LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.QuerySession)
        {
            return new NGTMQuerySession(this, tmGuid, tmName, false, false, null, false, roleMaskNPenalties, tag);
        }
    }
}
