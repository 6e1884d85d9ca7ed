using System;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common.Data;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A server project with its users and resources, as the server sends it for checkout and
    /// management.
    /// </summary>
    [Serializable]
    public class ServerProjectDetailedInfo
    {
        public ServerProjectInfo ServerProjectInfo;
        public ServerProjectUserInfoCollection Users = new ServerProjectUserInfoCollection();
        public HeavyResourceInfo[] TMs;
        public HeavyResourceInfo[] TBs;
        public HeavyResourceInfo[] RDs;
        public ServerProjectResourceInfo[] Resources;
        public TMEntryMetadata TMMetaDefaultValues;
        public DateTime ResourceLastChangedTimestamp;
        public ServerProjectSourceConnectionInfo SourceConnectionInfo;
        // The older document list (its protobuf registration sits beside this type's; the newer ServerProjectDataForManagement carries Collection2).
        public OldServerProjectTranslationDocInfoCollection Documents = new OldServerProjectTranslationDocInfoCollection();
        public OldServerProjectTranslationDocInfoCollection DeletedDocuments = new OldServerProjectTranslationDocInfoCollection();
        public RentaZo.CoreStructures.ChangeTrackingDocumentSettings ChangeTrackingSettings;

        // The older server's names (237's ServerProjectManager, which fills the details it sends): the same members under their
        // current names, and the address clients connect to the server at.
        public ServerProjectUserInfoCollection ServerProjectUsers { get => Users; set { Users = value; ServerProjectUsersIsSet = true; } }
        [field: OptionalField] public bool ServerProjectUsersIsSet { get; private set; }
        public TMEntryMetadata TMDefaultMetaValues { get => TMMetaDefaultValues; set => TMMetaDefaultValues = value; }
        [OptionalField] public string ServerURL;

        // The older server's change-tracking lists (237's ServerProjectManager and ServerProjectModificationJob fill and read them):
        // the project's TMs, TBs and corpora, documents and light resources as the server's data access lists them, with what changed
        // since they were read, and the documents' recent history. A list left null was not sent (not to be changed); *IsSet tells so. Optional in the
        // serialised form, so details without them still load.
        [OptionalField] private HeavyResourceInfoCollection serverProjectTMs;
        [OptionalField] private HeavyResourceInfoCollection serverProjectTBs;
        [OptionalField] public HeavyResourceInfoCollection ServerProjectRDs;
        [OptionalField] public ServerProjectTranslationDocInfoCollection ServerProjectTranslationDocs;
        [OptionalField] public System.Collections.Generic.List<ServerProjectResourceInfo> ServerProjectResources;
        [OptionalField] public DocumentHistoryInfoCollection ServerProjectDocumentHistory;
        // The older record's list of the light resource types whose assignment the client changed (237's ServerProjectModificationJob
        // hands it to 238's ApplyServerProjectLightResourceChanges); null or empty when none changed.
        [OptionalField] public System.Collections.Generic.List<string> ChangedResources;

        public HeavyResourceInfoCollection ServerProjectTMs { get => serverProjectTMs; set { serverProjectTMs = value; ServerProjectTMsIsSet = true; } }
        public HeavyResourceInfoCollection ServerProjectTBs { get => serverProjectTBs; set { serverProjectTBs = value; ServerProjectTBsIsSet = true; } }
        [field: OptionalField] public bool ServerProjectTMsIsSet { get; private set; }
        [field: OptionalField] public bool ServerProjectTBsIsSet { get; private set; }
        // The older record's flag (160's NewServerProjectForm reads it): the client has set the document list it sends
        // (ServerProjectTranslationDocs, null until then).
        public bool TranslationDocsIsSet => ServerProjectTranslationDocs != null;

        /// <summary>
        /// (The older member; written from its caller, 237's ServerProjectTranslationDocImportOnServerController, which names the
        /// documents it imports into a server project as a local project names them: ProjectDocument.UniqueDocumentName.) The
        /// name itself when no document of the project holds it (in the given target language unless langIndependent, or in any
        /// when no language is given), else the first free numbered name among all the documents ("Intro1", "Intro2"). A server
        /// project holds translation documents only: the document type is not looked at.
        /// </summary>
        public string UniqueDocumentName(Type documentType, string originalName, bool langIndependent, string targetLang)
        {
            System.Collections.Generic.List<string> clashing = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> allNames = new System.Collections.Generic.List<string>();
            if (ServerProjectTranslationDocs != null)
                foreach (ServerProjectTranslationDocInfo document in ServerProjectTranslationDocs)
                {
                    allNames.Add(document.Name);
                    if (langIndependent || targetLang == null || document.TargetLangCode == targetLang)
                        clashing.Add(document.Name);
                }
            if (RentaZo.Common.Utils.NameHelper.GetUniqueName(originalName, clashing.ToArray()) == originalName)
                return originalName;
            return RentaZo.Common.Utils.NameHelper.GetUniqueName(originalName, allNames.ToArray());
        }
    }
}
