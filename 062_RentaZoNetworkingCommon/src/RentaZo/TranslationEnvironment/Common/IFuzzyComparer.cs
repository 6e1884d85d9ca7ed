/*
 * Orders fuzzy translation hits for display. Hits with a filled target come before empty ones,
 * then higher match rates come first, and equal rates are settled by hit kind and translation
 * memory role. SortIFuzzyHits sorts a copy through sortFuzzyHits, which hands ties to
 * sortSameRateHits. That method asks differentHitTypes whether kind or role can separate the two
 * hits, and otherwise puts the newest LastModified first. Master and primary flags come from the
 * local TMProjectInfo map or the remote HeavyResourceInfo map, chosen by the online flag and keyed
 * by each hit's SourceResourceGuid.
 */
using System;
using RentaZo.CoreStructures;
using System.Collections.Generic;
using RentaZo.Networking.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationEnvironment.Common
{
	public class IFuzzyComparer
	{
		private Guid serverProjectId;
		private Dictionary<Guid, TMProjectInfo> localTMInfo;
		private Dictionary<Guid, HeavyResourceInfo> remoteTMInfo;
		/// <summary>
		/// Selects the map that every lookup reads; a hit whose SourceResourceGuid is missing from
		/// that map falls back to date ordering.
		/// </summary>
		private bool isOnlineProject;

		/// <summary>
		/// Leaves remoteTMInfo unset, so the online flag, not the constructor used, decides which
		/// map is read.
		/// </summary>
		public IFuzzyComparer(bool onlineProject, Dictionary<Guid, TMProjectInfo> localTMInfo)
		{
			this.isOnlineProject = onlineProject;
			this.localTMInfo = localTMInfo;
		}

		public IFuzzyComparer(bool onlineProject, Dictionary<Guid, HeavyResourceInfo> remoteTMInfo, Guid serverProjectGuid)
		{
			this.isOnlineProject = onlineProject;
			this.remoteTMInfo = remoteTMInfo;
			this.serverProjectId = serverProjectGuid;
		}

		/// <summary>
		/// Returns a new list and leaves the argument unchanged; List.Sort is not stable, so hits
		/// that compare equal may come out in any relative order.
		/// </summary>
		public List<IFuzzyHit> SortIFuzzyHits(List<IFuzzyHit> toBeSortedHits)
		{
			var result = new List<IFuzzyHit>(toBeSortedHits);
			result.Sort(this.sortFuzzyHits);
			return result;
		}

		private int sortFuzzyHits(IFuzzyHit fx, IFuzzyHit fy)
		{
			// Rates decide only when both targets are filled or both are empty; otherwise the hit
			// with the empty target goes last.
			if (segmentIsEmpty(fx.TargetSegment) == segmentIsEmpty(fy.TargetSegment))
			{
				// The result is negated so higher rates come first: for rates 95 and 100,
				// 95.CompareTo(100) is -1, negated to 1, which puts the 100 hit ahead.
				if (fx.MatchRate != fy.MatchRate)
					return -fx.MatchRate.CompareTo(fy.MatchRate);

				return this.sortSameRateHits(fx, fy);
			}

			if (segmentIsEmpty(fx.TargetSegment))
				return 1;

			return -1;
		}

		private static bool segmentIsEmpty(RentaZo.CoreStructures.Segment segment)
		{
			return segment == null || segment.IsEmpty;
		}

		/// <summary>
		/// Reached only when the two hits have equal rates and the same target emptiness.
		/// </summary>
		private int sortSameRateHits(RentaZo.CoreStructures.IFuzzyHit x, RentaZo.CoreStructures.IFuzzyHit y)
		{
			if (this.differentHitTypes(x, y))
			{
				// embedded is the best
				if (x is RentaZo.CoreStructures.EmbeddedFuzzyHit)
					return -1;

				// Reached only when x is not embedded, so an embedded y goes ahead of any other
				// kind.
				if (y is RentaZo.CoreStructures.EmbeddedFuzzyHit)
					return 1;

				// TM type sorting criterias
				if (x is TMHit && y is TMHit)
				{
					// The flags stay false unless both hits are found in the map; a failed lookup
					// skips role ranking and uses date order.
					bool isMaster1 = false, isPrimary1 = false, isMaster2 = false, isPrimary2 = false;
					bool failure = false;
					if (isOnlineProject)
					{
						HeavyResourceInfo tmInfo1, tmInfo2;
						if (!remoteTMInfo.TryGetValue(x.SourceResourceGuid, out tmInfo1))
							tmInfo1 = null;

						if (!remoteTMInfo.TryGetValue(y.SourceResourceGuid, out tmInfo2))
							tmInfo2 = null;

						if (tmInfo1 != null && tmInfo2 != null)
						{
							isMaster1 = tmInfo1.IsMaster;
							isPrimary1 = tmInfo1.IsPrimary;
							isMaster2 = tmInfo2.IsMaster;
							isPrimary2 = tmInfo2.IsPrimary;
							failure = false;
						}
						else
							failure = true;
					}
					else
					{
						TMProjectInfo tmInfo1, tmInfo2;
						if (!localTMInfo.TryGetValue(x.SourceResourceGuid, out tmInfo1))
							tmInfo1 = null;

						if (!localTMInfo.TryGetValue(y.SourceResourceGuid, out tmInfo2))
							tmInfo2 = null;

						if (tmInfo1 != null && tmInfo2 != null)
						{
							isMaster1 = tmInfo1.IsMaster;
							isPrimary1 = tmInfo1.IsPrimary;
							isMaster2 = tmInfo2.IsMaster;
							isPrimary2 = tmInfo2.IsPrimary;
							failure = false;
						}
						else
							failure = true;
					}

					// Resulting rank, best first: master but not primary, then any primary, then
					// neither. For example, x with neither flag against y with master only returns
					// 1, so y comes first.
					if (!failure)
					{
						if ((!isMaster1) && (!isPrimary1) && (!isMaster2))
						{
							if (isPrimary2)
								return 1;
						}
						if ((!isMaster1) && (!isPrimary1))
						{
							if (isMaster2 && (!isPrimary2))
								return 1;
						}
						/*1.master = false primary = false
						 * 	2.master = true primary = true*/
						if ((!isMaster1) && (!isPrimary1))
						{
							if (isMaster2)
							{
								if (isPrimary2)
									return 1;
							}
						}

						/*1.master = false primary = true
						 * 	2.master = false primary = false*/
						if (!isMaster1)
						{
							if (isPrimary1 && (!isMaster2) && (!isPrimary2))
								return -1;
						}


						if (!isMaster1)
						{
							if (isPrimary1)
							{
								if (isMaster2 && (!isPrimary2))
									return 1;
							}
						}
						/*1.master = ture primary = false*/
						/*	2.master = false primary = false*/
						if (isMaster1 && (!isPrimary1) && (!isMaster2) && (!isPrimary2))
							return -1;

						if (isMaster1 && (!isPrimary1) && (!isMaster2))
						{
							if (isPrimary2)
								return -1;
						}
						if (isMaster1 && (!isPrimary1))
						{
							if (isMaster2)
							{
								if (isPrimary2)
									return -1;
							}
						}

						/*1.master = ture primary = ture*/
						/*  2.master = false primary = false*/
						if (isMaster1)
						{
							if (isPrimary1 && (!isMaster2) && (!isPrimary2))
								return -1;
						}
						if (isMaster1)
						{
							if (isPrimary1)
							{
								if (isMaster2 && (!isPrimary2))
									return 1;
							}
						}
						// Any flag pair not ranked above is ordered newest first.
						return -x.LastModified.CompareTo(y.LastModified);
					}
					else
						return -x.LastModified.CompareTo(y.LastModified);
				}

				if (x is TMHit && y is CorpusHit)
					return this.sortTmHitAndCorpusHit(x as TMHit, y as CorpusHit);

				// The TM-first comparison is reused with swapped arguments and a negated result,
				// so both argument orders give the same ordering.
				if (x is CorpusHit && y is TMHit)
					return -this.sortTmHitAndCorpusHit(y as TMHit, x as CorpusHit);
				return -x.LastModified.CompareTo(y.LastModified);
			}

			// Hits of the same kind and rank are ordered newest first.
			return -x.LastModified.CompareTo(y.LastModified);
		}

		/// <summary>
		/// Returns true when kind or role can rank the pair: TM against corpus, an embedded hit
		/// against another kind, or two TM hits whose flags differ. The result starts true, so
		/// kinds not tested below also count as different. Two corpus hits, two embedded hits, or
		/// TM hits missing from the map give false.
		/// </summary>
		private bool differentHitTypes(IFuzzyHit hit1, IFuzzyHit hit2)
		{
			bool result = true;
			if (hit1 is TMHit && hit2 is TMHit)
			{
				bool isMaster1 = false, isPrimary1 = false, isMaster2 = false, isPrimary2 = false;
				bool failure = false;
				if (isOnlineProject)
				{
					HeavyResourceInfo tmInfo1, tmInfo2;
					if (!remoteTMInfo.TryGetValue(hit1.SourceResourceGuid, out tmInfo1))
						tmInfo1 = null;

					if (!remoteTMInfo.TryGetValue(hit2.SourceResourceGuid, out tmInfo2))
						tmInfo2 = null;

					if (tmInfo1 != null && tmInfo2 != null)
					{
						isMaster1 = tmInfo1.IsMaster;
						isPrimary1 = tmInfo1.IsPrimary;
						isMaster2 = tmInfo2.IsMaster;
						isPrimary2 = tmInfo2.IsPrimary;
						failure = false;
					}
					else
						failure = true;
				}
				else
				{
					TMProjectInfo tmInfo1, tmInfo2;
					if (!localTMInfo.TryGetValue(hit1.SourceResourceGuid, out tmInfo1))
						tmInfo1 = null;

					if (!localTMInfo.TryGetValue(hit2.SourceResourceGuid, out tmInfo2))
						tmInfo2 = null;

					if (tmInfo1 != null && tmInfo2 != null)
					{
						isMaster1 = tmInfo1.IsMaster;
						isPrimary1 = tmInfo1.IsPrimary;
						isMaster2 = tmInfo2.IsMaster;
						isPrimary2 = tmInfo2.IsPrimary;
						failure = false;
					}
					else
						failure = true;
				}
				if (failure)
					result = false;
				else
				{
					// Two primary memories count as the same rank whatever their master flags:
					// (master, primary) against (not master, primary) gives false.
					if (isPrimary1 && isPrimary2)
						result = false;
					else
						result = (isMaster1 != isMaster2) || (isPrimary1 != isPrimary2);

				}
			}

			// These checks run after the TM-pair check and override result for the kind pairs they
			// match.
			if ((hit1 is TMHit && hit2 is CorpusHit) || (hit1 is CorpusHit && hit2 is TMHit))
				result = true;

			if (hit1 is CorpusHit && hit2 is CorpusHit)
				result = false;

			if (hit1 is EmbeddedFuzzyHit && hit2 is EmbeddedFuzzyHit)
				result = false;
			return result;
		}

		/// <summary>
		/// Puts the TM hit first only when its memory is master and not primary; any other TM hit
		/// found in the map goes after the corpus hit, and one that is not found falls back to
		/// newest first.
		/// </summary>
		private int sortTmHitAndCorpusHit(TMHit fx, CorpusHit fy)
		{
			bool isMaster1 = false, isPrimary1 = false;
			bool failure = false;
			if (isOnlineProject)
			{
				HeavyResourceInfo tmInfo1;
				if (!this.remoteTMInfo.TryGetValue(fx.SourceResourceGuid, out tmInfo1))
					tmInfo1 = null;

				if (tmInfo1 != null)
				{
					isMaster1 = tmInfo1.IsMaster;
					isPrimary1 = tmInfo1.IsPrimary;
					failure = false;
				}
				else
					failure = true;
			}
			else
			{
				TMProjectInfo tmInfo1;
				if (!this.localTMInfo.TryGetValue(fx.SourceResourceGuid, out tmInfo1))
					tmInfo1 = null;

				if (tmInfo1 != null)
				{
					isMaster1 = tmInfo1.IsMaster;
					isPrimary1 = tmInfo1.IsPrimary;
					failure = false;
				}
				else
					failure = true;
			}
			if (!failure)
			{
				if (isMaster1 && !isPrimary1)
					return -1;
				else
					return 1;
			}
			else
				return -fx.LastModified.CompareTo(fy.LastModified);
		}
	}
}
