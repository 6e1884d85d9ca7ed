/*
 * Defines the serializable contracts shared by the project-management screens: a bundle of people
 * data, a group, a project header and a user. PeopleAndAssignedRoleData gathers users, groups,
 * per-user project roles and auto-assign entries. It builds those entries by converting every item
 * of a ServerProjectAutoAssignInfoCollection into an AutoAssignInfoForLangAndRole. ProjectHeader
 * stores a ProjectAttributes value and exposes one read-only bool property per flag, plus
 * IsRecycled derived from ClosedTime. Inside this namespace, User means the class declared here,
 * which takes precedence over any User brought in by the using directives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.Admin.Users;
using RentaZo.Networking.Common.MiroNex.Common;
using RentaZo.Networking.Common.MiroNex.ManageProject.People;
using RentaZo.Networking.Common.MiroNex.ManageProject.People.PeopleMatrix;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Common
   {
   [DataContract]
   public class PeopleAndAssignedRoleData
      {
      [DataMember]
      public readonly User[] Users;
      [DataMember]
      public readonly Group[] Groups;
      [DataMember]
      public readonly AutoAssignInfoForLangAndRole[] AutoAssignInfos;
      [DataMember]
      public readonly ProjectUser[] ProjectUsers;

      /// <summary>
      /// The users, groups and projectUsers arrays are stored by reference. The auto-assign data,
      /// in contrast, is converted and copied at construction.
      /// </summary>
      public PeopleAndAssignedRoleData (User[] users, Group[] groups, ProjectUser[] projectUsers,
         ServerProjectAutoAssignInfoCollection peopleMatrix)
         {
         Users = users;
         Groups = groups;
         ProjectUsers = projectUsers;
         // Select is run eagerly by ToArray, so the array is a snapshot of peopleMatrix at
         // construction time. A null peopleMatrix makes Select throw ArgumentNullException, and
         // each item is converted through the AutoAssignInfoForLangAndRole constructor.
         AutoAssignInfos = peopleMatrix.Select (i => new AutoAssignInfoForLangAndRole (i)).ToArray ();
         }
      }
   
   /// <summary>
   /// Holds a group's identity, description, language pairs, origin and member ids. It also keeps
   /// three separate flags: IsSubvendorGroup, IsDeactivated and IsDisabled. IsDeactivated and
   /// IsDisabled are independent fields, and nothing here relates one to the other.
   /// </summary>
   [DataContract]
   public class Group
      {
      [DataMember]
      public readonly Guid Id;
      [DataMember]
      public readonly string Name;
      [DataMember]
      public readonly string Description;
      [DataMember]
      public readonly LanguagePair[] LanguagePairs;
      [DataMember]
      public readonly OriginType Origin;
      [DataMember]
      public readonly Guid[] Members;
      [DataMember]
      public readonly bool IsSubvendorGroup;
      [DataMember]
      public readonly bool IsDeactivated;
      [DataMember]
      public readonly bool IsDisabled;

      public Group (Guid id, string name, string description, LanguagePair[] languagePairs, OriginType origin,
         Guid[] members, bool isSubvendorGroup, bool isDeactivated, bool isDisabled)
         {
         Id = id;
         Name = name;
         Description = description;
         LanguagePairs = languagePairs;
         Origin = origin;
         Members = members;
         IsSubvendorGroup = isSubvendorGroup;
         IsDeactivated = isDeactivated;
         IsDisabled = isDisabled;
         }
      }
      
   /// <summary>
   /// Summarises one project. Only the fields are serialized, and every bool property below is
   /// computed on the receiving side from ClosedTime or Attributes.
   /// </summary>
   [DataContract]
   public class ProjectHeader
      {
      [DataMember]
      public readonly Guid Id;
      [DataMember]
      public readonly string Name;
      [DataMember]
      public readonly string Client;
      [DataMember]
      public readonly string Domain;
      [DataMember]
      public readonly string Project;
      [DataMember]
      public readonly string Subject;

      /// <summary>
      /// A project counts as recycled exactly when ClosedTime has a value. For example, a header
      /// built with a null closedTime reports IsRecycled false.
      /// </summary>
      public bool IsRecycled => ClosedTime.HasValue;

      [DataMember]
      public readonly DateTime? ClosedTime;
      [DataMember]
      public readonly string SourceLanguage;
      [DataMember]
      public readonly string[] TargetLanguages;
      [DataMember]
      public readonly ProjectAttributes Attributes;
      [DataMember]
      public readonly Int32? CustomerPortalQuoteID;
      [DataMember]
      public readonly bool IsCommunicationAllowed;
      

      public ProjectHeader (Guid id, string name, string client, string domain, string project, string subject,
         DateTime? closedTime, string sourceLanguage, IEnumerable<string> targetLanguages, ProjectAttributes attributes, Int32? customerPortalQuoteID, bool isCommunicationAllowed)
         {
         Id = id;
         Name = name;
         Client = client;
         Domain = domain;
         Project = project;
         Subject = subject;
         ClosedTime = closedTime;
         SourceLanguage = sourceLanguage;
         // targetLanguages is copied into a new array, so it must not be null, because ToArray
         // throws on a null source. A lazy sequence is evaluated here, once.
         TargetLanguages = targetLanguages.ToArray ();
         Attributes = attributes;
         CustomerPortalQuoteID = customerPortalQuoteID;
         IsCommunicationAllowed = isCommunicationAllowed;
         }

      /// <summary>
      /// Each property below tests one ProjectAttributes flag with HasFlag. HasFlag returns true
      /// only when every bit of that flag is set in Attributes, so several properties can be true
      /// at the same time.
      /// </summary>
      public bool IsAutopilotOn => Attributes.HasFlag (ProjectAttributes.Autopilot);

      public bool IsTemplateBased => Attributes.HasFlag (ProjectAttributes.TemplateBased);

      public bool IsWrappedUp => Attributes.HasFlag (ProjectAttributes.WrappedUp);
      
      public bool IsLaunched => Attributes.HasFlag (ProjectAttributes.Launched);

      public bool IsContentConnected => Attributes.HasFlag (ProjectAttributes.ContentConnected);

      public bool IsPackageCreationAllowed => Attributes.HasFlag (ProjectAttributes.PackageCreationAllowed);

      public bool IsPackageBased => Attributes.HasFlag (ProjectAttributes.PackageBased);

      public bool AutomationTurnedOn => Attributes.HasFlag (ProjectAttributes.AutomationTurnedOn);

      public bool IsAnyAutomatedAction => Attributes.HasFlag (ProjectAttributes.AnyAutomatedAction);

      public bool LTConnected => Attributes.HasFlag (ProjectAttributes.LTConnected);

      }

   /// <summary>
   /// This is the user shape used for people data. It differs from the User contract in the
   /// Overview namespace, which carries progress data instead of language pairs and status.
   /// </summary>
   [DataContract]
   public class User
      {
      [DataMember]
      public readonly Guid Id;
      [DataMember]
      public readonly string UserName;
      [DataMember]
      public readonly string FullName;
      [DataMember]
      public readonly string EmailAddress;
      [DataMember]
      public readonly LanguagePair[] LanguagePairs;
      [DataMember]
      public readonly OriginType Origin;
      [DataMember]
      public readonly UserPackageWorkflowType PackageWorkflowType;
      [DataMember]
      public readonly UserStatusWebNext Status;

      public User (Guid id, string userName, string fullName, string emailAddress, LanguagePair[] languagePairs,
         OriginType origin, UserPackageWorkflowType workflowType, UserStatusWebNext status)
         {
         Id = id;
         UserName = userName;
         FullName = fullName;
         EmailAddress = emailAddress;
         LanguagePairs = languagePairs;
         Origin = origin;
         PackageWorkflowType = workflowType;
         Status = status;
         }
      }
   }
