namespace RentaZo.Networking.Common.ServerConfig
{
    /// <summary>
    /// The server's configuration as its data access and business logic read it (one per process).
    /// In no part of the first commit: written from its callers (238's and this part's
    /// DBConnectionManager). The server program that loads it is not in the first commit; its host
    /// sets the values.
    /// </summary>
    public partial class ServerConfig
    {
        private static readonly ServerConfig instance = new ServerConfig();

        public static ServerConfig Instance
        {
            get { return instance; }
        }

        /// <summary>The connection string of the server's SQL database.</summary>
        public string SQLConnectionString { get; set; }

        /// <summary>The folder of the server's project data (a server project's handoff data under its name; IServerConfig's ProjectDataPath).</summary>
        public string ProjectDataPath { get; set; }

        /// <summary>The address clients connect to, as applied by the server (the server URL in notification mails).</summary>
        public string ClientConnectAddressApplied { get; set; }

        /// <summary>The permission cache's size (entries) and the percent of it dropped when it is full (237's CachingAuthorizationModule builds its PermissionCache on them).</summary>
        public int PermissionCacheSize { get; set; }

        public int PermissionCacheDecrementPercent { get; set; }

        /// <summary>The mail server and sender of the server's notification mails (237's NotificationUtils and EmailSender read them).</summary>
        public EmailConfig EmailConfig { get; set; } = EmailConfig.CreateDefault();

        /// <summary>The most hits sent back to a client for one lookup, and whether LSC lookup is on (IServerConfig's; 237's ServerCorpusManager caps its corpus lookups with them).</summary>
        public int MaxNumberOfTMHitsReturnedToClient { get; set; }

        public bool EnableLSCLookup { get; set; }

        /// <summary>The connect timeout (seconds) of the server's remoting channels (ServerRemotingHelper.CreateChannel).</summary>
        public int RemotingShortTimeoutSec { get; set; }
    }
}
