using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.CP.Common.MgtInterface;

namespace RentaZo.CP.Client.Controls.ConnectionProperties
{
	/// <summary>
	/// The import settings tab, shown for a connector that supports import settings. The
	/// connection the service keeps (ConnectionInfo) carries no import settings in this version,
	/// so the tab has nothing to check or write.
	/// Written from its caller (ConnectionPropertiesForm); no part holds it.
	/// </summary>
	public class ImportSettingsControl : UserControl, IConnectionPropertiesTab
	{
		public ImportSettingsControl(ConnectionInfo connectionInfo, IGetConnectorParams connectorParams)
		{
			Controls.Add(new Label { Text = "The connector reads its import settings from the repository.", Dock = DockStyle.Top, AutoSize = true });
		}

		public bool Validate(List<string> errorMessages)
		{
			return true;
		}

		public void Finish()
		{
		}
	}
}
