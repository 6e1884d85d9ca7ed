/*
 * Builds and shows a right-click menu for the spelling or grammar error under the mouse in an edit
 * box, then carries out the chosen action. Handle stores the edit box, the misspelled word and its
 * span in fields, and the click handlers read those fields later, so each action applies to the
 * error from the latest Handle call. Suggestions come from the provider given through
 * SpellingProvider, whose setter also builds the ignore-list controller that Add and the
 * ignore-list dialog use. Skip All writes to the document's spelling memory instead, and both Add
 * and Skip All then reset the translation control's active spelling provider for the word.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using RentaZo.Common;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Controls.EditBox;
using RentaZo.TranslationEnvironment.SpellCheck;


namespace RentaZo.Translation.Spelling
{
	public class SpellMenu
	{
		ContextMenuStrip menu;
		IEditBox editbox;
		string word;
		/// <summary>
		/// Set in Handle to the error's start offset and start plus length, then handed to Replace
		/// when a suggestion is clicked.
		/// </summary>
		int s, e;
		ActiveSpellingProvider spellingProvider;
		IgnoreListController ignoreListController;

		public ActiveSpellingProvider SpellingProvider
		{
			set
			{
				// Needs translationControl and its Document to be non-null; the controller is
				// built from the current document's project ignore lists, target language and
				// spelling memory.
				spellingProvider = value;
				TranslationDocument doc = translationControl.Document;
				ignoreListController = new IgnoreListController(doc.ProjectIgnoreLists, doc.TranslationEnv.LanguagePair.Target, doc.TranslationEnv.SpellingMemory);
			}
		}

		public IgnoreListController IgnoreListController
		{
			get {
					// Resources are refreshed on every read of this property, so each use in onAdd
					// and onIgnoreLists works with current ignore lists.
					ignoreListController.RefreshResources();
					return ignoreListController;
				}
		}

		TranslationControl translationControl
		{
			get;
			set;
		}

		public SpellMenu(TranslationControl translationControl)
		{
			this.menu = new ContextMenuStrip();
			this.menu.ShowImageMargin = false;
			this.menu.ShowCheckMargin = false;
			this.translationControl = translationControl;
		}

		public void Dispose()
		{
			// The controller exists only after SpellingProvider has been set, hence the null
			// check.
			if (this.ignoreListController != null)
			{
				this.ignoreListController.Dispose();
			}
			translationControl = null;
			menu.Dispose();
		}

		/// <summary>
		/// Returns false without showing anything when neither a spelling nor a grammar error lies
		/// at the point; otherwise rebuilds the menu, shows it and returns true.
		/// </summary>
		public bool Handle(IEditBox editbox, Point screenPos)
		{
			this.editbox = editbox;

			editbox.ACKill();

			Rectangle rect = Rectangle.Empty;
			// The grammar lookup runs second and receives whatever rectangle the spelling lookup
			// left in rect, so the menu is placed from that shared rectangle.
			CachedSpellingError spelling = editbox.SpellingErrorInPos(screenPos, out word, ref rect);
			CachedSpellingError grammar = editbox.GrammarErrorInPos(screenPos, ref rect);

			if (spelling == null && grammar == null)
				return false;

			// Items from the previous call are discarded before the new menu is built.
			menu.Items.Clear();

			if (spelling != null)
			{
				s = spelling.Start;
				e = s + spelling.Length;

				if (spellingProvider != null)
				{
					List<string> suggestions = spellingProvider.GetSuggestions(word);

					if (suggestions != null && suggestions.Count > 0)
					{
						foreach (string suggestion in suggestions)
						{
							// Empty or null suggestions are skipped, so no blank menu entries
							// appear.
							if (String.IsNullOrEmpty(suggestion)) continue;

							ToolStripMenuItem item = new ToolStripMenuItem(suggestion, null, onReplace);
							// The suggestion text rides in Tag so onReplace can read it back from
							// the clicked item.
							item.Tag = suggestion;
							menu.Items.Add(item);
						}
					}
				}

				// A separator goes in only when at least one suggestion was added above it.
				if (menu.Items.Count > 0)
					menu.Items.Add(new ToolStripSeparator());

				ToolStripMenuItem add = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("Spelling.RightClickMenu.Add"), null, onAdd);
				ToolStripMenuItem skip = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("Spelling.RightClickMenu.SkipAll"), null, onSkipAll);
				ToolStripMenuItem ignoreLists = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("Spelling.RightClickMenu.IgnoreLists"), null, onIgnoreLists);
				menu.Items.AddRange(new ToolStripItem[] { add, skip, ignoreLists });
			}

			if (grammar != null)
			{
				// Separates the grammar entry from the spelling entries when both kinds of error
				// are present.
				if (menu.Items.Count > 0)
					menu.Items.Add(new ToolStripSeparator());

				ToolStripMenuItem ignore = new ToolStripMenuItem(RentaZoResourceManager.Instance.GetString("Spelling.RightClickMenu.IgnoreOnce"), null, onIgnoreGrammar);
				menu.Items.Add(ignore);
			}

			// The menu opens at the rectangle's bottom-right corner; for a rectangle at (100,200)
			// sized 50×20 that is (150,220).
			Point screenLoc = rect.Location + rect.Size;

			// don't go off the screen
			if (screenLoc.Y + this.menu.Height > Screen.FromControl(this.translationControl).Bounds.Bottom)
				screenLoc.Y -= this.menu.Height + rect.Height;

			this.menu.Show(screenLoc);

			return true;
		}

		void onReplace(object sender, EventArgs ea)
		{
			ToolStripMenuItem item = sender as ToolStripMenuItem;
			this.editbox.Replace(s, e, item.Tag as string);
		}

		void onAdd(object sender, EventArgs ea)
		{
			// Keeps opening the ignore-list form until at least one list exists; Cancel stops the
			// add entirely. Each pass subscribes the new form to the resource-error event.
			while (!this.IgnoreListController.HasIgnoreLists())
			{
				IgnorelistForm optionsForm = new IgnorelistForm(this.translationControl, true);
				optionsForm.HasIgnoreLists = new HasIgnoreListsHandler(SpellMenu_HasIgnoreLists);
				IgnoreListController.IgnoreListResourceError += new IgnoreListController.IgnoreListResourceErrorHandler(optionsForm.IgnoreListController_IgnoreListResourceError);

				if (optionsForm.ShowDialog(this.translationControl) == DialogResult.Cancel)
					return;
			}

			string finalWord;
			bool trimmed;

			// The trimmed word is what gets stored, while the untrimmed word is what the provider
			// reset receives.
			WordTrimmer.GetTrimmedWord(word, out finalWord, out trimmed);
			try
			{
				IgnoreListController.AddWordToDefaultIgnoreList(finalWord);
			}
			catch (Exception)
			{
				string errStringResourceKey = "Spelling.AddToIgnoreList.Failed";
				string errString = RentaZoResourceManager.Instance.GetString(errStringResourceKey);

				// On failure the error is shown and the method returns before the provider reset,
				// so the word stays marked.
				MessageBox.Show(this.translationControl, errString, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);

				return;
			}

			translationControl.ResetActiveSpellingProvider(word);
		}

		void onSkipAll(object sender, EventArgs ea)
		{
			// Guards both references, since Dispose nulls translationControl.
			if (this.translationControl != null && this.translationControl.Document != null)
			{
				string finalWord;
				bool trimmed;

				WordTrimmer.GetTrimmedWord(word, out finalWord, out trimmed);
				translationControl.Document.TranslationEnv.SpellingMemory.AddWordToIgnoreAllList(finalWord);
				translationControl.ResetActiveSpellingProvider(word);

			}
		}

		bool SpellMenu_HasIgnoreLists()
		{
			// Passed to the ignore-list forms as their way of asking whether any list exists.
			return this.IgnoreListController != null && this.IgnoreListController.HasIgnoreLists();
		}

		void onIgnoreLists(object sender, EventArgs ea)
		{
			IgnorelistForm optionsForm = new IgnorelistForm(this.translationControl, false);
			optionsForm.HasIgnoreLists = new HasIgnoreListsHandler(SpellMenu_HasIgnoreLists);
			IgnoreListController.IgnoreListResourceError += new IgnoreListController.IgnoreListResourceErrorHandler(optionsForm.IgnoreListController_IgnoreListResourceError);
			optionsForm.ShowDialog(this.translationControl);
		}

		void onIgnoreGrammar(object sender, EventArgs ea)
		{
			// Ignore Once passes null rather than the stored error span.
			translationControl.DoIgnoreOnce(null);
		}
	}
}
