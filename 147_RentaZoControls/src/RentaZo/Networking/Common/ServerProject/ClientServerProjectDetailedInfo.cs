/*
 * Holds the client-side view of one server project's detailed data. The first constructor fills it
 * from a ServerProjectDataForManagement by wrapping each source list in a new collection and
 * copying the settings across, while the parameterless one starts with empty collections. Most
 * scalar properties forward to the ServerProjectInfo object, so that object must be set before
 * they are used. History, e-mail history and handoff data are assigned later through setters that
 * also raise matching IsSet flags. ServerUrl is filled in separately on the client after
 * construction.
 */
using System;
using RentaZo.TranslationMemory.Common;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Common;
using RentaZo.Controls;
using Bridarix.Utils;

namespace RentaZo.Networking.Common.ServerProject {
    // direct copy from serverproject
    public class ClientServerProjectDetailedInfo : IProjectInfo {

        /// <summary>
        /// Backing fields for data that is loaded after construction; only the document history and
        /// e-mail history setters record that they were assigned.
        /// </summary>
        private DocumentHistoryData serverProjectDocumentHistoryItems;
        private EMailHistoryInfoCollection eMailHistoryItems;
        private EventLogEntryCollection eventLogEntries;
        /// <summary>
        /// These four are assigned only in the constructor that takes a
        /// ServerProjectDataForManagement; the parameterless constructor leaves all of them null.
        /// </summary>
        public readonly TimeZoneInfo TimeZoneInfo;
        public readonly ClientSPLTConnectedProjectInfo LTConnectedProjectInfo;
        public readonly ServerProjectAutomationInfo AutomationInfo;
        public readonly WebServiceCallbackSettings WebServiceCallbackSettings;

        public ClientServerProjectDetailedInfo(ServerProjectDataForManagement src) {
            this.ServerUrl = string.Empty;
            this.ServerProjectInfo = src.ServerProjectInfo;
            this.ServerProjectUsers = new ServerProjectUserInfoCollection(src.Users);
            this.AutoAssignInfo = new ServerProjectAutoAssignInfoCollection(src.AutoAssignInfo);
            this.Documents = new ServerProjectTranslationDocInfoCollection2(src.Documents);
            // Documents is serialized to memory and deserialized back, so OriginalDocuments is a
            // second object built from that snapshot rather than another reference to the
            // Documents collection.
            this.OriginalDocuments = (ServerProjectTranslationDocInfoCollection2)SerializationHelper.DeserializeFromMemory(
                    SerializationHelper.SerializeToMemory(this.Documents), null);
            this.DeletedDocuments = new ServerProjectTranslationDocInfoCollection2(src.DeletedDocuments);
            this.ServerProjectTMs = new HeavyResourceInfoCollection(src.TMs);
            this.ServerProjectTBs = new HeavyResourceInfoCollection(src.TBs);
            this.ServerProjectRDs = new HeavyResourceInfoCollection(src.RDs);
            this.ServerProjectResources = new ServerProjectResourceInfoCollection(src.Resources);
            this.TMDefaultMetaValues = src.TMMetaDefaultValues;
            this.NotificationSettings = src.NotificationSettings;
            this.PackageHubSettings = src.PackageHubSettings;
            this.sourceConnectionInfo = src.SourceConnectionInfo;
            this.masterProjectInfo = src.MasterProjectInfo;
            // A null time zone from the server falls back to the local machine's zone, so after
            // this constructor TimeZoneInfo is never null.
            this.TimeZoneInfo = src.TimeZoneInfo ?? TimeZoneInfo.Local;
            // The server's connection type is turned into the client type here; a null source
            // stays null.
            this.LTConnectedProjectInfo = convertLTConnectedInfo(src.LTConnectedProjectInfo);
            this.AutomationInfo = src.AutomationInfo;
            WebServiceCallbackSettings = src.WebServiceCallbackSettings;
        }

        /// <summary>
        /// Starts an empty project. ServerProjectInfo, AutoAssignInfo, OriginalDocuments,
        /// PackageHubSettings, the source and master project info and the readonly fields stay
        /// null, so ServerProjectInfo must be assigned before forwarding properties such as Name
        /// are read.
        /// </summary>
        public ClientServerProjectDetailedInfo() {
            this.ServerUrl = string.Empty;
            this.ServerProjectUsers = new ServerProjectUserInfoCollection();
            this.Documents = new ServerProjectTranslationDocInfoCollection2();
            this.DeletedDocuments = new ServerProjectTranslationDocInfoCollection2();
            this.ServerProjectTMs = new HeavyResourceInfoCollection();
            this.ServerProjectTBs = new HeavyResourceInfoCollection();
            this.ServerProjectRDs = new HeavyResourceInfoCollection();
            this.ServerProjectResources = new ServerProjectResourceInfoCollection();
            this.TMDefaultMetaValues = new TMEntryMetadata();
            this.NotificationSettings = new EMailNotification.NotificationSettings();
        }

        /// <summary>
        /// Server, project ID, last open times.
        /// </summary>
        public ServerProjectInfo ServerProjectInfo { get; set; }

        /// <summary>
        /// Read-only here; the value comes from ServerProjectInfo and can only be changed on that
        /// object.
        /// </summary>
        public bool RecordDocumentVersionHistory {
            get { return this.ServerProjectInfo.RecordDocumentVersionHistory; }
        }
        public bool StrictSubLangMatching {
            get { return this.ServerProjectInfo.StrictSubLangMatching; }
            set { this.ServerProjectInfo.StrictSubLangMatching = value; }
        }
        /// <summary>
        /// True if the ServerProjectDocumentHistoryItems property has been set.
        /// </summary>
        public bool DocumentHistoryIsSet { get; private set; }
        /// <summary>
        /// Set to true by the EMailHistoryItems setter and never set back to false.
        /// </summary>
        public bool EMailHistoryIsSet { get; private set; }
        /// <summary>
        /// True if the ServerProjectPackageInformation has been set.
        /// </summary>
        public bool PackageInformationIsSet { get; private set; }

        public ServerProjectUserInfoCollection ServerProjectUsers { get; set; }
        public ServerProjectAutoAssignInfoCollection AutoAssignInfo { get; set; }
        public ServerProjectTranslationDocInfoCollection2 Documents { get; set; }
        public ServerProjectTranslationDocInfoCollection2 OriginalDocuments { get; set; }
        public ServerProjectTranslationDocInfoCollection2 DeletedDocuments { get; set; }
        public HeavyResourceInfoCollection ServerProjectTMs { get; set; }
        public HeavyResourceInfoCollection ServerProjectTBs { get; set; }
        public HeavyResourceInfoCollection ServerProjectRDs { get; set; }
        public ServerProjectResourceInfoCollection ServerProjectResources { get; set; }
        /// <summary>
        /// Assigning any value, null included, sets DocumentHistoryIsSet, so the flag tells whether
        /// the history was supplied, not whether it is non-null.
        /// </summary>
        public DocumentHistoryData ServerProjectDocumentHistoryItems {
            get { return serverProjectDocumentHistoryItems; }
            set {
                serverProjectDocumentHistoryItems = value;
                DocumentHistoryIsSet = true;
            }
        }
        public EMailHistoryInfoCollection EMailHistoryItems
        {
            get { return eMailHistoryItems; }
            set
            {
                eMailHistoryItems = value;
                EMailHistoryIsSet = true;
            }
        }

        /// <summary>
        /// Unlike the two history properties, assigning the event log records no IsSet flag.
        /// </summary>
        public EventLogEntryCollection EventLogEntries {
            get { return eventLogEntries; }
            set { eventLogEntries = value; }
        }

        private ServerHandoffInfo serverHandoffInformation;
        private ServerProjectSourceConnectionInfo sourceConnectionInfo;
        private MasterProjectInfo masterProjectInfo;

        /// <summary>
        /// Assigning this, even to null, sets PackageInformationIsSet.
        /// </summary>
        public ServerHandoffInfo ServerHandoffInformation
        {
            get { return serverHandoffInformation; }
            set { 
                serverHandoffInformation = value;
                PackageInformationIsSet = true;
            }
        }

        public TMEntryMetadata TMDefaultMetaValues { get; set; }
        public NotificationSettings NotificationSettings { get; set; }
        public ServerPackageOptions PackageHubSettings { get; set; }

        public ServerProjectSourceConnectionInfo SourceConnectionInfo {
            get { return sourceConnectionInfo; }
            set { sourceConnectionInfo = value; }
        }

        /// <summary>
        /// True whenever a source connection object is present, whether it came from the
        /// constructor or the setter; ReferenceEquals ignores any overloaded equality on the type.
        /// </summary>
        public bool IsSourceConnected
        {
            get { return !Object.ReferenceEquals(sourceConnectionInfo, null); }
        }
        /// <summary>
        /// No setter, so the master project link can only come from the
        /// ServerProjectDataForManagement passed to the constructor.
        /// </summary>
        public MasterProjectInfo MasterProjectInfo {
            get { return masterProjectInfo; }
        }
        // We cannot (don't want to) marshal URLs across net connections,
        // this is set afterwards on the client.
        public string ServerUrl { get; set; }

        /// <summary>
        /// Name and SourceLangCode only read from ServerProjectInfo, while ClientID, ProjectID,
        /// Domain and Subject also write straight through to it.
        /// </summary>
        public string Name {
            get { return this.ServerProjectInfo.Name; }
        }

        public string ClientID {
            get { return this.ServerProjectInfo.ClientID; }
            set { this.ServerProjectInfo.ClientID = value; }
        }

        public string ProjectID {
            get { return this.ServerProjectInfo.ProjectID; }
            set { this.ServerProjectInfo.ProjectID = value; }
        }

        public string Domain {
            get { return this.ServerProjectInfo.Domain; }
            set { this.ServerProjectInfo.Domain = value; }
        }

        public string Subject {
            get { return this.ServerProjectInfo.Subject; }
            set { this.ServerProjectInfo.Subject = value; }
        }

        public string SourceLangCode {
            get { return this.ServerProjectInfo.SourceLangCode; }
        }

        /// <summary>
        /// Copies the five sync fields into a new client object, and returns null for a null input.
        /// </summary>
        private ClientSPLTConnectedProjectInfo convertLTConnectedInfo(SPLTConnectedProjectInfo spLTConnectedProjectInfo) {
            if (spLTConnectedProjectInfo == null) {
                return null;
            }
            return new ClientSPLTConnectedProjectInfo() {
                LastSyncSucceeded = spLTConnectedProjectInfo.LastSyncSucceeded,
                LastSyncTime = spLTConnectedProjectInfo.LastSyncTime,
                Origin = spLTConnectedProjectInfo.Origin,
                ProjectId = spLTConnectedProjectInfo.ProjectId,
                ProjectName = spLTConnectedProjectInfo.ProjectName
            };
        }
    }
}
