// The QA settings page's missing half (its designer half and its load/save members are in no part of the
// first commit): written from the calls of QAConfigPage.cs, QAConfigPage.ForbiddenCharsAndRegex.cs, QAConfigurationEditForm and
// QAModule. It shows the tag-spacing, forbidden-character, regex-rule, pixel-length, punctuation and
// number-format settings of a QAConfigurations and writes them back on Apply.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.CommonControls.RegexAssistant;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.QA
{
    /// <summary>
    /// One row of the number-format list: a language and the sample of its number format.
    /// </summary>
    public class NumberFormatListItem
    {
        public string LangCode { get; set; }

        public string LanguageName { get; set; }

        public string Sample { get; set; }
    }

    public partial class QAConfigPage
    {
        private IContainer components;
        private QAConfigurations qaConfiguration = new QAConfigurations();
        private bool categorizeSupported;
        private int selectedRegexRuleIndex = -1;
        private RegexSupportedTextBox lastFocusedRegexField;
        private Font defaultDgvNumberFont;
        private List<NumberFormatListItem> numberFormatGridSource = new List<NumberFormatListItem>();

        private TabControl tabs;
        private TabPage regexPage;
        private bool regexAssistantJoined;
        private CheckBox cbTagsAsWhiteSpace;
        private TextBox txtTagSpaces;
        private CheckBox cbSpaceTagsMatchSource;
        private CheckBox cbSpaceTagsIntelligent;
        private PictureBox pbSpaceAroundTagsHelp;
        private ToolTip toolTip;
        private TextBox textUnicode;
        private TextBox textCharacter;
        private Timer textUnicodeTimer;
        private Button btnAddForbiddenChar;
        private TextBox tbForbiddenChars;
        private RadioButton rbCheckNonTrans;
        private TreeView tvRegexRules;
        private ComboBox cbRegexWarningTypes;
        private RegexSupportedTextBox tbSourceRegex;
        private Label lblTargetRegexOrReplacement;
        private RegexSupportedTextBox tbTargetRegexOrReplacement;
        private RegexSupportedTextBox tbRegexCorrection;
        private TextBox tbRegexDescription;
        private CheckBox cbRegexExpandedTags;
        private Button btnAddRegexRule;
        private Button btnUpdateRegexRule;
        private Button btnDeleteRegexRule;
        private Button btnClearAllRegexRules;
        private DataGridView dgvPixelBasedLengthCheckRules;
        private TextBox tbPixelRegex;
        private TextBox tbPixelFont;
        private TextBox tbPixelFontSize;
        private TextBox tbPixelLengthLimit;
        private Button btnAddPixelRule;
        private Button btnDeletePixelRule;
        private LanguageControl punctLanguageList;
        private DataGridView dgvPunctionOverrides;
        private Button btnAddPunct;
        private Button btnEditPunct;
        private Button btnDeletePunct;
        private Button btnCopyDefaultPunct;
        private TextBox LanguageFilterTextBox;
        private DataGridView NumberFormatListDataGridView;
        private Label lblSeverity;

        /// <summary>
        /// Raised whenever the user changes a setting on the page.
        /// </summary>
        public event EventHandler DataChanged;

        public QAConfigPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The configuration the page edits; Init fills the controls from it, Apply writes them back.
        /// </summary>
        public QAConfigurations QaConfiguration
        {
            get { return qaConfiguration; }
            set { qaConfiguration = value ?? new QAConfigurations(); }
        }

        private void dataChanged()
        {
            DataChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Fills the page from QaConfiguration. The flags say which features the resource's server supports:
        /// regex rules need a server of 7.8.150 or later; severities are shown only where categorizing is
        /// supported.
        /// </summary>
        public void Init(bool regexIsSupported, bool isCategorizeQAErrorWarningSupported, bool isCheckQAForSeparateNumberLetterFormatSupported,
            bool isFeatureUseExactMatchingNonTransSupported, bool isFeatureSpellCheckIgnoreNonTransSupported, bool isFeatureSpellCheckSkipSuggestionsSupported,
            string serverUrl)
        {
            categorizeSupported = isCategorizeQAErrorWarningSupported;

            cbTagsAsWhiteSpace.Checked = qaConfiguration.ConsiderTagsAsWhiteSpace;
            txtTagSpaces.Text = glueWSTags(qaConfiguration.TagsWhiteSpace);
            txtTagSpaces.ReadOnly = !cbTagsAsWhiteSpace.Checked;
            cbSpaceTagsMatchSource.Checked = qaConfiguration.CheckSpacesAroundTags;
            cbSpaceTagsIntelligent.Checked = qaConfiguration.CheckSpaceOpenCloseTagIntelligently;
            cbSpaceTagsIntelligent.Enabled = cbSpaceTagsMatchSource.Checked;
            rbCheckNonTrans.Checked = qaConfiguration.CheckForConsistentNonTrans;
            rbCheckNonTrans.Enabled = isFeatureUseExactMatchingNonTransSupported || qaConfiguration.CheckForConsistentNonTrans;
            tbForbiddenChars.Text = new string(qaConfiguration.ForbiddenCharacters ?? new char[0]);

            tvRegexRules.Nodes.Clear();
            foreach (RegexMatchRuleOptions rule in qaConfiguration.RegexMatchRules)
            {
                tvRegexRules.Nodes.Add(createRegexMatchRuleNode(rule));
            }
            foreach (Control c in new Control[] { tvRegexRules, cbRegexWarningTypes, tbSourceRegex, tbTargetRegexOrReplacement, tbRegexCorrection,
                tbRegexDescription, cbRegexExpandedTags, btnAddRegexRule, btnUpdateRegexRule, btnDeleteRegexRule, btnClearAllRegexRules })
            {
                c.Enabled = regexIsSupported;
            }

            refreshPixelLengthRulesInGrid();

            List<string> langCodes = qaConfiguration.PunctuationOverrides.Select(p => p.LangCode)
                .Concat(qaConfiguration.NumberFormatOverrides.Select(n => n.LangCode))
                .Where(code => !string.IsNullOrEmpty(code)).Distinct().ToList();
            if (langCodes.Count > 0)
            {
                Languages = langCodes.ToArray();
            }
            refreshPunctuationOverridesInGrid();

            numberFormatGridSource = langCodes.Select(code => new NumberFormatListItem
            {
                LangCode = code,
                LanguageName = new Language(code).DisplayName,
                Sample = createNumberPreview(getFormatOverrideForLang(code))
            }).ToList();
            NumberFormatListDataGridView.DataSource = numberFormatGridSource;
            filterNumberFormats();

            refreshSeverityVisibility();
        }

        /// <summary>
        /// Writes the controls that are not written on every change back into QaConfiguration.
        /// </summary>
        public void Apply()
        {
            qaConfiguration.ConsiderTagsAsWhiteSpace = cbTagsAsWhiteSpace.Checked;
            qaConfiguration.TagsWhiteSpace = splitWSTags(txtTagSpaces.Text);
            qaConfiguration.CheckSpacesAroundTags = cbSpaceTagsMatchSource.Checked;
            qaConfiguration.CheckSpaceOpenCloseTagIntelligently = cbSpaceTagsIntelligent.Checked;
            qaConfiguration.CheckForConsistentNonTrans = rbCheckNonTrans.Checked;
            qaConfiguration.ForbiddenCharacters = RemoveDuplicateChars(tbForbiddenChars.Text).ToCharArray();
        }

        /// <summary>
        /// Severities are shown only where the resource can keep them (categorized errors and warnings).
        /// </summary>
        private void refreshSeverityVisibility()
        {
            lblSeverity.Visible = categorizeSupported;
        }

        /// <summary>
        /// A rule is a node with its description (or its source pattern) and its patterns as child nodes;
        /// a selected child selects its rule.
        /// </summary>
        private TreeNode createRegexMatchRuleNode(RegexMatchRuleOptions rule)
        {
            TreeNode node = new TreeNode(string.IsNullOrEmpty(rule.Description) ? rule.WarningType.ToString() : rule.Description);
            if (!string.IsNullOrEmpty(rule.SourceRegex))
            {
                node.Nodes.Add(RentaZoResourceManager.Instance.GetString("QA.RegexMatch.SourceRegex") + ": " + rule.SourceRegex);
            }
            if (!string.IsNullOrEmpty(rule.TargetRegexOrReplacement))
            {
                node.Nodes.Add(lblTargetRegexOrReplacement.Text + ": " + rule.TargetRegexOrReplacement);
            }
            if (!string.IsNullOrEmpty(rule.Correction))
            {
                node.Nodes.Add(RentaZoResourceManager.Instance.GetString("QA.RegexMatch.Correction") + ": " + rule.Correction);
            }
            return node;
        }

        /// <summary>
        /// The regex assistant inserts into the page's regex fields once the regex rules are shown.
        /// </summary>
        private void tabs_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == regexPage && !regexAssistantJoined)
            {
                regexAssistantJoined = true;
                RegexAssistantDialogService.Instance.SetInsertLocation(Name, OnRegexAssistantInsertAction, OnRegexAssistantActivatedAction);
            }
        }

        private void btnAddPixelRule_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(tbPixelRegex.Text) || string.IsNullOrEmpty(tbPixelFont.Text))
            {
                return;
            }
            addPixelLengthRule(tbPixelRegex.Text, tbPixelFont.Text, PixelLengthRuleOptions.FontStyle.Regular, tbPixelFontSize.Text,
                PixelLengthRuleOptions.SizeUnit.Point, tbPixelLengthLimit.Text, PixelLengthRuleOptions.SizeUnit.Pixel);
            dataChanged();
        }

        private void btnDeletePixelRule_Click(object sender, EventArgs e)
        {
            if (dgvPixelBasedLengthCheckRules.SelectedRows.Count == 1)
            {
                deletePixelLengthRule();
            }
        }

        private void punctButton_Click(object sender, EventArgs e)
        {
            if (sender == btnCopyDefaultPunct)
            {
                copyDefaultLanguagePunctuation();
            }
            else if (punctLanguageList.SelectedLanguage == null)
            {
                return;
            }
            else if (sender == btnAddPunct)
            {
                addPunctuationOverride();
            }
            else if (dgvPunctionOverrides.SelectedRows.Count == 1)
            {
                if (sender == btnEditPunct)
                {
                    editPunctuationOverride();
                }
                else
                {
                    deletePunctuationOverride();
                }
            }
            refreshPunctuationOverridesInGrid();
        }

        private static DataGridView createGrid(params string[] columns)
        {
            DataGridView grid = new DataGridView
            {
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                ReadOnly = true,
                MultiSelect = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                Dock = DockStyle.Fill
            };
            foreach (string column in columns)
            {
                grid.Columns.Add(column, column);
            }
            return grid;
        }

        private static TabPage createPage(string text, params Control[] controls)
        {
            TabPage page = new TabPage(text);
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            panel.Controls.AddRange(controls);
            page.Controls.Add(panel);
            return page;
        }

        private void InitializeComponent()
        {
            components = new Container();
            toolTip = new ToolTip(components);
            textUnicodeTimer = new Timer(components) { Interval = 500 };
            textUnicodeTimer.Tick += textUnicodeTimer_Tick;
            defaultDgvNumberFont = new Font(FontFamily.GenericMonospace, 9F);

            cbTagsAsWhiteSpace = new CheckBox { Name = "cbTagsAsWhiteSpace", Text = "Tags count as whitespace", AutoSize = true };
            cbTagsAsWhiteSpace.CheckedChanged += cbTagsAsWhiteSpace_CheckedChanged;
            txtTagSpaces = new TextBox { Name = "txtTagSpaces", Width = 300 };
            txtTagSpaces.TextChanged += (s, e) => dataChanged();
            cbSpaceTagsMatchSource = new CheckBox { Name = "cbSpaceTagsMatchSource", Text = "Spaces around tags match the source", AutoSize = true };
            cbSpaceTagsMatchSource.CheckedChanged += cbSpaceTagsMatchSource_CheckedChanged;
            cbSpaceTagsIntelligent = new CheckBox { Name = "cbSpaceTagsIntelligent", Text = "Check opening and closing tags intelligently", AutoSize = true };
            cbSpaceTagsIntelligent.CheckedChanged += (s, e) => dataChanged();
            pbSpaceAroundTagsHelp = new PictureBox { Name = "pbSpaceAroundTagsHelp", Size = new Size(16, 16) };
            pbSpaceAroundTagsHelp.Click += pbSpaceAroundTagsHelp_Click;
            rbCheckNonTrans = new RadioButton { Name = "rbCheckNonTrans", Text = "Check non-translatables", AutoSize = true };
            rbCheckNonTrans.CheckedChanged += rbCheckNonTrans_CheckedChanged;

            textUnicode = new TextBox { Name = "textUnicode", Width = 80 };
            textUnicode.TextChanged += textUnicode_TextChanged;
            textCharacter = new TextBox { Name = "textCharacter", Width = 40, MaxLength = 1 };
            textCharacter.KeyDown += textCharacter_KeyDown;
            textCharacter.TextChanged += textCharacter_TextChanged;
            btnAddForbiddenChar = new Button { Name = "btnAddForbiddenChar", Text = "Add" };
            btnAddForbiddenChar.Click += btnAddForbiddenChar_Click;
            tbForbiddenChars = new TextBox { Name = "tbForbiddenChars", Width = 300, Multiline = true, Height = 60 };
            tbForbiddenChars.KeyDown += multiLineTextBox_KeyDown;
            tbForbiddenChars.TextChanged += applyForbiddenCharlist;

            tvRegexRules = new TreeView { Name = "tvRegexRules", Width = 400, Height = 150, HideSelection = false };
            tvRegexRules.AfterSelect += tvRegexRules_AfterSelect;
            cbRegexWarningTypes = new ComboBox { Name = "cbRegexWarningTypes", DropDownStyle = ComboBoxStyle.DropDownList, Width = 400 };
            // One item a RegexMatchType, in the enum's order: the index is cast to the type.
            foreach (RegexMatchRuleOptions.RegexMatchType type in Enum.GetValues(typeof(RegexMatchRuleOptions.RegexMatchType)).Cast<RegexMatchRuleOptions.RegexMatchType>().Distinct())
            {
                cbRegexWarningTypes.Items.Add(type.ToString());
            }
            cbRegexWarningTypes.SelectedIndexChanged += cbRegexWarningTypes_SelectedIndexChanged;
            tbSourceRegex = new RegexSupportedTextBox { Name = "tbSourceRegex", Width = 400 };
            tbSourceRegex.RegexButtonClicked += tbSourceRegex_RegexButtonClicked;
            lblTargetRegexOrReplacement = new Label { Name = "lblTargetRegexOrReplacement", AutoSize = true };
            tbTargetRegexOrReplacement = new RegexSupportedTextBox { Name = "tbTargetRegexOrReplacement", Width = 400 };
            tbTargetRegexOrReplacement.RegexButtonClicked += tbTargetRegexOrReplacement_RegexButtonClicked;
            tbRegexCorrection = new RegexSupportedTextBox { Name = "tbRegexCorrection", Width = 400 };
            tbRegexCorrection.RegexButtonClicked += tbRegexCorrection_RegexButtonClicked;
            tbRegexDescription = new TextBox { Name = "tbRegexDescription", Width = 400 };
            cbRegexExpandedTags = new CheckBox { Name = "cbRegexExpandedTags", Text = "Tags expanded", AutoSize = true };
            btnAddRegexRule = new Button { Name = "btnAddRegexRule", Text = "Add" };
            btnAddRegexRule.Click += btnAddRegexRule_Click;
            btnUpdateRegexRule = new Button { Name = "btnUpdateRegexRule", Text = "Update" };
            btnUpdateRegexRule.Click += btnUpdateRegexRule_Click;
            btnDeleteRegexRule = new Button { Name = "btnDeleteRegexRule", Text = "Delete" };
            btnDeleteRegexRule.Click += btnDeleteRegexRule_Click;
            btnClearAllRegexRules = new Button { Name = "btnClearAllRegexRules", Text = "Clear all" };
            btnClearAllRegexRules.Click += btnClearAllRegexRules_Click;

            dgvPixelBasedLengthCheckRules = createGrid("Regex", "Font", "Size", "SizeUnit", "Style", "LengthLimit", "LengthLimitUnit");
            dgvPixelBasedLengthCheckRules.Dock = DockStyle.None;
            dgvPixelBasedLengthCheckRules.Size = new Size(600, 150);
            tbPixelRegex = new TextBox { Name = "tbPixelRegex", Width = 300 };
            tbPixelFont = new TextBox { Name = "tbPixelFont", Width = 200 };
            tbPixelFontSize = new TextBox { Name = "tbPixelFontSize", Width = 60 };
            tbPixelLengthLimit = new TextBox { Name = "tbPixelLengthLimit", Width = 60 };
            btnAddPixelRule = new Button { Name = "btnAddPixelRule", Text = "Add" };
            btnAddPixelRule.Click += btnAddPixelRule_Click;
            btnDeletePixelRule = new Button { Name = "btnDeletePixelRule", Text = "Delete" };
            btnDeletePixelRule.Click += btnDeletePixelRule_Click;
            lblSeverity = new Label { Name = "lblSeverity", AutoSize = true };

            punctLanguageList = new LanguageControl { Name = "punctLanguageList", Width = 300 };
            punctLanguageList.SelectedLanguageChanged += (s, lang) => refreshPunctuationOverridesInGrid();
            dgvPunctionOverrides = createGrid("Mark", "Type", "SpaceBefore", "SpaceAfter", "Object");
            dgvPunctionOverrides.Columns[4].Visible = false;
            dgvPunctionOverrides.Dock = DockStyle.None;
            dgvPunctionOverrides.Size = new Size(600, 200);
            btnAddPunct = new Button { Name = "btnAddPunct", Text = "Add" };
            btnEditPunct = new Button { Name = "btnEditPunct", Text = "Edit" };
            btnDeletePunct = new Button { Name = "btnDeletePunct", Text = "Delete" };
            btnCopyDefaultPunct = new Button { Name = "btnCopyDefaultPunct", Text = "Copy defaults", AutoSize = true };
            foreach (Button b in new[] { btnAddPunct, btnEditPunct, btnDeletePunct, btnCopyDefaultPunct })
            {
                b.Click += punctButton_Click;
            }

            LanguageFilterTextBox = new TextBox { Name = "LanguageFilterTextBox", Width = 200 };
            LanguageFilterTextBox.TextChanged += (s, e) => filterNumberFormats();
            NumberFormatListDataGridView = createGrid();
            NumberFormatListDataGridView.AutoGenerateColumns = true;
            NumberFormatListDataGridView.DefaultCellStyle.Font = defaultDgvNumberFont;
            NumberFormatListDataGridView.Dock = DockStyle.None;
            NumberFormatListDataGridView.Size = new Size(600, 250);

            tabs = new TabControl { Name = "tabs", Dock = DockStyle.Fill };
            tabs.TabPages.Add(createPage("Tags", cbTagsAsWhiteSpace, txtTagSpaces, cbSpaceTagsMatchSource, cbSpaceTagsIntelligent, pbSpaceAroundTagsHelp, rbCheckNonTrans));
            tabs.TabPages.Add(createPage("Forbidden characters", textUnicode, textCharacter, btnAddForbiddenChar, tbForbiddenChars));
            regexPage = createPage("Regex", tvRegexRules, cbRegexWarningTypes, tbSourceRegex, lblTargetRegexOrReplacement, tbTargetRegexOrReplacement,
                tbRegexCorrection, tbRegexDescription, cbRegexExpandedTags, btnAddRegexRule, btnUpdateRegexRule, btnDeleteRegexRule, btnClearAllRegexRules);
            tabs.TabPages.Add(regexPage);
            tabs.Selected += tabs_Selected;
            tabs.TabPages.Add(createPage("Length", dgvPixelBasedLengthCheckRules, tbPixelRegex, tbPixelFont, tbPixelFontSize, tbPixelLengthLimit, btnAddPixelRule, btnDeletePixelRule, lblSeverity));
            tabs.TabPages.Add(createPage("Punctuation", punctLanguageList, dgvPunctionOverrides, btnAddPunct, btnEditPunct, btnDeletePunct, btnCopyDefaultPunct));
            tabs.TabPages.Add(createPage("Numbers", LanguageFilterTextBox, NumberFormatListDataGridView));

            SuspendLayout();
            Controls.Add(tabs);
            Name = "QAConfigPage";
            Size = new Size(668, 500);
            ResumeLayout(false);
        }
    }
}
