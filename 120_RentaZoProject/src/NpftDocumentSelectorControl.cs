using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.Job;
using RentaZo.Project.ProjectOperations;

namespace RentaZo.Project
{
	/// <summary>
	/// The local-computer page of NpftDocumentSourceSelectorControl (in no part of the first commit; written from its
	/// calls): the files to import, added one by one or as folders (with their subfolders), and their languages found
	/// by the program's language detection job.
	/// </summary>
	class NpftDocumentSelectorControl : UserControl
	{
		private readonly ListBox lbFiles = new ListBox();
		private readonly Button btnAddFiles = new Button();
		private readonly Button btnAddFolder = new Button();
		private readonly Button btnRemove = new Button();

		private readonly List<string> filePaths = new List<string>();
		private readonly List<string> folders = new List<string>();
		// Whether any file was added by itself rather than found in an added folder.
		private bool filesAddedOneByOne;
		// Cleared whenever the list changes, so the next DetectLanguageIfNeeded runs the detection again.
		private bool languagesDetected;

		/// <summary>A file of the list as a grid row shows it (written from its caller, ImportLTServerSelector's binding source).</summary>
		public class ImportableFileDisplayRecord
		{
			public string FileName { get; set; }
			public string Directory { get; set; }
		}

		public NpftDocumentSelectorControl()
		{
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
			btnAddFiles.AutoSize = btnAddFolder.AutoSize = btnRemove.AutoSize = true;
			btnAddFiles.Text = RentaZoResourceManager.Instance.GetString("Project.NpftDocumentSelectorControl.AddFiles");
			btnAddFolder.Text = RentaZoResourceManager.Instance.GetString("Project.NpftDocumentSelectorControl.AddFolder");
			btnRemove.Text = RentaZoResourceManager.Instance.GetString("Project.NpftDocumentSelectorControl.Remove");
			btnAddFiles.Click += btnAddFiles_Click;
			btnAddFolder.Click += btnAddFolder_Click;
			btnRemove.Click += btnRemove_Click;
			buttons.Controls.AddRange(new Control[] { btnAddFiles, btnAddFolder, btnRemove });
			lbFiles.Dock = DockStyle.Fill;
			lbFiles.SelectionMode = SelectionMode.MultiExtended;
			lbFiles.HorizontalScrollbar = true;
			Controls.Add(lbFiles);
			Controls.Add(buttons);
		}

		public List<string> FilePaths => new List<string>(filePaths);

		/// <summary>
		/// True when the files came from exactly one folder and from nothing else: their folder structure is then kept
		/// under BaseFolder.
		/// </summary>
		public bool IsOnlyOneFolderStructureGiven => folders.Count == 1 && !filesAddedOneByOne;

		/// <summary>
		/// The one folder given, or null (see IsOnlyOneFolderStructureGiven).
		/// </summary>
		public string BaseFolder => IsOnlyOneFolderStructureGiven ? folders[0] : null;

		/// <summary>
		/// The most probable source language of the files, after DetectLanguageIfNeeded; null if none was found.
		/// </summary>
		public string DetectedSourceLanguage { get; private set; }

		/// <summary>
		/// The target languages that the (bilingual) files name, after DetectLanguageIfNeeded.
		/// </summary>
		public List<string> DetectedTargetLanguages { get; private set; } = new List<string>();

		/// <summary>
		/// Adds the given paths (the command line's): a folder with the files under it, a file by itself; paths that
		/// name nothing are skipped.
		/// </summary>
		public void SetImportableFiles(List<string> paths)
		{
			foreach (string path in paths)
			{
				if (Directory.Exists(path))
					addFolder(path);
				else if (File.Exists(path))
					addFile(path);
			}
		}

		/// <summary>
		/// Runs the language detection on the listed files unless it ran on this list already; false if the job did
		/// not finish successfully (cancelled or failed). With no files there is nothing to detect.
		/// </summary>
		public bool DetectLanguageIfNeeded()
		{
			if (languagesDetected || filePaths.Count == 0)
				return true;
			var job = new LanguageDetectionJob(filePaths.ToArray());
			ClientJobExecuter.ExecuteWithProgressForm(job, ParentForm, false, false);
			if (!job.JobInfo.IsFinishedsuccessfully)
				return false;
			DetectedSourceLanguage = job.MostProbableLanguageCode;
			DetectedTargetLanguages = new List<string>(job.TargetLangCodes);
			languagesDetected = true;
			return true;
		}

		private void addFile(string path)
		{
			filesAddedOneByOne = true;
			addToList(path);
		}

		private void addFolder(string folder)
		{
			if (folders.Contains(folder))
				return;
			folders.Add(folder);
			foreach (string path in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
				addToList(path);
		}

		private void addToList(string path)
		{
			if (filePaths.Contains(path))
				return;
			filePaths.Add(path);
			lbFiles.Items.Add(path);
			languagesDetected = false;
		}

		private void btnAddFiles_Click(object sender, EventArgs e)
		{
			using (var dialog = new OpenFileDialog { Multiselect = true })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					SetImportableFiles(new List<string>(dialog.FileNames));
			}
		}

		private void btnAddFolder_Click(object sender, EventArgs e)
		{
			using (var dialog = new FolderBrowserDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					SetImportableFiles(new List<string> { dialog.SelectedPath });
			}
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			var selected = new List<string>();
			foreach (object item in lbFiles.SelectedItems)
				selected.Add((string)item);
			foreach (string path in selected)
			{
				filePaths.Remove(path);
				lbFiles.Items.Remove(path);
			}
			// A removed file may have come from a folder: the list is then no longer that folder's structure.
			if (selected.Count > 0)
			{
				filesAddedOneByOne |= folders.Count > 0;
				languagesDetected = false;
			}
		}
	}
}
