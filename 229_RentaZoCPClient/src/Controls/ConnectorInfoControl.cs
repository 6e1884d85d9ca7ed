using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RentaZo.CP.Connectors.Interfaces;
using Bridarix.Utils.Modules;

namespace RentaZo.CP.Client.Controls
{
	/// <summary>
	/// Represents a single plugin.
	/// </summary>

	public partial class ConnectorInfoControl : UserControl
	{
		private ConnectorDirector connectorDirector;

		/// <summary>
		/// Reads the connector info once, so later changes are not reflected.
		/// </summary>
		public ConnectorInfoControl( ConnectorDirector connectorDirector )
		{
			InitializeComponent();

			this.connectorDirector = connectorDirector;

			ConnectorInfo info = connectorDirector.GetConnectorInfo();

			lbName.Text = info.FriendlyName;
			btnOptions.Enabled = info.HasOptions;
			lbCopyright.Text = info.CopyRightText;

			cbEnabled.Enabled = false;

			// Directors that are not IModule keep the red "Not activated" label.
			IModule connectorModule = connectorDirector as IModule;
			if( connectorModule != null && connectorModule.IsActivated )
			{
				lbNotActivated.Visible = false;
			}

			// Without an icon the picture box stays empty.
			if( info.DisplayIcon != null )
			{
				pbPluginIcon.Image = info.DisplayIcon;
			}
		}

		private void btnOptions_Click( object sender, EventArgs e )
		{
			connectorDirector.ShowOptionsDialog( this.ParentForm );
		}
	}
}
