/*
 * Keeps a QA settings control in step with its qaConfiguration object for several checks:
 * per-language punctuation overrides, number format previews and filtering, pixel length rules,
 * regex match rules, tag whitespace options and a code point to character entry pair. Most edits
 * copy a configuration array into a List, change the list and assign a new array back, then
 * rebuild or patch the matching grid or tree so that row and node order follows array order. Row
 * and node positions are later turned back into array indexes or rule objects, so the two must
 * stay in step. Most edits end by calling dataChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.QA.Checkers;
using System.Globalization;
using RentaZo.CommonControls;
using RentaZo.CommonControls.RegexAssistant;
using RentaZo.Common.Framework;
using RentaZo.Languages;

namespace RentaZo.QA
{
    public partial class QAConfigPage : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Write-only property with no getter; the language codes go straight to the punctuation
        /// language list, which drives the punctuation grid below.
        /// </summary>
        public string[] Languages
        {
            set
            {
                punctLanguageList.Initialize(value, false);
            }
        }

        /// <summary>
        /// Builds a fixed sample from the chosen symbols, with the negative sign first, two digits,
        /// the large group delimiter, three digits, the decimal symbol and two digits; for '-', ','
        /// and '.' it gives "-12,345.67".
        /// </summary>
        private string createNumberPreview(NumberFormatOptions options)
        {
            // A '\0' delimiter means no grouping, so it adds nothing and the same options give
            // "-12345.67".
            var t = options.GroupDelimiterLarge == '\0' ? "" : options.GroupDelimiterLarge.ToString();
            var st = options.DecimalSymbol.ToString();
            var mi = options.NegativeSign.ToString();
            var sample = mi + "12" + t + "345" + st + "67";
            return sample;
        }

        private NumberFormatOptions getFormatOverrideForLang(string langCode)
        {
            // LastOrDefault means that when several overrides share a language code, the one added
            // last wins.
            NumberFormatOptions formatOptions = qaConfiguration.NumberFormatOverrides.LastOrDefault(item => item.LangCode == langCode);
            if (formatOptions == null)
            {
                // With no stored override the language's defaults are returned, so callers always
                // get options for any code they pass.
                formatOptions = NumberFormatOptions.GetDefaultNumberFormatOptions(langCode);
            }
            return formatOptions;
        }

        private void filterNumberFormats()
        {
            // An empty source is left bound as it is and the filter is not applied.
            if (numberFormatGridSource.Count == 0)
            {
                return;
            }

            if (string.IsNullOrEmpty(LanguageFilterTextBox.Text))
            {
                NumberFormatListDataGridView.DataSource = numberFormatGridSource;
            }
            else
            {
                // Keeps languages whose name starts with the filter text, ignoring case; ToList
                // binds a new list, so later changes to the source don't show until this runs
                // again.
                NumberFormatListDataGridView.DataSource = numberFormatGridSource.Where(item => item.LanguageName.StartsWith(LanguageFilterTextBox.Text, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }

        /// <summary>
        /// Fills the punctuation grid for the selected language, from its stored override if there
        /// is one and otherwise from that language's defaults.
        /// </summary>
        private void refreshPunctuationOverridesInGrid()
        {
            if (punctLanguageList.SelectedLanguage == null)
            {
                dgvPunctionOverrides.Rows.Clear();
                return;
            }

            dgvPunctionOverrides.Rows.Clear();

            QAPunctuationMark[] punctMarks = null;
            // Only the first override whose code matches is used.
            foreach (PunctuationOptions puncOpts in qaConfiguration.PunctuationOverrides)
            {
                if (puncOpts.LangCode == punctLanguageList.SelectedLanguage.LangCode)
                {
                    punctMarks = puncOpts.PunctuationMarks;
                    break;
                }
            }

            if(punctMarks == null) // try looking for corresponding default punct marks
            {
                PunctuationOptions lastChanceOptions = PunctuationOptions.GetLangSpecificDefaultPunctuationOptions(punctLanguageList.SelectedLanguage.LangCode);
                punctMarks = lastChanceOptions.PunctuationMarks;
            }

            if (punctMarks != null)
            {
                foreach (QAPunctuationMark punct in punctMarks)
                {
                    // Columns 0 to 3 hold display text; column 4 holds the mark object itself,
                    // which the edit and delete methods read back from the selected row.
                    object[] row = new object[5];
                    row[0] = punct.Mark.ToString();
                    row[1] = localizeString(punct.MarkType.ToString());
                    row[2] = localizeString(punct.SpaceBefore.ToString());
                    row[3] = localizeString(punct.SpaceAfter.ToString());
                    row[4] = punct;
                    dgvPunctionOverrides.Rows.Add(row);
                }
            }
        }

        private void editPunctuationOverride()
        {
            // Needs a selected row; the mark is read from the hidden fifth cell that
            // refreshPunctuationOverridesInGrid stores.
            QAPunctuationMark selectedPunct = dgvPunctionOverrides.SelectedRows[0].Cells[4].Value as QAPunctuationMark;

            // ToList copies only the list; its elements are the stored option objects, so changing
            // an element found here changes the stored override.
            List<PunctuationOptions> puncOptionsList = qaConfiguration.PunctuationOverrides.ToList();

            using (QAPunctuationMarksForm dlg = new QAPunctuationMarksForm(selectedPunct))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    QAPunctuationMark newPunct = dlg.PunctMark;
                    // An OK with an unchanged mark returns before any override is created or
                    // dataChanged is called.
                    if (newPunct.IsSameMark(selectedPunct)) { return; }

                    PunctuationOptions puncOptionsForLang = puncOptionsList.Find(options => options.LangCode == punctLanguageList.SelectedLanguage.LangCode);

                    if (puncOptionsForLang == null)
                    {
                        // With no override yet, the language's default set is added as a new
                        // override, so the edit applies to a full copy of the defaults rather than
                        // to an empty set.
                        puncOptionsForLang = PunctuationOptions.GetLangSpecificDefaultPunctuationOptions(punctLanguageList.SelectedLanguage.LangCode);
                        puncOptionsList.Add(puncOptionsForLang);
                    }

                    // Finds the old mark by IsSameMark; when it is not found, the marks stay as
                    // they are but the override added above is still saved.
                    int index = puncOptionsForLang.PunctuationMarks.ToList().FindIndex(item => item.IsSameMark(selectedPunct));
                    QAPunctuationMark[] newMarks = puncOptionsForLang.PunctuationMarks;
                    if (index != -1)
                    {
                        // The new mark is written into the array returned by PunctuationMarks,
                        // then the array is assigned back.
                        newMarks[index] = newPunct;
                    }

                    puncOptionsForLang.PunctuationMarks = newMarks;
                    qaConfiguration.PunctuationOverrides = puncOptionsList.ToArray();

                    dataChanged();
                }
            }
        }

        private void deletePunctuationOverride()
        {
            // Needs a selected row in the punctuation grid and a selected language.
            dataChanged();

            QAPunctuationMark selectedPunct = dgvPunctionOverrides.SelectedRows[0].Cells[4].Value as QAPunctuationMark;

            List<PunctuationOptions> overrides = qaConfiguration.PunctuationOverrides.ToList();

            PunctuationOptions langOptions = overrides.Find(options => options.LangCode == punctLanguageList.SelectedLanguage.LangCode);

            if(langOptions == null)
            {
                langOptions = PunctuationOptions.GetLangSpecificDefaultPunctuationOptions(punctLanguageList.SelectedLanguage.LangCode);
                // The shown row came from the defaults, so the mark is looked up again in this new
                // default copy and Remove is given an element of the list it removes from.
                selectedPunct = langOptions.PunctuationMarks.ToList().Find(item => item.IsSameMark(selectedPunct));
                overrides.Add(langOptions);
            }

            List<QAPunctuationMark> puncMarksForLang = langOptions.PunctuationMarks.ToList();

            puncMarksForLang.Remove(selectedPunct);
            langOptions.PunctuationMarks = puncMarksForLang.ToArray();

            // An override left with no marks is dropped, so the next refresh falls back to the
            // language's defaults.
            if (langOptions.PunctuationMarksCount == 0)
            {
                overrides.Remove(langOptions);
            }

            qaConfiguration.PunctuationOverrides = overrides.ToArray();
        }

        private void addPunctuationOverride()
        {
            using (QAPunctuationMarksForm dlg = new QAPunctuationMarksForm())
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    dataChanged();

                    List<PunctuationOptions> puncOptionsList = qaConfiguration.PunctuationOverrides.ToList();

                    PunctuationOptions langOptions = puncOptionsList.Find(options => options.LangCode == punctLanguageList.SelectedLanguage.LangCode);

                    if (langOptions == null)
                    {
                        // Seeding from the defaults makes the new mark join the default set
                        // instead of being the language's only mark.
                        langOptions = PunctuationOptions.GetLangSpecificDefaultPunctuationOptions(punctLanguageList.SelectedLanguage.LangCode);
                        puncOptionsList.Add(langOptions);
                    }

                    List<QAPunctuationMark> puncMarksForLang = langOptions.PunctuationMarks.ToList();
                    // The mark is appended with no duplicate check.
                    puncMarksForLang.Add(dlg.PunctMark);
                    langOptions.PunctuationMarks = puncMarksForLang.ToArray();

                    qaConfiguration.PunctuationOverrides = puncOptionsList.ToArray();

                    dataChanged();
                }
            }
        }

        private void copyDefaultLanguagePunctuation()
        {
            if (punctLanguageList.SelectedLanguage == null)
            {
                // Without a selected language a warning is shown and nothing changes.
                MessageBox.Show(this, RentaZoResourceManager.Instance.GetQAString("QA.Numbers.Custom.NoLanguage"), RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption"));
                return;
            }

            PunctuationOptions langOptions = qaConfiguration.PunctuationOverrides.ToList().Find(item => item.LangCode == punctLanguageList.SelectedLanguage.LangCode);

            // Confirmation is asked only when an existing override already has more than 10 marks;
            // a No leaves everything unchanged.
            if (langOptions != null && langOptions.PunctuationMarksCount > 10)
            {
                DialogResult answer = MessageBox.Show(this, RentaZoResourceManager.Instance.GetQAString("QA.Punctuation.SurelyCopy"), RentaZoResourceManager.Instance.GetString("MessageBox.Warning.Caption"), MessageBoxButtons.YesNo);
                if (answer == DialogResult.No)
                {
                    return;
                }
            }

            if (langOptions == null)
            {
                // Unlike add and edit, a missing override starts empty here, not seeded with the
                // language's defaults.
                langOptions = new PunctuationOptions();
                langOptions.LangCode = punctLanguageList.SelectedLanguage.LangCode;
                List<PunctuationOptions> puncOptionsList = qaConfiguration.PunctuationOverrides.ToList();
                puncOptionsList.Add(langOptions);
                qaConfiguration.PunctuationOverrides = puncOptionsList.ToArray();
            }

            IList<RentaZo.Languages.PunctuationMark> defaultMarks = LanguageData.GetDefaultPunctuationMarks();
            // With no default marks the method returns without calling dataChanged.
            if (defaultMarks == null || defaultMarks.Count == 0)
            {
                return;
            }

            List<QAPunctuationMark> puncMarksForLang = langOptions.PunctuationMarks.ToList();
            // The general default marks from LanguageData are converted to QA marks and appended
            // after the current ones, not put in their place.
            puncMarksForLang.AddRange(defaultMarks.Select(mark => new QAPunctuationMark(mark.Mark, mark.MarkType, mark.SpaceBefore, mark.SpaceAfter)));
            langOptions.PunctuationMarks = puncMarksForLang.ToArray();

            dataChanged();
        }

        /// <summary>
        /// A position of -1 appends the rule; any other value inserts it at that index in the rule
        /// array.
        /// </summary>
        private void addPixelLengthRule(string regex, string fontFace, PixelLengthRuleOptions.FontStyle fontStyle, string fontSize, PixelLengthRuleOptions.SizeUnit fontSizeUnit, string lengthLimit, PixelLengthRuleOptions.SizeUnit lengthLimitUnit, int position = -1)
        {
            PixelLengthRuleOptions newRule = new PixelLengthRuleOptions{ Regex = regex, FontFace = fontFace, Style = fontStyle, FontSize = fontSize, FontSizeUnit = fontSizeUnit ,LengthLimit = lengthLimit, LengthLimitUnit = lengthLimitUnit};
            foreach (PixelLengthRuleOptions rule in qaConfiguration.PixelLengthChecker_Rules)
            {
                // A rule that Equals an existing one is dropped with no message and no change.
                if (rule.Equals(newRule))
                {
                    return;
                }
            }

            var newRules = new List<PixelLengthRuleOptions>(qaConfiguration.PixelLengthChecker_Rules);
            if (position == -1)
            {
                newRules.Add(newRule);
            }
            else
            {
                newRules.Insert(position, newRule);
            }
            qaConfiguration.PixelLengthChecker_Rules = newRules.ToArray();

            string fs = PixelLengthHelper.FontStyle2String(fontStyle);
            string fsu = PixelLengthHelper.SizeUnit2String(fontSizeUnit);
            string llu = PixelLengthHelper.SizeUnit2String(lengthLimitUnit);

            // The column order here is regex, font face, size, size unit, style, limit, limit
            // unit; getSelectedRule reads cells back in the same order.
            object[] entry = { regex, fontFace, fontSize, fsu, fs, lengthLimit, llu };
            dgvPixelBasedLengthCheckRules.Rows.Add(entry);

            // The rebuild clears the grid and refills it from the rule array, so the grid shows
            // the inserted position and not just the row added above.
            refreshPixelLengthRulesInGrid();
        }

        /// <summary>
        /// Needs a selected row; any stored rule that Equals the one rebuilt from that row is left
        /// out of the new array.
        /// </summary>
        private void deletePixelLengthRule()
        {
            dataChanged();
            List<PixelLengthRuleOptions> temp = new List<PixelLengthRuleOptions>();

            foreach (PixelLengthRuleOptions rule in qaConfiguration.PixelLengthChecker_Rules)
            {
                PixelLengthRuleOptions current = getSelectedRule();

                if (!rule.Equals(current))
                {
                    temp.Add(rule);
                }
            }

            qaConfiguration.PixelLengthChecker_Rules = temp.ToArray();
            refreshPixelLengthRulesInGrid();
        }

        /// <summary>
        /// Rows are rebuilt from the configuration in array order, using the same column layout as
        /// addPixelLengthRule.
        /// </summary>
        private void refreshPixelLengthRulesInGrid()
        {
            dgvPixelBasedLengthCheckRules.Rows.Clear();

            foreach (PixelLengthRuleOptions rule in qaConfiguration.PixelLengthChecker_Rules)
            {
                string regex = rule.Regex;
                string fontFace = rule.FontFace;
                string fontSize = rule.FontSize;
                string fsu = PixelLengthHelper.SizeUnit2String(rule.FontSizeUnit);
                string fs = PixelLengthHelper.FontStyle2String(rule.Style);
                string lengthLimit = rule.LengthLimit;
                string llu = PixelLengthHelper.SizeUnit2String(rule.LengthLimitUnit);

                object[] entry = { regex, fontFace, fontSize, fsu, fs, lengthLimit, llu };
                dgvPixelBasedLengthCheckRules.Rows.Add(entry);
            }

            refreshSeverityVisibility();
        }

        /// <summary>
        /// Rebuilds a rule from the selected row's cell text through the String2 helpers, so
        /// deletion depends on this round trip giving a rule that Equals the stored one.
        /// </summary>
        private PixelLengthRuleOptions getSelectedRule()
        {
            return new PixelLengthRuleOptions
            {
                Regex = dgvPixelBasedLengthCheckRules.SelectedRows[0].Cells[0].Value.ToString(),
                FontFace = dgvPixelBasedLengthCheckRules.SelectedRows[0].Cells[1].Value.ToString(),
                FontSize = dgvPixelBasedLengthCheckRules.SelectedRows[0].Cells[2].Value.ToString(),
                FontSizeUnit = PixelLengthHelper.String2SizeUnit(dgvPixelBasedLengthCheckRules.SelectedRows[0].Cells[3].Value.ToString()),
                Style = PixelLengthHelper.String2FontStyle(dgvPixelBasedLengthCheckRules.SelectedRows[0].Cells[4].Value.ToString()),
                LengthLimit = dgvPixelBasedLengthCheckRules.SelectedRows[0].Cells[5].Value.ToString(),
                LengthLimitUnit = PixelLengthHelper.String2SizeUnit(dgvPixelBasedLengthCheckRules.SelectedRows[0].Cells[6].Value.ToString()),
            };
        }

        private void cbTagsAsWhiteSpace_CheckedChanged(object sender, EventArgs e)
        {
            // The tag list box is editable only while tags count as whitespace.
            this.txtTagSpaces.ReadOnly = this.cbTagsAsWhiteSpace.Checked == false;
            dataChanged();
        }

        private void cbSpaceTagsMatchSource_CheckedChanged(object sender, EventArgs e)
        {
            // The intelligent option can be used only while spacing around tags must match the
            // source.
            this.cbSpaceTagsIntelligent.Enabled = this.cbSpaceTagsMatchSource.Checked == true;
            refreshSeverityVisibility();
            dataChanged();
        }

        /// <summary>
        /// Splits tag text into bare tag names: '&lt;' and '/' are dropped, and '&gt;' or a space
        /// ends a name; "&lt;b&gt; &lt;i/&gt;br" gives "b", "i" and "br".
        /// </summary>
        private List<string> splitWSTags(string tagtext)
        {
            List<string> result = new List<string>();
            if (string.IsNullOrEmpty(tagtext))
            {
                // Null or empty text gives an empty list.
                return result;
            }
            StringBuilder sb = new StringBuilder();
            string text = tagtext;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '>' || c == ' ')
                {
                    // Runs of separators add no empty names.
                    if (sb.Length > 0)
                    {
                        result.Add(sb.ToString());
                    }
                    sb.Clear();
                }
                else if (c != '<' && c != '/')
                {
                    sb.Append(c);
                }
            }
            if (sb.Length > 0)
            {
                result.Add(sb.ToString());
            }
            return result;
        }

        /// <summary>
        /// Joins names with single spaces, so the names above give "b i br"; splitWSTags turns that
        /// back into the same list.
        /// </summary>
        private string glueWSTags(List<string> tags)
        {
            StringBuilder sb = new StringBuilder();
            if (tags == null || tags.Count == 0)
            {
                return "";
            }
            foreach (string tag in tags)
            {
                sb.Append(tag);
                sb.Append(" ");
            }
            // Drops the trailing space left by the loop; the empty case returned earlier, so there
            // is always one to drop.
            sb.Remove(sb.Length - 1, 1);
            return sb.ToString();
        }

        /// <summary>
        /// Whether the tags help tooltip is showing; each click on the help icon flips it and shows
        /// or hides the tooltip.
        /// </summary>
        private bool spaceAroundTagsHelpShown;

        private void pbSpaceAroundTagsHelp_Click(object sender, EventArgs e)
        {
            if (this.spaceAroundTagsHelpShown)
            {
                this.toolTip.Hide(pbSpaceAroundTagsHelp);
                this.spaceAroundTagsHelpShown = false;
            }
            else
            {
                // The tooltip is placed below the icon by adding the icon's height to its Y
                // position.
                this.toolTip.Show(RentaZoResourceManager.Instance.GetString("QAInlineTags.SpaceAroundTags.Tooltip"), pbSpaceAroundTagsHelp, pbSpaceAroundTagsHelp.Location.X, pbSpaceAroundTagsHelp.Location.Y + pbSpaceAroundTagsHelp.Height);
                this.spaceAroundTagsHelpShown = true;
            }
        }

        private void cbRegexWarningTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An index of -1, as after the selection is cleared, is ignored.
            if (cbRegexWarningTypes.SelectedIndex < 0)
            {
                return;
            }

            // The combo index is cast straight to the enum, so the combo's item order must match
            // the enum's order.
            var warningType = (RegexMatchRuleOptions.RegexMatchType) cbRegexWarningTypes.SelectedIndex;

            // The label names the second field either a target regex or a replacement, depending
            // on the warning type.
            this.lblTargetRegexOrReplacement.Text = (RegexMatchRuleOptionsHelper.IsWarningTypeTargetRegex(warningType)) ?
                RentaZoResourceManager.Instance.GetString("QA.RegexMatch.TargetRegex") : RentaZoResourceManager.Instance.GetString("QA.RegexMatch.Replacement");

            if (warningType != RegexMatchRuleOptions.RegexMatchType.TargetPatternBadRule)
            {
                this.tbSourceRegex.Enabled = true;
            }
            else
            {
                // A target-pattern-only rule has no source regex, so the box is emptied as well as
                // disabled and an old value is not saved with the rule.
                this.tbSourceRegex.Text = string.Empty;
                this.tbSourceRegex.Enabled = false;
            }

            if (RegexMatchRuleOptionsHelper.IsWarningCorrectionEnabled(warningType))
            {
                this.tbRegexCorrection.Enabled = true;
            }
            else
            {
                // Correction text is cleared when the type allows no correction, for the same
                // reason.
                this.tbRegexCorrection.Text = string.Empty;
                this.tbRegexCorrection.Enabled = false;
            }

            RegexAssistantDialogService.Instance.ClearInsertLocation();
        }

        private void btnAddRegexRule_Click(object sender, EventArgs e)
        {
            // The rule is built from the editor fields as they stand, with the warning type taken
            // from the combo index.
            RegexMatchRuleOptions rule = new RegexMatchRuleOptions()
            {
                WarningType = (RegexMatchRuleOptions.RegexMatchType)cbRegexWarningTypes.SelectedIndex,
                SourceRegex = this.tbSourceRegex.Text,
                TargetRegexOrReplacement = this.tbTargetRegexOrReplacement.Text,
                Correction = this.tbRegexCorrection.Text,
                Description = this.tbRegexDescription.Text,
                TagsExpanded = this.cbRegexExpandedTags.Checked
            };

            foreach (RegexMatchRuleOptions oldRule in qaConfiguration.RegexMatchRules)
            {
                // An identical rule is ignored, with no dataChanged call.
                if(oldRule.Equals(rule))
                {
                    return;
                }
            }

            this.addRegexRule(rule);
            this.dataChanged();
        }

        private void btnUpdateRegexRule_Click(object sender, EventArgs e)
        {
            int selectedIndex = getSelectedRegexRuleIndex();

            if (selectedIndex == -1)
            {
                return;
            }

            // The stored rule object is changed in place; removing it and adding it back at the
            // same index rebuilds its tree node so the node shows the new values.
            RegexMatchRuleOptions newRule = qaConfiguration.RegexMatchRules[selectedIndex];
            newRule.WarningType = (RegexMatchRuleOptions.RegexMatchType) this.cbRegexWarningTypes.SelectedIndex;
            newRule.SourceRegex = this.tbSourceRegex.Text;
            newRule.TargetRegexOrReplacement = this.tbTargetRegexOrReplacement.Text;
            newRule.Correction = this.tbRegexCorrection.Text;
            newRule.Description = this.tbRegexDescription.Text;
            newRule.TagsExpanded = this.cbRegexExpandedTags.Checked;

            this.removeRegexRuleAt(selectedIndex);
            this.addRegexRule(newRule, selectedIndex);

            this.dataChanged();
        }

        private void btnDeleteRegexRule_Click(object sender, EventArgs e)
        {
            int selectedIndex = getSelectedRegexRuleIndex();

            if (selectedIndex == -1)
            {
                return;
            }

            this.removeRegexRuleAt(selectedIndex);
            this.dataChanged();
        }

        private void btnClearAllRegexRules_Click(object sender, EventArgs e)
        {
            // Leaves the configuration with an empty rule array, and the tree is cleared with it.
            var regexRules = new List<RegexMatchRuleOptions>(qaConfiguration.RegexMatchRules);
            regexRules.Clear();
            qaConfiguration.RegexMatchRules = regexRules.ToArray();

            tvRegexRules.Nodes.Clear();

            this.dataChanged();
        }

        private void tvRegexRules_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Remembers the chosen index as the fallback getSelectedRegexRuleIndex uses when the
            // tree's selection has no valid index.
            int selectedIndex = getSelectedRegexRuleIndex(e);
            if (selectedIndex == -1)
            {
                return;
            }

            this.selectedRegexRuleIndex = selectedIndex;

            RegexMatchRuleOptions rule = qaConfiguration.RegexMatchRules[selectedIndex];
            // The warning type is set before the texts, so if this raises the combo's change
            // handler, its clearing of disabled boxes comes before the rule's texts are loaded.
            this.cbRegexWarningTypes.SelectedIndex = (int)rule.WarningType;
            this.tbSourceRegex.Text = rule.SourceRegex;
            this.tbTargetRegexOrReplacement.Text = rule.TargetRegexOrReplacement;
            this.tbRegexCorrection.Text = rule.Correction;
            this.tbRegexDescription.Text = rule.Description;
            this.cbRegexExpandedTags.Checked = rule.TagsExpanded;
        }

        /// <summary>
        /// Top-level nodes stand for rules in array order; a child node maps to its parent, so a
        /// child of the third rule node gives 2.
        /// </summary>
        private int getSelectedRegexRuleIndex(TreeViewEventArgs e = null)
        {
            TreeNode selectedNode = (e != null) ? e.Node : this.tvRegexRules.SelectedNode;
            if (selectedNode == null)
            {
                return -1;
            }

            int index = -1;
            if (selectedNode.Parent != null)
            {
                index = selectedNode.Parent.Index;
            }
            else
            {
                index = selectedNode.Index;
            }

            // An out-of-range index gives -1 when called from a tree event, otherwise the last
            // remembered index.
            if (index < 0 || index > qaConfiguration.RegexMatchRules.Length - 1)
            {
                if(e != null)
                {
                    return -1;
                }
                else
                {
                    return this.selectedRegexRuleIndex;
                }
                
            }

            return index;
        }

        private void addRegexRule(RegexMatchRuleOptions rule, int index = -1)
        {
            var newRules = new List<RegexMatchRuleOptions>(qaConfiguration.RegexMatchRules);
            // The selection is cleared before the rules change so that the selection made below
            // picks a node that already matches the new array.
            tvRegexRules.SelectedNode = null;

            if (index == -1)
            {
                newRules.Add(rule);
                qaConfiguration.RegexMatchRules = newRules.ToArray();

                tvRegexRules.Nodes.Add(createRegexMatchRuleNode(rule));
                // Selecting the new node, which TreeView reports through AfterSelect, loads the
                // rule into the editors and records its index.
                tvRegexRules.SelectedNode = this.tvRegexRules.Nodes[this.tvRegexRules.Nodes.Count - 1];
            }
            else
            {
                // The rule goes to the same index in the array and in the tree, keeping both in
                // step.
                newRules.Insert(index, rule);
                qaConfiguration.RegexMatchRules = newRules.ToArray();

                tvRegexRules.Nodes.Insert(index, createRegexMatchRuleNode(rule));
                tvRegexRules.SelectedNode = this.tvRegexRules.Nodes[index];
            }

            this.tvRegexRules.SelectedNode.Expand();
        }

        /// <summary>
        /// Index must be valid for both the rule array and the tree's top-level nodes, which match
        /// one to one.
        /// </summary>
        private void removeRegexRuleAt(int index)
        {
            var newRules = new List<RegexMatchRuleOptions>(qaConfiguration.RegexMatchRules);
            newRules.RemoveAt(index);
            qaConfiguration.RegexMatchRules = newRules.ToArray();

            this.tvRegexRules.Nodes.RemoveAt(index);
        }

        private void multiLineTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox multiLineTextBox = sender as TextBox;
            // Gives text boxes Ctrl+A select-all; senders that are not TextBox controls are
            // ignored.
            if (e.Control && e.KeyCode == Keys.A && multiLineTextBox != null)
            {
                multiLineTextBox.SelectAll();
            }
        }

        /// <summary>
        /// Maps spacing option and mark type names to localized resource strings; any other name is
        /// returned unchanged.
        /// </summary>
        private string localizeString(string stringToLoc)
        {
            if (stringToLoc == "NoRestriction")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctSpacingOptions.NoRestriction");
            }
            else if (stringToLoc == "RequiredNormal")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctSpacingOptions.SpaceRequired");
            }
            else if (stringToLoc == "RequiredNonBreaking")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctSpacingOptions.NBSpaceRequired");
            }
            else if (stringToLoc == "NoSpaceAllowed")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctSpacingOptions.SpaceNotAllowed");
            }
            else if (stringToLoc == "LeftQuote")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctuationTypes.LeftQM");
            }
            else if (stringToLoc == "RightQuote")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctuationTypes.RightQM");
            }
            else if (stringToLoc == "LeftBracket")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctuationTypes.LeftBracket");
            }
            else if (stringToLoc == "RightBracket")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctuationTypes.RightBracket");
            }
            else if (stringToLoc == "NeutralQuote")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctuationTypes.NeutralQM");
            }
            else if (stringToLoc == "Separator")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctuationTypes.Separator");
            }
            else if (stringToLoc == "Ellipsis")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctuationTypes.Ellipsis");
            }
            else if (stringToLoc == "Period")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctuationTypes.Period");
            }
            else if (stringToLoc == "Dash")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctuationTypes.Dash");
            }
            else if (stringToLoc == "Hyphen")
            {
                return RentaZoResourceManager.Instance.GetQAString("QA.PunctuationTypes.Hyphen");
            }

            return stringToLoc;
        }

        // textbox type timer to avoid hard values processing
        private void textUnicodeTimer_Tick(object sender, EventArgs e)
        {
            // Stopping makes each pause in typing convert only once; textUnicode_TextChanged
            // starts the timer again.
            this.textUnicodeTimer.Stop();

            int unicodeValue = GetCodeFromUncodeTextBox(textUnicode.Text);
            if (unicodeValue > 0)
            {
                // Codes up to 0xFFFF are cast to a single char and codes up to 0x10FFFF go through
                // ConvertFromUtf32; "x41" gives 65 and the character "A".
                string codeText = unicodeValue <= 0xFFFF ? ((Char)unicodeValue).ToString() : (unicodeValue <= 0x10FFFF ? Char.ConvertFromUtf32(unicodeValue) : "");
                // A code for a character that cannot be shown, or beyond the last code point, clears both boxes.
                if (codeText.Length > 0 && (Char.IsLetter(codeText, 0) || Char.IsNumber(codeText, 0) || Char.IsPunctuation(codeText, 0) || Char.IsSymbol(codeText, 0) || Char.IsWhiteSpace(codeText, 0)))
                {
                    textCharacter.Text = codeText;
                }
                else
                {
                    textCharacter.Text = "";
                    textUnicode.Text = "";
                }
            }
            else
            {
                // Zero or a negative code, including -1 from a failed parse, clears only the
                // character box.
                textCharacter.Text = "";
            }
        }

        private void textUnicode_TextChanged(object sender, EventArgs e)
        {
            // Restarting on each keystroke delays conversion until typing pauses for the timer's
            // interval.
            this.textUnicodeTimer.Stop();
            this.textUnicodeTimer.Start();
        }

        /// <summary>
        /// Parses the code box: "x" or "X" followed by hex, as "x1F600" for 128512, or a decimal
        /// number starting with a digit, as "65"; empty text gives -1 with no message.
        /// </summary>
        private int GetCodeFromUncodeTextBox(string text)
        {
            int code = -1;
            if (text.Length > 0)
            {
                // HEX formated value
                if (Char.ToUpper(text[0], CultureInfo.InvariantCulture) == 'X' && text.Length > 1)
                {
                    try
                    {
                        // TryParse failure is thrown and caught just below so that every bad value
                        // ends in the same error box and -1.
                        Boolean isCode = int.TryParse(text.Substring(1).Trim(), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code);
                        if (!isCode)
                        {
                            throw new ArgumentException();
                        }
                    }
                    catch (ArgumentException)
                    {
                        MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.InvalidCodeFormat"),
                            AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return -1;
                    }
                }
                // Digit value
                else if (Char.IsDigit(text[0]))
                {
                    try
                    {
                        // Decimal input must be all digits after trimming, so "6A" fails and shows
                        // the error.
                        Boolean isCode = int.TryParse(text.Trim(), out code);
                        if (!isCode)
                        {
                            throw new ArgumentException();
                        }
                    }
                    catch (ArgumentException)
                    {
                        MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.InvalidCodeFormat"),
                            AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return -1;
                    }
                }
                else
                {
                    // Any other first character, including a lone "x", shows the format error,
                    // except for the exact text "-1".
                    if (text != "-1") // ignore special text "-1" for compatibility with Tag Replacer
                    {
                        MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("XmlFormatConfiguratorForm.InvalidCodeFormat"),
                            AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return -1;
                }
            }
            return code;
        }

        private void textCharacter_TextChanged(object sender, EventArgs e)
        {
            if (textCharacter.Text.Length > 0)
            {
                // Keeps the code box's style: hex when it already starts with 'x', decimal
                // otherwise.
                bool hexFormat = textUnicode.Text.Trim().Length > 0 && (textUnicode.Text.ToUpper(CultureInfo.InvariantCulture).Trim()[0] == 'X');
                // A surrogate pair is read as one code point, so characters above 0xFFFF get their
                // full code and not the high surrogate alone.
                int charCode = Char.IsSurrogatePair(textCharacter.Text, 0) ? Char.ConvertToUtf32(textCharacter.Text, 0) : (int)textCharacter.Text[0];
                if (hexFormat)
                {
                    textUnicode.Text = "x" + ToHex(charCode);
                }
                else
                {
                    textUnicode.Text = charCode.ToString();
                }
            }
            else
            {
                textUnicode.Text = "";
            }
        }

        private void applyForbiddenCharlist(object sender, EventArgs e)
        {
            // Duplicate characters are removed from the forbidden list, and the caret is moved to
            // the end, since setting Text moves it.
            this.tbForbiddenChars.Text = RemoveDuplicateChars(this.tbForbiddenChars.Text);
            this.tbForbiddenChars.SelectionStart = this.tbForbiddenChars.Text.Length;
            this.dataChanged();
        }
    }
}
