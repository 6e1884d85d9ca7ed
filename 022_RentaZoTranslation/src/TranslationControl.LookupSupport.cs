using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Editing;
using RentaZo.Controls.PreviewFramework;
using RentaZo.Controls.PreviewFramework.InternalPreview;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.TranslationEnvironment.MT;
using RentaZo.TranslationEnvironment.MT.Handlers;
using RentaZo.TranslationEnvironment.TMPlugin;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.TBAddin;
using RentaZo.Termbase.GUI;
using RentaZo.Translation.Lookup;
using RentaZo.Utils;
using RentaZo.Utils.Gui;
using Bridarix.Utils.Application;
using RentaZo.MTInterfaces;
using RentaZo.ApplicationFramework;
using System;
using System.Text;
using System.Windows.Forms;
using RentaZo.Translation.Antidote;
using RentaZo.TranslationMemory.GUI;
using System.Data;
using RentaZo.Languages;
using System.Windows;
using DotNetMagic2005;
using System.Linq;
using RentaZo.Common.Telemetry;
using MouseSB;
using ExceptionHandler = RentaZo.Common.Application.ExceptionHandler;

#pragma warning disable CS0436

namespace RentaZo.Translation
{
	/// <summary>
	/// This describes a translation control, i.e. a control that holds a translation grid, which is the main
	/// part in this control.
	/// </summary>
	public partial class TranslationControl : AddTermEnabledControl, IAntidoteContentSource, IUndoable, ISearchableControl, IEditableControlEx, ISelectedSegmentsSourceControl, ISegmentPairSourceControlEx, IPreviewGuiContext, ISB, IChangeTrackerControl, ITranslationContext
	{
		#region Lookup support

		/// <summary>
		/// Register events in termbase LookupProvider instance watched by this control.
		/// </summary>
		private void registerTBEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;

			// The provider's own event hookup runs before this control subscribes;
			// unregisterTBEvents undoes it last.
			Document.TBLookupProvider.RegisterLookupEvents();
			Document.TBLookupProvider.HitReady += onTBHitReadyInBackground;
			Document.TBLookupProvider.LookupStarted += onTBLookupStartedInBackground;
			Document.TBLookupProvider.LookupEnded += onTBLookupEndedInBackground;
			// All sources share one error handler, so each unregister method must remove it from
			// the same source it was added to.
			Document.TBLookupProvider.LookupError += onLookupErrorInBackground;
		}

		/// <summary>
		/// Register events in muse LookupProvider instance watched by this control.
		/// </summary>
		private void registerMuseEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;

			// Unlike the TM and termbase providers, the Muse provider has no
			// Register/UnregisterLookupEvents call here.
			Document.MuseLookupProvider.HitReady += onMuseHitReadyInBackground;
			Document.MuseLookupProvider.LookupStarted += onMuseLookupStartedInBackground;
			Document.MuseLookupProvider.LookupEnded += onMuseLookupEndedInBackground;
			Document.MuseLookupProvider.LookupError += onLookupErrorInBackground;
		}

		/// <summary>
		/// Register NoTr/AutoTr lookup events in the LookupProviders.
		/// </summary>
		private void registerTranslationEnvEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;

			//VeldeViklatable manager
			if (Document.TranslationEnv.NonTranslatableManager != null)
				Document.TranslationEnv.NonTranslatableManager.LookupError += onLookupErrorInBackground;
			if (Document.TranslationEnv.VeldeViklationManager != null)
				Document.TranslationEnv.VeldeViklationManager.LookupError += onLookupErrorInBackground;
		}

		/// <summary>
		/// Register MT lookup events in the LookupProviders.
		/// </summary>
		private void registerMTLookupEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;

			// This is guarded by TranslationEnv but not by MTHandler itself, so MTHandler must
			// exist whenever TranslationEnv does.
			Document.MTHandler.HitReady += onMTHitReadyInBackground;
			Document.MTHandler.ConcordanceHitReady += onMTConcordanceHitReadyInBackground;
			Document.MTHandler.LookupStarted += onMTLookupStartedInBackground;
			Document.MTHandler.LookupEnded += onMTLookupEndedInBackground;
			Document.MTHandler.LookupError += onLookupErrorInBackground;
		}

		private void registerTMPluginEvents()
		{
			// These are process-wide singletons with no Document guard. Handlers stay attached,
			// and keep this control reachable, until unregisterTMPluginEvents runs.
			TMPluginManager.Instance.TMPluginHitReady += onTMPluginHitReadyInBackground;
			TMPluginManager.Instance.TMPluginLookupStarted += onTMPluginLookupStartedInBackground;
			TMPluginManager.Instance.TMPluginLookupEnded += onTMPluginLookupEndedInBackground;
			TMPluginManager.Instance.LookupError += onLookupErrorInBackground;
		}

		private void registerTBAddinEvents()
		{
			// As with the TM plugin manager, the singleton holds these handlers until
			// unregisterTBAddinEvents runs.
			TBAddinManager.Instance.LookupStarted += onTBAddinLookupStartedInBackground;
			TBAddinManager.Instance.HitsReady += onTBAddinHitReadyInBackground;
			TBAddinManager.Instance.LookupEnded += onTBAddinLookupEndedInBackground;
			TBAddinManager.Instance.LookupError += onLookupErrorInBackground;
		}

		/// <summary>
		/// Unregister events in TM LookupProvider instance watched by this control.
		/// </summary>
		private void unregisterTMEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;

			// Remove the tm lookup manager from the list of lookup managers.
			if (Document.MTHandler != null)
				Document.MTHandler.UnRegisterTMLookupProvider(Document.TMLookupProvider);
			Document.TMLookupProvider.HitReady -= onTMHitReadyInBackground;
			Document.TMLookupProvider.LookupStarted -= onTMLookupStartedInBackground;
			Document.TMLookupProvider.LookupEnded -= onTMLookupEndedInBackground;
			Document.TMLookupProvider.LookupError -= onLookupErrorInBackground;
			// The provider's own event hookup is released after this control's handlers are
			// removed.
			Document.TMLookupProvider.UnregisterLookupEvents();
		}

		private void unregisterMatchPatchEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;
			Document.MatchPatchLookupProvider.HitReady -= onMatchPatchHitReadyInBackground;
			Document.MatchPatchLookupProvider.LookupStarted -= onMatchPatchLookupStartedInBackground;
			Document.MatchPatchLookupProvider.LookupEnded -= onMatchPatchLookupEndedInBackground;
			Document.MatchPatchLookupProvider.LookupError -= onLookupErrorInBackground;
			Document.MatchPatchLookupProvider.UnregisterLookupEvents();
		}


		private void unregisterCorpusEvents()
		{
			// Only Document is checked here, so CorpusLookupProvider must exist even without a
			// translation environment.
			if (Document == null)
				return;
			Document.CorpusLookupProvider.HitReady -= onCorpusHitReadyInBackground;
			Document.CorpusLookupProvider.LookupStarted -= onCorpusLookupStartedInBackground;
			Document.CorpusLookupProvider.LookupEnded -= onCorpusLookupEndedInBackground;
			Document.CorpusLookupProvider.LookupError -= onLookupErrorInBackground;
			Document.CorpusLookupProvider.UnRegisterCorpusEvents();
		}

		/// <summary>
		/// Unregister events in termbase LookupProvider instance watched by this control.
		/// </summary>
		private void unregisterTBEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;

			Document.TBLookupProvider.HitReady -= onTBHitReadyInBackground;
			Document.TBLookupProvider.LookupStarted -= onTBLookupStartedInBackground;
			Document.TBLookupProvider.LookupEnded -= onTBLookupEndedInBackground;
			Document.TBLookupProvider.LookupError -= onLookupErrorInBackground;
			Document.TBLookupProvider.UnregisterLookupEvents();
		}

		/// <summary>
		/// Unregister events in muse LookupProvider instance watched by this control.
		/// </summary>
		private void unregisterMuseEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;

			Document.MuseLookupProvider.HitReady -= onMuseHitReadyInBackground;
			Document.MuseLookupProvider.LookupStarted -= onMuseLookupStartedInBackground;
			Document.MuseLookupProvider.LookupEnded -= onMuseLookupEndedInBackground;
			Document.MuseLookupProvider.LookupError -= onLookupErrorInBackground;
		}

		private void unregisterTranslationEnvEvents()
		{
			if (Document == null || Document.TranslationEnv == null)
				return;

			//VeldeViklatable manager
			if (Document.TranslationEnv.NonTranslatableManager != null)
				Document.TranslationEnv.NonTranslatableManager.LookupError -= onLookupErrorInBackground;
			if (Document.TranslationEnv.VeldeViklationManager != null)
				Document.TranslationEnv.VeldeViklationManager.LookupError -= onLookupErrorInBackground;
		}

		/// <summary>
		/// Unregister events in MT LookupProvider (handler) instance watched by this control.
		/// </summary>
		private void unregisterMTLookupEvents()
		{
			// This guard is on MTHandler instead of TranslationEnv, so it can run even when the
			// environment is gone.
			if (Document == null || Document.MTHandler == null)
				return;

			Document.MTHandler.HitReady -= onMTHitReadyInBackground;
			Document.MTHandler.ConcordanceHitReady -= onMTConcordanceHitReadyInBackground;
			Document.MTHandler.LookupStarted -= onMTLookupStartedInBackground;
			Document.MTHandler.LookupEnded -= onMTLookupEndedInBackground;
			Document.MTHandler.LookupError -= onLookupErrorInBackground;
		}


		private void unregisterTMPluginEvents()
		{
			TMPluginManager.Instance.TMPluginHitReady -= onTMPluginHitReadyInBackground;
			TMPluginManager.Instance.TMPluginLookupStarted -= onTMPluginLookupStartedInBackground;
			TMPluginManager.Instance.TMPluginLookupEnded -= onTMPluginLookupEndedInBackground;
			TMPluginManager.Instance.LookupError -= onLookupErrorInBackground;
		}

		private void unregisterTBAddinEvents()
		{
			TBAddinManager.Instance.LookupStarted -= onTBAddinLookupStartedInBackground;
			TBAddinManager.Instance.HitsReady -= onTBAddinHitReadyInBackground;
			TBAddinManager.Instance.LookupEnded -= onTBAddinLookupEndedInBackground;
			TBAddinManager.Instance.LookupError -= onLookupErrorInBackground;
		}

		/// <summary>
		/// Registers event on embedded match lookup.
		/// </summary>
		private void registerEmbeddedMatchEvents()
		{
			// There is no null check; Document and its EmbeddedMatchLookupHandler must be set
			// before this is called.
			Document.EmbeddedMatchLookupHandler.HitReady += onEmbeddedMatchHitsReady;
			Document.EmbeddedMatchLookupHandler.LookupEnded += onEmbeddedMatchLookupEnded;
			Document.EmbeddedMatchLookupHandler.LookupError += onLookupErrorInBackground;
			Document.EmbeddedMatchLookupHandler.LookupStarted += onEmbeddedMatchLookupStarted;
		}

		/// <summary>
		/// Unregisters embedded match events.
		/// </summary>
		private void unregisterEmbeddedMatchEvents()
		{
			// The same precondition applies: Document must be non-null here.
			Document.EmbeddedMatchLookupHandler.HitReady -= onEmbeddedMatchHitsReady;
			Document.EmbeddedMatchLookupHandler.LookupEnded -= onEmbeddedMatchLookupEnded;
			Document.EmbeddedMatchLookupHandler.LookupError -= onLookupErrorInBackground;
			Document.EmbeddedMatchLookupHandler.LookupStarted -= onEmbeddedMatchLookupStarted;

		}

		/// <summary>
		/// Test whether any async lookup is in progress, and shows/hides the TM hit control
		/// "working" image accordingly, after a certain short delay to avoid flickering.
		/// </summary>
		private void setTranslationHitsWorkingState()
		{
			// The control may already be tearing down when a late background callback arrives.
			if (closing)
				return;

			// Any single source still running keeps the spinner on. A new lookup source needs its
			// flag added to this list.
			bool lookupInProgress = tmAsyncLookupInProgress || tbAsyncLookupInProgress || corpusAsyncLookupInProgress || tbaddinAsyncLookupInProgress ||
									mtAsyncLookupInProgress || tmpluginAsyncLookupInProgress || museAsyncLookupInProgress || embeddedMatchLookupInProgress || matchPatchLookupInProgress;

			if (lookupInProgress)
			{
				// During lookup, always display the spinning little icon
				transResultControl.ShowTMInProgressPicture(true);
			}
			else
			{
				// Ticks are 100 ns, so TicksPerMillisecond is 10,000. For example, 5,000,000 ticks
				// after the start stamp gives 500 ms.
				int msSinceLookupStart = (int)((DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - millisecCountAtLookupStart);
				// If it has been already quite some time since the lookup started, and we have no 
				// results, the display the icon that says we have no results.
				if (msSinceLookupStart > msMinAnimationDelay ||
					// Sanity check (not sure this is needed)
					msSinceLookupStart < 0)
					transResultControl.ShowTMInProgressPicture(false);
			}
		}

		// True if the active row is OK.
		private bool IsActiveRowOK()
		{
			// -1 means there is no active row, and hits have no row to attach to.
			if (ActiveRowNum == -1)
				return false;
			// Ignore the case when the document row count doesn't match the grid row count:
			// During import, lookup is disabled anyway, so if a query comes in async, then
			// it is from leftover work in the job queue, and we can ignore it.
			if (tgrid.RowCount != Document.RowCount)
				return false;
			return true;
		}

		/// <summary>
		/// Either shows the hits in the translation grid, or caches them for showing later if the user is in editing the row.
		/// </summary>
		private void doCacheOrShowHits(Segment text, TMPluginHit[] hits, int lookupSessionId)
		{
			// Unlike the MT overloads, this checks only the row state and not the lookup session.
			if (!IsActiveRowOK())
				return;
			try
			{
				transResultControl.AddTMPluginHits(text, hits, lookupSessionId, immediateShowResults);
				if (immediateShowResults) resultsUpdated(lookupSessionId);
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				string processErrorMessage = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessTMPluginHits.Error");
				RentazoAppException exception = new RentazoAppException(processErrorMessage, ex);
				ExceptionHandler.Instance.ProcessException(exception, true);
			}
		}

		/// <summary>
		/// Either shows the hits in the translation grid, or caches them for showing later if the user is in editing the row.
		/// </summary>
		private void doCacheOrShowHits(ManualMachineTranslatableHit mth, int lookupSessionId)
		{
			// MT hits are validated by session and environment rather than by the active row.
			if (isSessionOrEnvironmentInvalid(lookupSessionId))
				return;
			try
			{
				transResultControl.AddManualMTHits(mth, lookupSessionId, immediateShowResults);
				if (immediateShowResults) resultsUpdated(lookupSessionId);
				// The MT cache is updated only after the hits have been added without an
				// exception; a failure in AddManualMTHits leaves the cache unchanged.
				doUpdateMTCache(new MTLookupResult(mth.GetText1, mth.GetText2, mth.PluginID, mth.PluginName, mth.Info, mth.Confidence, mth.ConfidenceProviderName));
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				string processErrorMessage = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessMTHits.Error");
				RentazoAppException exception = new RentazoAppException(processErrorMessage, ex);
				ExceptionHandler.Instance.ProcessException(exception, true);
			}
		}

		/// <summary>
		/// Either shows the hits in the translation grid, or caches them for showing later if the user is in editing the row.
		/// </summary>
		private void doCacheOrShowHits(MachineTranslatableHit mth, int lookupSessionId)
		{
			if (isSessionOrEnvironmentInvalid(lookupSessionId))
				return;
			try
			{
				transResultControl.AddMTHits(mth, lookupSessionId, immediateShowResults);
				if (immediateShowResults) resultsUpdated(lookupSessionId);
				// The cache update follows the display, so a display failure skips caching.
				doUpdateMTCache(new MTLookupResult(mth.GetText1, mth.GetText2, mth.PluginID, mth.PluginName, mth.Info, mth.Confidence, mth.ConfidenceProviderName));
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				string processErrorMessage = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessMTHits.Error");
				RentazoAppException exception = new RentazoAppException(processErrorMessage, ex);
				ExceptionHandler.Instance.ProcessException(exception, true);
			}
		}

		/// <summary>
		/// Either shows the hits in the translation grid, or caches them for showing later if the user is in editing the row.
		/// </summary>
		private void doCacheOrShowHits(Segment text, TMHitClient[] tmhits, LookupSourceInfo[] sourceInfos, int lookupSessionId)
		{
			if (!IsActiveRowOK())
				return;

			try
			{
				transResultControl.AddTMHits(text, tmhits, sourceInfos, lookupSessionId, immediateShowResults);

				if (immediateShowResults)
					resultsUpdated(lookupSessionId);
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				string processErrorMessage = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessTMHits.Error");
				RentazoAppException exception = new RentazoAppException(processErrorMessage, ex);
				ExceptionHandler.Instance.ProcessException(exception, true);
			}
		}

		private void doCacheOrShowHits(Segment text, IFuzzyHit[] patchedhits, int lookupSessionId)
		{
			if (!IsActiveRowOK())
				return;
			try
			{
				transResultControl.AddPatchedHits(text, patchedhits, lookupSessionId, immediateShowResults);
				if (immediateShowResults)
					resultsUpdated(lookupSessionId);
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				string processErrorMessage = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessTMHits.Error");
				RentazoAppException exception = new RentazoAppException(processErrorMessage, ex);
				ExceptionHandler.Instance.ProcessException(exception, true);
			}
		}

		/// <summary>
		/// Either shows the hits in the translation grid, or caches them for showing later if the user is in editing the row.
		/// </summary>
		private void doCacheOrShowHits(Segment text, CorpusHit[] corphits, LSCHit[] lschits, int lookupSessionId)
		{
			if (!IsActiveRowOK())
				return;
			try
			{
				transResultControl.AddCorpusHits(text, corphits, lschits, lookupSessionId, immediateShowResults);
				if (immediateShowResults)
					resultsUpdated(lookupSessionId);
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				string processErrorMessage = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessTMHits.Error");
				RentazoAppException exception = new RentazoAppException(processErrorMessage, ex);
				ExceptionHandler.Instance.ProcessException(exception, true);
			}
		}

		/// <summary>
		/// Either shows the hits in the translation grid, or caches them for showing later if the user is in editing the row.
		/// </summary>
		private void doCacheOrShowHits(TBHitWithTopics[] hits, int lookupSessionId)
		{
			if (!IsActiveRowOK())
				return;

			try
			{
				//add the static TB hits into the tm panel we ww doing this in to built in TBs displaying 
				if (transResultControl.AddTBHits(hits, lookupSessionId, immediateShowResults))
				{
					// The row takes plain TBHit values, so the topic wrappers are removed. An
					// empty array gives an empty copy.
					TBHit[] internalHits = new TBHit[hits.Length];
					for (int i = 0; i < hits.Length; i++)
						internalHits[i] = hits[i].TBHit;

					tgrid.ActiveRow.AddHits(internalHits);
				}

				if (immediateShowResults)
					resultsUpdated(lookupSessionId);
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				string processErrorMessage = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessTBHits.Error");
				RentazoAppException exception = new RentazoAppException(processErrorMessage, ex);

				ExceptionHandler.Instance.ProcessException(exception, true);
			}
		}

		/// <summary>
		/// Either shows the hits in the translation grid, or caches them for showing later if the user is in editing the row.
		/// </summary>
		private void doCacheOrShowHits(TerminologyHit[] terminologyHits, int lookupSessionId)
		{
			if (!IsActiveRowOK())
				return;

			try
			{
				// As with termbase hits, the row is updated only when the panel accepted the hits.
				if (transResultControl.AddTBAddinHits(terminologyHits, lookupSessionId, immediateShowResults))
					tgrid.ActiveRow.AddHits(terminologyHits);

				if (immediateShowResults)
					resultsUpdated(lookupSessionId);
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				string processErrorMessage = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessTBAddinHits.Error");
				RentazoAppException exception = new RentazoAppException(processErrorMessage, ex);

				ExceptionHandler.Instance.ProcessException(exception, true);
			}
		}

		/// <summary>
		/// Shows the hits in the control.
		/// </summary>
		/// <param name="hits">Hits.</param>
		/// <param name="lookupSessionId">Lookup session id.</param>
		private void doCacheOrShowHits(VeldeViklatableHit[] hits, int lookupSessionId)
		{
			// Readiness is recorded for the current session field, not the lookupSessionId
			// parameter. It is recorded before the row check, so it still counts when the row is
			// not usable or there are no hits.
			lookupFinished(this.lookupSessionId, LookupResultType.VeldeVik);
			if (!IsActiveRowOK())
				return;
			try
			{
				bool haveHits = (hits != null && hits.Length > 0);
				if (haveHits)
				{
					if (transResultControl.AddAutoHits(hits, lookupSessionId, immediateShowResults))
						tgrid.ActiveRow.AddHits(hits);

					if (immediateShowResults)
					{
						resultsUpdated(lookupSessionId);
						// TM panel update may enable veldevik insertion
						safeSetEnabledCommandBinding("InsertNextVeldeviklation", haveHits);
					}
				}

				// Highlights are refreshed even when there are no hits, so marks from an earlier
				// lookup on this row are replaced.
				ShowHighlightsInCurrentRow(lookupRow.Decoration.SourceHighlights);
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessException(ex, true);
			}
		}

		/// <summary>
		/// Either shows the hits in the translation grid, or caches them for showing later if the user is in editing the row.
		/// </summary>
		/// <param name="hits">Hits.</param>
		/// <param name="lookupSessionId">Lookup session id.</param>
		private void doCacheOrShowHits(NonTranslatableHit[] hits, int lookupSessionId)
		{
			// Readiness is recorded for the current session and before the row check, as in the
			// auto-translatable overload, so an empty or dropped result still counts as finished.
			lookupFinished(this.lookupSessionId, LookupResultType.NonTrans);
			if (!IsActiveRowOK())
				return;
			try
			{
				if (hits != null && hits.Length > 0)
				{
					if (transResultControl.AddNoTrHits(hits, lookupSessionId, immediateShowResults))
						tgrid.ActiveRow.AddHits(hits);

					if (immediateShowResults)
						resultsUpdated(lookupSessionId);
				}

				ShowHighlightsInCurrentRow(lookupRow.Decoration.SourceHighlights);
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				ExceptionHandler.Instance.ProcessException(ex, true);
			}
		}

		/// <summary>
		/// Either shows the hits in the translation grid, or caches them for showing later if the user is in editing the row.
		/// </summary>
		/// <param name="text">Text.</param>
		/// <param name="hits">Hits.</param>
		/// <param name="lookupSessionId">Lookup session id.</param>
		private void doCacheOrShowHits(Segment text, EmbeddedMatchLookupHandler.Hits hits, int lookupSessionId)
		{
			if (!IsActiveRowOK())
				return;

			// Ignore the case when the document row count doesn't match the grid row count:
			// During import, lookup is disabled anyway, so if a query comes in async, then
			// it is from leftover work in the job queue, and we can ignore it.
			if (tgrid.RowCount != Document.RowCount)
				return;

			try
			{
				transResultControl.AddEmbeddedMatchHits(text, hits, lookupSessionId, immediateShowResults);

				if (immediateShowResults)
					resultsUpdated(lookupSessionId);

				// Embedded matches can change source highlighting, so the row highlights are
				// refreshed after adding them.
				ShowHighlightsInCurrentRow(lookupRow.Decoration.SourceHighlights);
			}
			catch (ObjectDisposedException)
			{ }
			catch (Exception ex)
			{
				string processErrorMessage = RentaZoResourceManager.Instance.GetString("TranslationControl.ProcessTMHits.Error");
				RentazoAppException exception = new RentazoAppException(processErrorMessage, ex);
				ExceptionHandler.Instance.ProcessException(exception, true);
			}
		}

		/// <summary>
		/// Lookup for a full row has been finished, and now the whole row can be updated.
		/// This has to be called every time a lookup is ready and the appropriate LookupReadyInfo field is set.
		/// </summary>
		/// <param name="lookupSessionId">The lookup session that finished.</param>
		/// <param name="resultType">Type of lookup result.</param>
		private void lookupFinished(int lookupSessionId, LookupResultType resultType)
		{
			if (closing)
				return;

			//Important: check the type of query first, because that provides more info.

			try
			{
				// If we are gathering text for auto-fill, then do that now.
				if (segmentFillInfo != null && segmentFillInfo.LookupSessionId == lookupSessionId)
				{
					// An unknown result type throws here, and the catch below rethrows it as a
					// plain Exception. The second switch has no default, so a type it does not
					// list, such as TMPlugin, is ignored there.
					switch (resultType)
					{
						case LookupResultType.VeldeVik: segmentFillInfo.VeldeVikReady = true; break;
						case LookupResultType.TermBase: segmentFillInfo.TBReady = true; break;
						case LookupResultType.TranslationMemory: segmentFillInfo.TMReady = true; break;
						case LookupResultType.TMPlugin: segmentFillInfo.TMPluginReady = true; break;
						case LookupResultType.MachineTranslation: segmentFillInfo.MTReady = true; break;
						case LookupResultType.Corpus: segmentFillInfo.CorpusReady = true; break;
						case LookupResultType.NonTrans: segmentFillInfo.NonTransReady = true; break;
						case LookupResultType.TBPlugin: segmentFillInfo.TBPluginReady = true; break;
						case LookupResultType.EmbeddedMatch: segmentFillInfo.EmbeddedMatchReady = true; break;
						case LookupResultType.MatchPatch: segmentFillInfo.MatchPatchReady = true; break;
						default: throw new InvalidOperationException("Unhandled LookupResultType");
					}
					// This has to run after the flag is set, because the readiness check reads the
					// flags just written.
					autoInsertBestHitIfReady();
				}

				if (lookupSessionId == this.lookupSessionId)
				{
					switch (resultType)
					{
						case LookupResultType.VeldeVik: lookupReadyInfo.VeldeVikReady = true; break;
						case LookupResultType.TermBase: lookupReadyInfo.TBReady = true; break;
						case LookupResultType.TranslationMemory: lookupReadyInfo.TMReady = true; break;
						case LookupResultType.Corpus: lookupReadyInfo.CorpusReady = true; break;
						case LookupResultType.NonTrans: lookupReadyInfo.NonTransReady = true; break;
						case LookupResultType.MachineTranslation: lookupReadyInfo.MTPluginReady = true; break;
						case LookupResultType.TBPlugin: lookupReadyInfo.TBPluginReady = true; break;
						case LookupResultType.EmbeddedMatch: lookupReadyInfo.EmbeddedMatchReady = true; break;
						case LookupResultType.MatchPatch: lookupReadyInfo.MatchPatchReady = true; break;
					}

					// allLookupFinished is set only when all nine flags are true, and this method
					// never clears it.
					if (lookupReadyInfo.VeldeVikReady && lookupReadyInfo.NonTransReady && lookupReadyInfo.TBReady && lookupReadyInfo.TMReady && lookupReadyInfo.CorpusReady &&
						lookupReadyInfo.MTPluginReady && lookupReadyInfo.TBPluginReady && lookupReadyInfo.EmbeddedMatchReady && lookupReadyInfo.MatchPatchReady)
					{
						allLookupFinished = true;
					}
				}
			}
			catch (InvalidOperationException ex)
			{
				// This wraps the unhandled-type error from the first switch, so callers see a
				// general Exception with the original as its inner exception.
				throw new Exception(ex.Message, ex);
			}
		}

		#endregion

		private void autoInsertBestHitIfReady()
		{
			// The TM plugin result is waited for only when auto-insert from TM plugins is switched
			// on in the settings; otherwise it counts as ready from the start.
			bool tmPluginMatch = (RentaZo.Controls.Application.UserSettings.LookupSettings.Instance.AutoInsertSettings.AutoInsertTMPlugin == true) ? ((segmentFillInfo.TMPluginReady == true) ? true : false) : true;

			// Auto-translatable and non-translatable results count as ready when their hit type is
			// in the disabled list, so a disabled lookup that never reports back cannot block
			// auto-insertion.
			bool veldeVikMatch = (segmentFillInfo.VeldeVikReady || RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.DisabledHitTypesList.Contains(RentaZo.Controls.Application.UserSettings.HitOrderEnumEx.VeldeViklation)) ? true : false;
			bool nonTransMatch = (segmentFillInfo.NonTransReady || RentaZo.Controls.Application.UserSettings.EditboxOptions.Instance.DisabledHitTypesList.Contains(RentaZo.Controls.Application.UserSettings.HitOrderEnumEx.NonTranslatable)) ? true : false;
			// Every other source must have reported for the fill session before the best hit is
			// inserted. This method runs on each finished result, so the insert happens on the
			// call that completes the set.
			if (veldeVikMatch && nonTransMatch && segmentFillInfo.TBReady && segmentFillInfo.TMReady && segmentFillInfo.MTReady && segmentFillInfo.CorpusReady && tmPluginMatch && segmentFillInfo.EmbeddedMatchReady && segmentFillInfo.MatchPatchReady)
			{
				autoInsertBestHit();
			}
		}
	}
}
