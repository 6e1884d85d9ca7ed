// Written from its caller (ImportFolderStructureForm, the folder structure import dialog); no part of the
// first commit holds it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RentaZo.DocConverterFramework;

namespace RentaZo.Project
{
	/// <summary>
	/// Picks a folder and lists the files under it (subfolders included) that can be imported: those
	/// matching ExtensionsToAdd (patterns such as "*.docx"; all supported types when not set), with the
	/// image files too when ImportImages is on. Every listed file is checked, except those already in the
	/// project (AddProjectFiles); ImportableFiles are the checked ones.
	/// </summary>
	public class ImportFolderControl : UserControl
	{
		private Label lblFolder;
		private TextBox txtFolder;
		private Button btnBrowse;
		private CheckBox chkImportImages;
		private Label lblFiles;
		private CheckedListBox lstFiles;

		private List<string> extensionsToAdd;
		private readonly HashSet<string> projectFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

		public ImportFolderControl()
		{
			InitializeComponent();
		}

		/// <summary>The file patterns to list ("*.ext"); null lists every supported file type.</summary>
		public List<string> ExtensionsToAdd
		{
			get { return extensionsToAdd; }
			set
			{
				extensionsToAdd = value;
				refreshFileList();
			}
		}

		/// <summary>Whether image files are listed too.</summary>
		public bool ImportImages
		{
			get { return chkImportImages.Checked; }
			set { chkImportImages.Checked = value; }
		}

		/// <summary>Files already in the project: they are listed unchecked.</summary>
		public void AddProjectFiles(IEnumerable<string> files)
		{
			foreach (string f in files.Where(f => !string.IsNullOrEmpty(f)))
			{
				projectFiles.Add(f);
			}
			refreshFileList();
		}

		/// <summary>The checked files, full paths.</summary>
		public List<string> ImportableFiles
		{
			get { return lstFiles.CheckedItems.Cast<string>().Select(rel => Path.Combine(SelectedFolder, rel)).ToList(); }
		}

		public string SelectedFolder
		{
			get { return txtFolder.Text.Trim(); }
		}

		private List<string> patterns()
		{
			IEnumerable<string> result = extensionsToAdd ?? DocumentConverterFactory.GetAllSupportedFileTypes(false);
			if (ImportImages)
			{
				result = result.Union((DocumentConverterFactory.SupportedExtensionsForEmbeddedImages ?? new string[0]).Select(ext => "*" + ext));
			}
			else if (extensionsToAdd != null)
			{
				// The images are left out unless asked for, even when the given patterns name them.
				var images = new HashSet<string>((DocumentConverterFactory.SupportedExtensionsForEmbeddedImages ?? new string[0]).Select(ext => "*" + ext), StringComparer.OrdinalIgnoreCase);
				result = result.Where(p => !images.Contains(p));
			}
			return result.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
		}

		private void refreshFileList()
		{
			lstFiles.BeginUpdate();
			lstFiles.Items.Clear();
			string folder = SelectedFolder;
			if (folder.Length != 0 && Directory.Exists(folder))
			{
				var files = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
				foreach (string pattern in patterns())
				{
					try
					{
						files.UnionWith(Directory.GetFiles(folder, pattern, SearchOption.AllDirectories));
					}
					catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException)
					{
						// An unreadable subfolder leaves out what it holds.
					}
				}
				string root = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				foreach (string f in files)
				{
					lstFiles.Items.Add(f.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? f.Substring(root.Length) : f, !projectFiles.Contains(f));
				}
			}
			lstFiles.EndUpdate();
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				dlg.SelectedPath = SelectedFolder;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					txtFolder.Text = dlg.SelectedPath;
					refreshFileList();
				}
			}
		}

		/// <summary>A typed folder is listed when the user leaves the box (not on every key, which would scan partial paths).</summary>
		private void txtFolder_Validated(object sender, EventArgs e)
		{
			refreshFileList();
		}

		private void chkImportImages_CheckedChanged(object sender, EventArgs e)
		{
			refreshFileList();
		}

		private void InitializeComponent()
		{
			this.lblFolder = new Label();
			this.txtFolder = new TextBox();
			this.btnBrowse = new Button();
			this.chkImportImages = new CheckBox();
			this.lblFiles = new Label();
			this.lstFiles = new CheckedListBox();
			this.SuspendLayout();
			//
			// lblFolder
			//
			this.lblFolder.AutoSize = true;
			this.lblFolder.Location = new Point(0, 6);
			this.lblFolder.Name = "lblFolder";
			this.lblFolder.Text = "Folder:";
			//
			// txtFolder
			//
			this.txtFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.txtFolder.Location = new Point(60, 3);
			this.txtFolder.Name = "txtFolder";
			this.txtFolder.Size = new Size(570, 20);
			this.txtFolder.TabIndex = 0;
			this.txtFolder.Validated += new EventHandler(this.txtFolder_Validated);
			//
			// btnBrowse
			//
			this.btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnBrowse.Location = new Point(640, 1);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new Size(80, 23);
			this.btnBrowse.TabIndex = 1;
			this.btnBrowse.Text = "Browse...";
			this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
			//
			// chkImportImages
			//
			this.chkImportImages.AutoSize = true;
			this.chkImportImages.Location = new Point(60, 30);
			this.chkImportImages.Name = "chkImportImages";
			this.chkImportImages.TabIndex = 2;
			this.chkImportImages.Text = "Import image files";
			this.chkImportImages.CheckedChanged += new EventHandler(this.chkImportImages_CheckedChanged);
			//
			// lblFiles
			//
			this.lblFiles.AutoSize = true;
			this.lblFiles.Location = new Point(0, 56);
			this.lblFiles.Name = "lblFiles";
			this.lblFiles.Text = "Files to import:";
			//
			// lstFiles
			//
			this.lstFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstFiles.CheckOnClick = true;
			this.lstFiles.IntegralHeight = false;
			this.lstFiles.Location = new Point(0, 74);
			this.lstFiles.Name = "lstFiles";
			this.lstFiles.Size = new Size(720, 238);
			this.lstFiles.TabIndex = 3;
			//
			// ImportFolderControl
			//
			this.Controls.Add(this.lblFolder);
			this.Controls.Add(this.txtFolder);
			this.Controls.Add(this.btnBrowse);
			this.Controls.Add(this.chkImportImages);
			this.Controls.Add(this.lblFiles);
			this.Controls.Add(this.lstFiles);
			this.Name = "ImportFolderControl";
			this.Size = new Size(720, 312);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
