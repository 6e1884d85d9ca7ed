namespace RentaZo.Project
{
	#region Using directives

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;

	using RentaZo.Common;
	using RentaZo.Controls;
	using RentaZo.MTInterfaces;
	using RentaZo.QA;
	using RentaZo.TBInterfaces;
	using RentaZo.ApplicationFramework;
	using RentaZo.Translation;
	using RentaZo.Translation.GUI.QA;
	using RentaZo.Translation.Termbase;
	using RentaZo.TranslationMemory;
	using RentaZo.TranslationMemory.Common;
	using RentaZo.TranslationEnvironment.VeldeViklation;
    using RentaZo.TranslationEnvironment.NonTranslatable;
    using RentaZo.Application;
	using RentaZo.TranslationEnvironment.GUI;
	using RentaZo.TranslationEnvironment;
	using RentaZo.Framework;
	using RentaZo.CoreStructures;
	using Segment = RentaZo.CoreStructures.Segment;

	#endregion
	public class SegmentInfoProviderService : AsyncProcessingBase, ISegmentInfoProviderService
	{
		/// <summary>
		/// The singleton instance.
		/// </summary>
		private static SegmentInfoProviderService instance = new SegmentInfoProviderService();

        static bool successful = true;

		// Subscribers who implement the ISegmentInfoProvider interface and registered
		private static List<ISegmentInfoProvider> segmentChangedListeners;
        private static List<int> infoProvidersRunned = new List<int>();
		
		// Batch providers
		private static ISegmentBatchProvider[] batchProvidersToRun;
        private ISegmentInfoProviderConfig[] batchProviderConfigs;

		// Scope to run batch check
		Scope scope;

		// TM Direct edit instance and TM info instance for TM check
		private bool isTMCheckRunning;				// true, if TM check is running in the background
        public ITMDirectEditHandler tmDirectEditHandler;
        public TMGlobalInfo tmInfo;

		// TM check results
		private SegmentInfoCollection tmErrors;
		private SegmentInfoCollection tmWarnings;

		/// <summary>
		/// Pairs a TM entry with a flag telling whether it was really modified; the one-argument
		/// constructor sets the flag to false.
		/// </summary>
		public class TMHistoryEntry 
		{
			public TMEntry tmEntry;
			public bool modifiedForReal;

			public TMHistoryEntry(TMEntry entry, bool modified) 
			{
				tmEntry = entry;
				modifiedForReal = modified;
			}
			
			public TMHistoryEntry(TMEntry entry) 
			{
				tmEntry = entry;
				modifiedForReal = false;
			}
            
		}

		/// <summary>
		/// Hash of indexes and document IDs - helps next stage figure out the document index!
		/// </summary>
		private Dictionary<short, Guid> docIdxIdMapping = new Dictionary<short, Guid>();

        /// <summary>
        /// TM check results.
        /// </summary>
		public SegmentInfoCollection TMErrors
		{
			get { return tmErrors; }
		}

		public SegmentInfoCollection TMWarnings
		{
			get { return tmWarnings; }
		}

		private short docIdxIdMappingIdx = 0;

		/// <summary>
		/// Returns the singleton instance.
		/// </summary>
		public static SegmentInfoProviderService Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Constructor to initialize singleton instance.
		/// </summary>
		private SegmentInfoProviderService() : base(RentaZoApp.Instance.MainWindow)
		{
			segmentChangedListeners = new List<ISegmentInfoProvider>();
		}

		/// <summary>
		/// Registers a provider for the segment changed event.
		/// </summary>
		/// <param name="listener">The listener.</param>
		public void RegisterSegmentChageListener(ISegmentInfoProvider listener)
		{
			if (!segmentChangedListeners.Contains(listener))
				segmentChangedListeners.Add(listener);
		}

		/// <summary>
		/// 222's QA module registers its checker registry: it is run through one QASegmentBatchProvider per registry, so
		/// registering it again (on every project change) adds nothing.
		/// </summary>
		public void RegisterSegmentChageListener(QASegmentInfoProvider listener)
		{
			RegisterSegmentChageListener(batchProviderOf(listener));
		}

		/// <summary>
		/// The providers registered to check segments on export (222's QA module).
		/// </summary>
		public void RegisterExportListener(QASegmentInfoProvider listener)
		{
			if (!exportListeners.Contains(batchProviderOf(listener)))
				exportListeners.Add(batchProviderOf(listener));
		}

		/// <summary>
		/// The providers registered for batch checking (222's QA module).
		/// </summary>
		public void RegisterBatchProcessor(QASegmentInfoProvider processor)
		{
			if (!batchProcessors.Contains(batchProviderOf(processor)))
				batchProcessors.Add(batchProviderOf(processor));
		}

		/// <summary>
		/// 222's QA run controller: a batch check of the scope by the QA checker registry alone (no provider configuration:
		/// the documents' checks read their translation environment's QA configuration).
		/// </summary>
		public bool HandleBatchChecking(Enum sc, QASegmentInfoProvider provider)
		{
			return HandleBatchChecking(sc, new ISegmentBatchProvider[] { batchProviderOf(provider) }, new ISegmentInfoProviderConfig[1]);
		}

		private ISegmentBatchProvider batchProviderOf(QASegmentInfoProvider registry)
		{
			if (!qaBatchProviders.TryGetValue(registry, out ISegmentBatchProvider provider))
				qaBatchProviders[registry] = provider = new QASegmentBatchProvider(registry);
			return provider;
		}

		private readonly Dictionary<QASegmentInfoProvider, ISegmentBatchProvider> qaBatchProviders = new Dictionary<QASegmentInfoProvider, ISegmentBatchProvider>();
		private readonly List<ISegmentBatchProvider> exportListeners = new List<ISegmentBatchProvider>();
		private readonly List<ISegmentBatchProvider> batchProcessors = new List<ISegmentBatchProvider>();

		/// <summary>
		/// Clears the list of segment change providers.
		/// </summary>
		public void Clear()
		{
			segmentChangedListeners.Clear();
		}

		/// <summary>
		/// Handles the translation segment changed event. It calls all info providers who have implemented the segment changed event.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <param name="target">The target.</param>
		/// <param name="tss">The TSS.</param>
		public void HandleTranslationSegmentChanged(Segment source, Segment target, TranslationSegmentStatus tss, 
			string trDocName, Guid documentId, IInfoProviderEnvironment ie, bool onlyFastProviders, bool onlyErrors)
		{
			SegmentInfoCollection errors = new SegmentInfoCollection();
			SegmentInfoCollection warnings = new SegmentInfoCollection();

			// The findings land in tss, the row's own status, so the unit needs no row Id here.
			CheckableUnit unit = new CheckableUnit(source, target, tss.Note, tss.MaxLengthChars, Guid.Empty);

			// Update all
			infoProvidersRunned.Clear();
			foreach (ISegmentInfoProvider provider in segmentChangedListeners)
			{
				if (!provider.TurnedOn)
					continue;
				// Skips slow providers only when onlyFastProviders is set; with it false every
				// turned-on provider runs.
				if (!(provider.FastProvider || !onlyFastProviders))
					continue;
				// We're going to run this.
				infoProvidersRunned.AddRange(provider.ProviderIDs);
				if (!provider.Enabled)
					continue;
				provider.ProcessSegment(unit, trDocName, documentId, ie, errors, warnings, onlyFastProviders, onlyErrors);
			}
			tss.Errors = MergeOldAndNewSegmentInfos(tss.Errors, errors);
			// With onlyErrors set, existing warnings stay untouched because warnings were not
			// recomputed.
			if (!onlyErrors)
				tss.Warnings = MergeOldAndNewSegmentInfos(tss.Warnings, warnings); 
		}

		#region Checking and checking individual unit

		/// <summary>
		/// Checks the TM entry. 
		/// We use the key which is unique within the TM to refer to each entry.
		/// As key of entries try to refer to a real string in the TM (not to an index of a matrix etc.)...
		/// </summary>
		/// <param name="source"></param>
		/// <param name="target"></param>
		/// <param name="key"></param>
		/// <param name="tmName"></param>
		/// <param name="tmLangPair"></param>
		/// <param name="providers"></param>
        /// <param name="errors"></param>
        /// <param name="warnings"></param>
        public void CheckTMEntry(Segment source, Segment target, int idx, int key, string tmName, LanguagePair tmLangPair,
            ISegmentInfoProvider[] providers, ISegmentInfoProviderConfig[] providerConfigs, out SegmentInfoCollection errors, out SegmentInfoCollection warnings)
		{
            NonTranslationManager nonTranslations = null;
            VeldeViklationManager veldeViklations = null;

            ProjectDocument currDoc = RentaZoApp.Instance.CurrentProject;
            if (currDoc != null) 
            {
                // Only the first target language's non-translatable and auto-translation lists are
                // used for TM checks; with no project open both stay null.
                string firstTargetLanguageCode = currDoc.ProjectInfo.CoreInfo.TargetLangCodes[0];
                nonTranslations = currDoc.TranslationEnvironments[firstTargetLanguageCode].NonTranslatableManager;
                veldeViklations = currDoc.TranslationEnvironments[firstTargetLanguageCode].VeldeViklationManager;
            }
            
            byte[] asb = new byte[8];
            // The TM entry index fills the first Guid field and the entry key is split into its
            // high and low 16 bits, so the same entry always maps to the same segment Id; e.g. idx
            // 5, key 0x00020003 gives fields 5, 2, 3 with eight zero bytes.
            Guid asg = new Guid(idx, (short)(key >> 16), (short)(key & 65535), asb);

			CheckableUnit unit = new CheckableUnit(source, target, asg);

				
			errors = new SegmentInfoCollection();
            warnings = new SegmentInfoCollection();

			for (int i = 0; i != providers.Length; i++)
			{
                ISegmentInfoProvider provider = providers[i];
				if(!provider.TurnedOn)
				{
					continue;
				}

                // providerConfigs is indexed in step with providers, so both arrays must have the
                // same length and order.
                QAEnvironment qaEnv = new QAEnvironment(tmLangPair, providerConfigs[i] as QAConfigurations, nonTranslations, veldeViklations, null, null, null);
                provider.ProcessSegment(unit, tmName, Guid.Empty, qaEnv, errors, warnings, false, false);
			}
		}

		/// <summary>
		/// Handles the batch checking for a scope. Prepares the progress forms and runs the correct method in separate thread.
		/// </summary>
		/// <param name="scope">The scope.</param>
		/// <returns></returns>
		public bool HandleBatchChecking(Enum sc, ISegmentBatchProvider[] providers, ISegmentInfoProviderConfig[] providerConfigs)
		{
            // The scope comes in as a general Enum, so any enum that is not a Scope
            // is rejected here.
            if (!(sc is Scope))
                throw new System.ArgumentException("Invalid scope.", "sc");

            scope = (Scope)sc;

			batchProvidersToRun = providers;
            batchProviderConfigs = providerConfigs;
			
			// Update all
			infoProvidersRunned.Clear();
			foreach (ISegmentInfoProvider provider in providers)
				infoProvidersRunned.AddRange(provider.ProviderIDs);

			string statusText = RentaZoResourceManager.Instance.GetString("SegmentInfoProviderService.RunningBatchCheck");
			
			if (scope == Scope.ActiveDocument
				|| scope == Scope.Selection
				|| scope == Scope.FromCursor) 
			{
				if (RentaZoApp.Instance.WindowManager.ActiveDocument as TranslationDocument == null) 
				{
					throw new ArgumentException("Document/selection/from cursor scope checking can only be performed on active " +
						"translation document!", "scope");
				}
			}

			if (scope != Scope.TM && RentaZoApp.Instance.CurrentProject == null) 
			{
				throw new ArgumentException("Checking can only be performed when project is openned!", "scope");
			}

            if (scope == Scope.TM && (tmDirectEditHandler == null || tmInfo == null)) 
            {
                throw new ArgumentException("TM check can only be performed if TM edit handler and TM project infos are initialized and set up!", "scope");
            }

            progressForm = null;

            if (scope == Scope.TM)
            {
                this.execInBackgroundWithProgress(new SimpleProcessingDelegate(PerformTMCheckingInBackground), statusText);
                // On a failed TM check the direct edit handler is released here; successful is a
                // static flag set by the background method.
                if (!successful)
                {
                    TMDirectEditHelper.UnInitTMDirectEditHandler(tmInfo, tmDirectEditHandler);
                }
            }
            else
            {
                this.execInBackgroundWithProgress(new SimpleProcessingDelegate(PerformBatchCheckingInBackground), statusText);
            }

            if (!successful)
            {
                updateProgressLabelText(RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.BatchUnsuccessful"));
            }

			// Reports true only when the run was neither cancelled nor failed.
			return !cancelled && successful;
		}
		
		/// <summary>
		/// Performs the checking in background for the current project.
		/// </summary>
		private void PerformBatchCheckingInBackground()
        {
			ProjectDocument project = RentaZoApp.Instance.CurrentProject;
			if (project == null)
				return;

			// Stays false until the end, so an exception in the middle leaves the run marked
			// unsuccessful.
			successful = false;

			using (ScopeManager scopeManager = new ScopeManager(scope, new ScopeManagerOptions(new ScopeManager.TranslationDocumentProcessingDelegate(PerformBatchCheckingDocStart), null, project, null, false, true)))
			{
				scopeManager.SuppressUndo(false);
				// In the first phase, we call a method which initializes the jobs, then we call it for all 
				// segments
				// This can be performed once for all samples in a scope - let's get samples!
				setMaxProgressForAll(scopeManager.NumberOfSegmentsInScope * 2);

				resetProgress(true);					// set max progress for all!

				// Init all providers for batch operation!
				foreach (ISegmentBatchProvider provider in batchProvidersToRun)
				{
					if (!provider.Enabled)
						continue;
					// Providers must be initialised before the INIT pass, and INIT must see every
					// segment before any RUN call, because RUN may depend on data gathered across
					// the whole scope.
					provider.InitBatchOperation();
				}

				// Do the actual operation ;)
				foreach (ScopeManager.ScopeItem item in scopeManager)
				{
					CheckableUnit unit = new CheckableUnit(item.SourceSegment, item.TargetSegment, CommentOf(item), item.Decoration.MaxLengthChars, item.RowID);
					foreach (ISegmentBatchProvider provider in batchProvidersToRun)
					{
						if (!provider.Enabled)
							continue;
                    
	                    QAEnvironment qaEnv = new QAEnvironment(
	                        item.TranslationDocument.TranslationEnv.LanguagePair,
	                        item.TranslationDocument.TranslationEnv.QAConfigurationManager.Config,
	                        item.TranslationDocument.TranslationEnv.NonTranslatableManager,
	                        item.TranslationDocument.TranslationEnv.VeldeViklationManager, null, null, null);

	                    provider.BatchProcessSegment(unit, ((Document)item.TranslationDocument).Name, item.TranslationDocument.DocumentGuid, qaEnv, 
	                        null, null, BatchCheckType.InfoCollecting);
					}
					stepProgress(false);
					if (cancelled)
						break;
				}
				
				// In the second phase, we call a method which finishes the job for any segment
				if (!cancelled) 
				{
					// The second phase walks the same scope again from the start; it only happens
					// if the first phase was not cancelled.
					scopeManager.Restart();
					scopeManager.SuppressUndo(false);
					foreach (ScopeManager.ScopeItem item in scopeManager)
					{
						CheckableUnit unit = new CheckableUnit(item.SourceSegment, item.TargetSegment, CommentOf(item), item.Decoration.MaxLengthChars, item.RowID);
						SegmentInfoCollection errors = new SegmentInfoCollection();
						SegmentInfoCollection warnings = new SegmentInfoCollection();
						foreach (ISegmentBatchProvider provider in batchProvidersToRun)
						{
							if (!provider.Enabled)
								continue;
							
	                        QAEnvironment qaEnv = new QAEnvironment(
	                            item.TranslationDocument.TranslationEnv.LanguagePair,
	                            item.TranslationDocument.TranslationEnv.QAConfigurationManager.Config,
	                            item.TranslationDocument.TranslationEnv.NonTranslatableManager,
	                            item.TranslationDocument.TranslationEnv.VeldeViklationManager, null, null, null);

	                        provider.BatchProcessSegment(unit, ((Document)item.TranslationDocument).Name, item.TranslationDocument.DocumentGuid, qaEnv,
	                            errors, warnings, BatchCheckType.Processing);
						}

						// Old findings are read from the row so findings of providers that did
						// not run are preserved by the merge.
						DocumentAccessor accessor = item.TranslationDocument.Accessor;
						accessor.SetErrors(item.RowIndex, MergeOldAndNewSegmentInfos(accessor.GetErrors(item.RowIndex), errors));
						accessor.SetWarnings(item.RowIndex, MergeOldAndNewSegmentInfos(accessor.GetWarnings(item.RowIndex), warnings));
						stepProgress(false);
						if (cancelled)
							break;
					}
				}

				// Now finish providers
				foreach (ISegmentBatchProvider provider in batchProvidersToRun)
				{
					if (!provider.Enabled)
						continue;

	                provider.FinishBatchOperation();
				}
			}

			successful = !cancelled;
		}
		
		private void PerformBatchCheckingDocStart(TranslationDocument doc, int segmentCount, IDocumentInfo documentInfo)
		{
			setMaxProgress(segmentCount);
			updateProgressLabelText(((Document)doc).Name);
			resetProgress(false);
		}

        /// <summary>
        /// Adds the items of a collection to another one, skipping the duplicates within the source collection.
        /// </summary>
        static void addNonDuplicates(SegmentInfoCollection from, SegmentInfoCollection to)
        {
            // Duplicates are removed only within the incoming collection; an item already present
            // in the target can still be added again.
            SegmentInfoCollection tmpList = new SegmentInfoCollection();
            for (int i = 0; i != from.Count; i++)
            {
                bool found = false;
                for (int j = 0; j != tmpList.Count; j++)
                    if (tmpList[j].Equals(from[i]))
                    {
                        found = true;
                        break;
                    }
                if (!found)
                    tmpList.Add(from[i]);
            }
            for (int i = 0; i != tmpList.Count; i++)
                to.Add(tmpList[i]);
        }

        /// <summary>
        /// The TM Check function.
        /// </summary>
        private void PerformTMCheckingInBackground() 
        {
            isTMCheckRunning = true;
            successful = true;

            NonTranslationManager nonTranslations = null;
            VeldeViklationManager veldeViklations = null;

            ProjectDocument currDoc = RentaZoApp.Instance.CurrentProject;
            if (currDoc != null)
            {
                string firstTargetLanguageCode = currDoc.ProjectInfo.CoreInfo.TargetLangCodes[0];
                nonTranslations = currDoc.TranslationEnvironments[firstTargetLanguageCode].NonTranslatableManager;
                veldeViklations = currDoc.TranslationEnvironments[firstTargetLanguageCode].VeldeViklationManager;
            }

            foreach (ISegmentBatchProvider provider in batchProvidersToRun) 
            {
                if(!provider.Enabled)
                    continue;
                provider.InitBatchOperation();
            }

            resetProgress(true);
            updateProgressLabelText(tmInfo.Name);
            // Two passes over all TM entries, so the total is twice AllCount while each pass
            // counts AllCount.
            setMaxProgressForAll(tmDirectEditHandler.AllCount * 2);	// 2 phases!
            setMaxProgress(tmDirectEditHandler.AllCount);

            tmErrors = new SegmentInfoCollection();
            tmWarnings = new SegmentInfoCollection();

            try 
            {
                for (int i = 0; i < tmDirectEditHandler.AllCount; i++) 
                {
                    // read an entry
                    IQueryWindowItem queryItem = TMDirectEditHelper.ReadTMEntry(tmDirectEditHandler, i, true);
                    // Row Ids are rebuilt for each read entry in the same layout as
                    // CheckTMEntry so findings can be traced back to the entry index.
                    CheckableUnit unit = new CheckableUnit(queryItem.Entry.SourceSegment, queryItem.Entry.TargetSegment,
                        new Guid(i, (short)(queryItem.Key >> 16), (short)(queryItem.Key & 65535), new byte[8]));
                    
                    // now call the batch jobs init function for TM check providers
                    for (int p = 0; p < batchProvidersToRun.Length; p++) 
                    {
                        if(!batchProvidersToRun[p].Enabled)
                            continue;
                        QAEnvironment qaEnv = new QAEnvironment(tmInfo.LanguagePair, batchProviderConfigs[p] as QAConfigurations, nonTranslations, veldeViklations, null, null, null);
                        batchProvidersToRun[p].BatchProcessSegment(unit, tmInfo.Name, Guid.Empty, qaEnv, null, null, BatchCheckType.InfoCollecting);
                    }
                    stepProgress(false);
                    if (cancelled)
                        break;
                }

                if (!cancelled) 
                {
	                resetProgress(false);

	                // 2nd phase - do checking segment by segment and store errors in the list
	                tmDirectEditHandler.QueryWindowBeginIndex = 0;
	                for (int i = 0; i < tmDirectEditHandler.AllCount; i++) 
	                {
		                // read an entry
		                IQueryWindowItem queryItem = TMDirectEditHelper.ReadTMEntry(tmDirectEditHandler, i, true);
		                CheckableUnit unit = new CheckableUnit(queryItem.Entry.SourceSegment, queryItem.Entry.TargetSegment,
		                    new Guid(i, (short)(queryItem.Key >> 16), (short)(queryItem.Key & 65535), new byte[8]));

		                // now call the batch jobs run function for TM check providers	
		                for (int p = 0; p < batchProvidersToRun.Length; p++) 
		                {
			                // New collections per provider keep each provider's findings separate
			                // before they are deduplicated into the shared lists.
			                SegmentInfoCollection warnings = new SegmentInfoCollection();
			                SegmentInfoCollection errors = new SegmentInfoCollection();
                            if(!batchProvidersToRun[p].Enabled)
                                continue;
                            QAEnvironment qaEnv = new QAEnvironment(tmInfo.LanguagePair, batchProviderConfigs[p] as QAConfigurations, nonTranslations, veldeViklations, null, null, null);
			                batchProvidersToRun[p].BatchProcessSegment(unit, tmInfo.Name, Guid.Empty, qaEnv, errors, warnings, BatchCheckType.Processing);
			                addNonDuplicates(warnings, tmWarnings);
			                addNonDuplicates(errors, tmErrors);
		                }
		                stepProgress(false);
		                // The second pass stops once more than 10000 errors and warnings have been
		                // collected in total.
		                if (tmErrors.Count + tmWarnings.Count > 10000 || cancelled)		// too many messages
			                break;
	                }
                }
            } 
            catch 
            {
                successful = false;
                throw;
            } 
            finally 
            {
                // and finalize all steps
                try 
                {
	                foreach (ISegmentBatchProvider provider in batchProvidersToRun) 
	                {
                        if (!provider.Enabled)
                            continue;
		                provider.FinishBatchOperation();
	                }
                } 
                catch {}

                isTMCheckRunning = false;
                if(cancelled)
                    successful = false;
            }
        }
		#endregion

		#region Segment info merge
		/// <summary>
		/// Merges the old and new segment infos - replaces one provider's segmentinfos with the new that comes from the provider 
		/// </summary>
		/// <param name="olds">The olds.</param>
		/// <param name="news">The news.</param>
		/// <returns></returns>
		public SegmentInfoCollection MergeOldAndNewSegmentInfos(SegmentInfoCollection olds, SegmentInfoCollection news)
		{
			// Merge receives the IDs of every provider that was selected to run, including
			// disabled ones, so their old findings are replaced even when they produced nothing
			// new.
			return SegmentInfoCollection.Merge(olds, news, infoProvidersRunned);
		}

		/// <summary>
		/// Merges a row's current findings (the document's SegmentCheckInfo lists) with the new
		/// findings of the providers that ran, as the SegmentInfoCollection overload does: a
		/// finding of a provider that ran is kept only where it was found again.
		/// </summary>
		private List<SegmentCheckInfo> MergeOldAndNewSegmentInfos(IEnumerable<SegmentCheckInfo> olds, SegmentInfoCollection news)
		{
			List<SegmentCheckInfo> merged = new List<SegmentCheckInfo>();
			foreach (SegmentInfo ni in news)
			{
				if (!olds.Any(oi => (int)oi.GeneratorId == ni.GeneratorId && oi.Code == ni.Code))
					merged.Add(new SegmentCheckInfo((ErrorWarningProviderID)ni.GeneratorId, ni.Code, 0, ni.ProblemName, ni.ProblemName));
			}
			foreach (SegmentCheckInfo oi in olds)
			{
				if (!infoProvidersRunned.Contains((int)oi.GeneratorId)
					|| news.Cast<SegmentInfo>().Any(ni => (int)oi.GeneratorId == ni.GeneratorId && oi.Code == ni.Code))
					merged.Add(oi);
			}
			return merged;
		}

		/// <summary>
		/// The row's comments as one text (the older status held a single comment).
		/// </summary>
		private static string CommentOf(ScopeManager.ScopeItem item)
		{
			return string.Join(Environment.NewLine, item.Decoration.Comments.Where(c => !c.IsDeleted).Select(c => c.Text));
		}
		#endregion
        
        public void GetSegmentIndexes(Guid segmentId, Guid documentId, out short docIndex, out int segmentIndex)
        {
            segmentIndex = docIndex = -1;
            
			if (isTMCheckRunning) 
            {
				// return the segment's, that is the entry's index
                byte[] buffer = segmentId.ToByteArray();
				// While a TM check runs, the segment index is rebuilt from the four bytes of
				// the Guid's first field, which ToByteArray stores little-endian; e.g. index 300
				// gives bytes 0x2C, 0x01, 0x00, 0x00 and 0x01 * 256 + 0x2C = 300.
				segmentIndex = (Convert.ToInt32(buffer[3]) << 24) + (Convert.ToInt32(buffer[2]) << 16)
					+ (Convert.ToInt32(buffer[1]) << 8) + Convert.ToInt32(buffer[0]);
				// For the TM's index, simply return 0
				docIndex = 0;
				return;
			}

			// We should get the project doc to find the document by its Guid
			if (RentaZoApp.Instance.CurrentProject == null)
                throw new InvalidOperationException("Can not find segment if no project is openned!");

            // We should find out if the document is open (it should be, since we're checking!)
            TranslationDocument doc = RentaZoApp.Instance.CurrentProject.GetDocumentOrViewById(documentId, false, false);
            if(doc == null)
                throw new InvalidOperationException("Translation document should be openned to perform this action! (If function is called prom a provider during check, document is openned.)");
			
            // find out the docindex if needed
			docIndex = -1;

            // find an unused index (unused hash key) - how many project documents we have...
			foreach (KeyValuePair<short, Guid> kvp in docIdxIdMapping)
				if (kvp.Value == documentId)
				{
					docIndex = kvp.Key;
					break;
				}

			// If we have no such doc, add a new one (use docIdxIdMappingIdx as the next free key)
			if (docIndex == -1)
			{
				// Keys start at 1 and only grow for the lifetime of the singleton; a short key
				// wraps after 32767 documents.
				docIndex = ++docIdxIdMappingIdx;
				docIdxIdMapping.Add(docIndex, documentId);
			}

            segmentIndex = doc.GetSegmentIndexBySegmentId(segmentId);
        }

        public Segment GetSegmentByIndexes(short docIndex, int segmentIndex, bool source)
        {
            if (isTMCheckRunning) 
            {
                // The bound test allows segmentIndex equal to AllCount.
                if (segmentIndex > tmDirectEditHandler.AllCount || segmentIndex < 0)
                    throw new ArgumentException("Segment index is out of bounds.", "segmentIndex");
            }

			if (!isTMCheckRunning && RentaZoApp.Instance.CurrentProject == null)
                throw new InvalidOperationException("Can not find segment if no project is openned!");

            
            if(isTMCheckRunning && tmDirectEditHandler == null)
                throw new InvalidOperationException("Can not find a TM entry if TM direct edit handler is not initialized!");

            // if tm check, read the view row - which is the entry's index exactly
            if (isTMCheckRunning) 
            {
                if (source)
                    return TMDirectEditHelper.ReadTMEntry(tmDirectEditHandler, segmentIndex, true).Entry.SourceSegment;
                return TMDirectEditHelper.ReadTMEntry(tmDirectEditHandler, segmentIndex, true).Entry.TargetSegment;
            }

			// We should find out the document from the index and find it by its Guid
			Guid docId = Guid.Empty;

            // find the doc id, that belongs to the document index
			if (!docIdxIdMapping.TryGetValue(docIndex, out docId))
                throw new InvalidOperationException("Translation document should be openned to perform this action! (If function is called prom a provider during check, document is openned.)");

            // We should find out if the document is open (it should be, since we're checking!)
            TranslationDocument doc = RentaZoApp.Instance.CurrentProject.GetDocumentOrViewById(docId, false, false);
            if(doc == null)
                throw new InvalidOperationException("Translation document should be openned to perform this action! (If function is called prom a provider during check, document is openned.)");

			// The bound test allows segmentIndex equal to ViewRowCount.
			if (segmentIndex > doc.ViewRowCount || segmentIndex < 0)
				throw new ArgumentException("Segment index is out of bounds.", "segmentIndex");

            // read the TU - system won't allow reading the source of a target or vice versa
            if (source)
                return doc[segmentIndex].Source;
            return doc[segmentIndex].Target;
        }

        #region CheckableUnit
        /// <summary>
        /// Implementation of the ISegmentInfoCheckableUnit interface. Elements can be checked using the checking engine, and this implementation can carry them
        /// to the providers.
        /// </summary>
        class CheckableUnit : ISegmentInfoCheckableUnit 
        {
			Segment source;
			Segment target;
			string comment;
            int maxLength;
			Guid rowId;

			/// <summary>
			/// Identifies the pair: the row's Id, or for a TM entry its index and key.
			/// </summary>
			public Guid RowId
			{
				get {return rowId;}
			}

			public Segment Source 
			{
				get {return source;}
			}

			public Segment Target 
			{
				get {return target;}
			}

            /// <summary>
            /// Gets the comment.
            /// </summary>
            /// <value>The comment.</value>
			public string Comment 
			{
				get {return comment;}
			}

			/// <summary>
			/// Gets the max length of the segment pair.
			/// </summary>
			/// <value>The max length.</value>
            public int MaxLength 
			{
				get {return maxLength;}
			}

            /// <summary>
            /// Creates a checkable unit using all aspects.
            /// </summary>
            /// <param name="source"></param>
            /// <param name="target"></param>
            /// <param name="comment"></param>
            /// <param name="maxLength"></param>
            public CheckableUnit(Segment source, Segment target, string comment, int maxLength, Guid rowId) 
            {
                this.source = source;
                this.target = target;
                this.rowId = rowId;

                this.comment = comment;
                this.maxLength = maxLength;
            }

            public CheckableUnit(Segment source, Segment target, Guid rowId) 
            {
                this.source = source;
                this.target = target;
                this.rowId = rowId;

                this.comment = null;
                // -1 marks that no maximum length applies, as for TM entries which carry no
                // segment status.
                this.maxLength = -1;
            }
        }
        #endregion
	}
}
