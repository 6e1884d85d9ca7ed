using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.Project;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.EMailNotification;
using RentaZo.Networking.Common.PackageHub;
using RentaZo.Networking.Common.Security;
using RentaZo.Networking.Common.ServerProject.Package;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// Everything a project manager sees of a server project: settings, users, documents and
    /// resources. Like <see cref="ServerProjectDataForManagement"/>, but only flags whether deleted documents exist.
    /// </summary>
    [Serializable]
    public class ServerProjectDataForManagement2
    {
        public ServerProjectInfo ServerProjectInfo;
        public ServerProjectContentSourceConnectionInfo ContentSourceConnectionInfo;
        public ServerProjectUserInfo[] Users;
        public Dictionary<Guid, GroupInfo[]> UserGroupMap;
        public ServerProjectTranslationDocInfo2[] Documents;
        public bool HasDeletedDocuments;
        public HeavyResourceInfo[] TMs;
        public HeavyResourceInfo[] TBs;
        public HeavyResourceInfo[] RDs;
        public HeavyResourceInfo[] Muses;
        public ServerProjectResourceInfo[] Resources;
        public TMEntryMetadata TMMetaDefaultValues;
        public NotificationSettings NotificationSettings;
        public ServerPackageOptions PackageHubSettings;
        public MasterProjectInfo MasterProjectInfo;
        public ProjectMemberAutoAssignInfoForRoleAndLang[] AutoAssignInfo;
        public TimeZoneInfo TimeZoneInfo;
        public ServerProjectAutomationInfo AutomationInfo;
        public WebServiceCallbackSettings WebServiceCallbackSettings;
        public WeightConfig ProjectWeightConfig;
        public ChangeTrackingDocumentSettings ChangeTrackingSettings;
        public PreTransFilter PreTransResourceFilter;
        public PreTransSelectedMTPlugins PreTransSelectedMTPlugins;
        public PreTransSelectedAIQEProviders PreTransSelectedAIQEProviders;
        public ServerProjectPackageDetails[] PackageDetails;
    }
}
