/*
 * Implements a single, reusable find-and-replace tool window that finds, marks and replaces text
 * in whatever scope fits the active document. ShowInstance creates or reuses the static instance,
 * fills it from the saved find and replace histories and the active selection, and restores its
 * saved bounds. Actualize turns the active document type, the chosen scope and the options into
 * either a list of searchable documents or a list of project document infos, plus start and end
 * positions. It caches these in the last* fields and passes them to the shared
 * FindReplaceController; ReActualize replays that cache. Find next and Replace run on the UI
 * thread, while Replace all and Mark all run on a worker through invokeAsync, which keeps pumping
 * messages so Cancel and the progress labels keep working. The blockReactualize flag stops focus
 * changes, message boxes and history updates from running Actualize again and discarding the
 * current match.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.GUI;
using Bridarix.Utils.Delegates;

using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.Grids;
using RentaZo.Project.TabDocuments.SegmentInfoListing;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.DirectEdit;
using RentaZo.Project.LogicAndData;
using RentaZo.CoreStructures;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.Translation;
using RentaZo.TranslationMemory;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project
{
	/// <summary>
	/// Summary description for FindForm.
	/// </summary>
	public class FindFormEx : Form
	{
        #region Static history lists

        /// <summary>
        /// Most-recently-used find strings, newest first. initCurrentContext reassigns this list
        /// from MQLayoutSettings, and saveFindHistory caps it at 16 entries and writes it back.
        /// </summary>
        static List<string> findHistory = new List<string>();
        /// <summary>
        /// Same MRU scheme as findHistory, for replacement strings; saveReplaceHistory keeps it in
        /// step with cmbReplace.
        /// </summary>
        static List<string> replaceHistory = new List<string>();

        #endregion

        #region Static instance management

        /// <summary>
        /// Entry point for opening the dialog. The form is created once and kept in instance until
        /// OnClosing clears it, so repeated calls reuse it. The context is refreshed on every call.
        /// An already visible window is only activated, so it keeps its current position; the
        /// stored bounds are loaded only when the form is about to be shown.
        /// </summary>
        public static void ShowInstance(bool isReplace)
        {
            if (instance == null)
            {
                instance = new FindFormEx();
            }

            // Runs before the visibility check, so an already open dialog also picks up the
            // replace mode and the current selection as its search text.
            instance.initCurrentContext(isReplace);

            if (instance.Visible)
            {
                instance.Activate();
                return;
            }

            // Must come before Show, because StartPosition takes effect only when the form is
            // first shown.
            instance.loadStoredPosition();

            instance.Show();
        }

        /// <summary>
		/// Fills the context info, according to the currently active window.
		/// </summary>
		private void initCurrentContext(bool isReplace)
		{
            // Goes through the static instance rather than this; both are the same form, because
            // ShowInstance is the only caller.
            instance.chkReplace.Checked = isReplace;

            // Search for the selected text in the active window
            string textToSearchFor = null;

            // The static list is reassigned from the settings on every call, and the combo items
            // are rebuilt from it in the same order, newest first.
            FindFormEx.findHistory = MQLayoutSettings.Instance.FindHistory;
            this.cmbFind.Items.Clear();
            foreach (string s in FindFormEx.findHistory)
            {
                this.cmbFind.Items.Add(s);
            }

            FindFormEx.replaceHistory = MQLayoutSettings.Instance.ReplaceHistory;
            this.cmbReplace.Items.Clear();
            foreach (string s in FindFormEx.replaceHistory)
            {
                this.cmbReplace.Items.Add(s);
            }

            // The newest history entry becomes the default search text. A selection in the active
            // document, checked below, takes precedence over it.
            if (this.cmbFind.Items.Count > 0)
            {
                textToSearchFor = this.cmbFind.Items[0] as string;
            }
            if (this.cmbReplace.Items.Count > 0)
            {
                this.cmbReplace.SelectedIndex = 0;
            }

			// If there is a text selected in a Translator's view, or...
			// ...if the currently selected text is present in the text box of a dialog (but not in a combo box),
			// the find text box should be filled to contain it:
			if ( RentaZoApp.Instance.WindowManager.ActiveDocument.DocumentControl is IComplexSearchable)
			{
				// The ?? operator keeps the history default when the searchable control reports no
				// selection (null).
				textToSearchFor = ( RentaZoApp.Instance.WindowManager.ActiveDocument.DocumentControl as IComplexSearchable).SelectedText ?? textToSearchFor;

                // A search position on side 1 switches the Segment group to Source. Any other side
                // leaves the radio buttons as they were.
                DocumentEditPosition pos = (RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable).SearchPosition;
                if (pos != null && pos.Side == 1)
                    this.rbtnSource.Checked = true;
			}

		    // Null here means that neither the history nor a selection supplied text, so the combo
		    // keeps whatever it already showed.
		    if (textToSearchFor != null)
		        this.cmbFind.Text = textToSearchFor;
		}

        /// <summary>
        /// Reads the bounds that saveStoredPosition persisted. A width or height of -1 means
        /// nothing was stored, and in that case the empty point and size are passed on instead.
        /// </summary>
        private void loadStoredPosition()
        {
            Point originalLocation = Point.Empty;
            Size originalSize = Size.Empty;
            int originalLocationWidth = MQLayoutSettings.Instance.FindFormW;
            int originalLocationHeight = MQLayoutSettings.Instance.FindFormH;
            if (originalLocationWidth != -1 && originalLocationHeight != -1)
            {
                originalLocation = new Point(MQLayoutSettings.Instance.FindFormX, MQLayoutSettings.Instance.FindFormY);
                originalSize = new Size(originalLocationWidth, originalLocationHeight);
            }

            // The stored bounds are used only when Screens.IsOnAny accepts them. Otherwise the
            // system chooses the default location, so the window cannot be placed where no screen
            // reports it.
            if (Screens.IsOnAny(originalLocation, originalSize, true))
            {
                this.StartPosition = FormStartPosition.Manual;
                this.Location = originalLocation;
                this.Size = originalSize;
            }
            else
            {
                this.StartPosition = FormStartPosition.WindowsDefaultLocation;
            }
        }

        /// <summary>
        /// Called from OnClosing; loadStoredPosition reads the values back the next time the dialog
        /// is shown.
        /// </summary>
        private void saveStoredPosition()
        {
            MQLayoutSettings.Instance.FindFormX = this.Location.X;
            MQLayoutSettings.Instance.FindFormY = this.Location.Y;
            MQLayoutSettings.Instance.FindFormW = this.Size.Width;
            MQLayoutSettings.Instance.FindFormH = this.Size.Height;
        }

        #endregion

        #region Data members

        /// <summary>
        /// Capability flags that Actualize recomputes from the type of the active document.
        /// UpdateLayout and enableAll use them to enable Mark all and the replace controls.
        /// </summary>
        bool markAllEnabled;
		bool replaceEnabled;
		/// <summary>
		/// True when replacing is allowed only in target text. Replace then requires the Target
		/// radio button, and choosing Source or Both switches the Replace box off.
		/// </summary>
		bool onlyTargetReplaceEnabled;
		/// <summary>
		/// Set by the Cancel button and checked between matches by doReplaceAll and doMarkAll. Each
		/// operation button clears it before starting.
		/// </summary>
		bool cancelled;
		/// <summary>
		/// True only while the active document is a TM direct-edit document. In that case
		/// chkListResults_CheckedChanged ties Mark all to List results.
		/// </summary>
		bool workingOnTM;
        
        /// <summary>
        /// The single dialog instance, managed by ShowInstance and cleared in OnClosing.
        /// </summary>
        private static FindFormEx instance;

        /// <summary>
        /// Time of the last progress-label refresh. ctrl_CurrentSearchPositionChanged uses it to
        /// allow one refresh per 200 ms unless an update is forced.
        /// </summary>
        private DateTime searchPositionLastUpdatedOnUI = DateTime.MinValue;

        /// <summary>
        /// Flag to block automatic update of the layout of the controls.
        /// </summary>
        private bool blockUpdateLayout = false;

        /// <summary>
        /// Reentrancy guard for Actualize. It is raised while message boxes are shown, while
        /// documents are activated to reveal matches, while the find history is saved and during
        /// replace all. Each of these can reactivate the form or fire control events, which would
        /// otherwise call Actualize and reset the current match and counters.
        /// </summary>
        private bool blockReactualize = false;

        /// <summary>
        /// Set by doFindNext when the controller finds no further match. FindNext, Replace and
        /// ReplaceAll then call ReActualize first, so the next press restarts the cached search
        /// instead of reporting no match again. Actualize clears it.
        /// </summary>
        private bool searchEndedWithNoMoreMatches = false;

        /// <summary>
        /// Currently selected scope (user might not have confirmed this scope yet).
        /// </summary>
        private Scope currentScope = Scope.Project;

        /// <summary>
        /// Position of the match that the user last confirmed.
        /// </summary>
        private DocumentEditPosition currentMatchPosition = null;

        /// <summary>
        /// Number of replacements done in the current replace-all operation.
        /// </summary>
        private int numberOfReplacements = 0;
        /// <summary>
        /// Number of matches found during a replace-all operation.
        /// </summary>
        private int numberOfReplacementMatches = 0;

        /// <summary>
        /// Number of matches found during a mark-all operation.
        /// </summary>
        private int numberOfMarks = 0;

        /// <summary>
        /// Searchable version of the documents in the last scope selection.
        /// </summary>
        private ISearchable[] lastDocuments;
        /// <summary>
        /// From position of the currently wanted search.
        /// </summary>
        private DocumentEditPosition lastFrom;
        /// <summary>
        /// To position of the currently wanted search.
        /// </summary>
        private DocumentEditPosition lastTo;
		/// <summary>
		/// Search in source? Target? Both?
		/// </summary>
		private int lastSourceTarget;
        /// <summary>
        /// Project translation documents in the last scope selection.
        /// </summary>
        private ProjectTranslationDocumentInfo[] lastTrDocInfos;
        /// <summary>
        /// Forced wrap around flag. This flag is set to true when this form has decided (for some reason)
        /// that the current search is to be done in wrap-around mode -- while e.g. the user has unchecked
        /// the corresponding checkbox.
        /// </summary>
        private bool lastForcedWrapAround;

        /// <summary>
        /// Controller object for the find process.
        /// </summary>
        private FindReplaceController ctrl;
        
        /// <summary>
        /// Designer component container, disposed in Dispose when present.
        /// </summary>
        private IContainer components;

        private System.Windows.Forms.Label lblFind;
        private System.Windows.Forms.Label lblReplace;
        private System.Windows.Forms.RadioButton rbtnSource;
        private System.Windows.Forms.Button btnFind;
        private System.Windows.Forms.GroupBox groupOptions;
        private System.Windows.Forms.CheckBox chkWrapAround;
        private System.Windows.Forms.CheckBox chkWholeWords;
        private System.Windows.Forms.CheckBox chkCase;
        private System.Windows.Forms.GroupBox groupSegment;
        private System.Windows.Forms.RadioButton rbtnTarget;
        private System.Windows.Forms.RadioButton rbtnBoth;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnReplace;
        private System.Windows.Forms.Button btnReplaceAll;
        private System.Windows.Forms.ComboBox cmbReplace;
        private System.Windows.Forms.ComboBox cmbFind;
        private ScopeSelectionControl scopeSelectionControl1;
        private System.Windows.Forms.Button btnMarkAll;
        private System.Windows.Forms.CheckBox chkReplace;
        private System.Windows.Forms.CheckBox chkScope;
        private System.Windows.Forms.GroupBox groupView;
        private System.Windows.Forms.Label lblDoc;
        private System.Windows.Forms.Label lblSeg;
        private System.Windows.Forms.Label lblDocVal;
        private System.Windows.Forms.Label lblSegVal;
        private System.Windows.Forms.CheckBox chkSaveFmt;
        private System.Windows.Forms.CheckBox chkListResults;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.GroupBox gbScope;

        #endregion

		#region Construction, destruction

		/// <summary>
		/// Private, so instances come only from ShowInstance. Everything after the designer check
		/// needs the running application: the form is owned by the main window, subscribes to the
		/// controller's progress event and restores the option check boxes from user data.
		/// </summary>
		private FindFormEx()
		{
            InitializeComponent();
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            if ( DesignHelper.IsDesigning() ) return;

            this.Owner = RentaZoApp.Instance.MainWindow;

            // The controller is a shared singleton. Its progress event is subscribed here, and its
            // Finished method is called in OnClosing.
            ctrl = FindReplaceController.Instance;

            scopeSelectionControl1.SetActiveDocumentAvailableOptions(ScopeSelectionControl.ActiveDocAvailableOptions.IsISearchable);

            ctrl.CurrentSearchPositionChanged += ctrl_CurrentSearchPositionChanged;
            
            // Where a restored value differs from the designer default, the CheckedChanged handler
            // runs, calls Actualize and writes the same value back to user data.
            this.chkCase.Checked = UserApplicationData.Instance.FindFormMatchCase;
            this.chkWholeWords.Checked = UserApplicationData.Instance.FindFormWholeWords;
            this.chkWrapAround.Checked = UserApplicationData.Instance.FindFormWrapAround;
            this.chkSaveFmt.Checked = UserApplicationData.Instance.FindFormDontSpoilFormatting;
            this.chkListResults.Checked = UserApplicationData.Instance.FindFormListResult;

			// Set a useful scope for the user by default:
			if ( RentaZoApp.Instance.WindowManager.ActiveDocument is TranslationDocument
				&& ( RentaZoApp.Instance.WindowManager.ActiveDocument as TranslationDocument).SearchSegmentCount > 0)
			{
                // A translation document with searchable segments starts the search from the
                // cursor, or from the selection when its grid has selected rows.
                currentScope = this.scopeSelectionControl1.Scope = Scope.FromCursor;
				var trd = RentaZoApp.Instance.WindowManager.ActiveDocument as TranslationDocument;
                // The DocumentControl is cast directly to TranslationControl to read the selected
                // row indexes.
                if( trd.DocumentControl != null && ((TranslationControl)trd.DocumentControl).GetSelectedRowIndexes().Length > 0)
                    this.scopeSelectionControl1.Scope = currentScope = Scope.Selection;
			}

			// User cannot do anything in the views panel:
            if (RentaZoApp.Instance.WindowManager.ActiveCommandControl is ProjectControl && (RentaZoApp.Instance.WindowManager.ActiveCommandControl as ProjectControl).IsViewPanelActive())
            {
                // In the views panel, the open-documents option of the scope selector is hidden.
                scopeSelectionControl1.OpennedDocsIsAvailable = false;
                // The return stops at the first open non-view translation document, so the
                // information message appears at most once.
                foreach( var doc in RentaZoApp.Instance.WindowManager.OpennedDocuments )
                {
                    if( doc is TranslationDocument && !(doc as TranslationDocument).IsView )
                    {
					    string msg = RentaZoResourceManager.Instance.GetString("FindReplace.FindFromViewsTab");
                        string caption = RentaZoResourceManager.Instance.GetString("FindReplace.Caption");
                        MessageBox.Show(this, msg, caption,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }
            } 
		}

        /// <summary>
        /// Sizes the scope selector to fill the rest of the gbScope display rectangle. Its width
        /// and height are the rectangle's width and height minus the control's offset from the
        /// rectangle's top-left corner.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (DesignHelper.IsDesigning()) return;

            // Won't be resized properly at design time:
            scopeSelectionControl1.Size = new Size(
                    this.gbScope.DisplayRectangle.Width - (scopeSelectionControl1.Left - this.gbScope.DisplayRectangle.Left),
                    this.gbScope.DisplayRectangle.Height - (scopeSelectionControl1.Top - this.gbScope.DisplayRectangle.Top)
                );
        }

        /// <summary>
        /// Progress callback from the controller with document and segment counters. Unforced calls
        /// are dropped when the last refresh was less than 200 ms ago. For example, after a refresh
        /// at 0 ms, a call at 150 ms is skipped and a call at 260 ms updates the labels.
        /// </summary>
        void ctrl_CurrentSearchPositionChanged(int allDoc, int currentDoc, int allSegm, int currentSegm, bool forceUpdate)
        {
            if (!forceUpdate)
            {
                TimeSpan ts = DateTime.Now.Subtract(searchPositionLastUpdatedOnUI);
                forceUpdate = ts.TotalMilliseconds >= 200;
            }
            if (!forceUpdate)
                return;

            // The timestamp is taken before the Invoke, so the throttle interval counts from the
            // start of each refresh.
            searchPositionLastUpdatedOnUI = DateTime.Now;

            // Invoke runs the label update on the form's thread, which matters when the
            // replace-all or mark-all worker raises the event. Update repaints the labels at once
            // instead of waiting for the next paint cycle.
            this.Invoke(new SimpleDelegate(delegate
            {
                lblDocVal.Text = String.Format("{0}/{1}", currentDoc, allDoc);
                lblSegVal.Text = String.Format("{0}/{1}", currentSegm, allSegm);

                lblDocVal.Update();
                lblSegVal.Update();
            }));
        }

		/// <summary>
		/// Tears down the singleton. The bounds are saved, the controller is told the session is
		/// over, focus returns to the owner window, and the instance is disposed and cleared, so
		/// the next ShowInstance builds a fresh form.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);

            saveStoredPosition();

            if (this.ctrl != null)
                this.ctrl.Finished();

			instance.Owner.Focus();
			instance.Dispose();
			instance = null;
		}

        /// <summary>
        /// Runs Actualize whenever the dialog gains focus, so switching documents in the main
        /// window retargets the search. For the same reason, actions that move focus away and back
        /// raise blockReactualize.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (DesignHelper.IsDesigning()) return;

			// Actualize the content of the dialog:
			this.Actualize();
		}

		#endregion

		#region Basic UI management

        /// <summary>
        /// Automatically updates the layout of the control.
        /// </summary>
        private void UpdateLayout()
        {
            // Guard flag: setting the client size and control states must not re-enter this
            // method. Actualize also holds the flag while it changes many controls at once.
            if (this.blockUpdateLayout)
                return;
            this.blockUpdateLayout = true;

            // The client height is derived from the Help button. With the designer layout,
            // btnHelp.Bottom is 214 + 22 = 236. The height is then 236 + 104 + 8 = 348 with the
            // scope box shown, and 236 + 4 = 240 without it, which cuts the form just above
            // gbScope at y 240.
            if (this.chkScope.Checked)
            {
                // Compact scope selector is shown.
                this.gbScope.Visible = true;

                // Now all the controls must be this high:
                int totalHeight = btnHelp.Bottom + gbScope.Height + 8;
                this.ClientSize = new Size(this.ClientSize.Width, totalHeight);
            }
            else
            {
                // Compact scope selector is hidden.
                this.gbScope.Visible = false;

                // Now all the controls must be this high:
                int totalHeight = btnHelp.Bottom + 4;
                this.ClientSize = new Size(this.ClientSize.Width, totalHeight);
            }

            // Controls that depend on more than one factor:
            this.cmbReplace.Enabled = this.btnReplace.Enabled = this.btnReplaceAll.Enabled = this.chkReplace.Checked && this.replaceEnabled;
            // Mark all follows markAllEnabled. The replace controls above need both the Replace
            // box and replaceEnabled, which corrects the simpler states that enableAll sets.
            this.btnMarkAll.Enabled = this.markAllEnabled;
            this.gbScope.Visible = this.chkScope.Checked;

            this.blockUpdateLayout = false;
        }

        /// <summary>
        /// Puts the dialog in busy mode for a long operation. All inputs are disabled, and Cancel,
        /// placed at the same spot, takes the place of Close so that a running loop can be stopped.
        /// </summary>
        private void disableAll()
        {
            // GUI state:
            groupView.Enabled = false;
            groupSegment.Enabled = false;
            groupOptions.Enabled = false;
            scopeSelectionControl1.Enabled = false;
            cmbFind.Enabled = false;
            cmbReplace.Enabled = false;
            btnClose.Visible = false;
            btnCancel.Visible = true;
            btnFind.Enabled = false;
            btnMarkAll.Enabled = false;
            btnReplace.Enabled = false;
            btnReplaceAll.Enabled = false;
        }

        /// <summary>
        /// Reverses disableAll after an operation. The Segment group stays disabled for a
        /// MonoLingDocument, and the final UpdateLayout applies the Replace box to the replace
        /// controls.
        /// </summary>
        private void enableAll()
        {
            // GUI state:
            this.groupView.Enabled = true;
            if (!(RentaZoApp.Instance.WindowManager.ActiveDocument is MonoLingDocument))
                this.groupSegment.Enabled = true;
            this.groupOptions.Enabled = true;
            this.scopeSelectionControl1.Enabled = true;
            this.cmbFind.Enabled = true;
            this.cmbReplace.Enabled = this.replaceEnabled;
            this.btnClose.Visible = true;
            this.btnCancel.Visible = false;
            this.btnFind.Enabled = true;
            this.btnMarkAll.Enabled = this.markAllEnabled;
            this.btnReplace.Enabled = this.replaceEnabled;
            this.btnReplaceAll.Enabled = this.replaceEnabled;

            UpdateLayout();
        }
		#endregion

		#region UI functions to be listened to

		/// <summary>
		/// Persists whether the scope box is shown, updates the layout and, for a translation
		/// document, resets the scope to From cursor.
		/// </summary>
		private void chkScope_CheckedChanged(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;

            UserApplicationData.Instance.FindFormScopeSelectorShown = this.chkScope.Checked;

			UpdateLayout();

			if ( RentaZoApp.Instance.WindowManager.ActiveDocument is TranslationDocument )
                currentScope = this.scopeSelectionControl1.Scope = Scope.FromCursor;
		}

		/// <summary>
		/// When only target replacing is allowed, turning Replace on moves the Segment choice to
		/// Target, because Replace refuses to work on source or both sides in that mode.
		/// </summary>
		private void chkReplace_CheckedChanged(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;

			// User single-language documents cannot do replacing:
			if ( replaceEnabled && chkReplace.Checked && onlyTargetReplaceEnabled )
			{
				this.rbtnTarget.Checked = true;
			}
			UpdateLayout();
			Actualize();
		}

		/// <summary>
		/// Mirror of chkReplace_CheckedChanged: choosing Source while only target replacing is
		/// allowed switches Replace off.
		/// </summary>
		private void rbtnSource_CheckedChanged(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;

			if( this.rbtnSource.Checked && this.replaceEnabled && this.onlyTargetReplaceEnabled )
				this.chkReplace.Checked = false;

			UpdateLayout();
			Actualize();
		}

		private void rbtnTarget_CheckedChanged(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;

			UpdateLayout();
			Actualize();
		}

		private void rbtnBoth_CheckedChanged(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;

			if( this.rbtnBoth.Checked && this.replaceEnabled && this.onlyTargetReplaceEnabled )
				this.chkReplace.Checked = false;

			UpdateLayout();

			Actualize();
		}

        /// <summary>
        /// The boxed bool in chkWrapAround.Tag records whether wrap-around applies to the current
        /// scope. Actualize and ReActualize cast it back and combine it with the check box. Here
        /// only From cursor enables it.
        /// </summary>
        private void scopeSelectionControl1_ScopeChanged(Scope scope)
        {
            if (DesignHelper.IsDesigning()) return;

            currentScope = scope;
            this.chkWrapAround.Tag = this.chkWrapAround.Enabled = scope == Scope.FromCursor;

            Actualize();
        }

		/// <summary>
		/// Empty find text is ignored. The history is saved before the search, so the string moves
		/// to the top of the list.
		/// </summary>
		private void btnFind_Click(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;
            if (this.cmbFind.Text == "") return;
			cancelled = false;

            // saveFindHistory blocks Actualize while it reselects the combo item, so the current
            // match survives.
            this.saveFindHistory(this.cmbFind.Text);

			this.FindNext(true);
		}

		/// <summary>
		/// Like Find, this ignores empty text. It also refuses to run when markAllEnabled is false,
		/// whatever the button's state.
		/// </summary>
		private void btnMarkAll_Click(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;

            if (this.cmbFind.Text == "") return;
			if( !markAllEnabled ) return;
            cancelled = false;

            this.saveFindHistory(this.cmbFind.Text);
            // The replacement history is saved here as well, so both combos show the strings last
            // used.
            this.saveReplaceHistory(this.cmbReplace.Text);

			this.MarkAll();
		}

		/// <summary>
		/// Saves both histories before replacing. The Replace method itself checks the case-only
		/// guard and the replace rules.
		/// </summary>
		private void btnReplace_Click(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;

			if( !this.replaceEnabled ) return;
            cancelled = false;

            this.saveFindHistory(this.cmbFind.Text);
            this.saveReplaceHistory(this.cmbReplace.Text);

			this.Replace();
		}

		/// <summary>
		/// Same gate as Replace, followed by the long-running replace-all operation.
		/// </summary>
		private void btnReplaceAll_Click(object sender, System.EventArgs e)
		{
			if (DesignHelper.IsDesigning()) return;

			if( !this.replaceEnabled ) return;
            cancelled = false;

            this.saveFindHistory(this.cmbFind.Text);
            this.saveReplaceHistory(this.cmbReplace.Text);
				
			this.ReplaceAll();

		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;

			this.CloseBtn();
		}

        /// <summary>
        /// Only sets a flag; the running loop notices it between matches.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (DesignHelper.IsDesigning()) return;

            this.Cancel();
        }

		/// <summary>
		/// Each option change rebuilds the search through Actualize before the choice is persisted
		/// to user data.
		/// </summary>
		private void chkWholeWods_CheckedChanged(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;

			Actualize();
            UserApplicationData.Instance.FindFormWholeWords = this.chkWholeWords.Checked;
		}

		private void chkCase_CheckedChanged(object sender, System.EventArgs e)
		{
			
            if (DesignHelper.IsDesigning()) return;
			
			Actualize();
            UserApplicationData.Instance.FindFormMatchCase = chkCase.Checked;
        }

		private void chkWrapAround_CheckedChanged(object sender, System.EventArgs e)
		{
            if (DesignHelper.IsDesigning()) return;

            Actualize();
            UserApplicationData.Instance.FindFormWrapAround = this.chkWrapAround.Checked;
        }

        private void chkSaveFmt_CheckedChanged(object sender, EventArgs e)
        {
            if (DesignHelper.IsDesigning()) return;

            Actualize();
            UserApplicationData.Instance.FindFormDontSpoilFormatting = this.chkSaveFmt.Checked;
        }

        /// <summary>
        /// Choosing a history entry changes the text, so the whole-word availability that
        /// cmbFind_TextUpdate computes is recalculated here before Actualize runs.
        /// </summary>
        private void cmbFind_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (DesignHelper.IsDesigning()) return;

            this.cmbFind_TextUpdate(this, null);
            this.Actualize();
        }

        #endregion

        #region UI actualization

        /// <summary>
        /// Central recomputation of the dialog. It sets capabilities and controls according to the
        /// active document type, updates the layout, resets the counters and the confirmed match,
        /// builds the document list and start/end positions for the current scope, caches them, and
        /// hands them to the controller.
        /// </summary>
        private void Actualize()
        {
            if (DesignHelper.IsDesigning())
                return;

            // Returns at once while any caller has raised blockReactualize.
            if (blockReactualize)
                return;
            // Both flags are raised. blockUpdateLayout stops each control change below from
            // updating the layout separately, and blockReactualize stops ScopeChanged events from
            // the scope selector from re-entering Actualize.
            this.blockUpdateLayout = true;
            blockReactualize = true;

            searchEndedWithNoMoreMatches = false;

            scopeSelectionControl1.UpdateEnabledStates();
            currentScope = scopeSelectionControl1.Scope;

            // blockReactualize is released as soon as the scope has been read, so handlers fired
            // by check box changes below (such as Replace) can still run Actualize.
            // blockUpdateLayout stays raised until the explicit UpdateLayout call.
            blockReactualize = false;

            // These may be re-enabled below if needed.
            this.chkListResults.Enabled = true;

            workingOnTM = false;
            // Replacing is first allowed according to whether the document implements
            // IReplaceable. The project branch below allows it unconditionally.
            replaceEnabled = RentaZoApp.Instance.WindowManager.ActiveDocument is IReplaceable;

            onlyTargetReplaceEnabled = true;

            // Each branch sets which scope, options and buttons apply to one kind of active
            // document. For a ProjectDocument, its control is cast to ProjectControl to check
            // whether the views panel is active.
            if (RentaZoApp.Instance.WindowManager.ActiveDocument is ProjectDocument)
            {
                if (((ProjectControl)RentaZoApp.Instance.WindowManager.ActiveDocument.DocumentControl).IsViewPanelActive()
                    && ((ProjectDocument)RentaZoApp.Instance.WindowManager.ActiveDocument).ViewInfos.Count > 0)
                {
                    // In the views panel only a view scope is valid, so any other scope is
                    // replaced by ProjectViews.
                    if (currentScope != Scope.SelectedNamedViews && currentScope != Scope.ProjectViews && currentScope != Scope.OpennedViews)
                        currentScope = this.scopeSelectionControl1.Scope = Scope.ProjectViews;
                    this.chkScope.Enabled = true;
                    markAllEnabled = true;
                    replaceEnabled = true;
                    this.chkListResults.Enabled = true;
                    this.groupSegment.Enabled = true;
                }
                else
                {
                    // Outside the views panel only a document scope is valid, so any other scope
                    // falls back to Project.
                    if (currentScope != Scope.Project && currentScope != Scope.SelectedDocuments && currentScope != Scope.OpennedDocuments)
                        currentScope = this.scopeSelectionControl1.Scope = Scope.Project;
                    this.chkScope.Enabled = true;
                    markAllEnabled = true;
                    replaceEnabled = true;
                    this.chkListResults.Enabled = true;
                    this.groupSegment.Enabled = true;
                }
            }
            else if (RentaZoApp.Instance.WindowManager.ActiveDocument is TranslationDocument
                && (RentaZoApp.Instance.WindowManager.ActiveDocument as TranslationDocument).SearchSegmentCount > 0)
            {
                // For a translation document with segments, the scope box follows the user's saved
                // preference.
                this.chkScope.Enabled = true;
                chkScope.Checked = UserApplicationData.Instance.FindFormScopeSelectorShown;
                markAllEnabled = true;
                this.chkListResults.Enabled = true;
                this.groupSegment.Enabled = true;
            }
            else if (RentaZoApp.Instance.WindowManager.ActiveDocument is TMDirectEditDocument)
            {
                // TM direct edit: the scope is fixed to From cursor, there is no scope box and no
                // result listing, and replacing is allowed on any side. Unchecking List results
                // here also persists that choice through its handler, which runs before
                // workingOnTM is set.
                this.chkScope.Enabled = false;
                this.chkScope.Checked = false;
                currentScope = Scope.FromCursor;
                markAllEnabled = true;
                onlyTargetReplaceEnabled = false;
                this.chkListResults.Enabled = false;
                this.chkListResults.Checked = false;
                workingOnTM = true;
                this.groupSegment.Enabled = true;
            }
            else if (RentaZoApp.Instance.WindowManager.ActiveDocument is AlignmentDocument)
            {
                // Alignment document: From cursor only; Mark all and result listing are
                // unavailable.
                this.chkScope.Enabled = false;
                this.chkScope.Checked = false;
                currentScope = Scope.FromCursor;
                markAllEnabled = false;
                onlyTargetReplaceEnabled = false;
                this.chkListResults.Enabled = false;
                this.groupSegment.Enabled = true;
            }
            else if (RentaZoApp.Instance.WindowManager.ActiveDocument is MonoLingDocument)
            {
                // Monolingual document: the whole active document is searched, and the Segment
                // group is disabled (enableAll keeps it disabled).
                this.chkScope.Enabled = false;
                this.chkScope.Checked = false;
                currentScope = Scope.ActiveDocument;
                markAllEnabled = false;
                onlyTargetReplaceEnabled = false;
                this.chkListResults.Enabled = false;
                this.groupSegment.Enabled = false;
            }
            else if (RentaZoApp.Instance.WindowManager.ActiveDocument is BiLingDocument)
            {
                // Bilingual document: the whole active document is searched; unlike the
                // monolingual case, the Segment choice stays available.
                this.chkScope.Enabled = false;
                this.chkScope.Checked = false;
                currentScope = Scope.ActiveDocument;
                markAllEnabled = false;
                onlyTargetReplaceEnabled = false;
                this.chkListResults.Enabled = false;
                this.groupSegment.Enabled = true;
            }
            else
            {
                // Any other document cannot be searched. The buttons are disabled and the method
                // returns before caching anything, so ReActualize keeps using the previous cache.
                this.btnFind.Enabled = this.btnReplace.Enabled = this.btnReplaceAll.Enabled = this.btnFind.Enabled = this.btnMarkAll.Enabled = false;
                this.blockUpdateLayout = false;
                return;
            }

            // Enforces the target-only rule after the type switch: when Replace is on but Source
            // or Both is selected, Replace is switched off.
            if (onlyTargetReplaceEnabled && !rbtnTarget.Checked && chkReplace.Checked)
                chkReplace.Checked = false;

            btnMarkAll.Enabled = markAllEnabled;
            btnReplace.Enabled = btnReplaceAll.Enabled = cmbReplace.Enabled = replaceEnabled;

            blockUpdateLayout = false;

            UpdateLayout();

            // A new scope or option set starts fresh counts with no confirmed match, so the next
            // Replace press first performs a Find next.
            numberOfReplacements = 0;
            numberOfReplacementMatches = 0;
            numberOfMarks = 0;

            currentMatchPosition = null;

            // Encodes the Segment choice for the controller: 0 for both, 1 for source, 2 for
            // target. For example, Target checked gives 2.
            int sourceTarget = 0;
            if (rbtnSource.Checked)
                sourceTarget = 1;
            else if (rbtnTarget.Checked)
                sourceTarget = 2;

            ProjectDocument curr = RentaZoApp.Instance.CurrentProject;
            ISearchable[] specifiedDocuments = null;
            ProjectTranslationDocumentInfo[] specifiedTrDocInfos = null;
            DocumentEditPosition from = null;
            DocumentEditPosition to = null;
            bool forceWrapAround = false;

            // Builds either specifiedTrDocInfos, for project-level scopes, or specifiedDocuments,
            // for lists of open searchable documents, together with the from/to positions. Only
            // the Selection scope sets an end position.
            switch (currentScope)
            {
                // Orders the project so the search starts at the active document. First come the
                // open non-view translation documents from the active one onward, then those
                // opened before it, then the project's remaining translation infos. Example: open
                // A, B, C with B active, in a project of A, B, C, D, gives B, C, A, D.
                case Scope.Project:
                case Scope.AllDocuments:
                    List<ProjectTranslationDocumentInfo> beforeList = new List<ProjectTranslationDocumentInfo>();
                    List<ProjectTranslationDocumentInfo> afterList = new List<ProjectTranslationDocumentInfo>();
                    bool afterCurrent = false;
                    foreach (Document d in RentaZoApp.Instance.WindowManager.OpennedDocuments)
                    {
                        if (d is TranslationDocument && !(d as TranslationDocument).IsView)
                        {
                            if (d == RentaZoApp.Instance.WindowManager.ActiveDocument)
                                afterCurrent = true;
                            if (afterCurrent)
                                afterList.Add(curr.GetTranslationDocumentOrViewInfo((d as TranslationDocument).DocumentGuid));
                            else
                                beforeList.Add(curr.GetTranslationDocumentOrViewInfo((d as TranslationDocument).DocumentGuid));
                        }  
                    }
                    // Appending the earlier documents after the later ones makes the open part of
                    // the list wrap around the active document.
                    afterList.AddRange(beforeList);

                    foreach (ProjectTranslationDocumentInfo tdi in curr.TranslationInfos)
                    {
                        if (!afterList.Contains(tdi))
                            afterList.Add(tdi);
                    }

                    specifiedTrDocInfos = new ProjectTranslationDocumentInfo[afterList.Count];
                    afterList.CopyTo(specifiedTrDocInfos);

                    // The search starts at the cursor only when the active document is itself a
                    // non-view translation document; otherwise from stays null.
                    if (RentaZoApp.Instance.WindowManager.ActiveDocument is TranslationDocument && !(RentaZoApp.Instance.WindowManager.ActiveDocument as TranslationDocument).IsView)
                        from = (RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable).SearchPosition;
                    break;

                // Same ordering as the Project case, over the open views and the project's
                // ViewInfos.
                case Scope.ProjectViews:
                    List<ProjectTranslationDocumentInfo> beforeListvs = new List<ProjectTranslationDocumentInfo>();
                    List<ProjectTranslationDocumentInfo> afterListvs = new List<ProjectTranslationDocumentInfo>();
                    bool afterCurrentvs = false;
                    foreach (Document d in RentaZoApp.Instance.WindowManager.OpennedDocuments)
                    {
                        if (d is TranslationDocument && (d as TranslationDocument).IsView)
                        {
                            if (d == RentaZoApp.Instance.WindowManager.ActiveDocument)
                                afterCurrentvs = true;
                            if (afterCurrentvs)
                                afterListvs.Add(curr.GetTranslationDocumentOrViewInfo((d as TranslationDocument).DocumentGuid));
                            else
                                beforeListvs.Add(curr.GetTranslationDocumentOrViewInfo((d as TranslationDocument).DocumentGuid));
                        }
                    }
                    afterListvs.AddRange(beforeListvs);

                    foreach (ProjectTranslationDocumentInfo tdi in curr.ViewInfos)
                    {
                        if (!afterListvs.Contains(tdi))
                            afterListvs.Add(tdi);
                    }

                    specifiedTrDocInfos = new ProjectTranslationDocumentInfo[afterListvs.Count];
                    afterListvs.CopyTo(specifiedTrDocInfos);

                    if (RentaZoApp.Instance.WindowManager.ActiveDocument is TranslationDocument && (RentaZoApp.Instance.WindowManager.ActiveDocument as TranslationDocument).IsView)
                        from = (RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable).SearchPosition;
                    break;

                // Uses the project's current selection as it is, with no start position.
                case Scope.SelectedDocuments:
                    specifiedTrDocInfos = curr.SelectedTranslationDocuments;
                    break;

                case Scope.SelectedNamedViews:
                    specifiedTrDocInfos = curr.SelectedViews;
                    break;

                // Searches the whole active document starting at its cursor, with wrap-around
                // forced, so the text before the cursor is searched too even when Wrap around is
                // unchecked.
                case Scope.ActiveDocument:
                    specifiedDocuments = new ISearchable[1];
                    specifiedDocuments[0] = RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable;

                    from = (RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable).SearchPosition;

                    forceWrapAround = true;
                    break;

                // Limits the search to the selection. The start is the search position moved to
                // character 0, and the end is the selection's end. CharPos is set on the object
                // that SearchPosition returns.
                case Scope.Selection:
                    specifiedDocuments = new ISearchable[1];
                    specifiedDocuments[0] = RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable;

                    from = (RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable).SearchPosition;
                    from.CharPos = 0;
                    to = (RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable).SelectionEndPosition;

                    break;

                // Starts at the cursor. Wrap-around follows the check box when the document allows
                // it.
                case Scope.FromCursor:
                    specifiedDocuments = new ISearchable[1];
                    specifiedDocuments[0] = RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable;

                    from = (RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable).SearchPosition;

                    break;

                // The open non-view translation documents, rotated to begin with the active one as
                // in the Project case, passed on as ISearchable.
                case Scope.OpennedDocuments:
                    List<ISearchable> beforeDocList = new List<ISearchable>();
                    List<ISearchable> afterDocList = new List<ISearchable>();
                    bool afterCurrentDoc = false;
                    foreach (Document d in RentaZoApp.Instance.WindowManager.OpennedDocuments)
                    {
                        if (d is TranslationDocument
                            && !(d as TranslationDocument).IsView)
                        {
                            if (d == RentaZoApp.Instance.WindowManager.ActiveDocument)
                                afterCurrentDoc = true;
                            if (afterCurrentDoc)
                                afterDocList.Add(d as ISearchable);
                            else
                                beforeDocList.Add(d as ISearchable);
                        }
                    }
                    afterDocList.AddRange(beforeDocList);
                    specifiedDocuments = new ISearchable[afterDocList.Count];
                    afterDocList.CopyTo(specifiedDocuments);

                    if (RentaZoApp.Instance.WindowManager.ActiveDocument is TranslationDocument)
                        from = (RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable).SearchPosition;

                    break;

                // Same as the open-documents case, for open views.
                case Scope.OpennedViews:
                    List<ISearchable> beforeViewList = new List<ISearchable>();
                    List<ISearchable> afterViewList = new List<ISearchable>();
                    bool afterCurrentView = false;
                    foreach (Document d in RentaZoApp.Instance.WindowManager.OpennedDocuments)
                    {
                        if (d is TranslationDocument
                            && (d as TranslationDocument).IsView)
                        {
                            if (d == RentaZoApp.Instance.WindowManager.ActiveDocument)
                                afterCurrentView = true;
                            if (afterCurrentView)
                                afterViewList.Add(d as ISearchable);
                            else
                                beforeViewList.Add(d as ISearchable);
                        }
                    }
                    afterViewList.AddRange(beforeViewList);
                    specifiedDocuments = new ISearchable[afterViewList.Count];
                    afterViewList.CopyTo(specifiedDocuments);

                    if (RentaZoApp.Instance.WindowManager.ActiveDocument is TranslationDocument)
                        from = (RentaZoApp.Instance.WindowManager.ActiveDocument as ISearchable).SearchPosition;

                    break;
            }

            // Cached so that ReActualize can later restart the same search, reading again only the
            // case, whole-word and wrap-around options.
            lastDocuments = specifiedDocuments;
            lastFrom = from;
            lastTo = to;
			lastSourceTarget = sourceTarget;
            lastTrDocInfos = specifiedTrDocInfos;
            lastForcedWrapAround = forceWrapAround;

            // Wrap-around is not offered for project-level scopes. For document lists it depends
            // on the first document's CanWrapAround and is never offered for Selection.
            if (specifiedTrDocInfos != null)
            {
                chkWrapAround.Tag = chkWrapAround.Enabled = false;
            }
            else
            {
                chkWrapAround.Tag = chkWrapAround.Enabled = specifiedDocuments[0].CanWrapAround && currentScope != Scope.Selection;
            }

            // The wrap argument is true when wrap-around applies and is checked, when more than
            // one document is searched, or when the scope forced it. Example: a single document in
            // ActiveDocument scope with Wrap around unchecked still passes true through
            // forceWrapAround; three open documents pass true regardless of the box.
            if (specifiedDocuments != null)
            {
                ctrl.Actualize(specifiedDocuments, from, to, sourceTarget, chkCase.Checked, searchForWholeWords,
                    (((bool)chkWrapAround.Tag) && this.chkWrapAround.Checked) || ( specifiedDocuments.Length > 1 ? true : forceWrapAround ));
            }
            else
            {
                ctrl.Actualize(specifiedTrDocInfos, from, to, sourceTarget, chkCase.Checked, searchForWholeWords,
                    (((bool)chkWrapAround.Tag) && this.chkWrapAround.Checked) || ( specifiedTrDocInfos.Length > 1 ? true : forceWrapAround ));
            }
        }

        /// <summary>
        /// Whole-word matching counts only while the box is enabled. cmbFind_TextUpdate disables
        /// the box for text containing white space, so a search for "New York" ignores it.
        /// </summary>
        private bool searchForWholeWords
        {
            get
            {
                return this.chkWholeWords.Enabled && this.chkWholeWords.Checked;
            }
        }

        /// <summary>
        /// Rebuilds the controller's search from the cached scope and positions, reading only the
        /// current case, whole-word and wrap-around settings. Used after a search runs out of
        /// matches and before replace all and mark all. Falls back to Actualize when nothing has
        /// been cached yet.
        /// </summary>
        public void ReActualize()
        {
            if (DesignHelper.IsDesigning()) return;
            if (lastDocuments == null && lastTrDocInfos == null)
            {
                // No settings have ever been saved, so we just call the normal Actualize:
                Actualize();
                return;
            }

            // Same wrap-around rule as in Actualize, using the cached forced flag.
            if (lastDocuments != null)
            {
                ctrl.Actualize(lastDocuments, lastFrom, lastTo, lastSourceTarget, chkCase.Checked, searchForWholeWords,
                    (((bool)chkWrapAround.Tag) && this.chkWrapAround.Checked) || (lastDocuments.Length > 1 ? true : lastForcedWrapAround));
            }
            else
            {
                ctrl.Actualize(lastTrDocInfos, lastFrom, lastTo, lastSourceTarget, chkCase.Checked, searchForWholeWords,
                    (((bool)chkWrapAround.Tag) && this.chkWrapAround.Checked) || (lastTrDocInfos.Length > 1 ? true : lastForcedWrapAround));
            }
        }

		#endregion

		#region Basic function execution

		/// <summary>
		/// Finds the next match and, if requested, reveals it. The form is disabled for the
		/// duration and re-enabled in finally, so the dialog recovers even when the search or the
		/// document activation throws.
		/// </summary>
		private void FindNext(bool showMatch)
		{
            if (this.cmbFind.Text == "") return;

			// After a search has run out of matches, the cached search is rebuilt so this press
			// starts over instead of failing again.
			if( searchEndedWithNoMoreMatches )
			{
				this.ReActualize();
				searchEndedWithNoMoreMatches = false;
			}

			try
			{
                this.Cursor = Cursors.WaitCursor;

                disableAll();

				DocumentEditPosition foundPos = doFindNext( this.cmbFind.Text, false, false, false, false );
				if ( foundPos == null )
				{
					// In Selection scope, running out of matches is silent; other scopes report it
					// in a message box.
					if ( currentScope != Scope.Selection )
					{
						string msg = RentaZoResourceManager.Instance.GetString("FindReplace.NoMoreMatches");
						string caption = RentaZoResourceManager.Instance.GetString("FindReplace.Caption");
                        assureNoFocusLost( delegate 
                            {
                                MessageBox.Show(this, msg, caption,
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            } );
					}
					return;
				}

                // Before the match is shown, the document that holds it is brought to the front.
                // Dynamic views are activated directly; other views and translation documents are
                // looked up in the project's info lists and opened if they have no control yet.
                if (showMatch)
                {
                    if (ctrl.CurrentlySearched is TranslationDocument)
				    {
					    if(( ctrl.CurrentlySearched as TranslationDocument).IsDynamicView)
					    {
						    RentaZoApp.Instance.WindowManager.OnActivateDocument(ctrl.CurrentlySearched as TranslationDocument);
					    }
                        else if ((ctrl.CurrentlySearched as TranslationDocument).IsView)
                        {
                            foreach (ProjectTranslationDocumentInfo pdi in RentaZoApp.Instance.CurrentProject.ViewInfos)
                            {
                                if (pdi.Document == ctrl.CurrentlySearched)
                                {
                                    // blockReactualize is raised while the document is opened or
                                    // activated and then set back to its previous value, because
                                    // the focus change would otherwise run Actualize and discard
                                    // the match.
                                    bool origBlock = blockReactualize; blockReactualize = true;
                                    if (pdi.Document.DocumentControl == null)
                                        RentaZoApp.Instance.CurrentProject.ShowTranslationDocument(pdi, true, false);
                                    else
                                        RentaZoApp.Instance.WindowManager.OnActivateDocument(ctrl.CurrentlySearched as TranslationDocument);
                                    blockReactualize = origBlock;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (ProjectTranslationDocumentInfo pdi in RentaZoApp.Instance.CurrentProject.TranslationInfos)
                            {
                                if (pdi.Document == ctrl.CurrentlySearched)
                                {
                                    bool origBlock = blockReactualize; blockReactualize = true;
                                    if (pdi.Document.DocumentControl == null)
                                        RentaZoApp.Instance.CurrentProject.ShowTranslationDocument(pdi, true, false);
                                    else
                                        RentaZoApp.Instance.WindowManager.OnActivateDocument(ctrl.CurrentlySearched as TranslationDocument);
                                    blockReactualize = origBlock;
                                    break;
                                }
                            }
                        }
				    }

                    // The match is highlighted inside assureNoFocusLost, so the dialog gets focus
                    // back and Actualize stays blocked in the meantime.
                    assureNoFocusLost(delegate { ctrl.CurrentlySearched.ShowMatch(ctrl.LastFindResult); });
                }
			}
			finally
			{
				enableAll();
                this.Cursor = Cursors.Arrow;
				// Focus returns to Find next after every attempt, whether or not a match was
				// found.
				this.btnFind.Focus();
			}
		}

        /// <summary>
        /// Runs one step of the controller's search and records the result as the current match.
        /// The last argument passed to the controller asks it to collect results for a listing:
        /// true for mark all, and for replace all only when results are listed. For example, mark
        /// all passes true and replace all without listing passes false.
        /// </summary>
        private DocumentEditPosition doFindNext( string findWhat, bool isReplace, bool isReplaceAll, bool isMarkAll, bool isListResults )
        {
            if (findWhat == null || findWhat == "")
                return null;
            DocumentEditPosition foundPos = null;

            // Single finds come from the UI thread and go through Invoke. Replace all and mark all
            // run on the invokeAsync worker and call the controller directly.
            if (!isReplaceAll && !isMarkAll)
            {
                this.Invoke(new SimpleDelegate(delegate {
                    foundPos = ctrl.FindNext(findWhat, isReplaceAll, isMarkAll, isMarkAll || (isReplaceAll && isListResults));
                }));
            }
            else
            {
                foundPos = ctrl.FindNext(findWhat, isReplaceAll, isMarkAll, isMarkAll || (isReplaceAll && isListResults));
            }
            // A null result ends the loops in doReplaceAll and doMarkAll and marks the search as
            // exhausted.
            this.currentMatchPosition = foundPos;

            if (foundPos == null)
                searchEndedWithNoMoreMatches = true;

            return foundPos;
        }

		/// <summary>
		/// Replaces the confirmed match and moves on to the next one. With no confirmed match yet,
		/// it only finds one, so the first press shows the match and the second press replaces it.
		/// </summary>
		private void Replace()
		{
			// Handle the case when the currently searched segment contains a match because of
			// case insensitive search: the find string occurs in the segment in a different
			// case, and the Replace button is pressed before a Find Next.
            if (!this.chkCase.Checked && this.chkReplace.Checked && this.cmbFind.Text.ToLower() == this.cmbReplace.Text.ToLower())
            {
                // This would result in incorrect behaviour further on.
                string msg = RentaZoResourceManager.Instance.GetString("FindReplace.Replace.OnlyCaseDifferent");
                // Case-only guard. Example: with Match case off, finding "Apple" and replacing it
                // with "apple" stops here with a warning, and nothing is replaced.
                string caption = RentaZoResourceManager.Instance.GetString("FindReplace.Caption");
                assureNoFocusLost( delegate 
                        { MessageBox.Show(this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning); });
                return;
            }

			// Replacing needs the replace capability, the Replace box on and, under the
			// target-only rule, Target selected; otherwise the method returns silently.
			if (!this.replaceEnabled || !this.chkReplace.Checked || (this.onlyTargetReplaceEnabled && !rbtnTarget.Checked)) return;

			if( searchEndedWithNoMoreMatches )
			{
				this.ReActualize();
				searchEndedWithNoMoreMatches = false;
			}

            if (currentMatchPosition == null)
            {
                FindNext(true);
                return;
            }

            // Must not move!
            assureNoFocusLost( delegate { ctrl.Replace(currentMatchPosition, this.cmbFind.Text.Length, this.cmbReplace.Text, this.chkSaveFmt.Checked, this.chkCase.Checked, false,
                    true, true); } );

            // Find the next match, and do not save this match.
			numberOfReplacements++;
			numberOfReplacementMatches++;
            // FindNext reveals the next match and stores it in currentMatchPosition for the next
            // Replace press.
            FindNext(true);
		}

		/// <summary>
		/// Replaces every match in the cached scope on a worker thread while the UI thread keeps
		/// pumping messages, then reports the counts. With List results on, it only collects
		/// matches through doMarkAll and passes the replacement parameters to the listing tab it
		/// opens.
		/// </summary>
		private void ReplaceAll()
		{
			// Handle the case when the currently searched segment contains a match because of
			// case insensitive search: the find string occurs in the segment in a different
			// case, and the Replace All button is pressed before a Find Next.
            if (!this.chkCase.Checked && this.chkReplace.Checked && this.cmbFind.Text.ToLower() == this.cmbReplace.Text.ToLower())
            {
                // This would result in incorrect behaviour further on.

                string msg = RentaZoResourceManager.Instance.GetString("FindReplace.Replace.OnlyCaseDifferent");
                // Same case-only guard as in Replace, checked before any replacement starts.
                string caption = RentaZoResourceManager.Instance.GetString("FindReplace.Caption");
                assureNoFocusLost( delegate 
                        { MessageBox.Show(this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning); });
                return;
            }

			if (!this.replaceEnabled || !this.chkReplace.Checked || (this.onlyTargetReplaceEnabled && !rbtnTarget.Checked)) return;

			if( searchEndedWithNoMoreMatches )
			{
				this.ReActualize();
				searchEndedWithNoMoreMatches = false;
			}

			try
			{	

				// The document and segment progress labels are shown except for TM direct-edit
				// documents. Update paints them before the work starts.
				if( RentaZoApp.Instance.WindowManager.ActiveDocument is TMDirectEditDocument)
				{
					lblDoc.Visible = lblDocVal.Visible = lblSeg.Visible = lblSegVal.Visible = false;
				}
				else
				{
					lblDoc.Visible = lblDocVal.Visible = lblSeg.Visible = lblSegVal.Visible = true;
				}
				this.Update();                    
				
				this.Cursor = Cursors.WaitCursor;

				// The search is rebuilt from the cache, so it begins at the cached positions even
				// after earlier Find next presses.
				this.ReActualize();
                disableAll();

                // The counters are cleared here because ReActualize, unlike Actualize, does not
                // reset them.
                numberOfReplacements = numberOfMarks = numberOfReplacementMatches = 0;

				// The UI values are copied into locals on the UI thread before the worker starts,
				// so the worker never reads the controls.
				string findWhat = cmbFind.Text;
				string replacement = cmbReplace.Text;
				bool isListResults = chkListResults.Checked;
				bool saveFormatting = chkSaveFmt.Checked;
				bool matchCase = chkCase.Checked;

                // invokeAsync returns only when the worker has finished, and keeps Cancel and the
                // progress labels responsive meanwhile.
                this.invokeAsync(delegate
                {
                    if (isListResults)
                        doMarkAll(findWhat, isListResults);
                    else
                        doReplaceAll(findWhat, replacement, isListResults, saveFormatting, matchCase);
                });

				// Report text: listing mode reports the number of marks, or no matches when the
				// controller has no warnings. Otherwise it reports matches and replacements, with
				// a separate text for TM direct edit.
				string msg = "";
				if( chkListResults.Checked )
				{
					if(ctrl.FindReplaceWarnings.Count == 0)
					{
						msg = RentaZoResourceManager.Instance.GetString("FindReplace.ReplaceAll.StatusReport1.NoMatches");
					}
					else
					{
						msg = string.Format(RentaZoResourceManager.Instance.GetString("FindReplace.ReplaceAll.StatusReport1"), numberOfMarks );
					}
				}
				else if(RentaZoApp.Instance.WindowManager.ActiveDocument is TMDirectEditDocument)
				{
					msg = string.Format(RentaZoResourceManager.Instance.GetString("FindReplace.ReplaceAll.StatusReport3"), numberOfReplacementMatches , numberOfReplacements );
				}
				else
				{
					msg = string.Format(RentaZoResourceManager.Instance.GetString("FindReplace.ReplaceAll.StatusReport2"), numberOfReplacementMatches , numberOfReplacements );
				}

				string caption = RentaZoResourceManager.Instance.GetString("FindReplace.Caption");
				assureNoFocusLost( delegate
						{ MessageBox.Show( this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information ); } );

				// TMListing tab opens even if cancelled is true. It corrected with cancelled false parameter.
				if(!cancelled && chkListResults.Checked && ctrl != null && ctrl.FindReplaceWarnings != null && ctrl.FindReplaceWarnings.Count > 0)
				{
					// The listing tab is opened and the dialog closed only when the run was not
					// cancelled and produced results.
					showFindReplaceListingTab(true);
					Close();
				}
			}
			finally
			{
				enableAll();
                this.Cursor = Cursors.Arrow;
                // The finally block restores the controls and hides the progress labels whether
                // the run completed, was cancelled or threw.
                lblDoc.Visible = lblDocVal.Visible = lblSeg.Visible = lblSegVal.Visible = false;
			}
		}

        /// <summary>
        /// Worker loop for replace all: find, replace, count, and find again until there is no
        /// further match or Cancel is pressed.
        /// </summary>
        private void doReplaceAll( string findWhat, string replacement, bool isListResults, bool saveFormatting, bool matchCase )
        {
            bool origBlock = this.blockReactualize;
            // Actualize is blocked for the whole loop, so focus changes during replacement cannot
            // reset currentMatchPosition. The line after the loop restores the previous value.
            blockReactualize = true;

            doFindNext( findWhat, false, true, false, isListResults );
            while (this.currentMatchPosition != null)
            {
                if (this.cancelled)
                    return;

                bool replaceDone = ctrl.Replace( currentMatchPosition, findWhat.Length,
                            replacement, saveFormatting, matchCase, true, false, false);
                // Matches are counted even when the controller declines a replacement, so the
                // match count can exceed the replacement count. For example, 12 matches with 2
                // declined report 12 matches and 10 replacements.
                if (replaceDone)
                    numberOfReplacements++;
                numberOfReplacementMatches++;

                // At exactly 10000 replacements, and only when results are listed, the user is
                // asked whether to continue; answering No ends the loop. Because the test is for
                // equality, the question comes at most once per run.
                if (numberOfReplacements == 10000)
                {
                    if (isListResults)
                    {
                        string msg = string.Format(RentaZoResourceManager.Instance.GetString("FindReplace.ReplaceAll.ListingLimitReached"), 10000);
                        string caption = RentaZoResourceManager.Instance.GetString("FindReplace.Caption");
                        if (
                            assureNoFocusLost( delegate
                                { return MessageBox.Show(this, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No; } )
                           )
                            break;
                    }
                }

                doFindNext(findWhat, false, true, false, isListResults);
            }

            blockReactualize = origBlock;
        }

		/// <summary>
		/// Same busy-mode and worker pattern as ReplaceAll. Matches are counted in numberOfMarks,
		/// and the listing tab opens in non-replace mode when results were listed.
		/// </summary>
		private void MarkAll()
		{
			try
			{
				lblDoc.Visible = lblDocVal.Visible = lblSeg.Visible = lblSegVal.Visible = true;
				this.Update();                    

				this.Cursor = Cursors.WaitCursor;

				this.ReActualize();
                disableAll();

                numberOfMarks = 0;

				string findWhat = cmbFind.Text;
				bool isListResults = chkListResults.Checked;

                this.invokeAsync(delegate
                {
                    doMarkAll(findWhat, isListResults);
                });

				// numberOfMarks is read only after invokeAsync returns, so it holds the worker's
				// final count.
				string msg = string.Format( RentaZoResourceManager.Instance.GetString("FindReplace.MarkAll.StatusReport"), numberOfMarks );
                string caption = RentaZoResourceManager.Instance.GetString("FindReplace.Caption");
                assureNoFocusLost( delegate
                        { MessageBox.Show( this, msg, caption, MessageBoxButtons.OK, MessageBoxIcon.Information); } );

				if(!cancelled && chkListResults.Checked && ctrl != null && ctrl.FindReplaceWarnings != null && ctrl.FindReplaceWarnings.Count > 0)
				{
                    showFindReplaceListingTab(false);
                    Close();
				}
			}
			finally
			{
				enableAll();
                this.Cursor = Cursors.Arrow;
                lblDoc.Visible = lblDocVal.Visible = lblSeg.Visible = lblSegVal.Visible = false;
			}
		}
        /// <summary>
        /// Worker loop for mark all. The controller collects each match because doFindNext passes
        /// the mark-all flag. The loop ends when there is no further match, when Cancel is pressed,
        /// or when the user declines to continue at 10000 marks.
        /// </summary>
        private void doMarkAll( string findWhat, bool isListResults )
        {
            doFindNext( findWhat, false, false, true, isListResults );
            while (this.currentMatchPosition != null)
            {
                if (this.cancelled)
                    return;
                numberOfMarks++;

                // Example: the 10000th mark in listing mode triggers the Yes/No question.
                // Answering No returns and leaves numberOfMarks at 10000.
                if (numberOfMarks == 10000)
                {
                    if (isListResults)
                    {
                        string msg = string.Format(RentaZoResourceManager.Instance.GetString("FindReplace.MarkAll.ListingLimitReached"), 10000);
                        string caption = RentaZoResourceManager.Instance.GetString("FindReplace.Caption");
                        if ( assureNoFocusLost(delegate
                                 { return MessageBox.Show(this, msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No; } ))
                            return;
                    }
                }

                doFindNext( findWhat, false, false, true, isListResults );
            }
        }


		private void CloseBtn()
		{
			this.Close();
		}

        /// <summary>
        /// Performs no cleanup itself; the flag takes effect when a worker loop next checks it.
        /// </summary>
        private void Cancel()
        {
            this.cancelled = true;
        }

		#endregion

        /// <summary>
        /// Opens the result listing for the last run. Copies the find text length, replacement and
        /// options from the dialog into a new listing document, and switches to TM-resolve mode
        /// when the first searched document is a TM direct-edit document. Then closes an existing
        /// listing tab and shows the new one.
        /// </summary>
        private void showFindReplaceListingTab(bool replaceMode)
        {
            if (ctrl == null || ctrl.FindReplaceWarnings == null || ctrl.FindReplaceWarnings.Count == 0)
                return;

            FindReplaceListingDocument doc = (FindReplaceListingDocument)RentaZoApp.Instance.WindowManager.OnNewDocument(typeof(FindReplaceListingDocument), RentaZoResourceManager.Instance.GetString("FindReplace.Caption"));

            // lastDocuments is null for project-level scopes, so those never use TM-resolve mode.
            bool isTMResolveMode = ( lastDocuments != null && lastDocuments.Length > 0 && lastDocuments[0] is TMDirectEditDocument );
            doc.IsTMResolve = isTMResolveMode;

            doc.SegmentCheckDiplayInfos = ctrl.FindReplaceWarnings;
            doc.ReplaceExpression = this.cmbReplace.Text;
            doc.ReplaceOriginalLength = this.cmbFind.Text.Length;
            doc.ReplaceMatchCase = this.chkCase.Checked;
            doc.ReplaceDontSpoilFormatting = this.chkSaveFmt.Checked;
            doc.ReplaceMode = replaceMode;

            if (isTMResolveMode)
            {
                QueryFilter queryFilter;
                QueryWindowSortDimension sortDimension;
                QueryWindowSortOrder sortOrder;
                ITMDirectEditHandler tmDirectEditHandler;
                TMGlobalInfo tmInfo;
                ((TMDirectEditControlEx)((TMDirectEditDocument)lastDocuments[0]).DocumentControl).OnBeforeFindReplaceListing( out queryFilter, out sortDimension, out sortOrder, out tmInfo );
                // In TM-resolve mode, the query state is taken from the TM editor, the editor
                // document is closed, and a new direct-edit handler is built from that state for
                // the listing. The confirmation roles come from the current project, or are 0 when
                // no project is open.
                RentaZoApp.Instance.WindowManager.OnCloseDocument(lastDocuments[0] as Document);
                Roles rolesForConfirm = 0;
                if (RentaZoApp.Instance.CurrentProject != null)
                {
                    ProjectDocument curProj = RentaZoApp.Instance.CurrentProject;
                    rolesForConfirm = curProj.RoleForConfirm;
                }
                // If the handler cannot be initialised, the method returns and the listing
                // document created above is never shown.
                if (!TMDirectEditHelper.InitTMDirectEditHandler(tmInfo, queryFilter.RoleFilterMask, rolesForConfirm, out tmDirectEditHandler))
                    return;
                tmDirectEditHandler.CreateQueryWindow(1000, sortDimension, sortOrder, queryFilter, 0);

                doc.tmDirectEditHandler = tmDirectEditHandler;
                doc.tmInfo = tmInfo;

                doc.QueryFilter = queryFilter;
                doc.SortDimension = sortDimension;
                doc.SortOrder = sortOrder;
            }

            // close old tab(-s)
            FindReplaceListingDocument findReplaceListingDocumentOld = null;
            // Looks through the window manager's documents and closes the first
            // FindReplaceListingDocument it finds before showing the new one.
            for (int i = 0; i < RentaZoApp.Instance.WindowManager.Documents.Count; i++)
            {
                Document wmDoc = RentaZoApp.Instance.WindowManager.Documents[i];
                if (wmDoc is FindReplaceListingDocument)
                {
                    findReplaceListingDocumentOld = (FindReplaceListingDocument)wmDoc;
                    break;
                }                
            }
            if ( findReplaceListingDocumentOld != null)
            {
                RentaZoApp.Instance.WindowManager.OnCloseDocument(findReplaceListingDocumentOld);               
            }

            RentaZoApp.Instance.WindowManager.OnShowDocument(doc, true);
        }

        /// <summary>
        /// Moves s to the top of the MRU list and drops the oldest entry when there are more than
        /// 16. For example, [a, b, c] with s = b becomes [b, a, c], and a new 17th string pushes
        /// out the last entry. The combo box is updated the same way, and the list is written back
        /// to the settings.
        /// </summary>
        private void saveFindHistory(string s)
        {
            // Setting SelectedIndex fires cmbFind_SelectedIndexChanged, which would run Actualize
            // and clear currentMatchPosition before Replace uses it; the block prevents that.
            blockReactualize = true;

            FindFormEx.findHistory.Remove(s);
            FindFormEx.findHistory.Insert(0, s);
            if (FindFormEx.findHistory.Count > 16)
                FindFormEx.findHistory.RemoveAt(FindFormEx.findHistory.Count - 1);
            cmbFind.Items.Remove(s);
            cmbFind.Items.Insert(0, s);
            cmbFind.SelectedIndex = 0;

            MQLayoutSettings.Instance.FindHistory = FindFormEx.findHistory;

            blockReactualize = false;
        }
        /// <summary>
        /// Same MRU update as saveFindHistory. No Actualize block is needed, because cmbReplace has
        /// no SelectedIndexChanged handler.
        /// </summary>
        private void saveReplaceHistory(string s)
        {
            FindFormEx.replaceHistory.Remove(s);
            FindFormEx.replaceHistory.Insert(0, s);
            if (FindFormEx.replaceHistory.Count > 16)
                FindFormEx.replaceHistory.RemoveAt(FindFormEx.replaceHistory.Count - 1);
            cmbReplace.Items.Remove(s);
            cmbReplace.Items.Insert(0, s);
            cmbReplace.SelectedIndex = 0;

            MQLayoutSettings.Instance.ReplaceHistory = FindFormEx.replaceHistory;
        }

        /// <summary>
        /// Runs an action that may take focus away, such as a message box or revealing a match,
        /// with Actualize blocked. Afterwards it gives focus back to the dialog through Invoke,
        /// which also works when called from the worker thread.
        /// </summary>
        private void assureNoFocusLost( SimpleDelegate command )
        {
            try
            {
                blockReactualize = true;
                command();
                this.Invoke(new SimpleDelegate(() => this.Focus()));
            }
            finally
            {
                blockReactualize = false;
            }
        }
        private delegate bool SimpleBoolDelegate();
        /// <summary>
        /// Variant for actions that return a result, used for the Yes/No limit prompts in the
        /// worker loops.
        /// </summary>
        private bool assureNoFocusLost( SimpleBoolDelegate command )
        {
            try
            {
                blockReactualize = true;
                bool ret = command();
                this.Invoke(new SimpleDelegate(() => this.Focus()));
                return ret;
            }
            finally
            {
                blockReactualize = false;
            }
        }

        /// <summary>
        /// Runs command on a thread-pool thread through the delegate's BeginInvoke. Meanwhile this
        /// thread polls every 100 ms and calls DoEvents, so the dialog keeps handling Cancel,
        /// serving the worker's Invoke calls and repainting. EndInvoke rethrows any exception
        /// raised by command.
        /// </summary>
        private void invokeAsync( SimpleDelegate command )
        {
            IAsyncResult r = command.BeginInvoke(null, null);
            while (!r.IsCompleted)
            {
                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
            }
            command.EndInvoke(r);
        }

        /// <summary>
        /// Opens the help page for this dialog; F1 reaches it through FindFormEx_KeyDown.
        /// </summary>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            HelpHelper.ShowHelp("find_and_replace_dialog.html");
        }

        /// <summary>
        /// KeyPreview is on, so the form sees keys before its controls do. F1 opens help; Enter
        /// runs Replace when the Replace box is on and Find next otherwise.
        /// </summary>
        private void FindFormEx_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
                btnHelp_Click(null, null);
            if (e.KeyCode == Keys.Enter)
            {
                if (chkReplace.Checked)
                    btnReplace_Click(this, null);
                else
                    btnFind_Click(this, null);
            }
        }

		/// <summary>
		/// For TM direct-edit documents, Mark all is available only while List results is on. The
		/// choice is persisted in every case.
		/// </summary>
		private void chkListResults_CheckedChanged(object sender, System.EventArgs e)
		{
			if(workingOnTM)
			{
				btnMarkAll.Enabled = this.markAllEnabled = chkListResults.Checked;
			}
			UserApplicationData.Instance.FindFormListResult = chkListResults.Checked;

		}

        /// <summary>
        /// Ctrl+Shift+Space in either combo appends a non-breaking space (U+00A0) and places the
        /// caret after it.
        /// </summary>
        private void cmb_KeyDown(object sender, KeyEventArgs e)
        {
            ComboBox c = sender as ComboBox;
            if (e.Control && e.Shift && e.KeyCode == Keys.Space)
            {
                c.Text += '\x00A0';
                c.Select(c.Text.Length, 0);
            }
        }

        /// <summary>
        /// Whole-word matching is switched off while the find text contains any white-space
        /// character, including the non-breaking space that cmb_KeyDown inserts.
        /// </summary>
        private void cmbFind_TextUpdate(object sender, EventArgs e)
        {
            bool contains = false;
            foreach (char ch in cmbFind.Text)
            {
                if (Char.IsWhiteSpace(ch))
                {
                    contains = true;
                    break;
                }
            }
            chkWholeWords.Enabled = !contains;
        }

		#region Dispose, InitializeComponent

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer's component container when managed resources are being
			// released.
			if( disposing && components != null ) components.Dispose();
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// UI initialisation.
		/// </summary>
		private void InitializeComponent()
		{
            this.lblFind = new System.Windows.Forms.Label();
            this.lblReplace = new System.Windows.Forms.Label();
            this.rbtnSource = new System.Windows.Forms.RadioButton();
            this.btnFind = new System.Windows.Forms.Button();
            this.groupOptions = new System.Windows.Forms.GroupBox();
            this.chkSaveFmt = new System.Windows.Forms.CheckBox();
            this.chkWrapAround = new System.Windows.Forms.CheckBox();
            this.chkWholeWords = new System.Windows.Forms.CheckBox();
            this.chkCase = new System.Windows.Forms.CheckBox();
            this.groupSegment = new System.Windows.Forms.GroupBox();
            this.rbtnTarget = new System.Windows.Forms.RadioButton();
            this.rbtnBoth = new System.Windows.Forms.RadioButton();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnReplaceAll = new System.Windows.Forms.Button();
            this.cmbReplace = new System.Windows.Forms.ComboBox();
            this.cmbFind = new System.Windows.Forms.ComboBox();
            this.btnMarkAll = new System.Windows.Forms.Button();
            this.chkReplace = new System.Windows.Forms.CheckBox();
            this.chkScope = new System.Windows.Forms.CheckBox();
            this.groupView = new System.Windows.Forms.GroupBox();
            this.lblDoc = new System.Windows.Forms.Label();
            this.lblSeg = new System.Windows.Forms.Label();
            this.lblDocVal = new System.Windows.Forms.Label();
            this.lblSegVal = new System.Windows.Forms.Label();
            this.chkListResults = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbScope = new System.Windows.Forms.GroupBox();
            this.scopeSelectionControl1 = new ScopeSelectionControl();
            this.groupOptions.SuspendLayout();
            this.groupSegment.SuspendLayout();
            this.groupView.SuspendLayout();
            this.gbScope.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFind
            // 
            this.lblFind.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblFind.Location = new System.Drawing.Point(6, 5);
            this.lblFind.Name = "lblFind";
            this.lblFind.Size = new System.Drawing.Size(110, 20);
            this.lblFind.TabIndex = 0;
            this.lblFind.Text = "F&ind what";
            // 
            // lblReplace
            // 
            this.lblReplace.ImeMode = System.Windows.Forms.ImeMode.On;
            this.lblReplace.Location = new System.Drawing.Point(6, 33);
            this.lblReplace.Name = "lblReplace";
            this.lblReplace.Size = new System.Drawing.Size(110, 20);
            this.lblReplace.TabIndex = 2;
            this.lblReplace.Text = "R&eplace with";
            // 
            // rbtnSource
            // 
            this.rbtnSource.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbtnSource.Location = new System.Drawing.Point(8, 16);
            this.rbtnSource.Name = "rbtnSource";
            this.rbtnSource.Size = new System.Drawing.Size(112, 20);
            this.rbtnSource.TabIndex = 6;
            this.rbtnSource.Text = "Source";
            this.rbtnSource.CheckedChanged += new System.EventHandler(this.rbtnSource_CheckedChanged);
            // 
            // btnFind
            // 
            this.btnFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFind.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnFind.Location = new System.Drawing.Point(405, 4);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(148, 22);
            this.btnFind.TabIndex = 15;
            this.btnFind.Text = "Find n&ext";
            this.btnFind.Click += new System.EventHandler(this.btnFind_Click);
            // 
            // groupOptions
            // 
            this.groupOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupOptions.Controls.Add(this.chkSaveFmt);
            this.groupOptions.Controls.Add(this.chkWrapAround);
            this.groupOptions.Controls.Add(this.chkWholeWords);
            this.groupOptions.Controls.Add(this.chkCase);
            this.groupOptions.Location = new System.Drawing.Point(132, 100);
            this.groupOptions.Name = "groupOptions";
            this.groupOptions.Size = new System.Drawing.Size(265, 134);
            this.groupOptions.TabIndex = 26;
            this.groupOptions.TabStop = false;
            this.groupOptions.Text = "Options";
            // 
            // chkSaveFmt
            // 
            this.chkSaveFmt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSaveFmt.Checked = true;
            this.chkSaveFmt.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSaveFmt.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkSaveFmt.Location = new System.Drawing.Point(8, 76);
            this.chkSaveFmt.Name = "chkSaveFmt";
            this.chkSaveFmt.Size = new System.Drawing.Size(253, 20);
            this.chkSaveFmt.TabIndex = 12;
            this.chkSaveFmt.Text = "&Never spoil formatting";
            this.chkSaveFmt.CheckedChanged += new System.EventHandler(this.chkSaveFmt_CheckedChanged);
            // 
            // chkWrapAround
            // 
            this.chkWrapAround.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkWrapAround.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkWrapAround.Location = new System.Drawing.Point(8, 56);
            this.chkWrapAround.Name = "chkWrapAround";
            this.chkWrapAround.Size = new System.Drawing.Size(253, 20);
            this.chkWrapAround.TabIndex = 11;
            this.chkWrapAround.Text = "&Wrap around";
            this.chkWrapAround.CheckedChanged += new System.EventHandler(this.chkWrapAround_CheckedChanged);
            // 
            // chkWholeWords
            // 
            this.chkWholeWords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkWholeWords.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkWholeWords.Location = new System.Drawing.Point(8, 16);
            this.chkWholeWords.Name = "chkWholeWords";
            this.chkWholeWords.Size = new System.Drawing.Size(253, 20);
            this.chkWholeWords.TabIndex = 9;
            this.chkWholeWords.Text = "Onl&y whole words";
            this.chkWholeWords.CheckedChanged += new System.EventHandler(this.chkWholeWods_CheckedChanged);
            // 
            // chkCase
            // 
            this.chkCase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.chkCase.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkCase.Location = new System.Drawing.Point(8, 36);
            this.chkCase.Name = "chkCase";
            this.chkCase.Size = new System.Drawing.Size(253, 20);
            this.chkCase.TabIndex = 10;
            this.chkCase.Text = "Match ca&se";
            this.chkCase.CheckedChanged += new System.EventHandler(this.chkCase_CheckedChanged);
            // 
            // groupSegment
            // 
            this.groupSegment.Controls.Add(this.rbtnSource);
            this.groupSegment.Controls.Add(this.rbtnTarget);
            this.groupSegment.Controls.Add(this.rbtnBoth);
            this.groupSegment.Location = new System.Drawing.Point(4, 100);
            this.groupSegment.Name = "groupSegment";
            this.groupSegment.Size = new System.Drawing.Size(124, 134);
            this.groupSegment.TabIndex = 25;
            this.groupSegment.TabStop = false;
            this.groupSegment.Text = "Segment";
            // 
            // rbtnTarget
            // 
            this.rbtnTarget.Checked = true;
            this.rbtnTarget.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbtnTarget.Location = new System.Drawing.Point(8, 36);
            this.rbtnTarget.Name = "rbtnTarget";
            this.rbtnTarget.Size = new System.Drawing.Size(112, 20);
            this.rbtnTarget.TabIndex = 7;
            this.rbtnTarget.TabStop = true;
            this.rbtnTarget.Text = "Target";
            this.rbtnTarget.CheckedChanged += new System.EventHandler(this.rbtnTarget_CheckedChanged);
            // 
            // rbtnBoth
            // 
            this.rbtnBoth.ImeMode = System.Windows.Forms.ImeMode.On;
            this.rbtnBoth.Location = new System.Drawing.Point(8, 56);
            this.rbtnBoth.Name = "rbtnBoth";
            this.rbtnBoth.Size = new System.Drawing.Size(112, 20);
            this.rbtnBoth.TabIndex = 8;
            this.rbtnBoth.Text = "Both";
            this.rbtnBoth.CheckedChanged += new System.EventHandler(this.rbtnBoth_CheckedChanged);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnClose.Location = new System.Drawing.Point(405, 188);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(148, 22);
            this.btnClose.TabIndex = 19;
            this.btnClose.Text = "&Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnReplace
            // 
            this.btnReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReplace.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnReplace.Location = new System.Drawing.Point(405, 60);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(148, 22);
            this.btnReplace.TabIndex = 17;
            this.btnReplace.Text = "&Replace";
            this.btnReplace.Click += new System.EventHandler(this.btnReplace_Click);
            // 
            // btnReplaceAll
            // 
            this.btnReplaceAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReplaceAll.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnReplaceAll.Location = new System.Drawing.Point(405, 88);
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Size = new System.Drawing.Size(148, 22);
            this.btnReplaceAll.TabIndex = 18;
            this.btnReplaceAll.Text = "Replace &all";
            this.btnReplaceAll.Click += new System.EventHandler(this.btnReplaceAll_Click);
            // 
            // cmbReplace
            // 
            this.cmbReplace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbReplace.ItemHeight = 13;
            this.cmbReplace.Location = new System.Drawing.Point(116, 33);
            this.cmbReplace.Name = "cmbReplace";
            this.cmbReplace.Size = new System.Drawing.Size(283, 21);
            this.cmbReplace.TabIndex = 3;
            this.cmbReplace.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmb_KeyDown);
            // 
            // cmbFind
            // 
            this.cmbFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFind.ItemHeight = 13;
            this.cmbFind.Location = new System.Drawing.Point(116, 5);
            this.cmbFind.Name = "cmbFind";
            this.cmbFind.Size = new System.Drawing.Size(283, 21);
            this.cmbFind.TabIndex = 1;
            this.cmbFind.SelectedIndexChanged += new System.EventHandler(this.cmbFind_SelectedIndexChanged);
            this.cmbFind.TextUpdate += new System.EventHandler(this.cmbFind_TextUpdate);
            this.cmbFind.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmb_KeyDown);
            // 
            // btnMarkAll
            // 
            this.btnMarkAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnMarkAll.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnMarkAll.Location = new System.Drawing.Point(405, 32);
            this.btnMarkAll.Name = "btnMarkAll";
            this.btnMarkAll.Size = new System.Drawing.Size(148, 22);
            this.btnMarkAll.TabIndex = 16;
            this.btnMarkAll.Text = "&Mark all";
            this.btnMarkAll.Click += new System.EventHandler(this.btnMarkAll_Click);
            // 
            // chkReplace
            // 
            this.chkReplace.Checked = true;
            this.chkReplace.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkReplace.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkReplace.Location = new System.Drawing.Point(8, 14);
            this.chkReplace.Name = "chkReplace";
            this.chkReplace.Size = new System.Drawing.Size(148, 20);
            this.chkReplace.TabIndex = 4;
            this.chkReplace.Text = "Re&place";
            this.chkReplace.CheckedChanged += new System.EventHandler(this.chkReplace_CheckedChanged);
            // 
            // chkScope
            // 
            this.chkScope.Checked = true;
            this.chkScope.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkScope.ImeMode = System.Windows.Forms.ImeMode.On;
            this.chkScope.Location = new System.Drawing.Point(192, 14);
            this.chkScope.Name = "chkScope";
            this.chkScope.Size = new System.Drawing.Size(192, 20);
            this.chkScope.TabIndex = 5;
            this.chkScope.Text = "Sc&ope";
            this.chkScope.CheckedChanged += new System.EventHandler(this.chkScope_CheckedChanged);
            // 
            // groupView
            // 
            this.groupView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupView.Controls.Add(this.chkReplace);
            this.groupView.Controls.Add(this.chkScope);
            this.groupView.Location = new System.Drawing.Point(4, 56);
            this.groupView.Name = "groupView";
            this.groupView.Size = new System.Drawing.Size(393, 40);
            this.groupView.TabIndex = 31;
            this.groupView.TabStop = false;
            this.groupView.Text = "View";
            // 
            // lblDoc
            // 
            this.lblDoc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDoc.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblDoc.Location = new System.Drawing.Point(404, 148);
            this.lblDoc.Name = "lblDoc";
            this.lblDoc.Size = new System.Drawing.Size(80, 18);
            this.lblDoc.TabIndex = 32;
            this.lblDoc.Text = "Document";
            this.lblDoc.Visible = false;
            // 
            // lblSeg
            // 
            this.lblSeg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSeg.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblSeg.Location = new System.Drawing.Point(404, 168);
            this.lblSeg.Name = "lblSeg";
            this.lblSeg.Size = new System.Drawing.Size(80, 18);
            this.lblSeg.TabIndex = 33;
            this.lblSeg.Text = "Segment";
            this.lblSeg.Visible = false;
            // 
            // lblDocVal
            // 
            this.lblDocVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDocVal.Location = new System.Drawing.Point(484, 148);
            this.lblDocVal.Name = "lblDocVal";
            this.lblDocVal.Size = new System.Drawing.Size(68, 18);
            this.lblDocVal.TabIndex = 34;
            this.lblDocVal.Text = "1/7";
            this.lblDocVal.Visible = false;
            // 
            // lblSegVal
            // 
            this.lblSegVal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSegVal.Location = new System.Drawing.Point(484, 168);
            this.lblSegVal.Name = "lblSegVal";
            this.lblSegVal.Size = new System.Drawing.Size(68, 18);
            this.lblSegVal.TabIndex = 35;
            this.lblSegVal.Text = "48/375";
            this.lblSegVal.Visible = false;
            // 
            // chkListResults
            // 
            this.chkListResults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkListResults.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkListResults.Checked = true;
            this.chkListResults.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkListResults.Location = new System.Drawing.Point(405, 116);
            this.chkListResults.Name = "chkListResults";
            this.chkListResults.Size = new System.Drawing.Size(148, 32);
            this.chkListResults.TabIndex = 14;
            this.chkListResults.Text = "&List results";
            this.chkListResults.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkListResults.UseVisualStyleBackColor = true;
            this.chkListResults.CheckedChanged += new System.EventHandler(this.chkListResults_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.ImeMode = System.Windows.Forms.ImeMode.On;
            this.btnCancel.Location = new System.Drawing.Point(405, 188);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(148, 22);
            this.btnCancel.TabIndex = 37;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnHelp.Location = new System.Drawing.Point(405, 214);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(148, 22);
            this.btnHelp.TabIndex = 20;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // gbScope
            // 
            this.gbScope.Controls.Add(this.scopeSelectionControl1);
            this.gbScope.Location = new System.Drawing.Point(4, 240);
            this.gbScope.Name = "gbScope";
            this.gbScope.Size = new System.Drawing.Size(392, 104);
            this.gbScope.TabIndex = 39;
            this.gbScope.TabStop = false;
            this.gbScope.Text = "Scope";
            // 
            // scopeSelectionControl1
            // 
            this.scopeSelectionControl1.ActiveDocumentIsAvailable = true;
            this.scopeSelectionControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.scopeSelectionControl1.FromCursorIsAvailable = true;
            this.scopeSelectionControl1.IncludeViewsIsAvailable = true;
            this.scopeSelectionControl1.Location = new System.Drawing.Point(8, 16);
            this.scopeSelectionControl1.Name = "scopeSelectionControl1";
            this.scopeSelectionControl1.OpennedDocsIsAvailable = true;
            this.scopeSelectionControl1.ProjectIsAvailable = true;
            this.scopeSelectionControl1.SelectedDocsIsAvailable = true;
            this.scopeSelectionControl1.SelectionIsAvailable = true;
            this.scopeSelectionControl1.Size = new System.Drawing.Size(380, 84);
            this.scopeSelectionControl1.TabIndex = 13;
            this.scopeSelectionControl1.TwoColumnsMode = true;
            this.scopeSelectionControl1.ScopeChanged += new ScopeChangedDelegate(scopeSelectionControl1_ScopeChanged);
            // 
            // FindFormEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(557, 347);
            this.Controls.Add(this.gbScope);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.chkListResults);
            this.Controls.Add(this.lblSegVal);
            this.Controls.Add(this.groupView);
            this.Controls.Add(this.btnMarkAll);
            this.Controls.Add(this.lblDocVal);
            this.Controls.Add(this.lblFind);
            this.Controls.Add(this.lblSeg);
            this.Controls.Add(this.lblReplace);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.lblDoc);
            this.Controls.Add(this.groupOptions);
            this.Controls.Add(this.groupSegment);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnReplace);
            this.Controls.Add(this.btnReplaceAll);
            this.Controls.Add(this.cmbReplace);
            this.Controls.Add(this.cmbFind);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FindFormEx";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Find and replace";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FindFormEx_KeyDown);
            this.groupOptions.ResumeLayout(false);
            this.groupSegment.ResumeLayout(false);
            this.groupView.ResumeLayout(false);
            this.gbScope.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion

		#endregion

	}
}
