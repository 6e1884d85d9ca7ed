/*
 * Property-name keys for server-to-server messages that carry a project GUID as held on the master
 * and on the slave.
 */
namespace RentaZo.Security.Client.DesktopApi
{
    public static class ServerToServerCustomMessagePropertyNames
    {
        public static readonly string ServerProjectGuidOnMaster = "ServerProjectGuidOnMaster";
        public static readonly string ServerProjectGuidOnSlave = "ServerProjectGuidOnSlave";
    }
}
