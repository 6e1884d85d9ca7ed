/*
 * Configures a confirm-and-update action with six segment-state flags, a UsernameBehavior choice
 * together with a DocumentAssignmentRole and a default user name, and an UpdateTMBehavior choice.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class ConfirmAndUpdateSettings : AutomatedActionSettingsBase
    {
        [DataMember] public readonly bool IsEdited;
        [DataMember] public readonly bool IsConfirmed;
        [DataMember] public readonly bool IsProofread;
        [DataMember] public readonly bool IsPreTranslated;
        [DataMember] public readonly bool IsLocked;
        [DataMember] public readonly bool IsReviewer1Confirmed;
        [DataMember] public readonly UsernameBehavior UserNameBehavior;
        [DataMember] public readonly DocumentAssignmentRole DocumentRoleToUse;
        /// <summary>
        /// Stored as given with no null or empty check.
        /// </summary>
        [DataMember] public readonly string DefaultUserName;
        [DataMember] public readonly UpdateTMBehavior UpdateTMBehavior;

        /// <summary>
        /// The six bool parameters come in the order edited, confirmed, proofread, pre-translated,
        /// locked, reviewer-1 confirmed; a call that swaps two of them still compiles, so named
        /// arguments help keep them apart.
        /// </summary>
        public ConfirmAndUpdateSettings(AutomatedActionScope scope, bool isEdited, bool isConfirmed, bool isProofread, 
            bool isPreTranslated, bool isLocked, bool isReviewer1Confirmed, UsernameBehavior userNameBehavior, 
            DocumentAssignmentRole documentRoleToUse, string defaultUserName, UpdateTMBehavior updateTMBehavior)
            : base(scope)
        {
            IsEdited = isEdited;
            IsConfirmed = isConfirmed;
            IsProofread = isProofread;
            IsPreTranslated = isPreTranslated;
            IsLocked = isLocked;
            IsReviewer1Confirmed = isReviewer1Confirmed;
            UserNameBehavior = userNameBehavior;
            DocumentRoleToUse = documentRoleToUse;
            DefaultUserName = defaultUserName;
            UpdateTMBehavior = updateTMBehavior;
        }
    }
}
