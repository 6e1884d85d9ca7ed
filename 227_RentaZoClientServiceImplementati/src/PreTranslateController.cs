/*
 * Pre-translates a set of documents from the translation memories in the TM handler, while every
 * other lookup (machine translation, termbase, corpus, numbers, non-translatables, QA) yields
 * nothing. The constructor maps the client options onto the project pre-translate options that the
 * base job reads. initPretranslate builds a document iterator whose callbacks report each
 * document's start and end and record the current document. Each change of target language
 * rebuilds one query session per TM, in handler order, and batch lookups address those sessions by
 * position. endPretranslate and disposal release the sessions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Project;
using RentaZo.Project.Logic;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory; // was RentaZo.TranslationMemory.TMImplementation (in no part): LocalTM
using RentaZo.Translation;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Termbase.Common;
using Bridarix.Utils;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Common;
using RentaZo.TMEngineWrapper;
using RentaZo.Common.Job;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.ClientService.Implementation
{
	class PreTranslateController : PreTranslateJobBase<INoGuiContext>
	{
		readonly TranslationDocument[] documents;
		readonly PreTranslateOptions options;
		readonly TMHandler tmHandler;
		/// <summary>
		/// Set by the iterator's start callback; doTMLookup reads its source language, so single
		/// lookups assume a document has already started.
		/// </summary>
		TranslationDocument currentDoc;
		/// <summary>
		/// One session per TM, in the order tmHandler enumerates, valid for the current target
		/// language; batch lookups index it with the same position as the TM loop.
		/// </summary>
		List<QuerySession> activeBatchQuerySessions = new List<QuerySession>();

		public PreTranslateController(TranslationDocument[] documents, TMHandler tmHandler, PreTranslateOptions options)
			: base(new DummyProjectInfo(documents.First().SourceLangCode))
		{
			this.tmHandler = tmHandler;
			this.documents = documents;
			this.options = options;
			// The mapped options go into the base class field, which drives acceptance, thresholds
			// and confirm/lock handling.
			pretransOptions = getPreTransOptions(options);
		}

		RentaZo.Project.PreTranslateOptions getPreTransOptions(PreTranslateOptions options)
		{
			RentaZo.Project.PreTranslateOptions o = new RentaZo.Project.PreTranslateOptions();
			o.MatchThreshold = options.MatchThreshold;
			o.OnlyUnambiguousMatches = options.OnlyUnambiguousMatches;
			o.Acceptance = PreTranslateAcceptance.AnyMatch; // the older FuzzyAndBetter
			o.AutoSplitJoin = false;

			// the older StateToConfirmAndLock/ExpectedFinalTranslationState values are pointed at the ones the built
			// PreTranslateAndStatisticsController gives the same service conditions and bits (Confirmed: ExactMatchWithContext,
			// Locked: ExactMatch; the final state of bit 4: Preedited): the current model locks through LockPretranslated.
			// ConfirmLockCondition 0 leaves pre-translated rows untouched and skips all further
			// confirm/lock settings; 1 and 2 confirm, anything else locks, and 1 and 3 restrict
			// this to unambiguous matches.
			if (options.ConfirmLockCondition == 0)
			{
				o.ConfirmLockPretranslated = StateToConfirmAndLock.None; // the older DoNotTouch
			}
			else
			{
				if (options.ConfirmLockCondition == 1 || options.ConfirmLockCondition == 2)
				{
					o.ConfirmLockPretranslated = StateToConfirmAndLock.ExactMatchWithContext;
				}
				else
				{
					o.ConfirmLockPretranslated = o.ConfirmLockPretranslated = StateToConfirmAndLock.ExactMatch;
				}

				// Example: condition 3 with result 5 gives ExactMatch, unambiguous-only true, lock
				// true (5 & 1 is 1), and because bit 2 is clear but bit 4 is set, Preedited.
				o.ConfirmLockUnambiguousMatchesOnly = options.ConfirmLockCondition == 1 || options.ConfirmLockCondition == 3;
				o.LockPretranslated = (options.ConfirmLockResult & 1) != 0;

				// Bit 2 is checked before bit 4, so result 6 yields Confirmed, not Preedited; with
				// neither bit the state stays NoChange.
				if ((options.ConfirmLockResult & 2) != 0)
				{
					o.FinalTranslationState = ExpectedFinalTranslationState.Confirmed;
				}
				else if ((options.ConfirmLockResult & 4) != 0)
				{
					o.FinalTranslationState = ExpectedFinalTranslationState.Preedited;
				}
				else
				{
					o.FinalTranslationState = ExpectedFinalTranslationState.NoChange;
				}
			}

			return o;
		}

		protected override void doDispose()
		{
			// Sessions are disposed before the base disposal runs.
			endPretranslate();
			base.doDispose();
		}

		protected override void initPretranslate()
		{
			// The start callback reports the document's full segment count and sets currentDoc
			// before its segments are processed; the language callback keeps the query sessions
			// matched to the target language.
			scopeManager = new DocumentsIterator(documents, true,
				delegate(TranslationDocument doc)
				{
					onDocumentProcessStarted(doc, doc.DocumentInfo.AllSegmentCount, null);
					currentDoc = doc;
				},
				delegate(TranslationDocument doc)
				{
					onDocumentProcessEnd(doc, doc.DocumentInfo.AllSegmentCount);
				})
				{ TargetLanguageChangedCallback = targetLanguageOfProcessedDocumentsChanged };
		}

		protected override void endPretranslate()
		{
			// Clearing after disposal lets a later language change start from an empty list and
			// makes a second call harmless.
			foreach (var q in activeBatchQuerySessions)
			{
				q.TryDispose();
			}
			activeBatchQuerySessions.Clear();
		}

		protected void targetLanguageOfProcessedDocumentsChanged(LanguagePair newLangPair)
		{
			// Dropping the old sessions first keeps exactly one session per TM, in the same order
			// the batch lookup walks tmHandler.
			endPretranslate();

			foreach (var tm in tmHandler)
			{
				activeBatchQuerySessions.Add(tm.TMObject.GetQuerySession(true, false,
					tm.Settings.TMFilter.TMFilters, tm.Settings.TMFilter.SoftFiltersAddUpPenalty, tm.Settings.AllWithPenalties)); // was InternalTM's, with 0
			}
		}

		protected override int getGoodMatchRate(int defaultGoodMatchRate, IFuzzyHit hit)
		{
			// First throws if no TM in the handler has the hit's source GUID; a TM with settings
			// uses its own good match threshold, otherwise the default applies.
			TMHandler.TM mh = tmHandler.First(tm => tm.Info.Guid == hit.SourceResourceGuid);
			if (mh.Settings != null)
				return mh.Settings.GoodMatchThreshold;
			return defaultGoodMatchRate;
		}

		protected override TMHit[] doTMLookup(Segment sourceseg, string context, Segment precedingseg, Segment followingseg, bool bestOnly)
		{
			int tmCount = 0;
			List<TMHit> allHits = new List<TMHit>();
			foreach (var tm in tmHandler)
			{
				TMQueryInfo queryInfo = new TMQueryInfo();
				queryInfo.SetFromSettings(tm.Settings);
				queryInfo.MatchThreshold = (byte)options.MatchThreshold;
				// When the TM's source language is not similar to the document's source language,
				// the TM is queried in reverse, from its target side.
				queryInfo.ReverseLookup = !RentaZo.Languages.Language.Similar(tm.Info.LangCodePair.SourceLangCode, currentDoc.SourceLangCode);
				int gThreshold = 0;

				if (queryInfo.TMPenalties != null)
					gThreshold = queryInfo.TMPenalties.Where(p => p.TMName == tm.Info.Name).Sum(p => p.Penalty);

				// A null result skips this TM; other hits are appended in handler order without
				// sorting or merging.
				TMHit[] lookup = LocalTM.Lookup(tm.TMObject, sourceseg, context, queryInfo, bestOnly, precedingseg, followingseg, null, tm.Settings.AllWithPenalties, out _); // was TranslationMemory.Lookup
				if (lookup == null)
					continue;
				else
				{
					if (gThreshold > 0)
					{
						foreach (var hit in lookup)
						{
							hit.MatchRate -= gThreshold;
						}
					}

					allHits.AddRange(lookup);
					++tmCount;
				}
			}
			return allHits.ToArray();
		}

		protected override TMHit[,][] doTMBatchLookupBest(BatchLookupBestItem[] lookupItems, int matchThreshold, LanguagePair languagePair)
		{
			int tmCount = 0;
			// Rows are TMs and columns are lookup items; the row index counts TMs in handler
			// order, matching the session list.
			TMHit[,][] hits = new TMHit[activeBatchQuerySessions.Count, lookupItems.Length][];
			foreach (var tm in tmHandler)
			{
				TMQueryInfo queryInfo = new TMQueryInfo();
				queryInfo.SetFromSettings(tm.Settings);
				queryInfo.MatchThreshold = (byte)options.MatchThreshold;
				queryInfo.ReverseLookup = !RentaZo.Languages.Language.Similar(tm.Info.LangCodePair.SourceLangCode, languagePair.Source.LangCode);
				int gThreshold = 0;

				if (queryInfo.TMPenalties != null)
					gThreshold = queryInfo.TMPenalties.Where(p => p.TMName == tm.Info.Name).Sum(p => p.Penalty);

				// go through each item and do lookup
				for (int i = 0; i < lookupItems.Length; i++)
				{
					// Each item goes through the session at this TM's position; a null result is
					// stored as null in the grid.
					TMHit[] tmHits = activeBatchQuerySessions[tmCount].LookupSegmentBest(lookupItems[i].Segment,
						queryInfo, queryInfo.ReverseLookup, lookupItems[i].ContextId,
						lookupItems[i].PrecedingSegment, lookupItems[i].FollowingSegment, false); // the older form had no unambiguity check

					if (gThreshold > 0 && tmHits != null)
					{
						foreach (var hit in tmHits)
						{
							hit.MatchRate -= gThreshold;
						}
					}

					hits[tmCount, i] = tmHits;
				}
				++tmCount;
			}
			return hits;
		}

		protected override string getCurrentUsername()
		{
			return "rentaZo";
		}

		/// <summary>
		/// No QA runs on pre-translated rows.
		/// </summary>
		protected override void runQAOnRow(int segmentIndexInDocument)
		{
		}

		/// <summary>
		/// This and the following lookups return empty results, so only TM hits can fill segments.
		/// </summary>
		protected override MachineTranslatableHit[] doMTLookup(Segment[] segm, Segment[] tmSource, Segment[] tmTarget)
		{
			return new MachineTranslatableHit[0];
		}

		protected override TBHit[] doTBLookup(Segment sourceseg)
		{
			return new TBHit[0];
		}

		protected override List<VeldeViklatableHit> doVeldeViklationLookup(TranslationRow translationRow)
		{
			return new List<VeldeViklatableHit>();
		}

		protected override NonTranslatableHit[] doNonTranslatableLookup(TranslationRow translationRow)
		{
			return new NonTranslatableHit[0];
		}

		protected override NumberHit[] doNumberLookup(Segment sourceSegment)
		{
			return new NumberHit[0];
		}

		protected override CorpusHit[] doCorpusLookup(Segment sourceseg, Segment precedingseg, Segment followingseg, string contextID, CorpusLookupSettings lookupSettings)
		{
			return new CorpusHit[0];
		}

		protected override CorpusHit[,][] doCorpusBatchLookupBest(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options)
		{
			// One row per segment with zero columns, so every segment has no corpus hits.
			return new CorpusHit[segments.Length, 0][];
		}

		protected override bool isLangSupportedByMT(LanguagePair lp)
		{
			return false;
		}
	}
}
