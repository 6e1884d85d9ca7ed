/*
 * Keeps the QA errors and warnings for either project documents or a translation memory, filters
 * what is shown, re-runs QA on one edited TM entry and produces reports. The shown list is a cache
 * built lazily from the full list by the ignored and warning filters. Those filter setters,
 * ResetShownSegmentInfos and a successful RecheckTMEntry clear that cache, and each of them raises
 * ResolveDocument_DataChanged. RecheckTMEntry packs the entry index into a Guid that getTMEntry
 * later unpacks, so TM infos lead back to their entries. ExportReport writes only the shown infos
 * to an HTML file. GetReportData builds structured data from all infos, grouped by document and
 * translator for a project or kept as one list for a TM.
 */
using RentaZo.Application;
using RentaZo.Controls.ResFx;
using RentaZo.Languages;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.Reports.QA;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using RentaZo.QAInterfaces;
using RentaZo.QA;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.VeldeViklation;
using RentaZo.TranslationEnvironment.QA;
using System.Windows.Forms;
using RentaZo.Common.Data;
using RentaZo.Common;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Project.Reports;
using RentaZo.Project.QAReports;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Termbase.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Project.ProjectOperations;
using RentaZo.CoreStructures;
using RentaZo.Muse.Common;
using Bridarix.Utils.WebTools;
using RentaZo.Common.ResFx;
using RentaZo.Common.Model;

namespace RentaZo.Project.TabDocuments.SegmentInfoListing
{
    /// <summary>
    /// Provides report data through GetReportData; the base TM-resolve flag chooses between TM and
    /// project work, read as IsTMResolve in ExportReport and as isTMResolve in GetReportData.
    /// </summary>
    public class ResolveErrorWarningDocument : SegmentInfoListDocument, IQAReportDataProvider
    {
        private bool onlyErrors;
        /// <summary>
        /// Both filters start on, so a new document shows every info until ShowIgnored or
        /// ShowWarnings is set to false.
        /// </summary>
        private bool showIgnored = true;
        private bool showWarnings = true;

        private Dictionary<string, string> errorCodes = new Dictionary<string, string>();
        private Dictionary<string, string> projectDetails = new Dictionary<string, string>();

        /// <summary>
        /// Scope whose documents getAllCheckedDocumentsAndTranslators lists as checked in the
        /// project report; while it is null that method returns empty lists.
        /// </summary>
        internal ScopeManager.ManualScopeDefinition ScopeForRefresh;

        /// <summary>
        /// Raised when the infos the document shows change (a filter set, the shown list reset); the older
        /// ResolveErrorWarningControl fills its list again on it.
        /// </summary>
        public event ResolveErrorWarningDocument_DataChanged ResolveDocument_DataChanged;

        /// <summary>
        /// The TM entries edited here and not committed yet (key: entry index), for the older ResolveErrorWarningControl,
        /// which clears them when it closes.
        /// </summary>
        internal Dictionary<int, QARunController.TMHistoryEntry> TMHistory
        {
            get { return tmHistory; }
        }

        /// <summary>
        /// Raises ResolveDocument_DataChanged with empty arguments; with no subscribers nothing
        /// happens.
        /// </summary>
        private void onDataChanged()
        {
            if (ResolveDocument_DataChanged != null)
                ResolveDocument_DataChanged(this, EventArgs.Empty);
        }

        public ResolveErrorWarningDocument()
        {
        }

        /// <summary>
        /// Always returns the localized caption; the setter discards any value assigned.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return RentaZoResourceManager.Instance.GetQAString("ResolveErrorsWarnings.Caption", null);
            }
            set
            {
            }
        }

        public bool OnlyErrors
        {
            get { return onlyErrors; }
            set { onlyErrors = value; }
        }

        public bool IncludeLockedRows { get; set; }

        /// <summary>
        /// Setting this drops the cached shown list and raises the change event, so the next read
        /// of ShownSegmentInfos filters the full list again with the new value.
        /// </summary>
        internal bool ShowIgnored
        {
            get { return showIgnored; }
            set
            {
                showIgnored = value;
                shownSegmentInfos = null;
                onDataChanged();
            }
        }

        /// <summary>
        /// Write-only; like ShowIgnored it clears the cache and notifies listeners, and false hides
        /// every info of warning type, ignored or not.
        /// </summary>
        internal bool ShowWarnings { set { showWarnings = value; shownSegmentInfos = null; onDataChanged(); } }

        /// <summary>
        /// Lazily builds and caches the filtered list from segmentcheckDisplayInfos, keeping the
        /// full list's order, until something sets the cache back to null. An info is dropped if it
        /// is ignored while showIgnored is false, or if it is a warning while showWarnings is
        /// false, so an error that is not ignored is always shown. Example: with showIgnored true
        /// and showWarnings false, an ignored error stays and an unignored warning goes.
        /// </summary>
        internal override SortableBindingList<SegmentCheckDisplayInfo> ShownSegmentInfos
        {
            get
            {
                if (shownSegmentInfos == null)
                {
                    shownSegmentInfos = new SortableBindingList<SegmentCheckDisplayInfo>();
                    foreach (SegmentCheckDisplayInfo info in segmentcheckDisplayInfos)
                    {
                        bool skip = false;
                        if (!showIgnored && info.Ignore)
                        {
                            skip = true;
                        }
                        if (!showWarnings && info.InfoType == SegmentCheckDisplayInfo.SegmentCheckType.Warning)
                        {
                            skip = true;
                        }
                        if (!skip)
                        {
                            shownSegmentInfos.Add(info);
                        }
                    }
                }

                return shownSegmentInfos;
            }
        }

        /// <summary>
        /// Runs QA again on the TM entry at idx and merges the new results into the full info list,
        /// returning true only when that merge changed the list; the results are also stored,
        /// errors before warnings, in SegmentInfosForTMEntries under the entry's 1-based row
        /// number.
        /// </summary>
        public bool RecheckTMEntry(int idx)
        {
            ProjectDocument projectDocument = ClientApplication.Instance.CurrentProjectDocument;
            // The QA configuration is taken for the TM's target language.
            QAConfigurations configs = QARunController.GetQAConfigForTM(projectDocument, tmInfo.LanguagePair.Target);
            EditedTMEntry entry = GetTMEntry(idx);

            // Packs idx into the Guid's first int and the entry key's high and low 16 bits into
            // the two shorts; getTMEntry reads idx back from the first four bytes. Example: idx 5
            // and key 0x00012345 give components 5, 0x0001 and 0x2345.
            Guid segmentId = new Guid(idx, (short)(entry.Entry.Key >> 16), (short)(entry.Entry.Key & 0xffff), new byte[8]);
            // The unit is marked as coming from the TM and carries idx as its index, with an empty
            // tag definition.
            CheckableUnit checkableUnit = new CheckableUnit(entry.Entry.SourceSegment, entry.Entry.TargetSegment, null, -1, segmentId, null, TagDefinition.CreateEmpty(), idx, CheckableUnit.UnitSources.TM, null, null, null);
            List<SegmentCheckInfo> qaResults = new List<SegmentCheckInfo>(), qaWarnings = new List<SegmentCheckInfo>();

            TranslationEnvironment.NonTranslatable.NonTranslationManager nonTransMgr = null;
            VeldeViklationManager veldeViklationManager = null;
            ProjectDocument projDoc = ClientApplication.Instance.CurrentProjectDocument;
            QAEnvironment qaEnvironment;
            RentaZo.QA.QAConfigurationManager quickQAConfigManager = null;
            // Without an open project the non-translatable, VeldeViklation and QA configuration
            // managers stay null and the QA environment is built without them; with one, they come
            // from the environment of the project's first target language.
            if (projDoc != null)
            {
                string lang = projDoc.ProjectInfo.CoreInfo.TargetLangCodes[0];
                TranslationEnvironment.TranslationEnvironment env = projDoc.TranslationEnvironments[lang];
                nonTransMgr = env.NonTranslatableManager;
                veldeViklationManager = env.VeldeViklationManager;
                quickQAConfigManager = env.QAConfigurationManager;
            }

            // The termbase lookup provider is disposed as soon as the segment is processed, so
            // qaEnvironment is not used after this block.
            using (QATBLookupProvider tbProvider = new QATBLookupProvider())
            {
                qaEnvironment = new QAEnvironment(tmInfo.LanguagePair, configs, nonTransMgr, veldeViklationManager, tbProvider, null, quickQAConfigManager);
                // Fills qaResults with errors and qaWarnings with warnings for this single unit.
                QASegmentCheckService.QAService.ProcessSegment(checkableUnit, qaEnvironment, ref qaResults, ref qaWarnings, false);
            }

            List<SegmentCheckDisplayInfo> errorInfos = new List<SegmentCheckDisplayInfo>();
            List<SegmentCheckDisplayInfo> warningInfos = new List<SegmentCheckDisplayInfo>();
            foreach (SegmentCheckInfo info in qaResults)
            {
                // Each display info carries the packed Guid as its row ID, so getTMEntry can find
                // the entry again later.
                errorInfos.Add(new SegmentCheckDisplayInfo(info, segmentId, "", "", Guid.Empty, entry.Entry.Key, SegmentCheckDisplayInfo.SegmentCheckType.Error, false));
            }
            foreach (SegmentCheckInfo info in qaWarnings)
            {
                warningInfos.Add(new SegmentCheckDisplayInfo(info, segmentId, "", "", Guid.Empty, entry.Entry.Key, SegmentCheckDisplayInfo.SegmentCheckType.Warning, false));
            }
            List<SegmentCheckDisplayInfo> resultInfos = new List<SegmentCheckDisplayInfo>();
            resultInfos.AddRange(errorInfos);
            resultInfos.AddRange(warningInfos);

            // Entry keys are 0-based while displayed row numbers are 1-based, so key 7 shows as
            // row 8; the same offset is undone with DiplayedRowNumber - 1 elsewhere.
            int tmRow = entry.Entry.Key + 1;
            SegmentInfosForTMEntries[tmRow] = resultInfos;

            int firstIndex = -1;
            int lastIndex = -1;
            // Finds the first index showing this row and the first index after it, which assumes
            // all infos for one row sit next to each other.
            for (int i = 0; i != segmentcheckDisplayInfos.Count; ++i)
            {
                if (firstIndex == -1 && segmentcheckDisplayInfos[i].DiplayedRowNumber == tmRow)
                    firstIndex = i;
                if (firstIndex != -1 && segmentcheckDisplayInfos[i].DiplayedRowNumber != tmRow)
                {
                    lastIndex = i;
                    break;
                }
            }
            // If the row's infos run to the end of the list, or the row has none, the end of the
            // range is the end of the list. A row with none also starts there, so its infos are
            // appended.
            if (lastIndex == -1)
                lastIndex = segmentcheckDisplayInfos.Count;
            if (firstIndex == -1)
                firstIndex = lastIndex;

            // Both lists are merged into the same range; |= keeps the result true if either call
            // reports a change.
            bool changed = ResolveErrorWarningControlEx.AddNewItemsFromList(errorInfos, segmentcheckDisplayInfos, firstIndex, lastIndex);
            changed |= ResolveErrorWarningControlEx.AddNewItemsFromList(warningInfos, segmentcheckDisplayInfos, firstIndex, lastIndex);
            // When nothing changed, the cached shown list is kept and listeners are not notified.
            if (!changed)
                return false;

            ResetShownSegmentInfos();
            
            return true;
        }

        /// <summary>
        /// Removes the info from the cached shown list only, without an event and without touching
        /// the full list; the cache must have been built by reading ShownSegmentInfos since the
        /// last reset, or this fails on a null list.
        /// </summary>
        internal void OnIgnored(SegmentCheckDisplayInfo i)
        {
            shownSegmentInfos.Remove(i);
        }

        /// <summary>
        /// Clears the cache and raises the event so listeners read a freshly filtered list.
        /// </summary>
        internal void ResetShownSegmentInfos()
        {
            shownSegmentInfos = null;
            onDataChanged();
        }

        /// <summary>
        /// Writes an HTML report of the infos that pass the current filters to filePath, creating
        /// its folder first and replacing any existing file.
        /// </summary>
        public void ExportReport(string filePath)
        {
            // Make sure the parent directory exists.
            string outputFolder = Path.GetDirectoryName(filePath);
            if (!Directory.Exists(outputFolder))
            {
                Directory.CreateDirectory(outputFolder);
            }
            
            // Compress the list of segment check display infos into segment check HTML infos.
            var htmlInfos = new List<SegmentCheckHtmlInfo>();
            // Reads ShownSegmentInfos, so infos hidden by the filters are left out of the export,
            // while GetReportData uses the full list.
            foreach (SegmentCheckDisplayInfo info in ShownSegmentInfos)
            {
                string targetSegment;
                // In TM mode RowId is the packed Guid from RecheckTMEntry, decoded by getTMEntry;
                // otherwise it is the segment ID of a row in the document given by DocumentId.
                if (IsTMResolve)
                {
                    EditedTMEntry tmEntry = getTMEntry(info.RowId);
                    targetSegment = HTMLEncodingHelper.EscapeHtmlAndPreserveSpaces(tmEntry.Entry.TargetSegment.FinalTextWithTags());
                }
                else
                {
                    int index;
                    TranslationRow row = GetDocById(info.DocumentId).GetRowBySegmentId(info.RowId, out index);
                    targetSegment = HTMLEncodingHelper.EscapeHtmlAndPreserveSpaces(row.Target.FinalTextWithTags());
                }

                // The row index is passed 0-based, one less than the displayed row number.
                htmlInfos.Add(new SegmentCheckHtmlInfo(
                    info.SegmentCheckInfo, info.DocumentName,
                    info.InfoType == SegmentCheckDisplayInfo.SegmentCheckType.Error, targetSegment,
                    info.DiplayedRowNumber - 1, info.Ignore));
            }
            
            using (FileStream targetStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                string css = RentaZo.Project.ProjectOperations.ResolveErrorsWarnings.ResolveReportHelper.GetReportCss();
                string body = new HtmlQAReportBuilder(htmlInfos).EmitQAReport();
                string headerSuffix = "";
                // The writer is disposed first, flushing the UTF-8 text into the stream before the
                // outer using closes the file.
                using (StreamWriter writer = new StreamWriter(targetStream, System.Text.Encoding.UTF8))
                {
                    writer.Write(HtmlQAReportBuilder.EmbedReportInHtml(body, css, headerSuffix));
                }
            }
        }

        public QAReportData GetReportData(bool separateReportsPerTranslator, bool skipErrorsWarningsOfNotAssignedDocuments)
        {
            if (!isTMResolve)
                return getProjectQAReportData(separateReportsPerTranslator);
            else
                return getTranslationMemoryQAReportData();
        }

        /// <summary>
        /// Builds report data from every info in the full list, not only the shown ones. The infos
        /// go into lists keyed by translator name when separateReportsPerTranslator is true, and
        /// all under the single key "all" otherwise.
        /// </summary>
        private ProjectQAReportData getProjectQAReportData(bool separateReportsPerTranslator)
        {
            // Group by document ID, so that we can get the project document from TPM just once per document, allowing
            // it to refresh and reload every fileset just once per document.
            HashSet<string> translatorsWithDocErrors = new HashSet<string>();
            // translatorsWithDocErrors collects every translator of a document that has at least
            // one info, plus the translators of rows' slices; it later marks which assigned
            // translators have results.
            Dictionary<string, List<ProjectSegmentCheckReportInfo>> qaResults = new Dictionary<string, List<ProjectSegmentCheckReportInfo>>();
            string allCategory = "all";
            if (!separateReportsPerTranslator)
            {
                qaResults.Add(allCategory, new List<ProjectSegmentCheckReportInfo>());
            }
            foreach (var resultsWithDocumentGuid in segmentcheckDisplayInfos.GroupBy(err => err.DocumentId))
            {
                // By document ID.
                var document = ClientApplication.Instance.CurrentProjectDocument.GetTranslationDocumentOrViewInfo(resultsWithDocumentGuid.Key);
                // Infos whose document the project no longer resolves are left out of the report.
                if (document == null)
                    continue;
                bool isMulticheckoutDocument;
                var translatorNames = getTranslatorNames(document, out isMulticheckoutDocument);
                
                translatorNames.ForEach(n => translatorsWithDocErrors.Add(n));

                // Get all results of the current translation document.
                using (var activeDocumentScope = new TranslationDocumentScope(document,  ClientApplication.Instance.CurrentProjectDocument, false))
                {
                    foreach (SegmentCheckDisplayInfo info in resultsWithDocumentGuid)
                    {
                        // DiplayedRowNumber is 1-based, so row 12 is read at unfiltered, unsorted
                        // index 11.
                        TranslationRow row = activeDocumentScope.Document.GetRowNoFilterSort(info.DiplayedRowNumber - 1);
                        var reportInfo = new ProjectSegmentCheckReportInfo(
                            row.Source, row.Target, info.DiplayedRowNumber, info.SegmentCheckInfo,
                            info.InfoType == SegmentCheckDisplayInfo.SegmentCheckType.Error ? SegmentCheckReportInfo.InfoType.Error : SegmentCheckReportInfo.InfoType.Warning,
                            info.Ignore, row.Decoration.MatchRate, row.Decoration.InsertedMatch, 
                            info.DocumentId, info.DocumentName, info.DocLangCode);

                        IDocumentSliceInfo sliceInfo = activeDocumentScope.Document.Accessor.GetSliceInfoForRow(info.RowId);
                        string translatorName;
                        // A document with no names gives no translator and one name gives that
                        // name. Several names give null in a multi-checkout document and otherwise
                        // one group label built from all names joined by commas. Example: names A
                        // and B outside multi-checkout give the label formatted with "A, B".
                        if (translatorNames.Count == 0)
                            translatorName = null;
                        else if (translatorNames.Count == 1)
                            translatorName = translatorNames[0];
                        else
                            translatorName = isMulticheckoutDocument ? null : string.Format(RentaZoResourceManager.Instance.GetString("QAReportGenerator.GroupSourcing"), string.Join(", ", translatorNames));
                        // A non-empty translator on the row's slice overrides that choice and is
                        // counted as having results.
                        if (sliceInfo != null)
                        {
                            if (!string.IsNullOrEmpty(sliceInfo.TranslatorName))
                            {
                                // In a multi-check out doc, the assigned user names contain all translators who can check
                                // out a row.
                                translatorsWithDocErrors.Add(sliceInfo.TranslatorName);
                                translatorName = sliceInfo.TranslatorName;
                            }
                        }
                        if (separateReportsPerTranslator)
                        {
                            // Infos with no translator name are left out of the per-translator
                            // reports, though they are kept in the "all" list.
                            if (!string.IsNullOrEmpty(translatorName))
                            {
                                if (!qaResults.ContainsKey(translatorName))
                                {
                                    qaResults.Add(translatorName, new List<ProjectSegmentCheckReportInfo>());
                                }
                                qaResults[translatorName].Add(reportInfo);
                            }
                        }
                        else
                        {
                            qaResults[allCategory].Add(reportInfo);
                        }
                    }
                }
            }

            var allCheckedDocsAndTranslators = getAllCheckedDocumentsAndTranslators();
            // Maps each translator assigned to a checked document to whether any of their
            // documents or slices produced an info.
            Dictionary<string, bool> isAssignedDictionary = allCheckedDocsAndTranslators.Item2.ToDictionary(t => t, t => translatorsWithDocErrors.Contains(t));

            // The project size counts the documents, segments and words of every translation
            // document in the project, not only the checked scope.
            var result = new ProjectQAReportData(
                ClientApplication.Instance.CurrentProjectDocument.Name,
                getQAResourceNames(
                new HashSet<string>(from d in allCheckedDocsAndTranslators.Item1 select d.TargetLangCode)),
                getAddinNames(),
                getTBsUsedForQA(),
                ClientApplication.Instance.CurrentProjectDocument.ClientID,
                ClientApplication.Instance.CurrentProjectDocument.ProjectID,
                ClientApplication.Instance.CurrentProjectDocument.Domain,
                ClientApplication.Instance.CurrentProjectDocument.Subject,
                ClientApplication.Instance.CurrentProjectDocument.CreatedBy,
                ClientApplication.Instance.CurrentProjectDocument.CreationDate,
                ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.CoreInfo.SourceLangCode,
                ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.CoreInfo.TargetLangCodes,
                isAssignedDictionary,
                new ProjectQAReportData.ProjectSizeInfo(
                    ClientApplication.Instance.CurrentProjectDocument.ProjectInfo.NumOfDocuments,
                    ClientApplication.Instance.CurrentProjectDocument.TranslationInfos.Sum(d => d.AllSegmentCount),
                    ClientApplication.Instance.CurrentProjectDocument.TranslationInfos.Sum(d => d.AllWordCount)),
                allCheckedDocsAndTranslators.Item1,
                qaResults);
            return result;
        }

        /// <summary>
        /// Creates a TranslationMemoryQAReportData object containing all segment check results measured in
        /// the translation memory.
        /// </summary>
        /// <returns>A TranslationMemoryQAReportData object containing all segment check results measured in
        /// the translation memory.</returns>
        private TranslationMemoryQAReportData getTranslationMemoryQAReportData()
        {
            // Every info in the full list is included regardless of the show filters, each with
            // its entry's 1-based row number, the key plus one.
            List<TranslationMemorySegmentCheckReportInfo> checkReportInfos = new List<TranslationMemorySegmentCheckReportInfo>();
            foreach (SegmentCheckDisplayInfo info in segmentcheckDisplayInfos)
            {
                EditedTMEntry tmEntry = getTMEntry(info.RowId);
                TranslationMemorySegmentCheckReportInfo checkReportInfo = new TranslationMemorySegmentCheckReportInfo(
                    tmEntry.Entry.SourceSegment, tmEntry.Entry.TargetSegment, tmEntry.Entry.Key + 1, info.SegmentCheckInfo,
                    info.InfoType == SegmentCheckDisplayInfo.SegmentCheckType.Error ? SegmentCheckReportInfo.InfoType.Error : SegmentCheckReportInfo.InfoType.Warning,
                    info.Ignore, tmEntry.Entry.ProjectID, tmEntry.Entry.Document);
                checkReportInfos.Add(checkReportInfo);
            }

            // The QA resource names are still taken from the current project's assignments,
            // limited to the TM's target language.
            TranslationMemoryQAReportData res = new TranslationMemoryQAReportData(
                tmInfo.Name,
                getQAResourceNames(new HashSet<string>() { tmInfo.LangCodePair.TargetLangCode }),
                getAddinNames(),
                getTBsUsedForQA(),
                tmInfo.LangCodePair.SourceLangCode,
                tmInfo.LangCodePair.TargetLangCode,
                tmDirectEditHandler.GetAllCountStoredOnClient(),
                checkReportInfos);
            return res;
        }

        /// <summary>
        /// Returns the distinct names of QA settings resources assigned to any of the given target
        /// languages, joined by commas with no spaces; assignments whose resource info is not found
        /// are skipped, and no match gives an empty string.
        /// </summary>
        private string getQAResourceNames(HashSet<string> targetLangCodes)
        {
            HashSet<string> qaResourceNames = new HashSet<string>();
            foreach (string targetLang in ClientApplication.Instance.CurrentProjectDocument.QAConfigResources.GetAssigmentObjects())
            {
                if (targetLangCodes.Contains(targetLang))
                {
                    ResourceRef assignment = ClientApplication.Instance.CurrentProjectDocument.QAConfigResources.GetSingleResource(targetLang);
                    ResourceInfo resInfo = ClientResourceManager.Instance.GetResourceInfo(assignment.Url, "QASettings", assignment.Guid, false);
                    if (resInfo != null)
                    {
                        qaResourceNames.Add(resInfo.Name);
                    }
                }
            }
            return String.Join(",", qaResourceNames);
        }

        /// <summary>
        /// Friendly names of the QA add-ins enabled at call time, in the add-in manager's order.
        /// </summary>
        private List<string> getAddinNames()
        {
            List<string> addinNames = new List<string>();
            foreach (PluginDirector director in QAAddinManager.Instance.Plugins)
            {
                if (QAAddinManager.Instance.IsPluginEnabled(director.PluginID, false))
                {
                    addinNames.Add(director.FriendlyName);
                }
            }
            return addinNames;
        }

        /// <summary>
        /// Distinct names of the project's termbases that are not marked ExcludeFromQA.
        /// </summary>
        private List<string> getTBsUsedForQA()
        {
            return ClientApplication.Instance.CurrentProjectDocument.TBProjectInfos.Cast<TBProjectInfo>().Where(tb => !tb.ExcludeFromQA).Select(tb => tb.GlobalInfo.Name).Distinct().ToList();
        }

        /// <summary>
        /// Gets the names of translators of the <paramref name="docInfo"/> document. The returned list may be empty.
        /// </summary>
        /// <param name="docInfo">Translation doc info to get the list of translators for.</param>
        /// <param name="pendingFirstAccept">Set to true when the names are taken from the multi-user translator assignment
        /// of the document.</param>
        /// <returns></returns>
        private List<string> getTranslatorNames(ProjectTranslationDocumentInfo docInfo, out bool pendingFirstAccept)
        {
            pendingFirstAccept = false;
            if (docInfo.WorkflowInfo.MultiUserAssignmentInfo != null)
            {
                // Names come from the multi-user assignment with role 1000 only when its bidding
                // status is neither NotApplicable nor Pending; SingleOrDefault throws if more than
                // one assignment has that role.
                MultiUserAssignmentInfo assignmentInfo = docInfo.WorkflowInfo.MultiUserAssignmentInfo.SingleOrDefault(ai => ai.Role.Equals((ushort)1000));

                if (assignmentInfo != null &&
                    assignmentInfo.BiddingStatus != RentaZo.Networking.Common.ServerProject.BiddingStatus.NotApplicable &&
                    assignmentInfo.BiddingStatus != RentaZo.Networking.Common.ServerProject.BiddingStatus.Pending)
                {
                    pendingFirstAccept = true;
                    // Null names are dropped and the rest sorted, so the order does not depend on
                    // the assignment's order.
                    return assignmentInfo.AssignedUserNames.Where(u => u != null).OrderBy(n => n).ToList();
                }
            }

            // Otherwise the single translator name is used, and the list is empty when that name
            // is null or empty.
            var names = new List<string>();
            if (!string.IsNullOrEmpty(docInfo.TranslatorName))
                names.Add(docInfo.TranslatorName);
            return names;
        }

        /// <summary>
        /// Item1 lists each document in ScopeForRefresh that the project resolves, with its display
        /// name, target language and translators; Item2 is the union of those translators.
        /// </summary>
        private Tuple<List<ProjectQAReportData.DocumentWithTargetLang>, HashSet<string>> getAllCheckedDocumentsAndTranslators()
        {
            var assignedUsers = new HashSet<string>();
            var modifiedDocuments = new List<ProjectQAReportData.DocumentWithTargetLang>();
            if (ScopeForRefresh == null) // no scope was set on first run, if evaluated only in tm, this will remain null
                return new Tuple<List<ProjectQAReportData.DocumentWithTargetLang>, HashSet<string>>(modifiedDocuments, assignedUsers);
            foreach (IDocumentInfo i in ScopeForRefresh.DocumentInfos)
            {
                var document = ClientApplication.Instance.CurrentProjectDocument.GetTranslationDocumentOrViewInfo(i.DocumentGuid);
                if (document != null)
                {
                    bool pendingFirstAccept;
                    var translatorNames = getTranslatorNames(document, out pendingFirstAccept);
                    assignedUsers.UnionWith(translatorNames);
                    modifiedDocuments.Add(new ProjectQAReportData.DocumentWithTargetLang(i.DisplayName, i.TargetLangCode, i.DocumentGuid, translatorNames));
                }
            }
            return new Tuple<List<ProjectQAReportData.DocumentWithTargetLang>, HashSet<string>>(modifiedDocuments, assignedUsers);
        }

        /// <summary>
        /// Reverses the packing in RecheckTMEntry: Guid.ToByteArray stores the first int
        /// little-endian, so bytes 0 to 3 rebuild idx. Example: idx 261 gives bytes 0x05, 0x01, 0,
        /// 0 and 5 + (1 &lt;&lt; 8) = 261.
        /// </summary>
        private EditedTMEntry getTMEntry(Guid rowId)
        {
            byte[] bytes = rowId.ToByteArray();
            int rowIndex = (Convert.ToInt32(bytes[3]) << 24) + (Convert.ToInt32(bytes[2]) << 16) + (Convert.ToInt32(bytes[1]) << 8) + (Convert.ToInt32(bytes[0]));

            return GetTMEntry(rowIndex);
        }
    }
}
