/*
 * A modal dialog that collects a source file, a target file, their languages, keywords and
 * alignment options for adding an alignment pair to a corpus. The constructor fills the two
 * language pickers, either from the active project with the source language fixed, or from every
 * known language. Browsing, typing a path, changing a language and configuring a converter all end
 * in CheckEnabled, which enables OK once both files exist and both languages are chosen. The
 * path-change handler also turns structural alignment on or off from the configured converters'
 * filter names or from the file extensions. OnClosing validates an OK close, and the results are
 * exposed through public fields and properties.
 */
namespace RentaZo.ReferenceDocuments.GUI
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.IO;
	using RentaZo.DocConverterFramework;
	using RentaZo.Common;
	using RentaZo.Common.Application;
	using RentaZo.DocConverterConfiguration;
	using RentaZo.Common.Localizer;
	using RentaZo.ReferenceDocuments.Common;
	using System.Globalization;
    using RentaZo.TranslationEnvironment.Common;
    using RentaZo.ApplicationFramework;
    using RentaZo.DocConverterFramework.Sdk;
    using Language = RentaZo.Languages.Language;

/// <summary>
/// Summary description for AddAlignmentPairForm.
/// </summary>
public class AddAlignmentPairForm : System.Windows.Forms.Form
{
	#region Private Members

	/// <summary>
	/// Converter configured through the source "Filter settings" link; null until
	/// ConverterConfigForm returns OK.
	/// </summary>
	private IDocumentConverter docConverter1;
	/// <summary>
	/// Converter configured through the target "Filter settings" link; null until
	/// ConverterConfigForm returns OK.
	/// </summary>
	private IDocumentConverter docConverter2;
	private System.Windows.Forms.TextBox txtSourcePath;
	private System.Windows.Forms.TextBox txtTargetPath;
	private System.Windows.Forms.LinkLabel linkBrowseSrc;
	private System.Windows.Forms.LinkLabel linkBrowseTrg;
	private System.Windows.Forms.Button btnOK;
	private System.Windows.Forms.Button btnCancel;
	private System.Windows.Forms.GroupBox groupSource;
	private System.Windows.Forms.GroupBox groupTarget;
	private System.Windows.Forms.LinkLabel linkSrcConverterSettings;
	private System.Windows.Forms.LinkLabel linkTrgConverterSettings;
	private System.Windows.Forms.Button btnHelp;
	private System.ComponentModel.Container components = null;
	private LanguageControl lc_source;
	private Label lblSource;
	private LanguageControl lc_target;
	private Label lblTarget;
    private GroupBox gbMetaInfos;
    private TextBox tb_Keywords;
    private Label label2;

	/// <summary>
	/// Last filter index picked in the open dialog, source at [0] and target at [1]; -1 means none
	/// has been picked yet.
	/// </summary>
	private int[] filterIdx = new int[] { -1, -1 };

    private AlignmentOptionsControl alignmentOptionsControl;
    /// <summary>
    /// Corpus handed to ConverterConfigForm through a CorpusProjectNameProvider.
    /// </summary>
    private CorpusInfo myCorupus;
	#endregion

	#region Public Properties

	public IDocumentConverter DocConverter1
	{
		get
		{
			return docConverter1;
		}
	}

	public IDocumentConverter DocConverter2
	{
		get
		{
			return docConverter2;
		}
	}

	/// <summary>
	/// Built anew from the current picker selections on each read, so it always reflects the latest
	/// choice.
	/// </summary>
	public LanguagePair LanguagePair
	{
		get
		{
			return new LanguagePair( this.lc_source.SelectedLanguage, this.lc_target.SelectedLanguage );
		}
	}

	public bool StructuralAlignment
	{
		get
		{
			return alignmentOptionsControl.StructuralAlignment;
		}
	}

	#endregion

	/// <summary>
	/// Set by SetDefaultFiles, by SelectFile, and by CheckEnabled only while OK is enabled, so they
	/// can lag behind the path boxes.
	/// </summary>
	public string FileSrc;
	public string FileTrg;
	/// <summary>
	/// Set only when the user browses to a file with the alignment document extension, which also
	/// closes the dialog with OK.
	/// </summary>
	public string AlignmentPairFile;


    public AddAlignmentPairForm(CorpusInfo ci,RentaZo.Controls.ProjectSettingInfos activeProjectInfos)
	{
		//
		// Required for Windows Form Designer support
		//

		this.InitializeComponent();

        // Works on the controls created by InitializeComponent, so it must run after it.
        RentaZo.Common.Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

        myCorupus = ci;


        List<Language> srcLangs = new List<Language>();
        List<Language> trgLangs = new List<Language>();

        // With a project, the source picker holds only the project's source language and is
        // disabled, and the target picker offers only the project's target languages.
        if(activeProjectInfos != null)
        {
            Language l = new Language(activeProjectInfos.SourceLangCode);
            
            srcLangs.Add(l);
            this.lc_source.Initialize(srcLangs, false, null, false);
            this.lc_source.SelectedLanguage = l;

            this.lc_source.Enabled = false;


            foreach (string code in activeProjectInfos.TargetLangCodes)
            {
                trgLangs.Add(new Language(code));
            }
            this.lc_target.Initialize(trgLangs, false, null, false);

            if (activeProjectInfos.CurrentTargetLangCode != null)
            {
                // Preselects the project's current target, if it has one; otherwise no target is
                // selected and OK stays disabled.
                this.lc_target.SelectedLanguage = new Language(activeProjectInfos.CurrentTargetLangCode);
            }
        }
        else    // we have no project. fill language controls from settings.
        {
            // Without a project, both pickers get the same full language list and nothing is
            // preselected.
            foreach (string s in RentaZo.Languages.LanguageData.Languages)
            {
                trgLangs.Add(new Language(s));
            }
            this.lc_source.Initialize(trgLangs, true, null, false);
            this.lc_target.Initialize(trgLangs, true, null, false);
        }

		// With AcceptsReturn off, Enter in these multiline boxes triggers the AcceptButton instead
		// of inserting a line break.
		this.txtSourcePath.AcceptsReturn = false;
		this.txtTargetPath.AcceptsReturn = false;

		this.txtSourcePath.TextChanged += new EventHandler(this.txtPath_TextChanged);
		this.txtTargetPath.TextChanged += new EventHandler(this.txtPath_TextChanged);

		this.alignmentOptionsControl.StructuralAlignmentEnabled = false;
		// Sets the initial button and link state; with empty path boxes File.Exists fails, so OK
		// and both settings links start disabled.
		this.CheckEnabled();
	}
	
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if( components != null )
				components.Dispose();
		}
		base.Dispose( disposing );
	}

	#region Windows Form Designer generated code
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.txtSourcePath = new System.Windows.Forms.TextBox();
		this.txtTargetPath = new System.Windows.Forms.TextBox();
		this.linkBrowseSrc = new System.Windows.Forms.LinkLabel();
		this.linkBrowseTrg = new System.Windows.Forms.LinkLabel();
		this.btnOK = new System.Windows.Forms.Button();
		this.btnCancel = new System.Windows.Forms.Button();
		this.groupSource = new System.Windows.Forms.GroupBox();
		this.lc_source = new RentaZo.Common.LanguageControl();
		this.linkSrcConverterSettings = new System.Windows.Forms.LinkLabel();
		this.lblSource = new System.Windows.Forms.Label();
		this.groupTarget = new System.Windows.Forms.GroupBox();
		this.lc_target = new RentaZo.Common.LanguageControl();
		this.lblTarget = new System.Windows.Forms.Label();
		this.linkTrgConverterSettings = new System.Windows.Forms.LinkLabel();
		this.btnHelp = new System.Windows.Forms.Button();
		this.gbMetaInfos = new System.Windows.Forms.GroupBox();
		this.tb_Keywords = new System.Windows.Forms.TextBox();
		this.label2 = new System.Windows.Forms.Label();
		this.alignmentOptionsControl = new AlignmentOptionsControl();
		this.groupSource.SuspendLayout();
		this.groupTarget.SuspendLayout();
		this.gbMetaInfos.SuspendLayout();
		this.SuspendLayout();
		// 
		// txtSourcePath
		// 
		this.txtSourcePath.Location = new System.Drawing.Point(8, 44);
		this.txtSourcePath.Multiline = true;
		this.txtSourcePath.Name = "txtSourcePath";
		this.txtSourcePath.Size = new System.Drawing.Size(320, 64);
		this.txtSourcePath.TabIndex = 2;
		// 
		// txtTargetPath
		// 
		this.txtTargetPath.Location = new System.Drawing.Point(8, 40);
		this.txtTargetPath.Multiline = true;
		this.txtTargetPath.Name = "txtTargetPath";
		this.txtTargetPath.Size = new System.Drawing.Size(320, 67);
		this.txtTargetPath.TabIndex = 2;
		this.txtTargetPath.TabStop = false;
		// 
		// linkBrowseSrc
		// 
		this.linkBrowseSrc.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkBrowseSrc.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		this.linkBrowseSrc.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
		this.linkBrowseSrc.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
		this.linkBrowseSrc.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkBrowseSrc.Location = new System.Drawing.Point(8, 108);
		this.linkBrowseSrc.Name = "linkBrowseSrc";
		this.linkBrowseSrc.Size = new System.Drawing.Size(320, 20);
		this.linkBrowseSrc.TabIndex = 3;
		this.linkBrowseSrc.TabStop = true;
		this.linkBrowseSrc.Text = "• Browse...";
		this.linkBrowseSrc.VisitedLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkBrowseSrc.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkBrowseSrc_LinkClicked);
		// 
		// linkBrowseTrg
		// 
		this.linkBrowseTrg.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkBrowseTrg.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		this.linkBrowseTrg.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
		this.linkBrowseTrg.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
		this.linkBrowseTrg.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkBrowseTrg.Location = new System.Drawing.Point(8, 108);
		this.linkBrowseTrg.Name = "linkBrowseTrg";
		this.linkBrowseTrg.Size = new System.Drawing.Size(320, 20);
		this.linkBrowseTrg.TabIndex = 3;
		this.linkBrowseTrg.TabStop = true;
		this.linkBrowseTrg.Text = "• Browse...";
		this.linkBrowseTrg.VisitedLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkBrowseTrg.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkBrowseTrg_LinkClicked);
		// 
		// btnOK
		// 
		this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.btnOK.Location = new System.Drawing.Point(400, 427);
		this.btnOK.Name = "btnOK";
		this.btnOK.Size = new System.Drawing.Size(92, 24);
		this.btnOK.TabIndex = 4;
		this.btnOK.Text = "&OK";
		// 
		// btnCancel
		// 
		this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Location = new System.Drawing.Point(498, 427);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(92, 24);
		this.btnCancel.TabIndex = 5;
		this.btnCancel.Text = "&Cancel";
		// 
		// groupSource
		// 
		this.groupSource.Controls.Add(this.lc_source);
		this.groupSource.Controls.Add(this.linkSrcConverterSettings);
		this.groupSource.Controls.Add(this.lblSource);
		this.groupSource.Controls.Add(this.txtSourcePath);
		this.groupSource.Controls.Add(this.linkBrowseSrc);
		this.groupSource.Location = new System.Drawing.Point(8, 8);
		this.groupSource.Name = "groupSource";
		this.groupSource.Size = new System.Drawing.Size(336, 152);
		this.groupSource.TabIndex = 0;
		this.groupSource.TabStop = false;
		this.groupSource.Text = "Source language file";
		// 
		// lc_source
		// 
		this.lc_source.Location = new System.Drawing.Point(132, 20);
		this.lc_source.Name = "lc_source";
		this.lc_source.Size = new System.Drawing.Size(196, 24);
		this.lc_source.TabIndex = 1;
		this.lc_source.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.lc_SelectedLanguageChanged);
		// 
		// linkSrcConverterSettings
		// 
		this.linkSrcConverterSettings.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkSrcConverterSettings.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		this.linkSrcConverterSettings.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
		this.linkSrcConverterSettings.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkSrcConverterSettings.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
		this.linkSrcConverterSettings.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkSrcConverterSettings.Location = new System.Drawing.Point(8, 128);
		this.linkSrcConverterSettings.Name = "linkSrcConverterSettings";
		this.linkSrcConverterSettings.Size = new System.Drawing.Size(320, 20);
		this.linkSrcConverterSettings.TabIndex = 4;
		this.linkSrcConverterSettings.TabStop = true;
		this.linkSrcConverterSettings.Text = "• Filter settings...";
		this.linkSrcConverterSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkSrcConverterSettings_LinkClicked);
		// 
		// lblSource
		// 
		this.lblSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.lblSource.Location = new System.Drawing.Point(8, 20);
		this.lblSource.Name = "lblSource";
		this.lblSource.Size = new System.Drawing.Size(124, 20);
		this.lblSource.TabIndex = 0;
		this.lblSource.Text = "&Language";
		// 
		// groupTarget
		// 
		this.groupTarget.Controls.Add(this.lc_target);
		this.groupTarget.Controls.Add(this.lblTarget);
		this.groupTarget.Controls.Add(this.txtTargetPath);
		this.groupTarget.Controls.Add(this.linkBrowseTrg);
		this.groupTarget.Controls.Add(this.linkTrgConverterSettings);
		this.groupTarget.Location = new System.Drawing.Point(352, 8);
		this.groupTarget.Name = "groupTarget";
		this.groupTarget.Size = new System.Drawing.Size(336, 152);
		this.groupTarget.TabIndex = 1;
		this.groupTarget.TabStop = false;
		this.groupTarget.Text = "Target language file";
		// 
		// lc_target
		// 
		this.lc_target.Location = new System.Drawing.Point(132, 16);
		this.lc_target.Name = "lc_target";
		this.lc_target.Size = new System.Drawing.Size(196, 24);
		this.lc_target.TabIndex = 1;
		this.lc_target.SelectedLanguageChanged += new RentaZo.Utils.Gui.CommonControls.SelectedLanguageChangedEventHandler(this.lc_SelectedLanguageChanged);
		// 
		// lblTarget
		// 
		this.lblTarget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.lblTarget.Location = new System.Drawing.Point(8, 20);
		this.lblTarget.Name = "lblTarget";
		this.lblTarget.Size = new System.Drawing.Size(124, 20);
		this.lblTarget.TabIndex = 0;
		this.lblTarget.Text = "L&anguage";
		// 
		// linkTrgConverterSettings
		// 
		this.linkTrgConverterSettings.ActiveLinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkTrgConverterSettings.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		this.linkTrgConverterSettings.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
		this.linkTrgConverterSettings.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkTrgConverterSettings.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
		this.linkTrgConverterSettings.LinkColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(192)));
		this.linkTrgConverterSettings.Location = new System.Drawing.Point(8, 128);
		this.linkTrgConverterSettings.Name = "linkTrgConverterSettings";
		this.linkTrgConverterSettings.Size = new System.Drawing.Size(320, 20);
		this.linkTrgConverterSettings.TabIndex = 4;
		this.linkTrgConverterSettings.TabStop = true;
		this.linkTrgConverterSettings.Text = "• Filter settings...";
		this.linkTrgConverterSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkTrgConverterSettings_LinkClicked);
		// 
		// btnHelp
		// 
		this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this.btnHelp.Location = new System.Drawing.Point(596, 427);
		this.btnHelp.Name = "btnHelp";
		this.btnHelp.Size = new System.Drawing.Size(92, 24);
		this.btnHelp.TabIndex = 6;
		this.btnHelp.Text = "&Help";
		this.btnHelp.UseVisualStyleBackColor = true;
		this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
		// 
		// gbMetaInfos
		// 
		this.gbMetaInfos.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.gbMetaInfos.Controls.Add(this.tb_Keywords);
		this.gbMetaInfos.Controls.Add(this.label2);
		this.gbMetaInfos.Location = new System.Drawing.Point(8, 168);
		this.gbMetaInfos.Name = "gbMetaInfos";
		this.gbMetaInfos.Size = new System.Drawing.Size(680, 48);
		this.gbMetaInfos.TabIndex = 2;
		this.gbMetaInfos.TabStop = false;
		this.gbMetaInfos.Text = "Meta-information";
		// 
		// tb_Keywords
		// 
		this.tb_Keywords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.tb_Keywords.Location = new System.Drawing.Point(132, 20);
		this.tb_Keywords.Name = "tb_Keywords";
		this.tb_Keywords.Size = new System.Drawing.Size(540, 20);
		this.tb_Keywords.TabIndex = 1;
		// 
		// label2
		// 
		this.label2.Location = new System.Drawing.Point(8, 23);
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(124, 21);
		this.label2.TabIndex = 0;
		this.label2.Text = "&Keywords";
		// 
		// alignmentOptionsControl
		// 
		this.alignmentOptionsControl.Location = new System.Drawing.Point(5, 221);
		this.alignmentOptionsControl.Name = "alignmentOptionsControl";
		this.alignmentOptionsControl.Size = new System.Drawing.Size(687, 202);
		this.alignmentOptionsControl.TabIndex = 7;
		// 
		// AddAlignmentPairForm
		// 
		this.AcceptButton = this.btnOK;
		this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		this.CancelButton = this.btnCancel;
		this.ClientSize = new System.Drawing.Size(694, 457);
		this.Controls.Add(this.alignmentOptionsControl);
		this.Controls.Add(this.gbMetaInfos);
		this.Controls.Add(this.btnHelp);
		this.Controls.Add(this.groupSource);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.btnOK);
		this.Controls.Add(this.groupTarget);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.KeyPreview = true;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "AddAlignmentPairForm";
		this.RightToLeft = System.Windows.Forms.RightToLeft.No;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Add alignment pair";
		this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AddAlignmentPairForm_KeyDown);
		this.groupSource.ResumeLayout(false);
		this.groupSource.PerformLayout();
		this.groupTarget.ResumeLayout(false);
		this.groupTarget.PerformLayout();
		this.gbMetaInfos.ResumeLayout(false);
		this.gbMetaInfos.PerformLayout();
		this.ResumeLayout(false);

	}
	#endregion

	/// <summary>
	/// Setting Text raises TextChanged and so runs CheckEnabled, but OK is then forced on whatever
	/// CheckEnabled decided.
	/// </summary>
	public void SetDefaultFiles( string file1, string file2 )
	{
		this.txtSourcePath.Text = file1;
		this.FileSrc = file1;
		this.txtTargetPath.Text = file2;
		this.FileTrg = file2;
		this.btnOK.Enabled = true;
	}

	/// <summary>
	/// n is 1 for the source side and 2 for the target side. The start folder is that side's
	/// remembered folder, else the other side's, else DocumentPath, and the fallback is stored back
	/// as this side's folder.
	/// </summary>
	private void SelectFile( int n )
	{
		OpenFileDialog fileDialog = new OpenFileDialog();

		if( n==1 )
		{
			if( UserApplicationData.Instance.AlignmentSourcePath == null )
			{
				if( UserApplicationData.Instance.AlignmentTargetPath != null )
					UserApplicationData.Instance.AlignmentSourcePath = UserApplicationData.Instance.AlignmentTargetPath;
				else
					UserApplicationData.Instance.AlignmentSourcePath = UserApplicationData.Instance.DocumentPath;
			}
			fileDialog.InitialDirectory = UserApplicationData.Instance.AlignmentSourcePath;
		}
		else
		{
			if( UserApplicationData.Instance.AlignmentTargetPath == null )
			{
				if( UserApplicationData.Instance.AlignmentSourcePath != null )
					UserApplicationData.Instance.AlignmentTargetPath = UserApplicationData.Instance.AlignmentSourcePath;
				else
					UserApplicationData.Instance.AlignmentTargetPath = UserApplicationData.Instance.DocumentPath;
			}
			fileDialog.InitialDirectory = UserApplicationData.Instance.AlignmentTargetPath;
		}

		fileDialog.Multiselect = false;
		fileDialog.CheckFileExists = true;
		fileDialog.CheckPathExists = true;
		fileDialog.RestoreDirectory = true;
		fileDialog.ShowHelp = false;
		fileDialog.DereferenceLinks = true;


		int alignPairFilterIdx;
		Dictionary<int,string> alignPairMapIdx;
		// Returns the filter string and, through the out parameter, the index of the
		// alignment-pair filter.
		fileDialog.Filter = DocumentConverterFactory.GetFileFilters( false, false, out alignPairFilterIdx );

		// Falls back to the other side's filter and then to the alignment-pair filter. Example:
		// n=2 with filterIdx {3,-1}: filterIdx[1] is -1, so filterIdx[0]=3 is used.
		int index = filterIdx[n - 1];
		if( index == -1 )
			index = filterIdx[2 - n];
		if( index == -1 )
			index = alignPairFilterIdx;
		if (index != -1)
			fileDialog.FilterIndex = index;

		// On cancel, folders, filter indexes and paths stay as they were.
		if( fileDialog.ShowDialog() != DialogResult.OK )
			return;

		// Only one file can be chosen, since Multiselect is off, so FileNames[0] is the selection.
		if( n == 1 )
			UserApplicationData.Instance.AlignmentSourcePath = Path.GetDirectoryName( fileDialog.FileNames[ 0 ] );
		else
			UserApplicationData.Instance.AlignmentTargetPath = Path.GetDirectoryName( fileDialog.FileNames[ 0 ] );
		// Stored before the extension checks, so it is kept even for a rejected TTX file.
		filterIdx[ n - 1 ] = fileDialog.FilterIndex;

		// The alignment extension is compared case-sensitively, while the TTX test below ignores
		// case.
		string alignExt = DocTypeManager.DocumentTypeMappingTable[typeof( AlignmentDocument )].FileExtension;
		string ext = Path.GetExtension( fileDialog.FileName );

		// add already aligned file.
		if (ext == alignExt)
		{
			// Setting DialogResult closes the modal form, which runs the OnClosing checks against
			// the current languages and path boxes.
			AlignmentPairFile = fileDialog.FileName;
			this.DialogResult = DialogResult.OK;
		}
		else if (ext.ToUpper(CultureInfo.InvariantCulture) == ".TTX")
		{
			// TTX files are refused with a message, and the path box is left unchanged.
			MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("Alignment.TTXNotSupported"), AppDefines.AppName);
		}
		else
		{
			if( n == 1 )
			{
				this.FileSrc = fileDialog.FileName;
				this.txtSourcePath.Text = FileSrc;
			}
			else
			{
				this.FileTrg = fileDialog.FileName;
				this.txtTargetPath.Text = FileTrg;
			}
		}
	}

	/// <summary>
	/// OK needs both files to exist and both languages to be selected, while each settings link
	/// needs only its own file. The paths are copied into FileSrc and FileTrg only when OK ends up
	/// enabled.
	/// </summary>
	private void CheckEnabled()
	{
		bool srcOk = File.Exists( txtSourcePath.Text );
		bool trgOk = File.Exists( txtTargetPath.Text );

		btnOK.Enabled = srcOk && trgOk &&
			lc_source.SelectedLanguage != null &&
			lc_target.SelectedLanguage != null;

		linkSrcConverterSettings.Enabled = srcOk;
		linkTrgConverterSettings.Enabled = trgOk;

		if (btnOK.Enabled) {
			FileSrc = txtSourcePath.Text;
			FileTrg = txtTargetPath.Text;
		}
	}

	private void linkBrowseSrc_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		this.SelectFile( 1 );
		this.CheckEnabled();
	}

	private void linkBrowseTrg_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		this.SelectFile( 2 );
		this.CheckEnabled();
	}

	/// <summary>
	/// After CheckEnabled, decides whether structural alignment may be chosen. The lists below hold
	/// lowercase extensions and converter FilterName values, and both are rebuilt on every call.
	/// </summary>
	private void txtPath_TextChanged(object sender, System.EventArgs e)
	{
		this.CheckEnabled();

		List<String> removedEntries = new List<string>();

		removedEntries.Add(".xml");
		removedEntries.Add(".sgm");
		removedEntries.Add(".sgml");
		removedEntries.Add(".xls");
		removedEntries.Add(".xlt");
		removedEntries.Add(".xlsx");
		removedEntries.Add(".properties");

		removedEntries.Add(".dita");	//DITA files cannot be aligned through file structures

		removedEntries.Add(".mm");		//FreeMind files		- not supported yet.
		removedEntries.Add(".vdx");		//Microsoft Visio Chart - not supported yet.
		removedEntries.Add(".hhc");		//HTML Help toc files	- not supported yet.
		removedEntries.Add(".hhk");		//HTML Help toc files	- not supported yet.
		removedEntries.Add(".svg");		//Scalable Vector Graphics  - not supported yet.

		List<string> removedFilters = new List<string>();

		removedFilters.Add("RentaZo.DocConverters.XML.XMLConverter");
		removedFilters.Add("RentaZo.DocConverters.MSExcel.MSExcelConverter");
		removedFilters.Add("RentaZo.DocConverters.JavaProperties.JavaPropertiesConverter");
		removedFilters.Add("RentaZo.DocConverters.AuthorIT.AuthorITConverter");
		removedFilters.Add("RentaZo.DocConverters.DITA.DITAConverter");

		removedFilters.Add("RentaZo.DocConverters.Excel2003Xml.Excel2003XmlConverter");
		removedFilters.Add("RentaZo.DocConverters.FreeMind.FreeMindConverter");
		removedFilters.Add("RentaZo.DocConverters.MicrosoftVisioCharts.MicrosoftVisioChartsConverter");
		removedFilters.Add("RentaZo.DocConverters.MSHelpWorkshop.MSHelpWorkshopConverter");
		removedFilters.Add("RentaZo.DocConverters.RESX.ResXConverter");
		removedFilters.Add("RentaZo.DocConverters.ScalableVectorGraphics.ScalableVectorGraphicsConverter");
		removedFilters.Add("RentaZo.DocConverters.Typo3.Typo3Converter");
		removedFilters.Add("RentaZo.DocConverters.XLSX.XLSXConverter");

		// Unless both files exist, the structural alignment state stays as it was.
		if( !File.Exists( txtSourcePath.Text )
			|| !File.Exists( txtTargetPath.Text ) )
			return;

		FileInfo infoS = new FileInfo( txtSourcePath.Text );
		FileInfo infoT = new FileInfo( txtTargetPath.Text );

		// With both converters configured, both filter names must be listed. For example,
		// XMLConverter with MSExcelConverter enables it, while XMLConverter with an unlisted
		// filter disables it.
		if ( docConverter1 != null
			 && docConverter2 != null)
		{
			if (removedFilters.Contains(docConverter1.FilterName)
				&& removedFilters.Contains(docConverter2.FilterName))
			{
				this.alignmentOptionsControl.StructuralAlignmentEnabled = true;
			}
			else
			{
				this.alignmentOptionsControl.StructuralAlignmentEnabled = false;
			}
		}
		else
		{
			// When only one converter is configured, its filter name alone decides, and the
			// extensions are not consulted.
			if ( docConverter1 != null )
			{
				this.alignmentOptionsControl.StructuralAlignmentEnabled = removedFilters.Contains(docConverter1.FilterName);
			}

			if ( docConverter2 != null )
			{
				this.alignmentOptionsControl.StructuralAlignmentEnabled = removedFilters.Contains(docConverter2.FilterName);
			}
			
			if ( docConverter1 == null && docConverter2 == null)
			{
				// When no converter is configured, both lowercased extensions must be listed. For
				// example, a.xml with b.xlsx enables it, while a.xml with b.docx disables it.
				if (removedEntries.Contains(infoS.Extension.ToLower()) && removedEntries.Contains(infoT.Extension.ToLower()))
				{
					// XML and XML cannot be aligned
					this.alignmentOptionsControl.StructuralAlignmentEnabled = true;
				}
				else
				{
					// Others are okay
					this.alignmentOptionsControl.StructuralAlignmentEnabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Edits the source converter for the current source path. On OK it stores the converter and
	/// reruns the path logic so structural alignment follows the new filter.
	/// </summary>
	private void linkSrcConverterSettings_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		ConverterConfigForm configForm = new ConverterConfigForm(this.txtSourcePath.Text, this.docConverter1, new CorpusProjectNameProvider(this.myCorupus));
		if( configForm.ShowDialog() == DialogResult.OK )
		{
			this.docConverter1 = configForm.ConfiguredConverter;

			txtPath_TextChanged( sender, e );
		}
	}

	/// <summary>
	/// Same as the source link, but for the target path and docConverter2.
	/// </summary>
	private void linkTrgConverterSettings_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
	{
		ConverterConfigForm configForm = new ConverterConfigForm(this.txtTargetPath.Text, this.docConverter2, new CorpusProjectNameProvider(this.myCorupus));
		if( configForm.ShowDialog() == DialogResult.OK )
		{
			this.docConverter2 = configForm.ConfiguredConverter;
            
			txtPath_TextChanged( sender, e );
		}
	}

	/// <summary>
	/// Checks run only when closing with OK; Cancel always closes. Identical language codes block
	/// the close, while identical path text asks Yes/No, and any answer but Yes keeps the dialog
	/// open.
	/// </summary>
	protected override void OnClosing( CancelEventArgs e )
	{
		bool ok = true;

		if( this.DialogResult == DialogResult.OK )
		{
			if( this.LanguagePair.Source.LangCode == this.LanguagePair.Target.LangCode )
			{
				string msg = RentaZoResourceManager.Instance.GetString( "Project.AddAlignmentForm.IdenticalLanguages" );
				MessageBox.Show( this, msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning );
				ok = false;
			}
			else if( this.txtSourcePath.Text == this.txtTargetPath.Text )
			{
				string msg = RentaZoResourceManager.Instance.GetString( "Project.AddAlignmentForm.IdenticalFiles" );
				DialogResult answer = MessageBox.Show( this, msg, AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question );
				if( answer != DialogResult.Yes )
					ok = false;
			}
		}

		if( !ok )
		{
			e.Cancel = true;
		}
	}

	private void btnHelp_Click(object sender, System.EventArgs e)
	{
		RentaZo.Controls.HelpHelper.ShowHelp("Add_alignment_pair_dialog.html");
	}

	/// <summary>
	/// KeyPreview is on, so F1 reaches the form even while a child control has focus.
	/// </summary>
	private void AddAlignmentPairForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
	{
		if(e.KeyData == Keys.F1)
			this.btnHelp_Click(null, null);
	}

	/// <summary>
	/// Parsed from the keyword box on each read.
	/// </summary>
	public List<string> KeyWords
	{
		get
		{
			return RefDocDisplayedRecord.GetKeyWordListFromString(tb_Keywords.Text);
		}
	}

	/// <summary>
	/// Shared by both pickers; a language change only re-evaluates the OK state.
	/// </summary>
	private void lc_SelectedLanguageChanged(object sender, Language newLanguage)
	{
		this.CheckEnabled();
	}

	public RentaZo.ReferenceDocuments.Alignment.AlignmentOptions AlignmentOptions
	{
		get
		{
			return this.alignmentOptionsControl.AlignmentOptions;
		}
	}
}
}
