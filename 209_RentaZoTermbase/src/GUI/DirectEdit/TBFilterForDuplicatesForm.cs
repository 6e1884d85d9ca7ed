/*
 * Collects the settings for a termbase duplicate filter into a TBDuplicateFilterOptions object
 * that the caller reads once the dialog closes. The constructor builds the controls, puts language
 * display names into the captions, creates default options and copies them into the controls
 * through updateUI. The check boxes and radio buttons are copied back into the options only by
 * prepareFilterOptions, which runs when OK is clicked. Priority moves and preferred/unpreferred
 * user edits change the options object at once, and the grid is redrawn from it after each user
 * edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Languages;

namespace RentaZo.Termbase.GUI.DirectEdit
{
    public partial class TBFilterForDuplicatesForm : Form
    {
        #region Properties
        /// <summary>
        /// Created by the constructor. Assigning a new object later does not refresh the controls,
        /// because updateUI runs only during construction.
        /// </summary>
        public TBDuplicateFilterOptions DuplicateFilterOptions { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// lang1 and lang2 are language codes looked up by LangCode in Language.Languages; both
        /// must be present there, or setCaptions fails.
        /// </summary>
        public TBFilterForDuplicatesForm(string lang1, string lang2)
        {
            InitializeComponent();
            // Runs before setCaptions, so the language names that setCaptions writes into the
            // radio buttons are what the user sees.
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            // The move handlers treat row i of this list and entry i of
            // DuplicateFilterOptions.PriorityList as the same item, so these four entries must
            // start in the same order as PriorityList.
            lstPriority.Items.AddRange(new object[] { RentaZoResourceManager.Instance.GetString("FilterForDuplicatesForm.PriorityBase.User"),
                                                    RentaZoResourceManager.Instance.GetString("FilterForDuplicatesForm.PriorityBase.Approved"),
                                                    RentaZoResourceManager.Instance.GetString("FilterForDuplicatesForm.PriorityBase.MoreRecent"),
                                                    RentaZoResourceManager.Instance.GetString("FilterForDuplicatesForm.PriorityBase.MoreMetadata")});

            // Captions only; the codes are stored in the options further down.
            setCaptions(lang1, lang2);

            // Must exist before updateUI, which reads every option from it.
            this.DuplicateFilterOptions = new TBDuplicateFilterOptions();
            updateUI();

            // Stored after updateUI; updateUI does not read the language codes.
            DuplicateFilterOptions.Language1 = lang1;
            DuplicateFilterOptions.Language2 = lang2;
        }
        #endregion

        #region Helpers
        private void setCaptions(string lang1, string lang2)
        {
            // FirstOrDefault yields null for an unknown code, and the DisplayName reads below then
            // throw.
            Language language1 = Language.Languages.FirstOrDefault(l => l.LangCode == lang1);
            Language language2 = Language.Languages.FirstOrDefault(l => l.LangCode == lang2);

            this.rbAtLeastLanguage1.Text = rbAllLanguage1.Text = language1.DisplayName;
            // The resource string is formatted with the first and second language display names as
            // arguments 0 and 1.
            this.rbAtLeastBoth.Text = rbAllBoth.Text = string.Format(RentaZoResourceManager.Instance.GetString("FilterForDuplicatesForm.BothLanguages"), language1.DisplayName, language2.DisplayName);
            this.rbAtLeastLanguage2.Text = rbAllTermLanguage2.Text = language2.DisplayName; 
        }

        /// <summary>
        /// Copies the options into the controls; prepareFilterOptions does the reverse mapping.
        /// </summary>
        private void updateUI()
        {
            cbCaseSensitive.Checked = DuplicateFilterOptions.CaseSensitive;
            cbIgnorePunctuation.Checked = DuplicateFilterOptions.IgnorePunctuation;
            cbIgnoreWSDifference.Checked = DuplicateFilterOptions.IgnoreWSDifference;
            rbKeepLastUser.Checked = DuplicateFilterOptions.KeepLastModifyingInfo;
            rbKeepMetadata.Checked = DuplicateFilterOptions.KeepMetadata;
            // Setting this raises rbMarkForDeletion_CheckedChanged when the value changes, which
            // enables or disables the user/date and metadata radio buttons.
            rbMarkForDeletion.Checked = DuplicateFilterOptions.MarkForDeletion;
            // The two options together pick one of the eight filter radio buttons. Any strategy
            // other than AtLeastOneTermSame selects from the "all terms same" column. A mode
            // outside the four handled values leaves the designer default, the first-language "at
            // least one term" button, checked.
            if (DuplicateFilterOptions.TermMatchingStrategy == TermMatchingStrategy.AtLeastOneTermSame)
            {
                if (DuplicateFilterOptions.LanguageCheckingMode == FilteredLanguages.All)
                {
                    this.rbAtLeastAll.Checked = true;
                }
                else if (DuplicateFilterOptions.LanguageCheckingMode == FilteredLanguages.Both)
                {
                    this.rbAtLeastBoth.Checked = true;
                }
                else if (DuplicateFilterOptions.LanguageCheckingMode == FilteredLanguages.OnlyFirstLanguage)
                {
                    this.rbAtLeastLanguage1.Checked = true;
                }
                else if (DuplicateFilterOptions.LanguageCheckingMode == FilteredLanguages.OnlySecondLanguage)
                {
                    this.rbAtLeastLanguage2.Checked = true;
                }
            }
            else
            {
                if (DuplicateFilterOptions.LanguageCheckingMode == FilteredLanguages.All)
                {
                    this.rbAllTermAllLanguage.Checked = true;
                }
                else if (DuplicateFilterOptions.LanguageCheckingMode == FilteredLanguages.Both)
                {
                    this.rbAllBoth.Checked = true;
                }
                else if (DuplicateFilterOptions.LanguageCheckingMode == FilteredLanguages.OnlyFirstLanguage)
                {
                    this.rbAllLanguage1.Checked = true;
                }
                else if (DuplicateFilterOptions.LanguageCheckingMode == FilteredLanguages.OnlySecondLanguage)
                {
                    this.rbAllTermLanguage2.Checked = true;
                }
            }

            // Shows the current preferred and unpreferred user lists.
            refreshUserDataGrid();
        }

        /// <summary>
        /// Maps the checked filter radio button back to a mode and strategy pair; for example
        /// rbAllBoth gives Both with AllTermsSame. All eight buttons share one group box, so only
        /// one can be checked at a time.
        /// </summary>
        private void prepareFilterOptions()
        {
            DuplicateFilterOptions.CaseSensitive = cbCaseSensitive.Checked;
            DuplicateFilterOptions.IgnoreWSDifference = cbIgnoreWSDifference.Checked;
            DuplicateFilterOptions.IgnorePunctuation = cbIgnorePunctuation.Checked;
            if (rbAtLeastLanguage1.Checked)
            {
                DuplicateFilterOptions.LanguageCheckingMode = FilteredLanguages.OnlyFirstLanguage;
                DuplicateFilterOptions.TermMatchingStrategy = TermMatchingStrategy.AtLeastOneTermSame;
            }
            else if (rbAtLeastBoth.Checked)
            {
                DuplicateFilterOptions.LanguageCheckingMode = FilteredLanguages.Both;
                DuplicateFilterOptions.TermMatchingStrategy = TermMatchingStrategy.AtLeastOneTermSame;
            } else if (rbAtLeastAll.Checked)
            {
                DuplicateFilterOptions.LanguageCheckingMode = FilteredLanguages.All;
                DuplicateFilterOptions.TermMatchingStrategy = TermMatchingStrategy.AtLeastOneTermSame;
            } else if (rbAllLanguage1.Checked)
            {
                DuplicateFilterOptions.LanguageCheckingMode = FilteredLanguages.OnlyFirstLanguage;
                DuplicateFilterOptions.TermMatchingStrategy = TermMatchingStrategy.AllTermsSame;
            } else if (rbAllBoth.Checked)
            {
                DuplicateFilterOptions.LanguageCheckingMode = FilteredLanguages.Both;
                DuplicateFilterOptions.TermMatchingStrategy = TermMatchingStrategy.AllTermsSame;
            } else if (rbAllTermAllLanguage.Checked)
            {
                DuplicateFilterOptions.LanguageCheckingMode = FilteredLanguages.All;
                DuplicateFilterOptions.TermMatchingStrategy = TermMatchingStrategy.AllTermsSame;
            } else if (rbAtLeastLanguage2.Checked)
            {
                DuplicateFilterOptions.LanguageCheckingMode = FilteredLanguages.OnlySecondLanguage;
                DuplicateFilterOptions.TermMatchingStrategy = TermMatchingStrategy.AtLeastOneTermSame;
            } else if (rbAllTermLanguage2.Checked)
            {
                DuplicateFilterOptions.LanguageCheckingMode = FilteredLanguages.OnlySecondLanguage;
                DuplicateFilterOptions.TermMatchingStrategy = TermMatchingStrategy.AllTermsSame;
            }
            DuplicateFilterOptions.MarkForDeletion = rbMarkForDeletion.Checked;
            DuplicateFilterOptions.KeepMetadata = rbKeepMetadata.Checked;
            DuplicateFilterOptions.KeepLastModifyingInfo = rbKeepLastUser.Checked;
            // The default action follows MarkForDeletion: true gives Delete, false gives Merge.
            if (DuplicateFilterOptions.MarkForDeletion)
            {
                DuplicateFilterOptions.DefaultAction = DuplicatedTBEntryAction.Delete;
            }
            else
            {
                DuplicateFilterOptions.DefaultAction = DuplicatedTBEntryAction.Merge;
            }
        }
        #endregion

        #region UI events
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Must run before Close so the caller sees the options that match the controls.
            prepareFilterOptions();
            DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // User-list and priority edits were already written into DuplicateFilterOptions and
            // stay there after Cancel.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is on, so the form sees F1 before the focused control does. The
            // comparison uses KeyData, so F1 with a modifier key held falls through to the base
            // handler.
            if (e.KeyData == Keys.F1)
            {
                ShowHelp();
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelp();
        }

        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            // Example: items A,B,C,D with B selected (index 1) end as A,C,B,D with index 2
            // selected. The matching PriorityList entry moves the same way. No selection (-1) or
            // the last item does nothing.
            int actualIndex = lstPriority.SelectedIndex;
            if (actualIndex != -1 && actualIndex < lstPriority.Items.Count - 1)
            {
                string itemName = lstPriority.Items[actualIndex] as string;
                // Holds the PriorityList value being moved, not its new position.
                int newIndex = DuplicateFilterOptions.PriorityList[actualIndex];

                // list elements
                lstPriority.Items.RemoveAt(actualIndex);
                DuplicateFilterOptions.PriorityList.RemoveAt(actualIndex);

                lstPriority.Items.Insert(actualIndex + 1, itemName);
                DuplicateFilterOptions.PriorityList.Insert(actualIndex + 1, newIndex);

                lstPriority.SelectedIndex = actualIndex + 1;
            }
        }

        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            // Nothing happens at index 0 or with no selection (-1); otherwise the item and its
            // PriorityList entry move one place up together.
            int actualIndex = lstPriority.SelectedIndex;
            if (actualIndex > 0)
            {
                string itemName = lstPriority.Items[actualIndex] as string;
                int newIndex = DuplicateFilterOptions.PriorityList[actualIndex];

                // list elements
                lstPriority.Items.RemoveAt(actualIndex);
                DuplicateFilterOptions.PriorityList.RemoveAt(actualIndex);

                lstPriority.Items.Insert(actualIndex - 1, itemName);
                DuplicateFilterOptions.PriorityList.Insert(actualIndex - 1, newIndex);

                lstPriority.SelectedIndex = actualIndex - 1;
            }
        }

        private void linkAdd_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (AddPreferredUserForm addPreferredUserForm = new AddPreferredUserForm())
            if (addPreferredUserForm.ShowDialog() == DialogResult.OK)
            {
                // A trailing "*" marks the name as a prefix when the prefix box is checked.
                string newUser = addPreferredUserForm.tbUsername.Text + (addPreferredUserForm.cbPrefix.Checked ? "*" : "");
                // Adding a name to one list removes it from the other, so a name never sits in
                // both. If the name is already in the chosen list, nothing changes and the grid is
                // not redrawn.
                if (addPreferredUserForm.rbPreferred.Checked && !DuplicateFilterOptions.PreferresUsers.Contains(newUser))
                {
                    DuplicateFilterOptions.PreferresUsers.Add(newUser);

                    if (DuplicateFilterOptions.UnPreferresUsers.Contains(newUser))
                        DuplicateFilterOptions.UnPreferresUsers.Remove(newUser);

                    refreshUserDataGrid();
                }
                else if (addPreferredUserForm.rbUnpreferred.Checked && !DuplicateFilterOptions.UnPreferresUsers.Contains(newUser))
                {
                    DuplicateFilterOptions.UnPreferresUsers.Add(newUser);

                    if (DuplicateFilterOptions.PreferresUsers.Contains(newUser))
                        DuplicateFilterOptions.PreferresUsers.Remove(newUser);

                    refreshUserDataGrid();
                }
            }
        }

        private void linkDelete_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // refreshUserDataGrid writes list entry i into row i, so the row index is also the
            // list index. A blank cell below the shorter list fails the Count check and is
            // ignored.
            if (dgvUsers.CurrentCell != null)
            {
                int colIndex = dgvUsers.CurrentCell.ColumnIndex;
                int rowIndex = dgvUsers.CurrentCell.RowIndex;
                if (colIndex == 0)
                {
                    if (DuplicateFilterOptions.PreferresUsers.Count > rowIndex)
                    {
                        DuplicateFilterOptions.PreferresUsers.RemoveAt(rowIndex);
                        refreshUserDataGrid();
                    }
                }
                else if (colIndex == 1)
                {
                    if (DuplicateFilterOptions.UnPreferresUsers.Count > rowIndex)
                    {
                        DuplicateFilterOptions.UnPreferresUsers.RemoveAt(rowIndex);
                        refreshUserDataGrid();
                    }
                }
            }
        }

        private void rbMarkForDeletion_CheckedChanged(object sender, EventArgs e)
        {
            // These four choices apply only to merging, so they are greyed out while deletion is
            // selected. prepareFilterOptions still reads their checked state.
            this.rbKeepMetadata.Enabled = this.rbConcatenate.Enabled = this.rbUseCurrentUser.Enabled = this.rbKeepLastUser.Enabled = !rbMarkForDeletion.Checked;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Virtual so a derived form can replace the help topic or viewer; it is reached from both
        /// F1 and the Help button.
        /// </summary>
        protected virtual void ShowHelp()
        {
            HelpHelper.ShowHelp("Filter-for-TB-duplicates.html");
        }

        private void refreshUserDataGrid()
        {
            dgvUsers.Rows.Clear();
            // The row count is the length of the longer list; for example 3 preferred and 1
            // unpreferred give 3 rows, with empty unpreferred cells in rows 1 and 2.
            int rowCount = DuplicateFilterOptions.PreferresUsers.Count > DuplicateFilterOptions.UnPreferresUsers.Count ? DuplicateFilterOptions.PreferresUsers.Count : DuplicateFilterOptions.UnPreferresUsers.Count;
            for (int i = 0; i < rowCount; i++)
            {
                string preferred = "";
                string unpreferred = "";
                if (DuplicateFilterOptions.PreferresUsers.Count > i)
                {
                    preferred = DuplicateFilterOptions.PreferresUsers[i];
                }
                if (DuplicateFilterOptions.UnPreferresUsers.Count > i)
                {
                    unpreferred = DuplicateFilterOptions.UnPreferresUsers[i];
                }
                dgvUsers.Rows.Add(new object[] { preferred, unpreferred });
            }
        }
        #endregion
    }
}
