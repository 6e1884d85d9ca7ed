/*
 * Lists the callback addresses of the managed service and opens an editor dialog for the selected
 * one, reloading the list when the dialog returns OK. The constructor first compares the service's
 * API version with ServerSettingsMinVersion. If that check fails or throws, the form closes as
 * soon as it loads.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Activator.Common;

namespace RentaZo.CP.Client.Controls
{
	public partial class ServerSettingsForm : Form
	{
		public static RentaZoVersion ServerSettingsMinVersion
		{ 
			get
			{
				return new RentaZoVersion("0.9.1");
			}
		}

		public ServerSettingsForm()
		{
			InitializeComponent();

			try
			{
				if (checkServiceVersion())
				{
					listCallbackUrls();
				}
				else
				{
					MessageBox.Show("The version of Content Connector Service you are managing does not support changing callback addresses (it's supported from version 2.0.54).", "Warning", MessageBoxButtons.OK);
					// Closing is deferred to Load because the form has not been shown yet inside
					// the constructor.
					Load += (s, a) => Close();
				}
			}
			catch (Exception e)
			{
				ExceptionHandler.Instance.Process(e);
				Load += (s, a) => Close();
			}
		}

		private bool checkServiceVersion()
		{
			String serviceVersion = MgtManager.GetApiVersion();
			// Despite its name, this holds the service's parsed version, which is compared against
			// the fixed minimum.
			RentaZoVersion minVersion = RentaZoVersion.TryParse(serviceVersion);
			return ServerSettingsMinVersion.IsVersionEqualOrLess(minVersion);
		}

		private void listCallbackUrls()
		{
			lbCallbackUrls.Items.Clear();

			try
			{
				foreach (String url in MgtManager.ListCallbackUrls())
				{
					lbCallbackUrls.Items.Add(url);
				}
			}
			catch (Exception e)
			{
				ExceptionHandler.Instance.Process(e);
			}

			// Clearing the list drops the selection, so Edit waits for a new one.
			btnEdit.Enabled = false;
		}

		private void btnEdit_Click(object sender, EventArgs e)
		{
			// SelectedItem is non-null here only because the button is enabled just while an item
			// is selected.
			CallbackUrlUpdaterForm cuuf = new CallbackUrlUpdaterForm(lbCallbackUrls.SelectedItem.ToString());
			if (cuuf.ShowDialog() == DialogResult.OK)
			{
				listCallbackUrls();
			}
		}

		private void lbCallbackUrls_SelectedIndexChanged(object sender, EventArgs e)
		{
			btnEdit.Enabled = lbCallbackUrls.SelectedItems.Count != 0;
		}

	}
}
