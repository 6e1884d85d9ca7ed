/*
 * Walks a translation document's spelling errors one at a time, then its grammar errors if a
 * grammar provider is set. Each error is shown with its segment text, the wrong word highlighted
 * and a list of suggestions. FindNextError puts the control into Searching, asks the
 * SpellingController or the GrammarProvider for the next error and assigns it to Error. That
 * setter returns to Waiting and either fills the GUI through SetGUIElements or disables the
 * controls. Each button handler applies its action through the controller or the document's
 * SpellingMemory and then starts the next search. SpellingController, translationControl and
 * translationDocument must be set before an error is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Localizer;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.GrammarChecker;
using ControlLocalizer = RentaZo.Controls.ControlLocalizer;

namespace RentaZo.Translation
{
	[RentaZoLocalized]
	public class SpellingControl : UserControl
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox userWord;
		private System.Windows.Forms.Label lblSegmentVal;
		private System.Windows.Forms.Label label6;
		private DisabledRichTextBox rtbContext;
		private System.Windows.Forms.Button btnChangeAll;
		private System.Windows.Forms.Button btnIgnoreAll;
		private System.Windows.Forms.Label lblState;
		private System.Windows.Forms.Button btnSkip;
		private System.Windows.Forms.Button btnCorrection;
		private System.Windows.Forms.ListBox suggestions;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button btnSkipAll;

		/// <summary>
		/// The error currently shown; null when the last search found nothing.
		/// </summary>
		private SpellingError			error;
		public ISpellingHostControl		translationControl;
		public TranslationDocument		translationDocument;
		private SpellingControlState	state;
		private SpellingController		spellingController;
		/// <summary>
		/// Localized placeholder that is the only list item when an error has no suggestions;
		/// handlers compare items with it to tell it from a real suggestion.
		/// </summary>
		private string					noSugg;
		private Font					normFont;
		private Font					boldFont;

		/// <summary>
		/// Parent's cursor saved on entering Searching and put back on leaving it.
		/// </summary>
		private Cursor cursor;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Designer Generated Code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label5 = new System.Windows.Forms.Label();
			this.userWord = new System.Windows.Forms.TextBox();
			this.lblSegmentVal = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.btnChangeAll = new System.Windows.Forms.Button();
			this.btnIgnoreAll = new System.Windows.Forms.Button();
			this.lblState = new System.Windows.Forms.Label();
			this.btnSkip = new System.Windows.Forms.Button();
			this.btnCorrection = new System.Windows.Forms.Button();
			this.suggestions = new System.Windows.Forms.ListBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnSkipAll = new System.Windows.Forms.Button();
			this.rtbContext = new RentaZo.Controls.DisabledRichTextBox();
			this.SuspendLayout();
			// 
			// label5
			// 
			this.label5.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.label5.Location = new System.Drawing.Point(0, 244);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(116, 20);
			this.label5.TabIndex = 3;
			this.label5.Text = "&Replacement";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// userWord
			// 
			this.userWord.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.userWord.Font = new Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.userWord.Location = new System.Drawing.Point(116, 240);
			this.userWord.Name = "userWord";
			this.userWord.Size = new System.Drawing.Size(204, 26);
			this.userWord.TabIndex = 4;
			this.userWord.TextChanged += new System.EventHandler(this.userWord_TextChanged);
			// 
			// lblSegmentVal
			// 
			this.lblSegmentVal.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblSegmentVal.Location = new System.Drawing.Point(400, 152);
			this.lblSegmentVal.Name = "lblSegmentVal";
			this.lblSegmentVal.Size = new System.Drawing.Size(44, 20);
			this.lblSegmentVal.TabIndex = 11;
			this.lblSegmentVal.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label6
			// 
			this.label6.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.label6.Location = new System.Drawing.Point(324, 152);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(76, 20);
			this.label6.TabIndex = 10;
			this.label6.Text = "Segment";
			// 
			// btnChangeAll
			// 
			this.btnChangeAll.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnChangeAll.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnChangeAll.Location = new System.Drawing.Point(324, 108);
			this.btnChangeAll.Name = "btnChangeAll";
			this.btnChangeAll.Size = new System.Drawing.Size(128, 22);
			this.btnChangeAll.TabIndex = 9;
			this.btnChangeAll.Text = "C&hange all";
			this.btnChangeAll.Click += new System.EventHandler(this.btnChangeAll_Click);
			// 
			// btnIgnoreAll
			// 
			this.btnIgnoreAll.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnIgnoreAll.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnIgnoreAll.Location = new System.Drawing.Point(324, 80);
			this.btnIgnoreAll.Name = "btnIgnoreAll";
			this.btnIgnoreAll.Size = new System.Drawing.Size(128, 22);
			this.btnIgnoreAll.TabIndex = 8;
			this.btnIgnoreAll.Text = "&Add";
			this.btnIgnoreAll.Click += new System.EventHandler(this.btnIgnoreAll_Click);
			// 
			// lblState
			// 
			this.lblState.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.lblState.ImeMode = System.Windows.Forms.ImeMode.On;
			this.lblState.Location = new System.Drawing.Point(324, 172);
			this.lblState.Name = "lblState";
			this.lblState.Size = new System.Drawing.Size(120, 20);
			this.lblState.TabIndex = 12;
			this.lblState.Text = "Searching...";
			// 
			// btnSkip
			// 
			this.btnSkip.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnSkip.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnSkip.Location = new System.Drawing.Point(324, 26);
			this.btnSkip.Name = "btnSkip";
			this.btnSkip.Size = new System.Drawing.Size(128, 22);
			this.btnSkip.TabIndex = 6;
			this.btnSkip.Text = "&Skip";
			this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
			// 
			// btnCorrection
			// 
			this.btnCorrection.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCorrection.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnCorrection.Location = new System.Drawing.Point(324, 0);
			this.btnCorrection.Name = "btnCorrection";
			this.btnCorrection.Size = new System.Drawing.Size(128, 22);
			this.btnCorrection.TabIndex = 5;
			this.btnCorrection.Text = "C&orrect";
			this.btnCorrection.Click += new System.EventHandler(this.btnCorrection_Click);
			// 
			// suggestions
			// 
			this.suggestions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.suggestions.Location = new System.Drawing.Point(0, 124);
			this.suggestions.Name = "suggestions";
			this.suggestions.Size = new System.Drawing.Size(320, 95);
			this.suggestions.TabIndex = 2;
			this.suggestions.SelectedIndexChanged += new System.EventHandler(this.suggestions_SelectedIndexChanged);
			this.suggestions.DoubleClick += new System.EventHandler(this.suggestions_DoubleClick);
			// 
			// label2
			// 
			this.label2.ImeMode = System.Windows.Forms.ImeMode.On;
			this.label2.Location = new System.Drawing.Point(0, 104);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(152, 20);
			this.label2.TabIndex = 1;
			this.label2.Text = "S&uggestions";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnSkipAll
			// 
			this.btnSkipAll.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnSkipAll.ImeMode = System.Windows.Forms.ImeMode.On;
			this.btnSkipAll.Location = new System.Drawing.Point(324, 52);
			this.btnSkipAll.Name = "btnSkipAll";
			this.btnSkipAll.Size = new System.Drawing.Size(128, 22);
			this.btnSkipAll.TabIndex = 7;
			this.btnSkipAll.Text = "S&kip all";
			this.btnSkipAll.Click += new System.EventHandler(this.btnSkipAll_Click);
			// 
			// rtbContext
			// 
			this.rtbContext.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.rtbContext.BackColor = System.Drawing.SystemColors.Window;
			this.rtbContext.Location = new System.Drawing.Point(0, 0);
			this.rtbContext.Name = "rtbContext";
			this.rtbContext.Size = new System.Drawing.Size(320, 100);
			this.rtbContext.TabIndex = 0;
			this.rtbContext.TabStop = false;
			this.rtbContext.Text = "";
			// 
			// SpellingControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.btnSkipAll);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.userWord);
			this.Controls.Add(this.lblSegmentVal);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.rtbContext);
			this.Controls.Add(this.btnChangeAll);
			this.Controls.Add(this.btnIgnoreAll);
			this.Controls.Add(this.lblState);
			this.Controls.Add(this.btnSkip);
			this.Controls.Add(this.btnCorrection);
			this.Controls.Add(this.suggestions);
			this.Controls.Add(this.label2);
			this.Name = "SpellingControl";
			this.Size = new System.Drawing.Size(452, 269);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public SpellingControl()
		{
			InitializeComponent();

			// In the designer, localization and font creation are skipped, so noSugg and both
			// fonts stay null.
			if (DesignHelper.IsDesigning())
				return;

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			noSugg = RentaZoResourceManager.Instance.GetString("Spelling.NoSuggestions");
			normFont = new Font("Microsoft Sans Serif", RentaZo.Common.Application.UserApplicationData.Instance.TextFontSize);
			boldFont = new Font("Microsoft Sans Serif", RentaZo.Common.Application.UserApplicationData.Instance.TextFontSize, FontStyle.Bold);

			// While still Initializing, the first null assigned to Error disables the controls
			// without showing the "no errors" message.
			state = SpellingControlState.Initializing;
		}

		public SpellingError Error
		{
			get { return error; }
			set
			{
				// Read before the State setter below overwrites state with Waiting; read
				// afterwards it would always be false.
				bool initializing = state == SpellingControlState.Initializing;
				error = value;
				// Waiting enables the five buttons even for a null error; the null branch below
				// disables them again.
				State = SpellingControlState.Waiting;
				if (error != null)
				{
					SetGUIElements();
					this.BringToFront();
					userWord.Focus();
					userWord.Select(userWord.Text.Length, 0);
					return;
				}
				btnCorrection.Enabled = false;
				btnChangeAll.Enabled = false;
				btnIgnoreAll.Enabled = false;
				btnSkip.Enabled = false;
				btnSkipAll.Enabled = false;
				userWord.Enabled = false;
				rtbContext.Enabled = false;
				suggestions.Enabled = false;
				// A null error after initialization means the search ran out of errors, so the
				// user is told.
				if (initializing)
					return;

				string s = RentaZoResourceManager.Instance.GetString("Spelling.NoErrors");
			    string s1 = RentaZoResourceManager.Instance.GetString("Spelling.Caption");
				MessageBox.Show(ParentForm, s, s1);
			}
		}

		public SpellingControlState State
		{
			get
			{
				return state;
			}
			set
			{
				if (DesignHelper.IsDesigning())
					return;

				state = value;
				if (state == SpellingControlState.Searching)
				{
					// The wait cursor is set on this control only, and the saved parent cursor is
					// what the other branch restores.
					cursor = Parent.Cursor;
					this.Cursor = Cursors.WaitCursor;
					btnChangeAll.Enabled = false;
					btnCorrection.Enabled = false;
					btnIgnoreAll.Enabled = false;
					btnSkip.Enabled = false;
					btnSkipAll.Enabled = false;
					lblState.Text = RentaZoResourceManager.Instance.GetString("Spelling.SpellingControlSearchingState");
				}
				else
				{
					this.Cursor = cursor;
					btnChangeAll.Enabled = true;
					btnCorrection.Enabled = true;
					btnIgnoreAll.Enabled = true;
					btnSkip.Enabled = true;
					btnSkipAll.Enabled = true;
					lblState.Text = RentaZoResourceManager.Instance.GetString("Spelling.SpellingControlWaitingState");
				}
				// Forces an immediate repaint so the new label text and button states show while
				// the search is still running.
				this.Refresh();
			}
		}

		public SpellingController SpellingController
		{
			set
			{
				spellingController = value;
				// Hooks SegmentChanged so the segment label follows the controller as it moves
				// through segments.
				spellingController.segmentChanged += new SpellingController.SegmentChangedDelegate(SegmentChanged);
			}
		}

		/// <summary>The grammar errors searched once the spelling errors are done (SpellingForm's grammar mode).</summary>
		public ActiveGrammarProvider GrammarProvider { get; set; }

		/// <summary>Raised when the search passes from spelling to grammar errors or back.</summary>
		public event Action<bool> GrammarModeChanged;

		/// <summary>
		/// True once spelling errors are used up and a grammar provider exists; also passed to
		/// ReplaceWord so the controller knows which kind of error it corrects.
		/// </summary>
		public bool IsGrammarMode { get; set; }

		/// <summary>True while a Change All puts the correction into the document.</summary>
		public bool IsChangeAll { get; set; }

		public bool HasError => error != null;

		/// <summary>Back to the start: no error shown, spelling (not grammar) errors searched first.</summary>
		public void Initialize()
		{
			// Sets the field rather than Error, so no state change, GUI update or message box
			// happens.
			error = null;
			IsChangeAll = false;
			if (IsGrammarMode)
			{
				IsGrammarMode = false;
				GrammarModeChanged?.Invoke(false);
			}
		}

		/// <summary>
		/// Searches the next spelling error in the background; when there is none and a grammar provider is set,
		/// the search goes on with the grammar errors (a grammar error is shown as a spelling error of its wrong text).
		/// skipped: the current grammar error was skipped.
		/// </summary>
		public async Task FindNextError(bool skipped)
		{
			// Example: in spelling mode the controller returns null and a provider is set, so the
			// mode switches, GrammarModeChanged(true) fires, and the same call goes on to ask the
			// provider. With no provider, next stays null and Error shows "no errors".
			State = SpellingControlState.Searching;
			SpellingError next = null;
			if (!IsGrammarMode)
			{
				next = await spellingController.CreateAsyncTaskForFindNextError();
				if (next == null && GrammarProvider != null)
				{
					IsGrammarMode = true;
					GrammarModeChanged?.Invoke(true);
				}
			}
			if (next == null && IsGrammarMode && GrammarProvider != null)
			{
				// The grammar search starts from the spelling controller's active segment
				// position.
				GrammaticalError ge = GrammarProvider.FindNextError(skipped, spellingController.ActiveSegmentPosition);
				if (ge != null)
					next = new SpellingError(ge.WrongText, ge.Segment, ge.Range, ge.ActiveSegmentPosition, ge.Suggestions);
			}
			// Runs the Error setter, which leaves Searching and updates or disables the GUI.
			Error = next;
		}

		public void SetGUIElements()
		{
			// The label is 1-based: activeSegmentPos 0 shows "1".
			lblSegmentVal.Text = (error.activeSegmentPos + 1).ToString();
			rtbContext.Text = error.activeSegment.FinalView.PlainText;
			// Scrolls to the top, then resets the whole text to normal colour and font so no
			// highlight from the previous error remains.
			rtbContext.Select(0, 0);
			rtbContext.ScrollToCaret();
			rtbContext.SelectAll();
			rtbContext.SelectionColor = this.ForeColor;
			rtbContext.SelectionFont = normFont;

			// Hibajelölés
			rtbContext.Select(error.activeWordRange.Start, error.activeWordRange.Length);
			rtbContext.SelectionColor = Color.Red;
			rtbContext.SelectionFont = boldFont;
			rtbContext.SelectionStart = error.activeWordRange.Start;
			// Scrolls the box so the marked word is in view.
			rtbContext.ScrollToCaret();

			
			suggestions.Items.Clear();
			if (error.suggestions != null)
				foreach (string s in error.suggestions)
					suggestions.Items.Add(s);
			// Selecting the placeholder fires suggestions_SelectedIndexChanged, which clears
			// userWord and disables Correct and Change all. Setting userWord to the wrong word
			// then fires userWord_TextChanged, which enables them again because the text is not
			// empty.
			if (error.suggestions == null || error.suggestions.Count == 0)
			{
				suggestions.Items.Add(noSugg);
				suggestions.SelectedIndex = 0;
				userWord.Text = error.wrongWord;
				userWord.Select(0, userWord.Text.Length);
				userWord.Focus();
			}
			else
			{
				suggestions.Focus();
				// Selecting index 0 fires suggestions_SelectedIndexChanged, which copies the first
				// suggestion into userWord.
				suggestions.SelectedIndex = 0;
			}

			Point startPos, endPos;
			// The host control highlights the same word in its own editor; the returned positions
			// are not used here.
			translationControl.SelectCorrectableWord(error.activeSegmentPos, error.activeWordRange, out startPos, out endPos);
			
			this.Refresh();
		}

		public void btnCorrection_Click(object sender, System.EventArgs e)
		{
			string matchWord;
			// Typed text wins over the selected suggestion.
			if (userWord.Text.Length > 0)
				matchWord = userWord.Text;
			else
				matchWord = suggestions.SelectedItem.ToString();
			userWord.Text = "";
			if (matchWord.Length > 0)
			{
				spellingController.ReplaceWord(error.activeSegmentPos, error.activeWordRange, matchWord, IsGrammarMode);
				// The range is resized to the replacement, e.g. start 10 with a 5-letter wrong
				// word replaced by "colour" becomes start 10, length 6.
				error.activeWordRange = Bridarix.Utils.IntRange.CreateFromStartLength(error.activeWordRange.Start, matchWord.Length);
				// The task is not awaited, so the focus lines below run as soon as the search
				// first yields, before the next error is shown.
				_ = FindNextError(false);
				this.BringToFront();
				userWord.Focus();
				userWord.Select(userWord.Text.Length, 0);
			}
		}

		private void suggestions_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (suggestions.SelectedItem == null)
				return;
			string selected = suggestions.SelectedItem.ToString();
			if (selected == noSugg)
			{
				btnCorrection.Enabled = false;
				btnChangeAll.Enabled = false;
				userWord.Text = "";
				userWord.Focus();
				userWord.Select(userWord.Text.Length, 0);
			}
			else
			{
				btnCorrection.Enabled = true;
				btnChangeAll.Enabled = true;
				userWord.Text = selected;
			}
		}
	
		private void userWord_TextChanged(object sender, System.EventArgs e)
		{
			// The buttons are disabled only when the box is empty and the list holds just the
			// placeholder; an empty box with real suggestions still allows Correct, which falls
			// back to the selected item.
			if (	userWord.Text.Length == 0
				&&	suggestions.Items.Count > 0
				&&	suggestions.Items[0].ToString() == noSugg
				)
			{
				btnCorrection.Enabled = false;
				btnChangeAll.Enabled = false;
			}
			else
			{
				btnCorrection.Enabled = true;
				btnChangeAll.Enabled = true;
			}
		}

		private void suggestions_DoubleClick(object sender, System.EventArgs e)
		{
			if (suggestions.Items.Count == 0)
				return;
			// Double-clicking the placeholder does nothing.
			if (suggestions.Items[0].ToString() == noSugg)
				return;

			userWord.Text = suggestions.SelectedItem.ToString();
			// Runs the same path as the Correct button with a null sender.
			btnCorrection_Click(null, null);
		}

		private void btnSkip_Click(object sender, System.EventArgs e)
		{
			_ = FindNextError(true);
			this.BringToFront();
			userWord.Focus();
			userWord.Select(userWord.Text.Length, 0);
		}

		public void SegmentChanged(int index)
		{
			// Shows the index exactly as the controller passes it, with no +1.
			lblSegmentVal.Text = index.ToString();
			this.Refresh();
		}

		private void btnChangeAll_Click(object sender, System.EventArgs e)
		{
			// An auto-correct entry is stored only when the wrong word has none yet; an existing
			// entry is kept unchanged.
			string oldText = translationDocument.TranslationEnv.SpellingMemory.GetAutoCorrect(error.wrongWord);
			if (oldText == null)
			{
				if (userWord.Text.Length > 0)
					translationDocument.TranslationEnv.SpellingMemory.SetAutoCorrect(error.wrongWord, userWord.Text);
				else
					translationDocument.TranslationEnv.SpellingMemory.SetAutoCorrect(error.wrongWord, suggestions.SelectedItem.ToString());
			}

			// The flag is true only during the synchronous part of the correction; since the next
			// search is not awaited, it may already be false again before that search finishes.
			IsChangeAll = true;
			try { btnCorrection_Click(sender, e); }
			finally { IsChangeAll = false; }
		}

		public void UpdateIgnoreAllButtonState()
		{
			// Only ever disables the Add button; nothing here enables it again.
			if (!btnChangeAll.Enabled && !btnCorrection.Enabled && !btnSkip.Enabled)
				btnIgnoreAll.Enabled = false;
		}

		private void btnIgnoreAll_Click(object sender, System.EventArgs e)
		{
			// Without any ignore list there is nowhere to add the word, so the user is told and
			// the current error stays shown.
			if (!spellingController.IgnoreListController.HasIgnoreLists())
			{           
				MessageBox.Show(	ParentForm,
									RentaZoResourceManager.Instance.GetString("Spelling.NoIgnoreList.Message"), 
                                    AppDefines.AppName,
									MessageBoxButtons.OK,
									MessageBoxIcon.Asterisk);
				return;
			}

			try
			{
				spellingController.AddWordToDefaultIgnoreList(error.wrongWord);
			}
			catch (Exception)
			{
				// Any failure leaves the current error shown and skips the next search.
				string sMessage = RentaZoResourceManager.Instance.GetString("Spelling.AddToIgnoreList.Failed");
				MessageBox.Show(	ParentForm,
									sMessage,
                                    AppDefines.AppName,
									MessageBoxButtons.OK,
									MessageBoxIcon.Error);
				return;
			}

			_ = FindNextError(true);
			this.BringToFront();
			userWord.Focus();
			userWord.Select(userWord.Text.Length, 0);
		}

		private void btnSkipAll_Click(object sender, System.EventArgs e)
		{
			// The word goes into the document's ignore-all list, and the search continues with
			// skipped set.
			translationDocument.TranslationEnv.SpellingMemory.AddWordToIgnoreAllList(error.wrongWord);
			_ = FindNextError(true);
			this.BringToFront();
			userWord.Focus();
			userWord.Select(userWord.Text.Length, 0);
		}
	}
}
