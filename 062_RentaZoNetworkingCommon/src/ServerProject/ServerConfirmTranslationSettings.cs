using System;
using System.Runtime.Serialization;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    [Serializable]
    public class ServerConfirmTranslationSettings
    {
        /// <summary>
        /// Never holds the Reviewed1_Confirmed bit when set through StatusEx; that bit lives in
        /// StatusIncludesReviewer1Confirmed so older readers of Status see no unknown value.
        /// </summary>
        private ConfirmAndUpdateEnums.Statuses Status;
        /// <summary>
        /// This is a workaround for an unnoticed change in the new query window.
        /// A missing field in ServerConfirmTranslationSettings sets the Status field to "Translated", but
        /// confirms the text at the "Reviewed 1 - Confirmed" level.
        /// This boolean stores the status of the non-visible "Reviewed 1 - Confirmed status".
        /// Long story.
        /// </summary>
        [OptionalField]
        private bool StatusIncludesReviewer1Confirmed;

        public ConfirmAndUpdateEnums.UserNameBehaviors UserNameBehavior;

        public ushort DocumentRoleToUse;

        public string DefaultUserName;

        public bool UpdateTMRepository;

        /// <summary>
        /// CustomTMUpdate behaviors
        /// </summary>
        [OptionalField]
        public ConfirmAndUpdateEnums.UpdateTMBehaviors UpdateTMBehavior;

        /// <summary>
        /// Null means no role is set; older streams leave it null.
        /// </summary>
        [OptionalField]
        public ushort? RoleForConfirmation;

        [OptionalField]
        public bool UseRoleForConfirmation;

        /// <summary>
        /// A workaround for query box to overcome backward compatibility problem. (T-T)
        /// </summary>
        [IgnoreDataMember]
        public ConfirmAndUpdateEnums.Statuses StatusEx
        {
            get
            {
                // Adds the split-off bit back, so a value survives a round trip through the
                // setter.
                if (StatusIncludesReviewer1Confirmed)
                {
                    return Status | ConfirmAndUpdateEnums.Statuses.Reviewed1_Confirmed;
                }
                return Status;
            }
            set
            {
                // The test is nonzero rather than equal, so any overlap with the
                // Reviewed1_Confirmed bit counts.
                if ((value & ConfirmAndUpdateEnums.Statuses.Reviewed1_Confirmed) > 0)
                {
                    // Example: Translated | Reviewed1_Confirmed is stored as Status = Translated
                    // with the flag set to true.
                    Status = value & ~ConfirmAndUpdateEnums.Statuses.Reviewed1_Confirmed;
                    StatusIncludesReviewer1Confirmed = true;
                }
                else
                {
                    Status = value;
                    // The flag is cleared explicitly so an earlier true value does not stay in
                    // place.
                    StatusIncludesReviewer1Confirmed = false;
                }
            }
        }

        public TMEntryMetadata TMCustomProperties = new TMEntryMetadata();

        /// <summary>
        /// Defaults to true for new instances.
        /// </summary>
        public bool MakeRowsProofread = true;
    };
}
