using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Common.Job;
using RentaZo.Common.Model;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.Languages;
using RentaZo.Security; 
using RentaZo.TranslationMemory.Common;
using Microsoft.Extensions.DependencyInjection;
using NGTM.Exceptions;
using Bridarix.Utils;

namespace RentaZo.TranslationMemory

{
    using TranslationMemory = RentaZo.TMEngineWrapper.TranslationMemory;

    /// <summary>
    /// Provides static methods for easily using the TMEngine of the current server application.
    /// </summary>
    public static class TMOperationsHelper
    {
        private static readonly string LegacyDBIndicatorFilename = "MemoQTM.mtm";
        private static readonly string NgtmDBIndicatorFilename = "db.rox";
        private static readonly string NgtmManifestPointerFilename = "CURRENT";

        public static IRentazoTelemetryLogger TelemetryLogger => MSDependencyContainer.Instance
                                                              .ServiceProvider.GetService<IRentazoTelemetryLogger>();

        public static ITMCreationValidator TMCreationValidator =>
        MSDependencyContainer.Instance.ServiceProvider.GetService<ITMCreationValidator>() ?? new TMCreationValidator();
       
        /// <summary>
        /// An inline tag attribute with an empty name makes an entry invalid. errorMsg is null when
        /// the entry is valid.
        /// </summary>
        private static bool HasInvalidEntryTags(TMEntry entry, out string errorMsg)
        {
            errorMsg = null;

            bool hasInvalidTagInSource = entry.SourceSegment.ITags
                .Any(tag => tag.Attributes.Any(attrPair => attrPair.Name.Length == 0));
            bool hasInvalidTagInTarget = entry.TargetSegment.ITags
                .Any(tag => tag.Attributes.Any(attrPair => attrPair.Name.Length == 0));

            if (!hasInvalidTagInSource && !hasInvalidTagInTarget)
            {
                return false;
            }

            // When both segments are invalid, only the source segment is described.
            Segment inValidSeg = hasInvalidTagInSource ? entry.SourceSegment : entry.TargetSegment;
            StringBuilder sb = new StringBuilder();
            sb.Append("doc:");
            sb.Append(Path.GetFileName(entry.Document));
            sb.Append(',');
            sb.Append("text: ");
            sb.Append(inValidSeg.Text);
            sb.Append(',');

            foreach (InlineTag tag in inValidSeg.ITags)
            {
                // Only offending tags get the "tag: " prefix, but every tag's text is appended so
                // the position of the bad one stays visible.
                if (tag.Attributes.Any(attrPair => attrPair.Name.Length == 0))
                {
                    sb.Append("tag: ");
                }
                sb.Append(tag.Ddt);
                sb.Append(',');
            }

            errorMsg = sb.ToString();
            return true;
        }

        /// <summary>
        /// Adds an entry to a Translation Memory on this server, with the specified properties.
        /// </summary>
        /// <param name="tmType">Type of the engine to use.</param>
        /// <param name="tmName">Name of the Translation Memory.</param>
        /// <param name="translationMemory">Object of a Translation Memory opened before.</param>
        /// <param name="tmEntry">An entry to be added to the TM.</param>
        public static void AddEntryByModifSession(TMEngineType tmType, string tmName, TranslationMemory translationMemory, TMEntry tmEntry, bool offline)
        {
            string errorMsg;
            // Entries with invalid tags are dropped after logging, without throwing, so callers
            // get no signal that nothing was added.
            if (HasInvalidEntryTags(tmEntry, out errorMsg))
            {
                Log.WriteError("Invalid tag attributes in entry:" + errorMsg);
                return;
            }

            TMEngineCollection.GetTMEngine(tmType)
                              .AddEntryByModifSession(tmName, translationMemory, tmEntry, offline);
        }
        private static void ApplyTMPenalty(TMHit[] hits, TMQueryInfo queryInfo, string tmName)
        {
            // Penalties are summed over every entry naming this TM, so two entries of 3 and 4 for
            // the same TM give a penalty of 7. A null penalty list means no penalty.
            int penalty = 0;
            if (queryInfo.TMPenalties != null)
            {
                foreach (TMTMPenalty tmPenalty in queryInfo.TMPenalties)
                {
                    if (tmPenalty.TMName == tmName)
                        penalty += tmPenalty.Penalty;
                }
            }
            // A zero or negative total leaves the hits untouched; negative penalties never raise a
            // match rate.
            if (penalty > 0)
            {
                foreach (TMHit hit in hits)
                {
                    // Penalties floor at zero rather than going negative: a hit at 70 with a total
                    // penalty of 80 becomes 0, and one at 95 with a penalty of 5 becomes 90.
                    hit.MatchRate = hit.MatchRate > penalty ? hit.MatchRate - penalty : 0;
                }
            }
        }

        /// <summary>
        /// Searches for a match of the given segment in the specified TM.
        /// </summary>
        /// <param name="tmType">Type of the engine to use.</param>
        /// <param name="tmGuid">Id of the Translation Memory to search.</param>
        /// <param name="tmName">Name of the Translation Memory to search.</param>
        /// <param name="translationMemory">Object of a Translation Memory opened before.</param>
        /// <param name="queryInfo">Information about the source, language setting, current document, etc.</param>
        /// <param name="lookupParams">Specifies how exact the matches have to be, and how many matches to return.</param>
        /// <param name="sourceInfo">Out. Where the TMHit[] came from. Is set to null if nothing specific.</param>
        /// <returns>Hits found for the given segment in the given TM.</returns>
        public static TMHit[] Lookup(TMEngineType tmType, Guid tmGuid, string tmName, TranslationMemory translationMemory, TMQueryInfo queryInfo, ServerLookupParams lookupParams, out LookupSourceInfo sourceInfo)
        {
            return Lookup(tmType, tmGuid, tmName, translationMemory, null, queryInfo, lookupParams, out sourceInfo);
        }

        /// <summary>
        /// Searches for a match of the given segment in the specified TM.
        /// </summary>
        /// <param name="tmType">Type of the engine to use.</param>
        /// <param name="tmGuid">Id of the Translation Memory to search.</param>
        /// <param name="tmName">Name of the Translation Memory to search.</param>
        /// <param name="translationMemory">Object of a Translation Memory opened before.</param>
        /// <param name="querySession">Opened by: OpenForQuery*.</param>
        /// <param name="queryInfo">Information about the source, language setting, current document, etc.</param>
        /// <param name="lookupParams">Specifies how exact the matches have to be, and how many matches to return.</param>
        /// <param name="sourceInfo">Out. Where the TMHit[] came from. Is set to null if nothing specific.</param>
        /// <returns>Hits found for the given segment in the given TM.</returns>
        public static TMHit[] Lookup(TMEngineType tmType, Guid tmGuid, string tmName, TranslationMemory translationMemory,
            IQuerySession querySession, TMQueryInfo queryInfo, ServerLookupParams lookupParams, out LookupSourceInfo sourceInfo)
        {
            var serverHits = TMEngineCollection.GetTMEngine(tmType)
                .Lookup(tmGuid, tmName, translationMemory, querySession, queryInfo, lookupParams, out sourceInfo);
            // An empty or null engine result is normalized to null, so callers never receive an
            // empty array from this overload.
            if (serverHits == null || serverHits.Length == 0)
                return null;
            if (lookupParams.BestOnly && serverHits.Length > 0)
            {
                int maxRate = serverHits[0].MatchRate;
                // With BestOnly, keeps every hit tied with the first one's rate; this assumes the
                // engine returns hits sorted best first. The penalty is applied afterwards, so
                // ties are judged on unpenalized rates.
                serverHits = Array.FindAll(serverHits, chit => chit.MatchRate >= maxRate);
            }
            ApplyTMPenalty(serverHits, queryInfo, tmName);
            return serverHits;
        }
        private static void BatchApplyTMPenalty(TMHit[,][] allHits, TMQueryInfo queryInfo, string tmName, int tmIndex)
        {
            int penalty = 0;
            if (queryInfo.TMPenalties != null)
            {
                foreach (TMTMPenalty tmPenalty in queryInfo.TMPenalties)
                {
                    if (tmPenalty.TMName == tmName)
                        penalty += tmPenalty.Penalty;
                }
            }
            if (penalty > 0)
            {
                // Walks only this TM's row of the results grid (first dimension is the TM index,
                // second the segment), so penalties for one TM never touch another TM's hits, even
                // when rows are filled in parallel.
                for (int i = 0; i < allHits.GetLength(1); i++)
                {
                    // Segments with no hits are left as null slots.
                    if (allHits[tmIndex, i] != null)
                    {
                        foreach (TMHit hit in allHits[tmIndex, i])
                        {
                            hit.MatchRate = hit.MatchRate > penalty ? hit.MatchRate - penalty : 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This API seems a little bit different from the others, because it handles multiple TMs,
        /// and could use still in-parallel searching.
        /// </summary>
        /// <param name="allHits">Results.</param>
        /// <param name="lookupItems">Items to batch search in.</param>
        /// <param name="querySession">Opened by: OpenForQuery*.</param>
        /// <param name="bestOnly">Return best only results.</param>
        /// <param name="unambiguityCheck">Use unambigous algorithm.</param>
        /// <param name="queryInfo">Document context for fragment penalties and such.</param>
        /// <param name="lscOptions">Feed LSC, Enable NER, AlwaysSearchInPartialMatchLSCMode.</param>
        /// <param name="guid">The GUID of the TM.</param>
        /// <param name="tmName">The name of the TM.</param>
        /// <param name="tmIndex">Creates an index of TMs so that each loop we ask multiple segments for one TM,
        /// then multiple segments for another TM, and so on. This will allow us to search in parallel.</param>
        public static void BatchLookup(TMHit[,][] allHits, BatchLookupBestItem[] lookupItems, IQuerySession querySession, bool bestOnly, bool unambiguityCheck, TMQueryInfo queryInfo, LSCOptions lscOptions, Guid guid, string tmName, int tmIndex)
        {
            // The engine is chosen from queryInfo rather than a tmType parameter, so
            // queryInfo.TMEngineType must already be set by the caller.
            TMEngineCollection.GetTMEngine(queryInfo.TMEngineType)    //queryInfo created from ApplicationModelAdapter.CreateTMQueryInfo, which will already define the engineType
                .BatchLookup(allHits: allHits, lookupItems: lookupItems, querySession: querySession, bestOnly: bestOnly,
                    unambiguityCheck: unambiguityCheck, queryInfo: queryInfo, lscOptions: lscOptions, guid: guid,
                    tmName: tmName, tmIndex: tmIndex);

            // Penalty is applied after the engine fills this TM's row, without the best-hit
            // trimming done by the segment-based overload.
            BatchApplyTMPenalty(allHits: allHits, queryInfo: queryInfo, tmName: tmName, tmIndex: tmIndex);
        }

        /// <summary>
        /// This API seems a little bit different from the others, because it handles multiple TMs,
        /// and could use still in-parallel searching.
        /// </summary>
        /// <param name="allHits">Results.</param>
        /// <param name="segments">Segments to batch search in.</param>
        /// <param name="precedingSegments">Preceding segments.</param>
        /// <param name="followingSegments">Following segments.</param>
        /// <param name="contextIds">Segments ids as context IDs.</param>
        /// <param name="querySession">Opened by: OpenForQuery*.</param>
        /// <param name="bestOnly">Return best only results.</param>
        /// <param name="unambiguityCheck">Use unambigous algorithm.</param>
        /// <param name="queryInfo">Document context for fragment penalties and such.</param>
        /// <param name="lscOptions">Feed LSC, Enable NER, AlwaysSearchInPartialMatchLSCMode.</param>
        /// <param name="tmGuid">The GUID of the TM.</param>
        /// <param name="tmType">Type of engine.</param>
        /// <param name="tmName">The name of the TM.</param>
        /// <param name="lookupTimes">Base QuickLookup time.</param>
        /// <param name="tmIndex">Creates an index of TMs so that each loop we ask multiple segments for one TM,
        /// then multiple segments for another TM, and so on. This will allow us to search in parallel.</param>
        public static void BatchLookup(TMHit[,][] allHits, Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIds,
            IQuerySession querySession, bool bestOnly, bool unambiguityCheck, TMQueryInfo queryInfo, LSCOptions lscOptions, Guid tmGuid, TMEngineType tmType, string tmName, List<TimeSpan> lookupTimes, int tmIndex)
        {
            // Usually queryInfo is spawned by from ApplicationModelAdapter.CreateTMQueryInfo, but not all callers of 
            // this code path use that logic. Thus, assigning the tmType is added for safety.
            queryInfo.TMEngineType = tmType;

            var tmEngine = TMEngineCollection.GetTMEngine(queryInfo.TMEngineType);
            tmEngine.BatchLookup(allHits: allHits, segments: segments, precedingSegments: precedingSegments, followingSegments: followingSegments,
                contextIds: contextIds, querySession: querySession, bestOnly: bestOnly, unambiguityCheck: unambiguityCheck,
                queryInfo: queryInfo, lscOptions: lscOptions, tmGuid: tmGuid,
                tmName: tmName, lookupTimes: lookupTimes, tmIndex: tmIndex);

            BatchApplyTMPenalty(allHits: allHits, queryInfo: queryInfo, tmName: tmName, tmIndex: tmIndex);
            // After penalties, any segment whose best hit is below 100 keeps only that first hit;
            // lists led by a 100 or higher hit keep all their hits. This runs after the penalty,
            // so a 100 hit pushed to 98 by a penalty is trimmed to one.
            for (int i = 0; i < segments.Length; i++)
            {
                TMHit[] tmHit = allHits[tmIndex, i];
                // Relies on the engine placing the best hit first in each slot; null and
                // single-hit slots are left as they are.
                if (tmHit != null && tmHit.Length > 1 && tmHit[0].MatchRate < 100)
                    allHits[tmIndex, i] = new TMHit[] { tmHit[0] };
            }
        }

        /// <summary>
        /// Returns concordance hits for specified query strings.
        /// </summary>
        /// <param name="tmType">Type of the engine to use.</param>
        /// <param name="tmName">Name of the TM to be searched in.</param>
        /// <param name="tmGuid">Guid of the TM to be searched in.</param>
        /// <param name="translationMemory">Object of a Translation Memory opened before.</param>
        /// <param name="texts">Texts have to be included in the source or target segment of the matches.</param>
        /// <param name="reverseLookup">Search in translations, rather than sources.</param>
        /// <param name="tmSettings">What to include in matches (case sensitivity, document, author, etc.)</param>
        /// <returns>The matches with all the required data (properties, original segments, etc.)</returns>
        public static ConcordanceResult ConcordanceEx(TMEngineType tmType, string tmName, Guid tmGuid, TranslationMemory translationMemory,
            string[] texts, ConcordanceSettings settings, bool reverseLookup, TMSettingsFilter tmSettings)
        {
            return TMEngineCollection.GetTMEngine(tmType).ConcordanceEx(tmName, tmGuid, translationMemory, texts, settings, reverseLookup, tmSettings);
        }

        /// <summary>
        /// Gets a Translation Memory entry from a Translation Memory.
        /// </summary>
        /// <param name="tmType">Type of the engine to use.</param>
        /// <param name="tmName">Name of the Translation Memory.</param>
        /// <param name="translationMemory">Object of a Translation Memory opened before.</param>
        /// <param name="key">Index of the entry to be retrieved.</param>
        /// <returns>The specified entry of the Translation Memory with all the required data (properties, original segments, etc.)</returns>
        public static TMEntry GetEntry(TMEngineType tmType, string tmName, TranslationMemory translationMemory, int key)
        {
            return TMEngineCollection.GetTMEngine(tmType).GetEntry(tmName, translationMemory, key);
        }

        /// <summary>
        /// Deletes the entry from the Translation Memory.
        /// </summary>
        /// <param name="tmType">Type of the engine to use.</param>
        /// <param name="tmName">Name of the Translation Memory.</param>
        /// <param name="translationMemory">Object of a Translation Memory opened before.</param>
        /// <param name="key">Index of the entry to be retrieved.</param>
        public static void DeleteEntry(TMEngineType tmType, string tmName, TranslationMemory translationMemory, int key)
        {
            TMEngineCollection.GetTMEngine(tmType).DeleteEntry(tmName, translationMemory, key);
        }

        /// <summary>
        /// Updates the entry of a Translation Memory.
        /// </summary>
        /// <param name="tmType">Type of the engine to use.</param>
        /// <param name="tmName">Name of the Translation Memory.</param>
        /// <param name="translationMemory">Object of a Translation Memory opened before.</param>
        /// <param name="entry">Entry with new values set.</param>
        public static void UpdateEntry(TMEngineType tmType, string tmName, TranslationMemory translationMemory, TMEntry entry, bool offline)
        {
            TMEngineCollection.GetTMEngine(tmType).UpdateEntry(tmName, translationMemory, entry, offline);
        }

        /// <summary>
        /// A TM query window is a data "cache" over the translation memory,
        /// which allow us to retrieve large amounts of entries, even with
        /// sorting, filtering  and so on, in many cases faster than by more TM entry retrieval calls.
        /// </summary>
        /// <param name="info">Target TM info object.</param>
        /// <param name="windowSize">Max number of entries to retrieve into the query window (optional)</param>
        /// <param name="sortDimension">Sorting dimension (optional)</param>
        /// <param name="sortOrder">Sorting order (optional)</param>
        /// <param name="filter">Query filter (optional).</param>
        /// <param name="duplicateRemovalOptions">Options for making the TM window query not return duplicates. Work in progress, not implemented yet.</param>
        /// <returns>A query window object loaded with all the requested data.</returns>
        public static (IQuerySession, IQueryWindow) CreateQueryWindow(TMInfo info, UInt32 windowSize = 0,
            QueryWindowSortDimension sortDimension = QueryWindowSortDimension.Default, QueryWindowSortOrder sortOrder = QueryWindowSortOrder.Default,
            QueryFilter filter = null, UInt32 duplicateRemovalOptions = 0)
        {
            // The engine is chosen from info.TMEngineType; the result pairs the session with its
            // window.
            return TMEngineCollection.GetTMEngine(info.TMEngineType).CreateQueryWindow(info, windowSize, sortDimension, sortOrder, filter, duplicateRemovalOptions);
        }

        /// <summary>
        /// Stores the changed entries  without the modification session. Works only for tms which have no other opened sessions.
        /// </summary>
        /// <param name="tmType">Type of the engine to use.</param>
        /// <param name="tmName">Name of the Translation Memory.</param>
        /// <param name="tm">The TM object opened with IQuerySession.GetTranslationMemory.</param>
        /// <param name="newEntries">Entries to add.</param>
        /// <param name="changedEntries">Entries to update.</param>
        public static void StoreOfflineChanges(TMEngineType tmType, string tmName, TranslationMemory tm,
            List<TMEntry> newEntries, List<TMEntry> changedEntries)
        {
            TMEngineCollection.GetTMEngine(tmType).StoreOfflineChanges(tmName, tm, newEntries, changedEntries);
        }

        /// <summary>
        /// Creates a Translation Memory the server memorizes current Translation Memories.
        /// </summary>
        /// <param name="createInfo">Properties of the new Translation Memory.</param>
        /// <returns>The GUID of the newly created Translation Memory.</returns>
        /// <exception cref="RentaZo.Common.ResouceAlreadyExistsException"></exception>
        public static Guid Create(TMCreateInfo createInfo)
        {
            
            // The path limit is only checked when a directory is given; an empty directory skips
            // it.
            if(!string.IsNullOrEmpty(createInfo.Directory))
                ResourceDirectoryNameLimit.AssertPathFits(createInfo.Directory, HeavyResourceTypes.TM, "Resource.NameTooLong");
            
            // When classic creation is not allowed, a classic request is upgraded in place to the
            // newer engine before the telemetry event is built, so the event records the upgraded
            // engine type and the later type check does not throw.
            if (createInfo.TMEngineType == TMEngineType.OldTMEngine && !TMCreationValidator.IsClassicTMCreationAllowed())
            {
                createInfo.UpgradeToNgtm();
            }
            // IsSuccess starts true and is cleared by either catch, so the event reports failure
            // for every exception path.
            TMCreationEvent tmEvent = new TMCreationEvent
            {
                TMEngineType = createInfo.TMEngineType.ToString(),
                SourceLangCode = createInfo.LangCodePair.SourceLangCode,
                TargetLangCode = createInfo.LangCodePair.TargetLangCode,
                UseContext = createInfo.UseContext,
                AllowReverseLookup = createInfo.AllowReverseLookup,
                AllowMultipleTranslations = createInfo.AllowMultipleTranslations,
                IceSpice = createInfo.IceSpice,
                IsSuccess = true
            };

            // Stays Guid.Empty only if an exception escapes, in which case it is never returned.
            Guid resultGuid = Guid.Empty;
            Stopwatch sw = Stopwatch.StartNew();

            try
            {
                // Checked inside the try so that a refused engine type is also counted as a failed
                // creation in telemetry.
                ThrowIfNotAllowedTMTypeIsUsed(createInfo);
                resultGuid = TMEngineCollection.GetTMEngine(createInfo.TMEngineType).Create(createInfo);
            }
            catch (TMAlreadyExistsException)
            {
                tmEvent.IsSuccess = false;
                string messagePattern = RentaZoResourceManager.Instance.GetString("TranslationMemory.TMAlreadyExists.Text");

                throw new ResouceAlreadyExistsException(ExceptionMessageSources.LocalMessage, 
                    string.Format(messagePattern, createInfo.Name));
            }
            catch
            {
                tmEvent.IsSuccess = false;
                throw;
            }
            finally
            {
                // Telemetry is sent in finally so that both success and failure are timed and
                // reported; with no logger registered, nothing is sent and creation still
                // proceeds.
                sw.Stop();
                tmEvent.ElapsedMilliseconds = sw.ElapsedMilliseconds;
                IRentazoTelemetryLogger telemetryLog = MSDependencyContainer.Instance
                    .ServiceProvider.GetService<IRentazoTelemetryLogger>();
                telemetryLog?.TrackEvent(tmEvent);
            }
            return resultGuid;
        }

        private static void ThrowIfNotAllowedTMTypeIsUsed(TMCreateInfo createInfo)
        {
            if (createInfo.TMEngineType == TMEngineType.OldTMEngine && !TMCreationValidator.IsClassicTMCreationAllowed())
            {
                throw new UserException(ExceptionMessageSources.ResourceManager, "TranslationMemory.ErrorCreatingClassicTM.Text");
            }
        }

        public static TMEngineType GetTmEngineTypeForSourceLanguage(string sourceLangCode)
        {
            // Source languages that count as legacy-only targets are sent to the newer engine; all
            // others go to the classic engine.
            return LanguageData.IsLegacyOnlyTarget(sourceLangCode)
                ? TMEngineType.NgtmTMEngine
                : TMEngineType.OldTMEngine;
        }

        /// <summary>
        /// Returns an unopened TranslationMemory object, with its properties (valid after calling GetProperties or OpenForQuery).
        /// The caller must close this Translation Memory as soon as possible with a TMOperationsHelper.Close() call.
        /// </summary>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <returns>A newly opened Translation Memory object or null on failure.</returns>
        public static TranslationMemory Open(string tmDirectory)
        {
            return Open(GetTMEngineTypeBasedOnDir(tmDirectory), tmDirectory);
        }

        /// <summary>
        /// Returns an unopened TranslationMemory object, with its properties (valid after calling GetProperties or OpenForQuery).
        /// The caller must close this Translation Memory as soon as possible with a TMOperationsHelper.Close() call.
        /// </summary>
        /// <param name="tmType">Type of the engine to open.</param>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <returns>A newly opened Translation Memory object or null on failure.</returns>
        public static TranslationMemory Open(TMEngineType tmType, string tmDirectory)
        {
            return Open(tmType, tmDirectory, false);
        }

        /// <summary>
        /// Opens the TM during open sessions.
        /// </summary>
        /// <param name="tmType">Type of the engine to open.</param>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <param name="IsRepairNeeded"> Indicate the Open is in a repair process.</param>
        public static TranslationMemory Open(TMEngineType tmType, string tmDirectory, bool IsRepairNeeded)
        {
            return TMEngineCollection.GetTMEngine(tmType).Open(tmDirectory, IsRepairNeeded);
        }

        /// <summary>
        /// Returns an unopened TranslationMemory object as try-disposable, with its properties (valid after calling GetProperties or OpenForQuery).
        /// The caller must close this Translation Memory as soon as possible with a TMOperationsHelper.Close() call unless it was closed by the TryDispose.
        /// <param name="tmType">Type of the engine to open.</param>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <returns>A newly opened Translation Memory object or null on failure.</returns>
        /// </summary>
        public static ITryDisposable OpenAsTryDisposable(TMEngineType tmType, string tmDirectory)
        {
            // Repair mode is always off in this overload.
            return TMEngineCollection.GetTMEngine(tmType).OpenAsTryDisposable(tmDirectory, false);
        }

        /// <summary>
        /// Opens the TM as try disposable with during open sessions.
        /// </summary>
        /// <param name="tmType">Type of the engine to open.</param>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <param name="IsRepairNeeded"> Indicate the Open is in a repair process.</param>
        public static ITryDisposable OpenAsTryDisposable(TMEngineType tmType, string tmDirectory, bool IsRepairNeeded)
        {
            return TMEngineCollection.GetTMEngine(tmType).OpenAsTryDisposable(tmDirectory, IsRepairNeeded);
        }

        public static void UpdateInfo(string directory, TMUpdateInfo updateInfo)
        {
            TMEngineCollection.GetTMEngine(updateInfo.TMEngineType).UpdateInfo(directory, updateInfo);
        }

        public static TMEngineType GetTMEngineTypeBasedOnDir(string directory)
        {
            // Any folder without the classic indicator file counts as the newer engine, including
            // empty or missing folders.
            return !IsOldTMDirectory(directory) ? TMEngineType.NgtmTMEngine : TMEngineType.OldTMEngine;
        }

        public static bool IsOldTMDirectory(string directory)
        {
            // Only the presence of the indicator file is checked, not its contents.
            return File.Exists(Path.Combine(directory, LegacyDBIndicatorFilename));
        }

        public static bool IsNGTMDirectory(string directory)
        {
            return File.Exists(Path.Combine(directory, NgtmDBIndicatorFilename));
        }

        /// <summary>
        /// <para>Gets a TMInfo object, the metadata of a Translation Memory for the client (usually called by GeneralManager through the Services dispatcher interface). </para>
        /// <para>Note: Only the proper metadata of the job is set. When deciding the server path, be advised to call GetInfoFromLoadedTM first.</para>
        /// </summary>
        /// <param name="directory">The directory of the translation memory index storage.</param>
        public static TMInfo GetInfoFromEngineBasedOnDir(string directory, bool throwIfNotFound = true)
        {
            // The classic indicator wins when both indicator files are present.
            if (IsOldTMDirectory(directory))
                return TMEngineCollection.GetTMEngine(TMEngineType.OldTMEngine).GetInfo(directory, throwIfNotFound);

            if (IsNGTMDirectory(directory))
                return TMEngineCollection.GetTMEngine(TMEngineType.NgtmTMEngine).GetInfo(directory, throwIfNotFound);

            // A folder with neither indicator file either throws or returns null, depending on
            // throwIfNotFound.
            if(throwIfNotFound)
                throw new GetPropertiesFailedException(directory, null);
            return null;
        }

        public static TMInfo GetInfoFromDirWithRegister(string directory)
        {
            // Reject pathologically long unique-names before we touch the disk;
            // otherwise a giant name surfaces as a bare DirectoryNotFoundException.
            AssertDirectoryPathIsShortEnoughForTMContent(directory);

            if (IsOldTMDirectory(directory))
                return TMEngineCollection.GetTMEngine(TMEngineType.OldTMEngine).GetInfo(directory, true);

            if (IsNGTMDirectory(directory))
            {
                var tmEngine = TMEngineCollection.GetTMEngine(TMEngineType.NgtmTMEngine);

                // A null result here means the TM is not yet registered; throwing is suppressed so
                // registration can follow.
                TMInfo info = tmEngine.GetInfo(directory, false); // Is it registered?
                if (info == null)
                {
                    // We need to split off the fileName from the directory:
                    string tmName = Path.GetFileName(directory);

                    // Completeness is checked before registering so a half-created folder is
                    // refused with its real cause rather than registered.
                    AssertNGTMDirectoryIsComplete(directory);

                    Register(TMEngineType.NgtmTMEngine, tmName, directory);
                    // Re-read after registering; this can still be null, since throwing is again
                    // suppressed.
                    info = tmEngine.GetInfo(directory, false);
                }

                return info;
            }

            // Reached only when neither indicator file exists in the folder.
            throw new InvalidDataException("Failed to identify TM-type of directory content. " + (directory ?? "<null>"));
        }

        /// <summary>
        /// A TM's on-disk files can exceed the plain path limit even though the parent folder fits, so enforce the
        /// override-adjusted per-file budget at the attach point as well.
        /// </summary>
        private static void AssertDirectoryPathIsShortEnoughForTMContent(string directory)
        {
            // An empty or null directory is let through here and left to the indicator checks that
            // follow.
            if (string.IsNullOrEmpty(directory)
                || ResourceDirectoryNameLimit.PathFits(directory, HeavyResourceTypes.TM))
            {
                return;
            }

            // The 259 in the message is text only; the actual decision comes from PathFits.
            throw new InvalidDataException(string.Format(
                "TM directory path is {0} characters; files inside it need up to {1}, over the {2} limit. Directory: {3}",
                directory.Length,
                ResourceDirectoryNameLimit.GetRequiredPathLength(directory, HeavyResourceTypes.TM),
                259,
                directory));
        }

        /// <summary>
        /// An NGTM folder in which db.rox exists but whose CURRENT pointer has not yet been written is an
        /// incomplete TM: the TM was never finished being created (a cancelled creation, or one still in
        /// progress on another server). That cannot need a repair either - there is no index to repair, only
        /// a missing pointer. Refusing with the underlying reason at the true cause stops it at once.
        /// </summary>
        private static void AssertNGTMDirectoryIsComplete(string directory)
        {
            // The pointer file's presence alone marks the folder as complete; its contents are not
            // read.
            if (File.Exists(System.IO.Path.Combine(directory, NgtmManifestPointerFilename)))
            {
                return;
            }

            throw new InvalidDataException(string.Format(
                "TM folder is incomplete: {0} present, {1} missing. The TM was never finished being created and cannot be registered. Directory: {2}",
                NgtmDBIndicatorFilename,
                NgtmManifestPointerFilename,
                directory));
        }

        public static TMInfo GetInfoFromLoadedTM(Guid tmGuid, TMInfo tmInfo)
        {
            // A null info yields null without touching any engine, as does an unknown engine type.
            if (tmInfo == null)
            {
                return null;
            }

            if (tmInfo.TMEngineType == TMEngineType.OldTMEngine)
            {
                return ((OldTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.OldTMEngine)).GetInfoFromLoadedTM(tmGuid);
            }

            if (tmInfo.TMEngineType == TMEngineType.NgtmTMEngine)
            {
                // The newer engine is looked up by name, not by GUID, and throws when not found.
                return ((NGTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.NgtmTMEngine)).GetInfoByName(tmInfo.Name, true);
            }

            return null; 
        }

        /// <summary>
        /// <para>Gets a TMInfo object, the metadata of a Translation Memory available on the server. </para>
        /// <para>
        /// Returns a TMInfo object, with the proper metadata of the TM, with server specific data loaded if the TM was opened on this server,
        /// or null if the TM can't be found on this server, and the GUID is not specified.</para>
        /// </summary>
        /// <param name="tmGuid">GUID of the Translation Memory.</param>
        /// <param name="directory">The directory of the translation memory index storage.</param>
        /// <param name="throwIfNotFound">Throw exception if info not found.</param>
        public static TMInfo GetInfoFromEngine(Guid tmGuid, string directory, bool throwIfNotFound = true)
        {
            // Only the classic engine's loaded TMs are consulted by GUID; a newer-engine TM always
            // falls through to the folder-based lookup.
            TMInfo infoFromLoadedTm
                = ((OldTMEngine)TMEngineCollection.GetTMEngine(TMEngineType.OldTMEngine)).GetInfoFromLoadedTM(tmGuid);
            return infoFromLoadedTm ?? GetInfoFromEngineBasedOnDir(directory, throwIfNotFound);
        }

        /// <summary>
        /// Deletes a Translation Memory from the engine and from the disk.
        /// </summary>
        /// <param name="guid">GUID of the Translation Memory.</param>
        /// <param name="directory">The directory of the translation memory index storage.</param>
        /// <param name="deleteOldTMFiles">If true, then deleting an old (classic TM) will remove its db files too.</param>
        public static void Delete(Guid guid, string directory, bool deleteOldTMFiles)
        {
            // With the default throwIfNotFound, an unidentifiable TM throws here before anything
            // is deleted, so tmInfo is not null on the next line.
            TMInfo tmInfo = GetInfoFromEngine(guid, directory);
            TMEngineCollection.GetTMEngine(tmInfo.TMEngineType).Delete(guid, directory, deleteOldTMFiles, false);
        }

        /// <summary>
        /// Renames a Translation Memory.
        /// </summary>
        /// <param name="tmType">Type of the engine to use.</param>
        /// <param name="tmName">Current name of the Translation Memory.</param>
        /// <param name="guid">GUID of the Translation Memory.</param>
        /// <param name="currentDirectory">Directory of the Translation Memory.</param>
        /// <param name="newName">New name of the Translation Memory. If empty, the Translation Memory is catalogued.</param>
        /// <returns>New TM info if renamed or catalogued, or null if the Translation Memory was not in use.</returns>
        public static TMInfo Rename(TMEngineType tmType, string tmName, Guid guid, string currentDirectory, string newName)
        {
            return TMEngineCollection.GetTMEngine(tmType).Rename(tmName, guid, currentDirectory, newName, null);
        }

        /// <summary>
        /// Gets the TM meta scheme.
        /// </summary>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        public static TMMetaScheme GetMetaScheme(string tmDirectory)
        {
            TMEngineType tmEngineType = GetTMEngineTypeBasedOnDir(tmDirectory);
            return TMEngineCollection.GetTMEngine(tmEngineType).GetMetaScheme(tmDirectory);
        }

        /// <summary>
        /// Sets the meta scheme of the tm.
        /// </summary>
        /// <param name="tmType">Type of the engine to use.</param>
        /// <param name="tmName">Name of the translation memory. use string.Empty if does not exist in rentaZo</param>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <param name="newscheme">The new metascheme.</param>
        public static void SetMetaScheme(TMEngineType tmType, string tmName, string tmDirectory, TMMetaScheme newscheme)
        {
            TMEngineCollection.GetTMEngine(tmType).SetMetaScheme(tmName, tmDirectory, newscheme);
        }

        /// <summary>
        /// Returns whether the specified filters are applicable for the TM.
        /// </summary>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <param name="fList">Metadata items to search for and their required values.</param>
        public static bool AreFiltersApplicable(string tmDirectory, List<TMFilter> fList)
        {
            TMEngineType tmEngineType = GetTMEngineTypeBasedOnDir(tmDirectory);
            return TMEngineCollection.GetTMEngine(tmEngineType).AreFiltersApplicable(tmDirectory, fList);
        }

        /// <summary>
        /// Returns whether the specified properties are applicable for the TM metascheme.
        /// </summary>
        /// <param name="tmDirectory">The directory of the translation memory index storage.</param>
        /// <param name="metadata">Metadata items</param>
        public static bool ArePropertiesApplicable(string tmDirectory, TMEntryMetadata metadata)
        {
            TMEngineType tmEngineType = GetTMEngineTypeBasedOnDir(tmDirectory);
            return TMEngineCollection.GetTMEngine(tmEngineType).ArePropertiesApplicable(tmDirectory, metadata);
        }

        /// <summary>
        /// Backs up TM.
        /// </summary>
        /// <param name="tmEngineType">Type of the engine to use.</param>
        /// <param name="tmName">Name of the translation memory.</param>
        /// <param name="tmDirectory">TM index directory to be backed up.</param>
        /// <param name="destinationDirectory">Directory of the destination.</param>
        /// <returns>If successful, the time of the backup, otherwise time.min.</returns>
        public static DateTime Backup(TMEngineType tmEngineType, string tmName, string tmDirectory, string destinationDirectory)
        {
            DateTime backupTime = TMEngineCollection.GetTMEngine(tmEngineType).Backup(tmName, tmDirectory, destinationDirectory);
            
            return backupTime;
        }

        /// <summary>
        /// Restores the backed up TM on the server.
        /// </summary>
        /// <param name="sourceTMEngineType">type of the Engine on which the backued up TM was created on</param>
        /// <param name="tmName">Name of the translation memory.</param>
        /// <param name="sourceDirectory">TM backup directory.</param>
        /// <param name="destinationDirectory">TM directory.</param>
        /// <param name="temporaryDirectory">A temporary directory.</param>
        /// <param name="db">which DB will be restored NGTM or legacy. QaCaches denotes that the tmsource backs up the Qa Caches.</param>
        public static bool Restore(TMEngineType sourceTMEngineType, string tmName, 
            string sourceDirectory, string destinationDirectory, string temporaryDirectory, string db)
        {
            // The engine is picked from the destination folder's current contents, not from
            // sourceTMEngineType; an empty destination resolves to the newer engine.
            TMEngineType tmEngineType = GetTMEngineTypeBasedOnDir(destinationDirectory);
            bool result = TMEngineCollection.GetTMEngine(tmEngineType)
                .Restore(tmName, sourceDirectory, destinationDirectory, temporaryDirectory, db);

            return result;
        }

        public static bool IsOnlyTargetLanguage(TMEngineType engineType, String langCode)
        {
            // Each engine has its own list of target-only languages.
            return (engineType == TMEngineType.OldTMEngine)
                ? LanguageData.IsLegacyOnlyTarget(langCode)
                : LanguageData.IsOnlyTarget(langCode);
        }

        public static void ThrowTMAlreadyExists()
        {
            string name = ResourceUI.GetMessageIdRT(ResourceUI.Msgs.TM, "TM");
            ResouceAlreadyExistsException ex = new ResouceAlreadyExistsException(ExceptionMessageSources.LocalMessage, name);
            throw ex;
        }
        
        public static void ThrowResourceNotFound(Guid tmGuid)
        {
            throw new ResourceNotFoundException(tmGuid, ExceptionMessageSources.LocalMessage, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.TM_NOT_FOUND, "TM"),
                tmGuid.ToString());
        }
        public static void throwResourceNotFoundException(Guid tmGuid)
        {
            throw new ResourceNotFoundException(tmGuid, ExceptionMessageSources.LocalMessage, ResourceUI.GetMessageIdRT(ResourceUI.Msgs.TM_NOT_FOUND, "TM"),
                tmGuid.ToString());
        }
        public static void ThrowResourceCorruptException(Guid tmGuid)
        {
            throw new TMCorruptIndexException(RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.TMMaintenanceNeeded"));
        }

        public static void ThrowTMOpenExclusionException(Guid guid, string directory)
        {
            string message = RentaZoResourceManager.Instance.GetResFxString("Message.Exclusion.TM-Open", null);
            message = string.Format(message, guid.ToString(), directory);
            throw new TMExclusionException(message);
        }

        /// <summary>
        /// Registers TM, adds given or teh default TM directory to the list of active TMs.
        /// </summary>
        /// <param name="tmEngineType">Type of the engine to use.</param>
        /// <param name="tmName">Name of the translation memory.</param>
        /// <param name="tmPath">Path of the translation memory you want to register. If not given, default is used.</param>
        public static void Register(TMEngineType tmEngineType, string tmName, string tmPath = null)
        {
            TMEngineCollection.GetTMEngine(tmEngineType).Register(tmName, tmPath);
        }


        /// <summary>
        /// Unregisters TM, removes given or the default TM directory from the list of active TMs.
        /// </summary>
        /// <param name="tmEngineType">Type of the engine to use.</param>
        /// <param name="tmName">Name of the translation memory.</param>
        public static void UnRegister(TMEngineType tmEngineType, string tmName)

        {
            TMEngineCollection.GetTMEngine(tmEngineType).UnRegister(tmName);
        }

        /// <summary>
        /// Adds legacy TM to the list of TMs, need for importing them.
        /// </summary>
        /// <param name="tmInfo">admin's originating server on which the import is started.</param>
        [Obsolete("The HybridTMEngine TM type is no longer in use.")]
        public static void LegacyImport(TMInfo tmInfo)
        {
            throw new InvalidOperationException("Import should be handled within general Import process.");
        }

        /// <summary>
        /// Retrieves session-specific information for the given TM, which is not available otherwise.
        /// The QuerySession has to be specified by the caller. It could be even a 'tag' if no other is available,
        /// but a query session is the normal way here.
        /// </summary>
        /// <param name="tmType">Type of the engine.</param>
        /// <param name="tmGuid">GUID of the TM.</param>
        /// <param name="tmName">Name of the TM</param>
        /// <param name="tm">TranslationMemory object to use as predefined, can be null if not available.</param>
        /// <param name="batchQuery">Should the returning query session be optimized for batch operation.</param>
        /// <param name="tag">Already opened 'querySession' (handle).</param>
        public static IQuerySession GetQuerySession(TMEngineType tmType,
            Guid tmGuid,
            string tmName,
            TranslationMemory tm,
            bool batchQuery,
            bool fragmentSearch,
            List<TMFilter> filters,
            bool sumSoftPenalties,
            UInt64 roleMaskNPenalties,
            LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.None)
        {
            return TMEngineCollection.GetTMEngine(tmType).GetQuerySession(tmGuid, tmName, tm, batchQuery, fragmentSearch, filters, sumSoftPenalties, roleMaskNPenalties, tag);
        }

        /// <summary>
        /// Returns the query/configuration session for the given TM with the query/configuration settings from the package.
        /// </summary>
        /// <param name="tmType">type of the engine.</param>
        /// <param name="tmGuid">GUID of the TM.</param>
        /// <param name="tmName">Name of the TM</param>
        /// <param name="tm">TM object already available.</param>
        /// <param name="tag">The tag of the lifetime manager.</param>
        public static IQuerySession GetQuerySessionForPackageCreation(TMEngineType tmType,
            Guid tmGuid, string tmName, TranslationMemory tm, bool fragmentSearch,
            List<TMFilter> filters, bool sumSoftPenalties, UInt64 roleMaskNPenalties, LifecycleManagedResourceTag tag)
        {
            return TMEngineCollection.GetTMEngine(tmType).GetQuerySessionForPackageCreation(tmGuid, tmName, tm, fragmentSearch, filters, sumSoftPenalties, roleMaskNPenalties, tag);
        }

        /// <summary>
        /// Retrieves session-specific information for the given TM, which is not available otherwise regarding build ops.
        /// </summary>
        /// <param name="tmType">Type of the engine.</param>
        /// <param name="tmName">Name of the TM</param>
        /// <param name="tm">TranslationMemory object to use as predefined, can be null if not available.</param>
        /// <param name="resourceTag">Resource tag.</param>
        public static IBuildSession GetBuildSession(TMEngineType tmType,
            string tmName,
            TranslationMemory tm,
            LifecycleManagedResourceTag resourceTag)
        {
            return TMEngineCollection.GetTMEngine(tmType).GetBuildSession(tmName, tm, resourceTag);
        }

        /// <summary>
        /// Creates a new TM maintenance session.
        /// </summary>
        /// <param name="tmType">Type of the engine. If we use IDatTmEngine instead of the tmType the probability of the issue, when offline the tmtype become new OLD or vice versa from the maintenance TM will be avoided.
        /// Not possible to change the impl too large</param>
        /// <param name="tmName">Name of the TM.</param>
        /// <param name="tm">TM object from the Query session or if come from a different type of Query session, set null.</param>
        public static IMaintenanceSession GetMaintenanceSession(TMEngineType tmType, string tmName,
            TranslationMemory tm, bool import)
        {
            return TMEngineCollection.GetTMEngine(tmType).GetMaintenanceSession(tmName, tm, import);
        }

        /// <summary>
        /// Switches the TM based on the query session to a TM which has a build session.
        /// </summary>
        /// <param name="tmType">Type of the engine.</param>
        /// <param name="tmName">Name of the TM</param>
        /// <param name="tm">query session's backdoor TM object.</param>
        /// <param name="querySession">The current query session.</param>
        /// <param name="queryWindow">The optional query window which is bound to the query session.</param>
        public static IBuildSession SwitchToBuild(TMEngineType tmType,
            string tmName, TranslationMemory tm, IQuerySession querySession, IQueryWindow queryWindow)
        {
            return TMEngineCollection.GetTMEngine(tmType).SwitchToBuild(tmName, tm, querySession, queryWindow);
        }

        /// <summary>
        /// Switch the TM based on the build session to the query session state.
        /// </summary>
        /// <param name="tmType">Type of the engine.</param>
        /// <param name="tmGuid">GUID of the TM</param>
        /// <param name="tmName">Name of the TM</param>
        /// <param name="tm">current build session's backdoor TM object.</param>
        /// <param name="buildSession">The current build session.</param>
        public static IQuerySession SwitchToQuery(TMEngineType tmType,
            Guid tmGuid, string tmName, TranslationMemory tm, IBuildSession buildSession,
            UInt64 roleMaskNPenalties, LifecycleManagedResourceTag tag = LifecycleManagedResourceTag.None)
        {
            return TMEngineCollection.GetTMEngine(tmType).SwitchToQuery(tmGuid, tmName, tm, buildSession, roleMaskNPenalties, tag);
        }
    }
}
