using System;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.Common.ServerProject
{
    /// <summary>
    /// A server project with its users and resources, as the server sends it for checkout and
    /// management. (Documents and the content-source connection of the protobuf layout come with
    /// their document types.)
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
    }
}
