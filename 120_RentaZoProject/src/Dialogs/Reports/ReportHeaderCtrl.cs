/*
 * Renders the report header by storing the document names, joined with ", ", and the report time
 * as snippet variables, then expanding the pov_reports_header template inside a content div.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace RentaZo.Project.Dialogs.Reports
{
  internal class ReportHeaderCtrl : Controls.HtmlControl
  {
    private IEnumerable<string> documents;
    private DateTime time;
    

    public ReportHeaderCtrl(IEnumerable<string> documents, DateTime time, string id = "")
      : base(id)
    {
      this.documents = documents;
      this.time = time;
      
    }

    protected override string EmitHtml()
    {
      this.snippetVars.Clear();
      // An empty document sequence gives an empty string, and a single name is stored unchanged.
      this.snippetVars["documents"] = string.Join(", ", this.documents);
      // The time is formatted with the current culture's full date-and-time pattern, so the header
      // text follows the user's locale.
      this.snippetVars["time"] = this.time.ToString(CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern);
      StringBuilder res = new StringBuilder();
      res.Append("<div class=\"content-div\" style=\"margin-right: 10pt;\">");
      res.Append(this.GetSnippet("pov_reports_header"));
      res.Append("</div>");
      return res.ToString();
    }

    protected override string EmitSubSnippet(string subPartName)
    {
      return base.EmitSubSnippet(subPartName);
    }

    protected override string EmitAttSnippet(string subPartName)
    {
      return base.EmitAttSnippet(subPartName);
    }

    private string emitReportCommentIsHidden()
    {
      return string.Empty;
    }
  }
}
