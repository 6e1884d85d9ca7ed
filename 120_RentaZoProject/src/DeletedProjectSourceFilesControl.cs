/*
 * Lists a server project's deleted documents in a grid and offers two commands on them, Reports
 * and Download, through both the link command bar and a right-click menu. The constructor builds
 * the designer controls and then applies localized texts. The grid gets a data source manager and
 * formatter made for deleted documents. SetLinkCommandStates enables the commands only when
 * exactly one document is selected in selected-language mode, and the command handlers rely on
 * that by reading the first entry from GetSelectedDocs, which gathers the distinct document infos
 * behind the selected rows.
 */
using System;
using System.IO;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.GUI;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.Dialogs.Versioning;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZoLocalized = RentaZo.Common.RentaZoLocalizedAttribute;
// the current server document model (062): the older ServerProjectTranslationDocInfo and its collection are these
using ServerProjectTranslationDocInfo = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2;
using ServerProjectTranslationDocInfoCollection = RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfoCollection2;

namespace RentaZo.Project
{
	/// <summary>
	/// This class represents the list of deleted documents of a server project.
	/// </summary>
	[RentaZoLocalized]
	public partial class DeletedProjectSourceFilesControl : ProjectSourceFilesControl
	{
		/// <summary>
		/// The key is the fixed prefix plus the command name, so "Reports" looks up
		/// "ProjectSourceFilesControl.Commands.Link.Reports".
		/// </summary>
		private string getLinkString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.Link." + commandName);
		}
		private string getMenuString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetString("ProjectSourceFilesControl.Commands.Menu." + commandName);
		}
		protected override void AddCommands()
		{
			// Each call gives the link bar a new menu, which gets the shared renderer only when
			// one has been set.
			linkCommandControl.ContextMenu = new ContextMenuStrip();
			if (RentaZoMenuStripRenderer.TheRenderer != null)
				linkCommandControl.ContextMenu.Renderer = RentaZoMenuStripRenderer.TheRenderer;

			// Reports goes in the left column and Download in the right. Whether they are enabled
			// is decided later by SetLinkCommandStates.
			linkCommandControl.Commands.AddCommand("Reports", getLinkString("Reports"), getMenuString("Reports"), LinkCommandControl.CommandColumn.Left, false);
			linkCommandControl.Commands.AddCommand("Download", getLinkString("Download"), getMenuString("Download"), LinkCommandControl.CommandColumn.Right, false);
		}
		protected override void SetLinkCommandStates()
		{
			ServerProjectTranslationDocInfoCollection selectedDocs = GetSelectedDocs();
			// With two documents selected, Count is 2, so both commands are disabled but the menu
			// stays attached. Outside selected-language mode, the else branch turns everything
			// off.
			if (selectedDocs != null && languageMode == LanguageMode.SelectedLang)
			{
				linkCommandControl.Commands["Reports"].Enabled = reportsToolStripMenuItem.Enabled = (selectedDocs.Count == 1);
				linkCommandControl.Commands["Download"].Enabled = downloadToolStripMenuItem.Enabled = (selectedDocs.Count == 1);
				// The right-click menu is attached only in this branch. Otherwise it is set to
				// null so that right-clicking shows nothing.
				ContextMenuStrip = contextMenuStrip;
			}
			else
			{
				linkCommandControl.Commands["Reports"].Enabled = false;
				linkCommandControl.Commands["Download"].Enabled = false;
				ContextMenuStrip = null;
			}
		}
		#region -- Command handlers --
		private void handleReports()
		{
			// Uses the first selected document. This is safe to call only while the enabling rule
			// guarantees a single selection.
			using (HistoryGraphReportsForm form = new HistoryGraphReportsForm(projectDocument, GetSelectedDocs()[0].DocumentInfo, false))
			{
				form.ShowDialog(ParentForm);
			}
		}
		private void handleDownload()
		{
			var doc = GetSelectedDocs()[0];
			using (var saveDialog = new SaveFileDialog())
			{
				saveDialog.AddExtension = true;
				saveDialog.DefaultExt = "mqxlz"; // the server keeps a deleted document as <name>_<lang>.mqxlz (DownloadMqxlzJob); the older .mbd is no more
				// For a document named "report" with target "de", this gives "report_de", and
				// AddExtension appends ".mqxlz". Path.GetFileName drops any directory part of the
				// name.
				saveDialog.FileName = Path.GetFileName(doc.Name + "_" + doc.TargetLangCode);
				saveDialog.Filter = RentaZoResourceManager.Instance.GetString("Project.BilingualXLIFFDocuments.FilterText") + @"|*.mqxlz"; // as the built ServerProjectDeletedSourceFilesControl
				saveDialog.OverwritePrompt = true;
				if (saveDialog.ShowDialog() == DialogResult.OK)
				{
					// The job runs inside a remoting context with the normal request timeout,
					// which is disposed when the block ends.
					using (new RemotingInvocationContext(RemotingInvocationContext.TimeOutEnum.normalRequestTimeOut))
					{
						DownloadMqxlzJob job = new DownloadMqxlzJob( // older DownloadMbdJob: the built download of a deleted document (same arguments)
							ParentForm,
							projectDocument.ServerURLForServerProject,
							projectDocument.ServerProjectGuid,
							doc.DocumentGuid,
							doc.Name,
							doc.TargetLangCode,
							saveDialog.FileName);
						job.ExecuteWithProgressForm();
					}
				}
			}
		}
		private void handleRestore()
		{
			// After the server restores the document, the event tells listeners that the document
			// list has changed.
			serverProjectManager.RestoreDocument(projectDocument.ServerProjectGuid, GetSelectedDocs()[0].DocumentGuid);
			FireDocumentListChangedEvent();
		}
		#endregion

		public DeletedProjectSourceFilesControl()
			: base(false)
		{
			InitializeComponent();
			// Localization runs after InitializeComponent because the controls whose texts it sets
			// must already exist.
			RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
		}

		protected override void InitializeTranslationGrid()
		{
			translationDocDataGridView.Initialize(
								this.languageMode,
								this.currentTargetLangIsoCode,
								new DeletedServerTranslationDocDataSourceManager(this.projectDetailedInfo),
								new DeletedServerTranslationDocDataGridViewFormatter()
								);
		}

		public override void ReInitDocumentList(bool restoreSelection = true)
		{
			// The deleted-document list is reloaded on the project before the grid redraws its
			// rows from it.
			projectDocument.ReInitDeletedServerProjectTranslationDocs();
			translationDocDataGridView.RefreshRows();
		}
		protected override ServerProjectTranslationDocInfoCollection GetSelectedDocs()
		{
			var docsToDelete = new ServerProjectTranslationDocInfoCollection();
			// One displayed record can carry several bound document infos. The Contains check
			// keeps a document that appears in more than one selected row from being added twice.
			foreach (DeletedServerTranslationDocDisplayedRecord translationDocRecord in translationDocDataGridView.GetSelectedRowsDisplayedRecords())
			{
				foreach (ServerProjectTranslationDocInfo docInfo in translationDocRecord.DataBoundItems)
				{
					if (!docsToDelete.Contains(docInfo))
						docsToDelete.Add(docInfo);
				}
			}
			return docsToDelete;
		}
		private void setContextMenuStripItemTexts()
		{
			// Both texts come from the resource manager under the DeletedDocumentsControl keys.
			reportsToolStripMenuItem.Text = RentaZoResourceManager.Instance.GetString("DeletedDocumentsControl.ContextMenuStripItem.Reports");
			downloadToolStripMenuItem.Text = RentaZoResourceManager.Instance.GetString("DeletedDocumentsControl.ContextMenuStripItem.Download");
		}
		#region -- Context Menu event handlers --
		private void reportsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			handleReports();
		}
		private void downloadToolStripMenuItem_Click(object sender, EventArgs e)
		{
			handleDownload();
		}
		private void restoreToolStripMenuItem_Click(object sender, EventArgs e)
		{
			handleRestore();
		}
		#endregion
		public bool ContainsDocument()
		{
			// Returns true whenever the project has at least one deleted document, whatever the
			// current selection is.
			return (projectDetailedInfo.DeletedDocuments.Count > 0);
		}
	}
}
