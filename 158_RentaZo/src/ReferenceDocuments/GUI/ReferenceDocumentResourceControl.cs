using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI.Import;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The corpus (LiveDocs) list where the program shows it: the resource console's LiveDocs page, the project
	/// window's Reference documents page (120's CategoryPageHandler) and Muse's retrain dialog (134). It is the corpus
	/// list CorpusManipulatorControl with what those places call besides: the category-page calls, where it is shown,
	/// a header text, and the commands that import documents into the selected corpus.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class ReferenceDocumentResourceControl : CorpusManipulatorControl, ISelectableCategoryTabPage
	{
		/// <summary>Where the page is shown ("LocalProject", "ServerProject", "ResourceCenter"), as CorpusImportForm takes it.</summary>
		public string ShownFrom;

		private Label lblHeaderText;

		public ReferenceDocumentResourceControl(bool showLinks)
		{
			Initialize(showLinks);
		}

		/// <summary>The designer's form (134's Muse retrain dialog places the list so).</summary>
		public ReferenceDocumentResourceControl()
			: this(true)
		{
		}

		/// <summary>A bold header above the list (the Muse retrain dialog names its corpora so).</summary>
		public void SetHeaderText(string text)
		{
			if (lblHeaderText == null)
			{
				lblHeaderText = new Label { Dock = DockStyle.Top, Height = 20, Font = new Font(Font, FontStyle.Bold) };
				Controls.Add(lblHeaderText);
			}
			lblHeaderText.Text = text;
		}

		/// <summary>Must be followed by AfterSelected, which resumes the layout and the list refresh suspended here.</summary>
		public void BeforeSelected()
		{
			SuspendListRefresh();
			SuspendLayout();
			Dock = DockStyle.Fill;
		}

		public void AfterSelected()
		{
			ResumeLayout();
			CommitListRefresh();
		}

		public void OnUnselected()
		{
		}

		protected override void InitCommandTable()
		{
			base.InitCommandTable();
			addCommandBindingWithAction(AppCommands.CorpusImportDocument, () => importIntoSelectedCorpus(false, false));
			addCommandBindingWithAction(AppCommands.CorpusImportReferenceFile, () => importIntoSelectedCorpus(true, false));
			addCommandBindingWithAction(AppCommands.CorpusImportFolderStructure, () => importIntoSelectedCorpus(false, true));
		}

		protected override void handleUpdateCommandUI()
		{
			base.handleUpdateCommandUI();
			bool corpusSelected = SelectedCorpus != null;
			safeSetEnabledCommandBinding(AppCommands.CorpusImportDocument, corpusSelected);
			safeSetEnabledCommandBinding(AppCommands.CorpusImportReferenceFile, corpusSelected);
			safeSetEnabledCommandBinding(AppCommands.CorpusImportFolderStructure, corpusSelected);
		}

		/// <summary>
		/// Imports picked files (or every file of a picked folder and its subfolders) into the selected corpus, then
		/// shows the corpus's new document count in the list.
		/// </summary>
		private void importIntoSelectedCorpus(bool referenceFiles, bool folder)
		{
			CorpusInfo corpus = SelectedCorpus;
			if (corpus == null)
				return;
			string[] files = null;
			string basePath = null;
			if (folder)
			{
				using (var dialog = new FolderBrowserDialog())
				{
					if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
						return;
					basePath = dialog.SelectedPath;
					files = Directory.GetFiles(basePath, "*", SearchOption.AllDirectories);
					if (files.Length == 0)
						return;
				}
			}
			if (LiveDocsImportController.ImportIntoCorpus(FindForm(), corpus, referenceFiles, files, basePath) != null)
				InitList(false);
		}
	}
}
