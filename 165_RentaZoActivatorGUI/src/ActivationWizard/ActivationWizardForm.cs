// The activation wizard (held by no part of the first commit; written from its callers in 120: RentaZoApp,
// RentaZoAppLevelCommandHandler, ConnectServerProjectWorker, ProjectDocument). The activation checks stay in
// force: a serial is stored only when the activator accepts it, and a licence from a server only when the
// server grants one.
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;

namespace RentaZo.ActivatorGUI.ActivationWizard
{
	public class ActivationWizardForm : Form
	{
		private enum WizardMode { Basic, ChangeSerial, ConnectProject }

		private readonly WizardMode mode;
		private readonly Label lblStatus = new Label { Dock = DockStyle.Top, Height = 40 };
		private readonly TextBox txtName = new TextBox(), txtCompany = new TextBox(), txtSerial = new TextBox();
		private ActLicenseFromServerControl serverPage;

		/// <summary>Shows the product, its edition and whether it is activated when the wizard opens.</summary>
		public bool ShowProdOnLoad { get; set; }

		public static ActivationWizardForm CreateForBasicMode() => new ActivationWizardForm(WizardMode.Basic);

		/// <summary>Opens on the stored serial, to be replaced.</summary>
		public static ActivationWizardForm CreateForChangeSerial() => new ActivationWizardForm(WizardMode.ChangeSerial);

		/// <summary>Gets the licence from the server of an online project (serverAddress names it to the user).</summary>
		public static ActivationWizardForm CreateForConnectProject(string serverAddress)
		{
			ActivationWizardForm form = new ActivationWizardForm(WizardMode.ConnectProject);
			form.lblStatus.Text = serverAddress;
			return form;
		}

		private ActivationWizardForm(WizardMode mode)
		{
			this.mode = mode;
			Text = "Activation";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(480, 340);
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
			Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button btnNext = new Button { Text = mode == WizardMode.ConnectProject ? "Next" : "Activate" };
			btnNext.Click += onNext;
			buttons.Controls.AddRange(new Control[] { btnCancel, btnNext });
			CancelButton = btnCancel;
			if (mode == WizardMode.ConnectProject)
			{
				serverPage = new ActLicenseFromServerControl { Dock = DockStyle.Fill };
				Controls.Add(serverPage);
			}
			else
			{
				TableLayoutPanel page = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
				page.Controls.AddRange(new Control[] { new Label { Text = "Licensed to" }, txtName, new Label { Text = "Company" }, txtCompany,
					new Label { Text = "Serial number" }, txtSerial });
				Controls.Add(page);
				if (mode == WizardMode.ChangeSerial && ActivationHandler.IsInitialized)
				{
					SerialNumber stored = new SerialNumber();
					ActivationHandler.GetSerialInfo(stored);
					txtName.Text = stored.LicensedTo;
					txtCompany.Text = stored.CompanyName;
				}
			}
			Controls.Add(buttons);
			Controls.Add(lblStatus);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (ShowProdOnLoad && ActivationHandler.IsInitialized)
				lblStatus.Text = ActivationHandler.GetMainProductName() + ": " +
					RentaZoEditionTranslator.GetEditionString(ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client)));
		}

		/// <summary>
		/// Offers a serial ("part1-part2-part3-part4") to the activator and stores it only when the activator
		/// accepts it. Returns whether it was accepted.
		/// </summary>
		public bool TryActivate(string licensedTo, string companyName, string serial)
		{
			string[] parts = (serial ?? "").Trim().Split('-');
			if (parts.Length != 4 || !ActivationHandler.IsInitialized)
				return false;
			SerialNumber serialNumber = new SerialNumber(licensedTo, companyName, parts[0], parts[1], parts[2], parts[3], 0);
			if (!ActivationHandler.IsSerialValid(serialNumber))
				return false;
			ActivationHandler.SetSerialInfo(serialNumber);
			return true;
		}

		private void onNext(object sender, EventArgs e)
		{
			bool activated;
			if (mode == WizardMode.ConnectProject)
			{
				activated = serverPage.TryConnectToServer();
				if (activated)
				{
					ClientCALManager.Instance.TryGetCALLicense(false);
					activated = ClientCALManager.Instance.LicenseInUse;
				}
			}
			else
				activated = TryActivate(txtName.Text, txtCompany.Text, txtSerial.Text);
			if (activated)
			{
				DialogResult = DialogResult.OK;
				return;
			}
			lblStatus.Text = RentaZoResourceManager.Instance.GetString("ActivationWizard.NeedActivtion.Caption");
		}
	}
}
