/*
 * Renders the general part of a project overview as HTML and carries out the actions behind its
 * links. EmitHtml fills snippetVars with project fields and expands the "pov_general" template.
 * EmitSubSnippet and EmitAttSnippet answer named sub-parts and attribute values, and fall back to
 * the base class for any other name. Row data moves through snippetVars, firstLang and
 * removeIsHiddenForCurrentLang, so each value must be set before GetSnippet expands the template
 * that reads it. For each work phase, the completeness, conflict and handoff-status rows come from
 * the last handoff check, filtered to the current target language when one is selected.
 * HandleLinkClick parses the link ids built here and runs the matching action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils.WebTools;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using RentaZo.TranslationEnvironment;
using RentaZo.Activator.Common;
using RentaZo.Languages;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Project.TabDocuments.Overview;
using RentaZo.ApplicationFramework;
using RentaZo.Application;
using RentaZo.Controls;
using EditionTypes = RentaZo.Activator.Common.Edition.EditionTypes;

namespace RentaZo.Project
{
    internal class POVGeneralCtrl : HtmlControl
    {
        /// <summary>
        /// Project whose data every emit method reads and every link action changes; it is set once
        /// in the constructor.
        /// </summary>
        private ProjectDocument pdoc;
        /// <summary>
        /// True only while the first target-language row is being expanded; emitTrgLangs sets it
        /// and the trgLangLabelComment sub-parts read it.
        /// </summary>
        bool firstLang;

        public POVGeneralCtrl(Form parentForm, ProjectDocument pdoc)
            : base("povGeneral")
        {
            // Stored in an inherited field; createNewHandoff later uses it as the owner window of
            // its message box.
            this.parentForm = parentForm;
            this.pdoc = pdoc;
        }

        /// <summary>
        /// Maps sub-part names to HTML builders. The suffixes T, R1 and R2 select the Translation,
        /// Review1 and Review2 phases, so each phase's three rows share one builder per kind.
        /// </summary>
        protected override string EmitSubSnippet(string subPartName)
        {
            if (subPartName == "role")
                return emitRole();
            else if (subPartName == "trgLangs")
                return emitTrgLangs();
            else if (subPartName == "reportStatus")
                return emitReportStatus();
            else if (subPartName == "handoffChecks")
                return emitHandoffChecks();
            else if (subPartName == "completenessT")
                return emitCompleteness(WorkPhases.Translation);
            else if (subPartName == "conflictsT")
                return emitConflicts(WorkPhases.Translation);
            else if (subPartName == "handoffStatusT")
                return emitHandoffStatus(WorkPhases.Translation);
            else if (subPartName == "completenessR1")
                return emitCompleteness(WorkPhases.Review1);
            else if (subPartName == "conflictsR1")
                return emitConflicts(WorkPhases.Review1);
            else if (subPartName == "handoffStatusR1")
                return emitHandoffStatus(WorkPhases.Review1);
            else if (subPartName == "completenessR2")
                return emitCompleteness(WorkPhases.Review2);
            else if (subPartName == "conflictsR2")
                return emitConflicts(WorkPhases.Review2);
            else if (subPartName == "handoffStatusR2")
                return emitHandoffStatus(WorkPhases.Review2);
            else if (subPartName == "docHref")
                return emitDocHref();
            else if (subPartName == "viewProblem")
                return emitViewProblem();
            else if (subPartName == "trgLangLabelCommentStart")
            {
                // For every language row after the first, the label sits between "<!-- " and "
                // -->" and is commented out. With three target languages, only the first row shows
                // the label.
                if (firstLang == true)
                    return "";
                return "<!-- ";
            }
            else if (subPartName == "trgLangLabelCommentEnd")
            {
                if (firstLang == true)
                    return "";
                return " -->";
            }

            // Names not handled here are passed to the base control unchanged.
            return base.EmitSubSnippet(subPartName);
        }

        /// <summary>
        /// Supplies attribute values. An empty string leaves an element visible and "hidden" hides
        /// it. removeLangLinkId returns the per-row id that emitTrgLangs put into snippetVars.
        /// </summary>
        protected override string EmitAttSnippet(string subPartName)
        {
            if (subPartName == "masterProjectIsHidden")
                return emitMasterProjectIsHidden();
            else if (subPartName == "addLangIsHidden")
                return emitAddLangIsHidden();
            else if (subPartName == "noDocAreAssignedIsHiddenT")
                return emitNoDocAreAssignedIsHidden(WorkPhases.Translation);
            else if (subPartName == "noDocAreAssignedIsHiddenR1")
                return emitNoDocAreAssignedIsHidden(WorkPhases.Review1);
            else if (subPartName == "noDocAreAssignedIsHiddenR2")
                return emitNoDocAreAssignedIsHidden(WorkPhases.Review2);
            else if (subPartName == "detailsIsHiddenT")
                return emitDetailsIsHidden(WorkPhases.Translation);
            else if (subPartName == "detailsIsHiddenR1")
                return emitDetailsIsHidden(WorkPhases.Review1);
            else if (subPartName == "detailsIsHiddenR2")
                return emitDetailsIsHidden(WorkPhases.Review2);
            else if (subPartName == "handoffCheckResultIsHidden")
                return emitHandoffCheckResultIsHidden();
            else if (subPartName == "languagesPartIsHidden")
                return emitLanguagesPartIsHidden();
            else if (subPartName == "handoffChecksPartIsHidden")
                return emitHandoffChecksPartIsHidden();
            else if (subPartName == "removeLangLinkId")
                return (string)snippetVars["removeLangLinkId"];
            else if (subPartName == "removeLangIsHidden")
                return emitRemoveLangIsHidden();
            else if (subPartName == "manageProjectIsHidden")
                return emitManageProjectIsHidden();

            // Attribute names not handled here are passed to the base control.
            return base.EmitAttSnippet(subPartName);
        }

        /// <summary>
        /// The master-project line shows only when the project has a non-empty master project name.
        /// </summary>
        private string emitMasterProjectIsHidden()
        {
            if (!string.IsNullOrEmpty(pdoc.ProjectInfo.CoreInfo.MasterProjectName))
                return string.Empty;
            return "hidden";
        }

        /// <summary>
        /// Adding a language is hidden when IsCCConnected is true or the project type is
        /// Translation or MonolingualReview. Otherwise it is shown.
        /// </summary>
        private string emitAddLangIsHidden()
        {
            if (pdoc.IsCCConnected ||
                pdoc.ProjectInfo.CoreInfo.Type == ProjectType.Translation ||
                pdoc.ProjectInfo.CoreInfo.Type == ProjectType.MonolingualReview)
                return "hidden";
            return string.Empty;
        }

        /// <summary>
        /// This is the exact complement of emitDetailsIsHidden for each phase. The notice shows
        /// when there is no last check or the check has no state for the role, and it is hidden
        /// when that state exists. So exactly one of the notice and the details shows.
        /// </summary>
        private string emitNoDocAreAssignedIsHidden(WorkPhases wf)
        {
            if (pdoc.HandoffInfo.LastHandoffCheck != null)
            {
                switch (wf)
                {
                    case WorkPhases.Translation:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Translator != null)
                            return "hidden";
                        break;
                    case WorkPhases.Review1:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Reviewer1 != null)
                            return "hidden";
                        break;
                    case WorkPhases.Review2:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Reviewer2 != null)
                            return "hidden";
                        break;
                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Details show only when the last check exists and has a state for the phase's role. With
        /// no check at all, the details are hidden.
        /// </summary>
        private string emitDetailsIsHidden(WorkPhases wf)
        {
            if (pdoc.HandoffInfo.LastHandoffCheck != null)
            {
                switch (wf)
                {
                    case WorkPhases.Translation:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Translator != null)
                            return string.Empty;
                        return "hidden";
                    case WorkPhases.Review1:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Reviewer1 != null)
                            return string.Empty;
                        return "hidden";
                    case WorkPhases.Review2:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Reviewer2 != null)
                            return string.Empty;
                        return "hidden";
                    default:
                        return string.Empty;
                }
            }
            return "hidden";
        }

        /// <summary>
        /// Check results need a Workgroup activation whose strongest edition is at least Ent, and
        /// at least one handoff check already performed.
        /// </summary>
        private string emitHandoffCheckResultIsHidden()
        {
            // A null edition means no matching activation was found and is treated like an edition
            // below Ent. The same test gates the languages part and the handoff-checks part.
            Edition strongestEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Workgroup));

            if (strongestEdition == null || strongestEdition.EditionType < EditionTypes.Ent)
                return "hidden";

            if (pdoc.HandoffInfo.IsAnyHandoffCheckPerformed)
                return string.Empty;
            return "hidden";
        }

        /// <summary>
        /// The languages part depends only on the edition test. Project state is not consulted.
        /// </summary>
        private string emitLanguagesPartIsHidden()
        {
            Edition strongestEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Workgroup));

            if (strongestEdition == null || strongestEdition.EditionType < EditionTypes.Ent)
                return "hidden";

            return string.Empty;
        }

        /// <summary>
        /// Local-copy projects never show the handoff-checks part, whatever the edition. The
        /// edition is only read for other projects.
        /// </summary>
        private string emitHandoffChecksPartIsHidden()
        {
            if (pdoc.IsLocalCopyProject)
                return "hidden";

            Edition strongestEdition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Workgroup));

            if (strongestEdition == null || strongestEdition.EditionType < EditionTypes.Ent)
                return "hidden";

            return string.Empty;
        }

        /// <summary>
        /// Reads the flag that emitTrgLangs sets for the row now being expanded, so the result
        /// differs from row to row.
        /// </summary>
        private string emitRemoveLangIsHidden()
        {
            if (removeIsHiddenForCurrentLang)
                return "hidden";
            return string.Empty;
        }

        /// <summary>
        /// Set for each row in emitTrgLangs just before that row's snippet is expanded. Its value
        /// is only meaningful during that expansion.
        /// </summary>
        private bool removeIsHiddenForCurrentLang;

        /// <summary>
        /// The manage link shows only for a local copy when the user is project manager in the
        /// online project. Both conditions must hold.
        /// </summary>
        private string emitManageProjectIsHidden()
        {
            if (pdoc.IsLocalCopyProject && pdoc.UserIsPMInOnlineProject)
                return string.Empty;
            return "hidden";
        }

        /// <summary>
        /// Shows a role name only for projects with a master project. Handoff role codes 1000, 2000
        /// and 3000 map to translator, reviewer 1 and reviewer 2, and any other code yields an
        /// empty string. emitHandoffStatus uses the same codes.
        /// </summary>
        private string emitRole()
        {
            if (!string.IsNullOrEmpty(pdoc.ProjectInfo.CoreInfo.MasterProjectName))
            {
                switch (pdoc.ProjectInfo.CoreInfo.HandoffRole)
                {
                    case 1000:
                        return RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Translator");
                    case 2000:
                        return RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer1");
                    case 3000:
                        return RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer2");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds one "pov_general_targetlang" row per target language, ordered by display name.
        /// Element ids use the language's position in the unsorted TargetLangCodes, so a link id
        /// points back to the stored list. If codes [X, Y] sort as Y, X, the first row gets
        /// lnkRemoveLang1.
        /// </summary>
        private string emitTrgLangs()
        {
            string s = "";

            ProjectInfoCore coreInfo = pdoc.ProjectInfo.CoreInfo;

            // Reset before the loop so the first row shows its label; with no target languages it
            // simply stays true.
            firstLang = true;
            List<Language> langList = coreInfo.TargetLangCodes.Select(
                l => { return new Language(l); }).OrderBy(
                    l => { return l.DisplayName; }).ToList();

            for (int i = 0; i != langList.Count; i++)
            {
                // Removal is hidden for a language that the source connection also lists as a
                // target, and only while the project is source-connected.
                removeIsHiddenForCurrentLang = pdoc.ProjectInfo.IsSourceConnected && pdoc.ProjectInfo.SourceConnectionInfo.TargetLangCodes.Contains(langList[i].LangCode);
                snippetVars["trgLangName"] = langList[i].DisplayName;
                // IndexOf finds the first matching code, so a code listed twice would get the id
                // of its first position.
                snippetVars["trgLangNameId"] = "trgLang" + coreInfo.TargetLangCodes.IndexOf(langList[i].LangCode).ToString();
                snippetVars["removeLangLinkId"] = "lnkRemoveLang" + coreInfo.TargetLangCodes.IndexOf(langList[i].LangCode).ToString();
                // The row template reads the snippetVars and the flag set just above, so these
                // assignments must come before this call.
                s += GetSnippet("pov_general_targetlang");
                // Cleared after the first row so every later row comments out its label.
                firstLang = false;
            }

            return s;
        }

        /// <summary>
        /// Picks one of three states: never checked (warning), last check out of date (warning,
        /// with the check date in the message) or up to date (ok). It wraps the message in a panel
        /// div whose CSS class is the state.
        /// </summary>
        private string emitReportStatus()
        {
            string msg, klass;
            if (!pdoc.HandoffInfo.IsAnyHandoffCheckPerformed)
            {
                msg = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.ReportStatus.NeverCalculated");
                klass = "warning";
            }
            else if (pdoc.HandoffInfo.LastHandoffCheckOutOfDate)
            {
                // The date comes from DateTime.ToString() and so follows the current culture's
                // default format.
                msg = String.Format(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.ReportStatus.NotUpToDate").EscapeHtml(), pdoc.HandoffInfo.LastHandoffCheck.Date.ToString());
                klass = "warning";
            }
            else
            {
                msg = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.ReportStatus.UpToDate");
                klass = "ok";
            }

            string html;
            // klass is always "warning" or "ok" and is placed directly in the class attribute.
            html = "<div class='panel2 variable " + klass + "'>";
            html += msg.EscapeHtml();
            html += "</div>\r\n";

            return html;
        }

        /// <summary>
        /// The whole handoff-checks block comes from its template, which in turn can request the
        /// per-phase sub-parts.
        /// </summary>
        private string emitHandoffChecks()
        {
            return GetSnippet("pov_general_handoffchecks");
        }

        /// <summary>
        /// Returns an empty string when there is no last check. It returns an ok row when the
        /// phase's role has no state or no completeness errors for the language. Otherwise it
        /// returns a warning row plus a collapsed table of affected documents.
        /// </summary>
        private string emitCompleteness(WorkPhases wf)
        {
            string html = "";
            // Row template: {0} is the CSS state class and {1} the message. The phase name in the
            // id keeps the three phases' rows apart on one page.
            string row = "  <div class='panelledrow'>\r\n" +
            "  <div class='panel1'>" + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Completeness").EscapeHtml() + "</div>\r\n" +
            "  <div class='panel2 variable {0}' id='divCompleteness" + wf.ToString () + "'>{1}</div>\r\n" +
            "  </div>\r\n";
            string message = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Completeness.AllOkMessage").EscapeHtml();
            
            HandoffChecksStateForRole checkState = null;
            string trgLangIsoCode = null;

            // A null code means all languages are shown; ContainsComplErrorForLang then counts any
            // error as a match.
            if( pdoc.CurrentTargetLang != null)
                trgLangIsoCode = pdoc.CurrentTargetLang.LangCode;

            if ( pdoc.HandoffInfo.LastHandoffCheck != null)
            {
                switch (wf)
                {
                    case WorkPhases.Translation:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Translator == null || !ContainsComplErrorForLang(pdoc.HandoffInfo.LastHandoffCheck.Translator.CompletenessErrors, trgLangIsoCode))
                            row = String.Format(row, "ok", message);
                        else
                            checkState = pdoc.HandoffInfo.LastHandoffCheck.Translator;
                        break;
                    case WorkPhases.Review1:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Reviewer1 == null || !ContainsComplErrorForLang(pdoc.HandoffInfo.LastHandoffCheck.Reviewer1.CompletenessErrors, trgLangIsoCode))
                            row = String.Format(row, "ok", message);
                        else
                            checkState = pdoc.HandoffInfo.LastHandoffCheck.Reviewer1;
                        break;
                    case WorkPhases.Review2:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Reviewer2 == null || !ContainsComplErrorForLang(pdoc.HandoffInfo.LastHandoffCheck.Reviewer2.CompletenessErrors, trgLangIsoCode))
                            row = String.Format(row, "ok", message);
                        else
                            checkState = pdoc.HandoffInfo.LastHandoffCheck.Reviewer2;
                        break;
                }
                // When checkState was set, this row is still unformatted. The block below
                // overwrites html, so the unformatted text never reaches the output.
                html = row;
                
            }
            if (checkState != null )
            {
                // Details template: {0} link id, {1} onclick script, {2} link text, {3}-{5} column
                // headers, {6} the body rows. The div starts with display:none.
                string divHtml = "  <div class='showhide sh-pos2'><a href='#' id ='{0}' onclick='{1}'>{2}</a></div>\r\n" +
                "  <div class='indented-table-pad' id='completenessDiv" + wf.ToString() + "' style='display: none;'>\r\n" +
                "    <table>\r\n" +
                "      <tr class='row-first'>\r\n" +
                "        <td valign='top' width='20%'>{3}</td>\r\n" +
                "        <td valign='top'>{4}</td>\r\n" +
                "        <td valign='top' width='40%'>{5}</td>\r\n" +
                "        <td valign='top' class='col-last'>&nbsp;</td>\r\n" +
                "      </tr>   \r\n" +
                "{6}\r\n" +
                "    </table>\r\n" +
                "  </div>\r\n";

                string subHtml = "";
                // Errors are grouped into one entry per document and language, so the count in the
                // message counts entries, not raw errors.
                List<HandoffCheckCompletenessErrorGui> errorDocList = prepareCompletenessErrorDocList(checkState.CompletenessErrors);

                // The second number is the translation-info count for the current target language
                // and is shown next to the entry count.
                message = String.Format(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Completeness.WarningMessage"),
                    errorDocList.Count, pdoc.TranslationInfos.GetTranslationInfoCountForLang(pdoc.CurrentTargetLang));
                row = String.Format(row, "warning", message);

                foreach (var errorDoc in errorDocList)
                {
                    snippetVars["docName"] = errorDoc.DocumentName;
                    snippetVars["docLang"] = errorDoc.LanguageShortName;
                    snippetVars["segs"] = errorDoc.SegmentRanges;
                    // Link id format "lnkDoc" + document + "#" + language, which HandleLinkClick
                    // splits on '#'. For example, "lnkDocreadme#en" leads to document "readme" and
                    // language "en".
                    snippetVars["hrefId"] = "lnkDoc" + errorDoc.DocumentName + "#" + errorDoc.LanguageShortName;
                    // The row template reads the four snippetVars set above; its docHref sub-part
                    // reads hrefId.
                    subHtml += GetSnippet("pov_general_assmtmissing");
                }

                string docTableHeader = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Completeness.TableHeader.Document").EscapeHtml();
                string langTableHeader = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Completeness.TableHeader.Language").EscapeHtml();
                string problemTableHeader = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Completeness.TableHeader.Problem").EscapeHtml();

                // The onclick calls toggleDiv2 with this phase's details div id. The link id is
                // also unique per phase.
                divHtml = String.Format(divHtml, "completenessShowHide" + wf.ToString(), "toggleDiv2(\"completenessDiv" + wf.ToString() + "\");", RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ShowHideLinkLabel").EscapeHtml(), docTableHeader, langTableHeader, problemTableHeader, subHtml);

                html = row + divHtml;
            }

            return html;
        }

        /// <summary>
        /// Works like emitCompleteness but uses the role's conflict list. It returns an "error" row
        /// whose message holds the number of conflicting view/language entries, followed by a
        /// collapsed table of them.
        /// </summary>
        private string emitConflicts(WorkPhases wf)
        {
            string html = "";
            string row = "  <div class='panelledrow'>\r\n" +
            "  <div class='panel1'>" + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Conflicts").EscapeHtml() + "</div>\r\n" +
            "  <div class='panel2 variable {0}' id='divConflicts" + wf.ToString() + "'>{1}</div>\r\n" +
            "  </div>\r\n";
            string message = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Conflicts.AllOkMessage").EscapeHtml();

            HandoffChecksStateForRole checkState = null;
            string trgLangIsoCode = null;

            if (pdoc.CurrentTargetLang != null)
                trgLangIsoCode = pdoc.CurrentTargetLang.LangCode;

            if (pdoc.HandoffInfo.LastHandoffCheck != null)
            {
                switch (wf)
                {
                    case WorkPhases.Translation:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Translator == null || !ContainsConflErrorForLang(pdoc.HandoffInfo.LastHandoffCheck.Translator.Conflicts, trgLangIsoCode))
                            row = String.Format(row, "ok", message);
                        else
                            checkState = pdoc.HandoffInfo.LastHandoffCheck.Translator;
                        break;
                    case WorkPhases.Review1:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Reviewer1 == null || !ContainsConflErrorForLang(pdoc.HandoffInfo.LastHandoffCheck.Reviewer1.Conflicts, trgLangIsoCode))
                            row = String.Format(row, "ok", message);
                        else
                            checkState = pdoc.HandoffInfo.LastHandoffCheck.Reviewer1;
                        break;
                    case WorkPhases.Review2:
                        if (pdoc.HandoffInfo.LastHandoffCheck.Reviewer2 == null || !ContainsConflErrorForLang(pdoc.HandoffInfo.LastHandoffCheck.Reviewer2.Conflicts, trgLangIsoCode))
                            row = String.Format(row, "ok", message);
                        else
                            checkState = pdoc.HandoffInfo.LastHandoffCheck.Reviewer2;
                        break;
                }
                html = row;
            }

            if (checkState != null)
            {
                string divHtml = "  <div class='showhide sh-pos2'><a href='#' id ='{0}' onclick='{1}'>{2}</a></div>\r\n" +
                "  <div class='indented-table-pad' id='conflictsDiv" + wf.ToString() + "' style='display: none;'>\r\n" +
                "    <table>\r\n" +
                "      <tr class='row-first'>\r\n" +
                "        <td valign='top' width='20%'>{3}</td>\r\n" +
                "        <td valign='top'>{4}</td>\r\n" +
                "        <td valign='top' width='40%'>{5}</td>\r\n" +
                "      </tr>   \r\n" +
                "{6}\r\n" +
                "    </table>\r\n" +
                "  </div>\r\n";

                string subHtml = "";
                // Conflicts are grouped per view and language, and each entry keeps its list of
                // problems.
                List<HandoffCheckConflictGui> errorDocList = prepareConflictDocList(checkState.Conflicts);

                foreach (var errorDoc in errorDocList)
                {
                    snippetVars["viewName"] = errorDoc.ViewName;
                    snippetVars["viewLang"] = errorDoc.LanguageShortName;
                    // The row template's viewProblem sub-part reads this list back and joins it.
                    snippetVars["viewProblem"] = errorDoc.Problems;
                    subHtml += GetSnippet("pov_general_assmtconflict");
                }
                // The count is the number of grouped view/language entries.
                message = String.Format(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Conflicts.ErrorMessage").EscapeHtml(),
                    errorDocList.Count);
                row = String.Format(row, "error", message);

                string viewTableHeader = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Conflicts.TableHeader.View").EscapeHtml();
                string langTableHeader = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Conflicts.TableHeader.Language").EscapeHtml();
                string problemTableHeader = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Conflicts.TableHeader.Problem").EscapeHtml();

                divHtml = String.Format(divHtml, "conflictsShowHide" + wf.ToString(), "toggleDiv2(\"conflictsDiv" + wf.ToString() + "\");", RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ShowHideLinkLabel").EscapeHtml(), viewTableHeader, langTableHeader, problemTableHeader, subHtml);

                html = row + divHtml;
            }
            return html;
        }

        /// <summary>
        /// Chooses the status in this order: no handoff info or no handoff ever created gives
        /// "info". A conflict for the role in the last check gives "error". No assignment changes
        /// gives "ok" if any current handoff document has the role, else "warning". Remaining cases
        /// give a "warning" row with a table of assignment changes.
        /// </summary>
        private string emitHandoffStatus(WorkPhases wf)
        {
            string html = "";
            string row = "  <div class='panelledrow'>\r\n" +
            "  <div class='panel1'>" + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.HandoffCheck").EscapeHtml() + "</div>\r\n" +
            "  <div class='panel2 variable {0}' id='divHandoffStatus" + wf.ToString() + "'>{1}</div>\r\n" +
            "  </div>\r\n";
            if (pdoc.HandoffInfo != null && pdoc.HandoffInfo.IsAnyHandoffCreated)
            {
                // Set only when the role's state in the last check has at least one assignment
                // change; otherwise it stays null.
                HandoffChecksStateForRole checkState = null;
                if (pdoc.HandoffInfo.LastHandoffCheck != null)
                {
                    switch (wf)
                    {
                        case WorkPhases.Translation:
                            if (pdoc.HandoffInfo.LastHandoffCheck.Translator != null && pdoc.HandoffInfo.LastHandoffCheck.Translator.AssignmentChanges.Count > 0)
                                checkState = pdoc.HandoffInfo.LastHandoffCheck.Translator;
                            break;
                        case WorkPhases.Review1:
                            if (pdoc.HandoffInfo.LastHandoffCheck.Reviewer1 != null && pdoc.HandoffInfo.LastHandoffCheck.Reviewer1.AssignmentChanges.Count > 0)
                                checkState = pdoc.HandoffInfo.LastHandoffCheck.Reviewer1;
                            break;
                        case WorkPhases.Review2:
                            if (pdoc.HandoffInfo.LastHandoffCheck.Reviewer2 != null && pdoc.HandoffInfo.LastHandoffCheck.Reviewer2.AssignmentChanges.Count > 0)
                                checkState = pdoc.HandoffInfo.LastHandoffCheck.Reviewer2;
                            break;
                    }
                }

                // Role codes 1000, 2000 and 3000 are the same codes emitRole maps to translator,
                // reviewer 1 and reviewer 2.
                if (pdoc.HandoffInfo.LastCheckHasConficts((ushort)(wf == WorkPhases.Translation ? 1000 : (wf == WorkPhases.Review1 ? 2000 : 3000))))
                {
                    string message = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.HandoffCheck.Conflict").EscapeHtml();
                    row = String.Format(row, "error", message);
                    html = row;
                }
                else if (checkState == null)
                {
                    //Search for any handoff document for the phase
                    bool anyHandoffForRole = false;
                    // Scans the current handoff state and stops at the first document that has an
                    // entry for the phase's role.
                    switch (wf)
                    {
                        case WorkPhases.Translation:
                            foreach (HandoffDocumentInfo hi in pdoc.HandoffInfo.CurrentState)
                                if (hi.Translator != null)
                                {
                                    anyHandoffForRole = true;
                                    break;
                                }
                            break;
                        case WorkPhases.Review1:
                            foreach (HandoffDocumentInfo hi in pdoc.HandoffInfo.CurrentState)
                                if (hi.Reviewer1 != null)
                                {
                                    anyHandoffForRole = true;
                                    break;
                                }
                            break;
                        case WorkPhases.Review2:
                            foreach (HandoffDocumentInfo hi in pdoc.HandoffInfo.CurrentState)
                                if (hi.Reviewer2 != null)
                                {
                                    anyHandoffForRole = true;
                                    break;
                                }
                            break;                          
                    }
                 
                    if (anyHandoffForRole)
                    {
                        string message = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.HandoffCheck.UpToDate").EscapeHtml();

                        row = String.Format(row, "ok", message);
                        html = row;
                    }
                    else
                    {
                        string message = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.HandoffCheck.NoHandoffsYet").EscapeHtml();

                        row = String.Format(row, "warning", message);
                        html = row;
                    }
                }
                else    //Show assignment changes
                {
                    string message = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.HandoffCheck.NotUpToDate").EscapeHtml();

                    row = String.Format(row, "warning", message);                    
                    
                    // Details template with four header columns {3}-{6} and body rows in {7}. The
                    // ids use this method's own "handoffSatus" spelling, which must match in the
                    // onclick script.
                    string divHtml = "  <div class='showhide sh-pos2'><a href='#' id ='{0}' onclick='{1}'>{2}</a></div>\r\n" +
                    "  <div class='indented-table-pad' id='handoffSatusDiv" + wf.ToString() + "' style='display: none;'>\r\n" +
                    "    <table>\r\n" +
                    "      <tr class='row-first'>\r\n" +
                    "        <td valign='top'>{3}</td>\r\n" +
                    "        <td valign='top'>{4}</td>\r\n" +
                    "        <td valign='top'>{5}</td>\r\n" +
                    "        <td valign='top'>{6}</td>\r\n" +
                    "      </tr>   \r\n" +
                    "{7}\r\n" +
                    "    </table>\r\n" +
                    "  </div>\r\n";

                    string subHtml = "";
                    // Only assignment changes for the current target language are kept, or all of
                    // them when no language is selected.
                    List<HandoffCheckAssingmentChange> errorDocList = prepareHandoffStatusDocList(checkState.AssignmentChanges);

                    foreach (var errorDoc in errorDocList)
                    {
                        // A change with no previous assignee is a first handoff and gets the "new"
                        // row class; any other gets "change".
                        if (errorDoc.PreviousAssignmentUserName == null )
                            subHtml += "<tr class='new'>";
                        else
                            subHtml += "<tr class='change'>";

                        // The prefix marks the entry as a view or a document. A null name is
                        // rendered as empty text instead of failing.
                        if (errorDoc.DocumentIsView)
                            subHtml += "<td>" + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.DocType.View.Short").EscapeHtml() + " " + (errorDoc.DocumentName ?? string.Empty).EscapeHtml() + "</td>";
                        else
                            subHtml += "<td>" + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.DocType.Document.Short").EscapeHtml() + " " + (errorDoc.DocumentName ?? string.Empty).EscapeHtml() + "</td>";
                        
                        subHtml += "<td>" + (errorDoc.LanguageShortName ?? string.Empty).EscapeHtml() + "</td>";

                        // A null current assignee is shown with the "not assigned" text, and a
                        // null previous one with the "never handed off" text.
                        if (errorDoc.CurrentAssignmentUserName == null)
                            subHtml += "<td>" + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.AssignmentStatus.NotAssigned").EscapeHtml() + "</td>";
                        else
                            subHtml += "<td>" + errorDoc.CurrentAssignmentUserName.EscapeHtml() + "</td>";

                        if (errorDoc.PreviousAssignmentUserName == null)
                            subHtml += "<td>" + RentaZoResourceManager.Instance.GetTrickyString("Project.POV.AssignmentStatus.NeverHandedOff").EscapeHtml() + "</td>";
                        else
                            subHtml += "<td>" + errorDoc.PreviousAssignmentUserName.EscapeHtml() + "</td>";

                        subHtml += "</tr>";
                    }

                    string docTableHeader = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.HandoffCheck.TableHeader.DocumentView").EscapeHtml();
                    string langTableHeader = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.HandoffCheck.TableHeader.Language").EscapeHtml();
                    string currentTableHeader = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.HandoffCheck.TableHeader.Project").EscapeHtml();
                    string previousTableHeader = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.HandoffCheck.TableHeader.LastHandoff").EscapeHtml();

                    divHtml = String.Format(divHtml, "handoffSatusShowHide" + wf.ToString(), "toggleDiv2(\"handoffSatusDiv" + wf.ToString() + "\");", RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ShowHideLinkLabel").EscapeHtml(), docTableHeader, langTableHeader, currentTableHeader, previousTableHeader, subHtml);

                    html = row + divHtml;
                }
            }
            else
            {
                string message = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.HandoffCheck.NoHandoffsYet").EscapeHtml();
                row = String.Format(row, "info", message);
                html = row;
            }
            return html;
        }

        /// <summary>
        /// Builds the "take me to this file" link from the hrefId set for the row. The value is
        /// HTML-escaped and single quotes become &amp;#39; because the attribute is delimited by
        /// single quotes. A missing value gives an empty id.
        /// </summary>
        private string emitDocHref()
        {
            return "<a href='#' id='" + (snippetVars["hrefId"]?.ToString() ?? string.Empty).EscapeHtml().Replace("'", "&#39;") + "'>" +
                RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.TakeMeToThisFile.Text").EscapeHtml() + "</a>";
        }

        /// <summary>
        /// Joins the row's problem strings with &lt;br&gt; between them, escaping each one. Null
        /// entries become empty text.
        /// </summary>
        private string emitViewProblem()
        {
            string str = "";
            int row = 0;
            foreach (string problem in (snippetVars["viewProblem"] as List<string>))
            {
                if (row != 0)
                    str += "<br>";

                str += (problem ?? string.Empty).EscapeHtml();
                row++;
            }

            return str;
        }

        /// <summary>
        /// Clears snippetVars first so no per-row value from an earlier render remains. It then
        /// sets every field with its element id and expands "pov_general", which pulls in the
        /// sub-parts above.
        /// </summary>
        protected override string EmitHtml()
        {
            ProjectInfoCore coreInfo = pdoc.ProjectInfo.CoreInfo;
            string s = "";

            snippetVars.Clear();
            snippetVars["user"] = pdoc.CreatedBy;
            snippetVars["userId"] = "user";
            snippetVars["masterProjectName"] = coreInfo.MasterProjectName;
            snippetVars["masterProjectNameId"] = "masterProject";
            // The deadline uses the current culture's short date and short time patterns joined by
            // a space. A project without a deadline shows an empty string.
            string dateFormat = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
            snippetVars["deadline"] = coreInfo.Deadline.HasValue
                                          ? coreInfo.Deadline.Value.ToString(dateFormat) : string.Empty;
            snippetVars["deadlineId"] = "deadline";
            snippetVars["project"] = coreInfo.ProjectID ?? string.Empty;
            snippetVars["projectId"] = "project";
            snippetVars["client"] = coreInfo.ClientID ?? string.Empty;
            snippetVars["clientId"] = "client";
            snippetVars["domain"] = coreInfo.Domain ?? string.Empty;
            snippetVars["domainId"] = "domain";
            snippetVars["subject"] = coreInfo.Subject ?? string.Empty;
            snippetVars["subjectId"] = "subject";
            snippetVars["srcLang"] = new Language(coreInfo.SourceLangCode).DisplayName;
            snippetVars["srcLangId"] = "srcLang";

            // With a selected target language, its code is shown; otherwise the "all languages"
            // text is shown.
            if (pdoc.CurrentTargetLang != null)
                snippetVars["language"] = pdoc.CurrentTargetLang.LangCode;
            else
                snippetVars["language"] = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.AllLanguages").EscapeHtml();

            s += GetSnippet("pov_general");

            return s;
        }

        #region POV handling by GUI elements

        /// <summary>
        /// Returns true when the link id belongs to this control and false otherwise. The branches
        /// are tested in order, and lnkRemoveLang ids match by substring while document links match
        /// by prefix.
        /// </summary>
        public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
        {
            if (linkId == "lnkAddNewTarget")
            {
                addNewTarget();
                return true;
            }
            else if (linkId.Contains("lnkRemoveLang"))
            {
                string s = linkId.Replace("lnkRemoveLang", "");
                // The number after "lnkRemoveLang" is the position written by emitTrgLangs;
                // int.Parse throws if the rest is not an integer.
                int langPos = int.Parse(s);
                removeLang(langPos);
                return true;
            }
            else if (linkId == "lnkCreateHandoff")
            {
                createNewHandoff();
                RefreshInPage();
                return true;
            }
            else if (linkId.StartsWith("lnkDoc"))
            {
                string s = linkId.Replace("lnkDoc", "");
                string[] split = s.Split('#');
                // The part before '#' is the document name and the part after it the language
                // code, as written in emitCompleteness.
                goToDocument(split[0], split[1]);
                return true;
            }
            else if( linkId == "lnkRunHandoffCheck")
            {
                // After the checks run, the page is redrawn and listeners are told that document
                // infos changed.
                HandoffController.ExecuteHandoffChecks(pdoc);
                RefreshInPage();
                pdoc.FireDocumentInfosChangedEvent(this);
                return true;
            }
            else if (linkId == "lnkManageProject")
            {
                manageProject();
                return true;
            }

            return false;
        }

        /// <summary>
        /// The position indexes pdoc.TargetLangCodes. The page is redrawn only when the removal
        /// reports success.
        /// </summary>
        void removeLang(int langPos)
        {
            if (!pdoc.DocumentControl.RemoveTargetLang(pdoc.TargetLangCodes[langPos])) return;

            RefreshInPage();
        }

        /// <summary>
        /// The page is redrawn only when adding a language reports success.
        /// </summary>
        void addNewTarget()
        {
            if (pdoc.DocumentControl.AddNewTargetLanguage(true))
                RefreshInPage();
        }

        /// <summary>
        /// Throws for local copies. If no check has been run or the last one is out of date, it
        /// shows a message asking the user to run the check and creates nothing.
        /// </summary>
        private void createNewHandoff()
        {
            if (pdoc.IsLocalCopyProject)
                throw new NotSupportedException("Cannot create handoff from checked out copy of a server project.");

            if (!pdoc.HandoffInfo.IsAnyHandoffCheckPerformed || pdoc.HandoffInfo.LastHandoffCheckOutOfDate)
            {
                MessageBox.Show(parentForm, RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.RunHandoffCheck.Message"),
                    AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            HandoffController.CreateNewHandoffWithGui(pdoc);
        }

        /// <summary>
        /// Sends the navigation to the active document's control, which must be a ProjectControl;
        /// the as-cast yields null for any other type.
        /// </summary>
        void goToDocument(string documentName, string langIsoCode)
        {
            ProjectControl ctrl = MainWindowManager.Instance.ActiveDocument.DocumentControl as ProjectControl;
            ctrl.GoToDocument(documentName,langIsoCode);
        }

        /// <summary>
        /// Passes the project id, server name and server project GUID to the client application to
        /// open the checked-out project for management.
        /// </summary>
        void manageProject()
        {
            ((IClientApplication)ClientApplication.Instance).OnOpenCheckedOutProjectForManagement(pdoc.ProjectInfo.CoreInfo.ID, pdoc.ProjectInfo.ServerProjectConnectInfo.ServerName, pdoc.ProjectInfo.ServerProjectConnectInfo.ServerProjectGuid);            
        }

        #endregion

        /// <summary>
        /// Groups completeness errors by document and language, keeping only the current target
        /// language unless none is selected. Segment ranges accumulate for each group, and -1
        /// bounds mean the whole document. For example, (D,L,3,3) then (D,L,5,8) gives "3, 5-8",
        /// and a later (D,L,-1,-1) sets the ranges to the all-segments text.
        /// </summary>
        List<HandoffCheckCompletenessErrorGui> prepareCompletenessErrorDocList(List<HandoffCheckCompletenessError> errors)
        {
            string sAllSegments = RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.AllSegments.Text");
            Dictionary<string, HandoffCheckCompletenessErrorGui> docNames = new Dictionary<string, HandoffCheckCompletenessErrorGui>();

            foreach (HandoffCheckCompletenessError error in errors)
            {
                if (pdoc.CurrentTargetLang == null || error.LanguageShortName.Equals(pdoc.CurrentTargetLang.LangCode))
                {
                    // Document and language are joined with "_" to form the grouping key.
                    string key = error.DocumentName + "_" + error.LanguageShortName;

                    if (docNames.ContainsKey(key))
                    {
                        //Add segment info if any
                        if (error.SegmentStartIndex != -1 && error.SegmentEndIndex != -1)
                        {
                            if (error.SegmentStartIndex == error.SegmentEndIndex)
                                docNames[key].SegmentRanges += String.Format(", {0}", error.SegmentStartIndex);
                            else
                                docNames[key].SegmentRanges += String.Format(", {0}-{1}", error.SegmentStartIndex, error.SegmentEndIndex);
                        }
                        else
                            docNames[key].SegmentRanges = sAllSegments;
                    }
                    else
                    {
                        if (error.SegmentStartIndex != -1 && error.SegmentEndIndex != -1)
                        {
                            if (error.SegmentStartIndex == error.SegmentEndIndex)
                                docNames.Add(key, new HandoffCheckCompletenessErrorGui(error.DocumentName, error.LanguageShortName, String.Format("{0}", error.SegmentStartIndex)));
                            else
                                docNames.Add(key, new HandoffCheckCompletenessErrorGui(error.DocumentName, error.LanguageShortName, String.Format("{0}-{1}", error.SegmentStartIndex, error.SegmentEndIndex)));
                        }
                        else
                            docNames.Add(key, new HandoffCheckCompletenessErrorGui(error.DocumentName, error.LanguageShortName, sAllSegments));
                    }
                }
            }

            List<HandoffCheckCompletenessErrorGui> rheult = new List<HandoffCheckCompletenessErrorGui>();
            rheult.AddRange(docNames.Values);
            // Sort uses the default comparer of the GUI type, so the display order follows its
            // comparison.
            rheult.Sort();

            return rheult;
        }

        /// <summary>
        /// Groups conflicts by view and language under the same language filter. The first conflict
        /// in a group goes to the constructor, and each later one adds its other document and
        /// segment range to ProblemDocInfos.
        /// </summary>
        List<HandoffCheckConflictGui> prepareConflictDocList(List<HandoffCheckConflict> errors)
        {
            Dictionary<string, HandoffCheckConflictGui> conflictsGui = new Dictionary<string, HandoffCheckConflictGui>();

            foreach (HandoffCheckConflict error in errors)
            {
                if (pdoc.CurrentTargetLang == null || error.LanguageShortName.Equals(pdoc.CurrentTargetLang.LangCode))
                {
                    string key = error.ViewName + "_" + error.LanguageShortName;
                    if (conflictsGui.ContainsKey(key))
                    {
                        conflictsGui[key].ProblemDocInfos.Add(new HandoffCheckConflictErrorDocumentInfo(error.OtherDocumentName, error.OtherDocumentIsView, error.SegmentStartIndex, error.SegmentEndIndex));
                    }
                    else
                    {
                        conflictsGui.Add(key, new HandoffCheckConflictGui(error.ViewName, error.LanguageShortName, error.OtherDocumentName, error.OtherDocumentIsView, error.SegmentStartIndex, error.SegmentEndIndex));
                    }
                }
            }

            List<HandoffCheckConflictGui> rheult = new List<HandoffCheckConflictGui>();
            rheult.AddRange(conflictsGui.Values);
            rheult.Sort();

            return rheult;
        }

        /// <summary>
        /// Filters assignment changes by the current target language without grouping and keeps
        /// their original order.
        /// </summary>
        List<HandoffCheckAssingmentChange> prepareHandoffStatusDocList(List<HandoffCheckAssingmentChange> errors)
        {
            List<HandoffCheckAssingmentChange> rheult = new List<HandoffCheckAssingmentChange>();
            
            foreach (HandoffCheckAssingmentChange error in errors)
            {
                if (pdoc.CurrentTargetLang == null || error.LanguageShortName.Equals(pdoc.CurrentTargetLang.LangCode))
                {
                    rheult.Add(error);
                }
            }
            return rheult;
        }

        /// <summary>
        /// With a null language code, any error counts. Otherwise the first error whose language
        /// equals the code gives true; string.Equals compares ordinally and is case-sensitive.
        /// </summary>
        bool ContainsComplErrorForLang(List<HandoffCheckCompletenessError> errorList, string langIsoCode)
        {
            if (langIsoCode == null )
                return errorList.Count > 0;

            foreach (HandoffCheckCompletenessError error in errorList)
            {
                if (error.LanguageShortName.Equals(langIsoCode))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Same rule as ContainsComplErrorForLang, applied to conflict entries.
        /// </summary>
        bool ContainsConflErrorForLang(List<HandoffCheckConflict> errorList, string langIsoCode)
        {
            if (langIsoCode == null)
                return errorList.Count > 0;

            foreach (HandoffCheckConflict error in errorList)
            {
                if (error.LanguageShortName.Equals(langIsoCode))
                    return true;
            }

            return false;
        }
    }
}
