/*
 * Renders a handoff package summary as HTML by filling template variables and answering named
 * sub-parts of the "ho_overview" snippet. EmitHtml stores the role label, package base name,
 * deadline and yes/no option flags in snippetVars, then calls GetSnippet. EmitSubSnippet answers
 * "documents" with one table row per affected document and "handoffs" with one line per output
 * package path. Every other part name is passed to the base class. The summary given to the
 * constructor is the only data source, and it is read again on each emit.
 */
using RentaZo.Project.LogicAndData.HandoffDelivery;
using System.Xml.XPath;
using RentaZo.Controls;
using Bridarix.Utils.WebTools;
using RentaZo.Project;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using RentaZo.Project.LogicAndData;
using System.Windows.Forms;

namespace RentaZo.Project
{
    public class HoOverviewControl : HtmlControl
    {
        /// <summary>
        /// Held by reference and read on every emit, so changes made to the summary after
        /// construction show up in the next render.
        /// </summary>
        private HandoffPackageSummary packageSummary;

        public HoOverviewControl(HandoffPackageSummary packageSummary)
            : base("HoOverview")
        {
            this.packageSummary = packageSummary;
        }

        /// <summary>
        /// Only the exact names "documents" and "handoffs" are handled here; any other name,
        /// including a misspelled one, goes to the base implementation.
        /// </summary>
        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "documents")
            {
                return emitDocuments();
            }
            else
                if (subPartName == "handoffs")
                {
                    return emitHandoffs();
                }


            return base.EmitSubSnippet(subPartName);
        }

        private string emitDocuments()
        {
            // Rows are built by string concatenation; with no affected documents the result is an
            // empty string.
            string data = "";

            // Row counter used only for striping: rows 0, 2, 4 get class data1 and rows 1, 3, 5
            // get data2.
            int n = 0;
            foreach (HandoffPackageSummary.DocumentInHandoffSummary docSummary in packageSummary.AffectedDocuments)
            {
                
                if (n % 2 == 0)
                {
                    // The extra lowerRole class marks documents whose
                    // LowerRoleHandedoffNotDelivered flag is set, on either stripe.
                    if (docSummary.LowerRoleHandedoffNotDelivered)
                        data += "<tr class='data1 lowerRole'>";
                    else
                        data += "<tr class='data1'>";
                }
                else
                {
                    if (docSummary.LowerRoleHandedoffNotDelivered)
                        data += "<tr class='data2 lowerRole'>";
                    else
                        data += "<tr class='data2'>";
                }

                n++;

                // The document name is HTML-escaped before the localized short type suffix is
                // appended; the suffix itself comes from resources and is not escaped.
                string docName = HTMLEncodingHelper.EscapeHtml(docSummary.DocumentName);
                if (docSummary.DocumentIsView)
                    docName += " " + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.DocType.View.Short");
                else
                    docName += " " + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.DocType.Document.Short");
                
                data += "<td class='left'>" + docName + "</td>";
                data += "<td class='left'>" + HTMLEncodingHelper.EscapeHtml(docSummary.LanguageShortName) + "</td>";
                // A null previous user means the document was never handed off, so this cell shows
                // the localized "never handed off" text instead of a name.
                data += "<td class='left'>" + (docSummary.PreviousAssignedUser == null ? RentaZoResourceManager.Instance.GetTrickyString("Project.POV.AssignmentStatus.NeverHandedOff") : HTMLEncodingHelper.EscapeHtml(docSummary.PreviousAssignedUser)) + "</td>";
                // The handoff date is printed only when a previous user exists; otherwise the cell
                // stays empty rather than showing a default date.
                data += "<td class='left'>" + (docSummary.PreviousAssignedUser == null ? "" : docSummary.PreviousHandoffCreate.ToString()) + "</td>";
                // A null current user is shown as the localized "not assigned" text.
                data += "<td class='left'>" + (docSummary.CurrentAssignedUser == null ? RentaZoResourceManager.Instance.GetTrickyString("Project.POV.AssignmentStatus.NotAssigned") : HTMLEncodingHelper.EscapeHtml(docSummary.CurrentAssignedUser)) + "</td>";
                data += "</tr>";
            }

            return data;
        }

        private string emitHandoffs()
        {
            string data = "";

            // Each path is escaped and followed by a line break; an empty path list yields an
            // empty string.
            foreach (string path in packageSummary.OutputPackagePaths)
                data += HTMLEncodingHelper.EscapeHtml(path) + "<br/>";

            return data;
        }

        protected override string EmitHtml()
        {
            string res = "";

            // Only the three listed roles get a label; for any other role this method leaves
            // snippetVars["role"] as it was.
            switch (packageSummary.PackageConfiguration.Role)
            {
                case HandoffRoles.Translator:
                    snippetVars["role"] = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Translator");
                    break;
                case HandoffRoles.Reviewer1:
                    snippetVars["role"] = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer1");
                    break;
                case HandoffRoles.Reviewer2:
                    snippetVars["role"] = RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer2");
                    break;
            }

            // These literal words are used for every boolean option below and are not localized.
            string yes = "yes";
            string no = "no";

            snippetVars["basePackageName"] = packageSummary.GeneralConfiguration.PackagesBaseName;
            snippetVars["deadline"] = packageSummary.PackageConfiguration.Deadline;
            snippetVars["allowJoinSplit"] = packageSummary.GeneralConfiguration.AllowJoinSplitIfPossible ? yes : no;
            snippetVars["includeTMsTBs"] = packageSummary.GeneralConfiguration.IncludeLocalTMTBs ? yes : no;
            snippetVars["includeLocalCorpora"] = packageSummary.GeneralConfiguration.IncludeLocalCorpora ? yes : no;
            snippetVars["includePreview"] = packageSummary.GeneralConfiguration.IncludePreviews ? yes : no;
            snippetVars["includeSkeletons"] = packageSummary.GeneralConfiguration.IncludeSkeletons ? yes : no;
            snippetVars["allowSourceEditing"] = packageSummary.GeneralConfiguration.AllowSourceEditing ? yes : no;
            snippetVars["segmentLockingAllowed"] = packageSummary.GeneralConfiguration.SegmentLockingAllowed ? yes : no;

            // Must run after all snippetVars are set, because the template reads them while it is
            // rendered.
            res += GetSnippet("ho_overview");

            return res;
        }
    }
}
