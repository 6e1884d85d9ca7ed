/*
 * Looks up a CG connection by id on a given server through its main config manager, and shows a
 * warning box when the connection is not available.
 */
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	public static class CGConnectionChecker
	{
		public static bool TryGetCGConnection(string serverAddress, System.Guid connectionId, out CGConnectionInfo connectionInfo)
		{
			var serverMainConfigManager = RemotingObjectFactory.GetServerMainConfigManager(serverAddress);
			connectionInfo = serverMainConfigManager.GetCGConnection(connectionId);
			// A null result from the server means no connection with that id, and the method
			// returns false with connectionInfo set to null.
			return connectionInfo != null;
		}

		public static void DisplayMessageUnavailable()
		{
			MessageBox.Show(RentaZoResourceManager.Instance.GetString("CMSGateway.NonExistantConnection.Message"),
				RentaZoResourceManager.Instance.GetString("CMSGateway.NonExistantConnection.Title"),
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation);
		}
	}
}
