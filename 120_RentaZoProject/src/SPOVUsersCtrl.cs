/*
 * Renders the users section of a server project overview as HTML and writes edits made in that
 * section back onto the project's user list. EmitHtml returns the page snippet, and its named
 * sub-parts are filled through EmitSubSnippet and EmitAttSnippet with user rows, one completeness
 * panel per work phase and document links. Checkbox clicks change a user's role flags or license
 * permission in place and mark the document changed. Link clicks add users through a selection
 * dialog, remove a user after clearing that user's document assignments, or jump to a document.
 * Adding and removing apply changes at once and re-render, and snippetVars carries per-row values
 * from emitCompleteness to emitDocHref.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using RentaZo.Controls;
using System.Windows.Forms;
using RentaZo.Networking.Common.Security;
using RentaZo.Common;
using Bridarix.Utils.WebTools;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.TabDocuments.Overview;
using RentaZo.Project.ServerProject;

namespace RentaZo.Project
{
  public class SPOVUsersCtrl : HtmlControl
  {
    ServerProjectDocument spdoc;
    /// <summary>
    /// Cached security manager, built on first use by the securityManager property and then reused
    /// for the life of the control.
    /// </summary>
    private RentaZo.Networking.Common.Security.ISecurityManager securiryManager__;

    public SPOVUsersCtrl(Form parentForm, ServerProjectDocument spdoc)
      : base("spovUsers")
    {
      // parentForm is the owner window for the confirmation boxes shown in removeUser.
      this.parentForm = parentForm;
      this.spdoc = spdoc;
    }

    /// <summary>
    /// Maps each sub-part name in the page snippet to its generator, and any name not listed here
    /// falls through to the base class.
    /// </summary>
    protected override string EmitSubSnippet(string subPartName)
    {
      if (subPartName == "projectUsers")
        return emitProjectUsers();
      if (subPartName == "assignmentChecks")
        return emitAssignmentChecks();
      if (subPartName == "completenessT")
        return emitCompleteness(WorkPhases.Translation);
      if (subPartName == "completenessR1")
        return emitCompleteness(WorkPhases.Review1);
      if (subPartName == "completenessR2")
        return emitCompleteness(WorkPhases.Review2);
      if (subPartName == "docHref")
        return emitDocHref();

      return base.EmitSubSnippet(subPartName);
    }

    private string emitProjectUsers()
    {
      string emit = "";

      spdoc.ReInitPeopleData();

      bool subVendorMode = spdoc.IsSubvendorMode;
      // In subvendor mode the project manager checkbox is rendered disabled, the license cells are
      // left out of each row and EmitAttSnippet hides the license column.
      string checkboxquitedisabled = spdoc.IsSubvendorMode ? " disabled=\"disabled\" " : "";

      // The user list is copied before sorting, so sorting by name changes only the display order
      // and not the project's own list.
      List<ServerProjectUserInfo> copiedServerProjectUsers =
        new List<ServerProjectUserInfo>();
      foreach (ServerProjectUserInfo copiedServerProjectUser in spdoc.ServerProjectDetailedInfo.ServerProjectUsers)
        copiedServerProjectUsers.Add(copiedServerProjectUser);
      copiedServerProjectUsers.Sort(delegate(ServerProjectUserInfo firstUser, ServerProjectUserInfo secondUser)
      {
        return string.Compare(firstUser.UserName, secondUser.UserName);
      });

      foreach (ServerProjectUserInfo serverProjectUser in copiedServerProjectUsers)
      {
        // License-only users get blank project manager and terminologist cells, and at most a
        // license checkbox.
        if (serverProjectUser.AssignmentType == ServerProjectUserAssignmentType.License)
        {
          emit += "<tr>";
          emit += "<td>" + HTMLEncodingHelper.EscapeHtml(serverProjectUser.UserName) + "</td>";
          emit += "<td>&nbsp;</td>";
          emit += "<td>&nbsp;</td>";
          if (!subVendorMode)
            emit += "<td align='center'><input type=checkbox id='lm_" + WebUtility.HtmlEncode(serverProjectUser.UserName) + "' " + (serverProjectUser.PermForLicense ? "checked" : "") + "></td>";
          emit += "</tr>";
        }
        else
        {
          string removeUserString;
          // A subvendor gets no remove link on project managers, and every other row gets one.
          if (spdoc.IsSubvendorMode
           && ServerProjectRoleHelper.IsProjectManager(serverProjectUser.ProjectRoles))
          {
            removeUserString = "";
          }
          else
          {
            // The link id carries the user's Guid after the 14-character "lnkRemoveUser_" prefix,
            // which HandleLinkClick cuts off to parse the Guid.
            removeUserString = " [<a href='#' id='lnkRemoveUser_" + serverProjectUser.UserSid.Guid + "'>remove</a>]";
          }

          emit += "<tr>";
          emit += "<td>" + HTMLEncodingHelper.EscapeHtml(serverProjectUser.UserName) + removeUserString + "</td>";
          // Checkbox ids are a role prefix, an underscore and the user name, and
          // HandleCheckBoxClick splits them at the first underscore, so "pm_ann_lee" gives role
          // "pm" and user "ann_lee".
          emit += "<td align='center'><input type=checkbox id='pm_" + WebUtility.HtmlEncode(serverProjectUser.UserName) + "' " + (ServerProjectRoleHelper.IsProjectManager(serverProjectUser.ProjectRoles) ? "checked" : "") + checkboxquitedisabled + "></td>";
          emit += "<td align='center'><input type=checkbox id='tm_" + WebUtility.HtmlEncode(serverProjectUser.UserName) + "' " + (ServerProjectRoleHelper.IsTerminologist(serverProjectUser.ProjectRoles) ? "checked" : "") + "></td>";
          if (!subVendorMode)
            emit += "<td align='center'><input type=checkbox id='lm_" + WebUtility.HtmlEncode(serverProjectUser.UserName) + "' " + (serverProjectUser.PermForLicense ? "checked" : "") + "></td>";
          emit += "</tr>";
        }
      }

      return emit;
    }

    private string emitAssignmentChecks()
    {
      string emit = "";
      emit += GetSnippet("spov_users_assmtmissing_checks");
      return emit;
    }

    /// <summary>
    /// Maps the work phase to the numeric key 1000, 2000 or 3000, the same keys that index a
    /// document's Assignments in removeUser, and builds either an all-ok panel or a warning panel
    /// with a collapsible table of the documents found.
    /// </summary>
    private string emitCompleteness(WorkPhases wf)
    {
      string emit = "";

      string okDescription = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetString("ServerProject.SPOV.UsersCtrl.Completeness.AllOkMessage"));
      List<ServerProjectCompletenessError> errorList = new List<ServerProjectCompletenessError>();

      // errorList stays empty for any other phase, which leads to the all-ok panel.
      switch (wf)
      {
        case WorkPhases.Translation:
          errorList = SPCompletenessChecker.CheckDocuments(spdoc.ServerProjectDetailedInfo.Documents, 1000, spdoc.CurrentTargetLangCode);
          break;

        case WorkPhases.Review1:
          errorList = SPCompletenessChecker.CheckDocuments(spdoc.ServerProjectDetailedInfo.Documents, 2000, spdoc.CurrentTargetLangCode);
          break;

        case WorkPhases.Review2:
          errorList = SPCompletenessChecker.CheckDocuments(spdoc.ServerProjectDetailedInfo.Documents, 3000, spdoc.CurrentTargetLangCode);
          break;
      }

      // Placeholder {0} is the CSS state class and {1} is the message text.
      string panelSnippet = @"  <div class='panelledrow'>
  <div class='panel1 variable {0}'>{1}</div>
  </div>
";

      if (errorList.Count == 0)
      {
        emit += string.Format(panelSnippet, "ok", okDescription);
      }
      else
      {
        // The hidden div id contains the phase name, so each phase's table toggles on its own, and
        // {5} receives the accumulated error rows.
        string wrapperSnippet = @"  <div class='showhide sh-pos1'><a href='#' id ='{0}' onclick='{1}'>{2}</a></div>
  <div class='indented-table-pad' id='completenessDiv" + wf.ToString() + "' style='display: none;'>\r\n" +
"    <table>\r\n" +
"      <tr class='row-first'>\r\n" +
"        <td valign='top' width='20%'>{3}</td>\r\n" +
"        <td valign='top'>{4}</td>\r\n" +
"        <td valign='top' class='col-last'>&nbsp;</td>\r\n" +
"      </tr>\r\n" +
"{5}\r\n" +
"    </table>\r\n" +
"  </div>\r\n";

        string rowsEmit = "";

        // The total shown beside the error count is the number of documents when no target
        // language is selected, and otherwise the number of translation entries for the current
        // language.
        string warning = string.Format(RentaZoResourceManager.Instance.GetString("ServerProject.SPOV.UsersCtrl.Completeness.WarningMessage"),
          errorList.Count,
          spdoc.CurrentTargetLangCode == null ? spdoc.ServerProjectDetailedInfo.Documents.Count : spdoc.ServerProjectDetailedInfo.Documents.GetTranslationInfoCountForLang(spdoc.CurrentTargetLang.LangCode));

        panelSnippet = string.Format(panelSnippet, "warning", warning); //The + and - message are handled by Show/Hide

        foreach (ServerProjectCompletenessError spce in errorList)
        {
          // snippetVars is set before each GetSnippet call so that the row snippet, including its
          // docHref sub-part, reads this error's values, for example "lnkDocreport.docx#de" for
          // document "report.docx" and language "de".
          snippetVars["docName"] = HTMLEncodingHelper.EscapeHtml(spce.DocumentName);
          snippetVars["docLang"] = HTMLEncodingHelper.EscapeHtml(spce.LanguageShortName);
          snippetVars["hrefId"] = "lnkDoc" + spce.DocumentName + "#" + spce.LanguageShortName;
          rowsEmit += GetSnippet("spov_users_assmtmissing");
        }

        string docHeader = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Completeness.TableHeader.Document"));
        string langHeader = HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.Completeness.TableHeader.Language"));

        wrapperSnippet = string.Format(wrapperSnippet,
          "completenessShowHide" + wf.ToString(),
           "toggleDiv2(\"completenessDiv" + wf.ToString() + "\");",
           HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.ShowHideLinkLabel")),
          docHeader, langHeader, rowsEmit);

        // Replaces emit rather than appending, so the result is just the warning panel followed by
        // the table.
        emit = panelSnippet + wrapperSnippet;
      }

      return emit;
    }

    private string emitDocHref()
    {
      // Reads the hrefId left in snippetVars by the row loop in emitCompleteness, so it gives a
      // meaningful id only while that loop renders a row.
      return "<a href='#' id='" + WebUtility.HtmlEncode((string)snippetVars["hrefId"]) + "'>"
        + HTMLEncodingHelper.EscapeHtml(RentaZoResourceManager.Instance.GetTrickyString("Project.POV.GeneralCtrl.TakeMeToThisFile.Text")) + "</a>";
    }

    protected override string EmitHtml()
    {
      string emit = "";

      emit += GetSnippet("spov_users");

      return emit;
    }

    /// <summary>
    /// A prefix of "lm_" means the license permission, and anything else takes the text before the
    /// first underscore as the role. The document is marked changed for every click, including
    /// unrecognised prefixes, and true is always returned.
    /// </summary>
    public override bool HandleCheckBoxClick(string radioButtonId, bool radioButtonState, HtmlElementEventArgs e)
    {
      if (radioButtonId.StartsWith("lm_"))
      {
        string userName = radioButtonId.Substring(radioButtonId.IndexOf("_") + 1);
        handlePermForLicenseChanged(userName, radioButtonState);
      }
      else
      {
        string roleName = radioButtonId.Substring(0, radioButtonId.IndexOf("_"));
        string userName = radioButtonId.Substring(radioButtonId.IndexOf("_") + 1);
        if (roleName == "pm")
          handleRoleChanged(userName, ServerProjectRoles.ProjectManager, radioButtonState);
        else if (roleName == "tm")
          handleRoleChanged(userName, ServerProjectRoles.Terminologist, radioButtonState);
      }
      spdoc.SetChangedFlag(this);
      return true;
    }

    /// <summary>
    /// Users are matched by name rather than SID, and only the first match is changed. A role is
    /// set with a bitwise OR and cleared by subtracting its value.
    /// </summary>
    private void handleRoleChanged(string userName, ServerProjectRoles role, bool memberOfRole)
    {
      // Search for user info
      foreach (ServerProjectUserInfo serverProjectUser in spdoc.ServerProjectDetailedInfo.ServerProjectUsers)
      {
        if (userName == serverProjectUser.UserName)
        {
          if (memberOfRole)
            serverProjectUser.ProjectRoles |= role;
          else
            serverProjectUser.ProjectRoles -= role;
          break;
        }
      }
    }

    /// <summary>
    /// Matches by user name the same way as handleRoleChanged and updates only the first matching
    /// entry.
    /// </summary>
    private void handlePermForLicenseChanged(string userName, bool permForLicense)
    {
      // Search for user info
      foreach (ServerProjectUserInfo serverProjectUser in spdoc.ServerProjectDetailedInfo.ServerProjectUsers)
      {
        if (userName == serverProjectUser.UserName)
        {
          serverProjectUser.PermForLicense = permForLicense;
          break;
        }
      }
    }

    public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
    {
      if (linkId == "lnkAddNewUser")
      {
        addNewUser();
        return true;
      }

      if (linkId.StartsWith("lnkDoc"))
      {
        // Removes the prefix and splits at '#', so "lnkDocreport.docx#de" gives document
        // "report.docx" and language "de".
        string[] result = linkId.Replace("lnkDoc", "").Split(new char[] { '#' });
        goToDocument(result[0], result[1]);
        return true;
      }

      if (linkId.StartsWith("lnkRemoveUser_"))
      {
        Guid userGuid = new Guid(linkId.Substring(14));
        removeUser(userGuid);
        return true;
      }

      return base.HandleLinkClick(linkId, e);
    }

    /// <summary>
    /// Created on first access from the project's server URL, and used only to expand selected
    /// groups into their users in addNewUser.
    /// </summary>
    private ISecurityManager securityManager {
      get {
        if (securiryManager__ == null) {
          securiryManager__ = new LocalizedSecurityManagerWrapper(RemotingObjectFactory.GetSecurityManager(spdoc.ServerProjectDetailedInfo.ServerUrl));
        }
        return securiryManager__;
      }
    }
    private void addNewUser()
    {
      // Nothing happens unless the pending-changes check returns true.
      if (!spdoc.WarnUserOfPendingChanges())
        return;

      using (SPUserAndGroupSelectionForm userAndGroupSelectionForm = new SPUserAndGroupSelectionForm(spdoc.ServerProjectDetailedInfo.ServerUrl, false))
      {
        if (userAndGroupSelectionForm.ShowDialog() != DialogResult.OK)
          return;

        List<Sid> selectedGroupSids = new List<Sid>();
        bool didAdd = false;

        // Users added in subvendor mode start without license permission, and new users start with
        // no project roles.
        bool provideLicense = !spdoc.IsSubvendorMode;

        foreach (RentaZo.Networking.Common.Security.UserAndGroupBaseInfo userAndGroupBase in userAndGroupSelectionForm.SelectedUserAndGroupBases)
        {
          // Groups are only collected here and are expanded together later in a single
          // ListUsersOfGroup call. Individual users are added at once if their SID is not already
          // in the project, whether or not they are disabled.
          if (userAndGroupBase.UserOrGroup == UserOrGroup.Group)
            selectedGroupSids.Add(userAndGroupBase.Sid);
          else if (!spdoc.ServerProjectDetailedInfo.ServerProjectUsers.Contains(userAndGroupBase.Sid))
          {
            spdoc.ServerProjectDetailedInfo.ServerProjectUsers.Add(new ServerProjectUserInfo(
              userAndGroupBase.Sid, userAndGroupBase.Name, userAndGroupBase.Description,
              userAndGroupBase.Disabled,
              ServerProjectRoles.None, provideLicense));
            didAdd = true;
          }
        }

        if (selectedGroupSids.Count > 0)
        {
          UserInfoCollection users = securityManager.ListUsersOfGroup(selectedGroupSids.ToArray());
          foreach (UserInfo user in users)
          {
            // Group members are skipped if they are already in the project, are the built-in
            // guest, or are disabled.
            if (!spdoc.ServerProjectDetailedInfo.ServerProjectUsers.Contains(user.Sid) && (user.Sid != Sid.BuiltInSids.guest) && !user.Disabled)
            {
              spdoc.ServerProjectDetailedInfo.ServerProjectUsers.Add(new ServerProjectUserInfo(
                user.Sid, user.UserName, user.FullName,
                user.Disabled,
                ServerProjectRoles.None, provideLicense));
              didAdd = true;
            }
          }
        }
        // Changes are applied and the page re-rendered only when at least one user was actually
        // added.
        if (didAdd)
        {
          spdoc.SetChangedFlag(this);
          spdoc.ApplyChanges();
          RefreshInPage();
          spdoc.DocumentControl.ReInit();
        }
      }
    }

    private void goToDocument(string documentName, string langIsoCode)
    {
      spdoc.DocumentControl.GoToDocument(documentName, langIsoCode);
    }

    private void removeUser(Guid userGuid)
    {
      if (!spdoc.WarnUserOfPendingChanges())
        return;

      // askedOnce is true until the question has been asked. The prompt appears at most once, on
      // the first assignment found, so answering No returns before any assignment has been
      // changed.
      bool askedOnce = true;

      // Translation Table
      foreach (ServerProjectTranslationDocInfo2 translationDocInfo in spdoc.ServerProjectDetailedInfo.Documents)
      {
        // Check for assignments!
        if (userIsAssignedInRole(translationDocInfo.Assignments[1000], userGuid))
        {
          if (askedOnce)
          {
            askedOnce = false;
            string question = RentaZoResourceManager.Instance.GetString("ServerProject.SPOV.UsersCtrl.RemoveUser.Question");
            if (MessageBox.Show(parentForm,
                    question,
                    "",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) != DialogResult.Yes)
              return;
          }
          // Replaces the assignment with one that no longer refers to the removed user.
          translationDocInfo.Assignments[1000] = getModifiedAssignment(translationDocInfo.Assignments[1000], userGuid);
        }
        if (userIsAssignedInRole(translationDocInfo.Assignments[2000], userGuid))
        {
          if (askedOnce)
          {
            askedOnce = false;
            string question = RentaZoResourceManager.Instance.GetString("ServerProject.SPOV.UsersCtrl.RemoveUser.Question");
            if (MessageBox.Show(parentForm,
                    question,
                    "",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) != DialogResult.Yes)
              return;
          }
          translationDocInfo.Assignments[2000] = getModifiedAssignment(translationDocInfo.Assignments[2000], userGuid);
        }
        if (userIsAssignedInRole(translationDocInfo.Assignments[3000], userGuid))
        {
          if (askedOnce)
          {
            askedOnce = false;
            string question = RentaZoResourceManager.Instance.GetString("ServerProject.SPOV.UsersCtrl.RemoveUser.Question");
            if (MessageBox.Show(parentForm,
                    question,
                    "",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question) != DialogResult.Yes)
              return;
          }
          translationDocInfo.Assignments[3000] = getModifiedAssignment(translationDocInfo.Assignments[3000], userGuid);
        }
      }
      // Remove ServerProject User
      spdoc.ServerProjectDetailedInfo.ServerProjectUsers.RemoveUser(userGuid);
      // The same apply, refresh and re-init sequence as in addNewUser, run after every user
      // removal that got past the checks above.
      spdoc.SetChangedFlag(this);
      spdoc.ApplyChanges();
      RefreshInPage();
      spdoc.DocumentControl.ReInit();
    }


    /// <summary>
    /// A bidding assignment matches on its assigned user or on any bidder, and a chaotsourcing
    /// assignment matches on any listed Guid. Any assignment type not handled here throws.
    /// </summary>
    private bool userIsAssignedInRole(DocumentAssignmentInfo assignmentInfo, System.Guid userGuid)
    {
      if (assignmentInfo is NoUserAssignmentInfo)
        return false;

      if (assignmentInfo is SingleUserRoleAssignmentDetailsInfo)
      {
        System.Guid roleUser = (assignmentInfo as SingleUserRoleAssignmentDetailsInfo).User.UserGuid;
        return roleUser.Equals(userGuid);
      }

      if (assignmentInfo is BiddingDocumentAssignmentDetailsInfo)
      {
        RentaZo.Networking.Common.ServerProject.BiddingDocumentAssignmentDetailsInfo bidInfo = assignmentInfo as BiddingDocumentAssignmentDetailsInfo;
        if (bidInfo.AssignedUser.UserGuid.Equals(userGuid))
          return true;
        foreach (BiddingUser biddingUser in bidInfo.BiddingUsers)
        {
          if (biddingUser.UserGuid.Equals(userGuid))
            return true;
        }
        return false;
      }

      if (assignmentInfo is ChaotsourcingDocumentAssignmentDetailsInfo)
      {
        foreach (System.Guid userGuidInfo in (assignmentInfo as ChaotsourcingDocumentAssignmentDetailsInfo).UserGuids)
        {
          if (userGuidInfo.Equals(userGuid))
            return true;
        }
        return false;
      }

      throw new System.ApplicationException("Unexpected case");
    }

    /// <summary>
    /// The caller passes only assignments for which userIsAssignedInRole returned true, so the
    /// single-user case needs no Guid check. Any case left without users becomes a
    /// NoUserAssignmentInfo that keeps the RoleId. Otherwise the bidding or chaotsourcing object
    /// itself is changed and returned, so with bidders [A, B], removing A leaves [B], while with
    /// only [A] it yields no user.
    /// </summary>
    private DocumentAssignmentInfo getModifiedAssignment(DocumentAssignmentInfo assignmentInfo, System.Guid userGuid)
    {
      if (assignmentInfo is NoUserAssignmentInfo)
        return assignmentInfo;

      if (assignmentInfo is SingleUserRoleAssignmentDetailsInfo)
      {
        NoUserAssignmentInfo retVal = new NoUserAssignmentInfo();
        retVal.RoleId = assignmentInfo.RoleId;
        return retVal;
      }

      if (assignmentInfo is BiddingDocumentAssignmentDetailsInfo)
      {
        RentaZo.Networking.Common.ServerProject.BiddingDocumentAssignmentDetailsInfo bidInfo = assignmentInfo as BiddingDocumentAssignmentDetailsInfo;
        if (bidInfo.AssignedUser.UserGuid.Equals(userGuid))
        {
          NoUserAssignmentInfo retVal = new NoUserAssignmentInfo();
          retVal.RoleId = assignmentInfo.RoleId;
          return retVal;
        }
        List<BiddingUser> biddingUserList = new List<BiddingUser>();
        foreach (BiddingUser biddingUser in bidInfo.BiddingUsers)
        {
          if (!biddingUser.UserGuid.Equals(userGuid))
            biddingUserList.Add(biddingUser);
        }
        if (biddingUserList.Count == 0)
        {
          NoUserAssignmentInfo retVal = new NoUserAssignmentInfo();
          retVal.RoleId = assignmentInfo.RoleId;
          return retVal;
        }
        bidInfo.BiddingUsers = biddingUserList.ToArray();
        return bidInfo;
      }

      if (assignmentInfo is ChaotsourcingDocumentAssignmentDetailsInfo)
      {
        RentaZo.Networking.Common.ServerProject.ChaotsourcingDocumentAssignmentDetailsInfo castasInfo
          = (assignmentInfo as ChaotsourcingDocumentAssignmentDetailsInfo);

        List<System.Guid> chaosGuidList = new List<System.Guid>();
        foreach (System.Guid chaosGuid in castasInfo.UserGuids)
        {
          if (!chaosGuid.Equals(userGuid))
            chaosGuidList.Add(chaosGuid);
        }
        if (chaosGuidList.Count == 0)
        {
          NoUserAssignmentInfo retVal = new NoUserAssignmentInfo();
          retVal.RoleId = assignmentInfo.RoleId;
          return retVal;
        }
        castasInfo.UserGuids = chaosGuidList.ToArray();
        return castasInfo;
      }

      throw new System.ApplicationException("Unexpected case");
    }

    protected override string EmitAttSnippet(string subPartName)
    {
      // Hides the license column header to match the license cells that emitProjectUsers leaves
      // out in subvendor mode.
      if (subPartName == "hideLicense")
      {
        if (!spdoc.IsSubvendorMode)
          return "";
        return "display:none;";
      }

      return base.EmitAttSnippet(subPartName);
    }

  }
}
