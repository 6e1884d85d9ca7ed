/*
 * Analyses documents against the translation memories in the TM handler and returns the statistics
 * as CSV text. The constructor fixes the statistics options, taking only a few fields from the
 * client analysis options. The scope manager walks the documents, reports each document's start
 * and end, and on each change of target language rebuilds one query session per TM. tmGetTMHits
 * addresses those sessions by position. Corpus lookups yield nothing, and GetStatisticsResultAsCSV
 * formats the job's Result once the analysis has run.
 */
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Project;
using RentaZo.Project.Logic;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Segment = RentaZo.CoreStructures.Segment;


namespace RentaZo.ClientService.Implementation
{
	class StatisticsController : StatisticsJob<INoGuiContext>
	{
		readonly TranslationDocument[] documents;
		readonly AnalysisOptions options;
		readonly TMHandler tmHandler;
		/// <summary>
		/// One session per TM in handler enumeration order; the row index of tmGetTMHits selects
		/// the session by that position.
		/// </summary>
		List<QuerySession> activeBatchQuerySessions = new List<QuerySession>();

		public StatisticsController(TranslationDocument[] documents, TMHandler tmHandler, AnalysisOptions options)
			: base(new DummyProjectInfo(documents.First().SourceLangCode),
				getStatisticsOptions(options))
		{
			this.documents = documents;
			this.options = options;
			this.tmHandler = tmHandler;
		}

		/// <summary>
		/// Results are per document in the product's CSV format; the word count mode is Trados when
		/// TradosWordCount is set, otherwise RentaZo.
		/// </summary>
		static StatisticsOptions getStatisticsOptions(AnalysisOptions options)
		{
			return new StatisticsOptions()
			{
				Analysis = true,
				AnalysisBySource = false,
				CalculatePerUserProgress = false,
				CalculatePostTranslation = false,
				CountTarget = false,
				Format = StatisticsOptions.SaveFormat.CSV_RentaZo,
				Homogeneity = options.Homogeneity,
				IncludeLockedRows = options.IncludeLockedRows,
				IncludeWhitespaceCharCounts = options.CountSpaces,
				ResultsPerDocument = true,
				ShowCounts = false,
				StatusReport = false,
				TagCharWeight = options.TagCharacterWeight,
				TagWordWeight = options.TagWordWeight,
				WordCountMode = options.TradosWordCount ? WordCountModes.Trados : WordCountModes.RentaZo
			};
		}

		protected override void doDispose()
		{
			// Sessions are released before the base disposal runs.
			endBatchLookup();
			base.doDispose();
		}

		protected override void endBatchLookup()
		{
			foreach (var q in activeBatchQuerySessions)
			{
				q.TryDispose();
			}
			activeBatchQuerySessions.Clear();
		}

		/// <summary>
		/// GuidList and NameList both enumerate tmHandler, so index i in either names the same TM
		/// as row i of the hit grid.
		/// </summary>
		protected override Guid[] GuidList()
		{
			return tmHandler.Select(x => x.Info.Guid).ToArray();
		}

		protected override string[] NameList()
		{
			return tmHandler.Select(x => x.Info.Name).ToArray();
		}

		protected override void targetLanguageOfProcessedDocumentsChanged(LanguagePair newLangPair)
		{
			endBatchLookup();

			foreach (var tm in tmHandler)
			{
				// The last argument is fixed at 0 for every TM here.
				activeBatchQuerySessions.Add(tm.TMObject.GetQuerySession(true, false,
					tm.Settings.TMFilter.TMFilters, tm.Settings.TMFilter.SoftFiltersAddUpPenalty, 0));
			}
		}

		protected override IScopeManager getScopeManager()
		{
			// Locked rows are iterated only when IncludeLockedRows is set; the start callback
			// passes the document itself as the third argument.
			return new DocumentsIterator(documents, StatisticsOptions.IncludeLockedRows,
				delegate(TranslationDocument doc)
				{
					onDocumentStart(doc, doc.DocumentInfo.AllSegmentCount, doc);
				},
				delegate(TranslationDocument doc)
				{
					onDocumentEnd();
				})
				{ TargetLanguageChangedCallback = targetLanguageOfProcessedDocumentsChanged };
		}

		protected override TMHit[,][] tmGetTMHits(BatchLookupBestItem[] lookupItems, int matchRateThreshold, LanguagePair languagePair)
		{
			int tmCount = 0;
			TMHit[,][] hits = new TMHit[activeBatchQuerySessions.Count, lookupItems.Length][];
			foreach (var tm in tmHandler)
			{
				TMQueryInfo queryInfo = new TMQueryInfo();
				queryInfo.SetFromSettings(tm.Settings);
				// Analysis queries every TM with a fixed 50% threshold rather than a client
				// setting.
				queryInfo.MatchThreshold = 50;
				queryInfo.ReverseLookup = !RentaZo.Languages.Language.Similar(tm.Info.LangCodePair.SourceLangCode, languagePair.Source.LangCode);
				int gThreshold = 0;

				// The summed penalties of entries named after this TM are subtracted from each
				// hit, e.g. a penalty of 4 turns 100% into 96%.
				if (queryInfo.TMPenalties != null)
					gThreshold = queryInfo.TMPenalties.Where(p => p.TMName == tm.Info.Name).Sum(p => p.Penalty);

				for (int i = 0; i < lookupItems.Length; i++)
				{
					try
					{
						TMHit[] tmHits = activeBatchQuerySessions[tmCount].LookupSegmentBest(lookupItems[i].Segment,
							queryInfo, queryInfo.ReverseLookup, lookupItems[i].ContextId,
							lookupItems[i].PrecedingSegment, lookupItems[i].FollowingSegment, false);

						if (gThreshold > 0 && tmHits != null)
						{
							foreach (var hit in tmHits)
							{
								hit.MatchRate -= gThreshold;
							}
						}

						hits[tmCount, i] = tmHits;
					}
					catch (RentaZo.TMEngineWrapper.TMException ex)
					{
						Bridarix.Utils.Application.ContinueMode cMode = default(Bridarix.Utils.Application.ContinueMode);
						// The severity check decides the outcome: Normal severity rethrows with
						// the original stack, any other severity lets the analysis continue.
						Bridarix.Utils.Application.ErrorHandling.ErrorSeverity exResult = Bridarix.Utils.Application.ErrorHandling.ExceptionHandlerHelper.CheckIfHasCritical(ex, null, ref cMode);
						if (exResult == Bridarix.Utils.Application.ErrorHandling.ErrorSeverity.Normal)
							throw;

						// The failed item gets an empty hit array, so it counts as having no
						// matches.
						hits[tmCount, i] = new TMHit[0];
					}
				}
				++tmCount;
			}
			return hits;
		}

		protected override CorpusHit[,][] corpusGetCorpusHits(Segment[] segments, Segment[] precedingSegments, Segment[] followingSegments, string[] contextIDs, CorpusLookupSettings options)
		{
			// Zero rows, so no corpus hits exist for any segment.
			return new CorpusHit[0, segments.Length][];
		}

		/// <summary>
		/// Reads Result, so it gives meaningful output only after the statistics job has completed.
		/// </summary>
		public string GetStatisticsResultAsCSV()
		{
			var h = new StatisticsResultHandler(new WeightConfig(), true);
			h.setSeparator(true);
			h.SetStatInfo((StatisticsResult.StatInfo)Result);

			return h.GetCSVAsString(StatisticsResultHandler.SaveFormat.CSV_RentaZo);
		}
	}
}
