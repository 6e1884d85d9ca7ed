/*
 * Manages the forbidden-characters list and the regex fields of the QA configuration page, and
 * exchanges text with a shared regex assistant dialog. Each regex button handler stores its field
 * in lastFocusedRegexField and opens the assistant with a regex box plus an optional replacement
 * box, chosen from the warning-type combo box. When the assistant inserts text,
 * OnRegexAssistantInsertAction reads that stored field and the current combo state to route
 * texts[0] and texts[1] back to the matching pair of boxes. Updates are queued through
 * InvokeHelper.AsyncInvoke.
 */
#region

using System;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.CommonControls.RegexAssistant;

#endregion

namespace RentaZo.QA {
    public partial class QAConfigPage : UserControl {

        /// <summary>
        /// Builds lowercase hex by taking num % 16 and prepending each digit, so digits come out
        /// least significant first. For example, 255 gives 15 ("f"), then 15 gives "ff", then num
        /// is 0 and the loop stops. Zero or negative input skips the loop and returns an empty
        /// string, not "0".
        /// </summary>
        private string ToHex(int num) {
            string hex = "";
            while (num > 0) {
                int h = num % 16;
                num = num / 16;
                switch (h) {
                    case 15:
                        hex = "f" + hex;
                        break;
                    case 14:
                        hex = "e" + hex;
                        break;
                    case 13:
                        hex = "d" + hex;
                        break;
                    case 12:
                        hex = "c" + hex;
                        break;
                    case 11:
                        hex = "b" + hex;
                        break;
                    case 10:
                        hex = "a" + hex;
                        break;
                    default:
                        // Values 0 to 9 become digits through int-to-string concatenation.
                        hex = h + hex;
                        break;
                }
            }
            return hex;
        }
        /// <summary>
        /// Keeps the first occurrence of each character and preserves order, so "abca" becomes
        /// "abc".
        /// </summary>
        private static string RemoveDuplicateChars(string key) {
            string seenChars = "";
            string returnValue = "";
            foreach (char ch in key) {
                if (seenChars.IndexOf(ch) == -1) {
                    seenChars += ch;
                    returnValue += ch;
                }
            }
            return returnValue;
        }

        private void btnAddForbiddenChar_Click(object sender, EventArgs e) {
            // Only exactly one character is appended. Empty or longer input is ignored, and
            // duplicates already in the list are not checked here.
            if (textCharacter.Text.Length == 1) {
                tbForbiddenChars.Text += textCharacter.Text;
            }
        }

        private void textCharacter_KeyDown(object sender, KeyEventArgs e) {
            // Clearing on KeyDown runs before the keystroke's character is inserted, so the box
            // ends up holding only the latest typed character.
            textCharacter.Text = "";
        }
        private void rbCheckNonTrans_CheckedChanged(object sender, EventArgs e) {
            dataChanged();
        }

        /// <summary>
        /// Casts the combo index straight to RegexMatchType, so the combo item order must match the
        /// enum values. When true, the target box acts as the replacement paired with the source
        /// regex.
        /// </summary>
        private bool IsRegexReplacement
            => !RegexMatchRuleOptionsHelper.IsWarningTypeTargetRegex((RegexMatchRuleOptions.RegexMatchType)cbRegexWarningTypes.SelectedIndex);

        /// <summary>
        /// Requires a non-zero warning type and an enabled correction box.
        /// </summary>
        private bool SourceRegexInReplaceMode => cbRegexWarningTypes.SelectedIndex != 0 && tbRegexCorrection.Enabled;

        private void tbSourceRegex_RegexButtonClicked(object sender, EventArgs e) {
            // Recorded so the later insert callback knows which boxes the dialog was opened for.
            this.lastFocusedRegexField = this.tbSourceRegex;
            if (IsRegexReplacement) {
                ShowRegexAssistant(tbSourceRegex, tbTargetRegexOrReplacement);
            } else {
                ShowRegexAssistant(tbSourceRegex, SourceRegexInReplaceMode ? tbRegexCorrection : null);
            }
        }

        private void tbTargetRegexOrReplacement_RegexButtonClicked(object sender, EventArgs e) {
            this.lastFocusedRegexField = this.tbTargetRegexOrReplacement;
            if (IsRegexReplacement) {
                ShowRegexAssistant(tbSourceRegex, tbTargetRegexOrReplacement);
            } else {
                var replaceTextBox = tbRegexCorrection.Enabled ? tbRegexCorrection : null;
                ShowRegexAssistant(tbTargetRegexOrReplacement, replaceTextBox);
            }
        }

        private void tbRegexCorrection_RegexButtonClicked(object sender, EventArgs e) {
            this.lastFocusedRegexField = this.tbRegexCorrection;
            // Warning type index 4 pairs the correction box with the source regex; every other
            // index pairs it with the target box.
            var targetTbx = cbRegexWarningTypes.SelectedIndex == 4 ? tbSourceRegex : tbTargetRegexOrReplacement;
            ShowRegexAssistant(targetTbx, tbRegexCorrection);
        }

        private void ShowRegexAssistant(RegexSupportedTextBox tbRegex, RegexSupportedTextBox tbReplacement = null) {
            // Passes null as the replacement text when no replacement box applies.
            RegexAssistantDialogService.Instance.ShowWithOwner(tbRegex.Text, tbReplacement?.Text);
        }

        /// <summary>
        /// texts[0] goes to the regex box and texts[1] to its replacement, and a null texts[1]
        /// leaves the replacement untouched. The branch conditions are evaluated again at insert
        /// time, so changing the combo after opening the dialog changes where text lands. The code
        /// indexes texts[1] without a length check, so the array needs at least two entries.
        /// </summary>
        private void OnRegexAssistantInsertAction(string[] texts) {
            InvokeHelper.AsyncInvoke(this, () => {
                if (this.lastFocusedRegexField == this.tbSourceRegex) {
                    if (IsRegexReplacement) {
                        tbSourceRegex.SetTextIfNotDisabled(texts[0]);
                        if (texts[1] != null) {
                            tbTargetRegexOrReplacement.SetTextIfNotDisabled(texts[1]);
                        }
                    } else {
                        tbSourceRegex.SetTextIfNotDisabled(texts[0]);
                        var replaceTextBox = SourceRegexInReplaceMode ? tbRegexCorrection : null;
                        if (replaceTextBox != null && texts[1] != null) {
                            replaceTextBox.SetTextIfNotDisabled(texts[1]);
                        }
                    }
                } else if (this.lastFocusedRegexField == this.tbTargetRegexOrReplacement) {
                    if (IsRegexReplacement) {
                        tbSourceRegex.SetTextIfNotDisabled(texts[0]);
                        if (texts[1] != null) {
                            tbTargetRegexOrReplacement.SetTextIfNotDisabled(texts[1]);
                        }
                    } else {
                        tbTargetRegexOrReplacement.SetTextIfNotDisabled(texts[0]);
                        var replaceTextBox = tbRegexCorrection.Enabled ? tbRegexCorrection : null;
                        if (replaceTextBox != null && texts[1] != null) {
                            replaceTextBox.SetTextIfNotDisabled(texts[1]);
                        }
                    }
                } else if (this.lastFocusedRegexField == this.tbRegexCorrection) {
                    var targetTextBox = cbRegexWarningTypes.SelectedIndex == 4 ? tbSourceRegex : tbTargetRegexOrReplacement;
                    targetTextBox.SetTextIfNotDisabled(texts[0]);
                    if (texts[1] != null) {
                        tbRegexCorrection.SetTextIfNotDisabled(texts[1]);
                    }
                }
            });
        }

        private void OnRegexAssistantActivatedAction() {
            InvokeHelper.AsyncInvoke(this, () => {
                // Runs only when the source regex box is hidden, and then clears the dialog's
                // insert location.
                if (!tbSourceRegex.Visible) {
                    RegexAssistantDialogService.Instance.ClearInsertLocation(null);
                }
            });
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
                // The font is released only on the disposing path, and only when components is
                // non-null.
                if (defaultDgvNumberFont != null) {
                    defaultDgvNumberFont.Dispose();
                }
            }
            base.Dispose(disposing);
        }

    }
}
