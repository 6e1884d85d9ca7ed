/*
 * Collects the settings for importing a complete project: an .xpr, .pxf or .ppf file, a target
 * folder and a project name. On load, a path passed to the constructor fills the defaults;
 * otherwise a file dialog opens, and cancelling it closes the form with Cancel. The default folder
 * comes from UserApplicationData.ProjectsPath and the default name from the file name. The Leave
 * handlers validate the text boxes and copy them into the public fields projectPath and
 * projectName. OK runs those handlers again and refuses a folder that already exists. The caller
 * reads openFilePath, projectPath and projectName after an OK result.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Common.Application;
using System.Reflection;
using Bridarix.Utils;

namespace RentaZo.Project
{
	/// <summary>
	/// This form is responsible for asking for XPR and PXF importing parameters.
	/// </summary>
	public class CompleteProjectImportForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox groupBoxImport;
		private System.Windows.Forms.Button bProjectPathBrowse;
		private System.Windows.Forms.TextBox tbProjectName;
		private System.Windows.Forms.TextBox tbProjectPath;
		private System.Windows.Forms.Label labelProjectName;
		private System.Windows.Forms.Label labelProjectPath;
		private System.Windows.Forms.Button bOK;
		private System.Windows.Forms.Button bCancel;
		private System.Windows.Forms.Label labelOpenFile;
		private System.Windows.Forms.Label labelOpenFileName;
		private System.Windows.Forms.Button bFileOpenBrowse;
		private System.Windows.Forms.OpenFileDialog ofd;
		private System.Windows.Forms.FolderBrowserDialog fbd;

		private System.ComponentModel.Container components = null;
    private System.Windows.Forms.Button btnHelp;

		// properties of the selected file
		public string openFilePath = "";
		/// <summary>
		/// The path and name fields change only through fillDefaultValues, the folder dialog or a
		/// Leave handler that passes validation, not on each keystroke.
		/// </summary>
		public string projectPath = "";
		public string projectName = "";
		/// <summary>
		/// Set by either Leave handler on rejected input and cleared at the start of bOK_Click,
		/// which tells OK whether to stop.
		/// </summary>
		private bool validationFailed = false;

		public CompleteProjectImportForm( string path )
		{
			InitializeComponent();
      ControlLocalizer.Instance.SetAllTexts( Assembly.GetExecutingAssembly(), this );

      openFilePath = path;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
      this.groupBoxImport = new System.Windows.Forms.GroupBox();
      this.bFileOpenBrowse = new System.Windows.Forms.Button();
      this.labelOpenFileName = new System.Windows.Forms.Label();
      this.labelOpenFile = new System.Windows.Forms.Label();
      this.bProjectPathBrowse = new System.Windows.Forms.Button();
      this.tbProjectName = new System.Windows.Forms.TextBox();
      this.tbProjectPath = new System.Windows.Forms.TextBox();
      this.labelProjectName = new System.Windows.Forms.Label();
      this.labelProjectPath = new System.Windows.Forms.Label();
      this.bOK = new System.Windows.Forms.Button();
      this.bCancel = new System.Windows.Forms.Button();
      this.ofd = new System.Windows.Forms.OpenFileDialog();
      this.fbd = new System.Windows.Forms.FolderBrowserDialog();
      this.btnHelp = new System.Windows.Forms.Button();
      this.groupBoxImport.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBoxImport
      // 
      this.groupBoxImport.Anchor = ((System.Windows.Forms.AnchorStyles) ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBoxImport.Controls.Add(this.bFileOpenBrowse);
      this.groupBoxImport.Controls.Add(this.labelOpenFileName);
      this.groupBoxImport.Controls.Add(this.labelOpenFile);
      this.groupBoxImport.Controls.Add(this.bProjectPathBrowse);
      this.groupBoxImport.Controls.Add(this.tbProjectName);
      this.groupBoxImport.Controls.Add(this.tbProjectPath);
      this.groupBoxImport.Controls.Add(this.labelProjectName);
      this.groupBoxImport.Controls.Add(this.labelProjectPath);
      this.groupBoxImport.Location = new System.Drawing.Point(8, 8);
      this.groupBoxImport.Name = "groupBoxImport";
      this.groupBoxImport.Size = new System.Drawing.Size(480, 137);
      this.groupBoxImport.TabIndex = 0;
      this.groupBoxImport.TabStop = false;
      this.groupBoxImport.Text = "Import settings";
      // 
      // bFileOpenBrowse
      // 
      this.bFileOpenBrowse.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.bFileOpenBrowse.Location = new System.Drawing.Point(444, 24);
      this.bFileOpenBrowse.Name = "bFileOpenBrowse";
      this.bFileOpenBrowse.Size = new System.Drawing.Size(28, 20);
      this.bFileOpenBrowse.TabIndex = 3;
      this.bFileOpenBrowse.Text = "...";
      this.bFileOpenBrowse.Click += new System.EventHandler(this.bFileOpenBrowse_Click);
      // 
      // labelOpenFileName
      // 
      this.labelOpenFileName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.labelOpenFileName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.labelOpenFileName.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelOpenFileName.Location = new System.Drawing.Point(132, 24);
      this.labelOpenFileName.Name = "labelOpenFileName";
      this.labelOpenFileName.Size = new System.Drawing.Size(304, 48);
      this.labelOpenFileName.TabIndex = 2;
      // 
      // labelOpenFile
      // 
      this.labelOpenFile.Location = new System.Drawing.Point(8, 24);
      this.labelOpenFile.Name = "labelOpenFile";
      this.labelOpenFile.Size = new System.Drawing.Size(124, 20);
      this.labelOpenFile.TabIndex = 1;
      this.labelOpenFile.Text = "Import &file";
      // 
      // bProjectPathBrowse
      // 
      this.bProjectPathBrowse.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.bProjectPathBrowse.Location = new System.Drawing.Point(444, 78);
      this.bProjectPathBrowse.Name = "bProjectPathBrowse";
      this.bProjectPathBrowse.Size = new System.Drawing.Size(28, 20);
      this.bProjectPathBrowse.TabIndex = 6;
      this.bProjectPathBrowse.Text = "...";
      this.bProjectPathBrowse.Click += new System.EventHandler(this.bProjectPathBrowse_Click);
      // 
      // tbProjectName
      // 
      this.tbProjectName.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbProjectName.Location = new System.Drawing.Point(132, 106);
      this.tbProjectName.Name = "tbProjectName";
      this.tbProjectName.Size = new System.Drawing.Size(304, 20);
      this.tbProjectName.TabIndex = 8;
      this.tbProjectName.TextChanged += new System.EventHandler(this.tbProjectName_TextChanged);
      this.tbProjectName.Leave += new System.EventHandler(this.tbProjectName_Leave);
      // 
      // tbProjectPath
      // 
      this.tbProjectPath.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.tbProjectPath.Location = new System.Drawing.Point(132, 78);
      this.tbProjectPath.Name = "tbProjectPath";
      this.tbProjectPath.Size = new System.Drawing.Size(304, 20);
      this.tbProjectPath.TabIndex = 5;
      this.tbProjectPath.Leave += new System.EventHandler(this.tbProjectPath_Leave);
      // 
      // labelProjectName
      // 
      this.labelProjectName.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelProjectName.Location = new System.Drawing.Point(8, 106);
      this.labelProjectName.Name = "labelProjectName";
      this.labelProjectName.Size = new System.Drawing.Size(124, 20);
      this.labelProjectName.TabIndex = 7;
      this.labelProjectName.Text = "Project &name";
      // 
      // labelProjectPath
      // 
      this.labelProjectPath.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.labelProjectPath.Location = new System.Drawing.Point(8, 78);
      this.labelProjectPath.Name = "labelProjectPath";
      this.labelProjectPath.Size = new System.Drawing.Size(124, 20);
      this.labelProjectPath.TabIndex = 4;
      this.labelProjectPath.Text = "Project &path";
      // 
      // bOK
      // 
      this.bOK.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.bOK.Location = new System.Drawing.Point(228, 152);
      this.bOK.Name = "bOK";
      this.bOK.Size = new System.Drawing.Size(84, 23);
      this.bOK.TabIndex = 1;
      this.bOK.Text = "&OK";
      this.bOK.Click += new System.EventHandler(this.bOK_Click);
      // 
      // bCancel
      // 
      this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.bCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.bCancel.Location = new System.Drawing.Point(316, 152);
      this.bCancel.Name = "bCancel";
      this.bCancel.Size = new System.Drawing.Size(84, 23);
      this.bCancel.TabIndex = 2;
      this.bCancel.Text = "&Cancel";
      this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
      // 
      // btnHelp
      // 
      this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnHelp.Location = new System.Drawing.Point(404, 152);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(84, 23);
      this.btnHelp.TabIndex = 3;
      this.btnHelp.Text = "&Help";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // CompleteProjectImportForm
      // 
      this.AcceptButton = this.bOK;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.CancelButton = this.bCancel;
      this.ClientSize = new System.Drawing.Size(494, 183);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.bCancel);
      this.Controls.Add(this.bOK);
      this.Controls.Add(this.groupBoxImport);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CompleteProjectImportForm";
      this.ShowInTaskbar = false;
      this.Text = "Import complete project";
      this.Load += new System.EventHandler(this.form_Load);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CompleteProjectImportForm_KeyDown);
      this.groupBoxImport.ResumeLayout(false);
      this.groupBoxImport.PerformLayout();
      this.ResumeLayout(false);

		}

		private void form_Load(object sender, System.EventArgs e)
		{
			// A null or empty path means no file was preselected, so the user must pick one before
			// the dialog is usable.
			if( openFilePath != null && openFilePath != string.Empty)
			{
				labelOpenFileName.Text = openFilePath;
				fillDefaultValues();
			}
			else
			{
				if( !showOpenFileDialog() )
				{
					DialogResult = DialogResult.Cancel;
					Close();
				}
			}
		}

		private void fillDefaultValues()
		{	// Fill all textboxes with default values
			labelOpenFileName.Text = openFilePath;
			// The chained assignment sets the field and the box together, replacing any folder
			// already typed whenever a new file is chosen.
			tbProjectPath.Text = projectPath = UserApplicationData.Instance.ProjectsPath;
			
			string fileName = openFilePath;
			// Strips the extension and then the folder part, for example "C:\Docs\job.xpr" gives
			// "job". A path with no '.' keeps its whole text before the folder part is removed.
			if ( fileName.LastIndexOf('.') >= 0 )
				fileName = fileName.Remove( fileName.LastIndexOf('.'), fileName.Length-fileName.LastIndexOf('.') );
			fileName = fileName.Remove( 0, fileName.LastIndexOf('\\')+1 );
			// Setting the box's Text fires tbProjectName_TextChanged, which may strip characters
			// from the box while projectName keeps the unstripped text until a Leave handler or OK
			// copies it back.
			tbProjectName.Text = projectName = fileName;
		}

		private bool showOpenFileDialog()
		{	// Show OpenFileDialog to select a PXF or XPR file to import
			// Returns True if a file has been chosen
      ofd = new OpenFileDialog();
			ofd.InitialDirectory = UserApplicationData.Instance.DocumentPath;
			ofd.Multiselect = false;
			ofd.CheckFileExists = true;
			ofd.CheckPathExists = true; 
			ofd.RestoreDirectory = true;
			ofd.ShowHelp = false;
			ofd.DereferenceLinks = true;

			// Three filter entries; the first, the default, matches all three extensions, and the
			// other two split them into XPR alone and PXF/PPF.
			ofd.Filter = RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "DocConverter.FilterFiles.AllSupportedFiles" ) + "(*.xpr;*.pxf;*.ppf)|*.xpr;*.pxf;*.ppf|"
				+ RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Project.CompleteProject.XPR" ) + "(*.xpr)|*.xpr|"
				+ RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Project.CompleteProject.Transit" ) + "(*.pxf;*.ppf)|*.pxf;*.ppf";

			if( ofd.ShowDialog() == DialogResult.OK )
			{
				openFilePath = ofd.FileName;
				labelOpenFileName.Text = openFilePath;
				fillDefaultValues();
				return true;
			}
			else
			{
				// The caller decides what a false result means: at load it closes the form, while
				// from the browse button the earlier selection stays.
				return false;
			}
		}

		private void showFolderBrowseDialog()
		{	// Show FolderBrowserDialog to select the project folder

      fbd = new FolderBrowserDialog();
			// Always starts in ProjectsPath, not in the folder currently typed in the box.
			fbd.SelectedPath = UserApplicationData.Instance.ProjectsPath;
			fbd.ShowNewFolderButton = true;
			
			if( fbd.ShowDialog() == DialogResult.OK )
			{
				// Taken without the checks in tbProjectPath_Leave; bOK_Click runs them again
				// before accepting.
				projectPath = fbd.SelectedPath;
				tbProjectPath.Text = projectPath;
			}
		}

		private void bCancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// The Leave handlers run again here because clicking OK through AcceptButton does not
		/// always move focus out of the boxes. If validation fails they restore the last text and
		/// refocus, and the dialog stays open.
		/// </summary>
		private void bOK_Click(object sender, System.EventArgs e)
		{
			// Check if we have to create a new directory.
			// If some error occured, change the DialogResult to cancel.
			validationFailed = false;
			// The name is checked only if the path passed, so at most one message box appears per
			// click.
			tbProjectPath_Leave(null, null);
			if ( !validationFailed )
				tbProjectName_Leave( null, null );
			if ( validationFailed )
				return;

			// For example, path "C:\Projects" and name "job" test "C:\Projects\job"; if it exists
			// the dialog stays open with focus on the name. The folder itself is not created here.
			if ( Directory.Exists( projectPath + "\\" + projectName ) )
			{
				string caption = RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Project.CompleteProject.ProjectAlreadyExist.Caption" );
				string yesNoCancel = RentaZoResourceManager.Instance.GetString( Assembly.GetExecutingAssembly(), "Project.CompleteProject.ProjectAlreadyExist.Text" );
				// The resource text receives the project name as argument 0 and the path as
				// argument 1.
				MessageBox.Show( this, String.Format( yesNoCancel, this.projectName, this.projectPath ), caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
				tbProjectName.Focus();
			}
			else
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		// project name must be filled
		private void tbProjectName_Leave( object sender, System.EventArgs e )
		{
			bool isValid = true;
			// Rejects any character from Path.GetInvalidPathChars, plus an empty name or a
			// directory separator in the test below.
			foreach ( char c in Path.GetInvalidPathChars() )
			{
				if ( tbProjectName.Text.IndexOf( c ) != -1 )
					isValid = false;
			}

			if ( tbProjectName.Text == "" || !isValid ||
				tbProjectName.Text.IndexOf( Path.DirectorySeparatorChar ) > 0 )
			{
				string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.ProjectNoName.Caption" );
				string ok = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.ProjectNoName.Text" );
				MessageBox.Show(this, ok, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				validationFailed = true;
				// Undo restores the text from before the last edit, and returning early leaves
				// projectName at its earlier value.
				tbProjectName.Undo();
				tbProjectName.Focus();
				return;
			}
			else
				projectName = tbProjectName.Text;
		}
		private void tbProjectPath_Leave( object sender, System.EventArgs e )
		{
			bool isValid = true;
			foreach ( char c in Path.GetInvalidPathChars() )
			{
				if ( tbProjectPath.Text.IndexOf( c ) != -1 )
					isValid = false;
			}

			if ( tbProjectPath.Text == "" || !isValid ||
				tbProjectPath.Text.StartsWith( " " ) )
			{
				string caption = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.ProjectNoPath.Caption" );
				string ok = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "Project.CompleteProject.ProjectNoPath.Text" );
				MessageBox.Show(this, ok, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				validationFailed = true;
				tbProjectPath.Undo();
				tbProjectPath.Focus();
				return;
			}
			else
				projectPath = tbProjectPath.Text;
		}

		private void bFileOpenBrowse_Click(object sender, System.EventArgs e)
		{
			showOpenFileDialog();
		}

		private void bProjectPathBrowse_Click(object sender, System.EventArgs e)
		{
			showFolderBrowseDialog();
		}

    private void btnHelp_Click(object sender, EventArgs e)
    {
      RentaZo.Controls.HelpHelper.ShowHelp(AppDefines.HelpFileName, "en_0100_completeproject.html");
    }

    private void CompleteProjectImportForm_KeyDown(object sender, KeyEventArgs e)
    {
      // KeyPreview is on, so F1 reaches the form even when a child control has focus; only plain
      // F1 matches, not F1 with a modifier.
      if (e.KeyData == Keys.F1)
      {
        btnHelp_Click(null, null);
      }
    }

    private void tbProjectName_TextChanged(object sender, EventArgs e)
    {
      // Runs on every change, including the value written by fillDefaultValues, so the box only
      // ever shows text returned by RemoveInvalidChars.
      tbProjectName.Text = TextTools.RemoveInvalidChars(tbProjectName.Text);
    }
	}
}
