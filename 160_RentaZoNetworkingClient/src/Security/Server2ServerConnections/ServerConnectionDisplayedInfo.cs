/*
 * Turns a server's user record and its optional certificate into display values: the user name,
 * the certificate's display name, a status text and the user's Sid.
 */
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security.Server2ServerConnections
{
    public class ServerConnectionDisplayedInfo
    {
        public string Name { get; private set; }
        public string Certificate { get; private set; }
        public string Status { get; private set; }
        public Sid UserSid { get; private set; }

        public ServerConnectionDisplayedInfo(UserInfo ServerUser, SlaveServerCertificate cert)
        {
            Name = ServerUser.UserName;
            // A null certificate leaves Certificate null instead of throwing.
            Certificate = cert?.DisplayName;
            // Disabled users show as "Not activated", all others as "Active".
            Status = ServerUser.Disabled ? "Not activated" : "Active";
            UserSid = ServerUser.Sid;
        }
    }
}
