/*
 * Works out the client and server product versions for a project-management compatibility check,
 * preferring version strings set in ClientDevConfig and otherwise using the activated main product
 * version and the version ClientSessionManager reports for the server address. CheckCompatibility
 * passes both versions with the requested operation to PMCompatibilityVersionChecker, while
 * MajorVersionsAreTheSame compares only their Major numbers. Each method repeats the same lookup
 * steps on its own.
 */
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.Project.Services;
using RentaZo.Security;
using Bridarix.Utils;

namespace RentaZo.Project.ServerProject
{
    internal static class PMCompatibilityVersionCheckerInClient
    {
        public static PMCompatibilityVersionChecker.CheckResult CheckCompatibility(
                                                                    string serverAddress,
                                                                    PMCompatibilityVersionChecker.Operation operation)
        {
            RentaZoVersion clientProductVersion = null;
            RentaZoVersion serverProductVersion = null;
            // An empty override is skipped, and if TryParse yields null for a set override, the
            // null check below still falls back to the activated product version.
            if (!string.IsNullOrEmpty(ClientDevConfig.Instance.ClientVersionForPMCrossCompatibilityCheck))
                clientProductVersion = RentaZoVersion.TryParse(ClientDevConfig.Instance.ClientVersionForPMCrossCompatibilityCheck);
            if (clientProductVersion == null)
                clientProductVersion = ActivationHandler.GetMainProductVersion();
            if (!string.IsNullOrEmpty(ClientDevConfig.Instance.ServerVersionForPMCrossCompatibilityCheck))
                serverProductVersion = RentaZoVersion.TryParse(ClientDevConfig.Instance.ServerVersionForPMCrossCompatibilityCheck);
            // The server's version is asked for only when no override parsed, so an override never
            // needs a server session.
            if (serverProductVersion == null)
                serverProductVersion = ClientSessionManager.Instance.GetServerVersion(serverAddress);
            return PMCompatibilityVersionChecker.CheckCompatibility(
                                                                    clientProductVersion,
                                                                    serverProductVersion,
                                                                    operation);
        }

        public static bool MajorVersionsAreTheSame(string serverAddress, out int clientMajorVersion, out int serverMajorVersion)
        {
            RentaZoVersion clientProductVersion = null;
            RentaZoVersion serverProductVersion = null;
            if (!string.IsNullOrEmpty(ClientDevConfig.Instance.ClientVersionForPMCrossCompatibilityCheck))
                clientProductVersion = RentaZoVersion.TryParse(ClientDevConfig.Instance.ClientVersionForPMCrossCompatibilityCheck);
            if (clientProductVersion == null)
                clientProductVersion = ActivationHandler.GetMainProductVersion();
            if (!string.IsNullOrEmpty(ClientDevConfig.Instance.ServerVersionForPMCrossCompatibilityCheck))
                serverProductVersion = RentaZoVersion.TryParse(ClientDevConfig.Instance.ServerVersionForPMCrossCompatibilityCheck);
            if (serverProductVersion == null)
                serverProductVersion = ClientSessionManager.Instance.GetServerVersion(serverAddress);
            // Both out values are filled before the comparison, so the caller gets the two majors
            // whatever the result; for example, client 12 and server 11 returns false with 12 and
            // 11.
            clientMajorVersion = clientProductVersion.Major;
            serverMajorVersion = serverProductVersion.Major;
            return clientProductVersion.Major == serverProductVersion.Major;
        }
    }
}
