/*
 * Decides whether the CMS Gateway can be used for a server URL and shows the standard warning when
 * it cannot.
 */
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common;
using RentaZo.Security;

namespace RentaZo.Project.ServerProject.CMSGateway
{
  public static class CGServiceChecker
  {
    public static bool IsCMSGatewayAvailable(string serverUrl)
    {
      // The && chain short-circuits, so the version check and the remote configuration call run
      // only if the earlier conditions pass.
      return !Defines.IsMyComputerUrl(serverUrl)
             && ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.CMSGateway, serverUrl)
             && RemotingObjectFactory.GetServerMainConfigManager(serverUrl).IsCMSGatewayEnabled();
    }

    public static void DisplayMessageUnavailable()
    {
      MessageBox.Show(RentaZoResourceManager.Instance.GetString("CMSGateway.NotAvailable.Message"),
                      RentaZoResourceManager.Instance.GetString("CMSGateway.NotAvailable.Title"),
                      MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }
  }
}
