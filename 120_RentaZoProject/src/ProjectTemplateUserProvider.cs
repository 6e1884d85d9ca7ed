/*
 * Connects a project template's user and auto-assign data to the project-user view models, reading
 * from and writing back into the lists held in templateData. GetProjectUsers merges each template
 * user with its matching server account. GetAutoAssignInfoByLang builds assignment info for each
 * language and role from the stored auto-assign entries and from the users and subvendors carrying
 * that pair. The editing paths (the server selection dialog, the role assignment dialog, reset and
 * a single-user change) change the template lists, refresh the Users or LanguagesAndRoles view
 * model and stamp ProjectUsersLastChanged. The server user list and the license-grant flag are
 * fetched on first need and then cached for the provider's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Security;
using RentaZo.CoreStructures;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common.ELMAdmin;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Client;
using RentaZo.Project.Logic;
using RentaZo.Project.People;
using RentaZo.Project.ServerProject.InCountryReview;
using RentaZo.Security;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate;


namespace RentaZo.Project
{
 /// <summary>
 /// Both view models receive this instance, so the users and roles they show are built from this
 /// provider's methods over the same templateData.
 /// </summary>
 internal class ProjectTemplateUserProvider : IProjectUserProvider
 {
  /// <summary>
  /// Sentinel role id meaning no role was chosen: AddUserToAutoAssign returns at once for it, and
  /// AddUsers then skips refreshing LanguagesAndRoles.
  /// </summary>
  private const ushort NoRoleCode = 127;

  private readonly ProjectTemplateData templateData;
  private readonly ISecurityManager securityManager;
  private readonly string serverUrl;
  private readonly Form owner;
  /// <summary>
  /// Cached result of ListUsers(false); it is filled on the first GetProjectUsers call and reloaded
  /// by AddUsers when the dialog created new server users. It stays null while securityManager is
  /// null, and then template users are listed without server matching.
  /// </summary>
  private UserInfoCollection serverUsers;

  public ProjectUsersViewModel Users { get; private set; }
  public LanguagesAndRolesViewModel LanguagesAndRoles { get; private set; }


  public ProjectTemplateUserProvider (ProjectTemplateData templateData, ISecurityManager securityManager, string serverUrl, Form owner)
  {
   this.templateData = templateData;
   this.securityManager = securityManager;
   this.serverUrl = serverUrl;
   this.owner = owner;

   // The view models are built after every field is set, since they are handed this provider.
   Users = new ProjectUsersViewModel (this, false, true);
   LanguagesAndRoles = new LanguagesAndRolesViewModel (this, true);
  }


  public void RefreshData()
  {
   Users.RefreshData();
   LanguagesAndRoles.RefreshData();
  }


  /// <summary>
  /// Walks the template users sorted by name and pairs each with a server account when one is
  /// found. On a match the template entry itself is overwritten, so reading the user list also
  /// updates templateData. icrUserIds stays null when there is no security manager or the server is
  /// below the ICR minimum version.
  /// </summary>
  public ObservableCollection<ProjectUserViewModel> GetProjectUsers (IProjectUsersViewModel projectUsersViewModel)
  {
   ObservableCollection<ProjectUserViewModel> result = new ObservableCollection<ProjectUserViewModel>();
   HashSet<Guid> icrUserIds = null;
   if (securityManager != null)
   {
    if (serverUsers == null)
     serverUsers = securityManager.ListUsers (false);
      
    if (ClientSessionManager.Instance.IsServerVersionMinimum (ServerMinVersions.ICR, serverUrl))
    {
     // Even users deleted from server can be icr-group users who should be listed.
     icrUserIds = IcrGroupClientHelper.GetIcrUserIds (securityManager);
    }
   }
      
   foreach (TemplateUserInfo user in templateData.Users.ProjectUsers.OrderBy (u => u.UserName))
   {
    UserInfo userOnServer = null;
    if (serverUsers != null)
    {
     // GUID lookup comes first and throws if two server users share a GUID; the case-insensitive
     // name fallback catches template entries whose GUID is empty or no longer matches.
     userOnServer = serverUsers.SingleOrDefault (u => u.Sid.Guid.Equals (user.UserGuid));
     if (userOnServer == null)
      userOnServer = serverUsers.FirstOrDefault (u => u.UserName.Equals (user.UserName, StringComparison.InvariantCultureIgnoreCase));
    }

    if (userOnServer != null)
    {
     // Once the server GUID is written back, later GetProjectUser calls find this user by GUID
     // instead of by the name-only fallback.
     user.UserGuid = userOnServer.Sid.Guid;
     user.UserName = userOnServer.UserName;
     user.FullName = userOnServer.FullName;
     user.LanguagePairs = userOnServer.LanguagePairs;
     user.PackageWorkflowType = (byte)userOnServer.PackageWorkflowType;
     user.UserOriginType = (byte)userOnServer.OriginType;
    }
    result.Add (new ProjectUserViewModel (user, projectUsersViewModel, icrUserIds));
   }

   return result;
  }

  /// <summary>
  /// Yields one key per target language, each holding one entry per role in
  /// DocumentAssignmentRoles.RolesForAssignment. For example, 2 targets and 3 roles give 2 keys
  /// with 3 entries each; a repeated target code makes Add throw.
  /// </summary>
  public Dictionary<string, List<ProjectMemberAutoAssignInfoForRoleAndLang>> GetAutoAssignInfoByLang()
  {
   Dictionary<string, List<ProjectMemberAutoAssignInfoForRoleAndLang>> result = new Dictionary<string, List<ProjectMemberAutoAssignInfoForRoleAndLang>>();

   foreach (string targetLang in templateData.ProjectLanguages.TargetLanguages)
   {
    List<ProjectMemberAutoAssignInfoForRoleAndLang> list = new List<ProjectMemberAutoAssignInfoForRoleAndLang>();
       foreach (ushort roleId in DocumentAssignmentRoles.RolesForAssignment)
    {
     list.Add (GetProjectMemberAutoAssignInfo (targetLang, roleId));
    }
    result.Add (targetLang, list);
   }

   return result;
  }


  private ProjectMemberAutoAssignInfoForRoleAndLang GetProjectMemberAutoAssignInfo (string languageCode, ushort roleId)
  {
   // SingleOrDefault throws if two stored entries share this language and role;
   // EditAutoAssignSettings removes the old entry before adding a new one, which keeps them
   // unique.
   TemplateUserAutoAssignInfoForRoleAndLang aaInfo = templateData.Users.AutoAssignInfo.SingleOrDefault (ai => ai.LanguageCode.Equals (languageCode) && ai.RoleId.Equals (roleId));
   if (aaInfo != null)
   {
    // Collects the users and subvendor groups that carry this language and role; Union drops
    // members that ProjectMemberInfo's equality treats as equal.
    List<ProjectMemberInfo> members = templateData.Users.ProjectUsers
     .Where (pu => pu.LanguagesAndRoles.Any (lr => lr.LanguageCode == languageCode && lr.RoleId == roleId))
     .Select (pu => new ProjectMemberInfo (pu.UserGuid, pu.UserName, false))
     .Union (
      templateData.Users.Subvendors
       .Where (sv => sv.LanguagesAndRoles.Any (lr => lr.LanguageCode == languageCode && lr.RoleId == roleId))
       .Select (sv => new ProjectMemberInfo (sv.GroupGuid, sv.GroupName, true))
     ).ToList();

    if (aaInfo.AutoAssignMode == ProjectMemberAutoAssignModes.DistributeEvenly)
    {
     return new ProjectUserDistributeEvenlyAutoAssignInfo (languageCode, roleId, members);
    }
    else if (aaInfo.AutoAssignMode == ProjectMemberAutoAssignModes.FirstAccept)
    {
     // The cast relies on FirstAccept being stored only as TemplateUserFirstAcceptAutoAssignInfo,
     // which is how EditAutoAssignSettings writes it.
     return new ProjectUserFirstAcceptAutoAssignInfo (languageCode, roleId, members, ((TemplateUserFirstAcceptAutoAssignInfo)aaInfo).DeadlineInHours);
    }
    else if (aaInfo.AutoAssignMode == ProjectMemberAutoAssignModes.GroupSourcing)
    {
     return new ProjectUserGroupSourcingAutoAssignInfo (languageCode, roleId, members);
    }
    else
    {
     throw new Exception ("Unexpected case");
    }
   }

   // With no stored entry, an empty DistributeEvenly entry is returned, so every language and role
   // pair still gets an entry.
   return new ProjectUserDistributeEvenlyAutoAssignInfo (languageCode, roleId, new List<ProjectMemberInfo>());
  }

  /// <summary>
  /// Shows the selection dialog modal to owner; cancelling returns false without touching template
  /// data. On OK, removals are applied before additions.
  /// </summary>
  public bool AddProjectUsersFromTheServer()
  {
   using (SPUserAndGroupSelectionForm f = new SPUserAndGroupSelectionForm (serverUrl, templateData.Users.ProjectUsers,
     templateData.ProjectLanguages.SourceLanguage, templateData.ProjectLanguages.TargetLanguages, true))
   {
    if (f.ShowDialog (owner) != DialogResult.OK)
    {
     return false;
    }

    bool changed;
    changed = RemoveProjectUsers (f.RemovedUsers);
    // Because |= does not short-circuit, the add step runs even when removal already reported a
    // change, and a change from either step is returned.
    changed |= AddUsers (f.AddedUsers, f.NewUserCreated, f.RoleOfAddedUsers, f.ServerUsersAndGroups);
    if (changed)
    {
     ProjectUsersLastChanged = DateTime.Now;
    }
    return changed;
   }
  }

  /// <summary>
  /// Maps each view model to its template entry through GetProjectUser, by GUID first and then by
  /// name, before removing it.
  /// </summary>
  public bool RemoveProjectUsers (List<ProjectUserViewModel> users)
  {
   List<TemplateUserInfo> projectUsers = new List<TemplateUserInfo>();
   foreach (ProjectUserViewModel user in users)
   {
    projectUsers.Add (GetProjectUser (user.UserGuid, user.UserName));
   }
   return RemoveProjectUsers (projectUsers);
  }

  private bool RemoveProjectUsers (UserAndGroupBaseInfoCollection users)
  {
   List<TemplateUserInfo> projectUsers = new List<TemplateUserInfo>();
   foreach (UserAndGroupBaseInfo user in users)
   {
    projectUsers.Add (GetProjectUser (user.Sid.Guid, user.Name));
   }
   return RemoveProjectUsers (projectUsers);
  }

  /// <summary>
  /// Reports a change whenever any user was requested for removal. LanguagesAndRoles is refreshed
  /// even for an empty list, since its contents derive from the user list.
  /// </summary>
  private bool RemoveProjectUsers (List<TemplateUserInfo> users)
  {
   foreach (TemplateUserInfo user in users)
   {
    templateData.Users.ProjectUsers.Remove (user);
   }
   LanguagesAndRoles.RefreshData();
   return users.Count > 0;
  }

  /// <summary>
  /// Copies the project manager, terminologist and license flags to the matching template user. If
  /// none matches, it adds a bare entry with an empty full name, no origin and packages-only
  /// workflow, and refreshes LanguagesAndRoles because the user list grew.
  /// </summary>
  public void OnProjectUserChanged (ProjectUserViewModel changedItem)
  {
   TemplateUserInfo user = GetProjectUser (changedItem.UserGuid, changedItem.UserName);
   if (user != null)
   {
    user.IsProjectManager = changedItem.IsProjectManager;
    user.IsTerminologist = changedItem.IsTerminologist;
    user.PermissionForLicense = changedItem.PermissionForLicense;
   }
   else
   {
    templateData.Users.ProjectUsers.Add (new TemplateUserInfo
    {
     UserGuid = changedItem.UserGuid,
     UserName = changedItem.UserName,
     FullName = string.Empty,
     UserOriginType = (byte)OriginType.None,
     PackageWorkflowType = (byte)UserPackageWorkflowType.PackagesOnly
    });
    LanguagesAndRoles.RefreshData();
   }
   ProjectUsersLastChanged = DateTime.Now;
  }

  /// <summary>
  /// When serverUrl is set, loads the server users and groups, the ICR user ids and, only on
  /// servers that support subvendors in templates and for a non-subvendor user, the subvendor
  /// groups; otherwise these stay empty. For each role returned by the dialog, that language and
  /// role is cleared from the stored entries, users and subvendors, and then rebuilt from the
  /// chosen members.
  /// </summary>
  public bool EditAutoAssignSettings (string languageCode, List<ProjectMemberAutoAssignInfoForRoleAndLang> autoAssignInfo)
  {
   bool changed = false;

   LanguageUserRoleAssignmentForm form = new LanguageUserRoleAssignmentForm (templateData.ProjectLanguages.SourceLanguage, languageCode);
   UserAndGroupBaseInfoCollection serverUsersAndGroups = new UserAndGroupBaseInfoCollection();
   GroupInfoCollection serverSubvendorGroups = new GroupInfoCollection();
   HashSet<Guid> icrUserIds = new HashSet<Guid>();
   if (serverUrl != null)
   {
    ISecurityManager securityMan = new LocalizedSecurityManagerWrapper (RemotingObjectFactory.GetSecurityManager (serverUrl));
    serverUsersAndGroups = securityMan.ListUserAndGlobalGroupBases();
    if (ClientSessionManager.Instance.IsServerVersionMinimum (ServerMinVersions.SubvendorsAndGroupSourcingInTemplates, serverUrl)
     && !ClientSessionManager.Instance.IsSubvendorUser (serverUrl))
    {
     serverSubvendorGroups = securityMan.ListSubvendorGroups (false);
    }
    if (ClientSessionManager.Instance.IsServerVersionMinimum (ServerMinVersions.ICR, serverUrl))
    {
     icrUserIds = IcrGroupClientHelper.GetIcrUserIds (securityMan);
    }
   }
   List<TemplateUserInfo> projectUsers = templateData.Users.ProjectUsers;

   form.InitForm (serverUrl, projectUsers, templateData.Users.Subvendors, serverUsersAndGroups, serverSubvendorGroups, autoAssignInfo, icrUserIds);
   // Cancelling returns false before any template data is changed.
   if (form.ShowDialog() != DialogResult.OK)
   {
    form.Dispose();
    return false;
   }

   List<ProjectMemberAutoAssignInfoForRoleAndLang> assignInfos = form.GetAssignInfos();
   form.Dispose();
   foreach (ProjectMemberAutoAssignInfoForRoleAndLang item in assignInfos)
   {
    // Clearing before re-adding keeps at most one stored entry per language and role, which
    // GetProjectMemberAutoAssignInfo's SingleOrDefault needs.
    templateData.Users.AutoAssignInfo.RemoveAll (ai => ai.LanguageCode.Equals (languageCode) && ai.RoleId.Equals (item.RoleId));

    templateData.Users.ProjectUsers.ForEach (u => u.LanguagesAndRoles.RemoveAll (l => l.LanguageCode.Equals (languageCode) && l.RoleId.Equals (item.RoleId)));
    templateData.Users.Subvendors.ForEach (sv => sv.LanguagesAndRoles.RemoveAll (l => l.LanguageCode.Equals (languageCode) && l.RoleId.Equals (item.RoleId)));
    // Subvendors are kept in the template only through their language and role pairs. For example,
    // a group assigned only to role 2 for de is dropped when that role is rebuilt for de.
    templateData.Users.Subvendors.RemoveAll (sv => sv.LanguagesAndRoles.Count == 0);

    // A role left with no members gets no stored entry, which GetProjectMemberAutoAssignInfo then
    // reads back as an empty DistributeEvenly entry.
    if (item.Members.Count > 0)
    {
     if (item.AutoAssignMode == ProjectMemberAutoAssignModes.DistributeEvenly)
     {
      templateData.Users.AutoAssignInfo.Add (new TemplateUserDistributeEvenlyAutoAssignInfo()
      {
       LanguageCode = item.LanguageCode,
       RoleId = item.RoleId
      });
     }
     else if (item.AutoAssignMode == ProjectMemberAutoAssignModes.FirstAccept)
     {
      templateData.Users.AutoAssignInfo.Add (new TemplateUserFirstAcceptAutoAssignInfo()
      {
       LanguageCode = item.LanguageCode,
       RoleId = item.RoleId,
       DeadlineInHours = ((ProjectUserFirstAcceptAutoAssignInfo)item).DeadlineInHours
      });
     }
     else if (item.AutoAssignMode == ProjectMemberAutoAssignModes.GroupSourcing)
     {
      templateData.Users.AutoAssignInfo.Add (new TemplateUserGroupSourcingAutoAssignInfo()
      {
       LanguageCode = item.LanguageCode,
       RoleId = item.RoleId
      });
     }
     else
     {
      throw new Exception ("Unexpected case.");
     }

     foreach (ProjectMemberInfo member in item.Members)
     {
      if (!member.MemberIsSubvendorGroup)
      {
       // A null result would throw on LanguagesAndRoles, so members not marked as subvendor groups
       // must already be template users.
       TemplateUserInfo user = GetProjectUser (member.MemberGuid, member.MemberName);
       user.LanguagesAndRoles.Add (new TemplateUserLanguageAndRole() { LanguageCode = item.LanguageCode, RoleId = item.RoleId });
      }
      else
      {
       TemplateSubvendorGroupInfo subvendor = templateData.Users.Subvendors.SingleOrDefault (sv => sv.GroupGuid == member.MemberGuid);
       if (subvendor == null)
       {
        // Single throws unless the group is in the subvendor list loaded above; that list stays
        // empty when serverUrl is null or the version or subvendor-user check fails.
        GroupInfo sv = serverSubvendorGroups.Single (sv_ => sv_.Sid.Guid == member.MemberGuid);
        subvendor = new TemplateSubvendorGroupInfo()
        {
         GroupGuid = sv.Sid.Guid,
         GroupName = sv.Name,
         Description = sv.Description,
         LanguagePairs = sv.LanguagePairs,
         LanguagesAndRoles = new List<TemplateUserLanguageAndRole>()
        };
        templateData.Users.Subvendors.Add (subvendor);
       }
       subvendor.LanguagesAndRoles.Add (new TemplateUserLanguageAndRole()
       {
        LanguageCode = item.LanguageCode,
        RoleId = item.RoleId
       });
      }
     }

    }
    // Set for every returned item, including ones with no members, so any nonempty result from the
    // dialog counts as a change.
    changed = true;
   }
   if (changed)
   {
    Users.RefreshData();
    ProjectUsersLastChanged = DateTime.Now;
    return true;
   }
   return false;
  }

  /// <summary>
  /// Removes all stored auto-assign entries, every user's language and role pairs and all
  /// subvendors, which exist only through such pairs; the users themselves are kept.
  /// </summary>
  public void ResetAutoAssignSettings()
  {
   templateData.Users.AutoAssignInfo.Clear();
   templateData.Users.ProjectUsers.ForEach (u => u.LanguagesAndRoles.Clear());
   templateData.Users.Subvendors.Clear();
   ProjectUsersLastChanged = DateTime.Now;
   Users.RefreshData();
  }

  public bool UserNameExists (string userName)
  {
   // Invariant, case-insensitive comparison, matching how names are compared when users are added.
   return (templateData.Users.ProjectUsers.Any (u => u.UserName.Equals (userName, StringComparison.InvariantCultureIgnoreCase)));
  }

  public void ShowHistory (string userName)
  {
   // only for DistinctServer. No history for templates.
  }

  public bool ValidateIcrAutoAssign()
  {
   // Validation passes without any check for the local computer URL or for servers older than the
   // ICR-in-templates version.
   if (Defines.IsMyComputerUrl (serverUrl) || !ClientSessionManager.Instance.IsServerVersionMinimum (ServerMinVersions.IcrInProjectTemplates, serverUrl))
    return true;

   HashSet<Guid> icrGroupUserIds = IcrGroupClientHelper.GetIcrUserIds (securityManager);

   // Each template user is reduced to its GUID and language and role pairs, and
   // IcrAutoAssignValidator checks them against the ICR group user ids.
   List<UserLanguagesAndRoles> users = templateData.Users.ProjectUsers.Select (u => new UserLanguagesAndRoles()
   {
    UserGuid = u.UserGuid,
    LanguagesAndRoles = u.LanguagesAndRoles.Select (langAndRole => new LanguageAndRole
    {
     LanguageCode = langAndRole.LanguageCode,
     RoleId = langAndRole.RoleId
    }).ToList()
   }).ToList();

   IcrAutoAssignValidator v = new IcrAutoAssignValidator (users, icrGroupUserIds);
   return v.Validate();
  }

  /// <summary>
  /// Any nonempty URL counts, and no server is contacted.
  /// </summary>
  public bool ServerIsAvailable => !String.IsNullOrEmpty (serverUrl);

  /// <summary>
  /// Looks up by GUID when it is nonempty; if there is no match, it falls back to the first entry
  /// with an empty GUID and a case-insensitive equal name. For example, an entry stored by name
  /// only as translator1 is found for translator1 even when the caller knows the server GUID. It
  /// returns null when neither lookup matches.
  /// </summary>
  private TemplateUserInfo GetProjectUser (Guid userGuid, string userName)
  {
   TemplateUserInfo user = null;
   if (!userGuid.Equals (Guid.Empty))
   {
    user = templateData.Users.ProjectUsers.SingleOrDefault (u => u.UserGuid.Equals (userGuid));
   }
   if (user == null)
   {
    user = templateData.Users.ProjectUsers.FirstOrDefault (u => u.UserGuid.Equals (Guid.Empty) && u.UserName.Equals (userName, StringComparison.InvariantCultureIgnoreCase));
   }
   return user;
  }

  /// <summary>
  /// Users with an empty GUID are added by name unless that name exists; such a name-only entry
  /// leaves changed as it was. Selected groups are collected and expanded after the loop, and each
  /// newly added server user gets auto-assign pairs for roleId.
  /// </summary>
  private bool AddUsers (UserAndGroupBaseInfoCollection usersAndGroups, bool newUsersCreated, UInt16 roleId = NoRoleCode, UserAndGroupBaseInfoCollection serverUsersAndGroups = null)
  {
   bool changed = false;
   List<Sid> groupSidsToAdd = new List<Sid>();
   if (newUsersCreated && securityManager != null)
    serverUsers = securityManager.ListUsers (false);

   // Read once before the loop, so every user added in this call gets the same license setting.
   bool grantTProLicense = GetAddingUserToProjectGrantTProLicense();

   foreach (UserAndGroupBaseInfo userGroupBase in usersAndGroups)
   {
    if (userGroupBase.Sid.Guid.Equals (Guid.Empty)) // A user added manually in User Editor
    {
     if (!templateData.Users.ProjectUsers.Any (u => u.UserName.Equals (userGroupBase.Name, StringComparison.InvariantCultureIgnoreCase)))
     {
      templateData.Users.ProjectUsers.Add (new TemplateUserInfo
      {
       UserGuid = Guid.Empty,
       UserName = userGroupBase.Name,
       FullName = string.Empty,
       // OriginType & PackageWorkflowType are used even for external users which doesn't exist on a DistinctServer.
       UserOriginType = (Byte)OriginType.None,
       PackageWorkflowType = (Byte)UserPackageWorkflowType.PackagesOnly
      });
     }
    }
    else
    {
     if (userGroupBase.UserOrGroup == UserOrGroup.Group)
     {
      groupSidsToAdd.Add (userGroupBase.Sid);
     }
     else if (!templateData.Users.ProjectUsers.Any (u => u.UserGuid.Equals (userGroupBase.Sid.Guid)))
     {
      TemplateUserInfo newUser = new TemplateUserInfo()
      {
       UserGuid = userGroupBase.Sid.Guid,
       UserName = userGroupBase.Name,
       FullName = userGroupBase.Description,
       PackageWorkflowType = (Byte)userGroupBase.PackageWorkflowType.Value,
       LanguagePairs = LanguagePairListHelper.MergeLanguagePairLists (userGroupBase.LanguagePairs ?? "", userGroupBase.InheritedLanguagePairs ?? ""),
       PermissionForLicense = grantTProLicense
      };
      templateData.Users.ProjectUsers.Add (newUser);
      AddUserToAutoAssign (newUser, userGroupBase, roleId);
      changed = true;
     }
    }
   }

   if (groupSidsToAdd.Count > 0)
   {
    UserInfoCollection users = securityManager.ListUsersOfGroup (groupSidsToAdd.ToArray());
    foreach (UserInfo user in users)
    {
     // Group members already in the template, the built-in guest and disabled accounts are
     // skipped.
     if (!templateData.Users.ProjectUsers.Any (u => u.UserGuid.Equals (user.Sid.Guid)) && user.Sid != Sid.BuiltInSids.guest && !user.Disabled)
     {
      TemplateUserInfo newUser = new TemplateUserInfo()
      {
       UserGuid = user.Sid.Guid,
       UserName = user.UserName,
       FullName = user.FullName,
       PackageWorkflowType = (Byte)user.PackageWorkflowType,
       LanguagePairs = user.LanguagePairs,
       PermissionForLicense = grantTProLicense
      };
      templateData.Users.ProjectUsers.Add (newUser);
      // Single requires each added group member to appear exactly once in serverUsersAndGroups, so
      // that list must be supplied when groups are selected.
      UserAndGroupBaseInfo xUserOrGroup = serverUsersAndGroups.Single (u => u.Sid.Guid.Equals (user.Sid.Guid));
      AddUserToAutoAssign (newUser, xUserOrGroup, roleId);
      changed = true;
     }
    }
   }

   // Only a real role adds language and role pairs, so only then does LanguagesAndRoles need
   // refreshing.
   if (roleId != NoRoleCode)
    LanguagesAndRoles.RefreshData();

   return changed;
  }

  /// <summary>
  /// Uses the user's merged language pairs whose source equals the template source (any source when
  /// that is empty) and whose target is a template target. For each, it ensures a stored entry for
  /// that target and role, creating DistributeEvenly by default, and adds the pair to the user. For
  /// example, with template en to de and fr, user pairs en-de and en-it, and role 2, only de gets
  /// an entry and a pair.
  /// </summary>
  private void AddUserToAutoAssign (TemplateUserInfo templateUser, UserAndGroupBaseInfo userGroupBase, UInt16 roleId)
  {
   if (roleId == NoRoleCode)
    return;

   List<LanguagePair> languagePairsOfUser = LanguagePairListHelper.GetLanguagePairs
    (LanguagePairListHelper.MergeLanguagePairLists (userGroupBase.LanguagePairs ?? string.Empty, userGroupBase.InheritedLanguagePairs ?? string.Empty));

   foreach (LanguagePair languagePair in languagePairsOfUser)
   {
    if ((string.IsNullOrEmpty (templateData.ProjectLanguages.SourceLanguage) || languagePair.Source.LangCode == templateData.ProjectLanguages.SourceLanguage)
     && templateData.ProjectLanguages.TargetLanguages.Contains (languagePair.Target.LangCode))
    {
     if (!templateData.Users.AutoAssignInfo.Any (ai => ai.RoleId.Equals (roleId) && ai.LanguageCode.Equals (languagePair.Target.LangCode)))
     {
      templateData.Users.AutoAssignInfo.Add (new TemplateUserDistributeEvenlyAutoAssignInfo()
      {
       LanguageCode = languagePair.Target.LangCode,
       RoleId = roleId
      });
     }

     // The pair is added even when an entry with another mode already exists, so the user joins
     // whatever mode is stored for that target and role.
     templateUser.LanguagesAndRoles.Add (new TemplateUserLanguageAndRole()
     {
      LanguageCode = languagePair.Target.LangCode,
      RoleId = roleId
     });
    }
   }
  }

  /// <summary>
  /// Set to local DateTime.Now by every path that changes users or assignments.
  /// </summary>
  public DateTime ProjectUsersLastChanged { get; private set; }

  /// <summary>
  /// Stays null until first asked, then keeps the server's answer for the provider's lifetime.
  /// </summary>
  private bool? __addingUserToProjectGrantTProLicense;
  /// <summary>
  /// Returns True if the server provides desktop licenses with DistinctServer licenses too,
  /// and new users in project should be automatically given such a license.
  /// </summary>
  public bool GetAddingUserToProjectGrantTProLicense()
  {
   // This URL returns false before the cache is read or set, and no server is contacted.
   if (serverUrl == "local client")
    return false;

   if (__addingUserToProjectGrantTProLicense == null)
   {
    // Servers below the LicensingProjectSettings version get false; otherwise one remote call
    // reads the project licensing configuration from the ELM server.
    if (ClientSessionManager.Instance.IsServerVersionMinimum (ServerMinVersions.LicensingProjectSettings, serverUrl))
    {
     IELMServer eLMServer = RemotingObjectFactory.GetELMServer (serverUrl);
     __addingUserToProjectGrantTProLicense = eLMServer.GetProjectLicensingConfiguration().AddingUsersToProjectsGrantDesktopLicense;
    }
    else
     __addingUserToProjectGrantTProLicense = false;
   }

   return __addingUserToProjectGrantTProLicense.Value;
  }
 }
}
