using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Project.TabDocuments;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	/// <summary>
	/// The project's translation document list with its import command (in no part; written from the new project wizard's
	/// documents page, NpDocumentsControl). Only what that page calls: the list, the import, and the one-document limit of
	/// the demo mode; and what DeletedDocumentsControl, which derives from it, calls: the link commands, the list's source,
	/// the selection and the language mode.
	/// </summary>
	public class TranslationProjectSettingsControl : UserControl
	{
		/// <summary>The document list (in no part; written from DeletedDocumentsControl, which sets it to show deleted documents).</summary>
		protected class DocumentListView : ListView
		{
			/// <summary>The list holds deleted documents: their rows are greyed.</summary>
			public bool ShowsDeletedItems { get; set; }
		}

		public delegate void DocumentListChangedDelegate();

		/// <summary>What ProjectTranslationsControl raises when its command states need updating (written from that caller).</summary>
		public delegate void OnNeedUpdateCommandUI();

		/// <summary>Raised after documents were imported.</summary>
		public event DocumentListChangedDelegate DocumentListChanged;

		private ProjectDocument document;
		private readonly DocumentListView lvDocuments = new DocumentListView { Name = "lvDocuments", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
		private readonly LinkLabel llImport = new LinkLabel { Name = "llImport", Text = "Import...", Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleLeft };

		protected LinkCommandControl linkCommandControl1 = new LinkCommandControl { Name = "linkCommandControl1", Dock = DockStyle.Top, Visible = false };

		protected DocumentListView translationSettingsDataGrid => lvDocuments;

		/// <summary>The list shows the documents of the selected target language or of all.</summary>
		protected LanguageMode languageMode = LanguageMode.SelectedLang;

		/// <summary>Set by ProjectTranslationsControl when the language mode of the page changes (written from that caller).</summary>
		public LanguageMode LanguageMode
		{
			set { languageMode = value; }
		}

		public TranslationProjectSettingsControl()
		{
			lvDocuments.Columns.Add("Name", 400);
			lvDocuments.Columns.Add("Target language", 150);
			Controls.Add(lvDocuments);
			Controls.Add(llImport);
			Controls.Add(linkCommandControl1);
			llImport.LinkClicked += llImport_LinkClicked;
			lvDocuments.SelectedIndexChanged += (s, e) => SetTranslationControlStates();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public ProjectDocument Document
		{
			get { return document; }
			set
			{
				document = value;
				if (document != null)
				{
					AddCommands(document);
					linkCommandControl1.Visible = linkCommandControl1.Commands.Count > 0;
				}
				FillTranslationList();
			}
		}

		/// <summary>The documents selected in the list, null when none is.</summary>
		public ProjectTranslationDocumentInfo[] SelectedTranslationDocuments =>
			lvDocuments.SelectedItems.Count == 0 ? null : lvDocuments.SelectedItems.Cast<ListViewItem>().Select(i => (ProjectTranslationDocumentInfo)i.Tag).ToArray();

		/// <summary>The selected documents as ProjectTranslationsControl hands them on; the list holds whole documents, no divisions.</summary>
		public RentaZo.CoreStructures.IDocumentInfo[] SelectedDocumentsAndDivisions => SelectedTranslationDocuments;

		/// <summary>The selected documents to deliver, each whole (no divisions), as LocalProjectSourceFilesControl builds them.</summary>
		public LocalCopyDeliveryItem[] LocalCopyDeliveryItems =>
			SelectedTranslationDocuments?.Select(d => new LocalCopyDeliveryItem { DocInfo = d, Divisions = null }).ToArray();

		/// <summary>Selects the document of this name and target language (ProjectTranslationsControl.GoToDocument).</summary>
		public void SelectDocument(string documentName, string langIsoCode)
		{
			foreach (ListViewItem item in lvDocuments.Items)
			{
				var info = (ProjectTranslationDocumentInfo)item.Tag;
				item.Selected = info.Name == documentName && info.TargetLangCode == langIsoCode;
				if (item.Selected)
					item.EnsureVisible();
			}
		}

		/// <summary>
		/// Whether the user may deliver every selected document of a local copy of an online project (written from
		/// ProjectTranslationsControl): the project manager may; anyone else only documents assigned to them.
		/// </summary>
		public bool UserCanDeliverAllOnlineDocs()
		{
			return document.UserIsPMInOnlineProject || (SelectedTranslationDocuments ?? new ProjectTranslationDocumentInfo[0])
				.All(d => document.GetDocumentAssignmentRole(d.DocumentGuid, true) != RentaZo.CoreStructures.DocumentAssignmentRoles.NotDefined);
		}

		/// <summary>The list edits no cells: nothing to commit (ProjectTranslationsControl.ForceEndEdit).</summary>
		public void ForceEndEdit()
		{
		}

		/// <summary>Refreshes the list when its page is shown (ProjectTranslationsControl.UpdateOnShown).</summary>
		public void UpdateOnShown()
		{
			FillTranslationList();
		}

		/// <summary>The commands of the link bar; the list alone has none.</summary>
		protected virtual void AddCommands(ProjectDocument doc)
		{
		}

		/// <summary>Enables the commands for the selection.</summary>
		protected virtual void SetTranslationControlStates()
		{
		}

		/// <summary>The documents the list shows.</summary>
		protected virtual ProjectTranslationDocumentInfoCollection GetTranslationInfos()
		{
			return document.TranslationInfos;
		}

		/// <summary>The new project wizard sets it off: the list there offers the import only.</summary>
		public bool FullFunctionality { get; set; }

		/// <summary>In the demo mode a project holds one document at most.</summary>
		public bool DemoMode { get; set; }

		/// <summary>The older new project wizard (RentaZo.Project.Legacy.NewProjectForm) sets it: the short form of the page there.</summary>
		public bool ReducedView { get; set; }

		/// <summary>The number of documents listed (the older new project wizard enables Finish in the demo mode at one).</summary>
		public int DocumentNumber => document == null ? 0 : document.TranslationInfos.Count;

		public void UpdateDataGrid()
		{
			FillTranslationList();
		}

		public void FillTranslationList()
		{
			lvDocuments.BeginUpdate();
			lvDocuments.Items.Clear();
			if (document != null)
			{
				foreach (var info in GetTranslationInfos())
				{
					var item = new ListViewItem(new[] { info.Name, info.TargetLangCode == null ? string.Empty : new Language(info.TargetLangCode).DisplayName }) { Tag = info };
					if (lvDocuments.ShowsDeletedItems)
						item.ForeColor = SystemColors.GrayText;
					lvDocuments.Items.Add(item);
				}
			}
			lvDocuments.EndUpdate();
			// A list of deleted documents offers no import.
			llImport.Visible = !lvDocuments.ShowsDeletedItems;
			if (document != null)
				SetTranslationControlStates();
		}

		protected void FireDocumentListChangedEvent()
		{
			DocumentListChanged?.Invoke();
		}

		private void llImport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			if (DemoMode && document.TranslationInfos.Count >= 1)
			{
				string caption = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.DemoOnlyOneDoc.Caption");
				string message = RentaZoResourceManager.Instance.GetString("TranslationProjectSettingsControl.DemoOnlyOneDoc.Text");
				MessageBox.Show(ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			int before = document.TranslationInfos.Count;
			document.ImportDocumentWithOptions(ParentForm);
			FillTranslationList();
			if (document.TranslationInfos.Count != before)
				FireDocumentListChangedEvent();
		}
	}
}
