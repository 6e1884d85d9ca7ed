// Asks a server for a client access licence (held by no part of the first commit; written from its callers: 120's
// RentaZoAppLevelCommandHandler and 165's CALConfigurationControl). The server decides: the form only shows the
// request and hands the server's answer (Result) to its caller; nothing is granted on the client's side.
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Common.Remoting;
using RentaZo.Licensing.Common;

namespace RentaZo.ActivatorGUI
{
	public class CALActivationForm : Form
	{
		public class RefreshLicenseParams
		{
			public string ServerUrl { get; }
			public bool ShowResult { get; }

			public RefreshLicenseParams(string serverUrl, bool showResult)
			{
				ServerUrl = serverUrl;
				ShowResult = showResult;
			}
		}

		private readonly string serverUrl;
		private readonly StringAndCrc activationData;

		/// <summary>The server's answer; null when the server could not be asked.</summary>
		public LicenseRequestResult Result { get; private set; }

		/// <param name="activationData">The data the server licenses; null for this computer's own.</param>
		public CALActivationForm(string serverUrl, StringAndCrc activationData)
		{
			this.serverUrl = serverUrl;
			this.activationData = activationData;
			Text = "Licence";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(360, 90);
			Controls.Add(new Label { Dock = DockStyle.Fill, Text = serverUrl, TextAlign = ContentAlignment.MiddleCenter });
			Controls.Add(new ProgressBar { Dock = DockStyle.Bottom, Style = ProgressBarStyle.Marquee });
		}

		protected override async void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			StringAndCrc data = activationData ?? ActivationHandler.GetLocalDataForCAL();
			try
			{
				Result = await Task.Run(() => RentaZo.Controls.RemotingObjectFactory.GetCALManager(serverUrl, RemotingGuiBehavior.NoGuiOnError).GetCALLicense(data));
				DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				MessageBox.Show(this, ex.Message, RentaZoResourceManager.Instance.GetString("MessageBox.Error.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				DialogResult = DialogResult.Cancel;
			}
		}

		/// <summary>
		/// Asks the server for a new licence for this computer and hands its answer to the client's licence manager.
		/// success: the licence is in use; rejectionReason: why not (null when the server could not be asked).
		/// </summary>
		public static void RefreshLicense(IWin32Window owner, RefreshLicenseParams parameters, out LicenseRequestRejectionReason? rejectionReason, out bool success)
		{
			rejectionReason = null;
			success = false;
			using (CALActivationForm form = new CALActivationForm(parameters.ServerUrl, null))
			{
				if (form.ShowDialog(owner) != DialogResult.OK)
					return;
				if (!form.Result.Success)
					rejectionReason = form.Result.RejectionReason;
				else if (ClientCALManager.Instance.ProcessServerResponse(parameters.ServerUrl, form.Result.ActivationData) is Guid licenseId && licenseId != Guid.Empty)
					success = true;
				else
					rejectionReason = ClientCALManager.Instance.GetLicenseNotAcceptedByClientReason();
			}
			if (parameters.ShowResult && !success)
				MessageBox.Show(owner, RentaZoResourceManager.Instance.GetString("LicenseRequestRejectionReason." + rejectionReason),
					RentaZoResourceManager.Instance.GetString("CALActivation.Result.Caption"), MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
