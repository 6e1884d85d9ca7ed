/*
 * Collects primary lookup hits for one lookup session and turns the best fuzzy matches below 95%
 * into patched hits. The hits come from the translation memory, corpus and termbase managers and
 * from AddPrimaryHits. TM and corpus hits pass through onSomeHitsArrived, which stores them in the
 * shared LookupSessionState and drives two one-shot timers. When a timer fires or the last primary
 * query ends, startAsyncLookup takes the stored hits; doLookup filters them, runs secondary
 * lookups on each candidate's source text on the thread pool, and HitReady carries the
 * MatchPatcher output. Lookup does the same filtering and patching synchronously and returns the
 * result. RegisterLookupEvents must run first because it creates the timers the hit handlers use,
 * and AsyncLookup must start the session so that arriving hits carry a matching session id.
 */
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Project.LogicAndData
{
	/// <summary>
	/// Describes lookup context. Holds the hits. Known lookup only.
	/// </summary>
	internal class MatchPatchLookupProvider : IMatchPatchLookupProvider
	{
		/// <summary>
		/// Raised from doLookupAsync on a thread-pool thread with the patched hits of one async
		/// round; it is not raised by the synchronous Lookup path.
		/// </summary>
		public event PatchedHitDelegate HitReady;
		/// <summary>
		/// This event signals the start of a lookup.
		/// </summary>
		public event EventHandler LookupStarted;
		/// <summary>
		/// This event signals the end of a lookup.
		/// </summary>
		/// <remarks>The event can only be used after calling the <see cref="RegisterLookupEvents"/> method.</remarks>
		public event MatchPatchLookupEndedDelegate LookupEnded;
		/// <summary>
		/// Raised once for each inner exception of a failed secondary lookup and once for an
		/// exception thrown while patching; the async round carries on after each report.
		/// </summary>
		public event MatchPatchLookupErrorDelegate LookupError;

		/// <summary>
		/// Used only for the secondary lookups that doLookupsForOneSegment runs on each candidate's
		/// source text.
		/// </summary>
		readonly IVeldeViklationManager VeldeViklationLookupProvider;
		readonly INonTranslationManager NonTranslationLookupProvider;

		/// <summary>
		/// A single session at a time: starting a new one replaces its state, and hits or end
		/// notifications that carry another session id are ignored.
		/// </summary>
		LookupSessionState lookupSession = new LookupSessionState();

		public MatchPatchLookupProvider( IVeldeViklationManager veldeVikManager, INonTranslationManager nonTransManager )
		{
			this.VeldeViklationLookupProvider = veldeVikManager;
			this.NonTranslationLookupProvider = nonTransManager;
		}

		/// <summary>
		/// Starts nothing by itself: it only resets the session state, and the hits then arrive
		/// through the manager events and AddPrimaryHits. Returns false and leaves the session
		/// untouched when match patching is switched off.
		/// </summary>
		public bool AsyncLookup(Segment segment, int lookupSessionId, LanguagePair languagePair, Roles roleWhoLooksup)
		{
			if ( !IsMatchPatchEnabled )
				return false;

			onNewLookupSession(segment, lookupSessionId, languagePair, roleWhoLooksup);

			return true;
		}

		/// <summary>
		/// Synchronous counterpart of the event-driven path. It throws ArgumentNullException, with
		/// no parameter name, when the container or either fuzzy hit list is null, and returns an
		/// empty array when patching is off or there are no TM or corpus hits.
		/// </summary>
		public IFuzzyHit[] Lookup( Segment sourceOfDocument, HitsForMatchPatch primaryHits, LanguagePair languagePair, Roles roleWhoLooksup )
		{
			if (primaryHits == null)
				throw new ArgumentNullException();

			if (primaryHits.TMHits == null)
				throw new ArgumentNullException();

			if (primaryHits.CorpusHits == null)
				throw new ArgumentNullException();

			if ( !IsMatchPatchEnabled )
			{
				return new IFuzzyHit[0];
			}

			if ( primaryHits.CorpusHits.Count+primaryHits.TMHits.Count == 0 )
				return new IFuzzyHit[0];

			// Session id -1 ties this call to no session, and with async false doLookup always
			// returns an array here, never null.
			return doLookup( primaryHits, false, (int)-1, sourceOfDocument, languagePair );
		}

		public void RegisterLookupEvents()
		{
			// Timers are created before the handlers are attached because onSomeHitsArrived starts
			// and stops them as soon as TM or corpus hits arrive.
			initTimers();

			ProjectTMManager.Instance.HitReady += onTMHitReady;
			// All three managers share the same started and ended handlers, so LookupSessionState
			// counts their outstanding primary queries together.
			ProjectTMManager.Instance.LookupStarted += primarySource_LookupStarted;
			ProjectTMManager.Instance.LookupEnded += primarySource_LookupEnded;

			ReferenceDocuments.CorpusManager.ProjectCorpusManager.Instance.HitReady += onCorpusHitReady;
			ReferenceDocuments.CorpusManager.ProjectCorpusManager.Instance.LookupStarted += primarySource_LookupStarted;
			ReferenceDocuments.CorpusManager.ProjectCorpusManager.Instance.LookupEnded += primarySource_LookupEnded;


			RentaZo.Termbase.ProjectTBManager.Instance.HitReady += onTBHitReady;
			RentaZo.Termbase.ProjectTBManager.Instance.LookupStarted += primarySource_LookupStarted;
			RentaZo.Termbase.ProjectTBManager.Instance.LookupEnded += primarySource_LookupEnded;
		}

		public void UnregisterLookupEvents()
		{
			// Disposes the timers and sets both fields to null; the null checks in
			// onSomeHitsArrived and primarySource_LookupEnded depend on this.
			disposeTimers();

			ProjectTMManager.Instance.HitReady -= onTMHitReady;
			ProjectTMManager.Instance.LookupStarted -= primarySource_LookupStarted;
			ProjectTMManager.Instance.LookupEnded -= primarySource_LookupEnded;

			ReferenceDocuments.CorpusManager.ProjectCorpusManager.Instance.HitReady -= onCorpusHitReady;
			ReferenceDocuments.CorpusManager.ProjectCorpusManager.Instance.LookupStarted -= primarySource_LookupStarted;
			ReferenceDocuments.CorpusManager.ProjectCorpusManager.Instance.LookupEnded -= primarySource_LookupEnded;


			RentaZo.Termbase.ProjectTBManager.Instance.HitReady -= onTBHitReady;
			RentaZo.Termbase.ProjectTBManager.Instance.LookupStarted -= primarySource_LookupStarted;
			RentaZo.Termbase.ProjectTBManager.Instance.LookupEnded -= primarySource_LookupEnded;
		}

		/// <summary>
		/// These overloads only store the hits in the session; unlike TM and corpus hits, they
		/// never start or restart the timers.
		/// </summary>
		public void AddPrimaryHits(NonTranslatableHit[] hits, int lookupSessionId)
		{
			onSomeHitsArrived(hits, lookupSessionId);
		}

		public void AddPrimaryHits(VeldeViklatableHit[] hits, int lookupSessionId)
		{
			onSomeHitsArrived(hits, lookupSessionId);
		}
		public void AddPrimaryHits(NumberHit[] hits, int lookupSessionId)
		{
			onSomeHitsArrived(hits, lookupSessionId);
		}
		public void AddPrimaryHits(AcronymHit[] hits, int lookupSessionId)
		{
			onSomeHitsArrived(hits, lookupSessionId);
		}
		public void AddPrimaryHits(URLHit[] hits, int lookupSessionId)
		{
			onSomeHitsArrived(hits, lookupSessionId);
		}
		/// <summary>
		/// Materializes the hits with ToArray and passes the source segment of the session current
		/// at raise time.
		/// </summary>
		private void onHitsReady(IEnumerable<IFuzzyHit> newHits, int lookupSessionId)
		{
			if ( HitReady != null )
				HitReady(lookupSession.SourceSegment, newHits.ToArray(), lookupSessionId);
		}

		private void onLookupEnded(int lookupSessionId)
		{
			if (LookupEnded != null)
				LookupEnded(lookupSessionId);
		}

		private void onLookupStarted()
		{
			if (LookupStarted != null)
				LookupStarted(this, null);
		}

		private void onLookupError(Exception ex)
		{
			if (LookupError != null)
				LookupError(ex);
		}

		/// <summary>
		/// Read from the settings singleton on every access, so a changed setting takes effect on
		/// the next lookup.
		/// </summary>
		public bool IsMatchPatchEnabled
		{
			get
			{
				return LookupSettings.Instance.PatchMatches;
			}

		}
		public bool IsLSCNeeded
		{
			get
			{
				return LookupSettings.Instance.PatchedMatchIncludeLSC;
			}
		}
		/// <summary>
		/// Always true; doMatchPatch passes it to MatchPatcher.
		/// </summary>
		public bool UseMT
		{
			get { return true; } 
		}

		private void onNewLookupSession(Segment source, int lookupSessionId, LanguagePair langPair, Roles roleForLookup)
		{
			lookupSession.StartNewLookupSession( source, lookupSessionId, langPair, roleForLookup );
		}

		/// <summary>
		/// Drops empty batches and batches from another session. If any hit in the batch reaches
		/// 95%, the timers are stopped and the whole batch is discarded without being stored.
		/// Otherwise only its TM and corpus hits are kept.
		/// </summary>
		private void onSomeHitsArrived( IFuzzyHit[] hits, int lookupSessionId )
		{
			if( (hits == null) || (hits.Length == 0) )
				return;

			if( lookupSession.LookupSessionId != lookupSessionId )
				return;

			if ( anyMatchGoodEnoughNoMatchPatchNeeded(hits) )
			{
				if ( timerMatchPatchIssueAtLatest != null )
					timerMatchPatchIssueAtLatest.Stop();

				if ( timerMatchPatchWaitForMore != null )
					timerMatchPatchWaitForMore.Stop();

				return;
			}

			lookupSession.AddPrimaryHits( hits.Where( h => h is TMHit ).Cast<TMHit>() );
			lookupSession.AddPrimaryHits( hits.Where( h => h is CorpusHit ).Cast<CorpusHit>() );

			// The at-latest timer starts only on the first stored batch, so it caps the delay at
			// 1200 ms from then. The wait-for-more timer restarts on every batch. Example: batches
			// at 0, 200 and 400 ms fire wait-for-more at 700 ms; batches every 200 ms without end
			// fire at-latest at 1200 ms.
			if (!timerMatchPatchIssueAtLatest.Enabled)
				timerMatchPatchIssueAtLatest.Start();
			
			timerMatchPatchWaitForMore.Stop();
			timerMatchPatchWaitForMore.Start();
		}

		private void onSomeHitsArrived(TBHit[] hits, int lookupSessionId)
		{
			if ((hits == null) || (hits.Length == 0))
				return;

			if (lookupSession.LookupSessionId != lookupSessionId)
				return;

			lookupSession.AddPrimaryHits( hits );
		}

		private void onSomeHitsArrived(VeldeViklatableHit[] hits, int lookupSessionId)
		{
			if ((hits == null) || (hits.Length == 0))
				return;

			if (lookupSession.LookupSessionId != lookupSessionId)
				return;

			lookupSession.AddPrimaryHits(hits);
		}

		private void onSomeHitsArrived(NonTranslatableHit[] hits, int lookupSessionId)
		{
			if ((hits == null) || (hits.Length == 0))
				return;

			if (lookupSession.LookupSessionId != lookupSessionId)
				return;

			lookupSession.AddPrimaryHits(hits);
		}

		private void onSomeHitsArrived(NumberHit[] hits, int lookupSessionId)
		{
			if ((hits == null) || (hits.Length == 0))
				return;

			if (lookupSession.LookupSessionId != lookupSessionId)
				return;

			lookupSession.AddPrimaryHits(hits);
		}

		private void onSomeHitsArrived(URLHit[] hits, int lookupSessionId)
		{
			if ((hits == null) || (hits.Length == 0))
				return;

			if (lookupSession.LookupSessionId != lookupSessionId)
				return;

			lookupSession.AddPrimaryHits(hits);
		}

		private void onSomeHitsArrived(AcronymHit[] hits, int lookupSessionId)
		{
			if ((hits == null) || (hits.Length == 0))
				return;

			if (lookupSession.LookupSessionId != lookupSessionId)
				return;

			lookupSession.AddPrimaryHits(hits);
		}

		/// <summary>
		/// An empty sequence yields false, so patching is not blocked.
		/// </summary>
		bool anyMatchGoodEnoughNoMatchPatchNeeded(IEnumerable<IFuzzyHit> hits)
		{
			//if any of fuzzy hits matchrate is >= 95% then no matchpatch will be done
			return hits.Any(h => h.MatchRate >= 95);
		}

		bool anyMatchGoodEnoughNoMatchPatchNeeded(HitsForMatchPatch hits)
		{
			//if any of fuzzy hits matchrate is >= 95% then no matchpatch will be done
			return anyMatchGoodEnoughNoMatchPatchNeeded(hits.TMHits) || anyMatchGoodEnoughNoMatchPatchNeeded(hits.CorpusHits);
		}

		/// <summary>
		/// Returns the filtered and rate-sorted combination of TM and corpus hits and, through
		/// uniqueMatches, up to five candidates to patch. howManySuitableToPatch ends as the loop
		/// counter, which is the number of filtered hits, not the number of candidates.
		/// </summary>
		private List<IFuzzyHit> filterSortTMMatches(HitsForMatchPatch primaryHits, out int howManySuitableToPatch, out List<IFuzzyHit> uniqueMatches)
		{
			uniqueMatches = new List<IFuzzyHit>();

			if (primaryHits.TMHits == null || primaryHits.TMHits.Count == 0)
			{
				if (primaryHits.CorpusHits == null || primaryHits.CorpusHits.Count == 0)
				{
					howManySuitableToPatch = 0;
					return new List<IFuzzyHit>();
				}
			}

			List<IFuzzyHit> allHitsCombined = new List<IFuzzyHit>();
			allHitsCombined.AddRange(primaryHits.TMHits);
			allHitsCombined.AddRange(primaryHits.CorpusHits);
			List<IFuzzyHit> filteredHitsCombined = filterTMHits(allHitsCombined, LookupSettings.Instance.LimitTMHitsEnabled, LookupSettings.Instance.LimitTMHitsLimitNumber, LookupSettings.Instance.LimitTBHitsLongestMatchFilterEnabled, LookupSettings.Instance.ShowCorpusHitsWithoutTranslation);

			// Each hit is compared only with the last accepted candidate, and both its source and
			// its target hash must differ. Example: after A(s1,t1), B(s1,t2) is skipped for its
			// source and C(s2,t1) for its target, but D(s1,t3) following C would be accepted.
			int j, previousSrcHash = 0, previousTrgHash = 0;
			for (j = 0; j < filteredHitsCombined.Count; j++)
			{
				var match = filteredHitsCombined[j];

				if (match is IFuzzyHit && match.MatchRate < 95 
					&& !match.FragmentHit 
					&& match.GetText2 != null
					&& match.SourceSegment.GetHashCode() != previousSrcHash
					&& match.TargetSegment.GetHashCode() != previousTrgHash)
				{
					uniqueMatches.Add((IFuzzyHit)match);
					previousSrcHash = match.SourceSegment.GetHashCode();
					previousTrgHash = match.TargetSegment.GetHashCode();
				}
			}


			// The list is in descending match rate, so the first five are the best candidates;
			// with seven candidates, positions 0 to 4 remain.
			int highest = uniqueMatches.Count < 5 ? uniqueMatches.Count : 5;
			uniqueMatches = uniqueMatches.GetRange(0, highest);

			howManySuitableToPatch = j;
			return filteredHitsCombined;
		}
		/// <summary>
		/// Claims and clears the stored hits, which counts one more async round. If nothing is to
		/// be patched, the round is closed at once and LookupEnded is raised when no other work
		/// remains.
		/// </summary>
		private void startAsyncLookup()
		{
			HitsForMatchPatch hits = lookupSession.BeginAsyncLookupGetStoredFuzzyHitsAndClear();
			if ( (hits == null) || !hits.AnyHitsToPatch )
			{
				if ( lookupSession.OnEndAsyncLookup() )
					onLookupEnded( lookupSession.LookupSessionId );
				return;
			}

			doLookup( hits, true, lookupSession.LookupSessionId, lookupSession.SourceSegment, lookupSession.LanguagePair );
		}

		/// <summary>
		/// Both paths build one MatchPatchInput from the full primary hit set, including TB and
		/// recognizer hits, which MatchPatcher receives. The async path returns null and finishes
		/// the work on the thread pool.
		/// </summary>
		IFuzzyHit[] doLookup(HitsForMatchPatch primaryHits, bool async, int lookupSessionId, Segment sourceOfDocument, LanguagePair langPair )
		{
			int howManySuitableToPatch;
			List<IFuzzyHit> uniqueMatches;
			List<IFuzzyHit> filteredFuzzyHits = filterSortTMMatches(primaryHits, out howManySuitableToPatch, out uniqueMatches);

			// Zero means the filter left no TM or corpus hits, so an async round is closed here
			// rather than in doLookupAsync.
			if( howManySuitableToPatch == 0 )
			{
				if (async && lookupSession.OnEndAsyncLookup())
					onLookupEnded(lookupSession.LookupSessionId);
				return new IFuzzyHit[0];
			}

			MatchPatchInput inputPatch = new MatchPatchLookupProvider.MatchPatchInput( lookupSessionId, sourceOfDocument, primaryHits );

			if (async)
			{
				// The array order must match the indices doLookupAsync reads: input, candidates,
				// filtered hits, language pair.
				ThreadPool.QueueUserWorkItem(doLookupAsync, new object[4] { inputPatch, uniqueMatches, filteredFuzzyHits, langPair });
				return null;
			}

			foreach(var fhit in uniqueMatches) //match patcher
				doLookupsForOneSegment(inputPatch, fhit, langPair);

			return doMatchPatch(inputPatch, filteredFuzzyHits, langPair).ToArray(); //this function checks if any of the matches has match rate over 95% and if true, then no matchpatch will be done
		}

		/// <summary>
		/// Runs on the thread pool. A failed candidate is reported and skipped while the others
		/// still get their secondary hits. LookupEnded is raised only if the session is still the
		/// one this round belongs to and no work remains.
		/// </summary>
		void doLookupAsync(object state)
		{
			MatchPatchInput mpi = (MatchPatchInput)((object[])state)[0];
			IEnumerable<IFuzzyHit> uniques = (IEnumerable<IFuzzyHit>)((object[])state)[1];
			List<IFuzzyHit> filteredMatches = (List<IFuzzyHit>)((object[])state)[2];
			LanguagePair langPair = (LanguagePair)((object[])state)[3];

			foreach (var fhit in uniques) //match patcher
			{
				try
				{
					doLookupsForOneSegment(mpi, fhit, langPair);
				}
				catch (AggregateException exs)
				{
					foreach (var e in exs.InnerExceptions)
					{
						onLookupError(e);
					}
				}
			}

			try
			{
				IEnumerable<IFuzzyHit> patchedHits = doMatchPatch(mpi, filteredMatches, langPair); //this function checks if any of the matches has match rate over 95% and if true, then no matchpatch will be done
				onHitsReady(patchedHits, mpi.LookupSessionId);
			}
			catch (Exception ex)
			{ onLookupError(ex); }

			if (mpi.LookupSessionId == lookupSession.LookupSessionId && lookupSession.OnEndAsyncLookup())
				onLookupEnded(mpi.LookupSessionId);
		}

		/// <summary>
		/// Appends one container bound to the candidate and fills its lists with lookups of the
		/// candidate's source text. Each parallel action writes a different list. Parallel.Invoke
		/// waits for all of them and wraps any failures in one AggregateException.
		/// </summary>
		void doLookupsForOneSegment(MatchPatchInput mpi, IFuzzyHit matchToPatch, LanguagePair langPair )
		{
			mpi.SecondaryHits.Add( new HitsForMatchPatch( mpi.LookupSegment, matchToPatch ) );
			Segment toLookup = matchToPatch.GetText1;
			HitsForMatchPatch hits = mpi.SecondaryHits[mpi.SecondaryHits.Count - 1];

			NonVeldeVikLookUpOptions nonVeldeVikLookUpOptions = new NonVeldeVikLookUpOptions(false, null, null, null);

			// The highlight outputs of the two managers are not used.
			Parallel.Invoke(
				() => hits.TBHits.AddRange(ProjectTBManager.Instance.Lookup(toLookup, langPair))
				,
				() => {
					List<Highlight> uselessHiglights2 = new List<Highlight>();
					hits.VeldeVikHits.AddRange(VeldeViklationLookupProvider.Lookup(toLookup, out uselessHiglights2, nonVeldeVikLookUpOptions));
				}
				,
				() => {
					List<Highlight> uselessHiglights = new List<Highlight>();
					hits.NonTransHits.AddRange(NonTranslationLookupProvider.Lookup(toLookup, out uselessHiglights, nonVeldeVikLookUpOptions));
				}
				,
				() =>
				{
					// Bilingual, non-fragment corpus lookup, only when the settings ask for LSC in
					// patched matches.
					if (IsLSCNeeded)
					{
						ReferenceDocuments.Common.CorpusSegmentLookupResult cslr = ReferenceDocuments.CorpusManager.ProjectCorpusManager.Instance.Lookup(
							toLookup, 
							null, 
							null, 
							null, 
							new ReferenceDocuments.Common.CorpusLookupSettings() {SrcLangCode = langPair.Source.LangCode, TrgLangCode = langPair.Target.LangCode, PerformMonoLingLookup = false, FragmentLookup = false }, 
							null);
						hits.CorpusHits.AddRange(cslr.CorpusHits);
					}
				},
				() => hits.URLHits.AddRange(URLRecognizer.Lookup( toLookup, false )),
				() => {
					// The number engine gets the target-language format override and the
					// source-language default settings.
					var effectiveSettingsImmersive = ImmersiveEditorSettings.Instance.GetNumberFormatOverride(langPair.Target.LangCode);
					var validSettings = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings(langPair.Source.LangCode);
					
					// The factory is resolved from the container on each lookup;
					// GetRequiredService throws if it is not registered.
					var factoryImm = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<RentaZo.TranslationEnvironment.Common.Numbers.INumberRecognizerFactory>(MSDependencyContainer.Instance.ServiceProvider);
					var engineImm = factoryImm.CreateForLookup(false);
					var results = engineImm.Lookup( toLookup, validSettings, effectiveSettingsImmersive );
					hits.NumberHits.AddRange( results );
				},
				() => hits.AcronymHits.AddRange( AcronymRecognizer.Lookup( toLookup, false ) )
			);
		}        

		/// <summary>
		/// Patches a match with TM hit
		/// </summary>
		IEnumerable<IFuzzyHit> doMatchPatch(MatchPatchInput mpi, List<IFuzzyHit> allMatches, LanguagePair langPair )
		{
			// Patches each candidate's secondary container. It then adds copies of each patched
			// hit for the adjacent duplicates that filterSortTMMatches skipped. It returns nothing
			// when any filtered hit reaches 95%.
			int srcHash, trgHash;
			List<IFuzzyHit> hits = new List<IFuzzyHit>();
			if (anyMatchGoodEnoughNoMatchPatchNeeded(allMatches))
				return hits;

			var project = GlobalServiceManager.Instance.BaseServices.Application.CurrentProject;
			// Metadata comes from the current project, and the patcher sees the primary hits of
			// the whole session rather than those of one candidate.
			MatchPatcher mp = new MatchPatcher(mpi.LookupSegment, langPair.Source.LangCode, langPair.Target.LangCode, mpi.PrimaryHits, 
				new Bridarix.Utils.GeneralMetaValues(project.ProjectID, project.ClientID, project.Subject, project.ClientID), 
				LookupSettings.Instance.OrderTBHitsPrimarilyByRank, UseMT);

			foreach ( HitsForMatchPatch secondaryHits in mpi.SecondaryHits )
			{
				// A null result means the patcher produced no patched hit for that candidate, and
				// it is left out.
				IFuzzyHit hit = mp.PatchMatch(secondaryHits.MatchToPatch, secondaryHits);
				if ( hit != null )
				{
					hits.Add( hit );
				}
			}

			// The index is advanced inside the body, not in the header. Example: allMatches A, A2,
			// A3 share source and target text and A was patched to P. The inner loop steps past A2
			// and A3 and adds two copies of P, so the output holds three, one per original hit. It
			// then stops at the first hit with other text.
			for (var i = 0; i < allMatches.Count; )
			{
				srcHash = allMatches[i].GetText1.GetHashCode();
				if (allMatches[i].GetText2 == null)
				{
					i++;
					continue;
				}
				trgHash = allMatches[i].GetText2.GetHashCode();
				PatchedHit newPHit = hits.Find(ph => ph.GetText1.GetHashCode() == srcHash && ph.GetText2.GetHashCode() == trgHash) as PatchedHit;
				if (newPHit == null)
				{
					i++;
					continue;
				}
				// The assignments in the condition only reload the patched hit's hashes, which
				// equal srcHash and trgHash already.
				for (++i; i < allMatches.Count && (allMatches[i].GetText1.GetHashCode() == (srcHash = newPHit.GetText1.GetHashCode()) 
					&& allMatches[i].GetText2 != null && allMatches[i].GetText2.GetHashCode() == (trgHash = newPHit.GetText2.GetHashCode()))
					; i++)
				{
					if (newPHit is PatchedTMHit)
						hits.Add(new PatchedTMHit(((PatchedTMHit)newPHit).OriginalTMHit, newPHit.PatchedTarget, newPHit.MatchRate, newPHit.CloneOptions()));
					else if (newPHit is PatchedCorpusHit)
						hits.Add(new PatchedCorpusHit(((PatchedCorpusHit)newPHit).OriginalCorpusHit, newPHit.PatchedTarget, newPHit.MatchRate, newPHit.CloneOptions()));
				}
			}

			return hits;
		}

		/// <summary>
		/// Both timers call this; System.Timers.Timer raises Elapsed on a thread-pool thread here.
		/// If both fire, the second call finds the store emptied and only closes its round.
		/// </summary>
		private void timerCallback(object sender, System.Timers.ElapsedEventArgs e)
		{
			startAsyncLookup();
		}

		/// <summary>
		/// Array covariance lets the TMHitClient array be passed as IFuzzyHit[]; the source infos
		/// are not used.
		/// </summary>
		void onTMHitReady(Segment text, TMHitClient[] tmhits, LookupSourceInfo[] sourceInfos, int lookupSessionId)
		{
			if (tmhits == null)
				return;
			IFuzzyHit[] tmMatches = tmhits;
			onSomeHitsArrived(tmMatches, lookupSessionId);
		}

		/// <summary>
		/// Only the corpus hits are forwarded; the LSC hits are not used.
		/// </summary>
		void onCorpusHitReady(Segment text, CorpusHit[] corphits, LSCHit[] lschits, int lookupSessionId)
		{
			if (corphits == null)
				return;
			IFuzzyHit[] corpusMatches = corphits;
			onSomeHitsArrived(corpusMatches, lookupSessionId);
		}

		/// <summary>
		/// Only the TBHit of each entry is kept; the topics are dropped.
		/// </summary>
		void onTBHitReady(TBHitWithTopics[] tbhits, int lookupSessionId)
		{
			if (tbhits == null)
				return;
			onSomeHitsArrived(tbhits.Select(t => t.TBHit).ToArray(), lookupSessionId);
		}


		/// <summary>
		/// Ignores other sessions. When the last outstanding primary query ends, patching starts at
		/// once instead of waiting for a timer. Example: TM, corpus and TB each started gives 3,
		/// and the third end brings it to 0.
		/// </summary>
		void primarySource_LookupEnded(int lookupSessionId)
		{
			if (lookupSession.LookupSessionId != lookupSessionId)
				return;

			if ( lookupSession.OnLookupSourceReadyWithPrimaryQuery() )
			{
				if ( timerMatchPatchIssueAtLatest != null )
					timerMatchPatchIssueAtLatest.Stop();

				if ( timerMatchPatchWaitForMore != null )
					timerMatchPatchWaitForMore.Stop();

				startAsyncLookup();
			}
		}

		/// <summary>
		/// Not filtered by session; LookupStarted is raised only when the count of outstanding
		/// primary queries goes from 0 to 1.
		/// </summary>
		void primarySource_LookupStarted(object sender, EventArgs e)
		{
			if ( lookupSession.OnLookupSourceStartedPrimaryQuery() )
				onLookupStarted();
		}

		const int latencyMatchPatchIssueAtLatest = 1200;   // This provides an upper limit on the latency between lookup hits and match patching
		/// <summary>
		/// Null until RegisterLookupEvents and again after UnregisterLookupEvents.
		/// </summary>
		System.Timers.Timer timerMatchPatchIssueAtLatest;

		const int latencyMatchPatchWaitForMore = 300; // milliseconds from last hit to start, resetting whenever a lookup hit arrives
		System.Timers.Timer timerMatchPatchWaitForMore;

		private void initTimers()
		{
			timerMatchPatchIssueAtLatest = new System.Timers.Timer();
			// One-shot timers: each fires once per Start, and onSomeHitsArrived starts them again
			// for later batches.
			timerMatchPatchIssueAtLatest.AutoReset = false;
			timerMatchPatchIssueAtLatest.Enabled = false;
			timerMatchPatchIssueAtLatest.Interval = latencyMatchPatchIssueAtLatest;
			timerMatchPatchIssueAtLatest.Elapsed += timerCallback;

			timerMatchPatchWaitForMore = new System.Timers.Timer();
			timerMatchPatchWaitForMore.AutoReset = false;
			timerMatchPatchWaitForMore.Enabled = false;
			timerMatchPatchWaitForMore.Interval = latencyMatchPatchWaitForMore;
			timerMatchPatchWaitForMore.Elapsed += timerCallback;
		}

		private void disposeTimers()
		{
			timerMatchPatchIssueAtLatest.Dispose();
			timerMatchPatchIssueAtLatest = null;

			timerMatchPatchWaitForMore.Dispose();
			timerMatchPatchWaitForMore = null;
		}

		/// <summary>
		/// Sorts the given list in place, so the caller's combined list is reordered too; List.Sort
		/// is not stable, so equal rates may swap. A TM hit is kept when it reaches the threshold
		/// of its own TM or the default. Corpus hits without a target are set aside when filtering
		/// is on. Hits of any other type are dropped.
		/// </summary>
		private List<IFuzzyHit> filterTMHits(List<IFuzzyHit> TMCorpusHits, bool tmfilteringEnabled, int tmnumberOfHitsToShow, bool tbfilteringEnabled, bool showMonoLingCorpusHits)
		{
			int maxMonolingHits = 2;

			TMCorpusHits.Sort( ( one, two ) => two.MatchRate.CompareTo( one.MatchRate ) );

			List<IFuzzyHit> bestMetWithPropFilteringCorpusHits = new List<IFuzzyHit>();

			List<IFuzzyHit> filteredByConfidentialityItems = new List<IFuzzyHit>();
			List<CorpusHit> monoLingualCorpusHits = new List<CorpusHit>();
			filteredByConfidentialityItems.Capacity = TMCorpusHits.Count;
			foreach (IFuzzyHit iFuzzyItem in TMCorpusHits)
			{

				bool keepHit = false;
				if (iFuzzyItem is TMHit)
					keepHit = TranslationMemory.ProjectTMManager.Instance.TMSettingsManager.GetTMSettingsForTMOrDefault(iFuzzyItem.SourceResourceGuid).MatchThreshold <= iFuzzyItem.MatchRate;
				else if (iFuzzyItem is CorpusHit)
				{
					if (tmfilteringEnabled)
					{
						if (iFuzzyItem.TargetSegment == null || iFuzzyItem.TargetSegment.FinalView.IsEmpty)
						{
							monoLingualCorpusHits.Add(iFuzzyItem as CorpusHit);
						}
						else
							keepHit = true;
					}
					else
						keepHit = true;
				}

				if (keepHit == true)
					filteredByConfidentialityItems.Add(iFuzzyItem);
			}

			// With filtering on, hits that share a target keep only the winner: the higher match
			// rate, then the higher role, then the newer LastModified, then the name that
			// String.Compare orders first. Hits equal on all four are both kept.
			if (tmfilteringEnabled)
			{
				List<int> targetHashList = new List<int>();
				foreach (var item in filteredByConfidentialityItems)
					targetHashList.Add(item.TargetSegment.GetHashCode());

				int filteredHitsCount = 0;
				for (int i = 0; i < filteredByConfidentialityItems.Count; i++)
				{
					IFuzzyHit currentItem = filteredByConfidentialityItems[i];
					bool keepHit = true;
					// Every pair is compared, and the first lost comparison drops the hit.
					// Example: the same target at 85% and at 80% keeps only the 85% hit.
					for (int y = 0; y < filteredByConfidentialityItems.Count; y++)
					{
						//filtering out same segments with less match rate and same match rate but less preferable
						IFuzzyHit anotherItem = filteredByConfidentialityItems[y];
						if (currentItem != anotherItem)
						{
							if (targetHashList[i] == targetHashList[y] //faster than comparing .TargetSegment directly
								&& currentItem.TargetSegment.Equals(anotherItem.TargetSegment)
								)
							{
								if (currentItem.MatchRate != anotherItem.MatchRate)
									keepHit = currentItem.MatchRate > anotherItem.MatchRate;
								else if (currentItem.Role != anotherItem.Role)
									keepHit = currentItem.Role > anotherItem.Role;
								else if (currentItem.LastModified != anotherItem.LastModified)
									keepHit = currentItem.LastModified > anotherItem.LastModified;
								else
								{
									string currentResName = currentItem.SourceResourceName;
									string anotherResName = anotherItem.SourceResourceName;
									if (currentResName != anotherResName)
										keepHit = String.Compare(currentResName, anotherResName) < 0;
								}
							}

							if (keepHit == false)
								break;
						}
					}

					if (keepHit)
					{
						bestMetWithPropFilteringCorpusHits.Add(currentItem);
						filteredHitsCount++;
					}
				}

				int cntmhits = 0;
				// The set-aside list follows the sorted input, so at most the two best monolingual
				// hits are appended, and none when they are not to be shown.
				foreach (CorpusHit hit in monoLingualCorpusHits)
				{
					if (showMonoLingCorpusHits && cntmhits < maxMonolingHits)
					{
						bestMetWithPropFilteringCorpusHits.Add(hit);
						cntmhits++;
					}
					else
						break;
				}
			}
			else
			{
				foreach (IFuzzyHit iFuzzyItem in filteredByConfidentialityItems)
					bestMetWithPropFilteringCorpusHits.Add(iFuzzyItem);
			}

			return bestMetWithPropFilteringCorpusHits;
		}

		/// <summary>
		/// Shared by event handlers, timer callbacks and thread-pool work. The id is volatile for
		/// reads across threads, stored hits are guarded by syncRoot, and two counters track
		/// outstanding primary queries and async rounds.
		/// </summary>
		private class LookupSessionState
		{
			public volatile int LookupSessionId;
			HitsForMatchPatch primaryHits;
			int ongoingPrimaryQueries;
			int ongoingAsyncLookups;
			readonly object syncRoot = new object();

			public Segment SourceSegment { get; private set; }
			public Roles RoleForLookup { get; private set; }
			public LanguagePair LanguagePair { get; private set; }

			public void StartNewLookupSession(Segment source, int lookupSessionId, LanguagePair langPair, Roles roleForLookup)
			{
				SourceSegment = source;
				LookupSessionId = lookupSessionId;
				LanguagePair = langPair;
				RoleForLookup = roleForLookup;
				// A fresh container with no match to patch; it holds only the session's primary
				// hits.
				primaryHits = new HitsForMatchPatch(source, (IFuzzyHit)null);
				Interlocked.Exchange(ref ongoingPrimaryQueries, 0);
				ongoingAsyncLookups = 0;
			}

			public void AddPrimaryHits(IEnumerable<TBHit> hits)
			{
				lock (syncRoot)
					primaryHits.TBHits.AddRange(hits);
			}

			public void AddPrimaryHits(IEnumerable<VeldeViklatableHit> hits)
			{
				lock (syncRoot)
					primaryHits.VeldeVikHits.AddRange(hits);
			}

			public void AddPrimaryHits(IEnumerable<NonTranslatableHit> hits)
			{
				lock (syncRoot)
					primaryHits.NonTransHits.AddRange(hits);
			}

			public void AddPrimaryHits(IEnumerable<NumberHit> hits)
			{
				lock (syncRoot)
					primaryHits.NumberHits.AddRange(hits);
			}

			public void AddPrimaryHits(IEnumerable<URLHit> hits)
			{
				lock (syncRoot)
					primaryHits.URLHits.AddRange(hits);
			}

			public void AddPrimaryHits(IEnumerable<AcronymHit> hits)
			{
				lock (syncRoot)
					primaryHits.AcronymHits.AddRange(hits);
			}

			public void AddPrimaryHits(IEnumerable<TMHit> hits)
			{
				lock (syncRoot)
					primaryHits.TMHits.AddRange(hits);
			}

			public void AddPrimaryHits(IEnumerable<CorpusHit> hits)
			{
				lock (syncRoot)
					primaryHits.CorpusHits.AddRange(hits);
			}

			/// <summary>
			/// Swaps the stored hits for an empty container under the lock, so hits that arrive
			/// during patching collect for a later round.
			/// </summary>
			public HitsForMatchPatch BeginAsyncLookupGetStoredFuzzyHitsAndClear()
			{
				lock (syncRoot)
				{
					ongoingAsyncLookups++;
					HitsForMatchPatch storedHits = primaryHits;
					primaryHits = new HitsForMatchPatch(SourceSegment, (IFuzzyHit)null);
					return storedHits;
				}
			}

			public bool OnLookupSourceStartedPrimaryQuery()
			{
				return Interlocked.Increment(ref ongoingPrimaryQueries) == 1;
			}

			public bool OnLookupSourceReadyWithPrimaryQuery()
			{
				return Interlocked.Decrement(ref ongoingPrimaryQueries) == 0;
			}

			/// <summary>
			/// True only when this was the last async round, no primary query is outstanding and no
			/// hits wait to be patched. Example: two rounds in flight give 1 and false after the
			/// first, then 0 and the real check after the second.
			/// </summary>
			public bool OnEndAsyncLookup()
			{
				lock (syncRoot)
				{
					if (--ongoingAsyncLookups == 0 && ongoingPrimaryQueries == 0)
						return !primaryHits.AnyHitsToPatch;
					return false;
				}
			}
		}

		/// <summary>
		/// One patching job: session id, lookup segment, the session's primary hits, and one
		/// secondary container per candidate. doLookupsForOneSegment appends the containers one
		/// candidate at a time and doMatchPatch reads them.
		/// </summary>
		private class MatchPatchInput
		{
			public readonly int LookupSessionId;
			public readonly Segment LookupSegment;
			public readonly HitsForMatchPatch PrimaryHits;
			public readonly List<HitsForMatchPatch> SecondaryHits = new List<HitsForMatchPatch>();

			public MatchPatchInput(int lookupSessionId, Segment lookupSegment, HitsForMatchPatch primaryHits)
			{
				// Throws ArgumentNullException without a parameter name; the lookup segment is not
				// checked.
				if (primaryHits == null)
					throw new ArgumentNullException();

				LookupSessionId = lookupSessionId;
				PrimaryHits = primaryHits;
				LookupSegment = lookupSegment;
			}
		}
	}
}
