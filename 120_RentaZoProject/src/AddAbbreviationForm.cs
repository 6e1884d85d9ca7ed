using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Controls;
using RentaZo.Languages;
using RentaZo.Translation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.SegmentationRules;

namespace RentaZo.Project
{
	/// <summary>
	/// Written from its callers (no part holds it; RentaZoDefaultCommandHandler's add abbreviation
	/// command): adds the selected text to one abbreviation list of the project's source segmentation
	/// rules, then resegments the current document and/or the other documents of the project.
	/// </summary>
	public partial class AddAbbreviationForm : Form
	{
		private readonly ProjectDocument projectDoc;
		private readonly string sourceLangCode;
		private readonly SegmentationHandler segHandler;
		private readonly ListContainer customLists;
		private readonly List<string> abbrListNames;

		public AddAbbreviationForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		public AddAbbreviationForm(string selectedText, ProjectDocument projectDoc)
			: this()
		{
			this.projectDoc = projectDoc;
			this.sourceLangCode = projectDoc.SourceLangCode;
			this.txtAbbreviation.Text = (selectedText ?? string.Empty).Trim();

			AbbreviationsHelper.CreateSegmentationDataForAddAbbr(this.sourceLangCode, out this.segHandler, out this.customLists, out this.abbrListNames);
			// With no lists there is nothing to add to: the warning is shown and OK stays off.
			if (this.abbrListNames.Count == 0)
			{
				string message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation.NoLists");
				string caption = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");
				MessageBox.Show(this, message, caption);
				this.btnOK.Enabled = false;
				return;
			}

			// Hides the radio buttons whose list the rules of this language don't have.
			foreach (Control c in this.grpList.Controls)
			{
				if (c is RadioButton && findListName(c.Tag.ToString()) < 0)
					c.Visible = false;
			}
		}

		/// <summary>
		/// True when the user asked to resegment the current document (set once the abbreviation was added).
		/// </summary>
		public bool ResegmentSource { get; private set; }

		/// <summary>
		/// True when the user asked to resegment the other documents of the project (set once the
		/// abbreviation was added).
		/// </summary>
		public bool ResegmentOtherDocs { get; private set; }

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			if (this.abbrListNames == null || this.abbrListNames.Count == 0)
				return;

			// As in the abbreviation candidates dialog: rules missing a standard list can't be changed here.
			if (!SegmentationLanguageGroups.HasAllStandardLists(this.abbrListNames, this.sourceLangCode))
			{
				string message = RentaZoResourceManager.Instance.GetString("TranslationEnvironment.Segmentation.MissingCustomLists");
				string caption = RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption");
				MessageBox.Show(this, message, caption);
				this.DialogResult = DialogResult.Cancel;
				this.Close();
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			if (this.segHandler != null)
				this.segHandler.Dispose();
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			string abbreviation = this.txtAbbreviation.Text.Trim();
			string listName = null;
			foreach (Control c in this.grpList.Controls)
			{
				RadioButton rb = c as RadioButton;
				if (rb != null && rb.Visible && rb.Checked)
				{
					int i = findListName(rb.Tag.ToString());
					if (i >= 0)
						listName = this.abbrListNames[i];
					break;
				}
			}
			if (abbreviation.Length == 0 || listName == null)
			{
				this.DialogResult = DialogResult.Cancel;
				return;
			}

			try
			{
				if (!AbbreviationsHelper.AddAbbreviations(this.segHandler, this.customLists, this.sourceLangCode, listName, new List<string> { abbreviation }))
				{
					this.DialogResult = DialogResult.Cancel;
					return;
				}
			}
			catch (Exception ex)
			{
				string desc = RentaZoResourceManager.Instance.GetString("Project.ShowAbbreviations.Error");
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(new RentazoAppException(desc, ex), true);
				this.DialogResult = DialogResult.Cancel;
				return;
			}

			this.ResegmentSource = this.chkResegmentSource.Checked;
			this.ResegmentOtherDocs = this.chkResegmentOtherDocs.Checked;
			if (this.ResegmentSource || this.ResegmentOtherDocs)
			{
				Cursor oldCursor = Cursor.Current;
				Cursor.Current = Cursors.WaitCursor;
				try
				{
					resegment();
				}
				finally
				{
					Cursor.Current = oldCursor;
				}
			}
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Resegments the active document (ResegmentSource) and every other translation document of
		/// the project (ResegmentOtherDocs); documents opened for this are closed again.
		/// </summary>
		private void resegment()
		{
			TranslationDocument current = MainWindowManager.Instance.ActiveDocument as TranslationDocument;
			if (this.ResegmentSource && current != null)
				resegmentDocument(current);
			if (!this.ResegmentOtherDocs)
				return;

			foreach (ProjectTranslationDocumentInfo docInfo in this.projectDoc.TranslationInfos)
			{
				if (docInfo.IsView)
					continue;
				bool wasOpen = this.projectDoc.IsTranslationDocumentOpen(docInfo.DocumentGuid);
				TranslationDocument doc = wasOpen ? docInfo.Document : this.projectDoc.OpenTranslationDocument(docInfo, false);
				if (doc == null || doc == current)
					continue;
				try
				{
					resegmentDocument(doc);
				}
				finally
				{
					if (!wasOpen)
						this.projectDoc.CloseDocument(doc);
				}
			}
		}

		private void resegmentDocument(TranslationDocument doc)
		{
			try
			{
				doc.RunOnTheFlyResegmentation();
				TranslationControl control = doc.DocumentControl as TranslationControl;
				if (control != null)
					control.UpdateView();
			}
			catch (Exception ex)
			{
				string desc = RentaZoResourceManager.Instance.GetString("Project.ShowAbbreviations.Error");
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(new RentazoAppException(desc, ex), true);
			}
		}

		/// <summary>
		/// Index of the list name equal to <paramref name="listName"/> ignoring case, -1 if none.
		/// </summary>
		private int findListName(string listName)
		{
			for (int i = 0; i < this.abbrListNames.Count; i++)
			{
				if (string.Equals(this.abbrListNames[i], listName, StringComparison.OrdinalIgnoreCase))
					return i;
			}
			return -1;
		}
	}
}
