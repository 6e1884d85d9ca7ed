/*
 * Runs a dialog that shows and edits a resource's name, description, read-only flag and its source
 * or target language. The constructor reads the resource type's LanguageMode, then sets the title
 * and enables or disables controls according to ShowMode and fills the language lists. The
 * InitControlsFromData override copies ResourceInfo into the controls, and UpdateDataFromControls
 * writes them back. Edits call SetChanged, and ValidateContentOnChange checks the name and
 * languages. The language branches in these methods depend on languageMode and supportNeutralLang,
 * which the constructor sets.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Common.ResFx;
using RentaZo.Utils.Gui;
using RentaZo.Languages;
using Bridarix.Utils;
using Language = RentaZo.Languages.Language;


namespace RentaZo.Controls.ResFx
{
	/// <summary>
	/// Edit form for a resource's basic properties, built on LightResourcePropertyFormBase, which
	/// supplies ShowMode, ResourceInfo, SetChanged and the button and top panels.
	/// </summary>
	public class BasicResourcePropertyForm : LightResourcePropertyFormBase
	{
		#region Fields

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		protected TableLayoutPanel tableLayoutPanel;
		protected CheckBox cbReadOnly;
		protected Label label1;
		protected LanguageControl languageControlTarget;
		protected TextBox tbDescription;
		protected Label label2;
		protected TextBox tbName;
		protected Label lblSourceLanguage;
		protected LanguageControl languageControlSource;
		protected Label lblTargetLanguage;
		
		private string resourceTypeName;
		private LanguageMode languageMode = LanguageMode.Bilingual;
		/// <summary>
		/// Set only through ShareRemoveMode; ShowHelp reads it to pick the help page.
		/// </summary>
		private ShareRemoveModes shareRemoveMode;
		/// <summary>
		/// Only the constructor's Monolingual branch sets this, and only for the "AutoCorrect"
		/// type. Otherwise it stays false, so a null language selection never means neutral.
		/// </summary>
		private bool supportNeutralLang;
		/// <summary>
		/// May be null. In Monolingual mode the constructor then offers LanguageData.Languages
		/// instead.
		/// </summary>
		private IList<Language> supportedLangs;
		/// <summary>
		/// Only used by InitControlsFromData's last branch to preselect a source language.
		/// </summary>
		private string selectableSourceLangCode;
		/// <summary>
		/// Carries the FilenameFilter result from tbName's KeyDown to the KeyPress that follows it.
		/// </summary>
		private bool allowKey = false;

		#endregion Fields

		#region constructor and destructor

		/// <summary>
		/// .ctor
		/// </summary>
		/// <param name="resourceTypeName">The type (name) of the resource.</param>
		/// <param name="resInfo">The resource to display the dialog for.</param>
		/// <param name="handleCommit">The delegate to call if anything has been changed.</param>
		/// <param name="showMode">See <see cref="ShowModeEnum">ShowModeEnum</see>.</param>
		/// <param name="url">The url to the server the resource belongs/belonged to.</param>
		/// <param name="supportedLangs">The valid source/target languages of the given resource type</param>
		/// <param name="disableResourceLocationChange">If true then the resource's 'IsUserResource' property can not be modified in gui</param>
		public BasicResourcePropertyForm(string resourceTypeName, ResourceInfo resInfo, CommitPropertyChangesDelegate<ResourceInfo> handleCommit, ShowModeEnum showMode, string url, IList<Language> supportedLangs, bool disableResourceLocationChange) : base(resourceTypeName, resInfo, handleCommit, showMode, url, disableResourceLocationChange)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Localization
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			this.resourceTypeName = resourceTypeName;

			// ValidateContentOnChange checks the same 50-character limit again, because MaxLength
			// only limits typing and not Text set in code.
			tbName.MaxLength = 50;	
			tbDescription.MaxLength = 255;
        
			this.supportedLangs = supportedLangs;
			
			ResourceTypeInfo typeInfo = ResourceManager.Instance.GetResourceType(resourceTypeName);
			// Going through the property, not the field, runs the resize and label logic. The
			// field starts as Bilingual, so a Bilingual type applies its labels without a resize
			// here.
			LanguageMode = typeInfo.LanguageMode;
			
			this.ResourceIcon = ResourceIconProvider.GetResourceIcon(resourceTypeName);
			this.ResourceName = ResourceUI.GetResourceItemName(resourceTypeName);

			// Each mode sets its own title. New disables the read-only checkbox, and Clone locks
			// the languages only for the "SegRules" type.
			if (ShowMode == ShowModeEnum.New)
			{
				this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-New", resourceTypeName);
				cbReadOnly.Enabled = false;
			}
			else if (ShowMode == ShowModeEnum.Import)
			{
				this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-ImportNew", resourceTypeName);
				
				languageControlSource.Enabled = false;
				languageControlTarget.Enabled = false;
			}
			else if (ShowMode == ShowModeEnum.Clone)
			{
				this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Clone", resourceTypeName);
				if (resourceTypeName == "SegRules")
				{
					languageControlSource.Enabled = false;
					languageControlTarget.Enabled = false;
				}
			}
			else if (ShowMode == ShowModeEnum.Update)
			{
				this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Properties", "AllResources");
				// Language may not be changed
				languageControlSource.Enabled = false;
				languageControlTarget.Enabled = false;
			}
			else if (ShowMode == ShowModeEnum.Readonly)
			{
				this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Properties", "AllResources");
				// Language may not be changed
				languageControlSource.Enabled = false;
				languageControlTarget.Enabled = false;

				// Only Readonly mode also locks the name and description; the other modes leave
				// them editable.
				tbName.ReadOnly =  tbDescription.ReadOnly = true;
			}

			// A type whose mode is None gets no language list here.
			if (languageMode == LanguageMode.Monolingual)
			{
				supportNeutralLang = resourceTypeName == "AutoCorrect";
				if (supportedLangs == null)
				{
					languageControlSource.Initialize(LanguageData.Languages, supportNeutralLang);
				}
				else
				{
					languageControlSource.Initialize(supportedLangs, true, null, supportNeutralLang);
				}
			}
			else if (languageMode == LanguageMode.Bilingual)
			{
				languageControlSource.Initialize(LanguageData.SourceLanguages, false);
				languageControlTarget.Initialize(LanguageData.TargetLanguages, false);
			}
			tbName.Focus();
		}

		/// <summary>
		/// Required for designer support.
		/// </summary>
		public BasicResourcePropertyForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion constructor and destructor

		#region Properties

		/// <summary>
		/// Switches the form between no language, one language and a source/target pair. It resizes
		/// the form and language row and relabels the controls.
		/// </summary>
		public LanguageMode LanguageMode
		{
			get
			{
				return this.languageMode;
			}

			set
			{
				// Setting None while already None does nothing, which avoids shrinking the form
				// twice.
				if (this.languageMode == value && value == LanguageMode.None)
				{
					return;
				}

				// Only a change into or out of None resizes the form by the language row's 30
				// pixels. For example, Bilingual to None gives Height -= 30 and row 1 height 0,
				// and Monolingual to Bilingual keeps the height.
				if (this.languageMode == LanguageMode.None)
				{
					// Increase size
					this.Height += 30;
				}
				else if (value == LanguageMode.None)
				{
					// Decrease size
					this.Height -= 30;
				}

				this.languageMode = value;
				// Row 1 is the source-language row, so a height of 0 collapses it.
				this.tableLayoutPanel.RowStyles[1].Height = (languageMode == LanguageMode.None ? 0 : 30);

				if (this.languageMode == LanguageMode.Monolingual)
				{
					this.lblTargetLanguage.Visible = this.languageControlTarget.Visible = false;
					this.lblSourceLanguage.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "lblLanguage", "AllResources");
				}
				else if (this.languageMode == LanguageMode.Bilingual)
				{
					this.lblTargetLanguage.Visible = this.languageControlTarget.Visible = true;
					this.lblSourceLanguage.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "lblSourceLanguage", "AllResources");
					this.lblTargetLanguage.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "lblTargetLanguage", "AllResources");
				}
				else if (this.languageMode == LanguageMode.None)
				{
					this.lblTargetLanguage.Visible = this.languageControlTarget.Visible = false;
					this.lblSourceLanguage.Visible = this.languageControlSource.Visible = false;
				}
				else
				{
					// Any enum value other than the three handled modes is rejected after the
					// field has been stored.
					throw new NotSupportedException(this.languageMode.ToString());
				}
			}
		}

		public ShareRemoveModes ShareRemoveMode
		{
			set
			{
				// A Share or Remove value outside Clone mode throws before anything is stored.
				// None is accepted in every mode.
				if (ShowMode != ShowModeEnum.Clone &&
					value != ShareRemoveModes.None)
				{
					throw new InvalidOperationException("Share/remove only applicable to clone show mode");
				}
				
				this.shareRemoveMode = value;

				if (ShowMode == ShowModeEnum.Clone)
				{
					if (shareRemoveMode == ShareRemoveModes.None)
					{
						this.Text = ResourceUI.GetUIString("BasicResourcePropertyForm", "DialogTitle-Clone", this.resourceTypeName);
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

		public string SelectableSourceLangCode
		{
			set { selectableSourceLangCode = value; }
		}

		#endregion Properties

		#region overrides

		/// <summary>
		/// The first branch copies an existing resource into the controls. The second preselects
		/// and locks the only language a new monolingual resource can have. The last resets the
		/// selections, using selectableSourceLangCode if it was given.
		/// </summary>
		protected override void InitControlsFromData()
		{
			if (ShowMode == ShowModeEnum.Update ||
				ShowMode == ShowModeEnum.Clone ||
				ShowMode == ShowModeEnum.Readonly ||
				ShowMode == ShowModeEnum.Import)
			{
				tbName.Text = ResourceInfo.Name;
				tbName.SelectAll();
				tbDescription.Text = ResourceInfo.Description;
				cbReadOnly.Checked = ResourceInfo.IsReadonly;

				if (languageMode == LanguageMode.Bilingual)
				{
					languageControlSource.SelectedLanguage = new Language(ResourceInfo.GetAsResourceInfoWithLangPair().SourceLanguageCode);
					languageControlTarget.SelectedLanguage = new Language(ResourceInfo.GetAsResourceInfoWithLangPair().TargetLanguageCode);
				}
				else if (languageMode == LanguageMode.Monolingual)
				{
					if (supportNeutralLang)
					{
						// The neutral code shows as no selection. For example, an "AutoCorrect"
						// resource whose code equals Language.NeutralLanguageCode appears with
						// nothing selected, and UpdateDataFromControls maps that back.
						languageControlSource.SelectedLanguage = ResourceInfo.GetAsResourceInfoWithLang().LanguageCode == Language.NeutralLanguageCode ? null : new Language(ResourceInfo.GetAsResourceInfoWithLang().LanguageCode);
					}
					else
					{
						languageControlSource.SelectedLanguage = new Language(ResourceInfo.GetAsResourceInfoWithLang().LanguageCode);
					}
				}
			}
			else if ((ShowMode == ShowModeEnum.New) && 
				(languageMode == LanguageMode.Monolingual) && 
				ResourceInfo.GetAsResourceInfoWithLang().LanguageCode == null &&
				supportedLangs != null && supportedLangs.Count == 1)
			{
				languageControlSource.SelectedLanguage = supportedLangs[0];
				languageControlSource.Enabled = false;
			}
			else
			{
				if (selectableSourceLangCode != null)
				{
					languageControlSource.SelectedLanguage = new Language(selectableSourceLangCode);
				}
				else
				{
					languageControlSource.SelectedLanguage = null;
				}

				languageControlTarget.SelectedLanguage = null;
			}

			ResizeIcon();
		}

		/// <summary>
		/// Copies the controls into ResourceInfo. The language lines dereference SelectedLanguage,
		/// which validateLanguage requires to be non-null in these modes.
		/// </summary>
		protected override void UpdateDataFromControls()
		{
			ResourceInfo.Name = tbName.Text;
			ResourceInfo.Description = tbDescription.Text;
			ResourceInfo.IsReadonly = cbReadOnly.Checked;
			
			if (languageMode == LanguageMode.Bilingual)
			{
				ResourceInfo.GetAsResourceInfoWithLangPair().SourceLanguageCode = this.languageControlSource.SelectedLanguage.LangCode;
				ResourceInfo.GetAsResourceInfoWithLangPair().TargetLanguageCode = this.languageControlTarget.SelectedLanguage.LangCode;
			}
			else if (languageMode == LanguageMode.Monolingual)
			{
				if (supportNeutralLang)
				{
					// This is the reverse of InitControlsFromData: with neutral support, a null
					// selection is stored as Language.NeutralLanguageCode.
					ResourceInfo.GetAsResourceInfoWithLang().LanguageCode = this.languageControlSource.SelectedLanguage == null
						? Language.NeutralLanguageCode 
						: this.languageControlSource.SelectedLanguage.LangCode;
				}
				else
				{
					ResourceInfo.GetAsResourceInfoWithLang().LanguageCode = this.languageControlSource.SelectedLanguage.LangCode;
				}
			}
		}

		protected override void ShowHelp()
		{
			// Remove mode has its own help page; every other mode uses the base help.
			if (shareRemoveMode == ShareRemoveModes.Remove)
			{
				HelpHelper.ShowHelp("Remove-resource-from-server.html");
			}
			else
			{
				base.ShowHelp();
			}
		}

		#endregion overrides

		#region event handlers

		private void languageControlSource_SelectedLanguageChanged(object sender, Language newLanguage)
		{
			SetChanged();
		}

		private void ContentChanged(object sender, System.EventArgs e)
		{
			SetChanged();
		}
		
		/// <summary>
		/// Stores the KeyDown result so that the following KeyPress can decide whether to keep the
		/// character.
		/// </summary>
		private void tbName_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			allowKey = FilenameFilter.OnKeyDown(e);
		}

		private void tbName_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			allowKey = FilenameFilter.OnKeyPress(allowKey, e);
		}

		#endregion event handlers

		/// <summary>
		/// The first three checks run in this order, and the first failure returns false. The name
		/// checks use trimmed text, so "   " fails as empty, while the length limit counts the
		/// untrimmed text.
		/// </summary>
		protected override bool ValidateContentOnChange()
		{
			if (tbName.Text.Trim().Length == 0)
			{
				return false;
			}

			if (TextTools.HasInvalidCharsOrReservedNames(tbName.Text.Trim()))
			{
				return false;
			}

			if (!validateLanguage())
			{
				return false;
			}

			if (tbName.Text.Length > 50)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Decides whether resource's current language (to be saved) has correct values.
		/// </summary>
		protected bool validateLanguage()
		{
			if (languageMode == LanguageMode.Bilingual)
			{
				if (languageControlSource.SelectedLanguage == null ||
					languageControlTarget.SelectedLanguage == null )
				{
					return false;
				}

				if (languageControlSource.SelectedLanguage.LangCode == languageControlTarget.SelectedLanguage.LangCode)
				{
					return false;
				}
			}
			else if (languageMode == LanguageMode.Monolingual)
			{
				if (!supportNeutralLang)
				{
					if (languageControlSource.SelectedLanguage == null)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only disposes the designer container on explicit disposal, then lets the base form
			// release its own resources.
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The target label and control are added to pnlButtons rather than the table and start
		/// hidden, and LanguageMode shows them in Bilingual mode. Row 1 of the table holds the
		/// source language and is the row LanguageMode collapses.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new TableLayoutPanel();
			this.tbName = new TextBox();
			this.tbDescription = new TextBox();
			this.cbReadOnly = new CheckBox();
			this.label2 = new Label();
			this.lblSourceLanguage = new Label();
			this.languageControlSource = new LanguageControl();
			this.label1 = new Label();
			this.lblTargetLanguage = new Label();
			this.languageControlTarget = new LanguageControl();
			this.pnlButtons.SuspendLayout();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlButtons
			// 
			this.pnlButtons.Controls.Add(this.lblTargetLanguage);
			this.pnlButtons.Controls.Add(this.languageControlTarget);
			this.pnlButtons.Location = new Point(8, 201);
			this.pnlButtons.Size = new Size(562, 36);
			this.pnlButtons.Controls.SetChildIndex(this.bOK, 0);
			this.pnlButtons.Controls.SetChildIndex(this.btnHelp, 0);
			this.pnlButtons.Controls.SetChildIndex(this.BCancel, 0);
			this.pnlButtons.Controls.SetChildIndex(this.languageControlTarget, 0);
			this.pnlButtons.Controls.SetChildIndex(this.lblTargetLanguage, 0);
			// 
			// pnlTop
			// 
			this.pnlTop.Size = new Size(556, 52);
			this.pnlTop.TabIndex = 2;
			// 
			// BCancel
			// 
			this.BCancel.Location = new Point(328, 8);
			this.BCancel.TabIndex = 2;
			// 
			// btnHelp
			// 
			this.btnHelp.Location = new Point(444, 8);
			this.btnHelp.TabIndex = 3;
			// 
			// bOK
			// 
			this.bOK.Location = new Point(212, 8);
			this.bOK.TabIndex = 1;
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tableLayoutPanel.AutoSize = true;
			this.tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel.ColumnCount = 4;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			this.tableLayoutPanel.Controls.Add(this.tbName, 1, 0);
			this.tableLayoutPanel.Controls.Add(this.tbDescription, 1, 2);
			this.tableLayoutPanel.Controls.Add(this.cbReadOnly, 1, 3);
			this.tableLayoutPanel.Controls.Add(this.label2, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.lblSourceLanguage, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.languageControlSource, 1, 1);
			this.tableLayoutPanel.Controls.Add(this.label1, 0, 0);
			this.tableLayoutPanel.Location = new Point(8, 68);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 4;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 43F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel.Size = new Size(556, 133);
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// tbName
			// 
			this.tbName.Anchor = AnchorStyles.Left;
			this.tableLayoutPanel.SetColumnSpan(this.tbName, 3);
			this.tbName.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(0)));
			this.tbName.Location = new Point(130, 3);
			this.tbName.Margin = new Padding(0);
			this.tbName.Name = "tbName";
			this.tbName.Size = new Size(426, 24);
			this.tbName.TabIndex = 1;
			this.tbName.KeyPress += new KeyPressEventHandler(this.tbName_KeyPress);
			this.tbName.KeyDown += new KeyEventHandler(this.tbName_KeyDown);
			this.tbName.TextChanged += new EventHandler(this.ContentChanged);
			// 
			// tbDescription
			// 
			this.tableLayoutPanel.SetColumnSpan(this.tbDescription, 3);
			this.tbDescription.Location = new Point(130, 60);
			this.tbDescription.Margin = new Padding(0);
			this.tbDescription.Multiline = true;
			this.tbDescription.Name = "tbDescription";
			this.tbDescription.Size = new Size(426, 37);
			this.tbDescription.TabIndex = 5;
			this.tbDescription.TextChanged += new EventHandler(this.ContentChanged);
			// 
			// cbReadOnly
			// 
			this.tableLayoutPanel.SetColumnSpan(this.cbReadOnly, 3);
			this.cbReadOnly.Location = new Point(130, 103);
			this.cbReadOnly.Margin = new Padding(0);
			this.cbReadOnly.Name = "cbReadOnly";
			this.cbReadOnly.Size = new Size(426, 20);
			this.cbReadOnly.TabIndex = 6;
			this.cbReadOnly.Text = "R&ead-only";
			this.cbReadOnly.Click += new EventHandler(this.ContentChanged);
			// 
			// label2
			// 
			this.label2.Location = new Point(0, 60);
			this.label2.Margin = new Padding(0);
			this.label2.Name = "label2";
			this.label2.Size = new Size(125, 20);
			this.label2.TabIndex = 4;
			this.label2.Text = "&Description";
			// 
			// lblSourceLanguage
			// 
			this.lblSourceLanguage.Anchor = AnchorStyles.Left;
			this.lblSourceLanguage.Location = new Point(0, 35);
			this.lblSourceLanguage.Margin = new Padding(0);
			this.lblSourceLanguage.Name = "lblSourceLanguage";
			this.lblSourceLanguage.Size = new Size(125, 20);
			this.lblSourceLanguage.TabIndex = 2;
			this.lblSourceLanguage.Text = "&Source language";
			// 
			// languageControlSource
			// 
			this.languageControlSource.Anchor = AnchorStyles.Left;
			this.tableLayoutPanel.SetColumnSpan(this.languageControlSource, 3);
			this.languageControlSource.Location = new Point(130, 33);
			this.languageControlSource.Margin = new Padding(0);
			this.languageControlSource.Name = "languageControlSource";
			this.languageControlSource.Size = new Size(426, 24);
			this.languageControlSource.TabIndex = 3;
			this.languageControlSource.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControlSource_SelectedLanguageChanged);
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Left;
			this.label1.Location = new Point(0, 5);
			this.label1.Margin = new Padding(0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(125, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "&Name";
			this.label1.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// lblTargetLanguage
			// 
			this.lblTargetLanguage.Anchor = AnchorStyles.Left;
			this.lblTargetLanguage.Location = new Point(4, 7);
			this.lblTargetLanguage.Margin = new Padding(0);
			this.lblTargetLanguage.Name = "lblTargetLanguage";
			this.lblTargetLanguage.Size = new Size(36, 20);
			this.lblTargetLanguage.TabIndex = 0;
			this.lblTargetLanguage.Text = "&Target language";
			this.lblTargetLanguage.Visible = false;
			// 
			// languageControlTarget
			// 
			this.languageControlTarget.Anchor = AnchorStyles.Left;
			this.languageControlTarget.Location = new Point(56, 7);
			this.languageControlTarget.Margin = new Padding(0);
			this.languageControlTarget.Name = "languageControlTarget";
			this.languageControlTarget.Size = new Size(53, 24);
			this.languageControlTarget.TabIndex = 1;
			this.languageControlTarget.Visible = false;
			this.languageControlTarget.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.languageControlSource_SelectedLanguageChanged);
			// 
			// BasicResourcePropertyForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.ClientSize = new Size(572, 239);
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "BasicResourcePropertyForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Resource properties";
			this.Controls.SetChildIndex(this.pnlButtons, 0);
			this.Controls.SetChildIndex(this.pnlTop, 0);
			this.Controls.SetChildIndex(this.tableLayoutPanel, 0);
			this.pnlButtons.ResumeLayout(false);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
}
		#endregion
	}
}
