/*
 * Defines the serializable contracts for managing the people on a project: a role-assignment
 * snapshot, requests to change roles, language assignments, permissions and workflows, and the
 * auto-assign data. Request types such as SetUsersOfProjectRole have public settable fields and no
 * constructor, so senders fill them field by field. Response types have readonly fields set in
 * constructors. The second namespace converts ProjectMemberAutoAssignInfoForRoleAndLang and
 * ProjectMemberInfo objects into AutoAssignInfoForLangAndRole and AutoAssignMember.
 * PeopleAndAssignedRoleData relies on that conversion to build its AutoAssignInfos array.
 */
using System;
using System.Security.Principal;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.Networking.Common.Collections;
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.People.PeopleMatrix;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People
   {
   /// <summary>
   /// Wraps the people bundle together with the project's source and target languages. The arrays
   /// are stored by reference.
   /// </summary>
   [DataContract]
   public class ProjectPeopleData
      {
      [DataMember]
      public readonly PeopleAndAssignedRoleData PeopleAndAssignedRoleData;
      [DataMember]
      public readonly string[] TargetLanguages;
      [DataMember]
      public readonly string SourceLanguage;

      public ProjectPeopleData (PeopleAndAssignedRoleData peopleAndAssignedRoleData, string[] targetLanguages, string sourceLanguage)
         {
         PeopleAndAssignedRoleData = peopleAndAssignedRoleData;
         TargetLanguages = targetLanguages;
         SourceLanguage = sourceLanguage;
         }
      }

   
   /// <summary>
   /// Carries the full list of users for one role of one project. The mutable fields stay at their
   /// defaults if a sender leaves them unset.
   /// </summary>
   [DataContract]
   public class SetUsersOfProjectRole
      {
      [DataMember]
      public Guid ProjectId;
      [DataMember]
      public ProjectRoles ProjectRole;
      [DataMember]
      public Guid[] Users;
      }
   
   [DataContract]
   public class RemoveUserFromProjectRoleParams
      {
      [DataMember]
      public Guid ProjectId;
      [DataMember]
      public Guid UserId;
      [DataMember]
      public ProjectRoles ProjectRole;
      }


   [DataContract]
   public class SetPermissionForLicenseParams
      {
      [DataMember]
      public Guid ProjectId;
      [DataMember]
      public Guid UserId;
      [DataMember]
      public bool PermForLicense;
      }


   /// <summary>
   /// TargetLang narrows the removal to a single target language, while AssignmentRole names the
   /// linguist role being removed.
   /// </summary>
   [DataContract]
   public class RemoveUserFromLinguistRoleParams
      {
      [DataMember]
      public Guid ProjectId;
      [DataMember]
      public Guid UserId;
      [DataMember]
      public AssignmentRole AssignmentRole;
      [DataMember]
      public string TargetLang;
      }

   /// <summary>
   /// Assigns a currently unassigned user. LangsAndRoles can hold several language-and-role pairs,
   /// and SetAsPM and SetAsTerminologist are set independently of them.
   /// </summary>
   [DataContract]
   public class AssignUnassignedUserParams
      {

      [DataMember]
      public Guid ProjectId;

      [DataMember]
      public Guid UserId;

      [DataMember]
      public string UserName;

      [DataMember]
      public LangAndRole[] LangsAndRoles;

      [DataMember]
      public bool SetAsPM;

      [DataMember]
      public bool SetAsTerminologist;
      }

   [DataContract]
   public class LangAndRole
      {
      [DataMember]
      public string Language;
      [DataMember]
      public AssignmentRole Role;
      }

   [DataContract]
   public class ChangeWorkflowsParams
      {
      [DataMember]
      public Guid ProjectId;
      [DataMember]
      public string LangCode;
      [DataMember]
      public WorkflowChangeInfo[] WorkflowChanges;
      }

   /// <summary>
   /// ChangeWorkflowsParams sends one of these per AssignmentRole for its LangCode.
   /// </summary>
   [DataContract]
   public class WorkflowChangeInfo
      {
      [DataMember]
      public readonly AssignmentRole AssignmentRole;
      [DataMember]
      public readonly PeopleMatrix.AutoAssignMode AutoAssignMode;
      [DataMember]
      public readonly ushort? FirstAcceptDeadlineInHours;
      /// <summary>
      /// The PeopleMatrix qualifier selects the AutoAssignMode type of the nested PeopleMatrix
      /// namespace declared in this file. The deadline defaults to null when the caller omits it.
      /// </summary>
      public WorkflowChangeInfo( AssignmentRole role, PeopleMatrix.AutoAssignMode mode, ushort?  firstAcceptDeadlineInHours = null )
         {
         AssignmentRole = role;
         this.AutoAssignMode = mode;
         FirstAcceptDeadlineInHours = firstAcceptDeadlineInHours;
         }
      }

   [DataContract]
   public class RemoveUnassignedUserParam
      {
      [DataMember]
      public Guid ProjectId;
      [DataMember]
      public Guid UserId;
      }

   [DataContract]
   public class PeopleMatrixMember
      {
      [DataMember]
      public Guid Id;
      [DataMember]
      public string Name;
      [DataMember]
      public Boolean IsSubvendorGroup;
      [DataMember]
      public AssignmentRole AssignmentRole;
      }

   /// <summary>
   /// ProjectUser is the read model of a user's roles and license permission. ProjectUserChangeInfo
   /// carries the same data plus an auto-assignment role value for changes.
   /// </summary>
   [DataContract]
   public class ProjectUser
      {
      [DataMember]
      public readonly Guid Id;
      [DataMember]
      public readonly ProjectRoles ProjectRoles;
      [DataMember]
      public readonly bool PermForLicense;

      public ProjectUser (Guid id, ProjectRoles projectRoles, bool permForLicense)
         {
         Id = id;
         ProjectRoles = projectRoles;
         PermForLicense = permForLicense;
         }
      }

   [DataContract]
   public class ProjectRoleAddUserInfo
      {
      [DataMember]
      public Guid UserId;
      [DataMember]
      public ProjectRoles ProjectRole;
      }

   [DataContract]
   public class ProjectUserChangeInfo
      {
      [DataMember]
      public readonly Guid UserId;
      [DataMember]
      public readonly ProjectRoles ProjectRoles;
      [DataMember]
      public readonly bool PermForLicense;
      /// <summary>
      /// The value is a raw UInt16, which is the same type as the ushort constructor parameter. It
      /// is not typed as AssignmentRole, so any number passes through unchecked.
      /// </summary>
      [DataMember]
      public readonly UInt16 AutoAssignmentRole;
      public ProjectUserChangeInfo (Guid userId, ProjectRoles projectRoles, bool permForLicense, ushort autoAssignmentRole)
         {
         UserId = userId;
         ProjectRoles = projectRoles;
         PermForLicense = permForLicense;
         AutoAssignmentRole = autoAssignmentRole;
         }
      }
   }

namespace RentaZo.Networking.Common.MiroNex.ManageProject.People.PeopleMatrix
   {


   /// <summary>
   /// Flattens one auto-assign entry for a language and role into a serializable form. Members are
   /// converted one by one into AutoAssignMember.
   /// </summary>
   [DataContract]
   public class AutoAssignInfoForLangAndRole
      {
      [DataMember]
      public readonly string LanguageCode;
      [DataMember]
      public readonly AssignmentRole Role;
      [DataMember]
      public readonly AutoAssignMember[] Members;
      [DataMember] 
      public readonly AutoAssignMode AutoAssignMode;
      [DataMember]
      public readonly ushort? FirstAcceptDeadline;

      public AutoAssignInfoForLangAndRole (ProjectMemberAutoAssignInfoForRoleAndLang autoAssignInfo)
         {
         LanguageCode = autoAssignInfo.LanguageCode;
         // RoleId is cast to AssignmentRole without any range check, so a number that has no named
         // role still passes through as an unnamed enum value.
         Role = (AssignmentRole) autoAssignInfo.RoleId;
         // A null Members sequence makes Select throw. Otherwise ToArray copies every member
         // eagerly.
         Members = autoAssignInfo.Members.Select (m => new AutoAssignMember (m)).ToArray ();
         this.AutoAssignMode = autoAssignInfo.AutoAssignMode;
         // Only entries of type ProjectUserFirstAcceptAutoAssignInfo carry a deadline, so for
         // every other entry FirstAcceptDeadline stays null.
         if( autoAssignInfo is ProjectUserFirstAcceptAutoAssignInfo )
            {
            ProjectUserFirstAcceptAutoAssignInfo firstAcceptInfo = autoAssignInfo as ProjectUserFirstAcceptAutoAssignInfo;
            FirstAcceptDeadline = firstAcceptInfo.DeadlineInHours;
            }
         }
      
      
      }

   [DataContract]
   public class AutoAssignMember
      {
      [DataMember]
      public readonly Guid MemberId;
      [DataMember]
      public readonly string MemberName;
      [DataMember]
      public readonly Boolean MemberIsSubvendorGroup;

      /// <summary>
      /// Copies the member's id, name and subvendor-group flag from projectMemberInfo. No reference
      /// to the source object is kept.
      /// </summary>
      public AutoAssignMember (ProjectMemberInfo projectMemberInfo)
         {
         MemberId = projectMemberInfo.MemberGuid;
         MemberName = projectMemberInfo.MemberName;
         MemberIsSubvendorGroup = projectMemberInfo.MemberIsSubvendorGroup;
         }
      }
   }
