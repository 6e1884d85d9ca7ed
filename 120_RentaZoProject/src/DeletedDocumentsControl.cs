/*
 * Shows a project's deleted translation documents, because GetTranslationInfos returns
 * Document.DeletedTranslationInfos and the grid is switched to show deleted items. Its only
 * command is "Reports", offered both as a link command and as a context-menu item.
 * SetTranslationControlStates turns both on only when exactly one document is selected in
 * SelectedLang mode, and it attaches the context menu only in SelectedLang mode with a selection.
 * A report then opens a history report dialog for that document.
 */
namespace RentaZo.Project
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;

	using Bridarix.Utils.GUI;

	using RentaZo.Common;
	using RentaZo.Common.GUI;
	using RentaZo.Common.ResFx;
	using RentaZoMenuStripRenderer = RentaZo.Controls.MenuStripRendererProvider;

	public class DeletedDocumentsControl : TranslationProjectSettingsControl
	{
		private System.ComponentModel.IContainer components;
		private ContextMenuStrip contextMenuStripSelectionAvailable;
		private ToolStripMenuItem reportsToolStripMenuItem;

		/// <summary>
		/// The key is a fixed prefix plus the command name, so "Reports" becomes
		/// "DeletedDocumentsControl.Commands.Link.Reports"; getMenuString works the same way with a
		/// ".Menu." prefix.
		/// </summary>
		private string getLinkString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetString("DeletedDocumentsControl.Commands.Link." + commandName);
		}
		private string getMenuString(string commandName)
		{
			return RentaZoResourceManager.Instance.GetString("DeletedDocumentsControl.Commands.Menu." + commandName);
		}
		/// <summary>
		/// Gives the link bar a fresh context menu and uses the shared renderer only when one
		/// exists. It registers the command under the key "Reports", the key
		/// SetTranslationControlStates later looks up.
		/// </summary>
		protected override void AddCommands(ProjectDocument doc)
		{
			linkCommandControl1.ContextMenu = new ContextMenuStrip();
			if (RentaZoMenuStripRenderer.TheRenderer != null)
			{
				linkCommandControl1.ContextMenu.Renderer = RentaZoMenuStripRenderer.TheRenderer;
			}
			linkCommandControl1.Commands.AddCommand("Reports", this.getLinkString("Reports"), this.getMenuString("Reports"), RentaZo.Controls.LinkCommandControl.CommandColumn.Primary, false);
		}

		protected override void SetTranslationControlStates()
		{
			// Exactly one selected document is required because handleReports reads only element
			// 0. In any other language mode, or with no selection, the command is disabled and the
			// context menu is removed.
			if (SelectedTranslationDocuments != null && base.languageMode == LanguageMode.SelectedLang)
			{
				base.linkCommandControl1.Commands["Reports"].Enabled = reportsToolStripMenuItem.Enabled = this.SelectedTranslationDocuments.Length == 1;
				this.ContextMenuStrip = contextMenuStripSelectionAvailable;
			}
			else
			{
				base.linkCommandControl1.Commands["Reports"].Enabled = false;
				this.ContextMenuStrip = null;
			}
		}


		private void handleReports()
		{
			// The report form is shown modally and disposed as soon as the dialog closes.
			using (HistoryGraphReportsForm form = new HistoryGraphReportsForm(this.Document, this.SelectedTranslationDocuments[0].DocumentInfo, false))
			{
				form.ShowDialog();
			}
		}



		private void handleRestore()
		{
			// Listeners are told the document list changed only when the restore call returns
			// true.
			if (Document.RestoreDeletedDocument(this.SelectedTranslationDocuments[0]))
			{
				this.FireDocumentListChangedEvent();
			}
		}



		public DeletedDocumentsControl()
		{
			InitializeComponent();

			setContextMenuStripItemTexts();

			// The list shown comes from the deleted-document collection, so the grid must be told
			// to display deleted items.
			translationSettingsDataGrid.ShowsDeletedItems = true;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override ProjectTranslationDocumentInfoCollection GetTranslationInfos()
		{
			return Document.DeletedTranslationInfos;
		}

		private void setContextMenuStripItemTexts()
		{
			// Overwrites the designer's fixed "Reports" text with the localized resource string.
			reportsToolStripMenuItem.Text = RentaZoResourceManager.Instance.GetString("DeletedDocumentsControl.ContextMenuStripItem.Reports");
		}

		private void reportsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			handleReports();
		}

		private void restoreToolStripMenuItem_Click(object sender, EventArgs e)
		{
			handleRestore();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.contextMenuStripSelectionAvailable = new ContextMenuStrip(this.components);
			this.reportsToolStripMenuItem = new ToolStripMenuItem();
			this.contextMenuStripSelectionAvailable.SuspendLayout();
			this.SuspendLayout();

			// 
			// contextMenuStripSelectionAvailable
			// 
			this.contextMenuStripSelectionAvailable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.reportsToolStripMenuItem });
			this.contextMenuStripSelectionAvailable.Name = "contextMenuStripSelectionAvailable";
			this.contextMenuStripSelectionAvailable.Size = new System.Drawing.Size(153, 48);
			// 
			// reportsToolStripMenuItem
			// 
			this.reportsToolStripMenuItem.Name = "reportsToolStripMenuItem";
			this.reportsToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
			this.reportsToolStripMenuItem.Text = "Reports";
			this.reportsToolStripMenuItem.Click += new System.EventHandler(this.reportsToolStripMenuItem_Click);
			// 
			// DeletedDocumentsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DeletedDocumentsControl";
			this.Controls.SetChildIndex(this.linkCommandControl1, 0);
			this.Controls.SetChildIndex(this.translationSettingsDataGrid, 0);
			this.contextMenuStripSelectionAvailable.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}

}
