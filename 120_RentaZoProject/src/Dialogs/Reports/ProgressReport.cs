/*
 * Renders one document's progress report as HTML by filling a table of snippet variables and then
 * expanding a named snippet template with them. ProgressReportForDocumentPage loads the POV
 * stylesheet from an embedded resource and adds one ProgressReportForDocumentCtrl, handing it the
 * report info, settings, progress data and source language. EmitHtml on that control stores the
 * settings text and, for each progress category, six counts plus a percentage, then picks the
 * Asian or the standard summary template. The progress-bar hook reads those percentages back out
 * of the same table, so it depends on EmitHtml having filled it first in the same render.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Project.POVReports;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using WebHelper = Bridarix.Utils.WebTools.HTMLEncodingHelper;

namespace RentaZo.Project.Dialogs.Reports
{
  #region Progress report for a (selected) document

  /// <summary>
  /// The control that renders the document progress report.
  /// </summary>
  internal class ProgressReportForDocumentCtrl : HtmlControl
  {

    /// <summary>
    /// Report calc. settings
    /// </summary>
    private ReportCalculationMode reportCalcMode = ReportCalculationMode.Words;

    /// <summary>
    /// The currently rendered progress-report item.
    /// </summary>
    private ProgressReportItem progressRep;

    /// <summary>
    /// The report info.
    /// </summary>
    private readonly ReportInfo reportInfo;

    /// <summary>
    /// The report settings
    /// </summary>
    private readonly ReportSettings reportSettings;

    /// <summary>
    /// Whether the current project source language is C/J/K.
    /// </summary>
    private bool sourceLangIsCCJK;
    
    /// <summary>
    /// Initializes a new instance of this instance that renders the specified document progress report.
    /// </summary>
    /// <param name="reportInfo">Report info.</param>
    /// <param name="reportSettings">Report calculation Metting.</param>
    /// <param name="progressRep">The progress-report item to render.</param>
    /// <param name="projectSourceLang">The source language of the project.</param>
    public ProgressReportForDocumentCtrl(ReportInfo reportInfo, ReportSettings reportSettings, ProgressReportItem progressRep, string projectSourceLang) : base("")
    {
      // sourceLangIsCCJK starts as false and is set only here, so it stays fixed for the life of
      // the control; EmitHtml uses it to choose between the Asian and the standard summary
      // template.
      if (LanguageData.IsCCJK(projectSourceLang))
      {
        this.sourceLangIsCCJK = true; 
      }
      // The three references are stored as given, with no null check; EmitHtml dereferences them
      // on every render, so progressRep and each of its categories except MTTranslated and
      // Rejected must be non-null by then.
      this.progressRep = progressRep;
      this.reportInfo = reportInfo;
      this.reportSettings = reportSettings;
    }

    /// <summary>
    /// Emits the result html code.
    /// </summary>
    /// <returns>The emitted html code.</returns>
    protected override string EmitHtml()
    {
      // Clearing first makes every render start from an empty table, so no value left from an
      // earlier render can leak into this one; every key below is written again.
      this.snippetVars.Clear();

      this.snippetVars["progress-reportSettings-wordCount"] = WordCountModes.GetWordCountModeString(this.reportSettings.WordCountMode);

      // Both tag weights are formatted with two decimals in the current culture, e.g. 1.5 becomes
      // "1.50", or "1,50" where the decimal separator is a comma.
      this.snippetVars["progress-reportSettings-tagWord"] = this.reportSettings.TagWeightWord.ToString("0.00");
      this.snippetVars["progress-reportSettings-tagChar"] = this.reportSettings.TagWeightChar.ToString("0.00");

      // The note is user text, which the renderer escapes when it goes into the page; a null note
      // becomes an empty string rather than failing.
      this.snippetVars["progress-reportInfo-comment"] = this.reportInfo.Note ?? string.Empty;

      // The label is the localized text for included or not included, picked by
      // IncludeSpacesInCharCount and HTML-escaped before it is stored.
      if (this.reportSettings.IncludeSpacesInCharCount)
        this.snippetVars["progress-reportSettings-includeSpacesInCharCount"] = WebHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.Included"));
      else
        this.snippetVars["progress-reportSettings-includeSpacesInCharCount"] = WebHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ReportsCtrl.NotIncluded"));

      // color_max_width is the document total in the unit of reportCalcMode, and the same value is
      // passed to every GetPercent call below, so all categories are measured against one
      // reference total. Example: in Words mode with All.SourceWordCount = 1200, each category's
      // GetPercent receives 1200. A mode that matched no case would leave it at 0.
      int color_max_width = 0;
      // reportCalcMode is initialized to Words and is not assigned anywhere else in this class, so
      // the Words branch is the one taken here.
      switch (this.reportCalcMode)
      {
        case ReportCalculationMode.Segments:
          color_max_width = this.progressRep.All.SegmentCount;
          break;
        case ReportCalculationMode.Words: 
          color_max_width = this.progressRep.All.SourceWordCount;
          break;
        case ReportCalculationMode.Characters: 
          color_max_width = this.progressRep.All.SourceCharCount;
          break;
      }


      // The All row carries the document totals; its own percentage is computed against the same
      // total taken from it above.
      this.snippetVars["progress-allSegCount"] = this.progressRep.All.SegmentCount;
      this.snippetVars["progress-allWordCount"] = this.progressRep.All.SourceWordCount;
      this.snippetVars["progress-allCharCount"] = this.progressRep.All.SourceCharCount;
      this.snippetVars["progress-allTagCount"] = this.progressRep.All.SourceTagCount;
      this.snippetVars["progress-allAsianCharCount"] = this.progressRep.All.SourceAsianCharCount;
      this.snippetVars["progress-allNonAsianWordCount"] = this.progressRep.All.SourceNonAsianWordCount; 
      this.snippetVars["progress-allPerc"] = this.progressRep.All.GetPercent(this.reportCalcMode, color_max_width);


      // Each block from here on writes the same six count keys and one Perc key for one category;
      // the key prefix (notStarted, xTrans, preTrans, frag, mt, edited, confirmed, r1confirmed,
      // proofread, locked) is the bar name that emitProgressBarProgress maps back to its Perc key.
      this.snippetVars["progress-notStartedSegCount"] = this.progressRep.NotStarted.SegmentCount;
      this.snippetVars["progress-notStartedWordCount"] = this.progressRep.NotStarted.SourceWordCount;
      this.snippetVars["progress-notStartedCharCount"] = this.progressRep.NotStarted.SourceCharCount;
      this.snippetVars["progress-notStartedTagCount"] = this.progressRep.NotStarted.SourceTagCount;
      this.snippetVars["progress-notStartedAsianCharCount"] = this.progressRep.NotStarted.SourceAsianCharCount;
      this.snippetVars["progress-notStartedNonAsianWordCount"] = this.progressRep.NotStarted.SourceNonAsianWordCount; 
      this.snippetVars["progress-notStartedPerc"] = this.progressRep.NotStarted.GetPercent(this.reportCalcMode, color_max_width);

      this.snippetVars["progress-xTransSegCount"] = this.progressRep.XTranslated.SegmentCount;
      this.snippetVars["progress-xTransWordCount"] = this.progressRep.XTranslated.SourceWordCount;
      this.snippetVars["progress-xTransCharCount"] = this.progressRep.XTranslated.SourceCharCount;
      this.snippetVars["progress-xTransTagCount"] = this.progressRep.XTranslated.SourceTagCount;
      this.snippetVars["progress-xTransAsianCharCount"] = this.progressRep.XTranslated.SourceAsianCharCount;
      this.snippetVars["progress-xTransNonAsianWordCount"] = this.progressRep.XTranslated.SourceNonAsianWordCount; 
      this.snippetVars["progress-xTransPerc"] = this.progressRep.XTranslated.GetPercent(this.reportCalcMode, color_max_width);

      this.snippetVars["progress-preTransSegCount"] = this.progressRep.PreTranslated.SegmentCount;
      this.snippetVars["progress-preTransWordCount"] = this.progressRep.PreTranslated.SourceWordCount;
      this.snippetVars["progress-preTransCharCount"] = this.progressRep.PreTranslated.SourceCharCount;
      this.snippetVars["progress-preTransTagCount"] = this.progressRep.PreTranslated.SourceTagCount;
      this.snippetVars["progress-preTransAsianCharCount"] = this.progressRep.PreTranslated.SourceAsianCharCount;
      this.snippetVars["progress-preTransNonAsianWordCount"] = this.progressRep.PreTranslated.SourceNonAsianWordCount; 
      this.snippetVars["progress-preTransPerc"] = this.progressRep.PreTranslated.GetPercent(this.reportCalcMode, color_max_width);

      this.snippetVars["progress-fragSegCount"] = this.progressRep.Fragments.SegmentCount;
      this.snippetVars["progress-fragWordCount"] = this.progressRep.Fragments.SourceWordCount;
      this.snippetVars["progress-fragCharCount"] = this.progressRep.Fragments.SourceCharCount;
      this.snippetVars["progress-fragTagCount"] = this.progressRep.Fragments.SourceTagCount;
      this.snippetVars["progress-fragAsianCharCount"] = this.progressRep.Fragments.SourceAsianCharCount;
      this.snippetVars["progress-fragNonAsianWordCount"] = this.progressRep.Fragments.SourceNonAsianWordCount; 
      this.snippetVars["progress-fragPerc"] = this.progressRep.Fragments.GetPercent(this.reportCalcMode, color_max_width);

      // Machine-translation data can be absent. Then every count shows "n/a", while Perc is the
      // string "0" so that int.Parse in emitProgressBarProgress still reads a number and the mt
      // bar comes out empty.
      if (this.progressRep.MTTranslated == null)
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
        // With machine-translation data present, this block fills the same keys as every other
        // category.
        this.snippetVars["progress-mtSegCount"] = this.progressRep.MTTranslated.SegmentCount;
        this.snippetVars["progress-mtWordCount"] = this.progressRep.MTTranslated.SourceWordCount;
        this.snippetVars["progress-mtCharCount"] = this.progressRep.MTTranslated.SourceCharCount;
        this.snippetVars["progress-mtTagCount"] = this.progressRep.MTTranslated.SourceTagCount;
        this.snippetVars["progress-mtAsianCharCount"] = this.progressRep.MTTranslated.SourceAsianCharCount;
        this.snippetVars["progress-mtNonAsianWordCount"] = this.progressRep.MTTranslated.SourceNonAsianWordCount; 
        this.snippetVars["progress-mtPerc"] = this.progressRep.MTTranslated.GetPercent(this.reportCalcMode, color_max_width);
      }

      this.snippetVars["progress-editedSegCount"] = this.progressRep.Edited.SegmentCount;
      this.snippetVars["progress-editedWordCount"] = this.progressRep.Edited.SourceWordCount;
      this.snippetVars["progress-editedCharCount"] = this.progressRep.Edited.SourceCharCount;
      this.snippetVars["progress-editedTagCount"] = this.progressRep.Edited.SourceTagCount;
      this.snippetVars["progress-editedAsianCharCount"] = this.progressRep.Edited.SourceAsianCharCount;
      this.snippetVars["progress-editedNonAsianWordCount"] = this.progressRep.Edited.SourceNonAsianWordCount; 
      this.snippetVars["progress-editedPerc"] = this.progressRep.Edited.GetPercent(this.reportCalcMode, color_max_width);

      // An absent Rejected category gives the integer 0 for every value, not "n/a" as for machine
      // translation.
      this.snippetVars["progress-rejectedSegCount"] = this.progressRep.Rejected == null ? 0 : this.progressRep.Rejected.SegmentCount;
      this.snippetVars["progress-rejectedWordCount"] = this.progressRep.Rejected == null ? 0 : this.progressRep.Rejected.SourceWordCount;
      this.snippetVars["progress-rejectedCharCount"] = this.progressRep.Rejected == null ? 0 : this.progressRep.Rejected.SourceCharCount;
      this.snippetVars["progress-rejectedTagCount"] = this.progressRep.Rejected == null ? 0 : this.progressRep.Rejected.SourceTagCount;
      this.snippetVars["progress-rejectedAsianCharCount"] = this.progressRep.Rejected == null ? 0 : this.progressRep.Rejected.SourceAsianCharCount;
      this.snippetVars["progress-rejectedNonAsianWordCount"] = this.progressRep.Rejected == null ? 0 : this.progressRep.Rejected.SourceNonAsianWordCount; 
      this.snippetVars["progress-rejectedPerc"] = this.progressRep.Rejected == null ? 0 : this.progressRep.Rejected.GetPercent(this.reportCalcMode, color_max_width);

      this.snippetVars["progress-confirmedSegCount"] = this.progressRep.Confirmed.SegmentCount;
      this.snippetVars["progress-confirmedWordCount"] = this.progressRep.Confirmed.SourceWordCount;
      this.snippetVars["progress-confirmedCharCount"] = this.progressRep.Confirmed.SourceCharCount;
      this.snippetVars["progress-confirmedTagCount"] = this.progressRep.Confirmed.SourceTagCount;
      this.snippetVars["progress-confirmedAsianCharCount"] = this.progressRep.Confirmed.SourceAsianCharCount;
      this.snippetVars["progress-confirmedNonAsianWordCount"] = this.progressRep.Confirmed.SourceNonAsianWordCount; 
      this.snippetVars["progress-confirmedPerc"] = this.progressRep.Confirmed.GetPercent(this.reportCalcMode, color_max_width);

      this.snippetVars["progress-r1confirmedSegCount"] = this.progressRep.Reviewer1Confirmed.SegmentCount;
      this.snippetVars["progress-r1confirmedWordCount"] = this.progressRep.Reviewer1Confirmed.SourceWordCount;
      this.snippetVars["progress-r1confirmedCharCount"] = this.progressRep.Reviewer1Confirmed.SourceCharCount;
      this.snippetVars["progress-r1confirmedTagCount"] = this.progressRep.Reviewer1Confirmed.SourceTagCount;
      this.snippetVars["progress-r1confirmedAsianCharCount"] = this.progressRep.Reviewer1Confirmed.SourceAsianCharCount;
      this.snippetVars["progress-r1confirmedNonAsianWordCount"] = this.progressRep.Reviewer1Confirmed.SourceNonAsianWordCount; 
      this.snippetVars["progress-r1confirmedPerc"] = this.progressRep.Reviewer1Confirmed.GetPercent(this.reportCalcMode, color_max_width);

      this.snippetVars["progress-proofreadSegCount"] = this.progressRep.Proofread.SegmentCount;
      this.snippetVars["progress-proofreadWordCount"] = this.progressRep.Proofread.SourceWordCount;
      this.snippetVars["progress-proofreadCharCount"] = this.progressRep.Proofread.SourceCharCount;
      this.snippetVars["progress-proofreadTagCount"] = this.progressRep.Proofread.SourceTagCount;
      this.snippetVars["progress-proofreadAsianCharCount"] = this.progressRep.Proofread.SourceAsianCharCount;
      this.snippetVars["progress-proofreadNonAsianWordCount"] = this.progressRep.Proofread.SourceNonAsianWordCount; 
      this.snippetVars["progress-proofreadPerc"] = this.progressRep.Proofread.GetPercent(this.reportCalcMode, color_max_width);

      this.snippetVars["progress-lockedSegCount"] = this.progressRep.Locked.SegmentCount;
      this.snippetVars["progress-lockedWordCount"] = this.progressRep.Locked.SourceWordCount;
      this.snippetVars["progress-lockedCharCount"] = this.progressRep.Locked.SourceCharCount;
      this.snippetVars["progress-lockedTagCount"] = this.progressRep.Locked.SourceTagCount;
      this.snippetVars["progress-lockedAsianCharCount"] = this.progressRep.Locked.SourceAsianCharCount;
      this.snippetVars["progress-lockedNonAsianWordCount"] = this.progressRep.Locked.SourceNonAsianWordCount; 
      this.snippetVars["progress-lockedPerc"] = this.progressRep.Locked.GetPercent(this.reportCalcMode, color_max_width);

      // Two nested divs wrap the one expanded snippet; the outer one carries the right margin and
      // the inner one the report-pair class.
      StringBuilder res = new StringBuilder();
      res.Append("<div class=\"content-div\" style=\"margin-right: 10pt;\">");

      res.Append("<div class=\"report-pair\">");
      // Both templates are expanded from the snippetVars filled above; only the template name
      // depends on the source language.
      if (this.sourceLangIsCCJK)
      {
        res.Append(this.GetSnippet("pov_reports_progress_summary_asian"));
      }
      else
      { 
        res.Append(this.GetSnippet("pov_reports_progress_summary"));
      }
      res.Append("</div>");

      res.Append("</div>");
      return res.ToString();
    }

    /// <summary>
    /// Only sub-snippet names that start with "bar-progress-" are handled here; every other name
    /// goes to the base control.
    /// </summary>
    protected override string EmitSubSnippet(string subPartName)
    {
      if (subPartName.StartsWith("bar-progress-"))
      {
        // Stripping the prefix leaves the bar name, e.g. "bar-progress-xTrans" becomes "xTrans".
        string bar_name = subPartName.Substring("bar-progress-".Length);
        return this.emitProgressBarProgress(bar_name);
      }
      else
        return base.EmitSubSnippet(subPartName);
    }

    /// <summary>
    /// Emits one progress bar part's progress value.
    /// </summary>
    /// <param name="barName">The name of the report part (a key name from the definition).</param>
    /// <returns>The emitted html code.</returns>
    private string emitProgressBarProgress(string barName)
    {
      // The width starts at 0 and stays 0 for any bar name not matched below, "rejected" included.
      int forecolor_width = 0;
      if (barName == "all")
      {
        // The stored Perc value can be an int or a string, and ToString followed by int.Parse
        // turns either into an int. The key must already be in snippetVars and its text must be an
        // integer, or the lookup or int.Parse throws; this is why EmitHtml has to fill the table
        // before any bar is emitted.
        forecolor_width =int.Parse(this.snippetVars["progress-allPerc"].ToString());
      }
      else if (barName == "notStarted")
      {
        forecolor_width = int.Parse(this.snippetVars["progress-notStartedPerc"].ToString());
      }
      else if (barName == "xTrans")
      {
        forecolor_width = int.Parse(this.snippetVars["progress-xTransPerc"].ToString());
      }
      else if (barName == "preTrans")
      {
        forecolor_width = int.Parse(this.snippetVars["progress-preTransPerc"].ToString());
      }
      else if (barName == "frag")
      {
        forecolor_width = int.Parse(this.snippetVars["progress-fragPerc"].ToString());
      }
      else if (barName == "mt")
      {
        forecolor_width =  int.Parse(this.snippetVars["progress-mtPerc"].ToString());
      }
      else if (barName == "edited")
      {
        forecolor_width =  int.Parse(this.snippetVars["progress-editedPerc"].ToString());
      }
      else if (barName == "confirmed")
      {
        forecolor_width = int.Parse(this.snippetVars["progress-confirmedPerc"].ToString());
      }
      else if (barName == "r1confirmed")
      {
        forecolor_width =  int.Parse(this.snippetVars["progress-r1confirmedPerc"].ToString());
      }
      else if (barName == "proofread")
      {
        forecolor_width = int.Parse(this.snippetVars["progress-proofreadPerc"].ToString());
      }
      else if (barName == "locked")
      {
        forecolor_width =  int.Parse(this.snippetVars["progress-lockedPerc"].ToString());
      }

      // A zero width yields only a non-breaking space, so no sized span is written for an empty
      // bar.
      if (forecolor_width == 0)
      {
        return "&nbsp;";
      }

      // The percentage is used directly as the pixel width, e.g. a Perc of 42 gives <span
      // style='width: 42px;'>&nbsp;</span>.
      return "<span style='width: "+ forecolor_width.ToString() +"px;'>&nbsp;</span>";
      
    }


    /// <summary>
    /// Emits html code attribution for a special snippet.
    /// </summary>
    /// <param name="subPartName">The name of the snippet to emit.</param>
    /// <returns>The emitted html code.</returns>
    protected override string EmitAttSnippet(string subPartName)
    {
      
      // Only the name "reportInfo-commentIsHidden" is answered here; every other attribute snippet
      // comes from the base control.
      if (subPartName == "reportInfo-commentIsHidden") { return  this.emitReportCommentIsHidden();}
      return base.EmitAttSnippet(subPartName);
    }

    /// <summary>
    /// The result is a style value: "display:none;" hides the comment element when the note is null
    /// or empty, and an empty string leaves the element with its default display for any other
    /// note.
    /// </summary>
    private string emitReportCommentIsHidden()
    {
      if (string.IsNullOrEmpty(this.reportInfo.Note))
      {
        return "display:none;";
      }
      return string.Empty;
    }


  }

  /// <summary>
  /// The html page that renders the document progress report.
  /// </summary>
  internal class ProgressReportForDocumentPage : HtmlPage<ProgressReportItem>
  {
    /// <summary>
    /// projectSourceLang is kept only so that InitControls can pass it on to the control, which
    /// decides from it which template to use.
    /// </summary>
    private readonly string projectSourceLang;
    /// <summary>
    /// The report info.
    /// </summary>
    private readonly ReportInfo reportInfo;

    /// <summary>
    /// The report settings
    /// </summary>
    private readonly ReportSettings reportSettings;

    /// <summary>
    /// Indicates whether the InitControls method can run.
    /// </summary>
    private bool readyToInit;

    /// <summary>
    /// Initializes a new instance of this page that renders the specific document progress report.
    /// </summary>
    /// <param name="parentForm">The parent form.</param>
    /// <param name="reportInfo">Report info.</param>
    /// <param name="reportSettings">Report settings.</param>
    /// <param name="data">The progress-report item to render.</param>
    /// <param name="projectSourceLang">The source language of the project.</param>
    public ProgressReportForDocumentPage(Form parentForm, ReportInfo reportInfo, ReportSettings reportSettings, ProgressReportItem data, string projectSourceLang) : base(parentForm, data)
    {
      this.projectSourceLang = projectSourceLang;
      this.reportInfo = reportInfo;
      this.reportSettings = reportSettings;

      // global stylesheet for POV
      using (var strm = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.Project.TabDocuments.Overview.POV.css"))
      {
        // The whole embedded stylesheet is read into CSS before any control is added, and the
        // using block disposes the resource stream once reading ends.
        StreamReader rdr = new StreamReader(strm);
        this.CSS = rdr.ReadToEnd();
        rdr.Close();
      }

      // The constructor body runs only after the base constructor has finished. If InitControls is
      // called before that point, for example from the base constructor, the flag is still false
      // and nothing is added. This call then adds the control once all the fields it needs have
      // been set.
      this.readyToInit = true;
      this.InitControls();
    }
    
    /// <summary>
    /// Initializes child html controls.
    /// </summary>
    protected override void InitControls()
    {
      if (this.readyToInit)
      {
        // Each call made while the flag is true adds one more control; this.data is the progress
        // item handed to the base page constructor.
        AddControl(new ProgressReportForDocumentCtrl(this.reportInfo, this.reportSettings, this.data, this.projectSourceLang));
      }
    }
  }
  #endregion
}
