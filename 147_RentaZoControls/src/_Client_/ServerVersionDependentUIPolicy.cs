/*
 * Decides whether a server-dependent layout rule applies by comparing its minimum version with the
 * connected server's version. When the URL refers to this computer, the local product version is
 * used instead.
 */
using RentaZo.Activator.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.WCFCommunication;
using System.ServiceModel;

namespace RentaZo.Controls._Client_ {

  public class ServerVersionDependentUIPolicy : ICompatibleUIPolicy {

    private readonly RentaZoVersion serverVersion;

    public ServerVersionDependentUIPolicy(RentaZoVersion serverVersion) {
      this.serverVersion = serverVersion;
    }

    public static ServerVersionDependentUIPolicy CreateFromServerUrl(string serverUrl) {
      RentaZoVersion version = null;
      if(Common.Defines.IsMyComputerUrl(serverUrl)) {
        version = ActivationHandler.GetMainProductVersion();
      } else {
        version = RentaZo.Security.ClientSessionManager.Instance.GetServerVersion(serverUrl);
      }
      return new ServerVersionDependentUIPolicy(version);
    }

    public bool IsMatch(LayoutFactoryRuleItem controlVersion) {
      ServerDependentUIVersion serverDependentQueryVersion = controlVersion as ServerDependentUIVersion;
      // Expects a ServerDependentUIVersion; any other rule item makes the as cast yield null, and
      // this member access then throws.
      return serverDependentQueryVersion.Version.IsMinimumRequirementMetBy(serverVersion);
    }
  }
}
