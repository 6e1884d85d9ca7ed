/*
 * Builds HTML for project reports (analysis, post-translation analysis, progress, reviewer-change
 * and edit-distance) by filling a shared variable dictionary and rendering named snippets through
 * the inherited GetSnippet. Each public Emit method first stores the report, its info, the
 * calculation mode and the source-language flag in instance fields, and points the inherited
 * snippetVars at a dictionary. It then fills the variables and renders the top-level snippet. The
 * EmitSubSnippet and EmitAttSnippet overrides turn sub-part names into HTML from those same fields
 * and variables, so a sub-part is only meaningful while the report that set them is current. The
 * File variants wrap a rendered body in a full page with the stylesheet embedded inline.
 */
namespace RentaZo.Project.POVReports
{
  #region Using Directives

  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Reflection;
  using System.Text;

  using Bridarix.Utils.WebTools;
  using RentaZo.Common;
  using RentaZo.CoreStructures;
  using RentaZo.Languages;
  using RentaZo.Project.LogicAndData.POVReports;
  using RentaZo.TranslationEnvironment.ProjectTemplate;
  using EditDistanceMeasurement = RentaZo.CoreStructures.Statistics.DistanceMeasurementModes;

  #endregion

  /// <summary>
  /// Subclass of HtmlSnippetBuilder whose per-report state lives in the fields below and in the
  /// inherited snippetVars. Every Emit call overwrites that state, so report renders on one
  /// instance must not interleave.
  /// </summary>
  public class HtmlReportBuilder : HtmlSnippetBuilder
  {
    #region *** Fields ***

    /// <summary>
    /// Post-translation report read by the data, summary and per-user emitters. Both
    /// post-translation entry points set it.
    /// </summary>
    private PostTransAnalysisReport currentPostTranAnalysisReport;
    /// <summary>
    /// Progress report whose ByUser list drives the hidden flag and the per-user table rows. Only
    /// EmitProgressReport sets it.
    /// </summary>
    private ProgressReport currentProgressReport;
    /// <summary>
    /// Edit-distance result set read by the document, version and detail emitters. Only
    /// EmitEditDistanceReport sets it.
    /// </summary>
    private EditDistanceReports currentEditDistanceReport;
    /// <summary>
    /// Target language code for edit-distance output. Null or empty means every language in
    /// ReportsByLang is aggregated or listed.
    /// </summary>
    private string currentTargetLangForEditDistanceReport;

    /// <summary>
    /// Report metadata. Its Note decides whether the comment block receives the hiding style.
    /// </summary>
    private ReportInfo currentReportInfo;
    /// <summary>
    /// Selects the CCJK snippet variants, which add Asian-character and non-Asian-word columns. It
    /// also adds the same two cells to hand-built rows.
    /// </summary>
    private bool isSourceLangCCJK;
    /// <summary>
    /// Chooses whether the shared denominator for percentages is the segment, source word or source
    /// character total.
    /// </summary>
    private ReportCalculationMode reportCalculationMode;
    /// <summary>
    /// When false, the analysis MT variables are never set and the MT row sub-part renders as an
    /// empty string.
    /// </summary>
    private bool includeMachineTranslated;

    #endregion *** Fields ***

    #region *** Methods ***

    /// <summary>
    /// Builds a standalone analysis page: a project header, the analysis body and the embedded
    /// stylesheet. Machine-translated rows are included only for the AnalysisWithMT report type.
    /// The casts require ReportSettings and ReportItem to be the analysis types, otherwise they
    /// throw InvalidCastException.
    /// </summary>
    public string EmitAnalysisReportFile(ReportFileArguments arguments, WeightConfig weightConfig)
    {
      var includeMachineTranslated = arguments.ReportInfo.ReportType == ReportType.AnalysisWithMT;
      var header = CreateAnalysisReportFileHeader(arguments.ProjectName, arguments.ReportInfo, arguments.LanguageCodes);
      var body = EmitAnalysisReport(arguments.ReportInfo, (AnalysisReportSettings)arguments.ReportSettings, (AnalysisReportItem)arguments.ReportItem, arguments.ReportCalculationMode, arguments.IsSourceLanguageCCJK, weightConfig, includeMachineTranslated);
      // Throws when the embedded stylesheet resource is missing, so this path yields no page
      // without styles.
      var css = LoadReportStyle();

      var htmlParts = new HtmlParts
      {
        Title = "Analysis report",
        Body = header + body,
        Css = css
      };
      return CreateHtmlContent(htmlParts);
    }

    /// <summary>
    /// Convenience overload that starts from a fresh dictionary and sets
    /// analysis-reportinfo-fullhtml to an empty string, so the template gets an empty value rather
    /// than a missing key. Pre-translation with a subset of resources is passed as false.
    /// </summary>
    public string EmitAnalysisReport(ReportInfo reportInfo, AnalysisReportSettings settings, AnalysisReportItem report, ReportCalculationMode reportCalculationMode, bool isSourceLangCCJK, WeightConfig weightConfig, bool includeMachineTranslated = false)
    {
      var snippetVars = new Dictionary<string, object>();
      snippetVars["analysis-reportinfo-fullhtml"] = string.Empty;
      return this.EmitAnalysisReport(reportInfo, settings, report, reportCalculationMode, isSourceLangCCJK, weightConfig, snippetVars, false, includeMachineTranslated);
    }

    /// <summary>
    /// Main analysis entry. State goes into the fields first, because SetAnalysisReportSnippetVars
    /// and the sub-part emitters read reportCalculationMode, includeMachineTranslated and
    /// isSourceLangCCJK from there. The caller's dictionary becomes the live variable set and is
    /// filled in place, so the caller can read the values afterwards.
    /// </summary>
    public string EmitAnalysisReport(ReportInfo reportInfo, AnalysisReportSettings settings, AnalysisReportItem report, ReportCalculationMode reportCalculationMode, bool isSourceLangCCJK, WeightConfig weightConfig, Dictionary<string, object> snippetVars, bool supportsPreTransWithSubsetOfResources = false, bool includeMachineTranslated = false)
    {
      this.currentReportInfo = reportInfo;
      this.isSourceLangCCJK = isSourceLangCCJK;
      this.reportCalculationMode = reportCalculationMode;
      this.snippetVars = snippetVars;
      this.includeMachineTranslated = includeMachineTranslated;

      // Variables must be filled before GetSnippet runs, since the bar and weight sub-parts parse
      // or look up these stored keys.
      this.SetAnalysisReportSnippetVars(reportInfo, settings, report, weightConfig, supportsPreTransWithSubsetOfResources);

      // CCJK source languages get the template with the extra Asian columns.
      // EmitAnalysisReportMtRow makes the same choice from the same flag, so the hand-built MT row
      // matches the table.
      string snippetName = (isSourceLangCCJK ? "pov_reports_analysis_asian" : "pov_reports_analysis");

      string html = this.GetSnippet(snippetName);

      return html;
    }
    
    /// <summary>
    /// Builds a standalone post-translation page. Without a user name, the summary and every user
    /// section are rendered; with a user name, only that user's section is rendered. The inherited
    /// snippetVars is not replaced here, so values go into whatever dictionary the builder already
    /// holds. The header variables that EmitPostTransAnalysisReport fills are not set on this path.
    /// </summary>
    public string EmitPostTransAnalysisReportFile(ReportFileArguments arguments, string userName)
    {
      this.currentReportInfo = arguments.ReportInfo;
      this.isSourceLangCCJK = arguments.IsSourceLanguageCCJK;
      this.reportCalculationMode = arguments.ReportCalculationMode;
      this.currentPostTranAnalysisReport = (PostTransAnalysisReport)arguments.ReportItem;

      var header = CreatePostTransAnalysisReportFileHeader(arguments.ProjectName, arguments.ReportInfo, arguments.LanguageCodes);
      string body;
      if (string.IsNullOrEmpty(userName))
      {
        body = EmitPostTransAnalysisReportData();
      }
      else
      {
        // Single throws InvalidOperationException when no per-user report, or more than one, has
        // this user name. The name must therefore match exactly one entry.
        var userReport = currentPostTranAnalysisReport.ByUser.Single(r => r.Username == userName);
        body = EmitPostTransAnalysisReportForUser(userReport);
      }
      var css = LoadReportStyle();

      var htmlParts = new HtmlParts
      {
        Title = "Post-translation analysis",
        Css = css,
        Body = header + body
      };
      return CreateHtmlContent(htmlParts);
    }

    /// <summary>
    /// Overload that supplies a fresh, empty variable dictionary.
    /// </summary>
    public string EmitPostTransAnalysisReport(ReportInfo reportInfo, ReportSettings settings, PostTransAnalysisReport report, ReportCalculationMode reportCalculationMode, bool isSourceLangCCJK)
    {
      return this.EmitPostTransAnalysisReport(reportInfo, settings, report, reportCalculationMode, isSourceLangCCJK, new Dictionary<string, object>());
    }

    /// <summary>
    /// Stores state and fills only the header variables. The per-section data variables are filled
    /// later, section by section, when the reportsPostTransData sub-part is requested.
    /// </summary>
    public string EmitPostTransAnalysisReport(ReportInfo reportInfo, ReportSettings settings, PostTransAnalysisReport report, ReportCalculationMode reportCalculationMode, bool isSourceLangCCJK, Dictionary<string, object> snippetVars)
    {
      this.currentReportInfo = reportInfo;
      this.isSourceLangCCJK = isSourceLangCCJK;
      this.reportCalculationMode = reportCalculationMode;
      this.snippetVars = snippetVars;
      this.currentPostTranAnalysisReport = report;

      this.SetPostTransAnalysisReportMetaSnippetVars(reportInfo, settings);

      string snippetName = "pov_reports_posttran";

      string html = this.GetSnippet(snippetName);

      return html;
    }

    /// <summary>
    /// Overload with a fresh dictionary in which progress-reportinfo-fullhtml is preset to an empty
    /// string.
    /// </summary>
    public string EmitProgressReport(ReportInfo reportInfo, ReportSettings settings, ProgressReport report, ReportCalculationMode reportCalculationMode, bool isSourceLangCCJK)
    {
      var snippetVars = new Dictionary<string, object>();
      snippetVars["progress-reportinfo-fullhtml"] = string.Empty;
      return this.EmitProgressReport(reportInfo, settings, report, reportCalculationMode, isSourceLangCCJK, snippetVars);
    }

    /// <summary>
    /// Stores state, fills all summary variables from report.Summary and renders the progress
    /// template. currentProgressReport must be set before rendering, since the by-user hidden flag
    /// and rows read its ByUser list.
    /// </summary>
    public string EmitProgressReport(ReportInfo reportInfo, ReportSettings settings, ProgressReport report, ReportCalculationMode reportCalculationMode, bool isSourceLangCCJK, Dictionary<string, object> snippetVars)
    {
      this.currentReportInfo = reportInfo;
      this.reportCalculationMode = reportCalculationMode;
      this.isSourceLangCCJK = isSourceLangCCJK;
      this.snippetVars = snippetVars;
      this.currentProgressReport = report;

      this.SetProgressReportSummarySnippetVars(reportInfo, settings, report.Summary);

      string html = this.GetSnippet("pov_reports_progress");

      return html;
    }

    /// <summary>
    /// Renders the reviewer-change report by concatenating snippet renders: a summary, then either
    /// one message row or group and item rows. The local snippetVars and this.snippetVars are the
    /// same dictionary, because each Fill helper writes into the object it receives and returns it.
    /// Every write is therefore seen by the next GetSnippet call, so each row must be rendered
    /// right after its variables are set.
    /// </summary>
    public string EmitReviewerChangeReport(
      ReviewerChangeReport currentReviewerChangeRep,
      ReportInfo reportInfo,
      ReportCalculationMode reportCalcMode,
      ReportSettings settings,
      Dictionary<string, object> snippetVars)
    {
      this.currentReportInfo = reportInfo;
      this.reportCalculationMode = reportCalcMode;
      this.snippetVars = snippetVars;

      StringBuilder retVal = new StringBuilder();

      // Key prefix shared by every row variable, e.g. reviewerChange-content-edited or
      // reviewerChange-content-usrOrDocName.
      string s = "reviewerChange-content-";
      // An empty report has no groups, or only groups with no items. It gets blank summary values
      // and a single row whose label is the localized empty-report message, with all twelve value
      // cells blank.
      if (this.IsEmptyReport(currentReviewerChangeRep))
      {
        // The helper returns the same dictionary, so this.snippetVars sees the blanked summary
        // values before the summary renders.
        snippetVars = FillSnippetVarsForEmptySummary(snippetVars);
        retVal.Append(this.GetSnippet("pov_reports_reviewerchange_summary"));
        string msg = RentaZoResourceManager.Instance.GetTrickyString("ReviewerChangeReport.ReportIsEmpty");
        FillSnippetVarsForGroupRow(msg, s, snippetVars);
        retVal.Append(GetSnippet("pov_reports_reviewerchange_row"));
      }
      else
      {
        // The grouping mode decides how the summary lists are built and whether group header rows
        // appear.
        ReportGroupingModes reportGroupingMode = GetReportGroupingMode(settings);
        ReviewerChangeReportCreationSettings rsettings = settings.ReviewerChangeReportCreationSettings;

        // Each summary list (documents, users, languages) comes back sorted and is then joined
        // with commas by FillSnippetVarsForSummary.
        var docs = GetDocuments(reportGroupingMode, currentReviewerChangeRep.ResultGroups, rsettings.IncludeDocsWithoutChange);
        var users = GetUsers(reportGroupingMode, currentReviewerChangeRep.ResultGroups);
        var languages = GetLanguagesForSummary(reportGroupingMode, currentReviewerChangeRep.ResultGroups, rsettings.IncludeDocsWithoutChange);
        snippetVars = FillSnippetVarsForSummary(snippetVars, rsettings.WordWeightOfTag, rsettings.CharWeightOfTag, languages, docs, users);

        retVal.Append(this.GetSnippet("pov_reports_reviewerchange_summary"));
        retVal.Append(CreateReportRows(currentReviewerChangeRep, reportGroupingMode, s));
      }

      // Closes a table and a div. No opening tags are written in this method, so they come from
      // the rendered summary snippet.
      retVal.Append("</table> &nbsp; </div> ");
      return retVal.ToString();
    }

    /// <summary>
    /// Overload that supplies a fresh, empty variable dictionary.
    /// </summary>
    public string EmitEditDistanceReport(EditDistanceReports report, string targetLang, ReportCalculationMode reportCalculationMode, bool isSourceLangCCJK)
    {
      var snippetVars = new Dictionary<string, object>();
      return this.EmitEditDistanceReport(report, targetLang, reportCalculationMode, isSourceLangCCJK, snippetVars);
    }

    /// <summary>
    /// Stores state for the edit-distance emitters, fills the settings variables and picks one of
    /// three templates. The target language is kept in a field so the document, version and detail
    /// sub-parts all cover the same language scope.
    /// </summary>
    public string EmitEditDistanceReport(EditDistanceReports report, string targetLang, ReportCalculationMode reportCalculationMode, bool isSourceLangCCJK, Dictionary<string, object> snippetVars)
    {
      this.currentReportInfo = report.Info;
      this.reportCalculationMode = reportCalculationMode;
      this.isSourceLangCCJK = isSourceLangCCJK;
      this.snippetVars = snippetVars;
      this.currentEditDistanceReport = report;
      this.currentTargetLangForEditDistanceReport = targetLang;

      this.SetEditDistanceSummarySnippetVars(report);

      string snippetName;
      // Custom version pairs use the per-file version template. Otherwise the measurement picks
      // the Levenshtein or the fuzzy template. The enum member is cast to short because
      // VersionsToUse is compared as a short.
      if (report.Settings.VersionsToUse == (short)EditDistanceVersionsToCompare.Custom)
      {
        snippetName = "pov_reports_editdistance_versions";
      }
      else
      {
        snippetName = report.Settings.DistanceMeasurement == EditDistanceMeasurement.Levenshtein ? "pov_reports_editdistance" : "pov_reports_editdistance_fuzzy";
      }

      return this.GetSnippet(snippetName);
    }

        /// <summary>
        /// Fills the edit-distance header variables: the escaped note, the text naming the compared
        /// versions, the word-count mode label and the distance measurement label.
        /// </summary>
        private void SetEditDistanceSummarySnippetVars(EditDistanceReports report)
        {
            // Unlike the analysis, post-translation and progress note variables, this note is
            // HTML-escaped before storage. A null note becomes an empty string.
            this.snippetVars["editdistance-reportInfo-comment"] = (report.Info.Note ?? "").EscapeHtml();

            string versions = "";
            // Values not listed in the switch leave the versions text empty.
            EditDistanceVersionsToCompare v = (EditDistanceVersionsToCompare)report.Settings.VersionsToUse;
            switch (v)
            {
                case EditDistanceVersionsToCompare.InsertedMatchesVSCurrentText:
                    versions = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.InsertedMatches") + "-" + RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentTranslation");
                    break;
                case EditDistanceVersionsToCompare.LastDeliveryVSCurrentText:
                    versions = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.LastDelivery") + "-" + RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.CurrentTranslation");
                    break;
                case EditDistanceVersionsToCompare.Reviewer1VSReviewer2:
                    versions = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer1") + "-" + RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer2");
                    break;
                case EditDistanceVersionsToCompare.TranslatorVSReviewer1:
                    versions = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Translator") + " - " + RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer1");
                    break;
                case EditDistanceVersionsToCompare.TranslatorVSReviewer2:
                    versions = RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Translator") + " - " + RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.Reviewer2");
                    break;
                case EditDistanceVersionsToCompare.Custom:
                    // Only the Custom case casts the settings to EditDistanceReportSettings to
                    // reach the chosen version pair. Both sides share the major number, e.g. major
                    // 3 with minors 1 and 4 gives 3.1 - 3.4.
                    var custVvc = ((EditDistanceReportSettings)report.Settings).CustomVersionsToCompare;
                    versions = String.Format("{0}.{1} - {2}.{3}",
                      custVvc.MajorVersion, custVvc.FirstMinorVersion,
                      custVvc.MajorVersion, custVvc.SecondMinorVersion);
                    break;
            }

            this.snippetVars["editdistance-reportSettings-versions"] = versions;
            // The rentaZo word-count mode is shown as the literal "rentaZo". Any other mode
            // shows a localized label.
            this.snippetVars["editdistance-reportSettings-wordCounts"] = report.Settings.WordCountMode == WordCountModes.RentaZo
              ? "rentaZo"
              : RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.TradosLikeWordCounts");

            // Any measurement other than Levenshtein is labelled with the fuzzy measurement text.
            this.snippetVars["editdistance-reportSettings-distanceMeasurement"] = report.Settings.DistanceMeasurement == EditDistanceMeasurement.Levenshtein
              ? RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ReportParamDistanceMeasurementLevenshtein")
              : RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.ReportParamDistanceMeasurementFuzzy");
        }


    #region *** Administrative methods ***

    /// <summary>
    /// Attribute sub-parts. The two names handled here return inline attribute text; any other name
    /// is passed to the base implementation.
    /// </summary>
    protected override string EmitAttSnippet(string subPartName)
    {
      if (subPartName == "divProgressByUsersIsHidden")
      {
        return this.EmitDivProgressByUsersIsHidden();
      }
      if (subPartName == "reportInfo-commentIsHidden")
      {
        return this.EmitReportCommentIsHidden();
      }
      return base.EmitAttSnippet(subPartName);
    }

    /// <summary>
    /// Maps sub-part names to HTML. Prefixed names carry a suffix: bar-analysis-tm100 becomes bar
    /// name tm100, and weight-analysis-xtransWeight becomes the variable key analysis-xtransWeight.
    /// Each emitter relies on the fields and variables set by the current Emit call. Unknown names
    /// give an empty string rather than an error.
    /// </summary>
    protected override string EmitSubSnippet(string subPartName)
    {
      if (subPartName.StartsWith("bar-progress-"))
      {
        string barName = subPartName.Substring("bar-progress-".Length);
        return this.EmitProgressReportProgressBars(barName);
      }
      else if (subPartName == "analysis-mtRow")
      {
        return this.EmitAnalysisReportMtRow();
      }
      else if (subPartName.StartsWith("bar-analysis-"))
      {
        string barName = subPartName.Substring("bar-analysis-".Length);
        return this.EmitAnalysisReportProgressBars(barName);
      }
      else if (subPartName.StartsWith("bar-ptanalysis-"))
      {
        string barName = subPartName.Substring("bar-ptanalysis-".Length);
        return this.EmitPostTransAnalysisReportProgressBars(barName);
      }
      else if (subPartName == "progressByUsers")
      {
        return this.EmitProgressReportByUsers();
      }
      else if (subPartName == "progressByUserElements")
      {
        return this.EmitProgressByUserElements();
      }
      else if (subPartName == "progressSummary")
      {
        return this.EmitProgressReportSummary();
      }
      else if (subPartName == "reportsPostTransData")
      {
        return this.EmitPostTransAnalysisReportData();
      }
      else if(subPartName.StartsWith("weight-"))
      {
        string partName = subPartName.Substring("weight-".Length);
        return this.EmitWeightedCounts(partName);
      }
      else if(subPartName == "editDistanceDocuments")
      {
        return this.EmitEditDistanceDocuments();
      }
      else if (subPartName == "editDistanceDocumentDetails")
      {
        return this.EmitEditDistanceDocumentDetails();
      }
      else if(subPartName == "editDistanceVersionDocuments")
      {
        return this.EmitEditDistanceVersionDocuments();
      }

      return string.Empty;
    }

    /// <summary>
    /// Returns an inline style that hides the comment block when the report note is null or empty.
    /// A note with text yields no style.
    /// </summary>
    private string EmitReportCommentIsHidden()
    {
      if (string.IsNullOrEmpty(this.currentReportInfo.Note))
      {
        return "display:none;";
      }

      return string.Empty;
    }

    /// <summary>
    /// Reads the stylesheet embedded in this assembly under a fixed manifest name. A missing
    /// resource gives a null stream, which is turned into InvalidOperationException. The reader
    /// owns the stream and disposes it when reading ends.
    /// </summary>
    private static string LoadReportStyle()
    {
      Assembly asm = Assembly.GetExecutingAssembly();
      Stream stm = asm.GetManifestResourceStream("RentaZo.Project.Reports.ReportStyle.css");
      if (stm == null)
      {
        throw new InvalidOperationException("Cannot find the report style definitions.");
      }

      using (StreamReader reader = new StreamReader(stm))
      {
        return reader.ReadToEnd();
      }
    }

    /// <summary>
    /// Header for analysis pages. Only the localized report-type label differs from the
    /// post-translation header.
    /// </summary>
    private static string CreateAnalysisReportFileHeader(string projectName, ReportInfo reportInfo, IEnumerable<string> languages)
    {
      string reportType = RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.Analysis");
      return CreateReportFileHeader(projectName, reportType, reportInfo, languages);
    }

    private static string CreatePostTransAnalysisReportFileHeader(string projectName, ReportInfo reportInfo, IEnumerable<string> languages)
    {
      string reportType = RentaZoResourceManager.Instance.GetString("Project.Reports.ReportInfo.PostTransAnalysis");
      return CreateReportFileHeader(projectName, reportType, reportInfo, languages);
    }

    /// <summary>
    /// Writes a report-pair div with an h1 holding the project name and report type separated by an
    /// en dash. A paragraph follows with the creation time, converted to local time in the current
    /// culture's short general format, and the language codes joined by commas. The project name
    /// and the joined languages are HTML-escaped. A null project name leaves that part of the
    /// heading empty.
    /// </summary>
    private static string CreateReportFileHeader(string projectName, string localizedReportType, ReportInfo reportInfo, IEnumerable<string> languages)
    {
      StringBuilder header = new StringBuilder();
      header.AppendLine("<div class=\"report-pair\">");
      header.AppendFormat("<h1>{0} – {1}</h1>", projectName?.EscapeHtml(), localizedReportType);
      header.AppendLine();
      header.AppendFormat("<p>{0:g} ({1})</p>", reportInfo.Created.ToLocalTime(), string.Join(", ", languages.ToArray()).EscapeHtml());
      header.AppendLine();
      header.AppendLine("</div>");
      return header.ToString();
    }

    /// <summary>
    /// Turns a stored analysis percentage into a bar whose width in pixels equals the percentage,
    /// e.g. 37 gives a 37px span. The value is read through ToString and int.Parse, so it must be
    /// stored in integer form. A zero or an unknown bar name gives a non-breaking space with no
    /// bar.
    /// </summary>
    private string EmitAnalysisReportProgressBars(string barName)
    {
      int perc = 0;
      if (barName == "all")
      {
        perc = int.Parse(this.snippetVars["analysis-allPerc"].ToString());
      }
      else if (barName == "xtrans")
      {
        perc = int.Parse(this.snippetVars["analysis-xtransPerc"].ToString());
      }
      else if (barName == "repetition")
      {
        perc = int.Parse(this.snippetVars["analysis-repetitionPerc"].ToString());
      }
      else if (barName == "tm101")
      {
        perc = int.Parse(this.snippetVars["analysis-tm101Perc"].ToString());
      }
      else if (barName == "tm100")
      {
        perc = int.Parse(this.snippetVars["analysis-tm100Perc"].ToString());
      }
      else if (barName == "tm95_99")
      {
        perc = int.Parse(this.snippetVars["analysis-tm95_99Perc"].ToString());
      }
      else if (barName == "tm85_94")
      {
        perc = int.Parse(this.snippetVars["analysis-tm85_94Perc"].ToString());
      }
      else if (barName == "tm75_84")
      {
        perc = int.Parse(this.snippetVars["analysis-tm75_84Perc"].ToString());
      }
      else if (barName == "tm50_74")
      {
        perc = int.Parse(this.snippetVars["analysis-tm50_74Perc"].ToString());
      }
      else if (barName == "noMatch")
      {
        perc = int.Parse(this.snippetVars["analysis-noMatchPerc"].ToString());
      }
      else if (barName == "mt")
      {
        // The mt key exists only when machine-translated rows are included. This branch is reached
        // through EmitAnalysisReportMtRow, which returns early otherwise.
        perc = int.Parse(this.snippetVars["analysis-mtPerc"].ToString());
      }

      if (perc == 0)
      {
        return "&nbsp;";
      }

      return "<span style='width: " + perc.ToString() + "px;'>&nbsp;</span>";
    }

    /// <summary>
    /// Fills every analysis variable: setting labels, the based-on text, locked-row and space
    /// options, and per match category the segment, word, character, tag, Asian-character and
    /// non-Asian-word counts plus percent and weight. With ShowWeightedCounts on, word, character,
    /// Asian and non-Asian cells show the raw count followed by the weighted count in parentheses.
    /// Segment and tag counts are never weighted.
    /// </summary>
    private void SetAnalysisReportSnippetVars(ReportInfo reportInfo, AnalysisReportSettings settings, AnalysisReportItem report, WeightConfig weightConfig, bool supportsPreTransWithSubsetOfResources)
    {
      // The note is stored without HTML escaping here.
      this.snippetVars["analysis-reportInfo-comment"] = reportInfo.Note ?? "";

      this.snippetVars["analysis-reportSettings-crossFileRepetition"] = RentaZoResourceManager.Instance
        .GetTrickyString(settings.DisableCrossFileRepetition ? "Project.POV.ReportsCtrl.No" : "Project.POV.ReportsCtrl.Yes")
        .EscapeHtml();

      this.snippetVars["analysis-reportSettings-wordCount"] = WordCountModes.GetWordCountModeString(settings.WordCountMode);
      this.snippetVars["analysis-reportSettings-tagWord"] = settings.TagWeightWord.ToString("0.00");
      this.snippetVars["analysis-reportSettings-tagChar"] = settings.TagWeightChar.ToString("0.00");

      this.snippetVars["analysis-reportSettings-repetitionPreferenceOver100"] = RentaZoResourceManager.Instance
        .GetTrickyString(settings.RepetitionPreferenceOver100 ? "Project.POV.ReportsCtrl.Yes" : "Project.POV.ReportsCtrl.No")
        .EscapeHtml();

      this.snippetVars["analysis-reportSettings-showWeightedCounts"] = RentaZoResourceManager.Instance
        .GetTrickyString(settings.ShowWeightedCounts ? "Project.POV.ReportsCtrl.Yes" : "Project.POV.ReportsCtrl.No")
        .EscapeHtml();
      // Kept as a real bool because EmitWeightedCounts casts this key back to bool. The Yes/No
      // string above is what the settings table shows.
      this.snippetVars["analysis-reportSettings-showWeightedCounts-bool"] = settings.ShowWeightedCounts;


      // All category percentages share one denominator chosen by the calculation mode; e.g. in
      // Words mode it is the total source word count of all rows. A mode outside the three cases
      // leaves it at zero.
      int allTotal = 0;
      switch (this.reportCalculationMode)
      {
        case ReportCalculationMode.Segments:
          allTotal = report.TMAll.SegmentCount;
          break;
        case ReportCalculationMode.Words:
          allTotal = report.TMAll.SourceWordCount;
          break;
        case ReportCalculationMode.Characters:
          allTotal = report.TMAll.SourceCharCount;
          break;
      }
      
      // Neither option gives the repetitions-only label. TMs alone give the TM label and
      // homogeneity alone gives its label. Both give the TM label, a comma and the homogeneity
      // label.
      if (!settings.Homogenity && !settings.ProjectTmsAndCorpora)
      {
        this.snippetVars["basedOn"] = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.OnlyReps");
      }
      else
      {
        string basedOnString = "";
        if (settings.ProjectTmsAndCorpora)
        {
          basedOnString = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.SearchTmsAndCorpora");
        }
        if (settings.Homogenity)
        {
          if(basedOnString == "")
          {
            basedOnString = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.Homogenity");
          }
          else
          {           
            basedOnString = basedOnString + ", " + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.Homogenity");
          }
        }
        this.snippetVars["basedOn"] = basedOnString;
      }

      if (settings.IncludeLockedRows)
      {
        this.snippetVars["lockedRows"] = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.IncludedLockedRows");
      }
      else
      {
        this.snippetVars["lockedRows"] = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.NotIncludedLockedRows");
      }

      if (settings.IncludeSpacesInCharCount)
      {
        this.snippetVars["includeSpacesInCharCount"] = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.IncludedSpacesInCharCount");
      }
      else
      {
        this.snippetVars["includeSpacesInCharCount"] = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisBasedOn.NotIncludedSpacesInCharCount");
      }

      // One helper computes every weighted value. Totals use
      // GetTotalWeightedNumberForAnalysisReport over the whole report; each category uses
      // GetWeightedNumber with that category's weight from weightConfig.
      WeightedCountsHelper weightedCountHelper = new WeightedCountsHelper();
      this.snippetVars["analysis-allSegCount"] = report.TMAll.SegmentCount;
      // With weighted counts on, e.g. 1200 source words with a weighted result of 540 produce the
      // text 1200 (540). With them off, only 1200 is stored.
      this.snippetVars["analysis-allWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMAll.SourceWordCount, weightedCountHelper.GetTotalWeightedNumberForAnalysisReport(report, WeightedCountsHelper.MeasuementTypes.WordCount, weightConfig))
        : report.TMAll.SourceWordCount.ToString();
      this.snippetVars["analysis-allCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMAll.SourceCharCount, weightedCountHelper.GetTotalWeightedNumberForAnalysisReport(report, WeightedCountsHelper.MeasuementTypes.CharCount, weightConfig))
        : report.TMAll.SourceCharCount.ToString();
      this.snippetVars["analysis-allTagCount"] = report.TMAll.SourceTagCount;
      this.snippetVars["analysis-allAsianCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMAll.SourceAsianCharCount, weightedCountHelper.GetTotalWeightedNumberForAnalysisReport(report, WeightedCountsHelper.MeasuementTypes.AsianCharCount, weightConfig))
        : report.TMAll.SourceAsianCharCount.ToString();
      this.snippetVars["analysis-allNonAsianWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMAll.SourceNonAsianWordCount, weightedCountHelper.GetTotalWeightedNumberForAnalysisReport(report, WeightedCountsHelper.MeasuementTypes.NonAsianWordCount, weightConfig))
        : report.TMAll.SourceNonAsianWordCount.ToString();
      // The all-rows percent is computed against the very total it was drawn from.
      this.snippetVars["analysis-allPerc"] = report.TMAll.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["analysis-xtransSegCount"] = report.XTranslated.SegmentCount;
      this.snippetVars["analysis-xtransWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.XTranslated.SourceWordCount, weightedCountHelper.GetWeightedNumber(report.XTranslated.SourceWordCount, weightConfig.XTranslated))
        : report.XTranslated.SourceWordCount.ToString();
      this.snippetVars["analysis-xtransCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.XTranslated.SourceCharCount, weightedCountHelper.GetWeightedNumber(report.XTranslated.SourceCharCount, weightConfig.XTranslated))
        : report.XTranslated.SourceCharCount.ToString();
      this.snippetVars["analysis-xtransTagCount"] = report.XTranslated.SourceTagCount;
      this.snippetVars["analysis-xtransAsianCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.XTranslated.SourceAsianCharCount, weightedCountHelper.GetWeightedNumber(report.XTranslated.SourceAsianCharCount, weightConfig.XTranslated))
        : report.XTranslated.SourceAsianCharCount.ToString();
      this.snippetVars["analysis-xtransNonAsianWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.XTranslated.SourceNonAsianWordCount, weightedCountHelper.GetWeightedNumber(report.XTranslated.SourceNonAsianWordCount, weightConfig.XTranslated))
        : report.XTranslated.SourceNonAsianWordCount.ToString();
      this.snippetVars["analysis-xtransPerc"] = report.XTranslated.GetPercent(this.reportCalculationMode, allTotal);
      // Weight cells show the configured weight followed by a space and a percent sign, e.g. 25
      // gives 25 %. The weight- sub-parts read these keys.
      this.snippetVars["analysis-xtransWeight"] = string.Format("{0} %", weightConfig.XTranslated);

      this.snippetVars["analysis-repetitionSegCount"] = report.TMRepetition.SegmentCount;
      this.snippetVars["analysis-repetitionWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMRepetition.SourceWordCount, weightedCountHelper.GetWeightedNumber(report.TMRepetition.SourceWordCount, weightConfig.TMRepetition))
        : report.TMRepetition.SourceWordCount.ToString();
      this.snippetVars["analysis-repetitionCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMRepetition.SourceCharCount, weightedCountHelper.GetWeightedNumber(report.TMRepetition.SourceCharCount, weightConfig.TMRepetition))
        : report.TMRepetition.SourceCharCount.ToString();
      this.snippetVars["analysis-repetitionTagCount"] = report.TMRepetition.SourceTagCount;
      this.snippetVars["analysis-repetitionAsianCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMRepetition.SourceAsianCharCount, weightedCountHelper.GetWeightedNumber(report.TMRepetition.SourceAsianCharCount, weightConfig.TMRepetition))
        : report.TMRepetition.SourceAsianCharCount.ToString();
      this.snippetVars["analysis-repetitionNonAsianWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMRepetition.SourceNonAsianWordCount, weightedCountHelper.GetWeightedNumber(report.TMRepetition.SourceNonAsianWordCount, weightConfig.TMRepetition))
        : report.TMRepetition.SourceNonAsianWordCount.ToString();
      this.snippetVars["analysis-repetitionPerc"] = report.TMRepetition.GetPercent(this.reportCalculationMode, allTotal);
      this.snippetVars["analysis-repetitionWeight"] = string.Format("{0} %", weightConfig.TMRepetition);

      this.snippetVars["analysis-tm101SegCount"] = report.TMHits101.SegmentCount;
      this.snippetVars["analysis-tm101WordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits101.SourceWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits101.SourceWordCount, weightConfig.TMHits101))
        : report.TMHits101.SourceWordCount.ToString();
      this.snippetVars["analysis-tm101CharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits101.SourceCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits101.SourceCharCount, weightConfig.TMHits101))
        : report.TMHits101.SourceCharCount.ToString();
      this.snippetVars["analysis-tm101TagCount"] = report.TMHits101.SourceTagCount;
      this.snippetVars["analysis-tm101AsianCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits101.SourceAsianCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits101.SourceAsianCharCount, weightConfig.TMHits101))
        : report.TMHits101.SourceAsianCharCount.ToString();
      this.snippetVars["analysis-tm101NonAsianWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits101.SourceNonAsianWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits101.SourceNonAsianWordCount, weightConfig.TMHits101))
        : report.TMHits101.SourceNonAsianWordCount.ToString();
      this.snippetVars["analysis-tm101Perc"] = report.TMHits101.GetPercent(this.reportCalculationMode, allTotal);
      this.snippetVars["analysis-tm101Weight"] = string.Format("{0} %", weightConfig.TMHits101);

      this.snippetVars["analysis-tm100SegCount"] = report.TMHits100.SegmentCount;
      this.snippetVars["analysis-tm100WordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits100.SourceWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits100.SourceWordCount, weightConfig.TMHits100))
        : report.TMHits100.SourceWordCount.ToString();
      this.snippetVars["analysis-tm100CharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits100.SourceCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits100.SourceCharCount, weightConfig.TMHits100))
        : report.TMHits100.SourceCharCount.ToString();
      this.snippetVars["analysis-tm100TagCount"] = report.TMHits100.SourceTagCount;
      this.snippetVars["analysis-tm100AsianCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits100.SourceAsianCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits100.SourceAsianCharCount, weightConfig.TMHits100))
        : report.TMHits100.SourceAsianCharCount.ToString();
      this.snippetVars["analysis-tm100NonAsianWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits100.SourceNonAsianWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits100.SourceNonAsianWordCount, weightConfig.TMHits100))
        : report.TMHits100.SourceNonAsianWordCount.ToString();
      this.snippetVars["analysis-tm100Perc"] = report.TMHits100.GetPercent(this.reportCalculationMode, allTotal);
      this.snippetVars["analysis-tm100Weight"] = string.Format("{0} %", weightConfig.TMHits100);

      this.snippetVars["analysis-tm95_99SegCount"] = report.TMHits95_99.SegmentCount;
      this.snippetVars["analysis-tm95_99WordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits95_99.SourceWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits95_99.SourceWordCount, weightConfig.TMHits95_99))
        : report.TMHits95_99.SourceWordCount.ToString();
      this.snippetVars["analysis-tm95_99CharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits95_99.SourceCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits95_99.SourceCharCount, weightConfig.TMHits95_99))
        : report.TMHits95_99.SourceCharCount.ToString();
      this.snippetVars["analysis-tm95_99TagCount"] = report.TMHits95_99.SourceTagCount;
      this.snippetVars["analysis-tm95_99AsianCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits95_99.SourceAsianCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits95_99.SourceAsianCharCount, weightConfig.TMHits95_99))
        : report.TMHits95_99.SourceAsianCharCount.ToString();
      this.snippetVars["analysis-tm95_99NonAsianWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits95_99.SourceNonAsianWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits95_99.SourceNonAsianWordCount, weightConfig.TMHits95_99))
        : report.TMHits95_99.SourceNonAsianWordCount.ToString();
      this.snippetVars["analysis-tm95_99Perc"] = report.TMHits95_99.GetPercent(this.reportCalculationMode, allTotal);
      this.snippetVars["analysis-tm95_99Weight"] = string.Format("{0} %", weightConfig.TMHits95_99);

      this.snippetVars["analysis-tm85_94SegCount"] = report.TMHits85_94.SegmentCount;
      this.snippetVars["analysis-tm85_94WordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits85_94.SourceWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits85_94.SourceWordCount, weightConfig.TMHits85_94))
        : report.TMHits85_94.SourceWordCount.ToString();
      this.snippetVars["analysis-tm85_94CharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits85_94.SourceCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits85_94.SourceCharCount, weightConfig.TMHits85_94))
        : report.TMHits85_94.SourceCharCount.ToString();
      this.snippetVars["analysis-tm85_94TagCount"] = report.TMHits85_94.SourceTagCount;
      this.snippetVars["analysis-tm85_94AsianCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits85_94.SourceAsianCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits85_94.SourceAsianCharCount, weightConfig.TMHits85_94))
        : report.TMHits85_94.SourceAsianCharCount.ToString();
      this.snippetVars["analysis-tm85_94NonAsianWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits85_94.SourceNonAsianWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits85_94.SourceNonAsianWordCount, weightConfig.TMHits85_94))
        : report.TMHits85_94.SourceNonAsianWordCount.ToString();
      this.snippetVars["analysis-tm85_94Perc"] = report.TMHits85_94.GetPercent(this.reportCalculationMode, allTotal);
      this.snippetVars["analysis-tm85_94Weight"] = string.Format("{0} %", weightConfig.TMHits85_94);

      this.snippetVars["analysis-tm75_84SegCount"] = report.TMHits75_84.SegmentCount;
      this.snippetVars["analysis-tm75_84WordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits75_84.SourceWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits75_84.SourceWordCount, weightConfig.TMHits75_84))
        : report.TMHits75_84.SourceWordCount.ToString();
      this.snippetVars["analysis-tm75_84CharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits75_84.SourceCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits75_84.SourceCharCount, weightConfig.TMHits75_84))
        : report.TMHits75_84.SourceCharCount.ToString();
      this.snippetVars["analysis-tm75_84TagCount"] = report.TMHits75_84.SourceTagCount;
      this.snippetVars["analysis-tm75_84AsianCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits75_84.SourceAsianCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits75_84.SourceAsianCharCount, weightConfig.TMHits75_84))
        : report.TMHits75_84.SourceAsianCharCount.ToString();
      this.snippetVars["analysis-tm75_84NonAsianWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits75_84.SourceNonAsianWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits75_84.SourceNonAsianWordCount, weightConfig.TMHits75_84))
        : report.TMHits75_84.SourceNonAsianWordCount.ToString();
      this.snippetVars["analysis-tm75_84Perc"] = report.TMHits75_84.GetPercent(this.reportCalculationMode, allTotal);
      this.snippetVars["analysis-tm75_84Weight"] = string.Format("{0} %", weightConfig.TMHits75_84);

      this.snippetVars["analysis-tm50_74SegCount"] = report.TMHits50_74.SegmentCount;
      this.snippetVars["analysis-tm50_74WordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits50_74.SourceWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits50_74.SourceWordCount, weightConfig.TMHits50_74))
        : report.TMHits50_74.SourceWordCount.ToString();
      this.snippetVars["analysis-tm50_74CharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits50_74.SourceCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits50_74.SourceCharCount, weightConfig.TMHits50_74))
        : report.TMHits50_74.SourceCharCount.ToString();
      this.snippetVars["analysis-tm50_74TagCount"] = report.TMHits50_74.SourceTagCount;
      this.snippetVars["analysis-tm50_74AsianCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits50_74.SourceAsianCharCount, weightedCountHelper.GetWeightedNumber(report.TMHits50_74.SourceAsianCharCount, weightConfig.TMHits50_74))
        : report.TMHits50_74.SourceAsianCharCount.ToString();
      this.snippetVars["analysis-tm50_74NonAsianWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMHits50_74.SourceNonAsianWordCount, weightedCountHelper.GetWeightedNumber(report.TMHits50_74.SourceNonAsianWordCount, weightConfig.TMHits50_74))
        : report.TMHits50_74.SourceNonAsianWordCount.ToString();
      this.snippetVars["analysis-tm50_74Perc"] = report.TMHits50_74.GetPercent(this.reportCalculationMode, allTotal);
      this.snippetVars["analysis-tm50_74Weight"] = String.Format("{0} %", weightConfig.TMHits50_74);

      this.snippetVars["analysis-noMatchSegCount"] = report.TMNoHits.SegmentCount;
      this.snippetVars["analysis-noMatchWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMNoHits.SourceWordCount, weightedCountHelper.GetWeightedNumber(report.TMNoHits.SourceWordCount, weightConfig.TMNoHits))
        : report.TMNoHits.SourceWordCount.ToString();
      this.snippetVars["analysis-noMatchCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMNoHits.SourceCharCount, weightedCountHelper.GetWeightedNumber(report.TMNoHits.SourceCharCount, weightConfig.TMNoHits))
        : report.TMNoHits.SourceCharCount.ToString();
      this.snippetVars["analysis-noMatchTagCount"] = report.TMNoHits.SourceTagCount;
      this.snippetVars["analysis-noMatchAsianCharCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMNoHits.SourceAsianCharCount, weightedCountHelper.GetWeightedNumber(report.TMNoHits.SourceAsianCharCount, weightConfig.TMNoHits))
        : report.TMNoHits.SourceAsianCharCount.ToString();
      this.snippetVars["analysis-noMatchNonAsianWordCount"] = settings.ShowWeightedCounts
        ? string.Format("{0} ({1})", report.TMNoHits.SourceNonAsianWordCount, weightedCountHelper.GetWeightedNumber(report.TMNoHits.SourceNonAsianWordCount, weightConfig.TMNoHits))
        : report.TMNoHits.SourceNonAsianWordCount.ToString();
      this.snippetVars["analysis-noMatchPerc"] = report.TMNoHits.GetPercent(this.reportCalculationMode, allTotal);
      this.snippetVars["analysis-noMatchWeight"] = String.Format("{0} %", weightConfig.TMNoHits);

      // MT variables are set only for analyses with machine translation. EmitAnalysisReportMtRow
      // returns early otherwise, so these keys are not read when absent.
      if (this.includeMachineTranslated)
      {
        this.snippetVars["analysis-mtSegCount"] = report.MachineTranslated.SegmentCount;
        this.snippetVars["analysis-mtWordCount"] = settings.ShowWeightedCounts
          ? string.Format("{0} ({1})", report.MachineTranslated.SourceWordCount, weightedCountHelper.GetWeightedNumber(report.MachineTranslated.SourceWordCount, weightConfig.MachineTranslated))
          : report.MachineTranslated.SourceWordCount.ToString();
        this.snippetVars["analysis-mtCharCount"] = settings.ShowWeightedCounts
          ? string.Format("{0} ({1})", report.MachineTranslated.SourceCharCount, weightedCountHelper.GetWeightedNumber(report.MachineTranslated.SourceCharCount, weightConfig.MachineTranslated))
          : report.MachineTranslated.SourceCharCount.ToString();
        this.snippetVars["analysis-mtTagCount"] = report.MachineTranslated.SourceTagCount;
        this.snippetVars["analysis-mtAsianCharCount"] = settings.ShowWeightedCounts
          ? string.Format("{0} ({1})", report.MachineTranslated.SourceAsianCharCount, weightedCountHelper.GetWeightedNumber(report.MachineTranslated.SourceAsianCharCount, weightConfig.MachineTranslated))
          : report.MachineTranslated.SourceAsianCharCount.ToString();
        this.snippetVars["analysis-mtNonAsianWordCount"] = settings.ShowWeightedCounts
          ? string.Format("{0} ({1})", report.MachineTranslated.SourceNonAsianWordCount, weightedCountHelper.GetWeightedNumber(report.MachineTranslated.SourceNonAsianWordCount, weightConfig.MachineTranslated))
          : report.MachineTranslated.SourceNonAsianWordCount.ToString();
        this.snippetVars["analysis-mtPerc"] = report.MachineTranslated.GetPercent(this.reportCalculationMode, allTotal);
        this.snippetVars["analysis-mtWeight"] = String.Format("{0} %", weightConfig.MachineTranslated);
      }
    }

    /// <summary>
    /// Emits a cell for the weight column only while weighted counts are shown; otherwise it
    /// returns an empty string, so the column disappears from the header and the rows alike. The
    /// name header gives the localized title, weightAll gives an empty cell for the total row, and
    /// any other name is used directly as a variable key. The cast needs the bool key set by
    /// SetAnalysisReportSnippetVars, so this serves analysis rendering only.
    /// </summary>
    private string EmitWeightedCounts(string partName)
    {
      if ((bool)this.snippetVars["analysis-reportSettings-showWeightedCounts-bool"])
      {
        if (partName == "header")
        {
          return string.Format("<td>{0}</td>", RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.Weight"));
        }
        else if (partName == "weightAll")
        {
          return "<td>&nbsp;</td>";
        }
        else
        {
          return string.Format("<td>{0}</td>", this.snippetVars[partName]);
        }
      }
      else
      {
        return string.Empty;
      }
    }

    /// <summary>
    /// Builds the machine-translated analysis row by hand. Cell order is name, segments, words, the
    /// two CCJK columns when the source is CCJK, characters, the optional weight cell, tags,
    /// percent and bar. This order must line up with the columns of the analysis template chosen
    /// for the same CCJK flag.
    /// </summary>
    private string EmitAnalysisReportMtRow()
    {
      if (!this.includeMachineTranslated)
      {
        return string.Empty;
      }

      var mtName = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.AnalysisCategory.MachineTranslated").EscapeHtml();
      var wcHtml = EmitWeightedCounts("analysis-mtWeight");
      var barHtml = this.EmitAnalysisReportProgressBars("mt");

      var html = new StringBuilder();
      html.Append("<tr class=\"data1 defaultchart\">");
      html.AppendFormat("<td class=\"left\">{0}</td>", mtName);
      html.AppendFormat("<td><span>{0}</span></td>", this.snippetVars["analysis-mtSegCount"]);
      html.AppendFormat("<td><span>{0}</span></td>", this.snippetVars["analysis-mtWordCount"]);
      if (this.isSourceLangCCJK)
      {
        html.AppendFormat("<td><span>{0}</span></td>", this.snippetVars["analysis-mtAsianCharCount"]);
        html.AppendFormat("<td><span>{0}</span></td>", this.snippetVars["analysis-mtNonAsianWordCount"]);
      }
      html.AppendFormat("<td><span>{0}</span></td>", this.snippetVars["analysis-mtCharCount"]);
      html.Append(wcHtml);
      html.AppendFormat("<td><span>{0}</span></td>", this.snippetVars["analysis-mtTagCount"]);
      html.AppendFormat("<td><span>{0}</span></td>", this.snippetVars["analysis-mtPerc"]);
      html.AppendFormat("<td class=\"chart-bar\">{0}</td>", barHtml);
      html.Append("</tr>");
      return html.ToString();
    }

    /// <summary>
    /// Renders post-translation data. With at least one user, it writes the summary section and
    /// then one section per user in list order. With no users, it writes a paragraph with the
    /// localized empty-report message. The sections share the same ptanalysis variables, each
    /// filled right before its render.
    /// </summary>
    private string EmitPostTransAnalysisReportData()
    {
      var htmlStringBuilder = new StringBuilder();

      if (this.currentPostTranAnalysisReport.ByUser.Count > 0)
      {
        htmlStringBuilder.Append(this.EmitPostTransAnalysisReportSummary());
        foreach (var userReport in this.currentPostTranAnalysisReport.ByUser)
        {
          htmlStringBuilder.Append(this.EmitPostTransAnalysisReportForUser(userReport));
        }
      }
      else
      {
        return "<p>" + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.PostTransAnalysis.EmptyReport") + "</p>";
      }

      return htmlStringBuilder.ToString();
    }

    /// <summary>
    /// Returns null when there is no summary. StringBuilder.Append adds nothing for a null string,
    /// so the caller simply gets no summary section.
    /// </summary>
    private string EmitPostTransAnalysisReportSummary()
    {
      if (this.currentPostTranAnalysisReport.Summary == null)
      {
        return null;
      }

      string snippetName = (isSourceLangCCJK ? "pov_reports_posttransanalysis_asian" : "pov_reports_posttransanalysis");
      // The localized summary label fills the userName slot, so the summary renders with the same
      // template as a user section.
      this.SetPostTransAnalysisDataReportSnippetVars(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.PostTransAnalysis.Summary"), this.currentPostTranAnalysisReport.Summary);

      return this.GetSnippet(snippetName);
    }

    /// <summary>
    /// Fills the ptanalysis variables from one user's data and renders that section at once. The
    /// next call overwrites the same keys.
    /// </summary>
    private string EmitPostTransAnalysisReportForUser(PostTransAnalysisReportForUser reportForUser)
    {
      string snippetName = (this.isSourceLangCCJK ? "pov_reports_posttransanalysis_asian" : "pov_reports_posttransanalysis");
      this.SetPostTransAnalysisDataReportSnippetVars(reportForUser.Username, reportForUser);

      return this.GetSnippet(snippetName);
    }

    /// <summary>
    /// Uses the same bar scheme as the analysis bars, but over ptanalysis keys, with autoProp and
    /// fragments categories instead of MT. The percent becomes the pixel width; zero or an unknown
    /// name gives a non-breaking space.
    /// </summary>
    private string EmitPostTransAnalysisReportProgressBars(string barName)
    {
      int perc = 0;
      if (barName == "all")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-allPerc"].ToString());
      }
      else if (barName == "xtrans")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-xtransPerc"].ToString());
      }
      else if (barName == "autoProp")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-autoPropPerc"].ToString());
      }
      else if (barName == "tm101")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-tm101Perc"].ToString());
      }
      else if (barName == "tm100")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-tm100Perc"].ToString());
      }
      else if (barName == "tm95_99")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-tm95_99Perc"].ToString());
      }
      else if (barName == "tm85_94")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-tm85_94Perc"].ToString());
      }
      else if (barName == "tm75_84")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-tm75_84Perc"].ToString());
      }
      else if (barName == "tm50_74")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-tm50_74Perc"].ToString());
      }
      else if (barName == "fragments")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-fragmentsPerc"].ToString());
      }
      else if (barName == "noMatch")
      {
        perc = int.Parse(this.snippetVars["ptanalysis-noMatchPerc"].ToString());
      }

      if (perc == 0)
      {
        return "&nbsp;";
      }

      return "<span style='width: " + perc.ToString() + "px;'>&nbsp;</span>";
    }

    /// <summary>
    /// Fills the post-translation header: the unescaped note, the repetition preference, tag
    /// weights with two decimals (e.g. 0.5 gives 0.50 where the separator is a period), the
    /// word-count mode and whether spaces count as characters.
    /// </summary>
    private void SetPostTransAnalysisReportMetaSnippetVars(ReportInfo reportInfo, ReportSettings settings)
    {
      this.snippetVars["posttran-reportInfo-comment"] = reportInfo.Note ?? "";
      this.snippetVars["posttran-reportSettings-repetitionPreferenceOver100"] = RentaZoResourceManager.Instance
        .GetTrickyString(settings.RepetitionPreferenceOver100 ? "Project.POV.ReportsCtrl.Yes" : "Project.POV.ReportsCtrl.No")
        .EscapeHtml();
      this.snippetVars["posttran-reportSettings-tagWord"] = settings.TagWeightWord.ToString("0.00");
      this.snippetVars["posttran-reportSettings-tagChar"] = settings.TagWeightChar.ToString("0.00");

      this.snippetVars["posttran-reportSettings-wordCount"] = WordCountModes.GetWordCountModeString(settings.WordCountMode);
      if (settings.IncludeSpacesInCharCount)
      {
        this.snippetVars["posttran-reportSettings-includeSpacesInCharCount"] = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.Included").EscapeHtml();
      }
      else
      {
        this.snippetVars["posttran-reportSettings-includeSpacesInCharCount"] = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.NotIncluded").EscapeHtml();
      }
    }

    /// <summary>
    /// Fills every ptanalysis variable for one section. Percents share a denominator drawn from the
    /// section's own All row by calculation mode, so a user's percentages relate to that user's
    /// total, not to the whole project.
    /// </summary>
    private void SetPostTransAnalysisDataReportSnippetVars(string userName, PostTransAnalysisReportForUser report)
    {
      this.snippetVars["userName"] = userName;

      int allTotal = 0;
      switch (this.reportCalculationMode)
      {
        case ReportCalculationMode.Segments:
          allTotal = report.Data.All.SegmentCount;
          break;
        case ReportCalculationMode.Words:
          allTotal = report.Data.All.SourceWordCount;
          break;
        case ReportCalculationMode.Characters:
          allTotal = report.Data.All.SourceCharCount;
          break;
      }

      this.snippetVars["ptanalysis-allSegCount"] = report.Data.All.SegmentCount;
      this.snippetVars["ptanalysis-allWordCount"] = report.Data.All.SourceWordCount;
      this.snippetVars["ptanalysis-allCharCount"] = report.Data.All.SourceCharCount;
      this.snippetVars["ptanalysis-allTagCount"] = report.Data.All.SourceTagCount;
      this.snippetVars["ptanalysis-allAsianCharCount"] = report.Data.All.SourceAsianCharCount;
      this.snippetVars["ptanalysis-allNonAsianWordCount"] = report.Data.All.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-allPerc"] = report.Data.All.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["ptanalysis-xtransSegCount"] = report.Data.XTranslated.SegmentCount;
      this.snippetVars["ptanalysis-xtransWordCount"] = report.Data.XTranslated.SourceWordCount;
      this.snippetVars["ptanalysis-xtransCharCount"] = report.Data.XTranslated.SourceCharCount;
      this.snippetVars["ptanalysis-xtransTagCount"] = report.Data.XTranslated.SourceTagCount;
      this.snippetVars["ptanalysis-xtransAsianCharCount"] = report.Data.XTranslated.SourceAsianCharCount;
      this.snippetVars["ptanalysis-xtransNonAsianWordCount"] = report.Data.XTranslated.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-xtransPerc"] = report.Data.XTranslated.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["ptanalysis-autoPropSegCount"] = report.Data.AutoProp.SegmentCount;
      this.snippetVars["ptanalysis-autoPropWordCount"] = report.Data.AutoProp.SourceWordCount;
      this.snippetVars["ptanalysis-autoPropCharCount"] = report.Data.AutoProp.SourceCharCount;
      this.snippetVars["ptanalysis-autoPropTagCount"] = report.Data.AutoProp.SourceTagCount;
      this.snippetVars["ptanalysis-autoPropAsianCharCount"] = report.Data.AutoProp.SourceAsianCharCount;
      this.snippetVars["ptanalysis-autoPropNonAsianWordCount"] = report.Data.AutoProp.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-autoPropPerc"] = report.Data.AutoProp.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["ptanalysis-tm101SegCount"] = report.Data.Hit101.SegmentCount;
      this.snippetVars["ptanalysis-tm101WordCount"] = report.Data.Hit101.SourceWordCount;
      this.snippetVars["ptanalysis-tm101CharCount"] = report.Data.Hit101.SourceCharCount;
      this.snippetVars["ptanalysis-tm101TagCount"] = report.Data.Hit101.SourceTagCount;
      this.snippetVars["ptanalysis-tm101AsianCharCount"] = report.Data.Hit101.SourceAsianCharCount;
      this.snippetVars["ptanalysis-tm101NonAsianWordCount"] = report.Data.Hit101.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-tm101Perc"] = report.Data.Hit101.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["ptanalysis-tm100SegCount"] = report.Data.Hit100.SegmentCount;
      this.snippetVars["ptanalysis-tm100WordCount"] = report.Data.Hit100.SourceWordCount;
      this.snippetVars["ptanalysis-tm100CharCount"] = report.Data.Hit100.SourceCharCount;
      this.snippetVars["ptanalysis-tm100TagCount"] = report.Data.Hit100.SourceTagCount;
      this.snippetVars["ptanalysis-tm100AsianCharCount"] = report.Data.Hit100.SourceAsianCharCount;
      this.snippetVars["ptanalysis-tm100NonAsianWordCount"] = report.Data.Hit100.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-tm100Perc"] = report.Data.Hit100.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["ptanalysis-tm95_99SegCount"] = report.Data.Hit95_99.SegmentCount;
      this.snippetVars["ptanalysis-tm95_99WordCount"] = report.Data.Hit95_99.SourceWordCount;
      this.snippetVars["ptanalysis-tm95_99CharCount"] = report.Data.Hit95_99.SourceCharCount;
      this.snippetVars["ptanalysis-tm95_99TagCount"] = report.Data.Hit95_99.SourceTagCount;
      this.snippetVars["ptanalysis-tm95_99AsianCharCount"] = report.Data.Hit95_99.SourceAsianCharCount;
      this.snippetVars["ptanalysis-tm95_99NonAsianWordCount"] = report.Data.Hit95_99.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-tm95_99Perc"] = report.Data.Hit95_99.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["ptanalysis-tm85_94SegCount"] = report.Data.Hit85_94.SegmentCount;
      this.snippetVars["ptanalysis-tm85_94WordCount"] = report.Data.Hit85_94.SourceWordCount;
      this.snippetVars["ptanalysis-tm85_94CharCount"] = report.Data.Hit85_94.SourceCharCount;
      this.snippetVars["ptanalysis-tm85_94TagCount"] = report.Data.Hit85_94.SourceTagCount;
      this.snippetVars["ptanalysis-tm85_94AsianCharCount"] = report.Data.Hit85_94.SourceAsianCharCount;
      this.snippetVars["ptanalysis-tm85_94NonAsianWordCount"] = report.Data.Hit85_94.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-tm85_94Perc"] = report.Data.Hit85_94.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["ptanalysis-tm75_84SegCount"] = report.Data.Hit75_84.SegmentCount;
      this.snippetVars["ptanalysis-tm75_84WordCount"] = report.Data.Hit75_84.SourceWordCount;
      this.snippetVars["ptanalysis-tm75_84CharCount"] = report.Data.Hit75_84.SourceCharCount;
      this.snippetVars["ptanalysis-tm75_84TagCount"] = report.Data.Hit75_84.SourceTagCount;
      this.snippetVars["ptanalysis-tm75_84AsianCharCount"] = report.Data.Hit75_84.SourceAsianCharCount;
      this.snippetVars["ptanalysis-tm75_84NonAsianWordCount"] = report.Data.Hit75_84.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-tm75_84Perc"] = report.Data.Hit75_84.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["ptanalysis-tm50_74SegCount"] = report.Data.Hit50_74.SegmentCount;
      this.snippetVars["ptanalysis-tm50_74WordCount"] = report.Data.Hit50_74.SourceWordCount;
      this.snippetVars["ptanalysis-tm50_74CharCount"] = report.Data.Hit50_74.SourceCharCount;
      this.snippetVars["ptanalysis-tm50_74TagCount"] = report.Data.Hit50_74.SourceTagCount;
      this.snippetVars["ptanalysis-tm50_74AsianCharCount"] = report.Data.Hit50_74.SourceAsianCharCount;
      this.snippetVars["ptanalysis-tm50_74NonAsianWordCount"] = report.Data.Hit50_74.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-tm50_74Perc"] = report.Data.Hit50_74.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["ptanalysis-fragmentsSegCount"] = report.Data.Fragments.SegmentCount;
      this.snippetVars["ptanalysis-fragmentsWordCount"] = report.Data.Fragments.SourceWordCount;
      this.snippetVars["ptanalysis-fragmentsCharCount"] = report.Data.Fragments.SourceCharCount;
      this.snippetVars["ptanalysis-fragmentsTagCount"] = report.Data.Fragments.SourceTagCount;
      this.snippetVars["ptanalysis-fragmentsAsianCharCount"] = report.Data.Fragments.SourceAsianCharCount;
      this.snippetVars["ptanalysis-fragmentsNonAsianWordCount"] = report.Data.Fragments.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-fragmentsPerc"] = report.Data.Fragments.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["ptanalysis-noMatchSegCount"] = report.Data.NoMatch.SegmentCount;
      this.snippetVars["ptanalysis-noMatchWordCount"] = report.Data.NoMatch.SourceWordCount;
      this.snippetVars["ptanalysis-noMatchCharCount"] = report.Data.NoMatch.SourceCharCount;
      this.snippetVars["ptanalysis-noMatchTagCount"] = report.Data.NoMatch.SourceTagCount;
      this.snippetVars["ptanalysis-noMatchAsianCharCount"] = report.Data.NoMatch.SourceAsianCharCount;
      this.snippetVars["ptanalysis-noMatchNonAsianWordCount"] = report.Data.NoMatch.SourceNonAsianWordCount;
      this.snippetVars["ptanalysis-noMatchPerc"] = report.Data.NoMatch.GetPercent(this.reportCalculationMode, allTotal);
    }

    /// <summary>
    /// Returns the word hidden when the progress report has no per-user rows, whether ByUser is
    /// null or empty.
    /// </summary>
    private string EmitDivProgressByUsersIsHidden()
    {
      if (this.currentProgressReport.ByUser == null || this.currentProgressReport.ByUser.Count == 0)
      {
        return "hidden";
      }

      return string.Empty;
    }

    /// <summary>
    /// Builds the per-user progress rows. The ByUser list is sorted in place, so the report object
    /// keeps the new order after rendering. A role code adds a category class and a role cell; each
    /// row ends with counts, percent and bar.
    /// </summary>
    private string EmitProgressByUserElements()
    {
      string resultString = "";
      List<ProgressByUserReportItem> byUser = this.currentProgressReport.ByUser;
      byUser.Sort();

      int i = 0;
      foreach (var item in byUser)
      {
        string name;
        // The #unassigned# marker shows the localized unassigned label in italics instead of a
        // user name, and gets no role text.
        if (item.UserName == "#unassigned#")
        {
          name = "<i>" +
            RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.ProgressByUsers.Unassigned").EscapeHtml() +
            "</i>";
        }
        else
        {
          name = item.UserName?.EscapeHtml();
        }

        string cssClass;
        // i counts emitted rows, so the first row gets data1, the second data2, and so on
        // alternately.
        if (i++ % 2 == 0)
        {
          cssClass = "data1";
        }
        else
        {
          cssClass = "data2";
        }

        string role = "";
        // Role codes 1000, 2000 and 3000 map to the translator, reviewer 1 and reviewer 2 labels
        // and to the confirmed, r1confirmed and proofread categories. Any other code adds no
        // category class, and the next switch emits no role cell for it.
        switch (item.Role)
        {
          case 1000:
            if (item.UserName != "#unassigned#")
            {
              role = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Translator").EscapeHtml();
            }

            cssClass += " cat-confirmed";
            break;
          case 2000:
            if (item.UserName != "#unassigned#")
            {
              role = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer1").EscapeHtml();
            }

            cssClass += " cat-r1confirmed";
            break;
          case 3000:
            if (item.UserName != "#unassigned#")
            {
              role = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer2").EscapeHtml();
            }

            cssClass += " cat-proofread";
            break;
        }

        resultString += "<tr class='" + cssClass + "'>";
        resultString += "<td class='left'>" + name + "</td>";

        switch (item.Role)
        {
          case 1000:
            resultString += "<td class='left'>" + role + "</td>";
            break;
          case 2000:
            resultString += "<td class='left'>" + role + "</td>";
            break;
          case 3000:
            resultString += "<td class='left'>" + role + "</td>";
            break;
        }

        resultString += "<td>" + item.SegmentCount.ToString() + "</td>";
        resultString += "<td>" + item.SourceWordCount.ToString() + "</td>";
        if (this.isSourceLangCCJK)
        {
          resultString += "<td>" + item.SourceAsianCharCount.ToString() + "</td>";
          resultString += "<td>" + item.SourceNonAsianWordCount.ToString() + "</td>";
        }
        resultString += "<td>" + item.SourceCharCount.ToString() + "</td>";
        resultString += "<td>" + item.SourceTagCount.ToString() + "</td>";

        // The bar width in pixels equals the row percent from GetPercent. Zero gives an empty bar
        // cell.
        int barValue = item.GetPercent();
        resultString += "<td>" + barValue.ToString() + "</td>";

        if (barValue == 0)
        {
          resultString += "<td class='chart-bar'>&nbsp;</td>";
        }
        else
        {
          resultString += "<td class='chart-bar'><span style='width: " + barValue.ToString() + "px;'>&nbsp;</span></td>";
        }
      }

      return resultString;
    }

    /// <summary>
    /// Picks the per-user table template with or without the CCJK columns.
    /// </summary>
    private string EmitProgressReportByUsers()
    {
      string resultString = string.Empty;

      if (this.isSourceLangCCJK)
      {
        resultString += this.GetSnippet("pov_reports_progress_byusers_asian");
      }
      else
      {
        resultString += this.GetSnippet("pov_reports_progress_byusers");
      }

      return resultString;
    }

    /// <summary>
    /// Progress bars follow the analysis-bar rule: the progress percent key is parsed as int and
    /// used as the pixel width, and zero or an unknown name gives a non-breaking space.
    /// progress-mtPerc is the string 0 when there is no MT data, which parses to zero and shows no
    /// bar.
    /// </summary>
    private string EmitProgressReportProgressBars(string barName)
    {
      int perc = 0;
      if (barName == "all")
      {
        perc = int.Parse(this.snippetVars["progress-allPerc"].ToString());
      }
      else if (barName == "notStarted")
      {
        perc = int.Parse(this.snippetVars["progress-notStartedPerc"].ToString());
      }
      else if (barName == "xTrans")
      {
        perc = int.Parse(this.snippetVars["progress-xTransPerc"].ToString());
      }
      else if (barName == "preTrans")
      {
        perc = int.Parse(this.snippetVars["progress-preTransPerc"].ToString());
      }
      else if (barName == "frag")
      {
        perc = int.Parse(this.snippetVars["progress-fragPerc"].ToString());
      }
      else if (barName == "mt")
      {
        perc = int.Parse(this.snippetVars["progress-mtPerc"].ToString());
      }
      else if (barName == "edited")
      {
        perc = int.Parse(this.snippetVars["progress-editedPerc"].ToString());
      }
      else if (barName == "rejected")
      {
        perc = int.Parse(this.snippetVars["progress-rejectedPerc"].ToString());
      }
      else if (barName == "confirmed")
      {
        perc = int.Parse(this.snippetVars["progress-confirmedPerc"].ToString());
      }
      else if (barName == "r1confirmed")
      {
        perc = int.Parse(this.snippetVars["progress-r1confirmedPerc"].ToString());
      }
      else if (barName == "proofread")
      {
        perc = int.Parse(this.snippetVars["progress-proofreadPerc"].ToString());
      }
      else if (barName == "locked")
      {
        perc = int.Parse(this.snippetVars["progress-lockedPerc"].ToString());
      }

      if (perc == 0)
      {
        return "&nbsp;";
      }

      return "<span style='width: " + perc.ToString() + "px;'>&nbsp;</span>";
    }

    /// <summary>
    /// Picks the summary template with or without the CCJK columns.
    /// </summary>
    private string EmitProgressReportSummary()
    {
      string resultString = string.Empty;
      if (this.isSourceLangCCJK)
      {
        resultString += this.GetSnippet("pov_reports_progress_summary_asian");
      }
      else
      {
        resultString += this.GetSnippet("pov_reports_progress_summary");
      }

      return resultString;
    }
    
    /// <summary>
    /// Fills the header and table variables for the progress summary. Every category percent is
    /// computed against one total drawn from the All row by calculation mode.
    /// </summary>
    private void SetProgressReportSummarySnippetVars(ReportInfo reportInfo, ReportSettings settings, ProgressReportItem report)
    {
      // snippet variables for the report info and report settings header
      this.snippetVars["progress-reportSettings-wordCount"] = WordCountModes.GetWordCountModeString(settings.WordCountMode);
      this.snippetVars["progress-reportSettings-tagWord"] = settings.TagWeightWord.ToString("0.00");
      this.snippetVars["progress-reportSettings-tagChar"] = settings.TagWeightChar.ToString("0.00");
      // The note is stored without HTML escaping, as in the analysis header.
      this.snippetVars["progress-reportInfo-comment"] = reportInfo.Note ?? "";
      if (settings.IncludeSpacesInCharCount)
      {
        this.snippetVars["progress-reportSettings-includeSpacesInCharCount"] = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.Included").EscapeHtml();
      }
      else
      {
        this.snippetVars["progress-reportSettings-includeSpacesInCharCount"] = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.NotIncluded").EscapeHtml();
      }

      int allTotal = 0;
      switch (this.reportCalculationMode)
      {
        case ReportCalculationMode.Segments:
          allTotal = report.All.SegmentCount;
          break;
        case ReportCalculationMode.Words:
          allTotal = report.All.SourceWordCount;
          break;
        case ReportCalculationMode.Characters:
          allTotal = report.All.SourceCharCount;
          break;
      }

      // snippet variables for progress info table
      this.snippetVars["progress-allSegCount"] = report.All.SegmentCount;
      this.snippetVars["progress-allWordCount"] = report.All.SourceWordCount;
      this.snippetVars["progress-allCharCount"] = report.All.SourceCharCount;
      this.snippetVars["progress-allTagCount"] = report.All.SourceTagCount;
      this.snippetVars["progress-allAsianCharCount"] = report.All.SourceAsianCharCount;
      this.snippetVars["progress-allNonAsianWordCount"] = report.All.SourceNonAsianWordCount;
      this.snippetVars["progress-allPerc"] = report.All.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["progress-notStartedSegCount"] = report.NotStarted.SegmentCount;
      this.snippetVars["progress-notStartedWordCount"] = report.NotStarted.SourceWordCount;
      this.snippetVars["progress-notStartedCharCount"] = report.NotStarted.SourceCharCount;
      this.snippetVars["progress-notStartedTagCount"] = report.NotStarted.SourceTagCount;
      this.snippetVars["progress-notStartedAsianCharCount"] = report.NotStarted.SourceAsianCharCount;
      this.snippetVars["progress-notStartedNonAsianWordCount"] = report.NotStarted.SourceNonAsianWordCount;
      this.snippetVars["progress-notStartedPerc"] = report.NotStarted.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["progress-xTransSegCount"] = report.XTranslated.SegmentCount;
      this.snippetVars["progress-xTransWordCount"] = report.XTranslated.SourceWordCount;
      this.snippetVars["progress-xTransCharCount"] = report.XTranslated.SourceCharCount;
      this.snippetVars["progress-xTransTagCount"] = report.XTranslated.SourceTagCount;
      this.snippetVars["progress-xTransAsianCharCount"] = report.XTranslated.SourceAsianCharCount;
      this.snippetVars["progress-xTransNonAsianWordCount"] = report.XTranslated.SourceNonAsianWordCount;
      this.snippetVars["progress-xTransPerc"] = report.XTranslated.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["progress-preTransSegCount"] = report.PreTranslated.SegmentCount;
      this.snippetVars["progress-preTransWordCount"] = report.PreTranslated.SourceWordCount;
      this.snippetVars["progress-preTransCharCount"] = report.PreTranslated.SourceCharCount;
      this.snippetVars["progress-preTransTagCount"] = report.PreTranslated.SourceTagCount;
      this.snippetVars["progress-preTransAsianCharCount"] = report.PreTranslated.SourceAsianCharCount;
      this.snippetVars["progress-preTransNonAsianWordCount"] = report.PreTranslated.SourceNonAsianWordCount;
      this.snippetVars["progress-preTransPerc"] = report.PreTranslated.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["progress-fragSegCount"] = report.Fragments.SegmentCount;
      this.snippetVars["progress-fragWordCount"] = report.Fragments.SourceWordCount;
      this.snippetVars["progress-fragCharCount"] = report.Fragments.SourceCharCount;
      this.snippetVars["progress-fragTagCount"] = report.Fragments.SourceTagCount;
      this.snippetVars["progress-fragAsianCharCount"] = report.Fragments.SourceAsianCharCount;
      this.snippetVars["progress-fragNonAsianWordCount"] = report.Fragments.SourceNonAsianWordCount;
      this.snippetVars["progress-fragPerc"] = report.Fragments.GetPercent(this.reportCalculationMode, allTotal);

      // Without MT data, the count cells read n/a and the percent is the string 0, which the mt
      // bar parses as zero.
      if (report.MTTranslated == null)
      {
        this.snippetVars["progress-mtSegCount"] = "n/a";
        this.snippetVars["progress-mtWordCount"] = "n/a";
        this.snippetVars["progress-mtCharCount"] = "n/a";
        this.snippetVars["progress-mtTagCount"] = "n/a";
        this.snippetVars["progress-mtAsianCharCount"] = "n/a";
        this.snippetVars["progress-mtNonAsianWordCount"] = "n/a";
        this.snippetVars["progress-mtPerc"] = "0";
      }
      else
      {
        // MTTranslated is non-null in this branch, so the null-conditional reads yield the actual
        // counts.
        this.snippetVars["progress-mtSegCount"] = report.MTTranslated?.SegmentCount;
        this.snippetVars["progress-mtWordCount"] = report.MTTranslated?.SourceWordCount;
        this.snippetVars["progress-mtCharCount"] = report.MTTranslated?.SourceCharCount;
        this.snippetVars["progress-mtTagCount"] = report.MTTranslated?.SourceTagCount;
        this.snippetVars["progress-mtAsianCharCount"] = report.MTTranslated?.SourceAsianCharCount;
        this.snippetVars["progress-mtNonAsianWordCount"] = report.MTTranslated?.SourceNonAsianWordCount;
        this.snippetVars["progress-mtPerc"] = report.MTTranslated?.GetPercent(this.reportCalculationMode, allTotal);
      }

      this.snippetVars["progress-editedSegCount"] = report.Edited.SegmentCount;
      this.snippetVars["progress-editedWordCount"] = report.Edited.SourceWordCount;
      this.snippetVars["progress-editedCharCount"] = report.Edited.SourceCharCount;
      this.snippetVars["progress-editedTagCount"] = report.Edited.SourceTagCount;
      this.snippetVars["progress-editedAsianCharCount"] = report.Edited.SourceAsianCharCount;
      this.snippetVars["progress-editedNonAsianWordCount"] = report.Edited.SourceNonAsianWordCount;
      this.snippetVars["progress-editedPerc"] = report.Edited.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["progress-rejectedSegCount"] = report.Rejected.SegmentCount;
      this.snippetVars["progress-rejectedWordCount"] = report.Rejected.SourceWordCount;
      this.snippetVars["progress-rejectedCharCount"] = report.Rejected.SourceCharCount;
      this.snippetVars["progress-rejectedTagCount"] = report.Rejected.SourceTagCount;
      this.snippetVars["progress-rejectedAsianCharCount"] = report.Rejected.SourceAsianCharCount;
      this.snippetVars["progress-rejectedNonAsianWordCount"] = report.Rejected.SourceNonAsianWordCount;
      this.snippetVars["progress-rejectedPerc"] = report.Rejected.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["progress-confirmedSegCount"] = report.Confirmed.SegmentCount;
      this.snippetVars["progress-confirmedWordCount"] = report.Confirmed.SourceWordCount;
      this.snippetVars["progress-confirmedCharCount"] = report.Confirmed.SourceCharCount;
      this.snippetVars["progress-confirmedTagCount"] = report.Confirmed.SourceTagCount;
      this.snippetVars["progress-confirmedAsianCharCount"] = report.Confirmed.SourceAsianCharCount;
      this.snippetVars["progress-confirmedNonAsianWordCount"] = report.Confirmed.SourceNonAsianWordCount;
      this.snippetVars["progress-confirmedPerc"] = report.Confirmed.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["progress-r1confirmedSegCount"] = report.Reviewer1Confirmed.SegmentCount;
      this.snippetVars["progress-r1confirmedWordCount"] = report.Reviewer1Confirmed.SourceWordCount;
      this.snippetVars["progress-r1confirmedCharCount"] = report.Reviewer1Confirmed.SourceCharCount;
      this.snippetVars["progress-r1confirmedTagCount"] = report.Reviewer1Confirmed.SourceTagCount;
      this.snippetVars["progress-r1confirmedAsianCharCount"] = report.Reviewer1Confirmed.SourceAsianCharCount;
      this.snippetVars["progress-r1confirmedNonAsianWordCount"] = report.Reviewer1Confirmed.SourceNonAsianWordCount;
      this.snippetVars["progress-r1confirmedPerc"] = report.Reviewer1Confirmed.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["progress-proofreadSegCount"] = report.Proofread.SegmentCount;
      this.snippetVars["progress-proofreadWordCount"] = report.Proofread.SourceWordCount;
      this.snippetVars["progress-proofreadCharCount"] = report.Proofread.SourceCharCount;
      this.snippetVars["progress-proofreadTagCount"] = report.Proofread.SourceTagCount;
      this.snippetVars["progress-proofreadAsianCharCount"] = report.Proofread.SourceAsianCharCount;
      this.snippetVars["progress-proofreadNonAsianWordCount"] = report.Proofread.SourceNonAsianWordCount;
      this.snippetVars["progress-proofreadPerc"] = report.Proofread.GetPercent(this.reportCalculationMode, allTotal);

      this.snippetVars["progress-lockedSegCount"] = report.Locked.SegmentCount;
      this.snippetVars["progress-lockedWordCount"] = report.Locked.SourceWordCount;
      this.snippetVars["progress-lockedCharCount"] = report.Locked.SourceCharCount;
      this.snippetVars["progress-lockedTagCount"] = report.Locked.SourceTagCount;
      this.snippetVars["progress-lockedAsianCharCount"] = report.Locked.SourceAsianCharCount;
      this.snippetVars["progress-lockedNonAsianWordCount"] = report.Locked.SourceNonAsianWordCount;
      this.snippetVars["progress-lockedPerc"] = report.Locked.GetPercent(this.reportCalculationMode, allTotal);
    }

    /// <summary>
    /// Renders the reviewer-change body. Each group gets an optional header row, then one row per
    /// item, each rendered right after its variables are written. Items named _total_ use the
    /// total-row template and show their editor name in every mode.
    /// </summary>
    private string CreateReportRows(ReviewerChangeReport currentReviewerChangeRep, ReportGroupingModes groupingMode, string shorthand)
    {
      StringBuilder retVal = new StringBuilder();

      // append metaData for every group
      foreach (KeyValuePair<string, List<ReviewerChangeReportItem>> group in currentReviewerChangeRep.ResultGroups)
      {
        // add the group row
        if (groupingMode != ReportGroupingModes.None)
        {
          // Group header rows appear only when results are grouped.
          retVal.Append(GetGroupRow(groupingMode, group, snippetVars, shorthand));
        }

        // append metaData for every document
        foreach (ReviewerChangeReportItem item in group.Value)
        {
          string usrOrDocName = string.Empty;
          string role = string.Empty;
          string language = string.Empty;

          // The name column depends on the mode. Without grouping it is the editor. Grouped by
          // user it is the document, since the group row names the user. Grouped by document it is
          // the editor, since the group row names the document.
          if (groupingMode == ReportGroupingModes.None || item.EditorName == "_total_")
          {
            usrOrDocName = item.EditorName;
          }
          else
          {
            if (groupingMode == ReportGroupingModes.ByUser)
            {
              // Items with aggregated language values show their localized language list. Others
              // show the display name of their document's target language.
              string lang = item.HasAggregatedLanguageValues
                              ? item.LocalizedAssignedTargetLanguages
                              : DecodeLanguage(item.DocumentInfo.TargetLang);
              usrOrDocName = item.DocumentInfo.DocumentName;
              role = GetRole(item.EditorName, item.DocumentInfo);
              language = lang;
            }

            // Grouping by document leaves the language cell empty, because the group row already
            // carries the language.
            if (groupingMode == ReportGroupingModes.ByDocument)
            {
              usrOrDocName = item.EditorName;
              role = GetRole(item.EditorName, item.DocumentInfo);
            }
          }

          snippetVars = FillSnippetVarsForItemRow(usrOrDocName, language, role, item, shorthand, snippetVars);

          // append the row 
          if (item.EditorName == "_total_")
          {
            retVal.Append(GetSnippet("pov_reports_reviewerchange_total_row"));
          }
          else
          {
            retVal.Append(GetSnippet("pov_reports_reviewerchange_row"));
          }
        }
      }

      return retVal.ToString();
    }

    /// <summary>
    /// A report counts as empty when it has no groups or every group list has no items. One
    /// non-empty group is enough to make it non-empty.
    /// </summary>
    private bool IsEmptyReport(ReviewerChangeReport currentReviewerChangeRep)
    {
      bool retVal = true;
      if (currentReviewerChangeRep.ResultGroups.Count != 0)
      {
        foreach (List<ReviewerChangeReportItem> item in currentReviewerChangeRep.ResultGroups.Values)
        {
          if (item.Count > 0)
          {
            retVal = false;
          }
        }
      }

      return retVal;
    }

    /// <summary>
    /// Renders a group header row where only the label is filled and the twelve value cells are
    /// blank. By document, the label is the first item's document name plus its target language
    /// display name in parentheses. By user, it is the group key, plus the language in parentheses
    /// when the user's items span exactly one language.
    /// </summary>
    private string GetGroupRow(ReportGroupingModes groupingMode, KeyValuePair<string, List<ReviewerChangeReportItem>> group, Dictionary<string, object> snippetVars, string shortHand)
    {
      string groupName = string.Empty;

      if (groupingMode == ReportGroupingModes.ByDocument)
      {
        // First throws on an empty group, so a group passed here must hold at least one item.
        ReviewerChangeReportItem x = group.Value.First();
        groupName = x.DocumentInfo.DocumentName + " (" + DecodeLanguage(x.DocumentInfo.TargetLang) + ")";
        snippetVars = FillSnippetVarsForGroupRow(groupName, shortHand, snippetVars);
      }

      if (groupingMode == ReportGroupingModes.ByUser)
      {
        // If no item has DocumentInfo, the list is empty and First below throws, so at least one
        // item needs it.
        var langs = GetLanguagesForUser(group.Value);
        if (langs.Count > 1)
        {
          groupName = group.Key;
        }
        else
        {
          groupName = group.Key + "  (" + langs.First() + ")";
        }
      }

      // The row label passed here is the computed group name. It is the last value written to the
      // usrOrDocName variable before the snippet renders.
      snippetVars = FillSnippetVarsForGroupRow(groupName, shortHand, snippetVars);
      return GetSnippet("pov_reports_reviewerchange_group_row");
    }

    /// <summary>
    /// Collects the distinct target language codes of the groups, sorts the codes and turns each
    /// into a display name. By document, only each group's first item counts; by user, every item
    /// with DocumentInfo counts. Without grouping, a single localized all-languages text is used.
    /// Other modes throw NotImplementedException.
    /// </summary>
    private static string[] GetLanguagesForSummary(ReportGroupingModes groupingMode, Dictionary<string, List<ReviewerChangeReportItem>> groups, bool includeDocsWithoutChange)
    {
      List<string> langs = new List<string>();
      switch (groupingMode)
      {
        case ReportGroupingModes.ByDocument:
          foreach (KeyValuePair<string, List<ReviewerChangeReportItem>> x in groups)
          {
            string y = x.Value.First().DocumentInfo.TargetLang;
            if (!langs.Contains(y))
            {
              langs.Add(y);
            }
          }

          break;
        case ReportGroupingModes.ByUser:
          foreach (KeyValuePair<string, List<ReviewerChangeReportItem>> x in groups)
          {
            foreach (ReviewerChangeReportItem item in x.Value)
            {
              string y = item.DocumentInfo?.TargetLang;
              if (y != null && !langs.Contains(y))
              {
                langs.Add(y);
              }
            }
          }

          break;
        case ReportGroupingModes.None:
          langs.Add(RentaZoResourceManager.Instance.GetTrickyString("ReviewerChangeReport.AllLanguagesInTheProject"));
          break;
        default:
          throw new NotImplementedException("No such grouping mode!");
      }

      // Sorting happens on the codes before decoding, so display names follow code order, e.g. de
      // before fr whatever their localized names.
      return langs.OrderBy(x => x).Select(x => DecodeLanguage(x)).ToArray();
    }

    /// <summary>
    /// Returns display names of the items' distinct target languages in first-seen order. Items
    /// without DocumentInfo are skipped.
    /// </summary>
    private static List<string> GetLanguagesForUser(List<ReviewerChangeReportItem> docs)
    {
      List<string> langCodes = new List<string>();
      foreach (ReviewerChangeReportItem item in docs)
      {
        ReportDocumentMetaInfo info = item.DocumentInfo;
        if (info != null && !langCodes.Contains(info.TargetLang))
        {
          langCodes.Add(item.DocumentInfo.TargetLang);
        }
      }

      return langCodes = langCodes.Select(x => DecodeLanguage(x)).ToList();
    }

    /// <summary>
    /// Display name of a language code, as given by the Language type.
    /// </summary>
    private static string DecodeLanguage(string languageCode)
    {
      return (new Language(languageCode)).DisplayName;
    }

    /// <summary>
    /// Builds the role text by comparing the editor name with the document's translator and
    /// reviewer names. A person holding several roles gets every matching label in translator,
    /// reviewer 1, reviewer 2 order, each followed by a space. No match gives the none label. The
    /// result always ends in a space.
    /// </summary>
    private static string GetRole(string editorName, ReportDocumentMetaInfo info)
    {
      bool containsRole = false;
      StringBuilder retval = new StringBuilder();
      string colPrefix = "ReviewerChangeReport.";

      if (editorName == info.TranslatorName)
      {
        retval.Append(RentaZoResourceManager.Instance.GetTrickyString(colPrefix + "Translator") + " ");
        containsRole = true;
      }

      if (editorName == info.Reviewer1Name)
      {
        retval.Append(RentaZoResourceManager.Instance.GetTrickyString(colPrefix + "Reviewer1") + " ");
        containsRole = true;
      }

      if (editorName == info.Reviewer2Name)
      {
        retval.Append(RentaZoResourceManager.Instance.GetTrickyString(colPrefix + "Reviewer2") + " ");
        containsRole = true;
      }

      if (!containsRole)
      {
        retval.Append(RentaZoResourceManager.Instance.GetTrickyString(colPrefix + "None") + " ");
      }

      return retval.ToString();
    }

    /// <summary>
    /// The None grouping option maps to None. Any other option groups by document when
    /// IsReportGroupedByDocuments is set, and by user otherwise.
    /// </summary>
    private static ReportGroupingModes GetReportGroupingMode(ReportSettings settings)
    {
      if (settings.ReviewerChangeReportCreationSettings.Grouping == ReviewerChangeReportCreationSettings.GroupingOption.None)
      {
        return ReportGroupingModes.None;
      }
      else
      {
        if (settings.ReviewerChangeReportCreationSettings.IsReportGroupedByDocuments)
        {
          return ReportGroupingModes.ByDocument;
        }
        else
        {
          return ReportGroupingModes.ByUser;
        }
      }
    }

    /// <summary>
    /// Lists editors for the summary, sorted. By document, it takes the translator and both
    /// reviewers of each group's first document, skipping null and repeated names. By user, it
    /// takes the group keys. Without grouping, it takes the editor names of the first group's
    /// items; this is reached only after IsEmptyReport returned false, so a first group exists.
    /// Other modes throw NotImplementedException.
    /// </summary>
    private string[] GetUsers(ReportGroupingModes groupingMode, Dictionary<string, List<ReviewerChangeReportItem>> groups)
    {
      List<string> retval = new List<string>();

      switch (groupingMode)
      {
        case ReportGroupingModes.ByDocument:
          foreach (KeyValuePair<string, List<ReviewerChangeReportItem>> x in groups)
          {
            ReportDocumentMetaInfo doc = x.Value.First().DocumentInfo;
            if (doc.TranslatorName != null && !retval.Contains(doc.TranslatorName))
            {
              retval.Add(doc.TranslatorName);
            }

            if (doc.Reviewer1Name != null && !retval.Contains(doc.Reviewer1Name))
            {
              retval.Add(doc.Reviewer1Name);
            }

            if (doc.Reviewer2Name != null && !retval.Contains(doc.Reviewer2Name))
            {
              retval.Add(doc.Reviewer2Name);
            }
          }

          break;
        case ReportGroupingModes.ByUser:
          foreach (KeyValuePair<string, List<ReviewerChangeReportItem>> group in groups)
          {
            retval.Add(group.Key);
          }

          break;
        case ReportGroupingModes.None:
          foreach (ReviewerChangeReportItem item in groups.First().Value)
          {
            retval.Add(item.EditorName);
          }

          break;
        default:
          throw new NotImplementedException("No such grouping mode!");
      }

      return retval.OrderBy(x => x).ToArray();
    }

    /// <summary>
    /// Lists document names for the summary, sorted. By document, it takes one name per group from
    /// that group's first item. By user, it takes the distinct names over all items with
    /// DocumentInfo. Without grouping, it uses a single localized entire-project text, worded by
    /// whether unchanged documents are included; includeDocsWithoutChange matters only in that
    /// case.
    /// </summary>
    private static string[] GetDocuments(ReportGroupingModes groupingMode, Dictionary<string, List<ReviewerChangeReportItem>> groups, bool includeDocsWithoutChange)
    {
      List<string> retval = new List<string>();

      switch (groupingMode)
      {
        case ReportGroupingModes.ByDocument:
          foreach (KeyValuePair<string, List<ReviewerChangeReportItem>> group in groups)
          {
            ReviewerChangeReportItem item = group.Value.First();
            retval.Add(item.DocumentInfo.DocumentName);
          }

          break;
        case ReportGroupingModes.ByUser:
          foreach (KeyValuePair<string, List<ReviewerChangeReportItem>> group in groups)
          {
            foreach (ReviewerChangeReportItem item in group.Value)
            {
              string x = item.DocumentInfo?.DocumentName;
              if (x != null && !retval.Contains(x))
              {
                retval.Add(x);
              }
            }
          }

          break;
        case ReportGroupingModes.None:
          string colPrefix = "ReviewerChangeReport.";
          if (includeDocsWithoutChange)
          {
            retval.Add(RentaZoResourceManager.Instance.GetTrickyString(colPrefix + "EntireProjectWithUnchangedDocs"));
          }
          else
          {
            retval.Add(RentaZoResourceManager.Instance.GetTrickyString(colPrefix + "EntireProjectWithoutUnchangedDocs"));
          }

          break;
        default:
          throw new NotImplementedException("No such grouping mode!");
      }

      return retval.OrderBy(x => x).ToArray();
    }

    /// <summary>
    /// Stores the summary values. Each array is joined with a comma and a space, e.g. users A and B
    /// give A, B. An empty array gives an empty string, since Aggregate throws on an empty
    /// sequence. Tag weights are stored as floats without formatting.
    /// </summary>
    private static Dictionary<string, object> FillSnippetVarsForSummary(
      Dictionary<string, object> snippetVars,
      float wordWeightOfTag,
      float charWeightOfTag,
      string[] languages,
      string[] documents,
      string[] users)
    {
      snippetVars["reviewerChange-language"] = languages.Length != 0 ? languages.Aggregate((x, y) => x + ", " + y) : string.Empty;
      snippetVars["reviewerChange-scope"] = documents.Length != 0 ? documents.Aggregate((x, y) => x + ", " + y) : string.Empty;
      snippetVars["reviewerChange-tagweight_words"] = wordWeightOfTag;
      snippetVars["reviewerChange-tagweight_chars"] = charWeightOfTag;
      snippetVars["reviewerChange-editors"] = users.Length != 0 ? users.Aggregate((x, y) => x + ", " + y) : string.Empty;

      return snippetVars;
    }

    /// <summary>
    /// Blanks every summary variable, tag weights included, for the empty-report case.
    /// </summary>
    private static Dictionary<string, object> FillSnippetVarsForEmptySummary(
      Dictionary<string, object> snippetVars)
    {
      snippetVars["reviewerChange-language"] = string.Empty;
      snippetVars["reviewerChange-scope"] = string.Empty;
      snippetVars["reviewerChange-tagweight_words"] = string.Empty;
      snippetVars["reviewerChange-tagweight_chars"] = string.Empty;
      snippetVars["reviewerChange-editors"] = string.Empty;

      return snippetVars;
    }

    /// <summary>
    /// Sets the escaped row label and blanks all twelve value cells, matching the twelve keys that
    /// FillSnippetVarsRow writes.
    /// </summary>
    private static Dictionary<string, object> FillSnippetVarsForGroupRow(
      string groupName,
      string shorthand,
      Dictionary<string, object> snippetVars)
    {
      snippetVars[shorthand + "usrOrDocName"] = groupName.EscapeHtml();

      string[] rowValues = new string[12];
      for (int i = 0; i < rowValues.Length; i++)
      {
        rowValues[i] = string.Empty;
      }

      return FillSnippetVarsRow(snippetVars, shorthand, rowValues);
    }

    /// <summary>
    /// Sets the escaped name and the twelve row values. The array order must match the key order in
    /// FillSnippetVarsRow: language, role, segment counts, word counts, character counts, then
    /// three change ratios. Ratios are scaled to percent with two decimals in the current UI
    /// culture, e.g. 0.1234 gives 12.34% where the decimal separator is a period.
    /// </summary>
    private static Dictionary<string, object> FillSnippetVarsForItemRow(
      string UsrOrDocName,
      string language,
      string role,
      ReviewerChangeReportItem item,
      string s,
      Dictionary<string, object> snippetVars)
    {
      snippetVars[s + "usrOrDocName"] = UsrOrDocName.EscapeHtml();

      return FillSnippetVarsRow(
        snippetVars,
        s,
        new string[]
          {
            language, role,
            item.EditedSegments.ToString(), item.IntactSegments.ToString(),
            item.EditedWords.ToString(), item.InsertedWords.ToString(), item.DeletedWords.ToString(),
            item.InsertedChars.ToString(), item.DeletedChars.ToString(),
            (item.ChangedSegmentPercent * 100).ToString("F2", CultureInfo.CurrentUICulture) + "%",
            (item.ChangedWordPercent * 100).ToString("F2", CultureInfo.CurrentUICulture) + "%",
            (item.ChangedCharPercent * 100).ToString("F2", CultureInfo.CurrentUICulture) + "%"
          });
    }

    /// <summary>
    /// Writes twelve prefixed keys from the values in a fixed order. An array with fewer than
    /// twelve entries throws IndexOutOfRangeException at the first missing index.
    /// </summary>
    private static Dictionary<string, object> FillSnippetVarsRow(
      Dictionary<string, object> snippetVars,
      string shorthand,
      string[] values)
    {
      int i = 0;

      snippetVars[shorthand + "language"] = values[i++];
      snippetVars[shorthand + "currentRole"] = values[i++];
      snippetVars[shorthand + "edited"] = values[i++];
      snippetVars[shorthand + "intact"] = values[i++];
      snippetVars[shorthand + "editedWords"] = values[i++];
      snippetVars[shorthand + "insertedWords"] = values[i++];
      snippetVars[shorthand + "deletedWords"] = values[i++];
      snippetVars[shorthand + "insertedChars"] = values[i++];
      snippetVars[shorthand + "deletedChars"] = values[i++];
      snippetVars[shorthand + "segs"] = values[i++];
      snippetVars[shorthand + "words"] = values[i++];
      snippetVars[shorthand + "chars"] = values[i++];

      return snippetVars;
    }

    /// <summary>
    /// Builds the edit-distance document table body from the current target language's report, or
    /// from one aggregated over all languages when none is set. The type of the first document
    /// result picks one of three layouts, and the cast inside each loop expects every document to
    /// have that same type. With no documents, or a first result of another type, the result is an
    /// empty string.
    /// </summary>
    private string EmitEditDistanceDocuments()
    {
      EditDistanceReport result = (EditDistanceReport)(!string.IsNullOrEmpty(this.currentTargetLangForEditDistanceReport)
        ? this.currentEditDistanceReport.ReportsByLang[this.currentTargetLangForEditDistanceReport]
        : this.currentEditDistanceReport.CreateAggregated(this.currentEditDistanceReport.ReportsByLang.Keys.ToList()));

      if (result.DocumentCount > 0)
      {
        // Levenshtein layout: a bold total row comes first, then one row per file. Absolute
        // distance shows two decimals. Normalized distance is divided by the segment count, e.g.
        // 4.5 over 10 segments gives 0.450, and is shown undivided when there are no segments.
        if (result.ByDocument[0] is EditDistanceFileResults)
        {
          int allSegments = 0;
          int allWords = 0;
          int allEditedSegments = 0;
          double allEditDist = 0;
          double allNormEditDist = 0;

          StringBuilder details = new StringBuilder();
          for (int i = 0; i < result.DocumentCount; i++)
          {
            var doc = result.ByDocument[i] as EditDistanceFileResults;
            allSegments += doc.Total.Segments;
            allWords += doc.Total.Words;
            allEditedSegments += doc.Total.EditedSegments;
            allEditDist += doc.Total.AbsoluteEditDistance;
            allNormEditDist += doc.Total.NormalizedEditDistance;
            // Row classes alternate between data1 and data2, starting with data1 for the first
            // file.
            details.AppendLine($"<tr class=\"data{i % 2 + 1} defaultchart\">");
            details.AppendLine($"<td  class=\"left\">{doc.FileName?.EscapeHtml()}</td>");
            details.AppendLine($"<td>{doc.Total.Segments}</td>");
            details.AppendLine($"<td>{doc.Total.Words}</td>");
            details.AppendLine($"<td>{doc.Total.EditedSegments}</td>");
            details.AppendLine($"<td>{doc.Total.AbsoluteEditDistance:F2}</td>");
            details.AppendLine($"<td>{(doc.Total.Segments > 0 ? doc.Total.NormalizedEditDistance / doc.Total.Segments : doc.Total.NormalizedEditDistance):F3}</td>");
            details.AppendLine("</tr>");
          }

          var html = new StringBuilder();
          html.AppendLine($"<tr class=\"data2 cat-all\">");
          html.AppendLine($"<td  class=\"left\"><b>{RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.Total")}</b></td>");
          html.AppendLine($"<td><b>{allSegments}</b></td>");
          html.AppendLine($"<td><b>{allWords}</b></td>");
          html.AppendLine($"<td><b>{allEditedSegments}</b></td>");
          html.AppendLine($"<td><b>{allEditDist:F2}</b></td>");
          // The total divides the summed normalized distances by the summed segments, so files
          // count in proportion to their segment counts rather than equally.
          html.AppendLine($"<td><b>{(allSegments > 0 ? allNormEditDist / allSegments : allNormEditDist):F3}</b></td>");
          html.Append(details.ToString());
          return html.ToString();
        }
        else if (result.ByDocument[0] is FuzzyEditDistanceFileResults)
        {
          StringBuilder details = new StringBuilder();
          int allSegments = 0;
          int allWords = 0;
          int all100 = 0;
          int all99_95 = 0;
          int all94_85 = 0;
          int all84_75 = 0;
          int all74_50 = 0;
          int allNoMatchIns = 0;
          var weightedFuzzy = 0d;

          for (int i = 0; i < result.DocumentCount; i++)
          {
            var doc = result.ByDocument[i] as FuzzyEditDistanceFileResults;

            var segments = doc.GetTotalSegments();
            var words = doc.GetTotalWords();
            var r100 = doc.GetTotal100();
            var r99_95 = doc.GetTotal95_99();
            var r94_85 = doc.GetTotal85_94();
            var r84_75 = doc.GetTotal75_84();
            var r74_50 = doc.GetTotal50_74();
            var rNoMatchIns = doc.GetTotalNoMatch();
            var avgFuzzy = doc.GetAverageFuzzyDistance();

            allSegments += segments;
            allWords += words;
            all100 += r100;
            all99_95 += r99_95;
            all94_85 += r94_85;
            all84_75 += r84_75;
            all74_50 += r74_50;
            allNoMatchIns += rNoMatchIns;
            // The total average is weighted by words, e.g. 80 over 100 words and 90 over 300 words
            // give 35000 / 400 = 87.50%. A NaN file average makes the sum NaN, so the total then
            // also shows the not-delivered text.
            weightedFuzzy += avgFuzzy * words;

            details.AppendLine($"<tr class=\"data{i % 2 + 1} defaultchart\">");
            details.AppendLine($"<td  class=\"left\">{doc.FileName?.EscapeHtml()}</td>");
            details.AppendLine($"<td>{segments}</td>");
            details.AppendLine($"<td>{words}</td>");
            // A NaN average shows the localized not-delivered text instead of a number.
            if (!double.IsNaN(avgFuzzy))
            {
              details.AppendLine($"<td>{avgFuzzy:F2}%</td>");
            }
            else
            {
              details.AppendLine($"<td>{RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.NotDeliveredYet").EscapeHtml()}</td>");
            }

            details.AppendLine($"<td>{r100}</td>");
            details.AppendLine($"<td>{r99_95}</td>");
            details.AppendLine($"<td>{r94_85}</td>");
            details.AppendLine($"<td>{r84_75}</td>");
            details.AppendLine($"<td>{r74_50}</td>");
            details.AppendLine($"<td>{rNoMatchIns}</td>");
            details.AppendLine("</tr>");
          }

          var html = new StringBuilder();
          html.AppendLine($"<tr class=\"data2 cat-all\">");
          html.AppendLine($"<td  class=\"left\"><b>{RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.Total")}</b></td>");
          html.AppendLine($"<td><b>{allSegments}</b></td>");
          html.AppendLine($"<td><b>{allWords}</b></td>");
          // With zero words and a zero sum, double division gives NaN, and the total shows the
          // not-delivered text.
          var weightedAvg = weightedFuzzy / allWords;
          if (!double.IsNaN(weightedAvg))
          {
            html.AppendLine($"<td><b>{weightedAvg:F2}%</b></td>");
          }
          else
          {
            html.AppendLine($"<td><b>{RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.NotDeliveredYet").EscapeHtml()}</b></td>");
          }

          html.AppendLine($"<td>{all100}</td>");
          html.AppendLine($"<td>{all99_95}</td>");
          html.AppendLine($"<td>{all94_85}</td>");
          html.AppendLine($"<td>{all84_75}</td>");
          html.AppendLine($"<td>{all74_50}</td>");
          html.AppendLine($"<td>{allNoMatchIns}</td>");
          html.Append(details.ToString());
          return html.ToString();
        }
        else if (result.ByDocument[0] is EditDistanceDiffFileResults)
        {
          if (this.currentEditDistanceReport.Settings.DistanceMeasurement == EditDistanceMeasurement.Levenshtein)
          {
            var details = new StringBuilder();
            for (int i = 0; i < result.DocumentCount; i++)
            {
              var doc = result.ByDocument[i] as EditDistanceDiffFileResults;
              details.AppendLine($"<tr class=\"data1 defaultchart\">");
              // Major -1 marks the current text rather than a stored version; such a row is
              // labelled as the current version instead of by number, origin and comment.
              if (doc.Major != -1)
              {
                details.AppendLine($"<td  class=\"left\"><b>{RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.Version")} {doc.Major}.{doc.Minor}</b><br/>{doc.Origin?.EscapeHtml()}<br/>{doc.Comment?.EscapeHtml()}</td>");
              }
              else
              {
                details.AppendLine($"<td  class=\"left\"><b>{RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.CurrentVersion")}</b></td>");
              }

              details.AppendLine($"<td>{doc.Segments}</td>");
              details.AppendLine($"<td>{doc.Words}</td>");
              details.AppendLine($"<td>{doc.EditedSegments}</td>");
              if (i == 0)
              {
                details.AppendLine($"<td rowspan=\"2\">{result.DiffEditDistance:F2}</td>");
                details.AppendLine($"<td rowspan=\"2\">{result.NormalizedDiffEditDistance:F3}</td>");
              }

              details.AppendLine("</tr>");
            }

            return details.ToString();
          }
          else
          {
            // Fuzzy form of the diff layout: the first row carries the average fuzzy distance and
            // the word count per band, each spanning two rows.
            var details = new StringBuilder();
            for (int i = 0; i < result.DocumentCount; i++)
            {
              var doc = result.ByDocument[i] as EditDistanceDiffFileResults;
              details.AppendLine($"<tr class=\"data1 defaultchart\">");
              if (doc.Major != -1)
              {
                details.AppendLine($"<td  class=\"left\"><b>{RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.Version")} {doc.Major}.{doc.Minor}</b><br/>{doc.Origin?.EscapeHtml()}<br/>{doc.Comment?.EscapeHtml()}</td>");
              }
              else
              {
                details.AppendLine($"<td  class=\"left\"><b>{RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.CurrentVersion")}</b></td>");
              }

              details.AppendLine($"<td>{doc.Segments}</td>");
              details.AppendLine($"<td>{doc.Words}</td>");

              if (i == 0)
              {
                details.AppendLine($"<td rowspan=\"2\">{result.AvgFuzzyDist:F2}</td>");
                details.AppendLine($"<td rowspan=\"2\">{result.TotalNrOfWords100}</td>");
                details.AppendLine($"<td rowspan=\"2\">{result.TotalNrOfWords99_95}</td>");
                details.AppendLine($"<td rowspan=\"2\">{result.TotalNrOfWords94_85}</td>");
                details.AppendLine($"<td rowspan=\"2\">{result.TotalNrOfWords84_75}</td>");
                details.AppendLine($"<td rowspan=\"2\">{result.TotalNrOfWords74_50}</td>");
                details.AppendLine($"<td rowspan=\"2\">{result.TotalNrOWordsNoMatch}</td>");
              }

              details.AppendLine("</tr>");
            }

            return details.ToString();
          }
        }
        else return "";
      }

      return string.Empty;
    }

    /// <summary>
    /// Builds one heading and table per file for a custom version comparison. Each table holds a
    /// header, up to two version rows padded with empty cells to the header width, and a result
    /// row. A file of neither result type gets an empty table. The language scope is chosen as in
    /// EmitEditDistanceDocuments.
    /// </summary>
    private string EmitEditDistanceVersionDocuments()
    {
      EditDistanceReport result = (EditDistanceReport)(!string.IsNullOrEmpty(this.currentTargetLangForEditDistanceReport)
        ? this.currentEditDistanceReport.ReportsByLang[this.currentTargetLangForEditDistanceReport]
        : this.currentEditDistanceReport.CreateAggregated(this.currentEditDistanceReport.ReportsByLang.Keys.ToList()));

      var html = new StringBuilder();
      foreach (IEditDistanceFileResults fileResult in result.ByDocument)
      {
        html.AppendLine($"<h2 style=\"width: 99%; box-sizing: border-box;\">{fileResult.FileName?.EscapeHtml() ?? ""}</h2>");
        html.AppendLine("<table class=\"col_full_width\">");
        EditDistanceFileResults resultAsEdr = fileResult as EditDistanceFileResults;
        if (resultAsEdr != null)
        {
          html.Append(EmitEditDistanceVersionTableHeader("Segments", "TargetWords", "EditedSegments", "AbsolutEditDistance", "NormalizedEditDistance"));
          // Three padding cells cover the edited-segment and the two distance columns, so the
          // version rows match the label column plus the five named columns.
          html.Append(EmitEditDistanceVersionRow(resultAsEdr.FirstVersion, 1, 3));
          html.Append(EmitEditDistanceVersionRow(resultAsEdr.SecondVersion, 2, 3));
          var total = resultAsEdr.Total;
          html.AppendLine("<tr class=\"data1\">");
          html.AppendLine($"<td class=\"left\">{GetEditDistanceStatisticsString("EditDistRowCaption")}</td>");
          html.AppendLine($"<td>{total.Segments}</td>");
          html.AppendLine($"<td>{total.Words}</td>");
          html.AppendLine($"<td>{total.EditedSegments}</td>");
          html.AppendLine($"<td>{total.AbsoluteEditDistance}</td>");
          // Normalized distance is divided by the segment count, e.g. 2.4 over 8 segments gives
          // 0.300. With no segments it is shown undivided.
          html.AppendLine($"<td>{(total.Segments > 0 ? total.NormalizedEditDistance / total.Segments : total.NormalizedEditDistance):F3}</td>");
          html.AppendLine("</tr>");
        }
        else
        {
          FuzzyEditDistanceFileResults resultAsFedr = fileResult as FuzzyEditDistanceFileResults;
          if (resultAsFedr != null)
          {
            html.Append(EmitEditDistanceVersionTableHeader("Segments", "TargetWords", "AvgFuzzyDist", "Rate100", "Rate99_95", "Rate94_85", "Rate84_75", "Rate74_50", "NoMatch"));
            // Seven padding cells cover the average column and the six band columns of the nine
            // named columns.
            html.Append(EmitEditDistanceVersionRow(resultAsFedr.FirstVersion, 1, 7));
            html.Append(EmitEditDistanceVersionRow(resultAsFedr.SecondVersion, 2, 7));
            var weightedAvg = resultAsFedr.GetAverageFuzzyDistance();
            html.AppendLine("<tr class=\"data1\">");
            html.AppendLine($"<td class=\"left\">{GetEditDistanceStatisticsString("FuzzyDistRowCaption")}</td>");
            html.AppendLine($"<td>{resultAsFedr.GetTotalSegments()}</td>");
            html.AppendLine($"<td>{resultAsFedr.GetTotalWords()}</td>");
            // A NaN average shows the localized not-delivered text instead of a percentage.
            html.AppendLine(!double.IsNaN(weightedAvg)
              ? $"<td>{weightedAvg:F2}%</td>"
              : $"<td>{RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.EditDistanceStatistics.NotDeliveredYet").EscapeHtml()}</td>");
            html.AppendLine($"<td>{resultAsFedr.GetTotal100()}</td>");
            html.AppendLine($"<td>{resultAsFedr.GetTotal95_99()}</td>");
            html.AppendLine($"<td>{resultAsFedr.GetTotal85_94()}</td>");
            html.AppendLine($"<td>{resultAsFedr.GetTotal75_84()}</td>");
            html.AppendLine($"<td>{resultAsFedr.GetTotal50_74()}</td>");
            html.AppendLine($"<td>{resultAsFedr.GetTotalNoMatch()}</td>");
            html.AppendLine("</tr>");
          }
        }

        html.AppendLine("</table>");
      }

      return html.ToString();
    }

    /// <summary>
    /// Writes a header row: a Versions label, then one cell per name, each looked up as a localized
    /// edit-distance string and escaped.
    /// </summary>
    private static string EmitEditDistanceVersionTableHeader(params string[] columnNames)
    {
      StringBuilder html = new StringBuilder();
      html.AppendLine("<tr class=\"header\">");
      html.AppendLine($"<td class=\"left\">{GetEditDistanceStatisticsString("Versions")}</td>");
      foreach (string columnName in columnNames)
      {
        html.AppendLine($"<td>{GetEditDistanceStatisticsString(columnName)}</td>");
      }

      html.AppendLine("</tr>");
      return html.ToString();
    }

    /// <summary>
    /// Writes one version row: a label cell, segments and words, then emptyCellCount blank cells so
    /// the row spans the header. A null version gives no row. The version number appears only when
    /// both Major and Minor differ from -1, joined to its label by a non-breaking space; otherwise
    /// the row is labelled as the current version.
    /// </summary>
    private static string EmitEditDistanceVersionRow(EditDistanceDiffFileResults version, int rowClass, int emptyCellCount)
    {
      if (version == null)
      {
        return string.Empty;
      }

      StringBuilder html = new StringBuilder();
      html.AppendLine($"<tr class=\"data{rowClass}\">");
      if (version.Major != -1 && version.Minor != -1)
      {
        html.AppendLine($"<td class=\"left\"><b>{GetEditDistanceStatisticsString("Version")}&#xa0;{version.Major}.{version.Minor}</b><br/>{version.Origin?.EscapeHtml() ?? ""}<br/>{version.Comment?.EscapeHtml() ?? ""}</td>");
      }
      else
      {
        html.AppendLine($"<td class=\"left\"><b>{GetEditDistanceStatisticsString("CurrentVersion")}</b></td>");
      }

      html.AppendLine($"<td>{version.Segments}</td>");
      html.AppendLine($"<td>{version.Words}</td>");
      for (int i = 0; i < emptyCellCount; i++)
      {
        html.AppendLine("<td></td>");
      }

      html.AppendLine("</tr>");
      return html.ToString();
    }

    /// <summary>
    /// Looks up a localized string under the Project.EditDistanceStatistics prefix and escapes it,
    /// e.g. Segments becomes the key Project.EditDistanceStatistics.Segments.
    /// </summary>
    private static string GetEditDistanceStatisticsString(string name)
    {
      return RentaZoResourceManager.Instance.GetString($"Project.EditDistanceStatistics.{name}").EscapeHtml();
    }

    /// <summary>
    /// Emits per-file detail blocks only when the settings ask for results per file and at least
    /// one language in scope has documents. The scope is the current target language, or every
    /// language in the report when none is set. The measurement picks the Levenshtein or fuzzy
    /// block layout; any other value gives an empty string.
    /// </summary>
    private string EmitEditDistanceDocumentDetails()
    {
      HashSet<string> targetLangCodes = string.IsNullOrEmpty(this.currentTargetLangForEditDistanceReport)
        ? currentEditDistanceReport.ReportsByLang.Keys.ToHashSet()
        : new HashSet<string> {currentTargetLangForEditDistanceReport};

      // A language counts only if it is in scope; one in-scope report with a positive
      // DocumentCount is enough.
      bool reportHasDocs = this.currentEditDistanceReport.ReportsByLang
        .Where(x => targetLangCodes.Contains(x.Key))
        .Any(x => ((EditDistanceReport)x.Value).DocumentCount > 0);

      if (!this.currentEditDistanceReport.Settings.ShowResultsForEachFile || !reportHasDocs)
      {
        return string.Empty;
      }

      switch (this.currentEditDistanceReport.Settings.DistanceMeasurement)
      {
        case EditDistanceMeasurement.Levenshtein:
          return this.EmitEditDistanceLevenshteinDetails(this.currentEditDistanceReport, targetLangCodes);
        case EditDistanceMeasurement.Fuzzy:
          return this.EmitEditDistanceFuzzyDetails(this.currentEditDistanceReport, targetLangCodes);
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// Levenshtein detail block per file: a total row, then one row per match group taken from
    /// Results by IntactnessGroup index. Each row shows segments, words, edited segments, absolute
    /// distance, and normalized distance per segment to three decimals.
    /// </summary>
    private string EmitEditDistanceLevenshteinDetails(EditDistanceReports report, IEnumerable<string> targetLangCodes)
    {
      return this.EmitEditDistanceReportDetails<EditDistanceFileResults>(report, targetLangCodes, documentResult =>
      {
        var details = new StringBuilder();
        var items = new (string Caption, EditDistanceResult Result)[]
                            {
                              ("Project.EditDistanceStatistics.Total", documentResult.Total),
                              ("Project.EditDistanceStatistics.XTranslated", documentResult.Results[(int)IntactnessGroup.Reps_XTranslatedNew]),
                              ("Project.EditDistanceStatistics.Percent_101", documentResult.Results[(int)IntactnessGroup.Reps_101_101]),
                              ("Project.EditDistanceStatistics.Percent_100", documentResult.Results[(int)IntactnessGroup.Reps_100_100]),
                              ("Project.EditDistanceStatistics.Percent_95_99", documentResult.Results[(int)IntactnessGroup.Reps_99_95]),
                              ("Project.EditDistanceStatistics.Percent_85_94", documentResult.Results[(int)IntactnessGroup.Reps_94_85]),
                              ("Project.EditDistanceStatistics.Percent_75_44", documentResult.Results[(int)IntactnessGroup.Reps_84_75]),
                              ("Project.EditDistanceStatistics.Percent_50_74", documentResult.Results[(int)IntactnessGroup.Reps_74_50]),
                              ("Project.EditDistanceStatistics.MachineTranslated", documentResult.Results[(int)IntactnessGroup.Reps_MachineTranslated]),
                              ("Project.EditDistanceStatistics.NoInsertedMatch", documentResult.Results[(int)IntactnessGroup.Reps_NoInsertedMatch])
                            };
        var i=0;
        foreach (var (caption, result) in items)
        {
          // The total row gets the cat-all class. Later rows alternate, starting with data2 for
          // the second row, since i is 1 there.
          if (i == 0)
          {
            details.Append("<tr class=\"data1 cat-all\">");
          }
          else
          {
            details.Append($"<tr class=\"data{i % 2 + 1} defaultchart\">");
          }

          details.Append("<td class=\"left\">" + RentaZoResourceManager.Instance.GetString(caption) + "</td>");
          details.Append($"<td>{result.Segments}</td>");
          details.Append($"<td>{result.Words}</td>");
          details.Append($"<td>{result.EditedSegments}</td>");
          details.Append($"<td>{result.AbsoluteEditDistance}</td>");
          details.Append($"<td>{(result.Segments > 0 ? result.NormalizedEditDistance / result.Segments : result.NormalizedEditDistance):0.000}</td>");
          details.Append("</tr>");
          i++;
        }

        // The header and stats variables are overwritten for each file right before its snippet
        // renders, so each block shows only its own file.
        this.snippetVars["editDistanceDocumentHeader"] = documentResult.FileName;
        this.snippetVars["editDistanceDocumentStats"] = new DirectHtml(details.ToString());
        return this.GetSnippet("pov_reports_editdistance_details");
      });
    }

    /// <summary>
    /// Fuzzy detail block per file: ten rows of eight numbers each, read from indexes 0 to 7 of the
    /// statistic lists. Each list therefore needs at least eight entries, or indexing throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private string EmitEditDistanceFuzzyDetails(EditDistanceReports report, IEnumerable<string> targetLangCodes)
    {
      return this.EmitEditDistanceReportDetails<FuzzyEditDistanceFileResults>(report, targetLangCodes, documentResult =>
      {
        var details = new StringBuilder();
        var items = new (string Caption, List<int> Result)[]
                            {
                              ("Project.EditDistanceStatistics.Total", documentResult.TotalStats),
                              ("Project.EditDistanceStatistics.XTranslated", documentResult.XTransStats),
                              ("Project.EditDistanceStatistics.Percent_101", documentResult.Rate101Stats),
                              ("Project.EditDistanceStatistics.Percent_100", documentResult.Rate100Stats),
                              ("Project.EditDistanceStatistics.Percent_95_99", documentResult.Rate99_95Stats),
                              ("Project.EditDistanceStatistics.Percent_85_94", documentResult.Rate94_85Stats),
                              ("Project.EditDistanceStatistics.Percent_75_44", documentResult.Rate84_75Stats),
                              ("Project.EditDistanceStatistics.Percent_50_74", documentResult.Rate74_50Stats),
                              ("Project.EditDistanceStatistics.MachineTranslated", documentResult.RateMTStats),
                              ("Project.EditDistanceStatistics.NoInsertedMatch", documentResult.RateNoInsStats),
                            };
        var i = 0;
        foreach (var (caption, result) in items)
        {
          if (i == 0)
          {
            details.Append("<tr class=\"data1 cat-all\">");
          }
          else
          {
            details.Append($"<tr class=\"data{i % 2 + 1} defaultchart\">");
          }

          details.Append("<td class=\"left\">" + RentaZoResourceManager.Instance.GetString(caption) + "</td>");
          details.Append($"<td>{result[0]}</td>");
          details.Append($"<td>{result[1]}</td>");
          details.Append($"<td>{result[2]}</td>");
          details.Append($"<td>{result[3]}</td>");
          details.Append($"<td>{result[4]}</td>");
          details.Append($"<td>{result[5]}</td>");
          details.Append($"<td>{result[6]}</td>");
          details.Append($"<td>{result[7]}</td>");
          details.Append("</tr>");

          i++;
        }

        this.snippetVars["editDistanceDocumentHeader"] = documentResult.FileName;
        this.snippetVars["editDistanceDocumentStats"] = new DirectHtml(details.ToString());
        return this.GetSnippet("pov_reports_editdistance_fuzzy_details");
      });
    }

    /// <summary>
    /// Shared loop for detail blocks. For each in-scope language with documents, in ReportsByLang
    /// order, it writes a heading with the language display name, one block per document from
    /// emitDetails, and a divider. Cast throws InvalidCastException if a document is not a
    /// TDocResult. The file summary heading is appended at the end in every case.
    /// </summary>
    private string EmitEditDistanceReportDetails<TDocResult>(
      EditDistanceReports report,
      IEnumerable<string> targetLangCodes,
      Func<TDocResult, string> emitDetails)
    {
      StringBuilder details = new StringBuilder();

      foreach (var langEntry in report.ReportsByLang.Where(x => targetLangCodes.Contains(x.Key)))
      {
        var rep = (EditDistanceReport)langEntry.Value;
        if (rep.ByDocument.Count > 0)
        {
          details.Append("<div class=\"document-header\">" + new Language(langEntry.Key).DisplayName + "</div>");
          var docs = rep.ByDocument.Cast<TDocResult>();
          foreach (var docResult in docs)
          {
            details.Append(emitDetails(docResult));
          }
          details.Append("<hr class=\"language-divider\"/>");
        }
      }

      details.Append("<div class=\"document-header\">" + RentaZoResourceManager.Instance.GetString("Project.EditDistanceStatistics.FileSummary") + "</div>");
      return details.ToString();
    }

    /// <summary>
    /// Wraps a table fragment in a full page titled Report that links the given stylesheets instead
    /// of embedding them.
    /// </summary>
    public static string EmbedReportInHtml(string tableHtml, List<string> cssLink)
    {
      var htmlParts = new HtmlParts
      {
        Body = tableHtml,
        CssLink = cssLink,
        Title = "Report"
      };
      return CreateHtmlContent(htmlParts);
    }

    /// <summary>
    /// Writes a complete XHTML 1.0 Strict page with a UTF-8 content-type meta tag. The title is
    /// written only when non-empty, each CSS link becomes a stylesheet link element, and inline CSS
    /// goes into a style element when present. Title, links and body are inserted as given, without
    /// escaping.
    /// </summary>
    public static string CreateHtmlContent(HtmlParts parts)
    {
      var html = new StringBuilder();
      html.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\">");
      html.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");

      // header
      html.AppendLine("<head>");
      html.AppendLine("<meta http-equiv=\"content-type\" content=\"text/html; charset=UTF-8\" />");
      if (!string.IsNullOrEmpty(parts.Title))
      {
        html.AppendFormat("<title>{0}</title>", parts.Title);
        html.AppendLine();
      }
      // CssLink must not be null, since Any is called on it directly.
      if (parts.CssLink.Any())
      {
        foreach (var link in parts.CssLink)
        {
          html.AppendFormat("<link href=\"{0}\" rel=\"stylesheet\"/>", link);
          html.AppendLine();
        }
      }
      if (!string.IsNullOrEmpty(parts.Css))
      {
        html.AppendLine("<style>");
        html.AppendLine(parts.Css);
        html.AppendLine("</style>");
      }
      html.AppendLine("</head>");

      html.AppendLine("<body>");
      html.AppendLine(parts.Body);
      html.AppendLine("</body>");

      html.AppendLine("</html>");

      return html.ToString();
    }

    #endregion *** Administrative methods ***

    #endregion *** Methods ***

    /// <summary>
    /// Grouping of reviewer-change results, derived from the creation settings by
    /// GetReportGroupingMode and used to pick the summary lists and row layout.
    /// </summary>
    private enum ReportGroupingModes
    {
      None,
      ByUser,
      ByDocument
    }
  }
}
