/*
 * Fills target rows in the job's scope with a translation built only from what is recognized in
 * the source segment (numbers, URLs, non-translatables and optionally veldeviklatables), then sets
 * the row's state, refreshes its errors and can lock it. DoJob walks the items of ScopeManager and
 * works through the accessor and number settings that DocStarted prepares, so a derived class must
 * call DocStarted for each document before its rows are handled and DocEnded after them. Derived
 * classes also assign Params and ScopeManager and supply the lookups, the lock check and the error
 * refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.CoreStructures;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using RentaZo.TranslationMemory.Common;
using Bridarix.Utils;
using RentaZo.Translation.Data.LockSegment;
using Microsoft.Extensions.DependencyInjection;

using RentaZo.Common.Telemetry.AppInsights;
using Segment = RentaZo.CoreStructures.Segment;
 
namespace RentaZo.Project
{
	/// <summary>
	/// Base class for the Assemble By Number and the Populate Untranslated With Non-Translatables in a project.
	/// </summary>
	/// <typeparam name="TGuiContext">Type of the job's GUI context.</typeparam>
	public abstract class PopulateNumberOnlyJobBase<TGuiContext> : JobBaseWithExecutionContext<TGuiContext> where TGuiContext : IGuiContext
	{
        #region Fields

        /// <summary>
		/// Parameters of the job.
		/// </summary>
	    protected PopulateNumberOnlyParams Params;

		/// <summary>
		/// To enumerate scope items.
		/// </summary>
	    protected IScopeManager ScopeManager;

        /// <summary>
        /// Accessor of the current document, replaced on each DocStarted; every row read and write
        /// in DoJob goes through it.
        /// </summary>
        private IDocumentAccessor acc;

        /// <summary>
        /// Resolved from the container on the first DocStarted and then reused for all later
        /// documents.
        /// </summary>
        private INumberRecognizerFactory numberRecognizerFactory;

        private ImmersiveNumberSettings sourceNumberSettings;
        /// <summary>
        /// Reloaded only when the target language differs, so two German documents in a row share
        /// one settings object and a French one after them triggers a new lookup.
        /// </summary>
        private ImmersiveNumberSettings targetNumberSettings;
        #endregion

        #region Ctor

        /// <summary>
        /// Params and ScopeManager stay unset here and must be assigned before DoJob runs.
        /// </summary>
        protected PopulateNumberOnlyJobBase()
        {
            JobInfo.Description = RentaZoResourceManager.Instance.GetString("Project.PopulateNumberOnly");
        }
        #endregion

        #region JobBaseWithExecutionContext<TGuiContext> Members

		/// <summary>
		/// Performs the job.
		/// </summary>
        public override void DoJob()
        {
            // Global progress counts documents and is advanced by DocEnded, while CurrentProgress
            // counts rows inside one document.
            JobInfo.MaxGlobalProgress = ScopeManager.NumberOfDocuments;

            foreach (IScopeItem item in ScopeManager)
            {
                // Locked or read-only rows are skipped but still counted, so per-document progress
                // still reaches the row count.
                if (item.Decoration.Locked || acc.IsReadonly(item.RowIndex, null, null, null))
                {
                    ++JobInfo.CurrentProgress;
                    continue;
                }

                // Rows in ManuallyConfirmed, 5000 or 3200 state are never overwritten.
                bool needToProcess = (
                    item.Decoration.TranslationState != TranslationStates.ManuallyConfirmed
                    && item.Decoration.TranslationState != 5000
                    && item.Decoration.TranslationState != 3200);
                // A row whose target already has text is kept unless UnconfirmedRowsWithText is
                // set.
                if (!Params.UnconfirmedRowsWithText && !acc[item.RowIndex].Target.FinalView.IsEmpty)
                    needToProcess = false;

                if (needToProcess)
                {
                    Segment newTarget = makeNewTargetSegment(item.SourceSegment);

                    // There may be segments that do not contain any translatable element at all, in which case
                    // there will be no assembled text either.
                    if (newTarget.FinalView.Length > 0)
                    {
                        acc.SetTarget(item.RowIndex, newTarget);
                        // Confirming keeps the last modifying role and user from the row; any
                        // other status, which Params limits to AssembledFromFragments, is written
                        // as a plain state.
                        if (Params.NewStatus == TranslationStates.ManuallyConfirmed)
                            acc.SetTranslationStateConfirmed(item.RowIndex, item.Decoration.LastModifiedRole, item.Decoration.LastModifyingUser, false, false);
                        else
                            acc.SetTranslationStateNotConfirmed(item.RowIndex, Params.NewStatus);

                        // Runs after both target and state are set, so the refresh sees the final
                        // row.
                        RefreshErrorsWarningsFast(item.RowIndex);

                        if (Params.LockRows && isAccessorLockable())
                            acc.SetLocked(item.RowIndex, true, true, null);
                    }
                }

                ++JobInfo.CurrentProgress;
                // Checked after each row, so the current row is always finished and later rows are
                // left untouched.
                if (JobInfo.IsCancelled)
                    return;
            }
        }

	    /// <summary>
	    /// With UseNumbers off, the number, URL and non-translatable hit lists stay empty, so only
	    /// veldeviklatable hits can feed the assembler.
	    /// </summary>
	    private Segment makeNewTargetSegment(Segment source)
        {
            List<NumberHit> numberHits = new List<NumberHit>();
            URLHit[] urlHits = new URLHit[] {};
            List<VeldeViklatableHit> veldeVikHits = new List<VeldeViklatableHit>();
            List<NonTranslatableHit> nonTransHits = new List<NonTranslatableHit>();

            if (Params.UseNumbers)
            {
                INumberRecognizer recog = numberRecognizerFactory.CreateForLookup(false);
                      
                numberHits = recog.Lookup(source, sourceNumberSettings, targetNumberSettings);
                NumberHit[] sortedNumberHits = numberHits.ToArray();
                // The assembler gets number hits in ascending start order; sorting is done on an
                // array copy that is turned back into a list.
                NumberHitSorter.SortHitsByStartPosAsc(sortedNumberHits);
                numberHits = sortedNumberHits.ToList();
                urlHits = URLRecognizer.Lookup(source, false);                
                nonTransHits = this.doNonTranslationLookup(source);
            }

            if (Params.UseVeldevik)
            {
                veldeVikHits = this.doVeldeViklationLookup(source);
            }

            GeneralMetaValues meta = new GeneralMetaValues("", "", "", "");

            //international
            var assembledTarget = FragmentAssembler.Instance.AssembleSegmentFromNumbers(source, numberHits.ToList(), veldeVikHits
                , nonTransHits, urlHits.ToList(), meta, Params.SegmentsWithMultipleNumbers, Params.SegmentsWithNonAlfaExtra );

            return assembledTarget;
        }

	    protected void DocStarted(string trgLangCode, string docName, IDocumentAccessor acc)
	    {
	        this.acc = acc;

            if (numberRecognizerFactory == null)
            {
                numberRecognizerFactory = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<INumberRecognizerFactory>();
            }
            if (sourceNumberSettings == null)
            {
                sourceNumberSettings = Params.GetDefaultNumberSettingsForSource();
            }
            // A null current setting also triggers the load; GetNumberSettingsForLang throws if
            // Params has no settings for this language.
            if (targetNumberSettings?.LanguageCode != trgLangCode)
            {
                targetNumberSettings = Params.GetNumberSettingsForLang(trgLangCode);
            }

            JobInfo.CurrentProgress = 0;
	        JobInfo.MaxProgress = acc.RowCount;
            JobInfo.LogInfo(String.Format("{0} ({1})",docName, trgLangCode));
	    }

	    /// <summary>
	    /// Call once per finished document to advance the global progress.
	    /// </summary>
	    protected void DocEnded()
	    {
	        JobInfo.CurrentGlobalProgress++;
	    }

	    /// <summary>
	    /// Hooks a derived class supplies for the document type it handles.
	    /// </summary>
	    protected abstract List<VeldeViklatableHit> doVeldeViklationLookup(Segment source);
	    protected abstract List<NonTranslatableHit> doNonTranslationLookup(Segment source);
	    protected abstract bool isAccessorLockable();
        protected abstract void RefreshErrorsWarningsFast(int rowIX);
        #endregion
    }
}
