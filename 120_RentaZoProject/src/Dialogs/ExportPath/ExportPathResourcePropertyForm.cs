/*
 * Dialog that edits the name, description, read-only flag and file-or-folder rule type of an
 * export path rule resource. The constructor sets the title and locks controls according to the
 * show mode. InitControlsFromData fills the controls from the resource for existing resources, and
 * UpdateDataFromControls writes every field back. Each edit calls SetChanged, and
 * ValidateContentOnChange decides whether the current input is acceptable. ShareRemoveMode is
 * assigned after construction; it retitles Clone dialogs and selects the help page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Controls.ResFx;
using RentaZo.Common.ResFx;
using RentaZo.Project.ExportPath;
using RentaZo.Common;
using RentaZo.Utils.Gui;
using System.Reflection;
using Bridarix.Utils;
using RentaZo.Controls;
using System.Linq;

namespace RentaZo.Project.Dialogs.ExportPath
{
	/// <summary>
	/// <p>Property form for export path rule resources. This class is a subtype of LightResourcePropertyFormBase.</p>
	/// </summary>
	[DesignerCategory("Form")]
	public class ExportPathResourcePropertyForm : LightResourcePropertyFormBase
	{
        #region FormDesigner support
        private System.ComponentModel.IContainer components;

		public ExportPathResourcePropertyForm(ExportPathResourceInfo resInfo, CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string url, bool disableResourceLocationChange)
			: base("PathRules", resInfo, handleCommit, showMode, url, disableResourceLocationChange)
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// Matches the 50-character limit that ValidateContentOnChange checks.
			this.tbName.MaxLength = 50;
            this.tbDescription.MaxLength = 255;

			base.ResourceIcon = ResourceIconProvider.GetResourceIcon("PathRules");
			base.ResourceName = ResourceUI.GetResourceItemName("PathRules");

			// If this form is for creating a new resource...
			if (base.ShowMode == ShowModeEnum.New)
			{
				this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-New", "PathRules"); // "Create new ";
				// We don't allow making new readonly resources from the GUI
				cbReadOnly.Enabled = false;
			}
			// If we're cloning (possibly shared) resource
			else if (base.ShowMode == ShowModeEnum.Clone)
			{
				this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Clone", "PathRules"); // "Create a clone of the following ";
			}
			// If we display the properties of some resource
			else if (base.ShowMode == ShowModeEnum.Update)
			{
				this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Properties", "AllResources"); // "Properties of the following ";
			}
			// If we're readonly-showing
			else if( base.ShowMode==ShowModeEnum.Readonly )
			{
				// In Readonly mode the text fields and radio buttons are locked, but cbReadOnly is
				// not changed here.
				this.Text=ResourceUI.GetUIString( "BasicResourcePropertyForm", "DialogTitle-Properties", "AllResources" );
				this.tbName.ReadOnly=this.tbDescription.ReadOnly=true;
				this.rbFileRule.Enabled=this.rbFolderRule.Enabled=false;
			}
			// If we're importing a new one
			else if( base.ShowMode==ShowModeEnum.Import )
			{
				// Import keeps the name editable but fixes the rule type.
				this.Text=ResourceUI.GetUIString( "BasicResourcePropertyForm", "DialogTitle-ImportNew", "PathRules" ); // "Import new ";
				this.rbFileRule.Enabled=this.rbFolderRule.Enabled=false;
			}

			// Set the focus
			tbName.Focus();
		}

		public ShareRemoveModes ShareRemoveMode
		{
			set 
			{ 
				// None is accepted in every mode; any other value outside Clone throws, for
				// example Share in Update mode.
				if (this.ShowMode != ShowModeEnum.Clone && value != ShareRemoveModes.None)
				{
					throw new InvalidOperationException("Share/remove only applicable to clone show mode");
				}

				this.shareRemoveMode = value;

				// The value is stored in every mode, but only Clone dialogs are retitled.
				if (this.ShowMode == ShowModeEnum.Clone)
				{
					if (shareRemoveMode == ShareRemoveModes.None)
					{
						this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Clone", "PathRules"); //"Create a clone of the following ";
					}
					else if (shareRemoveMode == ShareRemoveModes.Remove)
					{
						this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Remove", "AllResources");
					}
					else if (shareRemoveMode == ShareRemoveModes.Share)
					{
						this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Share", "AllResources");
					}
				}
			}
		}
		#endregion  WinForms Designer generated code


		protected override void InitControlsFromData()
		{
			// Initialize dialog form with the given values
			if( this.ShowMode == ShowModeEnum.Update || this.ShowMode == ShowModeEnum.Clone || this.ShowMode==ShowModeEnum.Readonly || this.ShowMode==ShowModeEnum.Import)
			{
				this.tbName.Text = base.ResourceInfo.Name;
				this.tbDescription.Text = base.ResourceInfo.Description;
				this.cbReadOnly.Checked = base.ResourceInfo.IsReadonly;
				if(((ExportPathResourceInfo)base.ResourceInfo).RuleType==ExportPathResourceInfo.ExportPathRuleType.File)
					this.rbFileRule.Checked=true;
				else if(((ExportPathResourceInfo)base.ResourceInfo).RuleType==ExportPathResourceInfo.ExportPathRuleType.Folder)
					this.rbFolderRule.Checked=true;
				else
					throw new ApplicationException("Unhandled export path rule type.");
			}

			// The rule type cannot be changed when cloning or examining an existing resource.
			if (this.ShowMode == ShowModeEnum.Clone || this.ShowMode == ShowModeEnum.Update)
			{
				this.rbFileRule.Enabled = this.rbFolderRule.Enabled = false;
			}

			ResizeIcon();
		}


		protected override void UpdateDataFromControls()
		{
			base.ResourceInfo.Name = this.tbName.Text;
			base.ResourceInfo.Description = this.tbDescription.Text;
			base.ResourceInfo.IsReadonly = this.cbReadOnly.Checked;
			// ValidateContentOnChange returns false in the same case where neither button is
			// checked, which is the case that throws here.
			if(this.rbFileRule.Checked)
				((ExportPathResourceInfo)base.ResourceInfo).RuleType = ExportPathResourceInfo.ExportPathRuleType.File;
			else if(this.rbFolderRule.Checked)
				((ExportPathResourceInfo)base.ResourceInfo).RuleType = ExportPathResourceInfo.ExportPathRuleType.Folder;
			else
				throw new ApplicationException("Unhandled export path rule type.");
		}

		private void ContentChanged(object sender, System.EventArgs e)
		{
			SetChanged();
		}

		bool allowKey = false;
		/// <summary>
		/// For one key, KeyDown fires before KeyPress, so this field carries the KeyDown decision
		/// into the KeyPress handler.
		/// </summary>
		private void tbName_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			this.allowKey = FilenameFilter.OnKeyDown(e);
		}

		private void tbName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			this.allowKey = FilenameFilter.OnKeyPress(this.allowKey, e);
		}

		/// <summary>
		/// The empty-name check and the invalid-character check both trim the text first, so a
		/// name of only spaces is rejected as empty.
		/// </summary>
		protected override bool ValidateContentOnChange()
		{
			if(this.tbName.Text.Trim().Length==0)
				return false;

			if(TextTools.HasInvalidCharsOrReservedNames(this.tbName.Text.Trim()))
				return false;

			if(!this.rbFileRule.Checked && !this.rbFolderRule.Checked)
				return false;

			// Unlike the checks above, this one counts untrimmed text. For example, two leading
			// spaces plus 49 letters is 51 characters and is rejected.
			if( this.tbName.Text.Length>50)
				return false;
			
			return true;
		}

		protected override void OnShown( System.EventArgs e )
		{
			base.OnShown( e );
			this.tbName.Focus();
		}

		protected override void ShowHelp()
		{
			// Only Remove mode has its own help page; every other mode uses the base help.
			if (this.shareRemoveMode == ShareRemoveModes.Remove)
			{
				HelpHelper.ShowHelp("Remove-resource-from-server.html");
				return;
			}
			base.ShowHelp();
		}

		/// <summary>
		/// Switching from one radio button to the other fires both handlers, once for the unchecked
		/// button and once for the checked one.
		/// </summary>
		private void rbFileRule_CheckedChanged(object sender, EventArgs e)
		{
			SetChanged();
		}

		private void rbFolderRule_CheckedChanged(object sender, EventArgs e)
		{
			SetChanged();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.rbFolderRule = new System.Windows.Forms.RadioButton();
            this.rbFileRule = new System.Windows.Forms.RadioButton();
            this.cbReadOnly = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbDescription = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.lblFilter = new System.Windows.Forms.Label();
            this.pnlButtons.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtons
            // 
            this.pnlButtons.Location = new System.Drawing.Point(0, 228);
            this.pnlButtons.Size = new System.Drawing.Size(572, 36);
            // 
            // pnlTop
            // 
            this.pnlTop.Size = new System.Drawing.Size(556, 52);
            this.pnlTop.TabIndex = 2;
            // 
            // BCancel
            // 
            this.BCancel.Location = new System.Drawing.Point(338, 8);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new System.Drawing.Point(454, 8);
            // 
            // bOK
            // 
            this.bOK.Location = new System.Drawing.Point(222, 8);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 120F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.panel2, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.cbReadOnly, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.tbDescription, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.label2, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.tbName, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.lblFilter, 0, 1);
            this.tableLayoutPanel.Location = new System.Drawing.Point(8, 68);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 4;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 43F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(556, 153);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.rbFolderRule);
            this.panel2.Controls.Add(this.rbFileRule);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(123, 33);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(430, 44);
            this.panel2.TabIndex = 2;
            // 
            // rbFolderRule
            // 
            this.rbFolderRule.Location = new System.Drawing.Point(0, 24);
            this.rbFolderRule.Margin = new System.Windows.Forms.Padding(0);
            this.rbFolderRule.Name = "rbFolderRule";
            this.rbFolderRule.Size = new System.Drawing.Size(432, 20);
            this.rbFolderRule.TabIndex = 1;
            this.rbFolderRule.TabStop = true;
            this.rbFolderRule.Text = "Rule for fold&ers";
            this.rbFolderRule.UseVisualStyleBackColor = true;
            this.rbFolderRule.CheckedChanged += new System.EventHandler(this.rbFolderRule_CheckedChanged);
            // 
            // rbFileRule
            // 
            this.rbFileRule.Location = new System.Drawing.Point(0, 0);
            this.rbFileRule.Margin = new System.Windows.Forms.Padding(0);
            this.rbFileRule.Name = "rbFileRule";
            this.rbFileRule.Size = new System.Drawing.Size(429, 20);
            this.rbFileRule.TabIndex = 0;
            this.rbFileRule.TabStop = true;
            this.rbFileRule.Text = "Rule for &files";
            this.rbFileRule.UseVisualStyleBackColor = true;
            this.rbFileRule.CheckedChanged += new System.EventHandler(this.rbFileRule_CheckedChanged);
            // 
            // cbReadOnly
            // 
            this.cbReadOnly.Location = new System.Drawing.Point(120, 123);
            this.cbReadOnly.Margin = new System.Windows.Forms.Padding(0);
            this.cbReadOnly.Name = "cbReadOnly";
            this.cbReadOnly.Size = new System.Drawing.Size(146, 20);
            this.cbReadOnly.TabIndex = 5;
            this.cbReadOnly.Text = "R&ead-only";
            this.cbReadOnly.CheckedChanged += new EventHandler(ContentChanged);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 20);
            this.label1.TabIndex = 0;
            this.label1.Text = "&Name";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbDescription
            // 
            this.tbDescription.Location = new System.Drawing.Point(120, 80);
            this.tbDescription.Margin = new System.Windows.Forms.Padding(0);
            this.tbDescription.Multiline = true;
            this.tbDescription.Name = "tbDescription";
            this.tbDescription.Size = new System.Drawing.Size(436, 40);
            this.tbDescription.TabIndex = 4;
            this.tbDescription.TextChanged += new EventHandler(ContentChanged);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(0, 80);
            this.label2.Margin = new System.Windows.Forms.Padding(0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(120, 20);
            this.label2.TabIndex = 3;
            this.label2.Text = "&Description";
            // 
            // tbName
            // 
            this.tbName.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbName.Location = new System.Drawing.Point(120, 0);
            this.tbName.Margin = new System.Windows.Forms.Padding(0);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(436, 24);
            this.tbName.TabIndex = 1;
            this.tbName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbName_KeyPress);
            this.tbName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbName_KeyDown);
            this.tbName.TextChanged += new EventHandler(ContentChanged);
            // 
            // lblFilter
            // 
            this.lblFilter.Location = new System.Drawing.Point(0, 30);
            this.lblFilter.Margin = new System.Windows.Forms.Padding(0);
            this.lblFilter.Name = "lblFilter";
            this.lblFilter.Size = new System.Drawing.Size(120, 20);
            this.lblFilter.TabIndex = 2;
            this.lblFilter.Text = "&Rule type";
            this.lblFilter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ExportPathResourcePropertyForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(572, 264);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ExportPathResourcePropertyForm";
            this.ShowInTaskbar = false;
            this.Text = "Resource properties";
            this.Controls.SetChildIndex(this.pnlTop, 0);
            this.Controls.SetChildIndex(this.pnlButtons, 0);
            this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
            this.pnlButtons.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Keeps the enum default if ShareRemoveMode is never assigned, and ShowHelp reads it.
		/// </summary>
		private ShareRemoveModes shareRemoveMode;

		protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		protected System.Windows.Forms.CheckBox cbReadOnly;
		protected System.Windows.Forms.Label label1;
		protected System.Windows.Forms.TextBox tbDescription;
		protected System.Windows.Forms.Label label2;
		protected System.Windows.Forms.TextBox tbName;
		protected System.Windows.Forms.Label lblFilter;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.RadioButton rbFolderRule;
		private System.Windows.Forms.RadioButton rbFileRule;
	}
}
