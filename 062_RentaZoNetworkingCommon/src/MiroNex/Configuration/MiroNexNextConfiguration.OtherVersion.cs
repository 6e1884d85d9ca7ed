namespace RentaZo.Networking.Common.MiroNex.Configuration
{
    using System.Runtime.Serialization;
    using RentaZo.Common.WCFCommunication;
    using RentaZo.Networking.Common.MiroNex.Common;

    /// <summary>
    /// This is a subset of ServerSetting
    /// </summary>
    [DataContract]
    public class MiroNexNextConfiguration
    {
        /// <summary>
        /// Whether file based termbases are enabled.
        /// </summary>
        [DataMember]
        public readonly bool AllowFileBasedTermbases;

        /// <summary>
        /// Whether TermbaseEditor WebService methods are enabled.
        /// </summary>
        [DataMember]
        public readonly bool TermbaseEditorWebServicesEnabled;

        /// <summary>
        /// Whether to enable users to choose edit distance concordance search against TMs. (In overrides, the default TMSettings.AllowConcordanceSearchEdit2 flag will still be respected.)
        ///        Turning this on _requires_ TMSettings.AllowConcordanceSearchEdit2 to be true to work.
        /// </summary>
        [DataMember]
        public readonly bool AllowConcordanceSearchEdit2;

        /// <summary>
        /// Data container for online editor specific settings.
        /// </summary>
        [DataMember]
        public readonly OnlineEditorSpecificSettingsContainer OnlineEditorSpecificSettings;

        /// <summary>
        /// True if sub-vendors are allowed to share their resources with other users
        /// </summary>
        [DataMember]
        public readonly bool SubvendorSharingAllowed;

        /// <summary>
        /// True if language terminal vendor role is allowed
        /// </summary>
        [DataMember]
        public readonly bool LtVendorRoleAllowed;

        /// <summary>
        /// True if web trans or LT is allowed
        /// </summary>
        [DataMember]
        public readonly bool WebTransOrLtAllowed;

        /// <summary>
        /// True if notifications are enabled
        /// </summary>
        [DataMember]
        public readonly bool NotificationsEnabled;

        /// <summary>
        /// True if project templates are enabled
        /// </summary>
        [DataMember]
        public readonly bool ProjectTemplatesEnabled;

        /// <summary>
        /// True if we request the server to continuously send etag values with its responses
        /// </summary>
        [DataMember]
        public readonly bool EtagCachingEnabled;

        /// <summary>
        /// True if autopilot projects are enabled
        /// </summary>
        [DataMember]
        public readonly bool AutopilotProjectsEnabled;

        /// <summary>
        /// True if packages are enabled
        /// </summary>
        [DataMember]
        public readonly bool PackagesEnabled;

        /// <summary>
        /// True if content connectors are enabled
        /// </summary>
        [DataMember]
        public readonly bool ContentConnectorsEnabled;

        /// <summary>
        /// True if change tracking should be enabled for new projects.
        /// </summary>
        [DataMember]
        public readonly ChangeTrackingState ChangeTrackingState;

        /// <summary>
        /// True if the server allows continuation from partial translations of source documents.
        /// </summary>
        [DataMember]
        public readonly bool AllowOverlappingSegments;

        /// <summary>
        /// True if the server allows the users to copy-paste item IDs between the different web applications.
        /// </summary>
        /// If false:
        /// 1. item IDs will not render as links in the web web
        /// 2. item IDs will not be created on the Preview and Edit buttons
        /// 3. item IDs will not render on the glossary grids that appear when clicking on a term in the online editor
        [DataMember]
        public readonly bool AllowGoToItemByIDs;

        /// <summary>
        /// Sixteen positional booleans and enums of the same kind; reordering the arguments
        /// compiles without error but swaps settings, so keep callers in step with this order.
        /// </summary>
        public MiroNexNextConfiguration(
            bool allowFileBasedTermbases,
            bool termbaseEditorWebServicesEnabled,
            bool allowConcordanceSearchEdit2,
            OnlineEditorSpecificSettingsContainer onlineEditorSpecificSettings,
            bool subvendorSharingAllowed,
            bool ltVendorRoleAllowed,
            bool webTransOrLtAllowed,
            bool notificationsEnabled,
            bool projectTemplatesEnabled,
            bool etagCachingEnabled,
            bool autopilotProjectsEnabled,
            bool packagesEnabled,
            bool contentConnectorsEnabled,
            ChangeTrackingState changeTrackingState,
            bool allowOverlappingSegments,
            bool allowGoToItemByIDs)
        {
            AllowFileBasedTermbases = allowFileBasedTermbases;
            TermbaseEditorWebServicesEnabled = termbaseEditorWebServicesEnabled;
            AllowConcordanceSearchEdit2 = allowConcordanceSearchEdit2;
            OnlineEditorSpecificSettings = onlineEditorSpecificSettings;
            SubvendorSharingAllowed = subvendorSharingAllowed;
            LtVendorRoleAllowed = ltVendorRoleAllowed;
            WebTransOrLtAllowed = webTransOrLtAllowed;
            NotificationsEnabled = notificationsEnabled;
            ProjectTemplatesEnabled = projectTemplatesEnabled;
            EtagCachingEnabled = etagCachingEnabled;
            AutopilotProjectsEnabled = autopilotProjectsEnabled;
            PackagesEnabled = packagesEnabled;
            ContentConnectorsEnabled = contentConnectorsEnabled;
            // ChangeTrackingState is an enum, not a bool, whatever its summary says; AlwaysOn or
            // AlwaysOff can also arrive here.
            ChangeTrackingState = changeTrackingState;
            AllowOverlappingSegments = allowOverlappingSegments;
            AllowGoToItemByIDs = allowGoToItemByIDs;
        }
    }
}
