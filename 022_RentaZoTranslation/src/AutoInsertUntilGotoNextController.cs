/*
 * Starting at firstRow, walks the document's rows forward and fills each eligible row with the
 * best available translation. It stops at the first row that matches the go-to-next filter and
 * wraps round from row 0 when the end is reached without a match. For each row, doQueries starts
 * up to twelve lookups on the thread pool and waits for them. The lookups store their results in
 * instance fields, which doAutoInsertBestHit then reads in priority order: a TM-type hit first,
 * then MT, then fragment assembly, then a copy of the source. MatchedRowIndex holds the row where
 * the walk stopped, or -1 when no row matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.AutoInsert;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.AddinAdapters;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.Controls;
using RentaZo.TranslationMemory.Common;
using RentaZo.CoreStructures;
using RentaZo.Common.Framework;
using RentaZo.Common.Project;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.TranslationEnvironment.TMPlugin;
using RentaZo.TranslationMemory;
using RentaZo.CoreStructures.RowDecorations;
using Microsoft.Extensions.DependencyInjection;
using RentaZo.TranslationEnvironment.Common.Numbers;
using RentaZo.Common.Interfaces;
using Bridarix.Utils;
using RentaZo.ReferenceDocuments.Common;
using Log = Bridarix.Utils.Log;
using LSCOptions = RentaZo.CoreStructures.LSCOptions;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation
{
	internal class AutoInsertUntilGotoNextController
	{
		/// <summary>
		/// Compared with a row's Decoration.TranslationState. Only rows in the 0, 1000 or 4000
		/// states are auto-filled, so source-copied rows and rows in any other state are left
		/// alone.
		/// </summary>
		private const ushort NotConfirmedStateConstant = 0;
		private const ushort MatchInsertedStateConstant = 1000;
		private const ushort SourceCopiedStateConstant = 2000;
		private const ushort AssembledOrMTStateConstant = 4000;

		/// <summary>
		/// Both settings objects are read once, when the controller is built, and are reused for
		/// every row of the walk.
		/// </summary>
		private readonly RowFilterOptions gotonextSettings = GotoNextOptions.Instance.GoToNextSettings;
		private readonly AutoInsertSettings autoInsertSettings = LookupSettings.Instance.AutoInsertSettings;

		private readonly int firstRow;
		private readonly TranslationDocument document;

		/// <summary>
		/// Written by thread-pool lookups in doQueries and read by doAutoInsertBestHit only after
		/// doQueries has waited on every handle.
		/// </summary>
		private TMHit[] tmHits = null;
		private CorpusHit[] corpusHits = null;
		private MachineTranslatableHit[] mtHits = null;
		private TMPluginHit[] tmPluginHits = null;
		private EmbeddedFuzzyHit[] embeddedTMHits;
		private EmbeddedMTHit[] embeddedMTHits;
		/// <summary>
		/// One handle per lookup slot, indexed by the waitHandleId passed to asyncExec (0 to 11). A
		/// slot's handle is signalled when its lookup finishes or when the slot is disabled.
		/// </summary>
		private readonly ManualResetEvent[] queryWaitHandles = new ManualResetEvent[12];
		private readonly List<VeldeViklatableHit> veldeVikHits = new List<VeldeViklatableHit>();
		private readonly List<NonTranslatableHit> nonTransHits = new List<NonTranslatableHit>();
		private readonly List<NumberHit> numHits = new List<NumberHit>();
		private readonly List<URLHit> urlHits = new List<URLHit>();
		private readonly List<AcronymHit> acronymHits = new List<AcronymHit>();
		private readonly List<TBHit> tbHits = new List<TBHit>();
		/// <summary>
		/// Starts empty. It is filled only by slot 11, which runs only when PatchMatches is on.
		/// </summary>
		private IFuzzyHit[] matchPatchHits = Array.Empty<IFuzzyHit>();

		private DelayedProgressForm pForm;

		public AutoInsertUntilGotoNextController(TranslationDocument document, int firstRow)
		{
			// The controller refuses to run unless insert-on-confirm and insert-until-go-to-next
			// are both enabled.
			if (!autoInsertSettings.InsertOnConfirm || !autoInsertSettings.AutoInsertFurtherUntilGotoNext)
				throw new InvalidOperationException();

			this.document = document;
			this.firstRow = firstRow;

			this.targetNumberSettings = ImmersiveEditorSettings.Instance.GetNumberFormatOverride(document.GetTargetLanguageCode());
			this.sourceNumberSettings = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings(document.GetSourceLanguageCode());
			this.numberRecognizerFactory = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<INumberRecognizerFactory>();

			// The handles are created unsignalled. asyncExec resets each one again before every
			// use, so a signal left over from the previous row is never seen.
			for (int i = 0; i < queryWaitHandles.Length; i++)
			{
				queryWaitHandles[i] = new ManualResetEvent(false);
			}
		}
		public void Execute()
		{
			this.pForm = new DelayedProgressForm(ThreadParentFormHelper.CurrentThreadsParentForm, RentaZoResourceManager.Instance.GetString("Translation.AutoInsertUntilGotoNextController.Title"));
			// Do runs execFunc under a delayed progress form. The form's Cancelled flag is polled
			// before each row.
			this.pForm.Do(() => execFunc());
		}

		private void execFunc()
		{
			// The progress bar spans document.RowCount. Each visited row steps it once, across
			// both the forward pass and the wrap-around pass.
			pForm.ProgressForm.SafeSetAllProgresses(document.RowCount, 0, document.RowCount, 0);

			bool found = false;
			MatchedRowIndex = firstRow;
			// The lower bound stops the loop from running when firstRow is negative. Example: with
			// 10 rows and firstRow 5, this pass visits rows 5 to 9. If none of them matches, the
			// next loop visits rows 0 to 4.
			for (; MatchedRowIndex < document.Accessor.RowCount && MatchedRowIndex >= 0; ++MatchedRowIndex)
			{
				if (pForm.Cancelled)
					return;
				pForm.ProgressForm.SafeStepProgress(false);
				// Insertion happens before the filter test. The filter therefore sees the row's
				// new state, and the row where the walk stops has already been auto-filled.
				doAutoInsertBestHit(MatchedRowIndex);
				if (document.Accessor.RowMatchesFilter(MatchedRowIndex, gotonextSettings))
				{
					found = true;
					break;
				}
			}

			if (!found)
			{
				for(MatchedRowIndex = 0; MatchedRowIndex != firstRow; ++MatchedRowIndex)
				{
					if (pForm.Cancelled)
						return;
					pForm.ProgressForm.SafeStepProgress(false);
					doAutoInsertBestHit(MatchedRowIndex);
					if (document.Accessor.RowMatchesFilter(MatchedRowIndex, gotonextSettings))
					{
						found = true;
						break;
					}
				}
			}

			if (!found)
			{
				string caption = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.GotoNextSegment.NoMore.Caption");
				string message = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.GotoNextSegment.NoMore.Text");
				// If the delayed progress form is already visible, the message is shown through
				// it. Otherwise the pending display is cancelled so the form does not pop up
				// later, and the message box is shown on the document control's parent form by
				// SyncInvoke.
				if(pForm.ProgressForm.Visible)
					pForm.ProgressForm.ShowMessageBoxFromBackgroungThread
						(message,
						caption,
						MessageBoxButtons.OK,
						MessageBoxIcon.Information);
				else
				{
					pForm.StopDelayedShowing();
					document.DocumentControl.SyncInvoke(() =>
					{
						Form parentForm = document.DocumentControl.ParentForm;
						MessageBox.Show(parentForm,
										message,
										caption,
										MessageBoxButtons.OK,
										MessageBoxIcon.Information);
					});					
				}
				// -1 tells the caller that no row matched. If the walk is cancelled, execFunc
				// returns earlier and MatchedRowIndex keeps the index of the row being processed
				// when the cancel was seen.
				MatchedRowIndex = -1;
			}
		}

		public int MatchedRowIndex { get; private set; }

		/// <summary>
		/// Tries the four insertion kinds in a fixed priority order, each guarded by the flags of
		/// the earlier ones. Returns true when any of them wrote the target.
		/// </summary>
		private bool doAutoInsertBestHit(int index)
		{
			ushort translationState = document.Accessor[index].Decoration.TranslationState;
			if (translationState == NotConfirmedStateConstant ||
				  translationState == MatchInsertedStateConstant ||
				  translationState == AssembledOrMTStateConstant)
			{
				// Rows with a non-editable target are skipped before the lookups run, so no query
				// work is spent on them.
				if (!document.Accessor.IsTargetEditable(index))
					return false;
				bool insertedTMHit = false;
				bool insertedMT = false;
				bool insertedFragment = false;
				bool insertedSource = false;
				doQueries(index);
				// Candidates are TM hits, corpus hits and embedded fuzzy hits. Patch hits and
				// plugin hits are added below when present, and GetBestTMCorpusHit picks one from
				// the combined list.
				List<ITextPairProvider> tmHitsList = new List<ITextPairProvider>();
				tmHitsList.AddRange(tmHits);
				tmHitsList.AddRange(corpusHits);
				tmHitsList.AddRange(embeddedTMHits);

				if (LookupSettings.Instance.PatchMatches)
				{
					tmHitsList.AddRange(matchPatchHits);
				}
				// tmPluginHits stays null when slot 5 was disabled, because doQueries resets it to
				// null rather than to an empty array.
				if (tmPluginHits != null)
					tmHitsList.AddRange(tmPluginHits);

				BestFuzzyHit bestTMHit = AutoInsertHitHelper.GetBestTMCorpusHit(tmHitsList, LookupSettings.Instance.AutoInsertSettings.AutoInsertTMPlugin);

				bool hadTMHit = false;
				// Example: with AutoInsertTMLimit 85, a best hit at 90 qualifies and one at 80
				// does not.
				if (bestTMHit != null && bestTMHit.Hit.MatchRate >= autoInsertSettings.AutoInsertTMLimit)
				{
					hadTMHit = true;
				}

				if (hadTMHit)
				{
					// An unconfirmed or MT/assembled row always takes the hit. A row that already
					// holds an inserted match is overwritten only if the new rate is at least the
					// stored one. For example, a stored 95 is kept against a new 90 but replaced
					// by a new 95.
					if (translationState != MatchInsertedStateConstant
						|| document.Accessor[index].Decoration.MatchRate <= bestTMHit.Hit.MatchRate)
					{
						document.Accessor.SetTarget(index, bestTMHit.Hit.GetText2);
						document.Accessor.SetTranslationStateNotConfirmed(index, MatchInsertedStateConstant);
						document.Accessor.SetInsertedMatch(index, InsertedMatchHelper.CreateInsertedMatch(bestTMHit.Hit, bestTMHit.IsMultiple, LookupSettings.Instance.StorePatchedMatchRate));
						document.RefreshErrorsForRowFast(index, false);

						insertedTMHit = true;
					}
				}
				// MT is tried only for unconfirmed rows, so a row already in the MT/assembled
				// state is not machine-translated again. The first embedded MT hit is preferred
				// over a live MT lookup.
				if (!insertedTMHit && autoInsertSettings.AutoInsertMT && translationState == NotConfirmedStateConstant)
				{
					if (embeddedMTHits != null && embeddedMTHits.Length > 0)
					{
						document.Accessor.SetTarget(index, this.embeddedMTHits[0].GetText2);
						document.Accessor.SetTranslationStateNotConfirmed(index, AssembledOrMTStateConstant);
						document.Accessor.SetInsertedMatch(index,InsertedMatchHelper.CreateInsertedMatch(embeddedMTHits[0]));
						document.RefreshErrorsForRowFast(index, false);

						insertedMT = true;
					}
					else
					{
						MachineTranslatableHit bestMTHit = TranslationResultsControl.GetBestMTHit(this.mtHits);
						if (bestMTHit != null)
						{
							document.Accessor.SetTarget(index, bestMTHit.GetText2);
							document.Accessor.SetTranslationStateNotConfirmed(index, AssembledOrMTStateConstant);
							document.Accessor.SetInsertedMatch(index, InsertedMatchHelper.CreateInsertedMatch(bestMTHit, (Segment)null));
							document.RefreshErrorsForRowFast(index, false);

							insertedMT = true;
						}
					}
				}
				// Fragment assembly may redo a row in the MT/assembled state as well as an
				// unconfirmed one, but it never touches a row holding an inserted match.
				if (!insertedTMHit && !insertedMT
					&& autoInsertSettings.AutoInsertFragment
					&& !EditboxOptions.Instance.DisabledHitTypesList.Contains(HitOrderEnumEx.FragAss)
					&& (translationState == AssembledOrMTStateConstant
						||translationState == NotConfirmedStateConstant))
				{
					FragmentAssemblerHit fragAssHit = null;
					// Only the TM and corpus hits are given to the assembler. Embedded, plugin and
					// patch hits are not.
					List<IFuzzyHit> tmCorpusHits = new List<IFuzzyHit>();
					tmCorpusHits.AddRange(tmHits);
					tmCorpusHits.AddRange(corpusHits);
					FragAssSettings fAs = TheFragmentAssemblySettings.GetSettings();
					IProject prj = GlobalServiceManager.Instance.BaseServices.Application.CurrentProject;
					var gmv = new GeneralMetaValues(prj.ProjectID, prj.ClientID, prj.Subject, prj.Domain);
					FragmentAssembler.Instance.OrderTBHitsPrimarilyByRank = LookupSettings.Instance.OrderTBHitsPrimarilyByRank;
					Segment assembledSegment
						= FragmentAssembler.Instance.AssembleSegmentFromFragments(
							document.Accessor[index].Source,
							this.veldeVikHits,
							tmCorpusHits,
							this.tbHits,
							this.numHits,
							this.nonTransHits,
							fAs, gmv,
							document.GetSourceLanguageCode(),
							document.GetTargetLanguageCode(),
							out var newInfos,
							out double assCoverage,
							out MatchCoverageType covType);
					// An empty assembled text produces no hit, so the insertion test below fails.
					if (assembledSegment.FinalText.Length > 0)
					{
						fragAssHit = new FragmentAssemblerHit()
						{
							S1 = this.document.Accessor[index].Source.FinalView.PlainText,
							S2 = assembledSegment.FinalView.PlainText,
							AssembledSegment = assembledSegment,
							FragmentInfos = newInfos.ToArray(),
							Coverage = assCoverage,
						};
					}
					// Coverage types are compared by enum order, and a type above the configured
					// one rejects the assembly. When both the configured type and the result are
					// NotFull, MinCoverage is read as a percentage. Example: with MinCoverage 60
					// the threshold is 0.6, so an assCoverage of 0.55 is rejected.
					bool allowFragmentAssembly = true;
					if (fAs.CoverageType < covType)
						allowFragmentAssembly = false;
					if (fAs.CoverageType == MatchCoverageType.NotFull
						&& covType == MatchCoverageType.NotFull
						&& assCoverage < (fAs.MinCoverage / 100.0))
						allowFragmentAssembly = false;
					// AutoInsertFragmentLimit is also a percentage. With a limit of 70, the hit's
					// Coverage must be at least 0.70.
					if (fragAssHit != null && fragAssHit.Coverage >= (autoInsertSettings.AutoInsertFragmentLimit / 100.0) && allowFragmentAssembly)
					{
						document.Accessor.SetTarget(index, fragAssHit.AssembledSegment);
						document.Accessor.SetTranslationStateNotConfirmed(index, AssembledOrMTStateConstant);
						// Fragment assembly and source copy both clear the inserted-match record,
						// because neither comes from a single hit.
						document.Accessor.SetInsertedMatch(index, null);
						document.RefreshErrorsForRowFast(index, false);

						insertedFragment = true;
					}
				}
				// Last resort, for unconfirmed rows only. The source segment is written as the
				// target, and the row is marked with the source-copied state, which this walk then
				// skips on later passes.
				if (!insertedTMHit && !insertedMT && !insertedFragment &&
					this.autoInsertSettings.AutoInsertCopySource &&
					translationState == NotConfirmedStateConstant)
				{
					document.Accessor.SetTarget(index, document.Accessor[index].Source);
					document.Accessor.SetTranslationStateNotConfirmed(index, SourceCopiedStateConstant);
					document.Accessor.SetInsertedMatch(index, null);
					document.RefreshErrorsForRowFast(index, false);

					insertedSource = true;
				}
				return insertedTMHit || insertedMT || insertedFragment || insertedSource;
			}
			return false;
		}

		/// <summary>
		/// Resets every result field, queues each lookup through asyncExec with its enabling
		/// condition, and blocks until all twelve handles are set.
		/// </summary>
		private void doQueries(int index)
		{
			List<Highlight> dummy;
			Segment actSeg = document.Accessor[index].Source;
			string context = document.Accessor[index].Meta.ContextId;
			Segment prevSeg = document.Accessor.GetPrecedingSource(index);
			Segment nextSeg = document.Accessor.GetFollowingSource(index);

			// Arrays are reset and lists cleared so that results from the previous row are never
			// reused. The list-based lookups add to their lists rather than replacing them.
			this.tmHits = new TMHit[0];
			this.matchPatchHits = new RentaZo.TranslationMemory.Common.TMHit[0];
			this.veldeVikHits.Clear();
			this.nonTransHits.Clear();
			this.numHits.Clear();
			this.tbHits.Clear();
			this.urlHits.Clear();
			this.acronymHits.Clear();
			this.corpusHits = new CorpusHit[0];
			this.mtHits = null;
			this.tmPluginHits = null;
			var disabledHitTypes = EditboxOptions.Instance.DisabledHitTypesList;
			// LSC options are unrestricted only when fragment insertion is on. The flag passed
			// after the context is the negation of that same setting.
			LSCOptions lsco = LookupSettings.Instance.AutoInsertSettings.AutoInsertFragment
				? LscOptionsFactory.CreateUnrestricted()
				: LscOptionsFactory.None;
			BasicLookupParams lookupParams = new BasicLookupParams(actSeg, prevSeg, nextSeg, context, 
				!LookupSettings.Instance.AutoInsertSettings.AutoInsertFragment, false, lsco);

			asyncExec(0, () => this.tmHits = ProjectTMManager.Instance.Lookup(lookupParams,
				LookupSettings.Instance.AutoInsertSettings.AutoInsertTMLimit, document.TranslationEnv.LanguagePair.Source.LangCode, document.TranslationEnv.LanguagePair.Target.LangCode, null),
				!disabledHitTypes.Contains(HitOrderEnumEx.TM));
			// A disabled TM slot was never queued, so tmHits keeps the empty array from the reset.
			if (disabledHitTypes.Contains(HitOrderEnumEx.TM))
				tmHits = new TMHit[0];

			var nonVeldeVikLookUpOptions = new NonVeldeVikLookUpOptions(false, null, null, null);

			// Because && binds tighter than ||, this lookup runs when fragment insertion is on and
			// the hit type is enabled, or whenever PatchMatches is on. Slots 7 and 8 follow the
			// same pattern.
			asyncExec(1, () => veldeVikHits.AddRange(document.TranslationEnv.VeldeViklationManager.Lookup(document.Accessor[index].Source, out dummy, nonVeldeVikLookUpOptions)),
				LookupSettings.Instance.AutoInsertSettings.AutoInsertFragment
				&& !disabledHitTypes.Contains(HitOrderEnumEx.VeldeViklation)
				|| LookupSettings.Instance.PatchMatches);
			asyncExec(2, () => tbHits.AddRange(document.TBLookupProvider.Lookup(actSeg, document.TranslationEnv.LanguagePair)),
											 LookupSettings.Instance.AutoInsertSettings.AutoInsertFragment
											 || LookupSettings.Instance.PatchMatches);
			asyncExec(3, () => corpusHits = document.CorpusLookupProvider.Lookup(actSeg, prevSeg, nextSeg, context,
					new CorpusLookupSettings
					{
						SrcLangCode = document.TranslationEnv.LanguagePair.Source.LangCode,
						TrgLangCode = document.TranslationEnv.LanguagePair.Target.LangCode,
						FragmentLookup = true,
						LSCOptions= LookupSettings.Instance.PerformLSCLookup &&
						 !disabledHitTypes.Contains(HitOrderEnumEx.LSC)
						 ? new LSCOptions
						 {
							 MinHitCount=LookupSettings.Instance.LSCOptions.minHitCount,
							 MinLengthAlfaChars=LookupSettings.Instance.LSCOptions.minLengthAlfaChars,
							 MinLengthAsianChars=LookupSettings.Instance.LSCOptions.minLengthAsianChars,
							 MinLengthWords=LookupSettings.Instance.LSCOptions.minLengthInWords,
							 ShowShortFragments=LookupSettings.Instance.LSCOptions.ShowShortFragments
						 }
						 :null,
						PerformMonoLingLookup=false
					}).CorpusHits, !disabledHitTypes.Contains(HitOrderEnumEx.TM));
			if (disabledHitTypes.Contains(HitOrderEnumEx.TM))
				corpusHits = new CorpusHit[0];
			// Builds MT request metadata for the single current segment. If the current project is
			// not a ProjectInfoWithInternalID, the cast throws, asyncExec logs the exception, and
			// mtHits stays null.
			asyncExec(4, () =>
			{
				var project = (ProjectInfoWithInternalID)GlobalServiceManager.Instance.BaseServices.Application.CurrentProject;
				var lookupMetadata = new MTRequestMetadata()
				{
					      ProjectID = project.ProjectID,
					      ClientID = project.ClientID,
					      Domain = project.Domain,
					      Subject = project.Subject,
					      DocumentID = document.DocumentGuid,
					      ProjectGuid = project.ProjectGuid,
					      SegmentLevelMetadata = new List<MTRequestSegmentMetadata>(1)
					      {
						      new MTRequestSegmentMetadata
						      {
							      SegmentID = document.Accessor[index].RowID,
							      SegmentStatus = document.Accessor[index].Decoration.TranslationState,
							      SegmentIndex = 0
						      }
					      }
				      };

				this.mtHits = document.MTHandler.Lookup(new MTLookupOptions(document.TranslationEnv.LanguagePair, actSeg, lookupMetadata), out _);
			}, LookupSettings.Instance.AutoInsertSettings.AutoInsertMT && !disabledHitTypes.Contains(HitOrderEnumEx.MT)
					&& !document.MTHandler.MTPluginsDisabledInProject);
			// The plugin lookup uses the project TM default MatchThreshold, truncated to int, as
			// its threshold.
			asyncExec(5, () => tmPluginHits = TMPluginManager.Instance.Lookup(document.TranslationEnv.LanguagePair, actSeg, prevSeg, nextSeg,
					(int)ProjectTMManager.Instance.TMSettingsManager.ProjectTMDefaultSettings.MatchThreshold),
					LookupSettings.Instance.AutoInsertSettings.AutoInsertTMPlugin
					&& !disabledHitTypes.Contains(HitOrderEnumEx.TM)
					&& !TMPluginManager.Instance.TMPluginsDisabledInProject);
			// Slot 6 is always enabled, so the embedded fuzzy and MT hit arrays are fetched for
			// every processed row.
			asyncExec(6, () =>
			{
					this.embeddedTMHits = document.Accessor.GetEmbeddedFuzzyHits(index).ToArray();
					this.embeddedMTHits = document.Accessor.GetEmbeddedMTHits(index).ToArray();
			},true);

			FragAssSettings fAs = TheFragmentAssemblySettings.GetSettings();
			asyncExec(7, () => this.nonTransHits.AddRange(document.TranslationEnv.NonTranslatableManager.Lookup(actSeg, out dummy, nonVeldeVikLookUpOptions)), 
				LookupSettings.Instance.AutoInsertSettings.AutoInsertFragment
				&& !disabledHitTypes.Contains(HitOrderEnumEx.NonTranslatable)
				&& fAs.IncludeNT
				|| LookupSettings.Instance.PatchMatches);
			var numberRecognizer = this.numberRecognizerFactory.CreateForLookup(false);
			asyncExec(8, () => this.numHits.AddRange(numberRecognizer.Lookup(actSeg, this.sourceNumberSettings, this.targetNumberSettings)), 
				LookupSettings.Instance.AutoInsertSettings.AutoInsertFragment && fAs.IncludeNum
				|| LookupSettings.Instance.PatchMatches);
			asyncExec(9, () => this.urlHits.AddRange(URLRecognizer.Lookup(actSeg, false)), LookupSettings.Instance.PatchMatches);
			asyncExec(10, () => this.acronymHits.AddRange(AcronymRecognizer.Lookup(actSeg, false)), LookupSettings.Instance.PatchMatches);
			// Match patching needs the results of slots 0, 1, 2, 3, 7, 8, 9 and 10, which are
			// exactly the inputs of HitsForMatchPatch. This action waits for those slots on its
			// own pool thread before it runs. It does not wait for slots 4, 5 and 6.
			asyncExec(11, () =>
			{
				WaitHandle.WaitAll(new[] { queryWaitHandles[0], queryWaitHandles[3], queryWaitHandles[2], queryWaitHandles[1], queryWaitHandles[7], queryWaitHandles[8], queryWaitHandles[9], queryWaitHandles[10] });


				matchPatchHits = document.MatchPatchLookupProvider.Lookup(actSeg, new HitsForMatchPatch(
																	  actSeg,
																	  tmHits, corpusHits, tbHits,
																	  veldeVikHits, nonTransHits, numHits, urlHits, acronymHits), document.TranslationEnv.LanguagePair, document.Accessor.UserRoleForTM(index));

			}, LookupSettings.Instance.PatchMatches);

			var tmp = queryWaitHandles;
			// Waiting on all twelve handles, including slot 11, guarantees that every field is
			// final before doAutoInsertBestHit reads it.
			WaitHandle.WaitAll(tmp);
		}

		/// <summary>
		/// A disabled slot is signalled at once and queues no work. An enabled slot runs on the
		/// thread pool, and any exception is logged as a warning. The finally block always sets the
		/// handle, so WaitAll cannot hang. A failed lookup leaves its field at the value set in the
		/// reset, or a list only partly filled.
		/// </summary>
		private void asyncExec(int waitHandleId, MethodInvoker action, bool actionEnabled)
		{
			queryWaitHandles[waitHandleId].Reset();
			if (!actionEnabled)
			{
				queryWaitHandles[waitHandleId].Set();
				return;
			}
			ThreadPool.QueueUserWorkItem(param =>
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					Log.WriteWarning("AutoInsertUntilGotoNextController lookup failed.", ex);
				}
				finally
				{
					queryWaitHandles[waitHandleId].Set();
				}
			});
		}

		/// <summary>
		/// Set in the constructor from the target language's number-format override and the source
		/// language's defaults. doQueries uses them for the number lookup in slot 8.
		/// </summary>
		private readonly INumberRecognizerFactory numberRecognizerFactory;
		private readonly ImmersiveNumberSettings sourceNumberSettings;
		private readonly ImmersiveNumberSettings targetNumberSettings;
	}
}
