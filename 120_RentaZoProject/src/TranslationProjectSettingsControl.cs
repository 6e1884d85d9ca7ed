using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	/// <summary>
	/// The project's translation document list with its import command (in no part; written from the new project wizard's
	/// documents page, NpDocumentsControl). Only what that page calls: the list, the import, and the one-document limit of
	/// the demo mode. DeletedDocumentsControl (out) derives from it and needs more (link commands, selection, language mode).
	/// </summary>
	public class TranslationProjectSettingsControl : UserControl
	{
		public delegate void DocumentListChangedDelegate();

		/// <summary>Raised after documents were imported.</summary>
		public event DocumentListChangedDelegate DocumentListChanged;

		private ProjectDocument document;
		private readonly ListView lvDocuments = new ListView { Name = "lvDocuments", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
		private readonly LinkLabel llImport = new LinkLabel { Name = "llImport", Text = "Import...", Dock = DockStyle.Bottom, Height = 24, TextAlign = ContentAlignment.MiddleLeft };

		public TranslationProjectSettingsControl()
		{
			lvDocuments.Columns.Add("Name", 400);
			lvDocuments.Columns.Add("Target language", 150);
			Controls.Add(lvDocuments);
			Controls.Add(llImport);
			llImport.LinkClicked += llImport_LinkClicked;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public ProjectDocument Document
		{
			get { return document; }
			set { document = value; FillTranslationList(); }
		}

		/// <summary>The new project wizard sets it off: the list there offers the import only.</summary>
		public bool FullFunctionality { get; set; }

		/// <summary>In the demo mode a project holds one document at most.</summary>
		public bool DemoMode { get; set; }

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
				foreach (var info in document.TranslationInfos)
					lvDocuments.Items.Add(new ListViewItem(new[] { info.Name, info.TargetLangCode == null ? string.Empty : new Language(info.TargetLangCode).DisplayName }));
			}
			lvDocuments.EndUpdate();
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
