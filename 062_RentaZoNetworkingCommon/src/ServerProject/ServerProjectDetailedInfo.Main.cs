using System;
using RentaZo.TranslationMemory.Common;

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
        public ServerProjectUserInfoCollection ServerProjectUsers { get => Users; set => Users = value; }
        public TMEntryMetadata TMDefaultMetaValues { get => TMMetaDefaultValues; set => TMMetaDefaultValues = value; }
        public string ServerURL;
    }
}
