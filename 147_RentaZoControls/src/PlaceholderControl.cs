/*
 * Lets the user edit a naming rule in a single-line RichTextBox, with a PlaceholderControlModel
 * holding the rule and a per-character bitmap for it. The box shows either localized placeholder
 * names or their replaced values, and the picture box switches between the two. Each edit is
 * diffed against oldText and applied to the model; RegenerateText then rewrites the box, colours
 * positive bitmap runs light blue and negative ones red, and raises NamingRuleChanged. The key and
 * mouse handlers record the last key and navigation mode, which TextChanged and SelectionChanged
 * use to delete placeholders whole and keep the caret and selections off their inner characters.
 * Initialize creates the model, and the members that read it need it to have run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using System.IO;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Common;
using LinkLabelEx = RentaZo.Utils.Gui.CommonControls.LinkLabelEx;
using DPIAwarePictureBox = RentaZo.Controls.CommonControls.DPIAwarePictureBox;
using DesignHelper = RentaZo.Common.DesignHelper;
using PathFilter = Bridarix.Utils.GUI.PathFilter;

namespace RentaZo.Controls {
    /// <summary>
    /// This control can be used to make a textbox, which allows to enter file naming rules.
    /// </summary>
    public class PlaceholderControl : UserControl {
        /// <summary>
        /// Mirrors the visibility of the insert link; the setter writes both in one assignment.
        /// </summary>
        private bool displayInsertPlaceholderLink = true;
        /// <summary>
        /// Selection recorded at the end of the last SelectionChanged pass with a non-empty
        /// selection; the left-arrow continue case compares against it.
        /// </summary>
        private SelectionProperties lastSelection = null;
        /// <summary>
        /// How the caret last moved. KeyDown, MouseDown, MouseClick and Enter set it, and the
        /// selection snapping reads it to choose between the start and the end of a placeholder
        /// run.
        /// </summary>
        private SelectionChangedMode lastNavigationMode = SelectionChangedMode.Mouse;
        /// <summary>
        /// Caret position that RegenerateText applies once and then resets; -1 means nothing is
        /// pending.
        /// </summary>
        private int cursorPos = -1;
        private PlaceholderControlModel model;
        /// <summary>
        /// False shows localized names and uses LocalizedBitmap; true shows replaced values and
        /// uses ReplacedBitmap. Each reader picks the string and the bitmap from this same flag, so
        /// index i of the bitmap describes character i of the box.
        /// </summary>
        private bool replacePlaceHolders;
        private bool allowInvalidPathCharacters;
        private bool allowDirectorySeparatorCharacter;
        /// <summary>
        /// Set by KeyDown from the raw key value. TextChanged reads it to tell a Backspace or
        /// Delete removal from typing.
        /// </summary>
        private LastKey lastKey;
        /// <summary>
        /// Holds RegenerateText while the box is rewritten in code, so TextChanged and
        /// SelectionChanged ignore those changes. RegenerateText leaves it at UserInput.
        /// </summary>
        private EditSource editState;
        /// <summary>
        /// When true, both TextChanged and SelectionChanged return at once.
        /// </summary>
        private bool removingSpecialCharacters;
        /// <summary>
        /// Re-entry guard: SelectionChanged moves the selection itself, which raises
        /// SelectionChanged again.
        /// </summary>
        private bool fromSelectionChanged;
        /// <summary>
        /// Result of the path filters for the current key. KeyPress passes the value set in KeyDown
        /// into FilenameFilter.OnKeyPress.
        /// </summary>
        private bool allowKey;

        private IContainer components;
        private RichTextBox txtResult;
        private LinkLabelEx linkLblInsertPlaceholder;
        private ContextMenuStrip cmPlaceholders;
        private ToolTip toolTipForPreview;
        private ImageList imgListForPreview;
        private DPIAwarePictureBox picBoxShowPlaceholders;
        private TableLayoutPanel tableLayoutPanel;
        private Label lblPostfix;

        #region Enums
        /// <summary>
        /// How the current selection change came about. LeftArrowContinueSelection is entered when
        /// a left-arrow selection starts on a placeholder character, and repeated left presses keep
        /// it.
        /// </summary>
        private enum SelectionChangedMode {
            LeftArrow,
            RightArrow,
            Mouse,
            Code,
            UserInput,
            Default,
            LeftArrowContinueSelection
        }
        /// <summary>
        /// Coarse class of the last key pressed; every other key counts as Simple.
        /// </summary>
        private enum LastKey {
            Simple,
            Delete,
            Backspace,
            LeftArrow,
            RightArrow
        }
        /// <summary>
        /// Which operation is changing the box text.
        /// </summary>
        private enum EditSource {
            None,
            UserInput,
            InsertPlaceholder,
            RegenerateText
        }
        #endregion

        #region Properties

        /// <summary>
        /// Raised at the end of every RegenerateText, and directly when the box is emptied.
        /// </summary>
        [Category("Property Changed")]
        [Description("Event raised when the value of the NamingRule is changed on the Control")]
        public event EventHandler NamingRuleChanged;

        /// <summary>
        /// Forwarded to the inner box, so it limits the displayed text and not the stored rule.
        /// </summary>
        [Browsable(true)]
        [Category("Behavior")]
        public int MaxLength {
            get {
                return this.txtResult.MaxLength;
            }
            set {
                this.txtResult.MaxLength = value;
            }
        }

        /// <summary>
        /// Returns the model's rule string, not the box text, which may hold localized names or
        /// replaced values.
        /// </summary>
        public string NamingRule {
            get {
                return this.model.Model;
            }
        }

        /// <summary>
        /// Text shown right of the box; the label margin drops to zero when the text is empty, so
        /// no gap is left.
        /// </summary>
        [Category("Control specific"), Description("Gets or sets the postfix."), DefaultValue("")]
        public string Postfix {
            get { return this.lblPostfix.Text; }
            set {
                this.lblPostfix.Text = value;
                this.lblPostfix.Margin = String.IsNullOrEmpty( value ) ? new Padding( 0, 0, 0, 0 ) : new Padding( 3, 0, 3, 0 );
            }
        }

        /// <summary>
        /// When true, both key handlers allow every key without running the filters.
        /// </summary>
        [Category("Control specific"), Description("Gets or sets whether the control allows invalid path characters."), DefaultValue(false)]
        public bool AllowInvalidPathCharacters {
            get { return allowInvalidPathCharacters; }
            set { allowInvalidPathCharacters = value; }
        }

        /// <summary>
        /// When true, the directory separator key is let through, and PathFilter replaces
        /// FilenameFilter for the other keys.
        /// </summary>
        [Category("Control specific"), Description("Gets or sets whether the control allows directory separator characters."), DefaultValue(false)]
        public bool AllowDirectorySeparatorCharacter {
            get { return allowDirectorySeparatorCharacter; }
            set { allowDirectorySeparatorCharacter = value; }
        }

        /// <summary>
        /// In the designer the model does not exist, so the getter returns '{' and the setter does
        /// nothing. At run time a zero char is ignored, so the model keeps its current opening
        /// char.
        /// </summary>
        [Category("Control specific"), Description("The character which the control use as an opening character of the placeholder."), DefaultValue('{')]
        public char PlaceholderOpeningChar {
            get {
                if ( DesignHelper.IsDesigning() ) {
                    return '{';
                } else {
                    return this.model.PlaceholderOpeningChar;
                }
            }
            set {
                if ( DesignHelper.IsDesigning() ) {
                    return;
                } else {
                    if ( value != 0 ) {
                        this.model.PlaceholderOpeningChar = value;
                    }
                }
            }
        }

        /// <summary>
        /// Same design-time and zero-char handling as PlaceholderOpeningChar, for the closing char.
        /// </summary>
        [Category("Control specific"), Description("The character which the control use as an closing character of the placeholder."), DefaultValue('}')]
        public char PlaceholderClosingChar {
            get {
                if ( DesignHelper.IsDesigning() ) {
                    return '}';
                } else {
                    return this.model.PlaceholderClosingChar;
                }
            }
            set {
                if ( DesignHelper.IsDesigning() ) {
                    return;
                } else {
                    if ( value != 0 ) {
                        this.model.PlaceholderClosingChar = value;
                    }
                }
            }
        }

        [Category("Control specific"), Description("If value is true, the insert placeholder link is visible."), DefaultValue(true)]
        public bool DisplayInsertPlaceholderLink {
            get { return this.displayInsertPlaceholderLink; }
            set { this.displayInsertPlaceholderLink = linkLblInsertPlaceholder.Visible = value; }
        }

        /// <summary>
        /// Recomputed by every RegenerateText; true when the bitmap has at least one negative run,
        /// painted red.
        /// </summary>
        public bool ContainsInvalidPlaceholder {
            get;
            private set;
        }

        #endregion

        #region Model sharing
        /// <summary>
        /// The model's own list, not a copy. UpdatePlaceholderValue edits it in place, and
        /// TextChanged passes it to each new model, so the list carries over when the model is
        /// rebuilt.
        /// </summary>
        private List<PlaceholderDescriptor> availablePlaceholders {
            get {
                return this.model.AvailablePlaceholders;
            }
        }
        #endregion

        /// <summary>
        /// Box text before the current edit and the base for every diff. KeyDown sets it before the
        /// key acts, and RegenerateText sets it after each rewrite.
        /// </summary>
        private string oldText = string.Empty;

        /// <summary>
        /// Initializes a new instance of the PlaceholderControl class.
        /// </summary>
        public PlaceholderControl() {
            // The designer stops after layout, before localization and the preview icon, which
            // need run-time resources.
            InitializeComponent();
            if ( DesignHelper.IsDesigning() ) { return; }

            ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );
            this.picBoxShowPlaceholders.CustomImageHandling = true;

            // replacePlaceHolders starts false, so this shows image 0, the names-mode icon.
            this.showPreviewIcon();
        }

        /// <summary>
        /// Initialize the control with a naming rule in a string, and with a list of placeholder descriptors,
        /// which will be in the context menu.
        /// </summary>
        public void Initialize( string namingRule, IEnumerable<PlaceholderDescriptor> placeholders ) {
            // A null rule is treated as empty. The menu is rebuilt with one item per descriptor,
            // labelled by its localized string, and clicks are mapped back through that text.
            this.model = new PlaceholderControlModel( namingRule ?? String.Empty, placeholders );
            this.cmPlaceholders.Items.Clear();
            availablePlaceholders.ForEach( ph => cmPlaceholders.Items.Add( ph.LocalizedUIString, null, onContextMenuItemClicked ) );

            RegenerateText();
        }

        #region Public methods
        /// <summary>
        /// You can set whether control replaces placeholders to their values (true), or placeholders are displayed instead (false).
        /// </summary>
        /// <param name="value">True if placeholders should be replaced, false otherwise.</param>
        public void SetReplacePlaceholders( bool value ) {
            // Only toggles on a real change, since the toggle flips the flag and regenerates.
            if ( value != replacePlaceHolders ) {
                toggleReplacePlaceholders();
            }
        }

        public void UpdatePlaceholderValue( string placeholderId, string newValue ) {
            // Looks up the descriptor by Identifier and ignores unknown ids. Descriptors are
            // replaced rather than changed: a new one with the same id and label and the new value
            // is appended to the end of the list.
            var existingPlaceholder = availablePlaceholders.FirstOrDefault( p => p.Identifier == placeholderId );
            if ( existingPlaceholder == null ) { return; }

            availablePlaceholders.Remove( existingPlaceholder );
            availablePlaceholders.Add( new PlaceholderDescriptor( existingPlaceholder.Identifier, existingPlaceholder.LocalizedUIString, newValue ) );

            // Repaints so that names mode or values mode shows the new value.
            RegenerateText();
        }

        public void InsertPlaceholder( PlaceholderDescriptor placeholder ) {
            // Insert at the caret. The model returns how far the caret must move, and the last
            // argument tells it whether the caret is at the very end. Example: caret at 5 and a
            // return of 8 put the caret at 13 after the rewrite.
            editState = EditSource.InsertPlaceholder;
            var actPos = this.txtResult.SelectionStart;
            int diff = this.model.InsertPlaceholder( placeholder, this.txtResult.SelectionStart, replacePlaceHolders, this.txtResult.SelectionStart == this.txtResult.TextLength );
            actPos += diff;

            RegenerateText();

            // Focus first so the caret set next lands in the box the user is typing in.
            this.txtResult.Focus();
            this.txtResult.SelectionStart = actPos;
            // RegenerateText left the state at UserInput; it is reset to None once the insert is
            // done.
            editState = EditSource.None;
        }
        #endregion

        #region Private methods
        private void lnkLblInsertPlaceHolder_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e ) {
            // Opens the menu just below the link, 10 px in from its left edge.
            cmPlaceholders.Show( linkLblInsertPlaceholder, new Point( 10, this.linkLblInsertPlaceholder.Height - 10 ) );
        }

        private void onContextMenuItemClicked( object sender, EventArgs e ) {
            // Finds the descriptor by the clicked item's text; with two equal labels First picks
            // the earlier one.
            InsertPlaceholder( availablePlaceholders.First( p => p.LocalizedUIString == ( (ToolStripDropDownItem)sender ).Text ) );
        }

        /// <summary>
        /// Splits the bitmap into runs by sign: positive values go to blueRanges, negative ones to
        /// redRanges, and zeros separate runs. Only the sign is compared, so neighbouring
        /// placeholders with different positive values form one blue range. Example:
        /// [0,2,2,0,-1,-1,3] gives blue (1,2), red (4,2) and blue (6,1). bitmap[0] is read first,
        /// so the list must not be empty; RegenerateText checks this.
        /// </summary>
        private static void getRanges( List<int> bitmap, List<IntRange> blueRanges, List<IntRange> redRanges ) {
            int startIdx = -1;
            int actType = 0;

            if ( bitmap[0] > 0 ) {
                startIdx = 0;
                actType = 1;
            } else if ( bitmap[0] < 0 ) {
                startIdx = 0;
                actType = -1;
            }

            for ( int i = 1; i < bitmap.Count; i++ ) {
                int actBMValue = bitmap[i];
                if ( actBMValue == 0 ) {
                    if ( startIdx != -1 ) {
                        var actList = actType == 1 ? blueRanges : redRanges;
                        actList.Add( IntRange.CreateFromStartLength( startIdx, i - startIdx ) );
                        startIdx = -1;
                    }
                } else {
                    int actType2 = actBMValue > 0 ? 1 : -1;
                    if ( startIdx == -1 ) {
                        startIdx = i;
                        actType = actType2;
                    } else if ( actType2 != actType ) {
                        var actList = actType == 1 ? blueRanges : redRanges;
                        actList.Add( IntRange.CreateFromStartLength( startIdx, i - startIdx ) );
                        startIdx = i;
                        actType = actType2;
                    }
                }
            }

            if ( startIdx != -1 ) {
                var actList = actType == 1 ? blueRanges : redRanges;
                actList.Add( IntRange.CreateFromStartLength( startIdx, bitmap.Count - startIdx ) );
            }
        }

        /// <summary>
        /// Rewrites the box from the model and repaints it. The steps run in order: pick text and
        /// bitmap, set the text, save the selection, clear all backgrounds, paint the ranges,
        /// restore the selection, apply any pending caret, sync oldText, raise the event. Layout is
        /// suspended for the whole pass.
        /// </summary>
        public void RegenerateText() {
            this.SuspendLayout();
            editState = EditSource.RegenerateText;
            
            var replacedText = replacePlaceHolders ? model.GetReplacedString() : model.GetLocalizedString();
            var replacedBitmap = replacePlaceHolders ? model.ReplacedBitmap : model.LocalizedBitmap;
            // Text is assigned only when it differs, so an unchanged box keeps its caret.
            if ( this.txtResult.Text != replacedText ) {
                this.txtResult.Text = replacedText;
            }

            // Painting works through Select, which moves the selection, so the user's selection is
            // saved here and restored after.
            int startSelection = this.txtResult.SelectionStart;
            int lengthSelection = this.txtResult.SelectionLength;
            this.txtResult.Select( 0, replacedText.Length );
            this.txtResult.SelectionBackColor = Color.Transparent;

            // Reset before painting; any red range sets it again.
            ContainsInvalidPlaceholder = false;
            if ( replacedBitmap.Count != 0 ) {
                List<IntRange> blueRanges = new List<IntRange>();
                List<IntRange> redRanges = new List<IntRange>();

                getRanges( replacedBitmap, blueRanges, redRanges );

                foreach ( var range in blueRanges ) {
                    this.txtResult.Select( range.Start, range.Length );
                    this.txtResult.SelectionBackColor = Color.LightBlue;
                }

                foreach ( var range in redRanges ) {
                    this.txtResult.Select( range.Start, range.Length );
                    this.txtResult.SelectionBackColor = Color.Red;
                    ContainsInvalidPlaceholder = true;
                }

            }
            this.txtResult.Select( startSelection, lengthSelection );

            // A pending caret from a multi-character removal overrides the restored selection,
            // then is cleared.
            if ( cursorPos > -1 ) {
                this.txtResult.SelectionStart = cursorPos;
                cursorPos = -1;
            }

            // From here on, box changes count as user edits, and oldText matches the box so the
            // next diff starts from this text.
            editState = EditSource.UserInput;
            this.oldText = this.txtResult.Text;

            // raise eventArgs
            if ( NamingRuleChanged != null ) {
                NamingRuleChanged( this, new EventArgs() );
            }

            this.ResumeLayout();
        }

        /// <summary>
        /// KeyPress runs after KeyDown. It keeps the filter result in allowKey and checks whether a
        /// typed closing char ends a known placeholder name. It scans back from the char before the
        /// caret to the nearest opening char and takes the text between. Example: "a{Date" with the
        /// caret at 6 gives opening at 1 and Substring(2, 4) = "Date". If that matches a localized
        /// name, ClosingCharPressed tells TextChanged to add the separator.
        /// </summary>
        private void textProjectName_KeyPress( object sender, KeyPressEventArgs e ) {
            allowKey = allowInvalidPathCharacters || 
                       (allowDirectorySeparatorCharacter && e.KeyChar == Path.DirectorySeparatorChar) || 
                       (!allowDirectorySeparatorCharacter ? FilenameFilter.OnKeyPress( allowKey, e ) : PathFilter.OnKeyPress( allowKey, e ));

            // Cleared on every key, so the flag only refers to the key just typed.
            this.model.ClosingCharPressed = false;
            if ( this.model.PlaceholderSeparatorChar.ToString() != String.Empty ) {
                if ( e.KeyChar == this.model.PlaceholderClosingChar ) {
                    int actSelection = this.txtResult.SelectionStart - 1;
                    int openingChar = -1;
                    for ( int i = actSelection; i >= 0; i-- ) {
                        if ( this.txtResult.Text[i] == this.model.PlaceholderOpeningChar ) {
                            openingChar = i;
                            break;
                        }
                    }

                    // Needs at least one char between the opening char and the caret; an empty
                    // name is not checked.
                    if ( openingChar != -1 && actSelection > openingChar ) {
                        string possiblePHString = this.txtResult.Text.Substring( openingChar + 1, actSelection - openingChar );
                        PlaceholderDescriptor possiblePH = availablePlaceholders.FirstOrDefault( u => u.LocalizedUIString == possiblePHString );
                        if ( possiblePH != null ) {
                            this.model.ClosingCharPressed = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event handler for the textbox key down event. Filters keystrokes and 
        /// pastes ctrl-v or shift-insert as plain text.
        /// </summary>
        /// <param name="sender">The object that sent the event.</param>
        /// <param name="e">Key event arguments.</param>
        private void onTextBoxKeyDown( object sender, KeyEventArgs e ) {
            // Saved before the key changes the text, so TextChanged diffs against the text as it
            // was before this key.
            this.oldText = this.txtResult.Text;
            this.allowKey = allowInvalidPathCharacters || 
                            (allowDirectorySeparatorCharacter && e.KeyValue == Path.DirectorySeparatorChar) ||
                            (!allowDirectorySeparatorCharacter ? FilenameFilter.OnKeyDown( e ) : PathFilter.OnKeyDown( e ));

            // Windows virtual key codes: 8 Backspace, 46 Delete, 37 Left, 39 Right.
            switch ( e.KeyValue ) {
                case 8:
                    this.lastKey = LastKey.Backspace;
                    break;
                case 46:
                    this.lastKey = LastKey.Delete;
                    break;
                case 37:
                    this.lastKey = LastKey.LeftArrow;
                    break;
                case 39:
                    this.lastKey = LastKey.RightArrow;
                    break;
                default:
                    this.lastKey = LastKey.Simple;
                    break;
            }

            // KeyCode ignores modifiers, so Shift+Left also counts as a left-arrow move. A left
            // press keeps LeftArrowContinueSelection if it is set; any other key clears it.
            if ( e.KeyCode == Keys.Left ) {
                if ( lastNavigationMode == SelectionChangedMode.LeftArrowContinueSelection ) {
                    lastNavigationMode = SelectionChangedMode.LeftArrowContinueSelection;
                } else {
                    lastNavigationMode = SelectionChangedMode.LeftArrow;
                }
            } else if ( e.KeyCode == Keys.Right ) {
                lastNavigationMode = SelectionChangedMode.RightArrow;
            } else {
                lastNavigationMode = SelectionChangedMode.Default;
            }

            // Ctrl+V and Shift+Insert paste only the plain text format, so no rich formatting
            // reaches the box. Handled stops the box from running its own paste as well.
            if ( ( e.Modifiers == ( Keys.Control ) && e.KeyCode == Keys.V ) || ( e.Modifiers == Keys.Shift && e.KeyCode == Keys.Insert ) ) {
                var f = DataFormats.GetFormat( DataFormats.Text );
                this.txtResult.Paste( f );
                e.Handled = true;
            }
        }

        /// <summary>
        /// Sets the navigation mode after clicking with the mouse.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Input event arguments.</param>
        private void onTextBoxClick( object sender, MouseEventArgs e ) {
            lastNavigationMode = SelectionChangedMode.Mouse;
        }

        /// <summary>
        /// Skips changes made by RegenerateText. In names mode the rule is rebuilt from the shown
        /// text itself. In values mode the diff between oldText and the new text is applied to the
        /// existing model.
        /// </summary>
        private void txtResult_TextChanged( object sender, EventArgs e ) {
            if ( editState == EditSource.RegenerateText || removingSpecialCharacters ) {
                return;
            }
            
            string newText = this.txtResult.Text;

            if ( !this.replacePlaceHolders ) {
                this.model.Clear();
                // Caret in the new text; it is moved along with any widening of the deletion so it
                // ends where the removed span began.
                int actPos = txtResult.SelectionStart;

                var bitmap = replacePlaceHolders ? this.model.ReplacedBitmap : this.model.LocalizedBitmap;
                TextToDiff tt1 = new TextToDiff( this.oldText );
                TextToDiff tt2 = new TextToDiff( newText );
                int startPos = -1, endPos = -1;

                var diffs = Diff.DiffDiffable( tt1, tt2 );
                var delElement = diffs.FirstOrDefault( u => u.deletedA > 0 );
                // A Backspace or Delete that touched a placeholder removes all of it. The deleted
                // span grows over every neighbouring char with the same positive bitmap value, and
                // then over one trailing separator char if that char is plain text. Example: run
                // 2..7, with a backspace removing char 7, grows to 2..7 and the caret moves from 7
                // to 2. Negative runs are not widened.
                if ( delElement.deletedA > 0 ) {
                    if ( lastKey == LastKey.Backspace || lastKey == LastKey.Delete ) {

                        startPos = delElement.StartA;
                        int openOrClosePos = bitmap[startPos];
                        while ( startPos > 0 && openOrClosePos > 0 && bitmap[startPos - 1] == openOrClosePos ) {
                            startPos--;
                            actPos--;
                        }

                        endPos = delElement.StartA + delElement.deletedA - 1;
                        openOrClosePos = bitmap[endPos];
                        while ( endPos < this.oldText.Length - 1 && openOrClosePos > 0 && bitmap[endPos + 1] == openOrClosePos ) {
                            endPos++;
                        }

                        if ( this.model.PlaceholderSeparatorChar.ToString() != String.Empty && 
                             endPos < this.oldText.Length - 1 &&
                             bitmap[endPos + 1] == 0 &&
                             this.oldText[endPos + 1] == this.model.PlaceholderSeparatorChar) {
                            endPos++;
                        }
                    }
                }

                StringBuilder originalString = null;

                // For Backspace and Delete the rule is built from oldText minus the widened span,
                // and the box's own one-char removal is dropped; if no span was found, oldText
                // stays unchanged. Other keys use the new text as it is.
                if ( lastKey == LastKey.Backspace || lastKey == LastKey.Delete ) {
                    originalString = new StringBuilder( oldText );
                    if ( endPos > -1 && startPos > -1 ) {
                        originalString.Remove( startPos, endPos - startPos + 1 );
                    }
                } else {
                    originalString = new StringBuilder( newText );
                }

                // After a typed closing char that completes a known name, the separator is added
                // at the caret and the caret steps past it.
                if ( this.model.PlaceholderSeparatorChar.ToString() != String.Empty && this.model.ClosingCharPressed ) {
                    if ( originalString.Length >= actPos ) {
                        originalString.Insert( actPos, this.model.PlaceholderSeparatorChar );
                    }
                    actPos++;
                }

                // The whole model is rebuilt from the string and the same descriptor list, then
                // repainted; the caret is set after the rewrite so it is not lost.
                this.model = new PlaceholderControlModel( originalString.ToString(), availablePlaceholders );
                RegenerateText();
                this.txtResult.SelectionStart = actPos;
                return;
            }

            if ( newText != string.Empty ) {
                TextToDiff tt1 = new TextToDiff( this.oldText );
                TextToDiff tt2 = new TextToDiff( newText );
                var diffs = Diff.DiffDiffable( tt1, tt2 );

                // One diff means one contiguous change. The deleted part is removed from the model
                // first, and the model returns how many chars it removed from the text, which is
                // more than one when a whole value goes. Example: a backspace at 10 that removes a
                // 5-char value gives a pending caret of 10 - 5 + 1 = 6, the start of the removed
                // value.
                if ( diffs.Length == 1 ) {
                    if ( this.oldText != string.Empty && this.model.Model != null && this.model.Model != string.Empty && diffs[0].deletedA > 0 ) {
                        int diff = ( this.model.RemoveStringFromModel( diffs[0].StartA, diffs[0].deletedA, replacePlaceHolders ) );
                        if ( lastKey == LastKey.Backspace && diff > 1 ) {
                            cursorPos = ( this.txtResult.SelectionStart - diff ) + 1;
                        }
                        if ( lastKey == LastKey.Delete && diff > 1 ) {
                            cursorPos = this.txtResult.SelectionStart;
                        }
                        // Keeps oldText in step with the model after the removal.
                        this.oldText = this.oldText.Remove( diffs[0].StartA, diffs[0].deletedA );
                    }

                    if ( diffs[0].insertedB > 0 ) {
                        // The inserted text goes in at its position in the new text; the returned
                        // value is how far the caret moves past the saved start.
                        var diff = this.model.InsertString( newText.Substring( diffs[0].StartB, diffs[0].insertedB ), diffs[0].StartB, replacePlaceHolders );
                        int startPos = this.txtResult.SelectionStart;
                        RegenerateText();
                        this.txtResult.SelectionStart = ( startPos + diff );
                    } else {
                        RegenerateText();
                    }
                } else if ( diffs.Length > 1 ) {
                    this.model.Clear();
                    int insertPos = 0;
                    for ( int i = 0; i < diffs.Length; i++ ) {
                        if ( i == 0 && diffs[i].StartA > 0 ) {
                            this.model.InsertString( this.oldText.Substring( 0, diffs[i].StartA ), insertPos, replacePlaceHolders );
                            insertPos += diffs[i].StartA;
                        }
                        if ( diffs[i].insertedB > 0 ) {
                            this.model.InsertString( newText.Substring( diffs[i].StartB, diffs[i].insertedB ), insertPos, replacePlaceHolders );
                            insertPos += diffs[i].insertedB;
                        }
                        if ( i < diffs.Length - 1 && diffs[i].StartA + diffs[i].deletedA != diffs[i + 1].StartA ) {
                            this.model.InsertString( this.oldText.Substring( diffs[i].StartA + diffs[i].deletedA, ( diffs[i + 1].StartA - diffs[i].StartA - diffs[i].deletedA ) ), insertPos, replacePlaceHolders );
                            insertPos += ( diffs[i + 1].StartA - diffs[i].StartA - diffs[i].deletedA );
                        }
                    }
                    if ( diffs[diffs.Length - 1].StartA + diffs[diffs.Length - 1].deletedA != this.oldText.Length ) {
                        this.model.InsertString( this.oldText.Substring( diffs[diffs.Length - 1].StartA + diffs[diffs.Length - 1].deletedA, oldText.Length - diffs[diffs.Length - 1].StartA - diffs[diffs.Length - 1].deletedA ), insertPos, replacePlaceHolders );
                    }
                    RegenerateText();
                }
            } else {
                // An emptied box clears the model and raises the event directly, with no
                // RegenerateText pass.
                this.model.Clear();
                if ( NamingRuleChanged != null ) {
                    NamingRuleChanged( this, new EventArgs() );
                }
            }
        }

        /// <summary>
        /// Keeps the caret and keyboard selections off the inner characters of placeholder runs. It
        /// skips code-driven changes, its own re-entry, and the moment when the box text no longer
        /// matches oldText, which means an edit has not yet been handled.
        /// </summary>
        private void txtResult_SelectionChanged( object sender, EventArgs e ) {
            if ( fromSelectionChanged ||
                editState == EditSource.RegenerateText || removingSpecialCharacters ) {
                return;
            }

            if ( oldText != this.txtResult.Text ) {
                return;
            }
            
            fromSelectionChanged = true;

            var bitmap = replacePlaceHolders ? this.model.ReplacedBitmap : this.model.LocalizedBitmap;
            bool selectionChanged = false;
            if ( this.txtResult.SelectionLength == 0 ) {
                moveCursor( bitmap, this.txtResult.SelectionStart, ref selectionChanged );
            } else {
                // Selections made with the mouse are left as they are.
                if ( lastNavigationMode != SelectionChangedMode.Mouse ) {
                    // In the left-arrow continue case, when the selection kept its start and
                    // shrank by one, the start moves one left and the length grows by two, unless
                    // that would pass the end of the text. At position 0 one char is taken back
                    // off.
                    if ( lastNavigationMode == SelectionChangedMode.LeftArrowContinueSelection && lastSelection != null && lastSelection.SelectionStart == txtResult.SelectionStart && lastSelection.SelectionLength == txtResult.SelectionLength + 1 ) {
                        if ( this.txtResult.SelectionStart > 0 ) {
                            this.txtResult.SelectionStart -= 1;
                            if ( this.txtResult.SelectionStart + this.txtResult.SelectionLength < this.txtResult.TextLength ) {
                                this.txtResult.SelectionLength += 2;
                            }
                        }
                        if ( this.txtResult.SelectionStart == 0 && this.txtResult.SelectionLength > 0 ) {
                            this.txtResult.SelectionLength -= 1;
                        }
                    }

                    // A selection that starts on a placeholder char under plain left-arrow
                    // switches to continue mode for the following presses.
                    int startPosBitmapValue = bitmap[this.txtResult.SelectionStart];
                    if ( startPosBitmapValue > 0 && lastNavigationMode == SelectionChangedMode.LeftArrow ) {
                        lastNavigationMode = SelectionChangedMode.LeftArrowContinueSelection;
                    }
                    int endPosBitmapValue = bitmap[this.txtResult.SelectionStart + this.txtResult.SelectionLength - 1];

                    int startPos = this.txtResult.SelectionStart;
                    int endPos = this.txtResult.SelectionStart + this.txtResult.SelectionLength - 1;

                    // A start inside a placeholder run moves back to the first char of that run.
                    if ( startPosBitmapValue > 0 ) {
                        while ( startPos > 0 && bitmap[startPos - 1] == startPosBitmapValue ) {
                            startPos--;
                        }
                    }

                    // An end inside a run moves forward to the run's last char for a right arrow,
                    // and back until it leaves the run for a left arrow. Example: run 3..7, end at
                    // 5: right gives 7, left gives 2.
                    if ( endPosBitmapValue > 0 ) {
                        if ( lastNavigationMode == SelectionChangedMode.RightArrow ) {
                            while ( endPos < bitmap.Count() - 1 && bitmap[endPos + 1] == endPosBitmapValue ) {
                                endPos++;
                            }
                        }
                        if ( lastNavigationMode == SelectionChangedMode.LeftArrow ) {
                            while ( endPos > 0 && bitmap[endPos] == endPosBitmapValue ) {
                                endPos--;
                            }
                        }
                    }
                    
                    // The selection is written back only when it changed, which keeps extra
                    // SelectionChanged events to a minimum.
                    if ( startPos != this.txtResult.SelectionStart || endPos != this.txtResult.SelectionStart + this.txtResult.SelectionLength - 1 ) {
                        this.txtResult.SelectionStart = startPos;
                        this.txtResult.SelectionLength = endPos - startPos + 1;
                        selectionChanged = true;
                    }
                }

                lastSelection = new SelectionProperties() { SelectionStart = this.txtResult.SelectionStart, SelectionLength = this.txtResult.SelectionLength };
            }

            fromSelectionChanged = false;
        }

        /// <summary>
        /// Moves a caret that sits inside a placeholder run out of it: a left arrow moves it to the
        /// run's first char, anything else to one past its last char. Example: run 3..7, caret 5:
        /// left gives 3, else 7 + 1 = 8.
        /// </summary>
        private void moveCursor( List<int> bitmap, int startIdx, ref bool changeSelection ) {
            if ( isPosInsidePlaceholder( startIdx ) ) {
                if ( lastNavigationMode == SelectionChangedMode.LeftArrow ) {
                    startIdx = getPossibleIdxByDecrease( bitmap, startIdx );
                    changeSelection = true;
                } else { // take the next possible idx
                    startIdx = getPossibleIdxByIncrease( bitmap, startIdx ) + 1;
                    changeSelection = true;
                }
            }

            if ( changeSelection ) {
                this.txtResult.SelectionStart = startIdx;
                this.txtResult.SelectionLength = 0;
            } else {
                this.txtResult.Select( startIdx, 0 );
            }
        }

        //--########----###--
        //     ^s  ^e   ^s^e
        //     startIdx
        private int getPossibleIdxByIncrease( List<int> bitmap, int idx ) {
            // Walks right while the next value equals the current positive one and returns the
            // last index of the run; at a zero, a negative value or the end it returns idx
            // unchanged.
            if ( idx < bitmap.Count() - 1 ) {
                if ( bitmap[idx] == bitmap[idx + 1] && bitmap[idx] > 0 ) {
                    while ( idx < bitmap.Count() - 1 && bitmap[idx] == bitmap[idx + 1] ) {
                        idx++;
                    }
                }
            }
            return idx;
        }

        /// <summary>
        /// Mirror of the increase walk: returns the first index of the positive run holding idx, or
        /// idx unchanged.
        /// </summary>
        private int getPossibleIdxByDecrease( List<int> bitmap, int idx ) {
            if ( idx > 0 ) {
                if ( bitmap[idx - 1] == bitmap[idx] && bitmap[idx] > 0 ) {
                    while ( idx > 0 && bitmap[idx] == bitmap[idx - 1] ) {
                        idx--;
                    }
                }
            }
            return idx;
        }

        /// <summary>
        /// Treats the position as a gap between chars: it is inside when the chars on both sides
        /// have nonzero bitmap values. The two ends of the text are never inside, and this also
        /// keeps both bitmap reads in range.
        /// </summary>
        private bool isPosInsidePlaceholder( int originalStart ) {
            if ( originalStart == 0 || originalStart == this.txtResult.TextLength ) {
                return false;
            }

            List<int> bitmap = replacePlaceHolders ? this.model.ReplacedBitmap : this.model.LocalizedBitmap;
            if ( bitmap[originalStart - 1] == 0 || bitmap[originalStart] == 0 ) {
                return false;
            }

            return true;
        }

        private void txtResult_Enter( object sender, EventArgs e ) {
            // Entering the box counts as a mouse move, so the first selection change is not
            // snapped as an arrow move.
            lastNavigationMode = SelectionChangedMode.Mouse;
        }

        private void picBoxShowPlaceholders_Click( object sender, EventArgs e ) {
            toggleReplacePlaceholders();
        }

        /// <summary>
        /// Flips the mode, then updates the icon and the tooltip, which names what the next click
        /// will show, then rewrites the box in the new mode.
        /// </summary>
        private void toggleReplacePlaceholders() {
            replacePlaceHolders = !replacePlaceHolders;

            showPreviewIcon();

            if ( replacePlaceHolders ) {
                this.toolTipForPreview.SetToolTip( this.picBoxShowPlaceholders, RentaZoResourceManager.Instance.GetString( "Controls.PlaceholderControls.ShowPlaceholders" ) );
            } else {
                this.toolTipForPreview.SetToolTip( this.picBoxShowPlaceholders, RentaZoResourceManager.Instance.GetString( "Controls.PlaceholderControls.ShowReplacedText" ) );
            }

            this.RegenerateText();
        }

        /// <summary>
        /// Image 0 marks names mode and image 1 marks values mode.
        /// </summary>
        private void showPreviewIcon() {
            if ( replacePlaceHolders ) {
                this.picBoxShowPlaceholders.Image = this.imgListForPreview.Images[1];
            } else {
                this.picBoxShowPlaceholders.Image = this.imgListForPreview.Images[0];
            }
        }

        private void txtResult_MouseDown( object sender, MouseEventArgs e ) {
            lastNavigationMode = SelectionChangedMode.Mouse;
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing ) {
            // Disposes the container that owns the menu, tooltip and image list.
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Builds the layout: the box spans columns 0-1 of row 0 with the postfix in column 2, and
        /// the link and toggle icon sit in row 1. It also wires every handler in this control to
        /// its event.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( PlaceholderControl ) );
            this.txtResult = new System.Windows.Forms.RichTextBox();
            this.linkLblInsertPlaceholder = new LinkLabelEx();
            this.cmPlaceholders = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.toolTipForPreview = new System.Windows.Forms.ToolTip( this.components );
            this.imgListForPreview = new System.Windows.Forms.ImageList( this.components );
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.picBoxShowPlaceholders = new DPIAwarePictureBox();
            this.lblPostfix = new System.Windows.Forms.Label();
            this.tableLayoutPanel.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.picBoxShowPlaceholders ) ).BeginInit();
            this.SuspendLayout();
            // 
            // txtResult
            // 
            this.txtResult.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.txtResult.AutoWordSelection = true;
            this.txtResult.CausesValidation = false;
            this.tableLayoutPanel.SetColumnSpan( this.txtResult, 2 );
            this.txtResult.DetectUrls = false;
            this.txtResult.Location = new System.Drawing.Point( 0, 3 );
            this.txtResult.Margin = new System.Windows.Forms.Padding( 0, 3, 0, 3 );
            this.txtResult.Multiline = false;
            this.txtResult.Name = "txtResult";
            this.txtResult.Size = new System.Drawing.Size( 330, 19 );
            this.txtResult.TabIndex = 0;
            this.txtResult.Text = "";
            this.txtResult.SelectionChanged += new System.EventHandler( this.txtResult_SelectionChanged );
            this.txtResult.MouseClick += new System.Windows.Forms.MouseEventHandler( this.onTextBoxClick );
            this.txtResult.TextChanged += new System.EventHandler( this.txtResult_TextChanged );
            this.txtResult.Enter += new System.EventHandler( this.txtResult_Enter );
            this.txtResult.KeyDown += new System.Windows.Forms.KeyEventHandler( this.onTextBoxKeyDown );
            this.txtResult.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.textProjectName_KeyPress );
            this.txtResult.MouseDown += new System.Windows.Forms.MouseEventHandler( this.txtResult_MouseDown );
            // 
            // linkLblInsertPlaceholder
            // 
            this.linkLblInsertPlaceholder.AutoSize = true;
            this.linkLblInsertPlaceholder.Dock = System.Windows.Forms.DockStyle.Right;
            this.linkLblInsertPlaceholder.Font = new System.Drawing.Font( "Verdana", 8.25F );
            this.linkLblInsertPlaceholder.ForeColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 192 ) ) ) ) );
            this.linkLblInsertPlaceholder.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.linkLblInsertPlaceholder.LinkColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ), ( (int)( ( (byte)( 192 ) ) ) ) );
            this.linkLblInsertPlaceholder.Location = new System.Drawing.Point( 191, 25 );
            this.linkLblInsertPlaceholder.Name = "linkLblInsertPlaceholder";
            this.linkLblInsertPlaceholder.Size = new System.Drawing.Size( 111, 19 );
            this.linkLblInsertPlaceholder.TabIndex = 1;
            this.linkLblInsertPlaceholder.TabStop = true;
            this.linkLblInsertPlaceholder.Text = "Insert placeholder";
            this.linkLblInsertPlaceholder.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.linkLblInsertPlaceholder.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler( this.lnkLblInsertPlaceHolder_LinkClicked );
            // 
            // cmPlaceholders
            // 
            this.cmPlaceholders.Name = "cmPlaceholders";
            this.cmPlaceholders.ShowImageMargin = false;
            this.cmPlaceholders.Size = new System.Drawing.Size( 36, 4 );
            // 
            // imgListForPreview
            // 
            this.imgListForPreview.ImageStream = ( (System.Windows.Forms.ImageListStreamer)( resources.GetObject( "imgListForPreview.ImageStream" ) ) );
            this.imgListForPreview.TransparentColor = System.Drawing.Color.Transparent;
            this.imgListForPreview.Images.SetKeyName( 0, "switch_OFF_pos.png" );
            this.imgListForPreview.Images.SetKeyName( 1, "switch_ON_pos.png" );
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle() );
            this.tableLayoutPanel.Controls.Add( this.picBoxShowPlaceholders, 1, 1 );
            this.tableLayoutPanel.Controls.Add( this.linkLblInsertPlaceholder, 0, 1 );
            this.tableLayoutPanel.Controls.Add( this.txtResult, 0, 0 );
            this.tableLayoutPanel.Controls.Add( this.lblPostfix, 2, 0 );
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point( 0, 0 );
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this.tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this.tableLayoutPanel.Size = new System.Drawing.Size( 330, 44 );
            this.tableLayoutPanel.TabIndex = 5;
            // 
            // picBoxShowPlaceholders
            // 
            this.picBoxShowPlaceholders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picBoxShowPlaceholders.Location = new System.Drawing.Point( 308, 28 );
            this.picBoxShowPlaceholders.Name = "picBoxShowPlaceholders";
            this.picBoxShowPlaceholders.Size = new System.Drawing.Size( 19, 13 );
            this.picBoxShowPlaceholders.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.picBoxShowPlaceholders.TabIndex = 4;
            this.picBoxShowPlaceholders.TabStop = false;
            this.picBoxShowPlaceholders.Click += new System.EventHandler( this.picBoxShowPlaceholders_Click );
            // 
            // lblPostfix
            // 
            this.lblPostfix.AutoSize = true;
            this.lblPostfix.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPostfix.Location = new System.Drawing.Point( 330, 0 );
            this.lblPostfix.Margin = new System.Windows.Forms.Padding( 0 );
            this.lblPostfix.Name = "lblPostfix";
            this.lblPostfix.Size = new System.Drawing.Size( 1, 25 );
            this.lblPostfix.TabIndex = 5;
            this.lblPostfix.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // PlaceholderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.tableLayoutPanel );
            this.Name = "PlaceholderControl";
            this.Size = new System.Drawing.Size( 330, 44 );
            this.tableLayoutPanel.ResumeLayout( false );
            this.tableLayoutPanel.PerformLayout();
            ( (System.ComponentModel.ISupportInitialize)( this.picBoxShowPlaceholders ) ).EndInit();
            this.ResumeLayout( false );
        }
        #endregion

        #region Private classes
        /// <summary>
        /// Snapshot of a selection, kept between SelectionChanged passes.
        /// </summary>
        private class SelectionProperties {
            public int SelectionStart {
                get;
                set;
            }

            public int SelectionLength {
                get;
                set;
            }
        }

        /// <summary>
        /// Lets Diff.DiffDiffable compare two strings char by char. DEqual casts the other side to
        /// TextToDiff, so both sides of a diff must be this type.
        /// </summary>
        private class TextToDiff : IDiffable {
            private string text;
            public TextToDiff( string newText ) {
                this.text = newText;
            }
            public string Text { get { return text; } }
            public int Length { get { return Text.Length; } }
            public bool DEqual( int ix, IDiffable other, int otherIX ) {
                var otherDASD = (TextToDiff)other;
                return Text[ix] == otherDASD.Text[otherIX];
            }
        }
        #endregion
    }
}
