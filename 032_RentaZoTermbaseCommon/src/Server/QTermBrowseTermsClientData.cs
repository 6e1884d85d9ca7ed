// Missing from the first commit (no part holds it): a parameter/result data class of IServerTermbaseManager's
// operations. No built caller reads its members.
using System;
using System.Collections.Generic;

namespace RentaZo.Termbase.Common.Server
{
    [Serializable]
    public class QTermBrowseTermsClientData
    {
        // Registered with the protobuf model under these names (167).
        public int Permission;
        public TBGlobalInfo TBGlobalInfo;
        public List<TBFilter> Filters;
        public Guid DefaultFilterGuid;
        public bool HasTopic, IsTBCorrupt, DoesTermBaseExists, HasRequestedGlobalPermission;
        public string ProfileBrowseTermBaseSettingsXml;
        public List<UserDetail> AssignableUsers;
    }
}
