using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using AppDefines = RentaZo.Common.AppDefines;

namespace RentaZo.Translation
{
	/// <summary>Answers whether the document's spelling has an ignore list to add words to.</summary>
	public delegate bool HasIgnoreListsHandler();

	/// <summary>
	/// The ignore lists of the document's target language in a dialog of their own (the spelling context
	/// menu's "Ignore lists..." and "Add to ignore list" with no list yet). Opened to add a word, OK closes
	/// it only once a list exists. Written from its caller, SpellMenu; the lists are the IgnoreListsControl
	/// that SpellingForm shows on its ignore list page.
	/// </summary>
	public class IgnorelistForm : Form
	{
		private readonly TranslationDocument document;
		private readonly bool toAddWord;
		private readonly IgnoreListsControl ignoreListsControl;
		private readonly List<ResourceRef> errorMessageShowsResource = new List<ResourceRef>();

		public HasIgnoreListsHandler HasIgnoreLists;

		public IgnorelistForm(TranslationControl translationControl, bool toAddWord)
		{
			this.document = translationControl.Document;
			this.toAddWord = toAddWord;

			ignoreListsControl = new IgnoreListsControl { Name = "ignoreListsControl", Dock = DockStyle.Fill };
			DialogButtons.Add(this, ignoreListsControl);
			Name = "IgnorelistForm";
			ClientSize = new System.Drawing.Size(460, 300);
			StartPosition = FormStartPosition.CenterParent;
			ShowInTaskbar = false;
			MinimizeBox = MaximizeBox = false;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ignoreListsControl.Language = document.TranslationEnv.LanguagePair.Target;
			ignoreListsControl.ProjectIgnoreLists = document.ProjectIgnoreLists;
			ignoreListsControl.OnActivated();
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (DialogResult == DialogResult.OK && toAddWord && HasIgnoreLists != null && !HasIgnoreLists())
			{
				MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("Spelling.NoIgnoreList.Message"), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			ignoreListsControl.OnDeactivated();
			ignoreListsControl.OnClosed();
			base.OnFormClosed(e);
		}

		/// <summary>Each unavailable list is reported once while the dialog is open.</summary>
		public void IgnoreListController_IgnoreListResourceError(List<KeyValuePair<ResourceRef, Exception>> unavailableResources)
		{
			foreach (KeyValuePair<ResourceRef, Exception> unavailableResource in unavailableResources)
			{
				if (!ResourceRef.ListContains(errorMessageShowsResource, unavailableResource.Key.Url, unavailableResource.Key.Guid))
				{
					errorMessageShowsResource.Add(unavailableResource.Key);
					MessageBox.Show(this, unavailableResource.Value.Message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}
	}
}
