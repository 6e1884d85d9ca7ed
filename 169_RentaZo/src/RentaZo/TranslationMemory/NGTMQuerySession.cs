/*
 * Runs lookups against one memory, identified to the engine by both its Guid and its name. The two
 * lookup methods build their request in the same way. They convert the current, preceding and
 * following segment views into segments, build ServerLookupParams with an optional penalty map and
 * call the engine's Lookup, passing this session along. LookupSegmentBest requests multiterm
 * matching, passes the caller's unambiguityCheck through and returns only the hits. LookupSegment
 * turns both options off and also returns the LSC hits that the engine reports through its out
 * parameter. GetWindow opens an NGTMQueryWindow for browsing the memory's entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.CoreStructures;
// using RentaZo.Common.Exception; (no part holds this namespace)
using RentaZo.Common.Job;
using NGTM;
	using NGTM.Model;
	using NGTM.Model.Extensions;
	using NGTM.Model.Commands;
	using Bridarix.Utils;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.TranslationMemory.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory
{
	public class NGTMQuerySession : IQuerySession, ITryDisposable, ILifecycleManaged
	{
		public DateTime LastAccessed { get; private set; } = DateTime.UtcNow;
		/// <summary>
		/// A new identity per session instance, returned by GetLifecycleGuid.
		/// </summary>
		private readonly Guid guid = Guid.NewGuid();
		private readonly NGTMEngine tmEngine;
		private readonly Guid tmGuid;
		private readonly string tmName;
		private bool batchQuery;
		private bool fragmentSearch;
		private List<TMFilter> filters;
		bool sumSoftPenalties;
		ulong roleMaskNPenalties;
		private LifecycleManagedResourceTag tag;

		public NGTMQuerySession(NGTMEngine tmEngine, Guid tmGuid, string tmName, bool batchQuery, bool fragmentSearch, List<TMFilter> filters,
				 bool sumSoftPenalties, ulong roleMaskNPenalties, LifecycleManagedResourceTag tag)
		{
			this.tmEngine = tmEngine;
			this.tmName = tmName;
			this.tmGuid = tmGuid;
			this.batchQuery = batchQuery;
			this.fragmentSearch = fragmentSearch;
			this.filters = filters;
			this.sumSoftPenalties = sumSoftPenalties;
			this.roleMaskNPenalties = roleMaskNPenalties;
			this.tag = tag;

		}

		public Guid GetLifecycleGuid()
		{
			return this.guid;
		}

		private Segment FromSegmentFinalView(SegmentFinalView segmentView)
		{
			return segmentView.Subsegment(0, -1);
		}
		public TMHit[] LookupSegmentBest(SegmentFinalView segment, TMQueryInfo queryInfo, bool reverseLookup,
							string contextID, SegmentFinalView precedingSegment, SegmentFinalView followingSegment,
							bool unambiguityCheck)
		{
			bool multiterm = true;

			Dictionary<Guid, ulong> penalties = null;
			// The penalty map is built only for a nonzero mask and holds a single entry for this
			// memory's Guid; a zero mask sends null.
			if (this.roleMaskNPenalties != 0)
				penalties = new Dictionary<Guid, ulong>
				{
					{ this.tmGuid, this.roleMaskNPenalties },
				};

			ServerLookupParams priorParams = new ServerLookupParams(
								FromSegmentFinalView(segment), FromSegmentFinalView(precedingSegment), FromSegmentFinalView(followingSegment), contextID, multiterm,
					unambiguityCheck,
								null, null, penalties);
			ServerLookupParams tmParms = priorParams;

			// The engine's out argument replaces this value, and the LookupSegment counterpart
			// reads LSCHits from what the engine returned.
			LookupSourceInfo operatedTMInfo = new LookupSourceInfo(null, this.tmName);
			TMHit[] hits = this.tmEngine.Lookup(this.tmGuid, this.tmName, null, this, queryInfo, tmParms, out operatedTMInfo);

			return hits;
		}
		public TMSegmentLookupResult LookupSegment(SegmentFinalView segment, TMQueryInfo queryInfo, bool reverseLookup,
						string contextID, SegmentFinalView precedingSegment, SegmentFinalView followingSegment, LSCOptions lscOptions)
		{
			bool multiterm = false;
			bool unambiguityCheck = false;

			Dictionary<Guid, ulong> penalties = null;
			if (this.roleMaskNPenalties != 0)
				penalties = new Dictionary<Guid, ulong>
				{
					{ this.tmGuid, this.roleMaskNPenalties },
				};

			ServerLookupParams priorParams = new ServerLookupParams(
								FromSegmentFinalView(segment), FromSegmentFinalView(precedingSegment), FromSegmentFinalView(followingSegment), contextID, multiterm,
					unambiguityCheck,
								null, null, penalties);
			ServerLookupParams tmParms = priorParams;

			LookupSourceInfo operatedTMInfo = new LookupSourceInfo(null, this.tmName);
			TMHit[] tmHits = this.tmEngine.Lookup(this.tmGuid, this.tmName, null, this, queryInfo, tmParms, out operatedTMInfo);

			TMSegmentLookupResult queryResults = new TMSegmentLookupResult
			{
				TMHits = tmHits,
				LSCHits = operatedTMInfo.LSCHits
			};

			return queryResults;
		}

		public string GetLookupLanguage(bool isReverseLookup)
		{
			// Passing true to GetInfoByName here matches EntryCount in the maintenance session;
			// null info yields a null language code.
			TMInfo info = tmEngine.GetInfoByName(tmName, true);
			return info?.LangCodePair.SourceLangCode;
		}

		public bool TryDispose() => true;
		public bool TryDisposeDirect() => true;

		public void Touch()
		{
			// Touch queries the memory's info with the flag set to false before stamping
			// LastAccessed.
			TMInfo info = tmEngine.GetInfoByName(tmName, false);
			LastAccessed = DateTime.UtcNow;
		}

		public IQueryWindow GetWindow(int windowSize, QueryWindowSortDimension sortDimension, QueryWindowSortOrder sortOrder,
										QueryFilter filter, uint duplicateRemovalOptions)
		{
			// The caller's window size, sort, filter and duplicate-removal options are passed to
			// the window, which opens its own engine scope.
			return new NGTMQueryWindow(tmEngine, this.tmName, (uint)windowSize, sortDimension, sortOrder, filter, duplicateRemovalOptions);
		}
	}
}
