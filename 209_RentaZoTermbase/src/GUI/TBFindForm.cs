/*
 * Find-and-replace dialog for term bases that collects the search text, the replacement text and
 * the match options, and passes them to subscribers through the FindNext, Replace and ReplaceAll
 * events. The constructor mode chooses find-only or replace behaviour. Each button click reads the
 * combo boxes, builds options in GetOptions, raises its event, and then moves the texts it used to
 * the front of in-memory history lists. These histories are loaded from user application data when
 * the form is built and written back when it closes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI
{
    /// <summary>
    /// Modeless dialog to find and replace terms/text.
    /// </summary>
    public class TBFindForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Label lblFind;
        private System.Windows.Forms.Label lblReplace;
        private System.Windows.Forms.Button btnFind;
        private System.Windows.Forms.GroupBox groupOptions;
        private System.Windows.Forms.CheckBox chkWrapAround;
        private System.Windows.Forms.CheckBox chkCase;
        private Button btnClose;
        private Button btnReplace;
        private Button btnReplaceAll;
        private ComboBox cmbReplace;
        private ComboBox cmbFind;
        private Button btnCancel;
        private RentaZo.Utils.Gui.CommonControls.HorizontalLine horizontalLine1;
        private RadioButton rbFullTerm;
        private RadioButton rbWholeWords;
        private RadioButton rbAnywhere;

        /// <summary>
        /// The form only gathers text and options; the searching and replacing itself is done by
        /// whatever subscribes to these events.
        /// </summary>
        public event FindNextDelegate FindNext;

        public event ReplaceAllDelegate ReplaceAll;

        public event ReplaceDelegate Replace;

        /// <summary>
        /// Both lists are kept most recent first; the constructor replaces them with lists loaded
        /// from user settings, except the replace list in find-only mode.
        /// </summary>
        private readonly List<string> RecentFindTexts = new List<string>();
        private readonly List<string> RecentReplaceTexts = new List<string>();

        public TBFindForm(int mode)
        {
            InitializeComponent();
            ((Bridarix.Utils.GUI.ControlLocalizerBase)RentaZo.Controls.ControlLocalizer.Instance).SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), (Control)this);

            var userAppData = UserApplicationData.Instance;
            RecentFindTexts = LoadRecentTexts(cmbFind, userAppData.FindTermRecentFindTexts);

            // Mode 0 is find-only: the replace controls are disabled and the replace history is
            // never loaded, so it stays empty and closing adds nothing to the stored replace list.
            if (mode == 0)
            {
                this.cmbReplace.Enabled = false;
                this.btnReplace.Enabled = false;
                this.btnReplaceAll.Enabled = false;
            }
            else
            {
                // In replace mode Enter triggers Replace instead of Find next.
                this.AcceptButton = (IButtonControl)this.btnReplace;
                RecentReplaceTexts = LoadRecentTexts(cmbReplace, userAppData.FindTermRecentReplaceTexts);
            }
        }

		#region Form closing/keyboard

        /// <summary>
        /// Both histories are written back and persisted before the base closing logic runs.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            var userAppData = UserApplicationData.Instance;
            SaveRecentTexts(RecentFindTexts, userAppData.FindTermRecentFindTexts);
            SaveRecentTexts(RecentReplaceTexts, userAppData.FindTermRecentReplaceTexts);
            userAppData.saveUserAppData();
            base.OnClosing(e);
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so F1 reaches this method even when a child
        /// control has focus, and marking it handled keeps the focused control from receiving it.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyData == Keys.F1)
            {
                ShowHelp();
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected virtual void ShowHelp()
        {
            RentaZo.Controls.HelpHelper.ShowHelp("Find-and-replace-in-a-term-base.html");
        }

        #endregion

        #region UI functions

        /// <summary>
        /// Copies the persisted strings in their stored order, fills the combo box with them and
        /// shows the first; when nothing is persisted, the combo box is left as it is and an empty
        /// list is returned.
        /// </summary>
        private List<string> LoadRecentTexts(ComboBox cmb, StringRecentList persistedTexts)
        {
            var res = new List<string>();
            foreach (var recentTxt in persistedTexts.Strings)
                res.Add(recentTxt);

            if (res.Any())
            {
                cmb.Items.AddRange(res.ToArray());
                cmb.Text = res[0];
            }

            return res;
        }

        /// <summary>
        /// Walks the list from oldest to newest, so the newest text, at index 0, is the last one
        /// passed to AddAndSetLast.
        /// </summary>
        private void SaveRecentTexts(IEnumerable<string> recentTexts, StringRecentList persistedTexts)
        {
            IEnumerable<string> reversed = recentTexts.Reverse();
            foreach (var text in reversed)
            {
                persistedTexts.AddAndSetLast(text);
            }
        }

        private void BtnClose_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void BtnFind_Click(object sender, System.EventArgs e)
        {
            string text = cmbFind.Text;
            // An empty search text raises no event and is not added to the history.
            if (text == string.Empty)
            {
                return;
            }
            TBFindOptions options = GetOptions();
            this.FindNext(options, text);
            // The history is updated only after the subscriber has handled the event.
            AddTextToRecentTexts(text, cmbFind, RecentFindTexts, true);
        }

        private void BtnReplace_Click(object sender, System.EventArgs e)
        {
            string text = cmbFind.Text;
            string replaceText = cmbReplace.Text;
            // Both texts must be non-empty, so this dialog cannot replace a match with an empty
            // string.
            if (text == string.Empty || replaceText == string.Empty)
            {
                return;
            }
            TBFindOptions options = this.GetOptions();
            this.Replace(options, text, replaceText);
            AddTextsToRecentTexts(text, replaceText);
        }

        private void BtnReplaceAll_Click(object sender, System.EventArgs e)
        {
            string text = cmbFind.Text;
            string replaceText = cmbReplace.Text;
            if (text == string.Empty || replaceText == string.Empty)
            {
                return;
            }
            TBFindOptions options = this.GetOptions();
            this.ReplaceAll(options, text, replaceText);
            AddTextsToRecentTexts(text, replaceText);
        }

        private void AddTextsToRecentTexts(string findText, string replaceText)
        {
            AddTextToRecentTexts(findText, cmbFind, RecentFindTexts, true);
            AddTextToRecentTexts(replaceText, cmbReplace, RecentReplaceTexts);
        }

        /// <summary>
        /// Moves the text to the front, or inserts it there if new, so the list holds no
        /// duplicates, then rebuilds the combo box items. For example, with [b, a], adding a gives
        /// [a, b], and adding c then gives [c, a, b]. No size limit is applied here.
        /// </summary>
        private void AddTextToRecentTexts(string text, ComboBox cmb, List<string> recentTexts, bool selectAll = false)
        {
            int pos = recentTexts.IndexOf(text);
            if (pos != -1)
            {
                recentTexts.RemoveAt(pos);
                recentTexts.Insert(0, text);
            }
            else
            {
                recentTexts.Insert(0, text);
            }

            // Update the combobox with the new list
            cmb.Items.Clear();
            cmb.Items.AddRange(recentTexts.ToArray());

            // Selecting the whole text lets the next typed search overwrite the find box.
            if (selectAll)
                cmb.SelectAll();
        }

        #endregion

        /// <summary>
        /// Wrap-around and case come straight from the check boxes, and the match type follows
        /// whichever radio button is checked; if none is checked, MatchType keeps the value a new
        /// TBFindOptions starts with.
        /// </summary>
        private TBFindOptions GetOptions()
        {
            TBFindOptions tBFindOptions = new TBFindOptions();
            tBFindOptions.WrapAround = this.chkWrapAround.Checked;
            if (this.rbAnywhere.Checked)
            {
                // Case sensitivity is carried separately in CaseMatch, set below from chkCase.
                tBFindOptions.MatchType = TBManualMatchingPolicy.SubstringCaseInsensitive;
            }
            else
            {
                if (this.rbWholeWords.Checked)
                {
                    tBFindOptions.MatchType = TBManualMatchingPolicy.WholeWordCaseInsensitive;
                }
                else
                {
                    if (this.rbFullTerm.Checked)
                    {
                        tBFindOptions.MatchType = TBManualMatchingPolicy.FullTermCaseInsensitive;
                    }
                }
            }
            if (this.chkCase.Checked)
            {
                tBFindOptions.CaseMatch = TBCaseMatchingPolicy.CaseSensitive;
            }
            else
            {
                tBFindOptions.CaseMatch = TBCaseMatchingPolicy.CaseInsensitive;
            }
            return tBFindOptions;
        }

        private void BtnHelp_Click(object sender, System.EventArgs e)
        {
            this.ShowHelp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. btnClose is the CancelButton, so Escape closes the form, and
        /// btnCancel sits hidden at the same position.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnHelp = new System.Windows.Forms.Button();
            this.lblFind = new System.Windows.Forms.Label();
            this.lblReplace = new System.Windows.Forms.Label();
            this.btnFind = new System.Windows.Forms.Button();
            this.groupOptions = new System.Windows.Forms.GroupBox();
            this.horizontalLine1 = new RentaZo.Utils.Gui.CommonControls.HorizontalLine();
            this.rbFullTerm = new System.Windows.Forms.RadioButton();
            this.rbWholeWords = new System.Windows.Forms.RadioButton();
            this.rbAnywhere = new System.Windows.Forms.RadioButton();
            this.chkWrapAround = new System.Windows.Forms.CheckBox();
            this.chkCase = new System.Windows.Forms.CheckBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnReplace = new System.Windows.Forms.Button();
            this.btnReplaceAll = new System.Windows.Forms.Button();
            this.cmbReplace = new System.Windows.Forms.ComboBox();
            this.cmbFind = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnHelp.Location = new System.Drawing.Point(404, 188);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(148, 22);
            this.btnHelp.TabIndex = 9;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += BtnHelp_Click;
            // 
            // lblFind
            // 
            this.lblFind.Location = new System.Drawing.Point(4, 8);
            this.lblFind.Name = "lblFind";
            this.lblFind.Size = new System.Drawing.Size(116, 20);
            this.lblFind.TabIndex = 0;
            this.lblFind.Text = "F&ind what";
            // 
            // lblReplace
            // 
            this.lblReplace.Location = new System.Drawing.Point(4, 36);
            this.lblReplace.Name = "lblReplace";
            this.lblReplace.Size = new System.Drawing.Size(116, 20);
            this.lblReplace.TabIndex = 2;
            this.lblReplace.Text = "R&eplace with";
            // 
            // btnFind
            // 
            this.btnFind.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFind.Location = new System.Drawing.Point(404, 8);
            this.btnFind.Name = "btnFind";
            this.btnFind.Size = new System.Drawing.Size(148, 22);
            this.btnFind.TabIndex = 5;
            this.btnFind.Text = "&Find next";
            this.btnFind.Click += new System.EventHandler(this.BtnFind_Click);
            // 
            // groupOptions
            // 
            this.groupOptions.Controls.Add(this.horizontalLine1);
            this.groupOptions.Controls.Add(this.rbFullTerm);
            this.groupOptions.Controls.Add(this.rbWholeWords);
            this.groupOptions.Controls.Add(this.rbAnywhere);
            this.groupOptions.Controls.Add(this.chkWrapAround);
            this.groupOptions.Controls.Add(this.chkCase);
            this.groupOptions.Location = new System.Drawing.Point(4, 68);
            this.groupOptions.Name = "groupOptions";
            this.groupOptions.Size = new System.Drawing.Size(394, 140);
            this.groupOptions.TabIndex = 4;
            this.groupOptions.TabStop = false;
            this.groupOptions.Text = "Options";
            // 
            // horizontalLine1
            //
            this.horizontalLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.horizontalLine1.Location = new System.Drawing.Point(4, 84);
            this.horizontalLine1.Name = "horizontalLine1";
            this.horizontalLine1.Size = new System.Drawing.Size(386, 8);
            this.horizontalLine1.TabIndex = 3;
            // 
            // rbFullTerm
            //
            this.rbFullTerm.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbFullTerm.Location = new System.Drawing.Point(8, 60);
            this.rbFullTerm.Name = "rbFullTerm";
            this.rbFullTerm.Size = new System.Drawing.Size(382, 20);
            this.rbFullTerm.TabIndex = 2;
            this.rbFullTerm.Text = "&Entire term";
            this.rbFullTerm.UseVisualStyleBackColor = true;
            // 
            // rbWholeWords
            // 
            this.rbWholeWords.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbWholeWords.Location = new System.Drawing.Point(8, 40);
            this.rbWholeWords.Name = "rbWholeWords";
            this.rbWholeWords.Size = new System.Drawing.Size(382, 20);
            this.rbWholeWords.TabIndex = 1;
            this.rbWholeWords.Text = "Onl&y whole words";
            this.rbWholeWords.UseVisualStyleBackColor = true;
            // 
            // rbAnywhere
            // 
            this.rbAnywhere.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAnywhere.Checked = true;
            this.rbAnywhere.Location = new System.Drawing.Point(8, 20);
            this.rbAnywhere.Name = "rbAnywhere";
            this.rbAnywhere.Size = new System.Drawing.Size(382, 20);
            this.rbAnywhere.TabIndex = 0;
            this.rbAnywhere.TabStop = true;
            this.rbAnywhere.Text = "A&nywhere in term";
            this.rbAnywhere.UseVisualStyleBackColor = true;
            // 
            // chkWrapAround
            // 
            this.chkWrapAround.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkWrapAround.Location = new System.Drawing.Point(8, 116);
            this.chkWrapAround.Name = "chkWrapAround";
            this.chkWrapAround.Size = new System.Drawing.Size(382, 20);
            this.chkWrapAround.TabIndex = 5;
            this.chkWrapAround.Text = "&Wrap around";
            // 
            // chkCase
            // 
            this.chkCase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkCase.Location = new System.Drawing.Point(8, 96);
            this.chkCase.Name = "chkCase";
            this.chkCase.Size = new System.Drawing.Size(382, 20);
            this.chkCase.TabIndex = 4;
            this.chkCase.Text = "&Match case";
            // 
            // btnClose
            // 
            this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(404, 160);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(148, 22);
            this.btnClose.TabIndex = 8;
            this.btnClose.Text = "&Close";
            this.btnClose.Click += new System.EventHandler(this.BtnClose_Click);
            // 
            // btnReplace
            // 
            this.btnReplace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReplace.Location = new System.Drawing.Point(404, 36);
            this.btnReplace.Name = "btnReplace";
            this.btnReplace.Size = new System.Drawing.Size(148, 22);
            this.btnReplace.TabIndex = 6;
            this.btnReplace.Text = "&Replace";
            this.btnReplace.Click += new System.EventHandler(this.BtnReplace_Click);
            // 
            // btnReplaceAll
            //
            this.btnReplaceAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnReplaceAll.Location = new System.Drawing.Point(404, 64);
            this.btnReplaceAll.Name = "btnReplaceAll";
            this.btnReplaceAll.Size = new System.Drawing.Size(148, 22);
            this.btnReplaceAll.TabIndex = 7;
            this.btnReplaceAll.Text = "Replace &all";
            this.btnReplaceAll.Click += new System.EventHandler(this.BtnReplaceAll_Click);
            // 
            // cmbReplace
            // 
            this.cmbReplace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbReplace.ItemHeight = 13;
            this.cmbReplace.Location = new System.Drawing.Point(120, 36);
            this.cmbReplace.Name = "cmbReplace";
            this.cmbReplace.Size = new System.Drawing.Size(277, 21);
            this.cmbReplace.TabIndex = 3;
            // 
            // cmbFind
            // 
            this.cmbFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbFind.ItemHeight = 13;
            this.cmbFind.Location = new System.Drawing.Point(120, 8);
            this.cmbFind.Name = "cmbFind";
            this.cmbFind.Size = new System.Drawing.Size(277, 21);
            this.cmbFind.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(404, 160);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(148, 22);
            this.btnCancel.TabIndex = 54;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.Visible = false;
            // 
            // TBFindForm
            // 
            this.AcceptButton = this.btnFind;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(555, 213);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.lblFind);
            this.Controls.Add(this.lblReplace);
            this.Controls.Add(this.btnFind);
            this.Controls.Add(this.groupOptions);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnReplace);
            this.Controls.Add(this.btnReplaceAll);
            this.Controls.Add(this.cmbReplace);
            this.Controls.Add(this.cmbFind);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TBFindForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Find term";
            this.groupOptions.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Signatures of the three events; when raised from the buttons, the options come from
        /// GetOptions and the texts are non-empty.
        /// </summary>
        public delegate void FindNextDelegate(TBFindOptions options, string text);

        public delegate void ReplaceAllDelegate(TBFindOptions options, string text, string replaceWith);

        public delegate void ReplaceDelegate(TBFindOptions options, string text, string replaceWith);
    }
}
