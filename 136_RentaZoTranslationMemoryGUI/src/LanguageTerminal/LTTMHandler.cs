/*
 * Routes translation memory lookups, concordance searches and entry edits from the TMHandler base
 * class to a remote service client. LTTMHandler picks the memories of type LanguageTerminal that
 * match the target language, converts requests and results through LTDataConversion, and subtracts
 * per-memory and per-user penalties from each hit's match rate. Every remote call goes through
 * LTProxyWrapper, which turns typed service faults into user-facing exceptions and, on any other
 * exception, aborts and recreates the client before rethrowing. Batch lookups and batch adds need
 * their Begin call first, which stores the memories or target that the batch calls use until the
 * matching End call clears them.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Proxies.TMTBService;
using RentaZo.Common.Project;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using System;
using TMInfo = RentaZo.Common.LanguageTerminal.Proxies.TMTBService.TMInfo;
using TMHit = RentaZo.TranslationMemory.Common.TMHit;
using Language = RentaZo.Languages.Language;
using ConcordanceRequest = RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ConcordanceRequest; // 083's own ConcordanceRequest (TMQuery.cs) is built too
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationMemory.GUI.LanguageTerminal
{
	/// <summary>
	/// Wraps one service client so that callers see UserException or
	/// LTTranslationMemoryNotAvailable instead of raw service faults; each public method forwards
	/// its arguments unchanged and differs from the others only in which faults it maps.
	/// </summary>
	internal class LTProxyWrapper
	{
		/// <summary>
		/// Replaced by resetProxy after a non-fault failure, so a call made after that failure uses
		/// a new client.
		/// </summary>
		private TMTBServiceClient actualProxy;

		/// <summary>
		/// These are const so they can serve as case labels in createException; they are only used
		/// to pick a message key there.
		/// </summary>
		private const string ReasonPermissionFault = "Permission";
		private const string ReasonServiceNotAvailableFault = "ServiceNotAvailable";
		private const string ReasonMaintenanceFault = "Maintenance";

		public LTProxyWrapper()
		{
			// The client is created at construction, so each LTProxyWrapper, and therefore each
			// LTTMHandler, holds its own client from the start.
			actualProxy = TMTBServiceClient.CreateClient();
		}
		
		/// <summary>
		/// The catch clauses run from the most specific fault type to the plain FaultException and
		/// then to Exception, an order C# requires. An exception thrown inside one catch clause is
		/// not caught by the clauses after it, so mapped faults never reach resetProxy.
		/// </summary>
		public TMHitsPerSegment[] LookupSegments(string tmLTGuid, QuerySegment[] segments, LookupSegmentRequest options)
		{
			try
			{
				return actualProxy.LookupSegments(tmLTGuid, segments, options);
			}
			catch (System.ServiceModel.FaultException<ResourceNotFoundFault>)
			{
				// A missing resource is reported with the memory's guid appended, which points the
				// user at the memory that is no longer registered.
				throw createResourceNotFoundException(tmLTGuid);
			}
			catch (System.ServiceModel.FaultException<PermissionFault>)
			{
				throw createException(ReasonPermissionFault);
			}
			catch (System.ServiceModel.FaultException<ServiceNotAvailableFault>)
			{
				throw createException(ReasonServiceNotAvailableFault);
			}
			catch (System.ServiceModel.FaultException<MaintenanceFault>)
			{
				throw createException(ReasonMaintenanceFault);
			}
			catch (System.ServiceModel.FaultException<GenericFault>)
			{
				// Null matches no case in createException and yields the generic error message.
				throw createException(null);
			}
			catch (System.ServiceModel.FaultException)
			{
				// Any fault without a matching typed detail, including typed faults not listed
				// here, ends up as this exception.
				throw new LTTranslationMemoryNotAvailable();
			}
			catch (Exception)
			{
				// Only non-fault exceptions, such as communication or timeout errors, replace the
				// client; the original exception is rethrown with its stack trace intact.
				resetProxy();
				throw;
			}
		}

		public void AddTMEntries(string tmLTGuid, TranslationUnit[] transUnits)
		{
			try
			{
				actualProxy.AddTMEntries(tmLTGuid, transUnits);
			}
			catch (System.ServiceModel.FaultException<ResourceNotFoundFault>)
			{
				throw createResourceNotFoundException(tmLTGuid);
			}
			catch (System.ServiceModel.FaultException<PermissionFault>)
			{
				throw createException(ReasonPermissionFault);
			}
			catch (System.ServiceModel.FaultException<ServiceNotAvailableFault>)
			{
				throw createException(ReasonServiceNotAvailableFault);
			}
			catch (System.ServiceModel.FaultException<MaintenanceFault>)
			{
				throw createException(ReasonMaintenanceFault);
			}
			catch (System.ServiceModel.FaultException<GenericFault>)
			{
				throw createException(null);
			}
			catch (System.ServiceModel.FaultException)
			{
				throw new LTTranslationMemoryNotAvailable();
			}
			catch (Exception)
			{
				resetProxy();
				throw;
			}
		}

		public void UpdateTMEntry(string tmLTGuid, int tuId, TranslationUnit transUnit)
		{
			try
			{
				actualProxy.UpdateTMEntry(tmLTGuid, tuId, transUnit);
			}
			catch (System.ServiceModel.FaultException<ResourceNotFoundFault>)
			{
				throw createResourceNotFoundException(tmLTGuid);
			}
			catch (System.ServiceModel.FaultException<PermissionFault>)
			{
				throw createException(ReasonPermissionFault);
			}
			catch (System.ServiceModel.FaultException<ServiceNotAvailableFault>)
			{
				throw createException(ReasonServiceNotAvailableFault);
			}
			catch (System.ServiceModel.FaultException<MaintenanceFault>)
			{
				throw createException(ReasonMaintenanceFault);
			}
			catch (System.ServiceModel.FaultException<GenericFault>)
			{
				throw createException(null);
			}
			catch (System.ServiceModel.FaultException)
			{
				throw new LTTranslationMemoryNotAvailable();
			}
			catch (Exception)
			{
				resetProxy();
				throw;
			}
		}

		public void DeleteTMEntry(string tmLTGuid, int tuId)
		{
			try
			{
				actualProxy.DeleteTMEntry(tmLTGuid, tuId);
			}
			catch (System.ServiceModel.FaultException<ResourceNotFoundFault>)
			{
				throw createResourceNotFoundException(tmLTGuid);
			}
			catch (System.ServiceModel.FaultException<PermissionFault>)
			{
				throw createException(ReasonPermissionFault);
			}
			catch (System.ServiceModel.FaultException<ServiceNotAvailableFault>)
			{
				throw createException(ReasonServiceNotAvailableFault);
			}
			catch (System.ServiceModel.FaultException<MaintenanceFault>)
			{
				throw createException(ReasonMaintenanceFault);
			}
			catch (System.ServiceModel.FaultException<GenericFault>)
			{
				throw createException(null);
			}
			catch (System.ServiceModel.FaultException)
			{
				throw new LTTranslationMemoryNotAvailable();
			}
			catch (Exception)
			{
				resetProxy();
				throw;
			}
		}

		public TranslationUnit GetTMEntry(string tmLTGuid, int tuId)
		{
			try
			{
				return actualProxy.GetTMEntry(tmLTGuid, tuId);
			}
			catch (System.ServiceModel.FaultException<ResourceNotFoundFault>)
			{
				throw createResourceNotFoundException(tmLTGuid);
			}
			catch (System.ServiceModel.FaultException<PermissionFault>)
			{
				throw createException(ReasonPermissionFault);
			}
			catch (System.ServiceModel.FaultException<ServiceNotAvailableFault>)
			{
				throw createException(ReasonServiceNotAvailableFault);
			}
			catch (System.ServiceModel.FaultException<MaintenanceFault>)
			{
				throw createException(ReasonMaintenanceFault);
			}
			catch (System.ServiceModel.FaultException<GenericFault>)
			{
				throw createException(null);
			}
			catch (System.ServiceModel.FaultException)
			{
				throw new LTTranslationMemoryNotAvailable();
			}
			catch (Exception)
			{
				resetProxy();
				throw;
			}
		}

		public RentaZo.Common.LanguageTerminal.Proxies.TMTBService.ConcordanceResult Concordance(string tmLTGuid, ArrayOfstring searchExpression, ConcordanceRequest options)
		{
			try
			{
				return actualProxy.Concordance(tmLTGuid, searchExpression, options);
			}
			catch (System.ServiceModel.FaultException<ResourceNotFoundFault>)
			{
				throw createResourceNotFoundException(tmLTGuid);
			}
			catch (System.ServiceModel.FaultException<PermissionFault>)
			{
				throw createException(ReasonPermissionFault);
			}
			catch (System.ServiceModel.FaultException<ServiceNotAvailableFault>)
			{
				throw createException(ReasonServiceNotAvailableFault);
			}
			catch (System.ServiceModel.FaultException<MaintenanceFault>)
			{
				throw createException(ReasonMaintenanceFault);
			}
			catch (System.ServiceModel.FaultException<GenericFault>)
			{
				throw createException(null);
			}
			catch (System.ServiceModel.FaultException)
			{
				throw new LTTranslationMemoryNotAvailable();
			}
			catch (Exception)
			{
				resetProxy();
				throw;
			}
		}

		/// <summary>
		/// Unlike the per-memory calls, this one maps no ResourceNotFoundFault or PermissionFault,
		/// so those faults fall through to the plain FaultException clause and become
		/// LTTranslationMemoryNotAvailable.
		/// </summary>
		public TMInfo[] ListTMs()
		{
			try
			{
				return actualProxy.ListTMs();
			}
			catch (System.ServiceModel.FaultException<ServiceNotAvailableFault>)
			{
				throw createException(ReasonServiceNotAvailableFault);
			}
			catch (System.ServiceModel.FaultException<MaintenanceFault>)
			{
				throw createException(ReasonMaintenanceFault);
			}
			catch (System.ServiceModel.FaultException<GenericFault>)
			{
				throw createException(null);
			}
			catch (System.ServiceModel.FaultException)
			{
				throw new LTTranslationMemoryNotAvailable();
			}
			catch (Exception)
			{
				resetProxy();
				throw;
			}
		}

		public TMInfo GetTMInfo(string guid)
		{
			try
			{
				return actualProxy.GetTMInfo(guid);
			}
			catch (System.ServiceModel.FaultException<ResourceNotFoundFault>)
			{
				throw createResourceNotFoundException(guid);
			}
			catch (System.ServiceModel.FaultException<PermissionFault>)
			{
				throw createException(ReasonPermissionFault);
			}
			catch (System.ServiceModel.FaultException<ServiceNotAvailableFault>)
			{
				throw createException(ReasonServiceNotAvailableFault);
			}
			catch (System.ServiceModel.FaultException<MaintenanceFault>)
			{
				throw createException(ReasonMaintenanceFault);
			}
			catch (System.ServiceModel.FaultException<GenericFault>)
			{
				throw createException(null);
			}
			catch (System.ServiceModel.FaultException)
			{
				throw new LTTranslationMemoryNotAvailable();
			}
			catch (Exception)
			{
				resetProxy();
				throw;
			}
		}

		/// <summary>
		/// Abort closes the current client at once without a graceful close, and a new client from
		/// the same factory takes its place for later calls.
		/// </summary>
		private void resetProxy()
		{
			actualProxy.Abort();
			actualProxy = TMTBServiceClient.CreateClient();
		}

		/// <summary>
		/// The guid is only added as detail text to the message looked up by key.
		/// </summary>
		Exception createResourceNotFoundException(String guid)
		{
			return new UserException(
				ExceptionMessageSources.RentaZoResourceManager,
				"TM.NoLongerRegisteredOnLT.Msg",
				"Guid: " + guid);
		}

		/// <summary>
		/// Maps a reason constant to a resource message key; any other value, null included, gets
		/// the generic error key.
		/// </summary>
		Exception createException(string reason)
		{
			switch (reason)
			{
				case ReasonPermissionFault:
					return new UserException(
						ExceptionMessageSources.RentaZoResourceManager,
						"Common.ExceptionHandler.NotEnoughRights");
				case ReasonServiceNotAvailableFault:
					return new UserException(
						ExceptionMessageSources.RentaZoResourceManager,
						"Common.LanguageTerminal.ServiceNotAvailable.Msg");
				case ReasonMaintenanceFault:
					return new UserException(
						ExceptionMessageSources.RentaZoResourceManager,
						"Common.LanguageTerminal.Maintenance.Msg");
				default:
					return new UserException(
						ExceptionMessageSources.RentaZoResourceManager,
						"Common.LanguageTerminal.GenericError.Msg");
			}
		}
	}

	/// <summary>
	/// Keeps its memory list in the base class's infoCollection and filters it on each call to the
	/// memories of type LanguageTerminal.
	/// </summary>
	internal class LTTMHandler : TMHandler
	{
		private LTProxyWrapper proxy = new LTProxyWrapper();
		/// <summary>
		/// Set by BeginBatchLookup and cleared by EndBatchLookup; BatchLookup refuses to run while
		/// it is null.
		/// </summary>
		private TMGlobalInfo[] batchLookupInfos;
		/// <summary>
		/// Target memory of the current batch add; set by BeginBatchAddEntry and cleared by
		/// EndBatchAddEntry.
		/// </summary>
		private TMGlobalInfo batchAddInfo;

		public LTTMHandler()
			: base("Language Terminal TM handler")
		{
		}

		/// <summary>
		/// Queries each matching memory in turn and collects all hits in one list. A failure in one
		/// memory is reported through onProcessingError and the loop goes on with the next memory.
		/// Each non-empty per-segment result is also pushed at once through onResultReady under the
		/// caller's session id.
		/// </summary>
		protected override TMHit[] internalLookup(BasicLookupParams lookupParams, int matchThresholdOverride, bool asyncinternalLookup, string sourceLang, string targetLang, int lookupSessionId, Roles roleWhoLooksup, out LookupSourceInfo[] sourceInfos, TMLanguageFilter[] tmFilter = null)
		{
			List<TMHit> hits = new List<TMHit>();
			string minorSourceLang = Language.GetMajorLang(sourceLang);

			// Both branches are deferred LINQ queries, so the memory list is read when the foreach
			// starts; with a filter, a memory must pass both the type and language test and the
			// filter.
			var tms = tmFilter != null ? getTMsToLookup(targetLang).Where(tm => TMLanguageFilterHelper.MatchesFilter(tmFilter, tm.Guid, targetLang)) : getTMsToLookup(targetLang);

			foreach (var tminfo in tms)
			{
				var tmSettings = ProjectTMManager.Instance.TMSettingsManager.GetTMSettingsForTMOrDefault(tminfo.Guid);
				// True when the memory's source major language differs from the requested one, for
				// example a memory whose source is "de" queried with source "en"; the flag goes
				// into the request and into hit conversion.
				bool mustAdjust = tminfo.GlobalInfo.LanguagePair.Source.MajorLang != minorSourceLang;
				TMHitsPerSegment[] thisHits = null;
				try
				{
					thisHits = proxy.LookupSegments(tminfo.GlobalInfo.OriginalGuid.ToString(),
						LTDataConversion.CreateQuerySegment(lookupParams),
						LTDataConversion.CreateLookupSegmentRequest(lookupParams.BestOnly, matchThresholdOverride, tmSettings, mustAdjust));
				}
				catch (Exception e)
				{
					TMIdentifiedException target = TMIdentifiedException.CreateFromAll("Language Terminal", tminfo.Guid, tminfo.GlobalInfo.Name, RentaZoResourceManager.Instance.GetString("TranslationMemory.ErrorLookup"), e);

					onProcessingError(target);
				}

				// thisHits is still null after a failed call, so a failed memory adds no hits.
				if (thisHits != null)
				{
					foreach (TMHitsPerSegment hitsPerSegment in thisHits)
					{
						if (hitsPerSegment.TMHits != null && hitsPerSegment.TMHits.Length > 0)
						{
							var tmHits = LTDataConversion.ToHits(hitsPerSegment, tminfo.GlobalInfo, mustAdjust).ToList();
							applyPenalties(tmHits, tminfo.GlobalInfo.Name, tmSettings);

							hits.AddRange(tmHits);
							
							// The second element of the payload is an empty LookupSourceInfo
							// array, not null.
							onResultReady(lookupParams.Segment, new object[] { tmHits.Select(h => new TMHitClient(h, tminfo)).ToArray(), new LookupSourceInfo[0] }, lookupSessionId);
						}
					}
				}
			}

            // This handler never supplies source infos, so the out value is always null.
            sourceInfos = null;

			return hits.ToArray();
		}

		/// <summary>
		/// These four methods target the memory by its OriginalGuid and convert between TMEntry and
		/// TranslationUnit; wrapper exceptions propagate to the caller unchanged.
		/// </summary>
		public override TMEntry GetEntry(TMProjectInfo info, int key)
		{
			return LTDataConversion.ToEntry(proxy.GetTMEntry(info.GlobalInfo.OriginalGuid.ToString(), key));
		}

		public override void AddEntry(TMProjectInfo info, TMEntry entry)
		{
			proxy.AddTMEntries(info.GlobalInfo.OriginalGuid.ToString(), new TranslationUnit[] { LTDataConversion.ToTranslationUnit(entry) });
		}

		public override void UpdateEntry(TMProjectInfo info, TMEntry entry)
		{
			proxy.UpdateTMEntry(info.GlobalInfo.OriginalGuid.ToString(), entry.Key, LTDataConversion.ToTranslationUnit(entry));
		}

		public override void DeleteEntry(TMProjectInfo info, int key)
		{
			proxy.DeleteTMEntry(info.GlobalInfo.OriginalGuid.ToString(), key);
		}

		/// <summary>
		/// Runs one concordance per matching memory and returns one result per memory, in the same
		/// order as the memory list.
		/// </summary>
		public override List<RentaZo.CoreStructures.ConcordanceResult> Concordance(string[] texts, ConcordanceSettings settings, string sourceLang, string targetLang)
		{
			List<RentaZo.CoreStructures.ConcordanceResult> result = new List<RentaZo.CoreStructures.ConcordanceResult>();

			// A target-side search compares memories against the target language, so mustAdjust
			// below is computed against that side.
			string minorSourceLang = Language.GetMajorLang(settings.TargetSideSearch ? targetLang : sourceLang);

			foreach (TMProjectInfo tm in getTMsToLookup(targetLang))
			{
				bool mustAdjust = tm.GlobalInfo.LanguagePair.Source.MajorLang != minorSourceLang;

				var req = LTDataConversion.CreateConcordanceRequest(settings, mustAdjust);
				try
				{
					var checkResult = proxy.Concordance(tm.GlobalInfo.OriginalGuid.ToString(),
						LTDataConversion.ToArrayOfstring(texts),
						req);
					result.Add(LTDataConversion.ToRentaZoConcordanceResult(checkResult, tm.GlobalInfo, mustAdjust));
				}
				catch (Exception e)
				{
					// Unlike lookup, one failing memory stops the whole concordance; results
					// gathered so far are discarded with the thrown exception.
					throw TMIdentifiedException.CreateFromAll("Language Terminal", tm.Guid, tm.GlobalInfo.Name, RentaZoResourceManager.Instance.GetString("TranslationMemory.ErrorConcordance"), e);
				}
			}

			return result;
		}

		#region Batch lookups and entry handling
		/// <summary>
		/// The base call runs first, then the stored list is built from infoCollection as it stands
		/// at this point; memories added later are not part of the batch.
		/// </summary>
		public override void BeginBatchLookup(string sourceLang, string targetLang, TMBatchLookupReason reason, TMLanguageFilter[] tmFilter = null)
		{
			base.BeginBatchLookup(sourceLang, targetLang, reason, tmFilter);

			var infos = new List<TMGlobalInfo>();
			foreach (var tm in infoCollection)
			{
                if (TMLanguageFilterHelper.MatchesFilter(tmFilter, tm.Guid, targetLang) && tm.GlobalInfo.TMType == TMType.LanguageTerminal && tm.MatchesLanguages(targetLang))
                {
                    infos.Add(tm.GlobalInfo);
                }
			}
			batchLookupInfos = infos.ToArray();
		}

		/// <summary>
		/// Returns a grid indexed by memory and lookup item, with each cell holding that item's
		/// hits from that memory. Service exceptions are not caught here and end the batch, while
		/// Processing is still reset by the finally block.
		/// </summary>
		public override TMHit[,][] BatchLookup(BatchLookupBestItem[] lookupItems, bool bestOnly, bool unambiguityCheck, int matchThresholdOverride, bool? adjustFuzzyHitOverride, string sourceLang, string targetLang)
		{
			Processing = true;

			try
			{
				// BeginBatchLookup must run first; calling BatchLookup after EndBatchLookup also
				// lands here.
				if (batchLookupInfos == null)
				{
					throw new InvalidOperationException("No guids were selected.");
				}
				// With no matching memories the result is null rather than an empty grid.
				if (batchLookupInfos.Length == 0)
				{
					return null;
				}

				// Example: 2 memories and 3 lookup items give a 2 by 3 grid; cells stay null until
				// filled.
				TMHit[,][] allHits = new TMHit[batchLookupInfos.Length, lookupItems.Length][];

				for (int i = 0; i < batchLookupInfos.Length; ++i)
				{
					// Cancellation is checked before and after each memory's call, so a cancelled
					// batch returns the grid with null cells for every memory not yet queried.
					if (cancelled)
					{
						break;
					}

					// This compares against sourceLang as passed in, without the GetMajorLang step
					// that internalLookup applies.
					bool mustAdjust = batchLookupInfos[i].LanguagePair.Source.MajorLang != sourceLang;

					var tmSettings = ProjectTMManager.Instance.TMSettingsManager.GetTMSettingsForTMOrDefault(batchLookupInfos[i].Guid);
						
					var results = proxy.LookupSegments(batchLookupInfos[i].OriginalGuid.ToString(),
						LTDataConversion.ToQuerySegments(lookupItems),
						LTDataConversion.CreateLookupSegmentRequest(bestOnly, matchThresholdOverride, tmSettings, mustAdjust));
					// A null or empty result leaves that memory's row of cells null.
					if (results != null)
					{
						if (results.Length > 0)
						{
							for (int j = 0; j < results.Length; ++j)
							{
								// As in the single lookup, the hits of a memory used in reverse
								// are adjusted. Result j is stored under lookup item j, which relies on
								// the service returning one result per query segment in the same
								// order.
								var hits = LTDataConversion.ToHits(results[j], batchLookupInfos[i], mustAdjust).ToList();
								applyPenalties(hits, batchLookupInfos[i].Name, tmSettings);
								allHits[i, j] = hits.ToArray();
							}
						}
					}

					if (cancelled)
					{
						break;
					}
				}

                return allHits;
			}
			finally
			{
				Processing = false;
			}
		}

		public override void EndBatchLookup()
		{
			base.EndBatchLookup();
			batchLookupInfos = null;
		}

		public override void BeginBatchAddEntry(TMGlobalInfo globalInfo, TMBatchAddReason reason)
		{
			base.BeginBatchAddEntry(globalInfo, reason);
			batchAddInfo = globalInfo;
		}

		/// <summary>
		/// Requires BeginBatchAddEntry first, since batchAddInfo is dereferenced directly; all
		/// entries go to the service in one call.
		/// </summary>
		public override int[] BatchAddEntry(TMEntry[] tmEntries)
		{
			Processing = true;

			try
			{
				proxy.AddTMEntries(batchAddInfo.OriginalGuid.ToString(), LTDataConversion.ToTranslationUnits(tmEntries));
				// Returns 0 to n-1 in input order, one per entry; for 3 entries this is {0, 1, 2}.
				return Enumerable.Range(0, tmEntries.Length).ToArray();
			}
			finally
			{
				Processing = false;
			}
		}

		public override void EndBatchAddEntry()
		{
			base.EndBatchAddEntry();
			batchAddInfo = null;
		}
		#endregion

		/// <summary>
		/// Matches on memory type and target language only; the source language is handled through
		/// mustAdjust by the callers.
		/// </summary>
		private IEnumerable<TMProjectInfo> getTMsToLookup(string targetLang)
		{
            return infoCollection.Where(p => p.GlobalInfo.TMType == TMType.LanguageTerminal && p.MatchesLanguages(targetLang));
		}

		/// <summary>
		/// Sums every penalty entry whose name equals tmName under ordinary case-sensitive string
		/// equality, so duplicate entries add up; with no penalty list the result is 0.
		/// </summary>
		private int getTMPenalty(TMSettings settings, string tmName)
		{
			int penalty = 0;
			if (settings.TMPenalties != null)
			{
				foreach (TMTMPenalty tmp in settings.TMPenalties)
				{
					if (tmp.TMName == tmName)
					{
						penalty += tmp.Penalty;
					}
				}
			}
			return penalty;
		}

		/// <summary>
		/// Works like getTMPenalty but matches the hit's user name against the user penalty list.
		/// </summary>
		private int getUserPenalty(TMSettings settings, string userName)
		{
			int penalty = 0;
			if (settings.UserPenalties != null)
			{
				foreach (TMUserPenalty up in settings.UserPenalties)
				{
					if (up.UserName == userName)
					{
						penalty += up.Penalty;
					}
				}
			}
			return penalty;
		}

		/// <summary>
		/// The memory penalty is computed once per call and the user penalty once per hit; each
		/// hit's MatchRate is changed in place.
		/// </summary>
		private void applyPenalties(List<TMHit> hits, string tmName, TMSettings settings)
		{
			int tmPenalty = getTMPenalty(settings, tmName);
			foreach (TMHit h in hits)
			{
				int userPenalty = getUserPenalty(settings, h.UserName);
				// Example: a hit at 95 with a memory penalty of 3 and a user penalty of 2 ends at
				// 90.
				h.MatchRate = (h.MatchRate - tmPenalty) - userPenalty;
			}
		}
	}
}
