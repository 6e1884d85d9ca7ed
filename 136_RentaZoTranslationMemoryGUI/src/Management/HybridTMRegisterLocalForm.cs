/*
 * A modal dialog that collects a folder path and returns it through NGTMPath with DialogResult.OK.
 * Register stays disabled until the text box names an existing directory. On click, the folder's
 * last name segment must equal the name passed to the constructor, and the folder must directly
 * contain "db.rox"; otherwise the red error label appears and Register is disabled until the text
 * changes again. The link instead closes with OK and a null NGTMPath after a Yes answer, so
 * callers must check NGTMPath as well as the result.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Utils.Gui.CommonControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.TranslationMemory.GUI.Management
{
	public class HybridTMRegisterLocalForm : Form
	{
		/// <summary>
		/// oldTMName is the folder name the chosen path must end in; Register starts disabled and
		/// the error label hidden.
		/// </summary>
		public HybridTMRegisterLocalForm(string oldTMName)
		{
			this.InitializeComponent();
			base.Name = "HybridTMRegisterLocalForm";
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			this.oldTMName = oldTMName;
			this.imageInformationIcon.Image = SystemIcons.Information.ToBitmap();
			base.CancelButton = this.buttonCancel;
			this.buttonRegister.Enabled = false;
			this.labelError.Visible = false;
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
			{
				// Cancelling leaves the text box unchanged; setting its text raises TextChanged,
				// which re-evaluates Register.
				folderBrowserDialog.SelectedPath = AppPreferences.Instance.TMPath;
				folderBrowserDialog.ShowNewFolderButton = false;
				if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
				{
					this.textBoxPath.Text = folderBrowserDialog.SelectedPath;
				}
			}
		}

		private void buttonRegister_Click(object sender, EventArgs e)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(this.textBoxPath.Text);
			// Name is the last path segment, e.g. "C:\TMs\Legal" gives "Legal", compared
			// case-sensitively with oldTMName.
			string name = directoryInfo.Name;
			if (this.oldTMName != name)
			{
				this.labelError.Visible = true;
				this.buttonRegister.Enabled = false;
				return;
			}
			// Only top-level file names are listed, so a "db.rox" inside a subfolder does not
			// count; the match is case-sensitive.
			string[] array = Enumerable.ToArray<string>(Enumerable.Select<string, string>(Directory.GetFiles(this.textBoxPath.Text), new Func<string, string>((string file) => Path.GetFileName(file))));
			if (!Enumerable.Contains<string>(array, "db.rox"))
			{
				this.labelError.Visible = true;
				this.buttonRegister.Enabled = false;
				return;
			}
			this.NGTMPath = this.textBoxPath.Text;
			base.DialogResult = DialogResult.OK;
			base.Close();
		}

		private void textBoxPath_TextChanged(object sender, EventArgs e)
		{
			// Only existence is checked here; the name and file checks wait for the click.
			if (string.IsNullOrEmpty(this.textBoxPath.Text) || !Directory.Exists(this.textBoxPath.Text))
			{
				this.buttonRegister.Enabled = false;
				return;
			}
			this.buttonRegister.Enabled = true;
		}

		private void buttonHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("register-hybrid-tm.html");
		}

		private void linkLabelRegisterAsOldTM_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string @string = RentaZoResourceManager.Instance.GetString("HeavyResources.HybridTMRegisterLocalForm.MessageBox.Text");
			string string2 = RentaZoResourceManager.Instance.GetString("HeavyResources.HybridTMRegisterLocalForm.MessageBox.Caption");
			if (MessageBox.Show(@string, string2, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				// A null path tells the caller to register without the NGTM folder.
				this.NGTMPath = null;
				base.DialogResult = DialogResult.OK;
				base.Close();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.imageInformationIcon = new PictureBox();
			this.labelInformation = new Label();
			this.textBoxPath = new TextBox();
			this.buttonBrowse = new Button();
			this.labelAboveTextBoxPath = new Label();
			this.buttonHelp = new Button();
			this.buttonCancel = new Button();
			this.buttonRegister = new Button();
			this.labelError = new Label();
			this.linkLabelRegisterAsOldTM = new HyperlinkLabel();
			((ISupportInitialize)this.imageInformationIcon).BeginInit();
			this.SuspendLayout();
			this.imageInformationIcon.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.imageInformationIcon.Location = new Point(18, 25);
			this.imageInformationIcon.Margin = new Padding(3, 4, 3, 4);
			this.imageInformationIcon.Name = "imageInformationIcon";
			this.imageInformationIcon.Size = new Size(59, 113);
			this.imageInformationIcon.TabIndex = 0;
			this.imageInformationIcon.TabStop = false;
			this.labelInformation.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.labelInformation.AutoSize = true;
			this.labelInformation.Location = new Point(82, 25);
			this.labelInformation.MaximumSize = new Size(570, 75);
			this.labelInformation.Name = "labelInformation";
			this.labelInformation.Size = new Size(504, 40);
			this.labelInformation.TabIndex = 2;
			this.labelInformation.Text = "The translation memory you are registering is an NGTM. To complete its registration, browse to the folder that has the NGTM part.";
			this.labelInformation.TextAlign = ContentAlignment.MiddleLeft;
			this.textBoxPath.Location = new Point(18, 129);
			this.textBoxPath.Margin = new Padding(3, 4, 3, 4);
			this.textBoxPath.Name = "textBoxPath";
			this.textBoxPath.Size = new Size(523, 27);
			this.textBoxPath.TabIndex = 3;
			this.textBoxPath.TextChanged += new EventHandler(this.textBoxPath_TextChanged);
			this.buttonBrowse.Location = new Point(553, 125);
			this.buttonBrowse.Margin = new Padding(3, 4, 3, 4);
			this.buttonBrowse.Name = "buttonBrowse";
			this.buttonBrowse.Size = new Size(93, 38);
			this.buttonBrowse.TabIndex = 4;
			this.buttonBrowse.Text = "Browse...";
			this.buttonBrowse.UseVisualStyleBackColor = true;
			this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
			this.labelAboveTextBoxPath.Location = new Point(15, 102);
			this.labelAboveTextBoxPath.Name = "labelAboveTextBoxPath";
			this.labelAboveTextBoxPath.Size = new Size(619, 21);
			this.labelAboveTextBoxPath.TabIndex = 5;
			this.labelAboveTextBoxPath.Text = "Path to folder with NGTM part:";
			this.buttonHelp.Location = new Point(553, 228);
			this.buttonHelp.Margin = new Padding(3, 4, 3, 4);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new Size(93, 40);
			this.buttonHelp.TabIndex = 6;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.UseVisualStyleBackColor = true;
			this.buttonHelp.Click += new EventHandler(this.buttonHelp_Click);
			this.buttonCancel.Location = new Point(448, 228);
			this.buttonCancel.Margin = new Padding(3, 4, 3, 4);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(93, 40);
			this.buttonCancel.TabIndex = 7;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonRegister.Location = new Point(342, 228);
			this.buttonRegister.Margin = new Padding(3, 4, 3, 4);
			this.buttonRegister.Name = "buttonRegister";
			this.buttonRegister.Size = new Size(93, 40);
			this.buttonRegister.TabIndex = 8;
			this.buttonRegister.Text = "Register";
			this.buttonRegister.UseVisualStyleBackColor = true;
			this.buttonRegister.Click += new EventHandler(this.buttonRegister_Click);
			this.labelError.ForeColor = Color.Red;
			this.labelError.Location = new Point(15, 165);
			this.labelError.Name = "labelError";
			this.labelError.Size = new Size(619, 21);
			this.labelError.TabIndex = 9;
			this.labelError.Text = "This folder is not for the selected TM. Make sure you browse to the right NGTM folder.";
			this.linkLabelRegisterAsOldTM.AutoSize = true;
			this.linkLabelRegisterAsOldTM.LinkArea = new LinkArea(0, 37);
			this.linkLabelRegisterAsOldTM.LinkBehavior = LinkBehavior.NeverUnderline;
			this.linkLabelRegisterAsOldTM.Location = new Point(18, 192);
			this.linkLabelRegisterAsOldTM.Name = "linkLabelRegisterAsOldTM";
			this.linkLabelRegisterAsOldTM.Size = new Size(238, 25);
			this.linkLabelRegisterAsOldTM.TabIndex = 12;
			this.linkLabelRegisterAsOldTM.TabStop = true;
			this.linkLabelRegisterAsOldTM.Text = "Click here to register as classic TM";
			this.linkLabelRegisterAsOldTM.UseCompatibleTextRendering = true;
			this.linkLabelRegisterAsOldTM.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelRegisterAsOldTM_LinkClicked);
			base.AutoScaleDimensions = new SizeF(8f, 20f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(666, 295);
			base.Controls.Add(this.linkLabelRegisterAsOldTM);
			base.Controls.Add(this.labelError);
			base.Controls.Add(this.buttonRegister);
			base.Controls.Add(this.buttonCancel);
			base.Controls.Add(this.buttonHelp);
			base.Controls.Add(this.labelAboveTextBoxPath);
			base.Controls.Add(this.buttonBrowse);
			base.Controls.Add(this.textBoxPath);
			base.Controls.Add(this.labelInformation);
			base.Controls.Add(this.imageInformationIcon);
			base.Font = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Margin = new Padding(3, 4, 3, 4);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "HybridTMRegisterLocalForm";
			base.ShowIcon = false;
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Register an NGTM";
			((ISupportInitialize)this.imageInformationIcon).EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private string oldTMName;

		private IContainer components;

		private PictureBox imageInformationIcon;

		private Label labelInformation;

		private TextBox textBoxPath;

		private Button buttonBrowse;

		private Label labelAboveTextBoxPath;

		private Button buttonHelp;

		private Button buttonCancel;

		private Button buttonRegister;

		private Label labelError;

		private HyperlinkLabel linkLabelRegisterAsOldTM;

		public string NGTMPath { get; private set; }
	}
}
