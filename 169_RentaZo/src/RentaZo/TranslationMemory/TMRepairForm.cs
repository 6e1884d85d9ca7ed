/*
 * Runs a three-step repair wizard, with one page control for each step hosted in a tab control
 * whose tab strip is shrunk to buttons one pixel high. Each page implements ITMRepairControl.
 * selectTab gives the page the shared controller and the form's Cancel and Continue buttons, then
 * fills the header and message from the page. Continue asks the current page whether it may
 * advance, and closes the form on the last step. OnClosing lets the form close only while the
 * relevant button is enabled.
 */
namespace RentaZo.TranslationMemory
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Resources;
	using System.Text;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Security;

	using MQCO = RentaZo.Common.Localizer.ControlLocalizer;
	using RentaZo.Common;
	using RentaZo.Controls;
	using RentaZo.TMEngineWrapper;
	using RentaZo.TranslationMemory.Common;

	public class TMRepairForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The one controller shared by every page through SetEnv; pages store their results on it,
		/// as the first page does with the dump file name.
		/// </summary>
		private readonly TMRepairController repairController;

		public TMRepairForm (TMRepairController repairController)
		{
			this.repairController = repairController;

			InitializeComponent ();
			// Localization must follow InitializeComponent so that the controls whose texts it
			// sets already exist.
			MQCO.Instance.SetAllTexts (Assembly.GetExecutingAssembly (), this);
			addTabPages ();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.horizontalLineTM1 = new RentaZo.TranslationMemory.HorizontalLineTM();
			this.lblHeader = new System.Windows.Forms.Label();
			this.btnContinue = new System.Windows.Forms.Button();
			this.lblMessage = new System.Windows.Forms.Label();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// horizontalLineTM1
			// 
			this.horizontalLineTM1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.horizontalLineTM1.Location = new System.Drawing.Point(0, 200);
			this.horizontalLineTM1.Name = "horizontalLineTM1";
			this.horizontalLineTM1.Size = new System.Drawing.Size(496, 4);
			this.horizontalLineTM1.TabIndex = 0;
			// 
			// lblHeader
			// 
			this.lblHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblHeader.Font = new System.Drawing.Font("Verdana", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lblHeader.Location = new System.Drawing.Point(4, 4);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(488, 24);
			this.lblHeader.TabIndex = 1;
			this.lblHeader.Text = "Step 0 - Translation memory repair wizard";
			// 
			// btnContinue
			// 
			this.btnContinue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnContinue.Location = new System.Drawing.Point(182, 212);
			this.btnContinue.Name = "btnContinue";
			this.btnContinue.Size = new System.Drawing.Size(96, 24);
			this.btnContinue.TabIndex = 2;
			this.btnContinue.Text = "C&ontinue >>";
			this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
			// 
			// lblMessage
			// 
			this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lblMessage.Location = new System.Drawing.Point(68, 28);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(424, 52);
			this.lblMessage.TabIndex = 3;
			this.lblMessage.Text = "This wizard will guide you through the translation memory repair process.";
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Appearance = System.Windows.Forms.TabAppearance.Buttons;
			this.tabControl.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
			this.tabControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.tabControl.ItemSize = new System.Drawing.Size(0, 1);
			this.tabControl.Location = new System.Drawing.Point(0, 80);
			this.tabControl.Multiline = true;
			this.tabControl.Name = "tabControl";
			this.tabControl.Padding = new System.Drawing.Point(0, 0);
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(496, 120);
			this.tabControl.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tabControl.TabIndex = 4;
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(284, 212);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(96, 24);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(386, 212);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(96, 24);
			this.btnHelp.TabIndex = 6;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// TMRepairForm
			// 
			this.AcceptButton = this.btnContinue;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(494, 242);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.lblMessage);
			this.Controls.Add(this.btnContinue);
			this.Controls.Add(this.lblHeader);
			this.Controls.Add(this.horizontalLineTM1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TMRepairForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Translation memory repair wizard";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TMRepairForm_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Closing is allowed on the last page while Continue is enabled, or on any page while
		/// Cancel is enabled; otherwise it is cancelled. The index test in the second check holds
		/// for every selected index, so that check reduces to Cancel being enabled. A page that
		/// disables both buttons therefore blocks the close box and Escape as well.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if (tabControl.SelectedIndex == tabControl.TabPages.Count - 1 && btnContinue.Enabled) {
				base.OnClosing (e);
				return;
			}
			if (tabControl.SelectedIndex <= tabControl.TabPages.Count - 1 && btnCancel.Enabled) {
				base.OnClosing (e);
				return;
			}
			e.Cancel = true;
			base.OnClosing (e);
		}

		private void addTabPages()
		{
			// Array slots must match tab page indexes, because selectTab and btnContinue_Click use
			// the tab control's SelectedIndex to pick the page.
			tpControlArray = new TMRepairForm.ITMRepairControl[3];

			{
				TMRepairInitData uc = new TMRepairInitData ();

				uc.Dock = DockStyle.Fill;
				tabControl.TabPages.Add (new TabPage ());
				tabControl.TabPages[0].Controls.Add (uc);
				tpControlArray[0] = uc;
			}
			{
				TMRepairDump uc = new TMRepairDump ();

				uc.Dock = DockStyle.Fill;
				tabControl.TabPages.Add(new TabPage());
				tabControl.TabPages[1].Controls.Add(uc);
				tpControlArray[1] = uc;
			}
			{
				TMRepairReindex uc = new TMRepairReindex ();

				uc.Dock = DockStyle.Fill;
				tabControl.TabPages.Add(new TabPage());
				tabControl.TabPages[2].Controls.Add(uc);
				tpControlArray[2] = uc;
			}
			// Without this call the first page would never get SetEnv, and its button and
			// controller fields would stay unset.
			selectTab (0);
		}


		/// <summary>
		/// SetEnv runs on every visit before the page is shown, so each page sets up the Continue
		/// button for itself. The step resource string is formatted with tabIndex + 1, so index 1
		/// shows step 2, followed by " - " and the page caption.
		/// </summary>
		private void selectTab(int tabIndex)
		{
			tpControlArray[tabIndex].SetEnv (repairController, btnCancel, btnContinue);
			tabControl.SelectedIndex = tabIndex;

			String text;

			text = RentaZoResourceManager.Instance.GetString ("TMRepair.Step");
			text = String.Format (text, tabIndex + 1);
			text += " - " + tpControlArray[tabIndex].PageCaption;

			lblHeader.Text = text;
			lblMessage.Text = tpControlArray[tabIndex].PageMessage;

			// With three pages, index 2 relabels Continue as Finish. The label is never set back
			// because the wizard only moves forward.
			if (tabIndex + 1 == tpControlArray.Length) {
				btnContinue.Text = RentaZoResourceManager.Instance.GetString ("TMRepair.Finish");
			}
		}

		/// <summary>
		/// A page that refuses keeps the wizard where it is. On the last page, Close passes
		/// OnClosing because Continue is still enabled there.
		/// </summary>
		private void btnContinue_Click(object sender, System.EventArgs e)
		{
			if (!tpControlArray[tabControl.SelectedIndex].CanContinue ()) {
				return;
			}
			if (tabControl.SelectedIndex == tabControl.TabPages.Count - 1) {
				Close();
				return;
			}

			selectTab (tabControl.SelectedIndex + 1);
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp(AppDefines.HelpFileName, "Repair_resource3.html");
		}

		private void TMRepairForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is set in InitializeComponent, so F1 reaches the form even when a child
			// control has focus.
			if (e.KeyData == Keys.F1) {
				btnHelp_Click(null, null);
			}
		}

		/// <summary>
		/// Contract for each wizard page: its caption and message for the header, the environment
		/// it is given on display, and a check run before the wizard advances.
		/// </summary>
		public interface ITMRepairControl
		{
			string PageMessage { get; }
			string PageCaption { get; }
			void SetEnv (TMRepairController repairController, System.Windows.Forms.Button btnCancel, System.Windows.Forms.Button btnContinue);
			bool CanContinue ();
		}

		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.Button btnContinue;
		private RentaZo.TranslationMemory.HorizontalLineTM horizontalLineTM1;
		private System.Windows.Forms.Label lblMessage;
		private System.Windows.Forms.TabControl tabControl;
		private TMRepairForm.ITMRepairControl[] tpControlArray;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnHelp;
		private System.ComponentModel.Container components;
	}
}
