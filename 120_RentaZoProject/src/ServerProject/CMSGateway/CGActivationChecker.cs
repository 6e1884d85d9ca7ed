/*
 * Answers licensing questions by asking the server auth-code provider for a code and treating a
 * result of 1 as licensed, and shows the matching warning boxes when a license is absent.
 */
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway
{
	public static class CGActivationChecker
	{
		public static bool HasCMSLicense(string serverAddress)
		{
			return ServerAuthCodeProvider.Instance.GetServerAuthCode(1160, serverAddress) == 1;
		}

		public static bool HasLicenseForCMSConnector(string serverAddress, CGConnectorInfo connector)
		{
			// A MemoWeb-licensed connector counts as licensed without any server query.
			if (connector.LicenseType == CGConnectorLicenseType.MemoWeb)
				return true;

			// WordPress is the only connector name with a license check here, and any other name
			// throws.
			switch (connector.Name)
			{
				case "WordPress":
					var result = ServerAuthCodeProvider.Instance.GetServerAuthCode(1161, serverAddress);
					return result == 1;
				default:
					throw new System.Exception("Unexpected case.");
			}
		}

		public static void DisplayMessageNoCMSLicense()
		{
			MessageBox.Show(RentaZoResourceManager.Instance.GetString("CMSGateway.NoCMSLicense.Message"),
				RentaZoResourceManager.Instance.GetString("CMSGateway.NoCMSLicense.Title"),
				MessageBoxButtons.OK,
				MessageBoxIcon.Exclamation);
		}

		public static void DisplayMessageNoCMSConnectorLicense(string connectorName)
		{
			// Only "WordPress" has a message, and any other connector name throws instead of
			// showing a box.
			switch (connectorName)
			{
				case "WordPress":
					MessageBox.Show(RentaZoResourceManager.Instance.GetString("CMSGateway.NoWordPressLicense.Message"),
						RentaZoResourceManager.Instance.GetString("CMSGateway.NoWordPressLicense.Title"),
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					break;
				default:
					throw new System.Exception("Unexpected case.");
			}
		}
	}
}
