/*
 * A panel where the user picks one of three project document types, turns participant
 * communication on or off and sets three plugin-disabling boxes. The constructor asks the server
 * for two codes, greys out the communication box or the web-translation choice when a code is
 * zero, and then preselects the no-web desktop type. Changing the type or the communication box
 * raises OptionsChanged, while the plugin boxes raise nothing and are only read through their
 * properties. The owner reads the choices through the bool properties once CanApply or
 * ConfigurationOK confirms that a type is selected.
 */
namespace RentaZo.Project
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Text;
	using System.Threading;

	using RentaZo.Common;
	using RentaZo.Controls;

	using Bridarix.Utils.GUI;
using RentaZoLocalized = RentaZo.Common.RentaZoLocalizedAttribute;

	[RentaZoLocalized]
	public class NspConnectivityControl : UserControl
	{
		private System.Windows.Forms.CheckBox cbEnableComm;
		private GradientPanel gradientPanel3;
		private System.Windows.Forms.Label label10;
		private RadioButton rbLiveDocuments;
		private RadioButton rbDesktopDocumentsNoWeb;
		private System.ComponentModel.IContainer components;
		private GradientPanel gradientPanel1;
		private System.Windows.Forms.Label label1;
		private RadioButton rbDesktopDocumentsWithWeb;
		private System.Windows.Forms.CheckBox cbDisableRemoteTMPlugins;
		private System.Windows.Forms.CheckBox cbDisableTerminologyPlugins;
		private System.Windows.Forms.CheckBox cbDisableMachineTranslationPlugins;
		private GradientPanel gradientPanel2;
		private System.Windows.Forms.Label label2;
		/// <summary>
		/// Backing delegate for OptionsChanged; it is null while no handler is attached, so every
		/// raise checks it first.
		/// </summary>
		private EventHandler _optionsChanged = null;
		private string serverUrl;

		/// <summary>
		/// Fired when the user changes the project type or the communication option.
		/// </summary>
		public event EventHandler OptionsChanged
		{
			// Lock-free add: read the delegate, build a combined one, and swap it in only if the
			// field still holds what was read; if another thread swapped first, CompareExchange
			// returns that newer value and the loop retries from it.
			add
			{
				EventHandler current = _optionsChanged;
				EventHandler already;
				do
				{
					already = current;
					EventHandler wanted = (EventHandler)Delegate.Combine(already, value);
					current = Interlocked.CompareExchange<EventHandler>(ref _optionsChanged, wanted, already);
				} while (current != already);
			}
			// Same retry loop as add, but with Delegate.Remove; removing a handler that isn't
			// attached leaves the list unchanged.
			remove
			{
				EventHandler current = _optionsChanged;
				EventHandler already;
				do
				{
					already = current;
					EventHandler wanted = (EventHandler)Delegate.Remove(already, value);
					current = Interlocked.CompareExchange<EventHandler>(ref _optionsChanged, wanted, already);
				} while (current != already);
			}
		}

		public NspConnectivityControl(string serverAddress)
		{
			this.InitializeComponent();
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			this.serverUrl = serverAddress;

			// choosing web translation is disabled by globally turning off fileless communication
			if (RentaZo.Common.Application.AuthCodeHandler.GetServerAuthCode(4000, serverAddress) == 0)
			{
				// The box starts unchecked, so setting Checked to false raises no CheckedChanged,
				// and EnableComm is therefore set directly to keep it matching the box.
				this.cbEnableComm.Enabled = this.cbEnableComm.Checked = false;
				this.EnableComm = false;
			}
			else
			{
				this.cbEnableComm.Enabled = true;
			}

			// choosing web translation is disabled by turning off some licenselike option
			if (RentaZo.Common.Application.AuthCodeHandler.GetServerAuthCode(5010, serverAddress) == 0)
			{
				this.rbDesktopDocumentsWithWeb.Enabled = false;
			}
			else
			{
				this.rbDesktopDocumentsWithWeb.Enabled = true;
			}

			this.rbDesktopDocumentsNoWeb.Enabled = this.rbLiveDocuments.Enabled = true;
			// Checking this runs onProjectTypeChanged, but no handler can be attached while the
			// constructor runs, so OptionsChanged reaches nobody here.
			this.rbDesktopDocumentsNoWeb.Checked = true;
		}

		/// <summary>
		/// Wired to all three radio buttons; a switch fires CheckedChanged on both the old and the
		/// new button, so subscribers hear OptionsChanged twice per switch.
		/// </summary>
		void onProjectTypeChanged(object sender, EventArgs e)
		{
			if (this._optionsChanged != null)
				this._optionsChanged(this, null);
		}

		private void cbEnableComm_CheckedChanged(object sender, System.EventArgs e)
		{
			this.EnableComm = this.cbEnableComm.Checked;
			if (_optionsChanged != null)
				this._optionsChanged(this, null);
		}

		public bool CanApply
		{
			get
			{
				return this.rbDesktopDocumentsNoWeb.Checked ||
					this.rbLiveDocuments.Checked ||
					this.rbDesktopDocumentsWithWeb.Checked;
			}
		}

		/// <summary>
		/// Unlike CanApply, reading this with no type selected shows a modal warning before it
		/// returns false.
		/// </summary>
		public bool ConfigurationOK
		{
			get
			{
				string captionText = RentaZoResourceManager.Instance.GetString("ServerProject.CreateValidationProblemCaption");

				if (!(rbLiveDocuments.Checked || rbDesktopDocumentsNoWeb.Checked || rbDesktopDocumentsWithWeb.Checked))
				{
					string text = RentaZoResourceManager.Instance.GetString("ServerProject.SelectProjectType");
					MessageBox.Show(this, text, captionText, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return false;
				}

				return true;
			}
		}

		public bool EnableComm { get; private set; }

		public bool LiveDocsProject { get { return this.rbLiveDocuments.Checked; } }

		public bool DesktopDocsProjectNoWebAccess { get { return this.rbDesktopDocumentsNoWeb.Checked; } }

		public bool DesktopDocsProjectWithWebAccess { get { return this.rbDesktopDocumentsWithWeb.Checked; } }

		public bool MTPluginsDisabled { get { return this.cbDisableMachineTranslationPlugins.Checked; } }

		public bool TBPluginsDisabled { get { return this.cbDisableTerminologyPlugins.Checked; } }

		public bool TMPluginsDisabled { get { return this.cbDisableRemoteTMPlugins.Checked; } }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbEnableComm = new System.Windows.Forms.CheckBox();
			this.gradientPanel3 = new RentaZo.Controls.GradientPanel();
			this.label10 = new System.Windows.Forms.Label();
			this.rbLiveDocuments = new System.Windows.Forms.RadioButton();
			this.rbDesktopDocumentsNoWeb = new System.Windows.Forms.RadioButton();
			this.gradientPanel1 = new RentaZo.Controls.GradientPanel();
			this.label1 = new System.Windows.Forms.Label();
			this.rbDesktopDocumentsWithWeb = new System.Windows.Forms.RadioButton();
			this.cbDisableRemoteTMPlugins = new System.Windows.Forms.CheckBox();
			this.cbDisableTerminologyPlugins = new System.Windows.Forms.CheckBox();
			this.cbDisableMachineTranslationPlugins = new System.Windows.Forms.CheckBox();
			this.gradientPanel2 = new RentaZo.Controls.GradientPanel();
			this.label2 = new System.Windows.Forms.Label();
			this.gradientPanel3.SuspendLayout();
			this.gradientPanel1.SuspendLayout();
			this.gradientPanel2.SuspendLayout();
			this.SuspendLayout();
			//
			// cbEnableComm
			//
			this.cbEnableComm.Location = new System.Drawing.Point(2, 135);
			this.cbEnableComm.Name = "cbEnableComm";
			this.cbEnableComm.Size = new System.Drawing.Size(672, 20);
			this.cbEnableComm.TabIndex = 4;
			this.cbEnableComm.Text = "Project participants can communicate when online";
			this.cbEnableComm.UseVisualStyleBackColor = true;
			this.cbEnableComm.CheckedChanged += new System.EventHandler(this.cbEnableComm_CheckedChanged);
			//
			// gradientPanel3
			//
			this.gradientPanel3.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
			this.gradientPanel3.BackStartColor = System.Drawing.Color.White;
			this.gradientPanel3.Controls.Add(this.label10);
			this.gradientPanel3.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.ForwardDiagonal;
			this.gradientPanel3.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.gradientPanel3.Location = new System.Drawing.Point(2, 107);
			this.gradientPanel3.Name = "gradientPanel3";
			this.gradientPanel3.Size = new System.Drawing.Size(672, 24);
			this.gradientPanel3.TabIndex = 43;
			//
			// label10
			//
			this.label10.BackColor = System.Drawing.Color.Transparent;
			this.label10.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label10.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label10.Location = new System.Drawing.Point(0, 0);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(672, 24);
			this.label10.TabIndex = 0;
			this.label10.Text = "Communication";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// rbLiveDocuments
			//
			this.rbLiveDocuments.Location = new System.Drawing.Point(5, 32);
			this.rbLiveDocuments.Name = "rbLiveDocuments";
			this.rbLiveDocuments.Size = new System.Drawing.Size(371, 20);
			this.rbLiveDocuments.TabIndex = 1;
			this.rbLiveDocuments.TabStop = true;
			this.rbLiveDocuments.Text = "&Server documents";
			this.rbLiveDocuments.UseVisualStyleBackColor = true;
			this.rbLiveDocuments.CheckedChanged += new System.EventHandler(this.onProjectTypeChanged);
			//
			// rbDesktopDocumentsNoWeb
			//
			this.rbDesktopDocumentsNoWeb.Location = new System.Drawing.Point(5, 53);
			this.rbDesktopDocumentsNoWeb.Name = "rbDesktopDocumentsNoWeb";
			this.rbDesktopDocumentsNoWeb.Size = new System.Drawing.Size(371, 19);
			this.rbDesktopDocumentsNoWeb.TabIndex = 2;
			this.rbDesktopDocumentsNoWeb.TabStop = true;
			this.rbDesktopDocumentsNoWeb.Text = "&Desktop documents (no web translation)";
			this.rbDesktopDocumentsNoWeb.UseVisualStyleBackColor = true;
			this.rbDesktopDocumentsNoWeb.CheckedChanged += new System.EventHandler(this.onProjectTypeChanged);
			//
			// gradientPanel1
			//
			this.gradientPanel1.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
			this.gradientPanel1.BackStartColor = System.Drawing.Color.White;
			this.gradientPanel1.Controls.Add(this.label1);
			this.gradientPanel1.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.ForwardDiagonal;
			this.gradientPanel1.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.gradientPanel1.Location = new System.Drawing.Point(2, 3);
			this.gradientPanel1.Name = "gradientPanel1";
			this.gradientPanel1.Size = new System.Drawing.Size(672, 24);
			this.gradientPanel1.TabIndex = 44;
			//
			// label1
			//
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(672, 24);
			this.label1.TabIndex = 0;
			this.label1.Text = "Documents in project";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// rbDesktopDocumentsWithWeb
			//
			this.rbDesktopDocumentsWithWeb.Location = new System.Drawing.Point(5, 74);
			this.rbDesktopDocumentsWithWeb.Name = "rbDesktopDocumentsWithWeb";
			this.rbDesktopDocumentsWithWeb.Size = new System.Drawing.Size(371, 19);
			this.rbDesktopDocumentsWithWeb.TabIndex = 3;
			this.rbDesktopDocumentsWithWeb.TabStop = true;
			this.rbDesktopDocumentsWithWeb.Text = "Desktop documents with &web translation";
			this.rbDesktopDocumentsWithWeb.UseVisualStyleBackColor = true;
			this.rbDesktopDocumentsWithWeb.CheckedChanged += new System.EventHandler(this.onProjectTypeChanged);
			//
			// cbDisableRemoteTMPlugins
			//
			this.cbDisableRemoteTMPlugins.AutoSize = true;
			this.cbDisableRemoteTMPlugins.Location = new System.Drawing.Point(3, 242);
			this.cbDisableRemoteTMPlugins.Name = "cbDisableRemoteTMPlugins";
			this.cbDisableRemoteTMPlugins.Size = new System.Drawing.Size(222, 17);
			this.cbDisableRemoteTMPlugins.TabIndex = 56;
			this.cbDisableRemoteTMPlugins.Text = "Disable remote translation memory plugins";
			this.cbDisableRemoteTMPlugins.UseVisualStyleBackColor = true;
			//
			// cbDisableTerminologyPlugins
			//
			this.cbDisableTerminologyPlugins.AutoSize = true;
			this.cbDisableTerminologyPlugins.Location = new System.Drawing.Point(3, 219);
			this.cbDisableTerminologyPlugins.Name = "cbDisableTerminologyPlugins";
			this.cbDisableTerminologyPlugins.Size = new System.Drawing.Size(153, 17);
			this.cbDisableTerminologyPlugins.TabIndex = 55;
			this.cbDisableTerminologyPlugins.Text = "Disable terminology plugins";
			this.cbDisableTerminologyPlugins.UseVisualStyleBackColor = true;
			//
			// cbDisableMachineTranslationPlugins
			//
			this.cbDisableMachineTranslationPlugins.AutoSize = true;
			this.cbDisableMachineTranslationPlugins.Location = new System.Drawing.Point(3, 196);
			this.cbDisableMachineTranslationPlugins.Name = "cbDisableMachineTranslationPlugins";
			this.cbDisableMachineTranslationPlugins.Size = new System.Drawing.Size(191, 17);
			this.cbDisableMachineTranslationPlugins.TabIndex = 54;
			this.cbDisableMachineTranslationPlugins.Text = "Disable machine translation plugins";
			this.cbDisableMachineTranslationPlugins.UseVisualStyleBackColor = true;
			//
			// gradientPanel2
			//
			this.gradientPanel2.BackEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(175)))), ((int)(((byte)(180)))), ((int)(((byte)(210)))));
			this.gradientPanel2.BackStartColor = System.Drawing.Color.White;
			this.gradientPanel2.Controls.Add(this.label2);
			this.gradientPanel2.GradientMode = RentaZo.Controls.GradientPanel.GradientModes.ForwardDiagonal;
			this.gradientPanel2.GradientOrientation = System.Windows.Forms.Orientation.Horizontal;
			this.gradientPanel2.Location = new System.Drawing.Point(0, 168);
			this.gradientPanel2.Name = "gradientPanel2";
			this.gradientPanel2.Size = new System.Drawing.Size(676, 24);
			this.gradientPanel2.TabIndex = 53;
			//
			// label2
			//
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label2.Location = new System.Drawing.Point(0, 0);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(676, 24);
			this.label2.TabIndex = 0;
			this.label2.Text = "Confidentiality measures";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// NspConnectivityControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbDisableRemoteTMPlugins);
			this.Controls.Add(this.cbDisableTerminologyPlugins);
			this.Controls.Add(this.cbDisableMachineTranslationPlugins);
			this.Controls.Add(this.gradientPanel2);
			this.Controls.Add(this.rbDesktopDocumentsWithWeb);
			this.Controls.Add(this.gradientPanel1);
			this.Controls.Add(this.rbDesktopDocumentsNoWeb);
			this.Controls.Add(this.rbLiveDocuments);
			this.Controls.Add(this.cbEnableComm);
			this.Controls.Add(this.gradientPanel3);
			this.Name = "NspConnectivityControl";
			this.Size = new System.Drawing.Size(676, 268);
			this.gradientPanel3.ResumeLayout(false);
			this.gradientPanel1.ResumeLayout(false);
			this.gradientPanel2.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
