using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.Controls;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject.Converters;
using RentaZo.Networking.Common.ServerProject.Models;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.TranslationMemory.Common;
using ProtoBuf;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Contains all the detailed information about a server project. It is meant to be passed
    /// from the server to the client and get back edited by the client only.
    /// </summary>
    public class ClientServerProjectDetailedInfo : ProjectInfoWithInternalID, IProjectInfo
    {
        #region Supplementary information
        /// <summary>
        /// Returns true if the information about the server project document history has been set.
        /// </summary>
        public bool DocumentHistoryIsSet { get; private set; }

        /// <summary>
        /// Returns true if the information about the server project email history has been set.
        /// </summary>
        public bool EMailHistoryIsSet { get; private set; }

        /// <summary>
        /// Returns true if the information about the server project archived email history has been set.
        /// </summary>
        public bool ArchivedEmailHistoryIsSet { get; private set; }

        public bool PackageInformationIsSet { get; private set; }
        #endregion

        public ClientServerProjectDetailedInfo(ServerProjectDataForManagement src)
        {
            ServerUrl = string.Empty;

            ServerProjectInfo = src.ServerProjectInfo;
            ServerProjectUsers = new ServerProjectUserInfoCollection(src.Users);
            ServerProjectUserGroupMap = src.UserGroupMap ?? new Dictionary<Guid, GroupInfo[]>();
            AutoAssignInfo = new ServerProjectAutoAssignInfoCollection(src.AutoAssignInfo);
            Documents = new ServerProjectTranslationDocInfoCollection2(src.Documents);
            using var wcopy = new MemoryStream();
            // Round-tripping the documents through protobuf gives OriginalDocuments objects
            // separate from Documents, so later edits to Documents leave the originals as they
            // were when received and can be compared against them.
            Serializer.Serialize(wcopy, Documents.ToDto());
            // The stream must be rewound after writing, or Deserialize reads from the end and gets
            // nothing.
            wcopy.Position = 0;

            // ToDictionary throws if two documents share a DocumentGuid, so the document
            // collection must hold each GUID once.
            OriginalDocuments = Serializer.Deserialize<ServerProjectTranslationDocInfoCollectionDto>(wcopy)
                .ToTranslationDocInfoCollection2().ToDictionary(d => d.DocumentGuid, d => d);

            HasDeletedDocuments = src.DeletedDocuments.Length > 0;
            DeletedDocuments = new ServerProjectTranslationDocInfoCollection2(src.DeletedDocuments);
            ServerProjectTMs = new ServerHeavyResourceInfoCollection(src.TMs);
            ServerProjectTBs = new ServerHeavyResourceInfoCollection(src.TBs);
            ServerProjectRDs = new ServerHeavyResourceInfoCollection(src.RDs);
            ServerProjectMuses = new ServerHeavyResourceInfoCollection(src.Muses);
            ServerProjectResources = new ServerProjectResourceInfoCollection(src.Resources);
            TMDefaultMetaValues = src.TMMetaDefaultValues;
            NotificationSettings = src.NotificationSettings;
            PackageHubSettings = src.PackageHubSettings;
            contentSourceConnectionInfo = src.ContentSourceConnectionInfo;
            masterProjectInfo = src.MasterProjectInfo;
            TimeZoneInfo = src.TimeZoneInfo ?? TimeZoneInfo.Local;
            AutomationInfo = src.AutomationInfo;
            WebServiceCallbackSettings = src.WebServiceCallbackSettings;
            ProjectWeightConfig = src.ProjectWeightConfig ?? WeightConfig.Default;
            ChangeTrackingSettings = src.ChangeTrackingSettings ?? ChangeTrackingDocumentSettings.Default;
            PreTransResourceFilter = src.PreTransResourceFilter;
            PreTransSelectedMTPlugins = src.PreTransSelectedMTPlugins;
            PreTransSelectedAIQEProviders = src.PreTransSelectedAIQEProviders;
            // This must stay after Documents and ServerProjectInfo are assigned, because package
            // detail setup reads both and tags documents with artificial package ids.
            PackageDetails = InitProjectPackageDetails(src.PackageDetails).ToList();
        }

        public ClientServerProjectDetailedInfo(ServerProjectDataForManagement2 src)
        {
            ServerUrl = string.Empty;

            ServerProjectInfo = src.ServerProjectInfo;
            ServerProjectUsers = new ServerProjectUserInfoCollection(src.Users);
            ServerProjectUserGroupMap = src.UserGroupMap ?? new Dictionary<Guid, GroupInfo[]>();
            AutoAssignInfo = new ServerProjectAutoAssignInfoCollection(src.AutoAssignInfo);
            Documents = new ServerProjectTranslationDocInfoCollection2(src.Documents);

            using var wcopy = new MemoryStream();
            Serializer.Serialize(wcopy, Documents.ToDto());
            wcopy.Position = 0;

            // Same deep copy as the other constructor; the copy is keyed by DocumentGuid, which
            // must be unique.
            OriginalDocuments = Serializer.Deserialize<ServerProjectTranslationDocInfoCollectionDto>(wcopy)
                .ToTranslationDocInfoCollection2().ToDictionary(d => d.DocumentGuid, d => d);
            // This source carries only a flag for deleted documents, so DeletedDocuments stays
            // empty here even when HasDeletedDocuments is true.
            HasDeletedDocuments = src.HasDeletedDocuments;
            DeletedDocuments = new ServerProjectTranslationDocInfoCollection2();
            ServerProjectTMs = new ServerHeavyResourceInfoCollection(src.TMs);
            ServerProjectTBs = new ServerHeavyResourceInfoCollection(src.TBs);
            ServerProjectRDs = new ServerHeavyResourceInfoCollection(src.RDs);
            ServerProjectMuses = new ServerHeavyResourceInfoCollection(src.Muses);
            ServerProjectResources = new ServerProjectResourceInfoCollection(src.Resources);
            TMDefaultMetaValues = src.TMMetaDefaultValues;
            NotificationSettings = src.NotificationSettings;
            PackageHubSettings = src.PackageHubSettings;
            contentSourceConnectionInfo = src.ContentSourceConnectionInfo;
            masterProjectInfo = src.MasterProjectInfo;
            TimeZoneInfo = src.TimeZoneInfo ?? TimeZoneInfo.Local;
            AutomationInfo = src.AutomationInfo;
            WebServiceCallbackSettings = src.WebServiceCallbackSettings;
            ProjectWeightConfig = src.ProjectWeightConfig ?? WeightConfig.Default;
            ChangeTrackingSettings = src.ChangeTrackingSettings ?? ChangeTrackingDocumentSettings.Default;
            PreTransResourceFilter = src.PreTransResourceFilter;
            PreTransSelectedMTPlugins = src.PreTransSelectedMTPlugins;
            PreTransSelectedAIQEProviders = src.PreTransSelectedAIQEProviders;
            // Must run last, after Documents and ServerProjectInfo are set, for the same reason as
            // in the other constructor.
            PackageDetails = InitProjectPackageDetails(src.PackageDetails).ToList();
        }

        private static string GetSdlPackageNameFromImportPath(string path)
        {
            // We want to trim the extension from the path so Path.GetFileNameWithoutExtension
            // will return the right value.
            //
            // Also: path might look like "$\ProjectDataDir\...\...\packageName.sdlppx".
            //       For this reason, we intentionally search for the extension starting from the right.
            path = path.Substring(0, path.LastIndexOf(".sdlppx", StringComparison.InvariantCultureIgnoreCase));

            return Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Returns the given package details, adding one header entry for the documents imported
        /// from a package that have no real package id. Each such document is tagged with that
        /// header's id, and the document-to-package map is filled so the tags can be reapplied.
        /// </summary>
        private IReadOnlyCollection<ServerProjectPackageDetails> InitProjectPackageDetails(
            IReadOnlyCollection<ServerProjectPackageDetails> originalPackageDetails)
        {
            // A null list is treated as empty, so the result is never null.
            originalPackageDetails ??= Array.Empty<ServerProjectPackageDetails>();

            if (!ServerProjectInfo.SDLStudioPackageProject)
                return originalPackageDetails;

            // Only documents that came from a package import but carry no OriginalPackageId are
            // grouped under the added header.
            ServerProjectTranslationDocInfo2[] fakeDocumentsForPackages = Documents
                .Where(doc => !doc.OriginalPackageId.HasValue && doc.IsSDLPackageDocument)
                .ToArray();

            if (!fakeDocumentsForPackages.Any())
                return originalPackageDetails;

            // I decided to only support project that have one sdl package file. This can be revisited later.
            string packageName = GetSdlPackageNameFromImportPath(fakeDocumentsForPackages.First().SourceFilePath);

            var packageHeader = new ServerProjectSDLPackageDetails
            {
                PackageId = Guid.NewGuid(),
                PackageName = packageName,
                ProjectName = ServerProjectInfo.Name,
                FileCount = fakeDocumentsForPackages.Length
            };

            foreach (ServerProjectTranslationDocInfo2 documentInfo in fakeDocumentsForPackages)
            {
                Guid packageId = packageHeader.PackageId;
                documentInfo.ArtificialPackageId = packageId;
                // Add throws on a repeated DocumentGuid, and this method is meant to run once per
                // instance. The map lets RefreshDocumentArtificialPackageIds restore the ids after
                // Documents is replaced.
                artificialDocumentPackageIds.Add(documentInfo.DocumentGuid, packageId);
            }

            // The added header always comes after the server-supplied details.
            return originalPackageDetails.Concat(new ServerProjectPackageDetails[] { packageHeader }).ToArray();
        }

        /// <summary>
        /// Leaves ServerProjectInfo null, so members that go through it throw until it is assigned.
        /// PackageDetails and the readonly settings fields stay null.
        /// </summary>
        public ClientServerProjectDetailedInfo()
        {
            ServerUrl = string.Empty;
            ServerProjectUsers = new ServerProjectUserInfoCollection();
            ServerProjectUserGroupMap = new Dictionary<Guid, GroupInfo[]>();
            Documents = new ServerProjectTranslationDocInfoCollection2();
            DeletedDocuments = new ServerProjectTranslationDocInfoCollection2();
            ServerProjectTMs = new ServerHeavyResourceInfoCollection();
            ServerProjectTBs = new ServerHeavyResourceInfoCollection();
            ServerProjectRDs = new ServerHeavyResourceInfoCollection();
            ServerProjectMuses = new ServerHeavyResourceInfoCollection();
            ServerProjectResources = new ServerProjectResourceInfoCollection();
            TMDefaultMetaValues = new TMEntryMetadata();
            NotificationSettings = new NotificationSettings();
        }

        #region Data to expose
        public ServerProjectInfo ServerProjectInfo { get; set; }

        /// <summary>
        /// If set, document version history will be recorded.
        /// </summary>
        public bool RecordDocumentVersionHistory => ServerProjectInfo.RecordDocumentVersionHistory;

        /// <summary>
        /// Used only in web service processing. Must not be used in the client-side logic.
        /// </summary>
        public bool StrictSubLangMatching
        {
            get => ServerProjectInfo.StrictSubLangMatching;
            set => ServerProjectInfo.StrictSubLangMatching = value;
        }

        /// <summary>
        /// Used only in web service processing. Must not be used in the client-side logic.
        /// </summary>
        public bool StrictSubLangMatchingLiveDocs
        {
            get => ServerProjectInfo.StrictSubLangMatchingLiveDocs;
            set => ServerProjectInfo.StrictSubLangMatchingLiveDocs = value;
        }

        /// <summary>
        /// Used only in web service processing. Must not be used in the client-side logic.
        /// </summary>
        public bool StrictSubLangMatchingTM
        {
            get => ServerProjectInfo.StrictSubLangMatchingTM;
            set => ServerProjectInfo.StrictSubLangMatchingTM = value;
        }

        public ServerProjectUserInfoCollection ServerProjectUsers { get; set; }
        public Dictionary<Guid, GroupInfo[]> ServerProjectUserGroupMap { get; set; }
        public ServerProjectAutoAssignInfoCollection AutoAssignInfo { get; set; }

        private ServerProjectTranslationDocInfoCollection2 documents;

        public ServerProjectTranslationDocInfoCollection2 Documents
        {
            get => documents;
            // The order matters: qualified names depend on the new relative path base, and
            // artificial package ids are restored from the map onto the new document objects.
            set
            {
                documents = value;
                RefreshRelativePathBase();
                RefreshDocumentArtificialPackageIds();
            }
        }

        /// <summary>
        /// The longest common source path of all documents; each document's qualified name is
        /// calculated relative to it.
        /// </summary>
        public string RelativePathBase { get; private set; }

        /// <summary>
        /// Call again after document source paths change, so the base and the qualified names stay
        /// consistent.
        /// </summary>
        public void RefreshRelativePathBase()
        {
            RelativePathBase = Documents.GetLongestCommonSourcePath();
            RefreshDocumentQualifiedNames();
        }

        /// <summary>
        /// Should only be called once relative path base is set.
        /// </summary>
        private void RefreshDocumentQualifiedNames()
        {
            foreach (ServerProjectTranslationDocInfo2 doc in Documents)
                doc.CalculateAndSetQualifiedName(RelativePathBase);
        }

        private readonly Dictionary<Guid, Guid> artificialDocumentPackageIds = new Dictionary<Guid, Guid>();

        private void RefreshDocumentArtificialPackageIds()
        {
            // Documents not in the map keep whatever ArtificialPackageId they already have.
            foreach (ServerProjectTranslationDocInfo2 doc in Documents)
            {
                if (artificialDocumentPackageIds.TryGetValue(doc.DocumentGuid, out Guid packageId))
                    doc.ArtificialPackageId = packageId;
            }
        }

        /// <summary>
        /// Original states of documents as they were when transferred to the client.
        /// This includes the document state as it is on the server and the where the code
        /// stores the original source language as well.
        /// <para>
        /// We need this to check whether user has made modifications to document state properties.
        /// </para>
        /// </summary>
        public Dictionary<Guid, ServerProjectTranslationDocInfo2> OriginalDocuments { get; set; }

        /// <summary>
        /// Gets whether has deleted documents on the server.
        /// </summary>
        public bool HasDeletedDocuments { get; }

        public ServerProjectTranslationDocInfoCollection2 DeletedDocuments { get; set; }

        public ServerHeavyResourceInfoCollection ServerProjectTMs { get; set; }
        public ServerHeavyResourceInfoCollection ServerProjectTBs { get; set; }
        public ServerHeavyResourceInfoCollection ServerProjectRDs { get; set; }
        public ServerHeavyResourceInfoCollection ServerProjectMuses { get; set; }
        public ServerProjectResourceInfoCollection ServerProjectResources { get; set; }

        private DocumentHistoryData serverProjectDocumentHistoryItems;
        public DocumentHistoryData ServerProjectDocumentHistoryItems
        {
            get => serverProjectDocumentHistoryItems;
            // Setting this, even to null, marks the document history as loaded, which tells a null
            // set by the server apart from a value that was never fetched.
            set
            {
                serverProjectDocumentHistoryItems = value;
                DocumentHistoryIsSet = true;
            }
        }

        private EMailHistoryInfoCollection eMailHistoryItems;

        public EMailHistoryInfoCollection EMailHistoryItems
        {
            get => eMailHistoryItems;
            // Setting this, even to null, marks the email history as loaded.
            set
            {
                eMailHistoryItems = value;
                EMailHistoryIsSet = true;
            }
        }

        private ArchivedEmailHistoryInfoCollection archivedEmailHistoryItems;

        public ArchivedEmailHistoryInfoCollection ArchivedEmailHistoryItems
        {
            get => archivedEmailHistoryItems;
            // Setting this, even to null, marks the archived email history as loaded.
            set
            {
                archivedEmailHistoryItems = value;
                ArchivedEmailHistoryIsSet = true;
            }
        }

        private AlertCollection alerts;

        public AlertCollection Alerts
        {
            get => alerts;
            set => alerts = value;
        }

        /// <summary>
        /// The project's event log as the server gives it; null until fetched (ServerProjectDocument's
        /// EnsureEventLogEntriesAreSet, for SPEventLogsViewModel). Written from its callers (no part holds it).
        /// </summary>
        public EventLogEntryCollection EventLogEntries { get; set; }

        private ServerHandoffInfo serverHandoffInformation;
        public ServerHandoffInfo ServerHandoffInformation
        {
            get => serverHandoffInformation;
            // Setting this, even to null, sets PackageInformationIsSet.
            set
            {
                serverHandoffInformation = value;
                PackageInformationIsSet = true;
            }
        }

        public TMEntryMetadata TMDefaultMetaValues { get; set; }

        /// <summary>
        /// Gets or sets the notification settings.
        /// </summary>
        public NotificationSettings NotificationSettings { get; set; }

        public ServerPackageOptions PackageHubSettings { get; set; }

        /// <summary>
        /// The Language Terminal data of an LT-connected project as the finance settings keep it
        /// (null for a project not connected; written from its callers, the finance settings and
        /// the availability calendar).
        /// </summary>
        public RentaZo.Controls.LTClientProjectInfo LTProjectInfo { get; set; }

        /// <summary>
        /// The sizes and prices of the project's assignments as the server last calculated them (null
        /// until calculated; written from its callers, ServerProjectDocument.UpdateCostCalculation and the
        /// finances pane).
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.LanguageTerminal.CostCalculationInfo CostCalculationInfo { get; set; }

        /// <summary>
        /// The project's users with their prices (null until fetched; written from its callers,
        /// ServerProjectDocument.EnsurePeopleAndPricesAreSet and the finances pane).
        /// </summary>
        public RentaZo.Networking.Common.ServerProject.LanguageTerminal.UserWithPrice[] UsersWithPricingStrategies { get; set; }

        /// <summary>
        /// The Language Terminal project this server project is linked to (null for a project not connected;
        /// written from its callers, the server finance and quoting models and the LT content sync job).
        /// </summary>
        public RentaZo.TranslationEnvironment.LTConnectedProjectInfo LTConnectedProjectInfo { get; set; }

        private ServerProjectContentSourceConnectionInfo contentSourceConnectionInfo;
        public ServerProjectContentSourceConnectionInfo ContentSourceConnectionInfo
        {
            get => contentSourceConnectionInfo;
            set => contentSourceConnectionInfo = value;
        }

        private MasterProjectInfo masterProjectInfo;
        public MasterProjectInfo MasterProjectInfo => masterProjectInfo;

        /// <summary>
        /// Falls back to the local time zone of the machine that builds the object when the source
        /// has none.
        /// </summary>
        public readonly TimeZoneInfo TimeZoneInfo;
        public readonly ServerProjectAutomationInfo AutomationInfo;
        public readonly WebServiceCallbackSettings WebServiceCallbackSettings;
        public readonly WeightConfig ProjectWeightConfig;
        public readonly ChangeTrackingDocumentSettings ChangeTrackingSettings;

        public string ServerUrl { get; set; }

        public PreTransFilter PreTransResourceFilter { get; set; }

        public PreTransSelectedMTPlugins PreTransSelectedMTPlugins { get; set; }

        public PreTransSelectedAIQEProviders PreTransSelectedAIQEProviders { get; set; }
        #endregion

        #region IProjectInfoBase Members
        public string Name => ServerProjectInfo.Name;
        public string ClientID { get => ServerProjectInfo.ClientID; set => ServerProjectInfo.ClientID = value; }
        public string ProjectID { get => ServerProjectInfo.ProjectID; set => ServerProjectInfo.ProjectID = value; }
        public string Domain { get => ServerProjectInfo.Domain; set => ServerProjectInfo.Domain = value; }
        public string Subject { get => ServerProjectInfo.Subject; set => ServerProjectInfo.Subject = value; }
        public string SourceLangCode => ServerProjectInfo.SourceLangCode;
        #endregion

        /// <summary>
        /// Always false here, even for projects that get package headers in PackageDetails.
        /// </summary>
        public bool IsPackageProject => false;

        public Guid ProjectGuid => ServerProjectInfo.Guid;

        /// <summary>
        /// Real package details plus at most one added header for imported package documents.
        /// </summary>
        public readonly List<ServerProjectPackageDetails> PackageDetails;
    }
}
