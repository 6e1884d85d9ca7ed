/*
 * Renders a post-translation analysis report for one document as HTML. The control writes one
 * block per user entry, and optionally a summary block, into a single string. For each block it
 * fills the shared snippetVars table with report settings and per-category counts and percentages,
 * then appends named template snippets. The EmitSubSnippet and EmitAttSnippet overrides answer
 * named sub-parts and attributes from the values just stored, so those values must be set before
 * GetSnippet is called for the block. The page loads an embedded stylesheet and adds a single
 * control built from its data.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Windows;
using System.Reflection;

using Bridarix.Utils.WebTools;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Project.POVReports;
using RentaZo.Languages;

namespace RentaZo.Project.Dialogs.Reports
{
  /// <summary>
  /// Holds its inputs from construction and rebuilds the whole markup on each EmitHtml call,
  /// reusing one snippetVars table for every block.
  /// </summary>
  class PostTranReportForDocumentCtrl : HtmlControl
  {
    private PostTransAnalysisReportForDocument postTranRep;
    private ReportInfo reportInfo;
    private ReportSettings reportSettings;

    /// <summary>
    /// Nothing in this class assigns this after initialization, so every percentage it emits is
    /// computed against source word counts.
    /// </summary>
    private ReportCalculationMode reportCalcMode = ReportCalculationMode.Words;
    /// <summary>
    /// Chooses between the Asian and non-Asian table snippet for every block.
    /// </summary>
    private bool sourceLangIsCCJK;
    /// <summary>
    /// When true, the summary block is emitted even if the user list is empty or the summary is
    /// null.
    /// </summary>
    private bool displaySummary;

    public PostTranReportForDocumentCtrl(ReportInfo reportInfo, ReportSettings reportSettings, PostTransAnalysisReportForDocument postTranRep, bool sourceLangIsCCJK, String id = "", bool displaySummary = false) : base(id)
    {
      this.sourceLangIsCCJK = sourceLangIsCCJK;
      this.postTranRep = postTranRep;
      this.reportInfo = reportInfo;
      this.reportSettings = reportSettings;
      this.displaySummary = displaySummary;
    }

    protected override string EmitHtml()
    {
      // Clearing first keeps values left over from an earlier render from leaking into this one.
      snippetVars.Clear();

      StringBuilder sb = new StringBuilder();

      // Blocks follow the order of ByUser, each built from that user's own data.
      foreach (var item in this.postTranRep.ByUser)
        sb.Append(this.emitReportPostTranItem(item.Username, item.Data));

      // The summary is shown when there are users in the list, or when it is explicitly requested.
      if ((this.postTranRep.Summary != null && this.postTranRep.ByUser.Count > 0) || this.displaySummary)
        sb.Append(this.emitReportPostTranItem(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.PostTransAnalysis.Summary"), this.postTranRep.Summary));

      // Several blocks are simply concatenated; each one carries its own wrapping div.
      return sb.ToString();
    }


    private string emitReportPostTranItem(string userName, PostTransAnalysisReportItem data)
    {
      // These settings values are the same for every block but are rewritten each time, because
      // the block's template reads them from the shared table.
      snippetVars["posttran-reportSettings-wordCount"] = WordCountModes.GetWordCountModeString(reportSettings.WordCountMode);
      // A null note is shown as an empty string; the renderer escapes the plain-text note when it
      // inserts it into the page markup.
      snippetVars["posttran-reportInfo-comment"] = reportInfo.Note ?? "";
      // The localized yes/no text is HTML-escaped here because it is inserted as markup.
      snippetVars["posttran-reportSettings-repetitionPreferenceOver100"] = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString(reportSettings.RepetitionPreferenceOver100 ? "Project.POV.ReportsCtrl.Yes" : "Project.POV.ReportsCtrl.No"));
      // Tag weights are formatted with two decimals in the current culture, so a weight of 1.5
      // becomes "1.50".
      snippetVars["posttran-reportSettings-tagWord"] = reportSettings.TagWeightWord.ToString("0.00");
      snippetVars["posttran-reportSettings-tagChar"] = reportSettings.TagWeightChar.ToString("0.00");
      // The text for character counting with or without spaces is chosen here from localized
      // strings and escaped.
      if (reportSettings.IncludeSpacesInCharCount)
      {
        snippetVars["posttran-reportSettings-includeSpacesInCharCount"] = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.Included"));
      }
      else
      {
        snippetVars["posttran-reportSettings-includeSpacesInCharCount"] = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.NotIncluded"));
      }

      // The user name comes from data and is escaped before insertion; for the summary block it is
      // the localized summary label.
      snippetVars["userName"] = HTMLEncodingHelper.EscapeHtml(userName);

      // This denominator is the document total in the selected unit; a mode outside the three
      // cases leaves it at 0.
      int allForPercentValue = 0;
      switch (this.reportCalcMode)
      {
        case ReportCalculationMode.Segments:
          allForPercentValue = data.All.SegmentCount;
          break;
        case ReportCalculationMode.Words:
          allForPercentValue = data.All.SourceWordCount;
          break;
        case ReportCalculationMode.Characters:
          allForPercentValue = data.All.SourceCharCount;
          break;
        default:
          break;
      }
      // The All row is passed the same total as every category row, so all percentages in a block
      // are measured against one document-wide figure.
      snippetVars["ptanalysis-allSegCount"] = data.All.SegmentCount;
      snippetVars["ptanalysis-allWordCount"] = data.All.SourceWordCount;
      snippetVars["ptanalysis-allCharCount"] = data.All.SourceCharCount;
      snippetVars["ptanalysis-allTagCount"] = data.All.SourceTagCount;
      snippetVars["ptanalysis-allAsianCharCount"] = data.All.SourceAsianCharCount;
      snippetVars["ptanalysis-allNonAsianWordCount"] = data.All.SourceNonAsianWordCount;
      snippetVars["ptanalysis-allPerc"] = data.All.GetPercent(reportCalcMode, allForPercentValue);

      // Each following category stores the same six counts plus a percentage, under keys named by
      // the category prefix that the bar sub-parts look up.
      snippetVars["ptanalysis-xtransSegCount"] = data.XTranslated.SegmentCount;
      snippetVars["ptanalysis-xtransWordCount"] = data.XTranslated.SourceWordCount;
      snippetVars["ptanalysis-xtransCharCount"] = data.XTranslated.SourceCharCount;
      snippetVars["ptanalysis-xtransTagCount"] = data.XTranslated.SourceTagCount;
      snippetVars["ptanalysis-xtransAsianCharCount"] = data.XTranslated.SourceAsianCharCount;
      snippetVars["ptanalysis-xtransNonAsianWordCount"] = data.XTranslated.SourceNonAsianWordCount;
      snippetVars["ptanalysis-xtransPerc"] = data.XTranslated.GetPercent(reportCalcMode, allForPercentValue);

      snippetVars["ptanalysis-autoPropSegCount"] = data.AutoProp.SegmentCount;
      snippetVars["ptanalysis-autoPropWordCount"] = data.AutoProp.SourceWordCount;
      snippetVars["ptanalysis-autoPropCharCount"] = data.AutoProp.SourceCharCount;
      snippetVars["ptanalysis-autoPropTagCount"] = data.AutoProp.SourceTagCount;
      snippetVars["ptanalysis-autoPropAsianCharCount"] = data.AutoProp.SourceAsianCharCount;
      snippetVars["ptanalysis-autoPropNonAsianWordCount"] = data.AutoProp.SourceNonAsianWordCount;
      snippetVars["ptanalysis-autoPropPerc"] = data.AutoProp.GetPercent(reportCalcMode, allForPercentValue);

      snippetVars["ptanalysis-tm101SegCount"] = data.Hit101.SegmentCount;
      snippetVars["ptanalysis-tm101WordCount"] = data.Hit101.SourceWordCount;
      snippetVars["ptanalysis-tm101CharCount"] = data.Hit101.SourceCharCount;
      snippetVars["ptanalysis-tm101TagCount"] = data.Hit101.SourceTagCount;
      snippetVars["ptanalysis-tm101AsianCharCount"] = data.Hit101.SourceAsianCharCount;
      snippetVars["ptanalysis-tm101NonAsianWordCount"] = data.Hit101.SourceNonAsianWordCount;
      snippetVars["ptanalysis-tm101Perc"] = data.Hit101.GetPercent(reportCalcMode, allForPercentValue);

      snippetVars["ptanalysis-tm100SegCount"] = data.Hit100.SegmentCount;
      snippetVars["ptanalysis-tm100WordCount"] = data.Hit100.SourceWordCount;
      snippetVars["ptanalysis-tm100CharCount"] = data.Hit100.SourceCharCount;
      snippetVars["ptanalysis-tm100TagCount"] = data.Hit100.SourceTagCount;
      snippetVars["ptanalysis-tm100AsianCharCount"] = data.Hit100.SourceAsianCharCount;
      snippetVars["ptanalysis-tm100NonAsianWordCount"] = data.Hit100.SourceNonAsianWordCount;
      snippetVars["ptanalysis-tm100Perc"] = data.Hit100.GetPercent(reportCalcMode, allForPercentValue);

      snippetVars["ptanalysis-tm95_99SegCount"] = data.Hit95_99.SegmentCount;
      snippetVars["ptanalysis-tm95_99WordCount"] = data.Hit95_99.SourceWordCount;
      snippetVars["ptanalysis-tm95_99CharCount"] = data.Hit95_99.SourceCharCount;
      snippetVars["ptanalysis-tm95_99TagCount"] = data.Hit95_99.SourceTagCount;
      snippetVars["ptanalysis-tm95_99AsianCharCount"] = data.Hit95_99.SourceAsianCharCount;
      snippetVars["ptanalysis-tm95_99NonAsianWordCount"] = data.Hit95_99.SourceNonAsianWordCount;
      snippetVars["ptanalysis-tm95_99Perc"] = data.Hit95_99.GetPercent(reportCalcMode, allForPercentValue);

      snippetVars["ptanalysis-tm85_94SegCount"] = data.Hit85_94.SegmentCount;
      snippetVars["ptanalysis-tm85_94WordCount"] = data.Hit85_94.SourceWordCount;
      snippetVars["ptanalysis-tm85_94CharCount"] = data.Hit85_94.SourceCharCount;
      snippetVars["ptanalysis-tm85_94TagCount"] = data.Hit85_94.SourceTagCount;
      snippetVars["ptanalysis-tm85_94AsianCharCount"] = data.Hit85_94.SourceAsianCharCount;
      snippetVars["ptanalysis-tm85_94NonAsianWordCount"] = data.Hit85_94.SourceNonAsianWordCount;
      snippetVars["ptanalysis-tm85_94Perc"] = data.Hit85_94.GetPercent(reportCalcMode, allForPercentValue);

      snippetVars["ptanalysis-tm75_84SegCount"] = data.Hit75_84.SegmentCount;
      snippetVars["ptanalysis-tm75_84WordCount"] = data.Hit75_84.SourceWordCount;
      snippetVars["ptanalysis-tm75_84CharCount"] = data.Hit75_84.SourceCharCount;
      snippetVars["ptanalysis-tm75_84TagCount"] = data.Hit75_84.SourceTagCount;
      snippetVars["ptanalysis-tm75_84AsianCharCount"] = data.Hit75_84.SourceAsianCharCount;
      snippetVars["ptanalysis-tm75_84NonAsianWordCount"] = data.Hit75_84.SourceNonAsianWordCount;
      snippetVars["ptanalysis-tm75_84Perc"] = data.Hit75_84.GetPercent(reportCalcMode, allForPercentValue);

      snippetVars["ptanalysis-tm50_74SegCount"] = data.Hit50_74.SegmentCount;
      snippetVars["ptanalysis-tm50_74WordCount"] = data.Hit50_74.SourceWordCount;
      snippetVars["ptanalysis-tm50_74CharCount"] = data.Hit50_74.SourceCharCount;
      snippetVars["ptanalysis-tm50_74TagCount"] = data.Hit50_74.SourceTagCount;
      snippetVars["ptanalysis-tm50_74AsianCharCount"] = data.Hit50_74.SourceAsianCharCount;
      snippetVars["ptanalysis-tm50_74NonAsianWordCount"] = data.Hit50_74.SourceNonAsianWordCount;
      snippetVars["ptanalysis-tm50_74Perc"] = data.Hit50_74.GetPercent(reportCalcMode, allForPercentValue);

      snippetVars["ptanalysis-fragmentsSegCount"] = data.Fragments.SegmentCount;
      snippetVars["ptanalysis-fragmentsWordCount"] = data.Fragments.SourceWordCount;
      snippetVars["ptanalysis-fragmentsCharCount"] = data.Fragments.SourceCharCount;
      snippetVars["ptanalysis-fragmentsTagCount"] = data.Fragments.SourceTagCount;
      snippetVars["ptanalysis-fragmentsAsianCharCount"] = data.Fragments.SourceAsianCharCount;
      snippetVars["ptanalysis-fragmentsNonAsianWordCount"] = data.Fragments.SourceNonAsianWordCount;
      snippetVars["ptanalysis-fragmentsPerc"] = data.Fragments.GetPercent(reportCalcMode, allForPercentValue);

      snippetVars["ptanalysis-noMatchSegCount"] = data.NoMatch.SegmentCount;
      snippetVars["ptanalysis-noMatchWordCount"] = data.NoMatch.SourceWordCount;
      snippetVars["ptanalysis-noMatchCharCount"] = data.NoMatch.SourceCharCount;
      snippetVars["ptanalysis-noMatchTagCount"] = data.NoMatch.SourceTagCount;
      snippetVars["ptanalysis-noMatchAsianCharCount"] = data.NoMatch.SourceAsianCharCount;
      snippetVars["ptanalysis-noMatchNonAsianWordCount"] = data.NoMatch.SourceNonAsianWordCount;
      snippetVars["ptanalysis-noMatchPerc"] = data.NoMatch.GetPercent(reportCalcMode, allForPercentValue);

      // The wrapper div gives each block a right margin; the general report snippet comes first,
      // then one analysis table.
      StringBuilder bldr = new StringBuilder();
      bldr.Append("<div class=\"content-div\" style=\"margin-right: 10pt;\">");
      bldr.Append(GetSnippet("pov_reports_posttran"));
      // For a CCJK source the Asian table snippet is used, which can show the Asian character and
      // non-Asian word counts stored above.
      if (sourceLangIsCCJK)
      {
        bldr.Append(GetSnippet("pov_reports_posttransanalysis_asian"));
      }
      else
      {
        bldr.Append(GetSnippet("pov_reports_posttransanalysis"));
      }
      bldr.Append("</div>");

      return bldr.ToString();
    }

    /// <summary>
    /// Template sub-parts with the bar prefix become progress bars; all other names except
    /// reportsPostTransData go to the base class.
    /// </summary>
    protected override string EmitSubSnippet(string subPartName)
    {
      if (subPartName.StartsWith("bar-ptanalysis-"))
      {
        // The prefix "bar-ptanalysis-" is 15 characters, so "bar-ptanalysis-tm95_99" yields the
        // bar name "tm95_99".
        string barName = subPartName.Substring(15);
        return emitProgressBarPostTransAnalysis(barName);
      }
      else if (subPartName == "reportsPostTransData")
      {
        // This sub-part is answered with an empty string, so it adds nothing to the page.
        return "";
      }
      else
      {
        return base.EmitSubSnippet(subPartName);
      }
    }

    /// <summary>
    /// Maps a bar name to its stored percentage and draws a bar whose pixel width equals that
    /// percentage.
    /// </summary>
    private string emitProgressBarPostTransAnalysis(string barName)
    {
      // A bar name not listed below keeps 0 and therefore renders as a blank space.
      int percValue = 0;
      if (barName == "all")
      {
        // The stored percentage is turned back into text and parsed, so it must format as a whole
        // number, or int.Parse throws a FormatException.
        percValue = int.Parse(snippetVars["ptanalysis-allPerc"].ToString());
      }
      else if (barName == "xtrans")
      {
        percValue = int.Parse(snippetVars["ptanalysis-xtransPerc"].ToString());
      }
      else if (barName == "autoProp")
      {
        percValue = int.Parse(snippetVars["ptanalysis-autoPropPerc"].ToString());
      }
      else if (barName == "tm101")
      {
        percValue = int.Parse(snippetVars["ptanalysis-tm101Perc"].ToString());
      }
      else if (barName == "tm100")
      {
        percValue = int.Parse(snippetVars["ptanalysis-tm100Perc"].ToString());
      }
      else if (barName == "tm95_99")
      {
        percValue = int.Parse(snippetVars["ptanalysis-tm95_99Perc"].ToString());
      }
      else if (barName == "tm85_94")
      {
        percValue = int.Parse(snippetVars["ptanalysis-tm85_94Perc"].ToString());
      }
      else if (barName == "tm75_84")
      {
        percValue = int.Parse(snippetVars["ptanalysis-tm75_84Perc"].ToString());
      }
      else if (barName == "tm50_74")
      {
        percValue = int.Parse(snippetVars["ptanalysis-tm50_74Perc"].ToString());
      }
      else if (barName == "fragments")
      {
        percValue = int.Parse(snippetVars["ptanalysis-fragmentsPerc"].ToString());
      }
      else if (barName == "noMatch")
      {
        percValue = int.Parse(snippetVars["ptanalysis-noMatchPerc"].ToString());
      }

      // A zero percentage yields a lone non-breaking space instead of a zero-width span, keeping
      // the table cell from collapsing.
      if (percValue == 0)
        return "&nbsp;";

      // One pixel per percent, so 40 percent gives a span 40px wide and 100 percent gives 100px.
      return "<span style='width: " + percValue.ToString() + "px;'>&nbsp;</span>";
    }

    /// <summary>
    /// Attribute placeholders are answered here; only the comment visibility attribute is handled
    /// locally.
    /// </summary>
    protected override string EmitAttSnippet(string subPartName)
    {
      switch (subPartName)
      {
        case "reportInfo-commentIsHidden":
          return this.emitReportCommentIsHidden();
        default:
          return base.EmitAttSnippet(subPartName);
      }
    }

    /// <summary>
    /// Returns an inline style that hides the comment section when the report has no note.
    /// </summary>
    private string emitReportCommentIsHidden()
    {
      //  No comment message?
      if (string.IsNullOrEmpty(this.reportInfo.Note))
        return "display:none;";

      // An empty string adds no style, so the comment section stays visible.
      return string.Empty;
    }
  }

  /// <summary>
  /// Hosts the report control in a page whose data is the report for one document.
  /// </summary>
  class PostTranReportForDocumentPage : HtmlPage<PostTransAnalysisReportForDocument>
  {
    /// <summary>
    /// The source language code decides whether the control uses the CCJK table layout.
    /// </summary>
    private readonly string projectSourceLang;
    private readonly ReportInfo reportInfo;
    private readonly ReportSettings reportSettings;

    /// <summary>
    /// Stays false until the constructor has assigned its fields, so any call to InitControls
    /// before that point adds no control.
    /// </summary>
    private bool readyToInit;

    public PostTranReportForDocumentPage(System.Windows.Forms.Form parentForm,
                                         ReportInfo reportInfo,
                                         ReportSettings reportSettings,
                                         PostTransAnalysisReportForDocument data,
                                         string projectSourceLang)
      : base(parentForm, data)
    {
      this.projectSourceLang = projectSourceLang;
      this.reportInfo = reportInfo;
      this.reportSettings = reportSettings;

      #region Load CSS
      // The stylesheet is read from a resource embedded in the executing assembly; if the resource
      // name is not found, the stream is null and creating the StreamReader throws.
      using (var cssStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Project.TabDocuments.Overview.POV.css"))
      {
        StreamReader r = new StreamReader(cssStream);
        this.CSS = r.ReadToEnd();
        r.Close();
      }
      #endregion

      // The flag is set only after the fields and CSS are in place, then InitControls is called
      // directly.
      this.readyToInit = true;

      this.InitControls();
    }

    protected override void InitControls()
    {
      if (this.readyToInit)
      {
        // The control is created without summary forcing, so here the summary block appears only
        // when a summary exists and at least one user entry is present.
        this.AddControl(new PostTranReportForDocumentCtrl(reportInfo, reportSettings, data, LanguageData.IsCCJK(projectSourceLang)));
      }
    }
  }
}
