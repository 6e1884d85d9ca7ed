using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    /// <summary>
    /// Settings for the ConfirmAndUpdate action
    /// </summary>
    [DataContract]
    public class ConfirmAndUpdateSettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// Gets or sets a value indicating whether to update the "Edited" segments of file to confirmed
        /// </summary>
        [DataMember]
        public bool IsEdited { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to update "Confirmed" segments of file to confirmed
        /// </summary>
        [DataMember]
        public bool IsConfirmed { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to update "Proofread" segments of file to confirmed
        /// </summary>
        [DataMember]
        public bool IsProofread { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to update "Pre-translated" segments of file to confirmed
        /// </summary>
        [DataMember]
        public bool IsPreTranslated { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to update "Locked" segments of file to confirmed
        /// </summary>
        [DataMember]
        public bool IsLocked { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to update "Reviewer 1 confirmed" segments of file to confirmed
        /// </summary>
        [DataMember]
        public bool IsReviewer1Confirmed { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating where to put the user name when the status updated (before/after the remarks)
        /// </summary>
        [DataMember]
        public UsernameBehavior UserNameBehavior { get; private set; }

        /// <summary>
        /// Gets or sets the Document role which should be used to get the user name from
        /// </summary>
        [DataMember]
        public DocumentAssignmentRole DocumentRoleToUse { get; private set; }

        /// <summary>
        /// Gets or sets a default string to use as user name when there is no document role user assigned or an empty user name
        /// </summary>
        [DataMember]
        public string DefaultUserName { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether to update back to TM.
        /// </summary>
        [DataMember]
        public UpdateTMBehavior UpdateTMBehavior { get; private set; }

        /// <summary>
        /// The six status flags are positional bools in the same order as the properties. Swapping
        /// two of them compiles without error but changes which segments get confirmed.
        /// </summary>
        public ConfirmAndUpdateSettings(AutomatedActionScope scope, bool isEdited, bool isConfirmed,
            bool isProofread, bool isPreTranslated, bool isLocked, bool isReviewer1Confirmed,
            UsernameBehavior userNameBehavior, DocumentAssignmentRole documentRoleToUse, string defaultUserName,
            UpdateTMBehavior updateTMBehavior) : base(scope)
        {
            IsEdited = isEdited;
            IsConfirmed = isConfirmed;
            IsProofread = isProofread;
            IsPreTranslated = isPreTranslated;
            IsLocked = isLocked;
            IsReviewer1Confirmed = isReviewer1Confirmed;
            this.UserNameBehavior = userNameBehavior;
            this.DocumentRoleToUse = documentRoleToUse;
            // DefaultUserName is stored even when it is null or empty. What such a value means is
            // decided by the receiver, not here.
            this.DefaultUserName = defaultUserName;
            // This is an enum rather than a flag, so it can express more than on or off.
            this.UpdateTMBehavior = updateTMBehavior;
        }
    }
}
