/*
 * Defines the serializable contracts for taking, renewing and returning licenses and for reporting
 * per-user feature flags. A take request names an edition and an optional project. Renew and
 * return requests carry lists of LicenseIdentifier, each a session id paired with an edition. A
 * renew response answers with one LicenseInfo per license, which either holds a license Guid or a
 * reason it has none. All fields are readonly and set only in the constructors.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Activator.Common.DataContainer;
using RentaZo.Activator.Common.DataContainer.Adapters;
using RentaZo.Activator.Common.Edition;

namespace RentaZo.Networking.Common.MiroNex.Licensing
   {
   /// <summary>
   /// ProjectGuid is nullable, so a request can name an edition without tying it to any project.
   /// </summary>
   [DataContract]
   public class TakeLicenseRequest
      {
      [DataMember]
      public readonly EditionTypes LicenseType;
      [DataMember]
      public readonly Guid? ProjectGuid;

      public TakeLicenseRequest (EditionTypes licenseType, Guid? projectGuid)
         {
         LicenseType = licenseType;
         ProjectGuid = projectGuid;
         }
      }
   
   [DataContract]
   public class RenewLicenseRequest
      {
      [DataMember]
      public readonly List<LicenseIdentifier> LicenseIdentifiers;
      
      public RenewLicenseRequest(List<LicenseIdentifier> licenseIdentifiers)
         {
         // The list is stored by reference, not copied, so later changes the caller makes to it
         // show up in this request.
         LicenseIdentifiers = licenseIdentifiers;
         }
      }

   [DataContract]
   public class RenewLicenseResponse
      {
      [DataMember]
      public readonly List<LicenseInfo> Licenses;
      
      public RenewLicenseResponse (List<LicenseInfo> licenses)
         {
         Licenses = licenses;
         }
      }

   /// <summary>
   /// Reports the outcome for one LicenseIdentifier. A granted license carries a Guid, and a
   /// refused one is expected to carry NoLicenseReason instead.
   /// </summary>
   [DataContract]
   public class LicenseInfo
      {
      [DataMember]
      public readonly LicenseIdentifier LicenseId;
      [DataMember]
      public readonly Guid? LicenseGuid;
      [DataMember]
      public readonly string NoLicenseReason;

      /// <summary>
      /// IsValid is not a data member, so each side works it out from the received LicenseGuid. For
      /// example, a null Guid with the reason text "limit reached" gives false. Any Guid value
      /// gives true, whatever NoLicenseReason holds.
      /// </summary>
      public bool IsValid => LicenseGuid.HasValue;

      public LicenseInfo (LicenseIdentifier licenseId, Guid? licenseGuid, string noLicenseReason)
         {
         LicenseId = licenseId;
         LicenseGuid = licenseGuid;
         NoLicenseReason = noLicenseReason;
         }
      }

   [DataContract]
   public class ReturnLicenseRequest
      {
      [DataMember]
      public readonly List<LicenseIdentifier> Licenses;
      
      public ReturnLicenseRequest (List<LicenseIdentifier> licenses)
         {
         Licenses = licenses;
         }
      }

   /// <summary>
   /// Equals and GetHashCode are not overridden. Two instances with the same SessionId and Edition
   /// are therefore unequal under default comparison, so matching response entries to requests
   /// needs a comparison of both fields.
   /// </summary>
   [DataContract]
   public class LicenseIdentifier
      {
      [DataMember]
      public readonly Guid SessionId;
      [DataMember]    
      public readonly EditionTypes Edition;

      public LicenseIdentifier (Guid sessionId, EditionTypes edition)
         {
         SessionId = sessionId;
         Edition = edition;
         }
      
      /// <summary>
      /// The Guid prints in its default hyphenated form, and the enum prints its member name, or
      /// its number if the value has no name. For example: "(SessionId=&lt;guid&gt;,
      /// Edition=&lt;name&gt;)".
      /// </summary>
      public override string ToString()
         {
         return $"(SessionId={this.SessionId}, Edition={this.Edition})";
         }
      }
   
   [DataContract]
   public class LicenseFeaturesInfo
      {
      [DataMember]
      public readonly bool IsUserNormalPmInAnyProject;
      [DataMember]
      public readonly bool IsQTermActivated;
      [DataMember]
      public readonly bool IsUserAssignedToAnyProject;
      [DataMember]
      public readonly bool IsCpWebActivated;
      [DataMember]
      public readonly bool IsOnlyMemberOfExternalUserGroup;
      [DataMember]
      public readonly bool IsOnlineTasksEnabledForUser;
      [DataMember]
      public readonly bool IsPackageTasksEnabledForUser;
      [DataMember]
      public readonly bool IsExcludedFromDiscussions;

      /// <summary>
      /// All eight flags are positional bools of the same type. Swapping two arguments still
      /// compiles and silently exchanges the flags, so keep the argument order matched to the field
      /// order.
      /// </summary>
      public LicenseFeaturesInfo (bool isUserNormalPmInAnyProject, bool isQTermActivated,
         bool isUserAssignedToAnyProject, bool isCpWebActivated, bool isOnlyMemberOfExternalUserGroup,
         bool isOnlineTasksEnabledForUser,
         bool isPackageTasksEnabledForUser, bool isExcludedFromDiscussions)
         {
         IsUserNormalPmInAnyProject = isUserNormalPmInAnyProject;
         IsQTermActivated = isQTermActivated;
         IsUserAssignedToAnyProject = isUserAssignedToAnyProject;
         IsCpWebActivated = isCpWebActivated;
         IsOnlyMemberOfExternalUserGroup = isOnlyMemberOfExternalUserGroup;
         IsOnlineTasksEnabledForUser = isOnlineTasksEnabledForUser;
         IsPackageTasksEnabledForUser = isPackageTasksEnabledForUser;
         IsExcludedFromDiscussions = isExcludedFromDiscussions;
         }
      }
   }
