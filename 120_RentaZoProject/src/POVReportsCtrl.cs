/*
 * Shows a project's saved reports as HTML and handles the page's links and radio buttons for them.
 * EmitHtml clears the per-render state and expands the "pov_reports" snippet, which calls back
 * into EmitSubSnippet and EmitAttSnippet for each named placeholder. Each list emitter fetches one
 * report kind from the report controller, newest first, and records every ReportInfo it lists in
 * reports so that Guid-bearing link ids can be resolved later. shownReports keeps the loaded
 * content of expanded reports across re-renders, and currentReportInfo and currentEditTimeRep pass
 * the last expanded report to placeholders expanded after it. Click handlers create, show or hide,
 * export or delete reports, or change the metric, then call RefreshInPage to render again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using static RentaZo.Common.HtmlSnippetBuilder;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Networking.Common;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs;
using RentaZo.Project.Dialogs.Reports;
using RentaZo.Project.LogicAndData;
using RentaZo.Project.LogicAndData.POVReports;
using RentaZo.Project.POVReports;
using RentaZo.Security;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils.WebTools;
using EditionTypes = RentaZo.Activator.Common.Edition.EditionTypes;
using Report = RentaZo.Project.POVReports.Report; // 120's older report store (LogicAndData.POVReports.Report) is built too

namespace RentaZo.Project
{
    internal class POVReportsCtrl : HtmlControl
    {
        /// <summary>
        /// Either a local ProjectDocument or a ServerProjectDocument; several branches below cast
        /// to one of these two types, depending on which check failed.
        /// </summary>
        private ProjectDocumentBase    projectDoc = null;
        /// <summary>
        /// Set once in the constructor from the source language of the current language pair, and
        /// passed unchanged to every HtmlReportBuilder call that takes it.
        /// </summary>
        private bool                   sourceLangIsCCJK = false;
        /// <summary>
        /// Read only by isPostTranslationAvailable, which compares it by enum order against the
        /// subscription and perpetual edition values.
        /// </summary>
        private EditionTypes           mqEditionType;
        /// <summary>
        /// The most recently expanded report seen during the current render, set by every list
        /// emitter that renders details. The editing-time spaces attribute emitters read it, so
        /// they rely on being expanded after emitReportsEditingTime has set it to an editing-time
        /// report.
        /// </summary>
        private ReportInfo             currentReportInfo;
        /// <summary>
        /// The per-language editing-time result of the last expanded editing-time report, read by
        /// emitEditingTimeDocuments; it is set, not cleared, by emitReportsEditingTime.
        /// </summary>
        private EditingTimeReport      currentEditTimeRep;

        private HtmlReportBuilder          htmlReportBuilder = new HtmlReportBuilder();
        /// <summary>
        /// The Words default only holds until the constructor reads the stored mode;
        /// HandleRadioClick changes it and writes it back to the same store.
        /// </summary>
        private ReportCalculationMode      reportCalcMode = ReportCalculationMode.Words;
        /// <summary>
        /// Every ReportInfo listed in the current render, in the order emitted. EmitHtml clears it
        /// and the list emitters refill it, so getReportInfoFromLinkId can only resolve reports
        /// that were on the last rendered page, unless forceUpdateReports has refilled it.
        /// </summary>
        private List<ReportInfo>           reports = new List<ReportInfo>();
        /// <summary>
        /// Expanded reports and their loaded content. Presence of a key decides both the Show/Hide
        /// link label and whether a list emitter renders the full report. It is not cleared between
        /// renders, so expanded reports stay open after a refresh.
        /// </summary>
        private Dictionary<ReportInfo, Report> shownReports = new Dictionary<ReportInfo, Report>();

        public POVReportsCtrl(Form parentForm, ProjectDocumentBase pdoc)
            : this(parentForm, pdoc, "povReports")
        {
        }

        public POVReportsCtrl(Form parentForm, ProjectDocumentBase pdoc, string id)
            : base(id)
        {
            // parentForm is declared in HtmlControl and is used here as the owner of every message
            // box and dialog.
            this.parentForm = parentForm;
            this.projectDoc = pdoc;
            // The CCJK flag depends only on the source language, so it is computed once rather
            // than per render.
            if(LanguageData.IsCCJK(pdoc.CurrentLanguagePair.Source))
            {
                this.sourceLangIsCCJK = true;
            }

            // The strongest activated edition sets which report sections are available to the
            // user.
            Edition mqEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.prRentaZo));

            if(mqEdition != null)
            {
                mqEditionType = mqEdition.EditionType;
            }
            else
            {
                mqEditionType = EditionTypes.LSP; // safety value
            }

            // Local projects keep the calculation mode in the project's state info. Server
            // projects and other documents use the user-wide application setting. HandleRadioClick
            // saves to the matching store.
            if (pdoc is ProjectDocument)
            {
                this.reportCalcMode = (ReportCalculationMode)((ProjectDocument)pdoc).ProjectInfo.StateInfo.OverviewReportCalculationMode;
            }
            else
            {
                this.reportCalcMode = (ReportCalculationMode)UserApplicationData.Instance.OverviewReportCalculationMode;
            }

            // Opens the newest analysis report for the current target language, loading its
            // content now so the first render shows it expanded. FirstOrDefault yields null when
            // there are no analysis reports, and nothing is expanded then.
            ReportInfo lastReportInfo = projectDoc.ReportController.ListAnalysisReports(projectDoc.CurrentTargetLangCode).OrderByDescending(rep => rep.Created).FirstOrDefault();
            if (lastReportInfo != null)
            {
                shownReports.Add(lastReportInfo, projectDoc.ReportController.GetReport(lastReportInfo));
            }
        }

        //-------------------------------------------------------------------------
        #region Various helpers
        //-------------------------------------------------------------------------

        private TReport getReportForLang<TReport>(Report report)
        {
            // With one target language selected, the report's entry for that language is returned.
            // Otherwise an aggregate over all the project's target languages is built on each
            // call.
            if (projectDoc.CurrentTargetLangCode != null)
            {
                return (TReport)report.ReportsByLang[projectDoc.CurrentTargetLangCode];
            }
            else
            {
                // Casting through object lets the aggregate's concrete type be cast to the generic
                // TReport; a type mismatch throws InvalidCastException at run time.
                return (TReport)(object)report.CreateAggregated(projectDoc.TargetLangCodes);
            }
        }

        /// <summary>
        /// Get corresponding ReportInfo object for given Link ID
        /// </summary>
        /// <param name="linkId">Link ID to convert ( e.g. 'lnkReportDelete_{00000000-1111-2222-3333-444444444444}'</param>
        /// <returns>The corresponding ReportInfo object, if found, or null otherwise</returns>
        private ReportInfo getReportInfoFromLinkId(string linkId)
        {
            // Scans to the first '_' and parses everything after it as a Guid. For
            // "lnkReportExport_…", the underscore sits at index 15, so the Guid text starts at
            // index 16. Both the "N" form written by getReportInfoTitle and the hyphenated form
            // built by OpenReport parse to the same Guid.
            int ign;

            for (ign = 0; linkId[ign] != '_'; ign++) { }
            // Searches only the reports list from the last render or forceUpdateReports, and
            // returns null when no listed report has that ID.
            return reports.Find(r => r.ID == new Guid(linkId.Substring(ign + 1)));
        }

        /// <summary>
        /// Builds one line of HTML for a report: its escaped name, then either a note about missing
        /// language data or the Show/Hide, Export and Delete links. Each link carries the report
        /// Guid in "N" form (32 hex digits, no hyphens) after an underscore, so
        /// getReportInfoFromLinkId can find the report again.
        /// </summary>
        private string getReportInfoTitle(ReportInfo reportInfo, bool isShowable = true)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(HTMLEncodingHelper.EscapeHtml(reportInfo.ToString()));

            // Only in the all-languages view (no current target language) is a report flagged when
            // it lacks any of the project's target languages. Such a report gets the note and no
            // action links at all.
            if (projectDoc.CurrentTargetLang == null && projectDoc.TargetLangCodes.Exists(projectLang => Array.IndexOf(reportInfo.Languages, projectLang) == -1))
            {
                sb.Append("&nbsp;<i>" + HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.NoDataForLanguage")) + "</i>");
            }
            else
            {
                // Change-track reports pass false, because no list emitter renders their details,
                // so a Show link would have nothing to expand.
                if (isShowable)
                {
                    // The label reflects the current state: Hide when the report is in
                    // shownReports, Show otherwise. The same link id toggles in
                    // handleShowHideReport.
                    sb.Append(string.Format("&nbsp;[<a href=\"#\" id=\"lnkReportShowHide_{0}\">{1}</a>]", reportInfo.ID.ToString("N"), shownReports.ContainsKey(reportInfo) ? HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.ReportInfo.Hide")) : HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.ReportInfo.Show"))));
                }
                sb.Append(string.Format("&nbsp;[<a href=\"#\" id=\"lnkReportExport_{0}\">{1}</a>]", reportInfo.ID.ToString("N"), HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.ReportInfo.Export"))));

                // The Delete link is left out only for server projects in subvendor mode; local
                // projects always get it.
                ServerProjectDocument serverProjectDoc = projectDoc as ServerProjectDocument;
                if (serverProjectDoc == null || !serverProjectDoc.IsSubvendorMode)
                {
                    sb.Append(string.Format("&nbsp;[<a href=\"#\" id=\"lnkReportDelete_{0}\">{1}</a>]", reportInfo.ID.ToString("N"), HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.ReportInfo.Delete"))));
                }
            }

            sb.Append("<br/>");

            return sb.ToString();
        }

        private bool isPostTranslationAvailable()
        {
            // True for ProSubscription and every edition ordered above it. ProPerpetual qualifies
            // only for a local ProjectDocument that is a Revision or AutomatedMTE project or a
            // local copy. For example, ProPerpetual with a ServerProjectDocument gives false.
            return mqEditionType >= EditionTypes.ProSubscription ||
                            (mqEditionType == EditionTypes.ProPerpetual &&
                            (projectDoc as ProjectDocument) != null
                            && (((ProjectDocument)projectDoc).ProjectInfo.CoreInfo.Type == ProjectType.Revision
                            || ((ProjectDocument)projectDoc).ProjectInfo.CoreInfo.Type == ProjectType.AutomatedMTE
                            || ((ProjectDocument)projectDoc).IsLocalCopyProject));
        }

        private bool isEditDistanceStatisticAvailable()
        {
            // Local projects always qualify; server projects only when the server at their URL
            // reports version 7.0.0 or later.
            return projectDoc as ProjectDocument != null
                || ((projectDoc as ServerProjectDocument != null) && ClientSessionManager.Instance.IsServerVersionMinimum(new Activator.Common.RentaZoVersion(7, 0, 0), ((ServerProjectDocument)projectDoc).ServerProjectDetailedInfo.ServerUrl));
        }

        private bool isEditTimeAvailable()
        {
            // Editing-time reports are offered only for local projects.
            return projectDoc as ProjectDocument != null;
        }

        #endregion

        //-------------------------------------------------------------------------
        #region Snippet processing (Emit Html)
        //-------------------------------------------------------------------------

        protected override string EmitHtml()
        {
            // Both collections must be emptied before the snippet is expanded. The list emitters
            // re-add every ReportInfo they show, and snippet variables left over from the previous
            // render would otherwise fill placeholders of reports no longer expanded.
            this.reports.Clear();
            this.snippetVars.Clear();
            return GetSnippet("pov_reports");
        }

        /// <summary>
        /// Called back during snippet expansion for each named sub-snippet; names not handled here
        /// fall through to the base control.
        /// </summary>
        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "metricsSelect")
            {
                return this.emitMetricsSelect();
            }
            else if (subPartName == "reportsProgress")
            {
                return this.emitReportsProgress();
            }
            else if (subPartName == "reportsAnalysis")
            {
                return this.emitReportsAnalysis();
            }
            else if (subPartName == "reportsChangeTrack")
            {
                return this.emitReportChangeTrack();
            }
            else if (subPartName == "reportsPostTrans")
            {
                return this.emitReportsPostTrans();
            }
            else if (subPartName == "reportsEditDistance")
            {
                return this.emitReportsEditDistance();
            }
            else if (subPartName == "reportsEditingTime")
            {
                return this.emitReportsEditingTime();
            }
            else if (subPartName == "edittimeDocuments")
            {
                return this.emitEditingTimeDocuments();
            }
            else if (subPartName == "reportsReviewerChange")
            {
                return this.emitReportReviewerChange();
            }
            return base.EmitSubSnippet(subPartName);
        }

        /// <summary>
        /// Supplies attribute text for placeholders. Most return "hidden" to hide a section; the
        /// editing-time spaces pair return CSS "display:none" instead.
        /// </summary>
        protected override string EmitAttSnippet(string subPartName)
        {
            if (subPartName == "postTransAnalysisIsHidden")
            {
                return this.emitPostTransAnalysisIsHidden();
            }
            else if (subPartName == "editDistanceIsHidden")
            {
                return this.emitEditDistanceStatisticsAreHidden();
            }
            else if (subPartName == "exportSummaryContentReportIsHidden")
            {
                return this.emitExportSummaryContentReportIsHidden();
            }
            else if (subPartName == "editTimeIsHidden")
            {
                return this.emitEditTimeReportsAreHidden();
            }
            else if (subPartName == "editTimeSpaceIncludedIsHidden")
            {
                return this.emitEditingTimeSpacesIncludedIsHidden();
            }
            else if (subPartName == "editTimeSpaceNotIncludedIsHidden")
            {
                return this.emitEditingTimeSpacesNotIncludedIsHidden();
            }
            else if (subPartName == "reviewerChangeIsHidden")
            {
                return emitReviewerChangeReportsAreHidden();
            }
            return base.EmitAttSnippet(subPartName);
        }

        private string emitExportSummaryContentReportIsHidden()
        {
            // The summary-content export links are shown only when the project document reports
            // IsCCConnected.
            if (!projectDoc.IsCCConnected)
            {
                return "hidden";
            }

            return string.Empty;
        }

        /// <summary>
        /// Renders three radio inputs that share the name 'metrics', so only one can be selected.
        /// Their ids match the cases in HandleRadioClick, and the input matching reportCalcMode is
        /// pre-checked.
        /// </summary>
        private string emitMetricsSelect()
        {
            string html = "";

            string segments = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.Metrics.Segments"));
            string words    = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.Metrics.Words"));
            string chars = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.Metrics.Characters"));

            if (this.reportCalcMode == ReportCalculationMode.Segments)
            {
                html += "<input type='radio' name='metrics' id='segments' checked='checked' />" + segments + "&nbsp;&nbsp;";
            }
            else
            {
                html += "<input type='radio' name='metrics' id='segments' />" + segments + "&nbsp;&nbsp;";
            }

            if (this.reportCalcMode == ReportCalculationMode.Words)
            {
                html +=  "<input type='radio' name='metrics' id='words' checked='checked' />" + words + "&nbsp;&nbsp;";
            }
            else
            {
                html +=  "<input type='radio' name='metrics' id='words' />" + words + "&nbsp;&nbsp;";
            }

            if (this.reportCalcMode == ReportCalculationMode.Characters)
            {
                html +=  "<input type='radio' name='metrics' id='characters' checked='checked' />" + chars + "&nbsp;&nbsp;";
            }
            else
            {
                html +=  "<input type='radio' name='metrics' id='characters' />" + chars + "&nbsp;&nbsp;";
            }

            return html;
        }

        private string emitReviewerChangeReportsAreHidden()
        {
            // Reviewer-change reports exist only for server projects, so the section is hidden for
            // local ones.
            if (!(projectDoc is ServerProjectDocument))
            {
                return "hidden";
            }
            return string.Empty;
        }

        /// <summary>
        /// Lists progress reports, newest first. A collapsed report is shown as its title line
        /// only. An expanded one is rendered by HtmlReportBuilder, and its title line is handed
        /// over through a snippet variable instead of being appended here.
        /// </summary>
        private string emitReportsProgress()
        {
            System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();

            foreach (ReportInfo reportInfo in projectDoc.ReportController.ListProgressReports(projectDoc.CurrentTargetLangCode).OrderByDescending(rep => rep.Created))
            {
                // Recording the ReportInfo here is what lets its Show/Export/Delete links be
                // resolved when clicked.
                this.reports.Add(reportInfo);

                string reportInfoFullHtml = getReportInfoTitle(reportInfo);

                if (this.shownReports.ContainsKey(reportInfo))
                {
                    ProgressReports progressReport = (ProgressReports)this.shownReports[reportInfo];

                    this.currentReportInfo = reportInfo;
                    // The title is already escaped piece by piece in getReportInfoTitle, so it is
                    // wrapped as DirectHtml, unlike the plain-text note set in
                    // emitReportsEditingTime.
                    this.snippetVars["progress-reportinfo-fullhtml"] = new DirectHtml(reportInfoFullHtml);

                    ProgressReport progReport = getReportForLang<ProgressReport>(progressReport);

                    sbHtml.Append(htmlReportBuilder.EmitProgressReport(reportInfo, progressReport.Settings, progReport, this.reportCalcMode, this.sourceLangIsCCJK, this.snippetVars));
                }
                else
                {
                    sbHtml.Append(reportInfoFullHtml);
                }
            }

            return sbHtml.ToString();
        }

        /// <summary>
        /// Same flow as emitReportsProgress for analysis reports, with the title again passed to
        /// the builder through a snippet variable.
        /// </summary>
        private string emitReportsAnalysis()
        {
            System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();

            foreach (ReportInfo reportInfo in projectDoc.ReportController.ListAnalysisReports(projectDoc.CurrentTargetLangCode).OrderByDescending(rep => rep.Created))
            {
                this.reports.Add(reportInfo);

                string reportInfoFullHtml = getReportInfoTitle(reportInfo);

                if (this.shownReports.ContainsKey(reportInfo))
                {
                    AnalysisReports analysisReport = (AnalysisReports)this.shownReports[reportInfo];

                    this.currentReportInfo = reportInfo;
                    this.snippetVars["analysis-reportinfo-fullhtml"] = new DirectHtml(reportInfoFullHtml);

                    AnalysisReport analReport = getReportForLang<AnalysisReport>(analysisReport);

                    // True when the project's server URL is the local computer or the server meets
                    // the PreTransWithSubsetOfResources minimum version; the value is passed
                    // straight to the builder.
                    bool includeAutoResEntAndSndMT = Defines.IsMyComputerUrl(projectDoc.ServerURLForServerProject) ||
                        ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.PreTransWithSubsetOfResources, projectDoc.ServerURLForServerProject);

                    sbHtml.Append(htmlReportBuilder.EmitAnalysisReport(reportInfo, analysisReport.Settings, analReport.Summary,
                        this.reportCalcMode, this.sourceLangIsCCJK, projectDoc.ProjectWeightConfig,
                        this.snippetVars, includeAutoResEntAndSndMT, false));
                }
                else
                {
                    sbHtml.Append(reportInfoFullHtml);
                }
            }

            return sbHtml.ToString();
        }

        /// <summary>
        /// Change-track reports are only listed, never expanded here, which is why their title line
        /// is built without a Show link.
        /// </summary>
        private string emitReportChangeTrack()
        {
            System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();

            foreach (ReportInfo reportInfo in projectDoc.ReportController.ListChangeTrackedReports(projectDoc.CurrentTargetLangCode).OrderByDescending(rep => rep.Created))
            {
                this.reports.Add(reportInfo);

                string reportInfoFullHtml = getReportInfoTitle(reportInfo, false);
                sbHtml.Append(reportInfoFullHtml);
            }

            return sbHtml.ToString();
        }

        private string emitReportsPostTrans()
        {
            // Returns nothing when post-translation analysis is unavailable.
            // emitPostTransAnalysisIsHidden uses the same check to hide the enclosing section.
            if (!isPostTranslationAvailable())
            {
                return "";
            }

            System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();
            foreach (ReportInfo reportInfo in projectDoc.ReportController.ListPostTranslationReports(projectDoc.CurrentTargetLangCode).OrderByDescending(rep => rep.Created))
            {
                this.reports.Add(reportInfo);

                string reportInfoFullHtml = getReportInfoTitle(reportInfo);
                // Unlike progress and analysis, the title line is appended first and the expanded
                // report follows it, with no title snippet variable.
                sbHtml.Append(reportInfoFullHtml);

                if (this.shownReports.ContainsKey(reportInfo))
                {
                    PostTransAnalysisReports postTransRep = (PostTransAnalysisReports)this.shownReports[reportInfo];

                    this.currentReportInfo = reportInfo;

                    PostTransAnalysisReport postAnalReport = getReportForLang<PostTransAnalysisReport>(postTransRep);

                    sbHtml.Append(htmlReportBuilder.EmitPostTransAnalysisReport(reportInfo, postTransRep.Settings,
                        postAnalReport, this.reportCalcMode, this.sourceLangIsCCJK, this.snippetVars));
                }
            }

            return sbHtml.ToString();
        }

        private string emitPostTransAnalysisIsHidden()
        {
            if (!isPostTranslationAvailable())
            {
                return "hidden";
            }

            return string.Empty;
        }

        private string emitEditDistanceStatisticsAreHidden()
        {
            if (!isEditDistanceStatisticAvailable())
            {
                return "hidden";
            }

            return string.Empty;
        }

        private string emitEditTimeReportsAreHidden()
        {
            if (!isEditTimeAvailable())
            {
                return "hidden";
            }

            return string.Empty;
        }

        /// <summary>
        /// Edit-distance details receive the whole report set and the current target language code,
        /// instead of a per-language report chosen by getReportForLang.
        /// </summary>
        private string emitReportsEditDistance()
        {
            System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();

            foreach (ReportInfo reportInfo in projectDoc.ReportController.ListEditDistanceReports(projectDoc.CurrentTargetLangCode).OrderByDescending(rep => rep.Created))
            {
                this.reports.Add(reportInfo);

                string reportInfoFullHtml = getReportInfoTitle(reportInfo);
                sbHtml.Append(reportInfoFullHtml);

                if (this.shownReports.ContainsKey(reportInfo))
                {
                    EditDistanceReports editDistanceReport = (EditDistanceReports)this.shownReports[reportInfo];

                    this.currentReportInfo = reportInfo;

                    sbHtml.Append(htmlReportBuilder.EmitEditDistanceReport(editDistanceReport, projectDoc.CurrentTargetLangCode, this.reportCalcMode, this.sourceLangIsCCJK, this.snippetVars));
                }
            }

            return sbHtml.ToString();
        }

        private string emitReportsEditingTime()
        {
            System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();
            foreach (ReportInfo reportInfo in projectDoc.ReportController.ListEditTimeReports(projectDoc.CurrentTargetLangCode).OrderByDescending(rep => rep.Created))
            {
                this.reports.Add(reportInfo);

                string reportInfoFullHtml = getReportInfoTitle(reportInfo);
                sbHtml.Append(reportInfoFullHtml);

                if (this.shownReports.ContainsKey(reportInfo))
                {
                    EditingTimeReports editTimeReports = (EditingTimeReports)this.shownReports[reportInfo];

                    this.currentReportInfo = reportInfo;
                    // Stored before the editing-time snippet is expanded, so
                    // emitEditingTimeDocuments can read it when the edittimeDocuments placeholder
                    // is expanded.
                    currentEditTimeRep = getReportForLang<EditingTimeReport>(editTimeReports);

                    snippetVars["edittime-reportSettings-wordCount"] = WordCountModes.GetWordCountModeString(editTimeReports.Settings.WordCountMode);
                    // Tag weights are written with two decimals; for example, 0.5 becomes "0.50".
                    snippetVars["edittime-reportSettings-tagWord"] = editTimeReports.Settings.TagWeightWord.ToString("0.00");
                    snippetVars["edittime-reportSettings-tagChar"] = editTimeReports.Settings.TagWeightChar.ToString("0.00");
                    // The note is passed as plain text, which the renderer escapes when it inserts
                    // the snippet variable into HTML.
                    snippetVars["edittime-reportInfo-comment"] = reportInfo.Note ?? "";
                    // The snippet variables set above are shared by name, so each expanded
                    // editing-time report must be rendered right away, before the next one
                    // overwrites them.
                    sbHtml.Append(GetSnippet("pov_reports_edittime"));
                }
            }

            return sbHtml.ToString();
        }

        private string emitEditingTimeDocuments()
        {
            System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();

            // Returns nothing when no editing-time report has been expanded yet or the report has
            // no per-document list.
            if(this.currentEditTimeRep == null || this.currentEditTimeRep.ByDocument == null)
            {
                return string.Empty;
            }

            // With no documents, nothing is emitted, not even the summary row.
            if(this.currentEditTimeRep.ByDocument.Count > 0)
            {
                // Starting at -1 puts the summary row first, followed by one row per document.
                // With two documents, three row snippets are emitted: the summary, document 0,
                // then document 1.
                for (int i = -1; i < currentEditTimeRep.ByDocument.Count; i++)
                {
                    EditingTimeFileResult currentFileRes = null;

                    if(i==-1)
                    {
                        currentFileRes = this.currentEditTimeRep.Summary;
                        this.snippetVars["edittime-documentName"] = RentaZoResourceManager.Instance.GetString("Project.POV.Reports.EditingTime.Summary");
                    }
                    else
                    {
                        currentFileRes = this.currentEditTimeRep.ByDocument[i];
                        this.snippetVars["edittime-documentName"] = currentFileRes.DocumentInfo.DocumentName;
                    }

                    // The row's variables are overwritten for each row, so they must be filled
                    // immediately before GetSnippet renders that row.
                    this.createSnippets(currentFileRes);
                    sbHtml.Append(GetSnippet("pov_reports_edittime_bydocument"));
                }
                return sbHtml.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Fills the shared snippet variables for one row, with a time, words per hour and
        /// characters per hour for each match band. Rates use "0.##", so 12.345 becomes "12.35" and
        /// 12 becomes "12". The keys are the same for every row, and the last call wins.
        /// </summary>
        private void createSnippets(EditingTimeFileResult item)
        {
            this.snippetVars["edittime-allTime"] = EditingTimeReport.GetFormattedEditingTime(item.All.EditingTimeSum);
            this.snippetVars["edittime-allWordsPerHour"] = item.All.WordPerHour.ToString("0.##");
            this.snippetVars["edittime-allCharsPerHour"] = item.All.CharPerHour.ToString("0.##");

            this.snippetVars["edittime-xtransTime"] = EditingTimeReport.GetFormattedEditingTime(item.XTranslated.EditingTimeSum);
            this.snippetVars["edittime-xtransWordsPerHour"] = item.XTranslated.WordPerHour.ToString("0.##");
            this.snippetVars["edittime-xtransCharsPerHour"] = item.XTranslated.CharPerHour.ToString("0.##");

            this.snippetVars["edittime-tm101Time"] = EditingTimeReport.GetFormattedEditingTime(item.Hits101.EditingTimeSum);
            this.snippetVars["edittime-tm101WordsPerHour"] = item.Hits101.WordPerHour.ToString("0.##");
            this.snippetVars["edittime-tm101CharsPerHour"] = item.Hits101.CharPerHour.ToString("0.##");

            this.snippetVars["edittime-tm100Time"] = EditingTimeReport.GetFormattedEditingTime(item.Hits100.EditingTimeSum);
            this.snippetVars["edittime-tm100WordsPerHour"] = item.Hits100.WordPerHour.ToString("0.##");
            this.snippetVars["edittime-tm100CharsPerHour"] = item.Hits100.CharPerHour.ToString("0.##");

            this.snippetVars["edittime-tm95_99Time"] = EditingTimeReport.GetFormattedEditingTime(item.Hits95_99.EditingTimeSum);
            this.snippetVars["edittime-tm95_99WordsPerHour"] = item.Hits95_99.WordPerHour.ToString("0.##");
            this.snippetVars["edittime-tm95_99CharsPerHour"] = item.Hits95_99.CharPerHour.ToString("0.##");

            this.snippetVars["edittime-tm85_94Time"] = EditingTimeReport.GetFormattedEditingTime(item.Hits85_94.EditingTimeSum);
            this.snippetVars["edittime-tm85_94WordsPerHour"] = item.Hits85_94.WordPerHour.ToString("0.##");
            this.snippetVars["edittime-tm85_94CharsPerHour"] = item.Hits85_94.CharPerHour.ToString("0.##");

            this.snippetVars["edittime-tm75_84Time"] = EditingTimeReport.GetFormattedEditingTime(item.Hits75_84.EditingTimeSum);
            this.snippetVars["edittime-tm75_84WordsPerHour"] = item.Hits75_84.WordPerHour.ToString("0.##");
            this.snippetVars["edittime-tm75_84CharsPerHour"] = item.Hits75_84.CharPerHour.ToString("0.##");

            this.snippetVars["edittime-tm50_74Time"] = EditingTimeReport.GetFormattedEditingTime(item.Hits50_74.EditingTimeSum);
            this.snippetVars["edittime-tm50_74WordsPerHour"] = item.Hits50_74.WordPerHour.ToString("0.##");
            this.snippetVars["edittime-tm50_74CharsPerHour"] = item.Hits50_74.CharPerHour.ToString("0.##");

            this.snippetVars["edittime-fragmentsTime"] = EditingTimeReport.GetFormattedEditingTime(item.Fragment.EditingTimeSum);
            this.snippetVars["edittime-fragmentsWordsPerHour"] = item.Fragment.WordPerHour.ToString("0.##");
            this.snippetVars["edittime-fragmentsCharsPerHour"] = item.Fragment.CharPerHour.ToString("0.##");

            this.snippetVars["edittime-noMatchTime"] = EditingTimeReport.GetFormattedEditingTime(item.NoMatch.EditingTimeSum);
            this.snippetVars["edittime-noMatchWordsPerHour"] = item.NoMatch.WordPerHour.ToString("0.##");
            this.snippetVars["edittime-noMatchCharsPerHour"] = item.NoMatch.CharPerHour.ToString("0.##");
        }

        /// <summary>
        /// Together with emitEditingTimeSpacesNotIncludedIsHidden, it makes one of two alternative
        /// blocks visible, based on the report's IncludeSpacesInCharCount setting. When the current
        /// report is not expanded, both return "", so neither block is hidden.
        /// </summary>
        private string emitEditingTimeSpacesIncludedIsHidden()
        {
            if (this.shownReports.ContainsKey(this.currentReportInfo))
            {
                // The cast assumes currentReportInfo points at an editing-time report; that holds
                // only when this attribute is expanded after emitReportsEditingTime has set it.
                EditingTimeReports editTimeReports = (EditingTimeReports)this.shownReports[this.currentReportInfo];

                if (!editTimeReports.Settings.IncludeSpacesInCharCount)
                {
                    return "display:none";
                }
                return "";
            }
            return "";
        }

        /// <summary>
        /// The mirror of emitEditingTimeSpacesIncludedIsHidden. With spaces included it hides this
        /// block; with spaces excluded it shows it.
        /// </summary>
        private string emitEditingTimeSpacesNotIncludedIsHidden()
        {
            if (this.shownReports.ContainsKey(this.currentReportInfo))
            {
                EditingTimeReports editTimeReports = (EditingTimeReports)this.shownReports[this.currentReportInfo];

                if (!editTimeReports.Settings.IncludeSpacesInCharCount)
                {
                    return "";
                }
                return "display:none";
            }
            return "";
        }

        /// <summary>
        /// Same flow as emitReportsPostTrans for reviewer-change reports: title line first, then
        /// the per-language report from getReportForLang when expanded.
        /// </summary>
        private string emitReportReviewerChange()
        {
            System.Text.StringBuilder sbHtml = new System.Text.StringBuilder();

            foreach (ReportInfo reportInfo in projectDoc.ReportController.ListReviewerChangeReports(projectDoc.CurrentTargetLangCode).OrderByDescending(rep => rep.Created))
            {
                this.reports.Add(reportInfo);

                string reportInfoFullHtml = getReportInfoTitle(reportInfo);
                sbHtml.Append(reportInfoFullHtml);

                if (this.shownReports.ContainsKey(reportInfo))
                {
                    ReviewerChangeReports reviewerChangeRep = (ReviewerChangeReports)this.shownReports[reportInfo];

                    this.currentReportInfo = reportInfo;
                    ReviewerChangeReport reviewerChangeReport = getReportForLang<ReviewerChangeReport>(reviewerChangeRep);

                    sbHtml.Append(htmlReportBuilder.EmitReviewerChangeReport(reviewerChangeReport, reportInfo, reportCalcMode, reviewerChangeRep.Settings, this.snippetVars));
                }
            }

            return sbHtml.ToString();
        }

        #endregion

        //-------------------------------------------------------------------------
        #region Link Processing
        //-------------------------------------------------------------------------

        public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
        {
            // We check it here to avoid waiting while creating a report
            if (projectDoc is ServerProjectDocument && !((ServerProjectDocument)projectDoc).WarnUserOfPendingChanges())
            {
                // Returning false reports the click as unhandled, and no report action runs.
                return false;
            }

            // A null langCode means all target languages; the create handlers then use every
            // project target language code.
            string langCode = null;
            if (projectDoc.CurrentTargetLang != null)
            {
                langCode = projectDoc.CurrentTargetLang.LangCode;
            }

            // Fixed link ids are matched exactly. Ids that carry a report Guid after an underscore
            // are matched by prefix further down.
            if (linkId == "lnkCreateNewReportProgress")
            {
                return this.handleCreateProgressReport(langCode);
            }
            else if(linkId == "lnkCreateNewReportAnalysis")
            {
                return this.handleCreateAnalysisReport(langCode);
            }
            else if (linkId == "lnkCreateNewReportChangeTrack")
            {
                return this.handleCreateChangeTrackReport(langCode);
            }
            else if (linkId == "lnkCreateNewReportPostTranAnalysis")
            {
                return this.handleCreatePostTransAnalysisReport(langCode);
            }
            else if (linkId == "lnkCreateNewReportEditDistance")
            {
                return this.handleCreateEditDistanceReport(langCode);
            }
            else if (linkId == "lnkCreateNewReportEditingTime")
            {
                return this.handleCreateEditingTimeReport(langCode);
            }
            else if (linkId == "lnkExportSummaryContentReportProgress")
            {
                return this.handleExportSummaryContentReportProgress();
            }
            else if (linkId == "lnkExportSummaryContentReportAnalysis")
            {
                return this.handleExportSummaryContentReportAnalysis();
            }
            else if (linkId == "lnkExportSummaryContentReportPostTran")
            {
                return this.handleExportSummaryContentReportPostTran();
            }
            else if (linkId.StartsWith("lnkCreateNewReviewerChangeReport"))
            {
                return handleCreateReviewerChangeReport(langCode);
            }
            else if (linkId.StartsWith("lnkReportShowHide"))
            {
                return this.handleShowHideReport(linkId);
            }
            else if (linkId.StartsWith("lnkReportExport"))
            {
                return this.handleExportReport(linkId);
            }
            else if (linkId.StartsWith("lnkReportDelete"))
            {
                return this.handleDeleteReport(linkId);
            }

            // Ids not matched here fall through to the base control's handling.
            return base.HandleLinkClick(linkId, e);
        }

        private bool handleDeleteReport(string linkId)
        {
            // No is the default button, so pressing Enter does not delete the report.
            if (MessageBox.Show(this.parentForm,
                RentaZoResourceManager.Instance.GetString("Project.POV.Reports.DeleteConfirm.Text"),
                RentaZoResourceManager.Instance.GetString("Project.POV.Reports.DeleteConfirm.Caption"),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question,
                MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                // The report is looked up among the reports listed in the last render.
                ReportInfo reportInfo = this.getReportInfoFromLinkId(linkId);

                projectDoc.ReportController.DeleteReport(new ReportInfo[] { reportInfo });

                // Re-rendering rebuilds every list from the report controller.
                base.RefreshInPage();
            }

            return true;
        }

        private bool handleExportReport(string linkId)
        {
            ReportInfo reportInfo = this.getReportInfoFromLinkId(linkId);

            // Exports for the current target language code, which is null in the all-languages
            // view.
            this.projectDoc.ReportController.ExportReport(reportInfo, projectDoc, projectDoc.CurrentTargetLangCode);
            base.RefreshInPage();
            return true;
        }

        /// <summary>
        /// The three summary-content export handlers differ only in the report type they pass, and
        /// none of them re-renders the page.
        /// </summary>
        private bool handleExportSummaryContentReportPostTran()
        {
            this.projectDoc.ReportController.ExportSummaryContentReport(ReportType.PostTransAnalysis);
            return true;
        }

        private bool handleExportSummaryContentReportAnalysis()
        {
            this.projectDoc.ReportController.ExportSummaryContentReport(ReportType.Analysis);
            return true;
        }

        private bool handleExportSummaryContentReportProgress()
        {
            this.projectDoc.ReportController.ExportSummaryContentReport(ReportType.Progress);
            return true;
        }

        /// <summary>
        /// With show false (link clicks), it toggles the report between collapsed and expanded.
        /// With show true (OpenReport), it first collapses every other report and never collapses
        /// the target. Any exception, including a failed report load, ends in a warning message
        /// rather than propagating.
        /// </summary>
        private bool handleShowHideReport(string linkId, bool show=false)
        {
            try
            {
                if (show)
                {
                    shownReports.Clear();
                }

                ReportInfo reportInfo = this.getReportInfoFromLinkId(linkId);
                if (reportInfo == null)
                {
                    // We detected this caching problem only with changetrack reports.
                    // It's possible that a Reviewer opened and viewed a change track report
                    // received from the PM. Later the reviewer send a new changetrack report
                    // back to the PM and opens it. The PM tries to view the report but its settings
                    // are not available through getReportInfoFromLinkId.
                    // The reports member is not updated (we don't know this report).
                    forceUpdateReports();
                    // If the id still does not resolve, reportInfo stays null, ContainsKey throws
                    // ArgumentNullException, and the catch below shows the warning.
                    reportInfo = getReportInfoFromLinkId(linkId);
                }

                if (this.shownReports.ContainsKey(reportInfo))
                {
                    if (!show)
                    {
                        this.shownReports.Remove(reportInfo);
                    }
                }
                else
                {
                    // Loading the report content happens here, so a load failure leaves
                    // shownReports unchanged and lands in the catch.
                    this.shownReports.Add(reportInfo, projectDoc.ReportController.GetReport(reportInfo));
                }

                base.RefreshInPage();
            }
            catch
            {
                MessageBox.Show(this.parentForm,
                    RentaZoResourceManager.Instance.GetString("Project.POV.Reports.CannotShow.Text"),
                    RentaZoResourceManager.Instance.GetString("Project.POV.Reports.CannotShow.Caption"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }

            return true;
        }

        /// <summary>
        /// Refills reports with all reports the controller lists for ListReports(true), newest
        /// first. The next EmitHtml clears the list again.
        /// </summary>
        private void forceUpdateReports()
        {
            reports.Clear();
            foreach (ReportInfo reportInfo in projectDoc.ReportController.ListReports(true).OrderByDescending(rep => rep.Created))
            {
                this.reports.Add(reportInfo);
            }
        }

        /// <summary>
        /// Progress reports need a server that meets the ReportsV2 minimum version. An empty scope
        /// or a cancelled dialog ends without creating a report. True is returned on every path,
        /// because the click is always treated as handled.
        /// </summary>
        private bool handleCreateProgressReport(string langCode)
        {
            if (projectDoc is ServerProjectDocument && !ClientSessionManager.Instance.IsServerVersionMinimum(ReportsManager.ReportsV2, ((ServerProjectDocument)projectDoc).ServerProjectDetailedInfo.ServerUrl))
            {
                MessageBox.Show(this.parentForm, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.UnsupportedServer.Text"), RentaZoResourceManager.Instance.GetString("Project.POV.Reports.UnsupportedServer.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }

            if (isScopeEmpty(langCode))
            {
                return true;
            }

            using (CreateNewReportForm frm = new CreateNewReportForm(StatisticsPreferences.Load()))
            {
                frm.ReportType = ReportTypes.Progress;
                if (frm.ShowDialog(this.parentForm) == DialogResult.OK)
                {
                    // Creation goes through the report controller with OwnerForm. The refresh that
                    // follows lists the new report.
                    projectDoc.ReportController.CreateReport(new ReportJobParams
                        {
                            CreationMethod = ReportCreationMethod.Manual,
                            Note = frm.Note,
                            ReportTypes = ReportTypes.Progress,
                            Settings = frm.ReportSettings,
                            Languages = langCode == null ? projectDoc.TargetLangCodes.ToArray() : new string[] { langCode }
                        }, base.OwnerForm);
                    base.RefreshInPage();
                }
            }

            return true;
        }

        /// <summary>
        /// Counts translation documents whose target language matches langCode; null or empty
        /// counts every document. Server projects count their server document list, and every other
        /// document is treated as a ProjectDocument. At zero it shows a warning and returns true,
        /// which makes callers stop.
        /// </summary>
        private bool isScopeEmpty(string langCode)
        {
            int docCount = 0;
            if (projectDoc is ServerProjectDocument)
            {
                foreach (ServerProjectTranslationDocInfo2 docInfo in ((ServerProjectDocument)projectDoc).ServerProjectDetailedInfo.Documents)
                {
                    if (string.IsNullOrEmpty(langCode) || docInfo.TargetLangCode == langCode)
                    {
                        docCount++;
                    }
                }
            }
            else
            {
                foreach (ProjectTranslationDocumentInfo docInfo in ((ProjectDocument)projectDoc).ProjectInfo.TranslationInfos)
                {
                    if (string.IsNullOrEmpty(langCode) || docInfo.TargetLangCode == langCode)
                    {
                        docCount++;
                    }
                }
            }

            if (docCount == 0)
            {
                MessageBox.Show(this.parentForm, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.EmptyScope.Text"), RentaZoResourceManager.Instance.GetString("Project.POV.Reports.EmptyScope.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }

            return false;
        }

        private bool handleCreateAnalysisReport(string langCode)
        {
            // requirement is v2 reports
            if (projectDoc is ServerProjectDocument && !ClientSessionManager.Instance.IsServerVersionMinimum(ReportsManager.ReportsV2, ((ServerProjectDocument)projectDoc).ServerProjectDetailedInfo.ServerUrl))
            {
                MessageBox.Show(this.parentForm, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.UnsupportedServer.Text"), RentaZoResourceManager.Instance.GetString("Project.POV.Reports.UnsupportedServer.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }

            if (isScopeEmpty(langCode))
            {
                return true;
            }

            // Options start from the saved statistics preferences. For local projects, the
            // project's own cross-file repetition setting overrides the saved one.
            StatisticsOptions statOptions = StatisticsPreferences.Load();

            ProjectDocument projDoc = projectDoc as ProjectDocument;
            if (projDoc != null)
            {
                statOptions.DisableCrossFileRepetition = ((ProjectDocument)projectDoc).ProjectInfo.CoreInfo.DisableCrossFileRepetition;
            }

            using (AnalysisReportSettingsForm frm = new AnalysisReportSettingsForm(statOptions))
            {
                // On servers below the AnalysisRepetitionPrefCrossFileRep minimum version, the
                // cross-file repetition preference is disabled in the dialog.
                if (this.projectDoc is ServerProjectDocument && !ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AnalysisRepetitionPrefCrossFileRep, projectDoc.ServerURLForServerProject))
                {
                    frm.DisableRepetitionPrefCrossFileRep();
                }

                if (frm.ShowDialog(this.parentForm) == DialogResult.OK)
                {
                    // The dialog's settings go into both Settings and AnalysisSettings of the job.
                    projectDoc.ReportController.CreateReport(new ReportJobParams
                        {
                            CreationMethod = ReportCreationMethod.Manual,
                            Note = frm.Note,
                            ReportTypes = ReportTypes.Analysis,
                            Settings = frm.ReportSettings,
                            Languages = langCode == null ? projectDoc.TargetLangCodes.ToArray() : new string[] { langCode },
                            AnalysisSettings = frm.ReportSettings
                        }, base.OwnerForm);
                    base.RefreshInPage();
                }
            }

            return true;
        }

        private bool handleCreateChangeTrackReport(string langCode)
        {
            Guid projectGuid;
            if(projectDoc is ProjectDocument)
            {
                projectGuid = ((ProjectDocument)projectDoc).ProjectGuid;
            }
            else
            {
                projectGuid = ((ServerProjectDocument)projectDoc).ProjectGuid;
            }

            if (isScopeEmpty(langCode))
            {
                return true;
            }

            // Defaults compare the source with the project history, with no document grouping, for
            // langCode (null for all languages). The same settings instance given to the dialog is
            // wrapped into the job after OK.
            ChangeTrackReportSettings settings = new ChangeTrackReportSettings(ChangeTrackedReportComparedVersions.SourceWithProjectHistory, ChangeTrackedReportDocumentGrouping.NoGrouping, langCode);
            using (ChangeTrackReportSettingsForm frm = new ChangeTrackReportSettingsForm(settings))
            {
                frm.ShowDialog();

                // Any result other than OK cancels creation. The dialog is disposed on leaving the
                // using block.
                if (frm.DialogResult != DialogResult.OK)
                {
                    return true;
                }
            }

            projectDoc.ReportController.CreateReport(new ReportJobParams
                {
                    CreationMethod = ReportCreationMethod.Manual,
                    Note = "",
                    ReportTypes = ReportTypes.ChangeTrack,
                    Settings = new ReportSettings(settings),
                    Languages = langCode == null ? projectDoc.TargetLangCodes.ToArray() : new string[] { langCode }
                }, base.OwnerForm);
            base.RefreshInPage();

            return true;
        }

        /// <summary>
        /// Same flow as handleCreateAnalysisReport without the project's cross-file repetition
        /// override: ReportsV2 check, scope check, then the dialog seeded from saved preferences.
        /// </summary>
        private bool handleCreatePostTransAnalysisReport(string langCode)
        {
            // requirement is v2 reports
            if (projectDoc is ServerProjectDocument && !ClientSessionManager.Instance.IsServerVersionMinimum(ReportsManager.ReportsV2, ((ServerProjectDocument)projectDoc).ServerProjectDetailedInfo.ServerUrl))
            {
                MessageBox.Show(this.parentForm, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.UnsupportedServer.Text"), RentaZoResourceManager.Instance.GetString("Project.POV.Reports.UnsupportedServer.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }

            if (isScopeEmpty(langCode))
            {
                return true;
            }

            using (PostTransAnalysisReportSettingsForm frm = new PostTransAnalysisReportSettingsForm(StatisticsPreferences.Load()))
            {
                if (this.projectDoc is ServerProjectDocument && !ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.AnalysisRepetitionPrefCrossFileRep, projectDoc.ServerURLForServerProject))
                {
                    frm.DisableRepetitionPrefCrossFileRep();
                }

                if (frm.ShowDialog(this.parentForm) == DialogResult.OK)
                {
                    projectDoc.ReportController.CreateReport(new ReportJobParams
                        {
                            CreationMethod = ReportCreationMethod.Manual,
                            Note = frm.Note,
                            ReportTypes = ReportTypes.PostTranslation,
                            Settings = frm.ReportSettings,
                            Languages = langCode == null ? projectDoc.TargetLangCodes.ToArray() : new string[] { langCode }
                        }, base.OwnerForm);
                    base.RefreshInPage();
                }
            }

            return true;
        }

        private bool handleCreateEditDistanceReport(string langCode)
        {
            // serverUrl is null for local projects, so the version check below applies only to
            // server projects.
            string serverUrl = (projectDoc as ServerProjectDocument)?.ServerProjectDetailedInfo.ServerUrl;
            if (!string.IsNullOrEmpty(serverUrl) && !ClientSessionManager.Instance.IsServerVersionMinimum(ReportsManager.ReportsV2, serverUrl))
            {
                MessageBox.Show(this.parentForm, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.UnsupportedServer.Text"), RentaZoResourceManager.Instance.GetString("Project.POV.Reports.UnsupportedServer.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }

            if (isScopeEmpty(langCode))
            {
                return true;
            }

            using (CreateNewEditDistanceStatisticsForm frm = new CreateNewEditDistanceStatisticsForm(projectDoc.IsLocalCopyProject, serverUrl))
            {
                if (frm.ShowDialog(this.parentForm) == DialogResult.OK)
                {
                    projectDoc.ReportController.CreateReport(new ReportJobParams
                        {
                            CreationMethod = ReportCreationMethod.Manual,
                            Note = frm.Comment,
                            ReportTypes = ReportTypes.EditDistance,
                            Settings = new POVReports.EditDistanceReportSettings(0, 0, false,
                                frm.WordCountMode, frm.DistanceMeasurement, frm.Versions, true, null, true, frm.ShowResultsForEachFile),
                            Languages = String.IsNullOrEmpty(langCode) ? projectDoc.TargetLangCodes.ToArray() : new string[] { langCode }
                        }, base.OwnerForm);
                    base.RefreshInPage();
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same dialog as progress reports, switched to the EditingTime type, and the same
        /// ReportsV2 and scope checks.
        /// </summary>
        private bool handleCreateEditingTimeReport(string langCode)
        {
            if (projectDoc is ServerProjectDocument && !ClientSessionManager.Instance.IsServerVersionMinimum(ReportsManager.ReportsV2, ((ServerProjectDocument)projectDoc).ServerProjectDetailedInfo.ServerUrl))
            {
                MessageBox.Show(this.parentForm, RentaZoResourceManager.Instance.GetString("Project.POV.Reports.UnsupportedServer.Text"), RentaZoResourceManager.Instance.GetString("Project.POV.Reports.UnsupportedServer.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return true;
            }

            if (isScopeEmpty(langCode))
            {
                return true;
            }

            using (CreateNewReportForm frm = new CreateNewReportForm(StatisticsPreferences.Load()))
            {
                frm.ReportType = ReportTypes.EditingTime;
                if (frm.ShowDialog(this.parentForm) == DialogResult.OK)
                {
                    projectDoc.ReportController.CreateReport(new ReportJobParams
                        {
                            CreationMethod = ReportCreationMethod.Manual,
                            Note = frm.Note,
                            ReportTypes = ReportTypes.EditingTime,
                            Settings = frm.ReportSettings,
                            Languages = langCode == null ? projectDoc.TargetLangCodes.ToArray() : new string[] { langCode }
                        }, base.OwnerForm);
                    base.RefreshInPage();
                }
            }

            return true;
        }

        private bool handleCreateReviewerChangeReport(string langCode)
        {
            // Only server projects create reviewer-change reports; for other documents the click
            // is treated as handled and nothing happens.
            ServerProjectDocument serverPD = projectDoc as ServerProjectDocument;
            if (serverPD == null)
            {
                return true;
            }

            if (isScopeEmpty(langCode))
            {
                return true;
            }

            ISecurityManager sm = RemotingObjectFactory.GetSecurityManager(serverPD.ServerURLForServerProject, Common.Remoting.RemotingGuiBehavior.Server);
            UserInfoCollection serverUSers = sm.ListUsers(false);
            ServerProjectUserInfoCollection spUsers = serverPD.ServerProjectDetailedInfo.ServerProjectUsers;
            // No dialog is shown; the job always uses ReviewerChangeReportCreationSettings.Default
            // and an empty note.
            projectDoc.ReportController.CreateReport(new ReportJobParams
                {
                    CreationMethod = ReportCreationMethod.Manual,
                    Note = "",
                    ReportTypes = ReportTypes.ReviewerChange,
                    Settings = new ReportSettings(ReviewerChangeReportCreationSettings.Default),
                    Languages = langCode == null ? projectDoc.TargetLangCodes.ToArray() : new string[] { langCode }
                }, base.OwnerForm);
            base.RefreshInPage();
            return true;
        }

        /// <summary>
        /// Entry point for callers outside the page. An empty langCode stands for all target
        /// languages, which handleCreateEditDistanceReport accepts through IsNullOrEmpty.
        /// </summary>
        public void CreateEditDistanceReport()
        {
            string langCode = string.Empty;
            if (projectDoc.CurrentTargetLang != null)
            {
                langCode = projectDoc.CurrentTargetLang.LangCode;
            }

            this.handleCreateEditDistanceReport(langCode);
        }

        public void OpenReport(Guid reportId)
        {
            // Builds the same prefix a Show link has, but with the hyphenated Guid form, which
            // getReportInfoFromLinkId parses as well. If the report was not listed in the last
            // render, handleShowHideReport reloads the full list before giving up.
            this.handleShowHideReport(string.Format("lnkReportShowHide_{0}", reportId.ToString()), true);
        }

        #endregion

        //---------------------------------------------------------------------------

        #region HandleRadioClick

        public override bool HandleRadioClick(string radioButtonId, bool radioButtonState, HtmlElementEventArgs e)
        {
            // Re-renders only when the chosen mode differs from the current one. Clicking "words"
            // while Words is active changes nothing on the page.
            switch (radioButtonId)
            {
                case "segments":
                    if (this.reportCalcMode != ReportCalculationMode.Segments)
                    {
                        this.reportCalcMode = ReportCalculationMode.Segments;
                        this.RefreshInPage();
                    }
                    break;
                case "words":
                    if (this.reportCalcMode != ReportCalculationMode.Words)
                    {
                        this.reportCalcMode = ReportCalculationMode.Words;
                        this.RefreshInPage();
                    }
                    break;
                case "characters":
                    if (this.reportCalcMode != ReportCalculationMode.Characters)
                    {
                        this.reportCalcMode = ReportCalculationMode.Characters;
                        this.RefreshInPage();
                    }
                    break;
            }

            // The mode is saved on every radio click, even when it did not change or the id
            // matched no case. It goes to the same store the constructor read it from.
            if (projectDoc is ProjectDocument)
            {
                ((ProjectDocument)projectDoc).ProjectInfo.StateInfo.OverviewReportCalculationMode = this.reportCalcMode;
            }
            else
            {
                UserApplicationData.Instance.OverviewReportCalculationMode = (int)this.reportCalcMode;
            }

            return true;
        }

        #endregion
    }
}
