// The activation window (held by no part of the first commit; written from its callers in 120: RentaZoApp,
// RentaZoAppLevelCommandHandler): shows the product, its edition and whether a serial is stored, and opens the
// activation wizard or asks for the change of serial. It grants nothing itself.
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.ActivatorGUI.ActivationWizard;
using RentaZo.Common.Activation;

namespace RentaZo.ActivatorGUI
{
	public class RentaZoActivationForm : Form
	{
		private readonly bool openWizardOnLoad;
		private readonly Label lblInfo = new Label { Dock = DockStyle.Fill };

		/// <summary>The user asked to change the serial: the caller starts that once this window is closed.</summary>
		public bool ShowChangeSerialAfterClose { get; private set; }

		public RentaZoActivationForm(bool openWizardOnLoad)
		{
			this.openWizardOnLoad = openWizardOnLoad;
			Text = "Activation";
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(440, 200);
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
			Button btnClose = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
			Button btnChangeSerial = new Button { Text = "Change serial", AutoSize = true };
			Button btnActivate = new Button { Text = "Activate...", AutoSize = true };
			btnChangeSerial.Click += (s, e) => { ShowChangeSerialAfterClose = true; Close(); };
			btnActivate.Click += (s, e) => openWizard();
			buttons.Controls.AddRange(new Control[] { btnClose, btnChangeSerial, btnActivate });
			CancelButton = btnClose;
			Controls.Add(lblInfo);
			Controls.Add(buttons);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			showState();
			if (openWizardOnLoad)
				BeginInvoke((Action)openWizard);
		}

		private void openWizard()
		{
			using (ActivationWizardForm wizard = ActivationWizardForm.CreateForBasicMode())
				wizard.ShowDialog(this);
			showState();
		}

		private void showState()
		{
			if (!ActivationHandler.IsInitialized)
				return;
			lblInfo.Text = ActivationHandler.GetMainProductName() + "\n" +
				RentaZoEditionTranslator.GetEditionString(ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.Client))) + "\n" +
				(ActivationHandler.IsSerialStored() ? "" : "No serial number is stored.");
		}
	}
}
