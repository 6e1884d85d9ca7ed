using RentaZo.Activator.Common;

namespace RentaZo.Networking.Common.ServerConfig
{
    /// <summary>
    /// What the server reports of itself (IServerConfig.GetServerInfo's AppServerInfo): written from 237's ServerTermbaseManager,
    /// which gives its termbase hits the server's terminology web address. The server's host sets the values.
    /// </summary>
    public partial class ServerConfig
    {
        /// <summary>The server's version, as it reports it to its clients.</summary>
        public RentaZoVersion ServerVersion { get; set; }

        /// <summary>The terminology (qTerm) web address of the server (IServerConfig.SetQTermWebAddress's).</summary>
        public string QTermWebAddress { get; set; }

        /// <summary>Whether the server runs in the cloud.</summary>
        public bool IsCloud { get; set; }

        public AppServerInfo GetServerInfo()
        {
            return new AppServerInfo(ServerVersion, QTermWebAddress, IsCloud);
        }
    }
}
