/*
 * Dialog that edits the DeepL plugin settings: the authentication key, the model, tag handling
 * with its request format, formality, and the set of glossaries used for translation. The
 * constructor fills the controls from the passed DeepLMTOptions and, when a key is stored, loads
 * the account's glossaries into the binding source that feeds the grid. Editing the key disables
 * OK until a glossary fetch succeeds with the new key. Each glossary row carries a Use flag, and
 * selecting one locks the other rows with the same source and target pair. On closing with OK, the
 * Use flags, formality, formatting and model are written back into Settings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.DeepLV2MT.ApiClient;
using RentaZo.DeepLV2MT.Settings;
using RentaZo.MTInterfaces;
using System.Drawing.Drawing2D;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.DeepLV2MT
{
    internal partial class DeepLV2MTOptionsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Host environment; it is also checked for IEnvironment2 to decide whether Help is
        /// offered.
        /// </summary>
        private IEnvironment environment;

        #region Public variables
        /// <summary>
        /// Settings of the MT plugin.
        /// </summary>
        public DeepLMTOptions Settings { get; private set; }

        /// <summary>
        /// Model choices shown in cbModelType, keyed by enum with localized display text. The combo
        /// is bound to these KeyValuePair entries, so SelectedItem is a KeyValuePair and is cast as
        /// one in ok_btn_Click.
        /// </summary>
        public Dictionary<DeepLMTOptions.ModelType, string> ModelTypes = new Dictionary<DeepLMTOptions.ModelType, string>
        {
            { DeepLMTOptions.ModelType.Classic, LocalizationHelper.Instance.GetResourceString("ModelType.Classic") },
            { DeepLMTOptions.ModelType.NextGen, LocalizationHelper.Instance.GetResourceString("ModelType.NextGen") },
        };
        #endregion
        #region Private variables

        /// <summary>
        /// True while the key text differs from the one last confirmed by a successful glossary
        /// fetch; Login contacts the service only while it is set.
        /// </summary>
        private bool isTokenChanged;
        /// <summary>
        /// Set for the length of the constructor so CheckedChanged and grid click handlers ignore
        /// the changes made while filling the controls.
        /// </summary>
        private bool InitTime;
        private System.Drawing.Image lightDeleteIcon;       // the delete icon on a light background
        private System.Drawing.Image darkDeleteIcon;        // the delete icon on a dark background
        /// <summary>
        /// Current request format; kept in step with xmlRxb and written to Settings only on OK.
        /// </summary>
        private DeepLMTOptions.RequestFormattingOptions formatting;
        private readonly IDeepLApiClientFactory deeplApiClientFactory;
        /// <summary>
        /// Current formality choice; updated by the three radio handlers and written to Settings
        /// only on OK.
        /// </summary>
        DeepLV2MTPluginDirector.Formality formality;
        /// <summary>
        /// Sort direction per sortable grid column; only indexes 1 to 3 (Name, Source, Target) are
        /// present.
        /// </summary>
        private Dictionary<int, SortingState> sortingStatesByColumnIdx = new Dictionary<int, SortingState>();
        /// <summary>
        /// Filled by GlossaryLanguages.AddDeepLLangCode as glossaries are shown. The Source and
        /// Target strings of each row are later used as keys here to get a language back for
        /// Settings.
        /// </summary>
        private Dictionary<string, string> LanguageByCode = new Dictionary<string, string>();
        /// <summary>
        /// Non-public static DpiX of the WPF SystemParameters, read by reflection to scale the info
        /// icon.
        /// </summary>
        System.Reflection.PropertyInfo dpiXProperty = typeof(System.Windows.SystemParameters).GetProperty("DpiX", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        /// <summary>
        /// Model to save; it starts as NextGen and is replaced from the combo when OK is clicked.
        /// </summary>
        private DeepLMTOptions.ModelType selectedModel = DeepLMTOptions.ModelType.NextGen;


		#endregion

		public DeepLV2MTOptionsForm(DeepLMTOptions settings, IEnvironment env, IDeepLApiClientFactory deeplApiClientFactory)
        {
            // The controls must exist before localizeTexts and the assignments below touch them.
            InitializeComponent();
            // Must be set before the Checked assignments below, so tag_han_cb_CheckedChanged does
            // not write back to Settings during setup.
            InitTime = true;
            localizeTexts();

            Settings = settings;
            environment = env;
            this.deeplApiClientFactory = deeplApiClientFactory;
            // Stays disabled until a glossary fetch with the key succeeds.
            btnOK.Enabled = false;

            lightDeleteIcon = System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DeepLV2MT.Resources.deleteLight.png"));
            darkDeleteIcon = System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DeepLV2MT.Resources.deleteDark.png"));

            // The reflected value is cast to int, and ScaleToHDPI uses it to adjust the designer
            // size of the icon.
            var dpiX = (int)dpiXProperty.GetValue(null, null);
            infoIcon.Width = DPIHelper.ScaleToHDPI(infoIcon.Width, dpiX);
            infoIcon.Height = DPIHelper.ScaleToHDPI(infoIcon.Height, dpiX);
            infoIcon.Image = System.Drawing.Image.FromStream(System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DeepLV2MT.Resources.info.png"));

            // formatting is copied first because HandleFormatting derives the radio states from
            // it.
            formatting = settings.GeneralSettings.Formatting;
            tag_han_cb.Checked = Settings.GeneralSettings.TranslateWithTags;
            HandleFormatting();
            // Assigning the text raises auth_key_tb_TextChanged, which sets isTokenChanged and
            // disables OK; the flag is reset below.
            auth_key_tb.Text = Settings.SecureSettings.AuthKey;
            bool show_help_supported = isShowHelpSupported();
            btnHelp.Visible = show_help_supported;
            formalitySetup(settings);

            // Wrapping the dictionary in a BindingSource lets the combo bind to its KeyValuePair
            // entries through the Key and Value members.
            cbModelType.DataSource = new BindingSource(ModelTypes, null);
            cbModelType.DisplayMember = "Value";
            cbModelType.ValueMember = "Key";
            cbModelType.SelectedValue = settings.GeneralSettings.SelectedModel;

            // Collapses the last layout column to zero width so the hidden Help button leaves no
            // gap; the first column takes the remaining percent width.
            if (!show_help_supported)
            {
                this.tlpButtons.ColumnStyles[3].SizeType = SizeType.Absolute;
                this.tlpButtons.ColumnStyles[3].Width = 0;
            }
			
            // Undoes the flag set by the text assignment above, since the stored key counts as
            // confirmed.
            isTokenChanged = false;


            // With a stored key the glossaries are fetched now; if that fails, the key counts as
            // changed so Login will try it again.
            if (!string.IsNullOrEmpty(Settings.SecureSettings.AuthKey))
            {
                isTokenChanged = !GetGlossaryList().IsSuccess;
            }
            // Seeds the sort states for the Name, Source and Target columns, which the header
            // click handler reads.
            sortingStatesByColumnIdx.Add(1, SortingState.Unsorted);
            sortingStatesByColumnIdx.Add(2, SortingState.Unsorted);
            sortingStatesByColumnIdx.Add(3, SortingState.Unsorted);
            // From here on, control events are handled normally.
            InitTime = false;
        }

        /// <summary>
        /// Checks the radio button for the stored formality, and its CheckedChanged handler then
        /// sets the formality field. A value outside the three cases leaves every button unchecked
        /// and the field unchanged.
        /// </summary>
        private void formalitySetup(DeepLMTOptions settings)
        {
            switch (settings.GeneralSettings.Formality)
            {
                case DeepLV2MTPluginDirector.Formality.Default:
                    defaultRb.Checked = true;
                    break;
                case DeepLV2MTPluginDirector.Formality.More:
                    formalRb.Checked = true;
                    break;
                case DeepLV2MTPluginDirector.Formality.Less:
                    informalRb.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Runs before FormClosing, so selectedModel is already taken from the combo when the
        /// settings are written there.
        /// </summary>
        private void ok_btn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            selectedModel = ((KeyValuePair<DeepLMTOptions.ModelType, string>)cbModelType.SelectedItem).Key;
        }

        /// <summary>
        /// Replaces the designer texts with localized resource strings, then builds the formality
        /// link label.
        /// </summary>
        private void localizeTexts()
        {
			tag_han_cb.Text = LocalizationHelper.Instance.GetResourceString("OptionsFormTagHandlingCb");
            this.Text = LocalizationHelper.Instance.GetResourceString("OptionsFormV2Caption");
            btnOK.Text = LocalizationHelper.Instance.GetResourceString("OKButtonText");
            btnHelp.Text = LocalizationHelper.Instance.GetResourceString("HelpButtonText");
            btnCancel.Text = LocalizationHelper.Instance.GetResourceString("CancelButtonText");
            gbModelType.Text = LocalizationHelper.Instance.GetResourceString("GbModelType");
            authBox.Text = LocalizationHelper.Instance.GetResourceString("GbAuthentication");
            FormatTagsBox.Text = LocalizationHelper.Instance.GetResourceString("GbFormattingTags");
            requestFormatLbl.Text = LocalizationHelper.Instance.GetResourceString("LblRequestFormat");
            glossaryBox.Text = LocalizationHelper.Instance.GetResourceString("GbGlossaries");
            glossaryInfoLbl.Text = LocalizationHelper.Instance.GetResourceString("GlossaryInfoLblText");
            formalityLbl.Text = LocalizationHelper.Instance.GetResourceString("FormalityLblText");
            defaultRb.Text = LocalizationHelper.Instance.GetResourceString("DefaultRbText");
            formalRb.Text = LocalizationHelper.Instance.GetResourceString("FormalRbText");
            informalRb.Text = LocalizationHelper.Instance.GetResourceString("InformalRbText");
            auth_key_lab.Text = LocalizationHelper.Instance.GetResourceString("auth_key_labText");
            importBtn.Text = LocalizationHelper.Instance.GetResourceString("ImportBtnText");
            loginBtn.Text = LocalizationHelper.Instance.GetResourceString("LoginBtnText");

            CalculateFormalityLink();
        }

        /// <summary>
        /// Strips the {link-start} and {link-end} markers from the localized text and makes the
        /// part between them the link area. Example: "See {link-start}docs{link-end}." gives start
        /// 4 and the end marker at 20, so end = 20 - 12 = 8 and length = 4, which covers "docs" in
        /// "See docs.". If either marker is missing, the whole text becomes the link.
        /// </summary>
        private void CalculateFormalityLink()
        {
            var resourceString = LocalizationHelper.Instance.GetResourceString("FormalityInfo");

            string startMarker = "{link-start}";
            string endMarker = "{link-end}";

            string labelText = resourceString;
            int linkStartIndex = labelText.IndexOf(startMarker);
            int linkEndIndex = labelText.IndexOf(endMarker);

            if (linkStartIndex == -1 || linkEndIndex == -1)
            {
                formalityLinkLbl.Text = labelText;
                formalityLinkLbl.LinkArea = new LinkArea(0, labelText.Length);
                return;
            }

            // Only the first occurrence of each marker is removed.
            labelText = labelText.Remove(labelText.IndexOf(startMarker), startMarker.Length);
            labelText = labelText.Remove(labelText.IndexOf(endMarker), endMarker.Length);

            var linkAreaStart = resourceString.IndexOf(startMarker);
            // Subtracting the start marker length maps the end marker position in the raw string
            // onto the cleaned string.
            var linkAreaEnd = resourceString.IndexOf(endMarker) - startMarker.Length;
            formalityLinkLbl.Text = labelText;
            formalityLinkLbl.LinkArea = new LinkArea(linkAreaStart, linkAreaEnd - linkAreaStart);
        }

        private void cancel_btn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Help is shown only when the environment implements IEnvironment2; otherwise the click
        /// does nothing.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            if (environment is IEnvironment2 environment2)
            {
                environment2.ShowHelp("deepl-mt-plugin-settings-apiv2.html");
            }
        }

        /// <summary>
        /// Checks by interface name, so the visibility of btnHelp matches the cast in
        /// btnHelp_Click.
        /// </summary>
        private bool isShowHelpSupported()
        {
            return environment.GetType().GetInterface("IEnvironment2") != null;
        }

        private void loginBtn_Click(object sender, EventArgs e)
        {
            Login();
        }

        /// <summary>
        /// Confirms a changed key by fetching glossaries with it; nothing happens if the key is
        /// unchanged since the last success.
        /// </summary>
        private void Login()
        {
            if (isTokenChanged)
            {
                var apiClient = deeplApiClientFactory.Create(auth_key_tb.Text);
                var resultGlossay = GetGlossaryList();
                // If the key is rejected (401 or 403), the invalid key dialog is shown and OK
                // stays disabled whatever the user answers. Any other failure is thrown as a
                // WebException with a localized message.
                if (!resultGlossay.IsSuccess)
                {
                    if (resultGlossay.ErrorCode.HasValue &&
                        (resultGlossay.ErrorCode.Value == HttpStatusCode.Forbidden || resultGlossay.ErrorCode.Value == HttpStatusCode.Unauthorized))
                    {
                        using (var delF = new DeleteWaningForm(DeleteWaningForm.DialogType.InvalidAuthKey))
                        {
                            if (delF.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                            {
                                return;
                            }
                        }
                        return;
                    }
                    else
                    {
                        throw new WebException(LocalizationHelper.Instance.GetResourceString("ProcessingError"), WebExceptionStatus.ConnectFailure);
                    }
                }

                // Only a successful fetch stores the key in Settings and clears the flag.
                btnOK.Enabled = true;
                isTokenChanged = false;
                Settings.SecureSettings.AuthKey = auth_key_tb.Text;

            }
        }

        /// <summary>
        /// Tag handling is written to Settings at once, not on OK, and the format radio buttons are
        /// enabled or disabled to match.
        /// </summary>
        private void tag_han_cb_CheckedChanged(object sender, EventArgs e)
        {
            if (InitTime)
            {
                return;
            }
            Settings.GeneralSettings.TranslateWithTags = tag_han_cb.Checked;
            HandleFormatting();
        }

        /// <summary>
        /// The radio buttons keep the stored format even while disabled. Checking xmlRxb here
        /// raises xmlRxb_CheckedChanged, which sets formatting to the same value.
        /// </summary>
        private void HandleFormatting()
        {
            xmlRxb.Enabled = tag_han_cb.Checked;
            htmlRxb.Enabled = tag_han_cb.Checked;
            xmlRxb.Checked = formatting == DeepLMTOptions.RequestFormattingOptions.XML;
            htmlRxb.Checked = !xmlRxb.Checked;

        }

        /// <summary>
        /// Any edit, even retyping the same key, requires a new login before OK is enabled.
        /// </summary>
        private void auth_key_tb_TextChanged(object sender, EventArgs e)
        {
            isTokenChanged = true;
            btnOK.Enabled = false;
        }

        /// <summary>
        /// Fetches the glossary list for the key in the text box, waits on the async call, and
        /// refills the grid's binding source. The list is cleared before the result is checked, so
        /// a failure leaves the grid empty, and exceptions are turned into an error result. Success
        /// also enables Import and OK.
        /// </summary>
        private ApiResult<ApiClient.Models.GlossaryList> GetGlossaryList()
        {
            try
            {
                var apiClient = deeplApiClientFactory.Create(auth_key_tb.Text);

                var result = apiClient.GetGlossaryList().GetAwaiter().GetResult();
                displayGlossaryDataBindingSource.Clear();
                if (!result.IsSuccess)
                {
                    return result;
                }
                foreach (ApiClient.Models.Glossary gloss in result.Value.Glossaries)
                {
                    displayGlossaryDataBindingSource.Add(DisplayGlossaryDataCreation(gloss));
                }

                importBtn.Enabled = true;
                btnOK.Enabled = true;
                return result;
            }
            catch (Exception ex)
            {
                displayGlossaryDataBindingSource.Clear();
                return ApiResult<ApiClient.Models.GlossaryList>.CreateError(ex);
            }
        }

        /// <summary>
        /// Builds one grid row. Use is true when Settings already lists the glossary id, and the
        /// delete icon starts in its light form.
        /// </summary>
        private DisplayGlossaryData DisplayGlossaryDataCreation(ApiClient.Models.Glossary gloss)
        {
            string sourceDeepLLangCode = GlossaryLanguages.AddDeepLLangCode(LanguageByCode, gloss.SourceLang);
            string targetDeepLLangCode = GlossaryLanguages.AddDeepLLangCode(LanguageByCode, gloss.TargetLang);
            DisplayGlossaryData displayGloss = new DisplayGlossaryData
            {
                Use = Settings.GeneralSettings.Glossaries.Any(g => g.GlossaryId == gloss.GlossaryId),
                Name = gloss.Name,
                Source = sourceDeepLLangCode,
                Target = targetDeepLLangCode,
                Id = gloss.GlossaryId,
                Delete = lightDeleteIcon
            };
            return displayGloss;
        }

        /// <summary>
        /// async void because it is an event handler; DeleteGlossary is awaited so the grid is
        /// refreshed after the service answers.
        /// </summary>
        private async void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (InitTime)
            {
                return;
            }
            // the header got clicked
            if (e.RowIndex == -1)
            {
                return;
            }

            if (e.ColumnIndex == useDataGridViewCheckBoxColumn.Index)
            {
                ChangeGlossarySelection(e);
            }
            else if (e.ColumnIndex == deleteDataGridViewImageColumn.Index)
            {
                await DeleteGlossary(e);
            }
        }

        /// <summary>
        /// A locked checkbox means another glossary for the same pair is selected, so the click is
        /// ignored.
        /// </summary>
        private void ChangeGlossarySelection(DataGridViewCellEventArgs e)
        {
            // Cell 0 is the Use checkbox column.
            if ((glossaryGridView.Rows[e.RowIndex].Cells[0] as DataGridViewCheckBoxCell).ReadOnly)
            {
                return;
            }

            DisplayGlossaryData selectedGlossary = displayGlossaryDataBindingSource[e.RowIndex] as DisplayGlossaryData;
            SelectOrDeselectGlossary(selectedGlossary, e.RowIndex);

            // Update and Refresh repaint the grid so the lock styling shows at once.
            glossaryGridView.Update();
            glossaryGridView.Refresh();
        }

        /// <summary>
        /// Toggles Use on the clicked row and mirrors the change in
        /// Settings.GeneralSettings.Glossaries, then locks or unlocks every other row with the same
        /// source and target. Example: with rows A (X to Y), B (X to Y) and C (Z to Y), selecting A
        /// adds A to Settings and locks B. Deselecting A removes it and unlocks B, and C is never
        /// touched.
        /// </summary>
        private void SelectOrDeselectGlossary(DisplayGlossaryData selectedGlossary, int rowIndex)
        {
            List<int> indexOfModifiedRows = new List<int>();

            for (int i = 0; i < glossaryGridView.Rows.Count; i++)
            {
                // When i equals rowIndex, this is the same object as selectedGlossary.
                DisplayGlossaryData glossary = displayGlossaryDataBindingSource[i] as DisplayGlossaryData;
                if (i == rowIndex)
                {
                    bool isGlossarySelect = (displayGlossaryDataBindingSource[i] as DisplayGlossaryData).Use;
                    if (!isGlossarySelect)
                    {
                        // The pair is converted back from display codes through LanguageByCode
                        // before it is stored.
                        Settings.GeneralSettings.Glossaries.Add(new ApiClient.Models.Glossary
                        {
                            GlossaryId = glossary.Id,
                            SourceLang = LanguageByCode[glossary.Source],
                            TargetLang = LanguageByCode[glossary.Target],
                        });
                    }
                    else
                    {
                        // Removes every entry with this id, so repeated entries are dropped too.
                        Settings.GeneralSettings.Glossaries = Settings.GeneralSettings.Glossaries.Where(g => g.GlossaryId != glossary.Id).ToList();
                    }
                    (displayGlossaryDataBindingSource[i] as DisplayGlossaryData).Use = !selectedGlossary.Use;
                }
                else if (glossary.Source.Equals(selectedGlossary.Source) && glossary.Target.Equals(selectedGlossary.Target))
                {
                    // Same pair as the clicked row; these rows are locked or unlocked after the
                    // loop.
                    indexOfModifiedRows.Add(i);
                }
            }
            // Called after the loop, when selectedGlossary.Use already holds the new state.
            DisabeleSimilarGlossaries(selectedGlossary, indexOfModifiedRows);
        }

        /// <summary>
        /// Locks, greys and adds a tooltip to the listed rows when the selected glossary is now in
        /// use; otherwise it restores them. It reads Use after the toggle, so it must run after
        /// SelectOrDeselectGlossary has updated the flag.
        /// </summary>
        private void DisabeleSimilarGlossaries(DisplayGlossaryData selectedGlossary, List<int> modifiedRowsIndexes)
        {
            foreach (var i in modifiedRowsIndexes)
            {
                if (selectedGlossary.Use)
                {
                    (glossaryGridView.Rows[i].Cells[0] as DataGridViewCheckBoxCell).ReadOnly = true;
                    glossaryGridView.Rows[i].DefaultCellStyle.ForeColor = Color.LightGray;
                    foreach (DataGridViewCell cell in glossaryGridView.Rows[i].Cells)
                    {
                        cell.ToolTipText = "Only one glossary can be selected for each language pair.";
                    }
                }
                else
                {
                    (glossaryGridView.Rows[i].Cells[0] as DataGridViewCheckBoxCell).ReadOnly = false;
                    glossaryGridView.Rows[i].DefaultCellStyle.ForeColor = Color.Black;
                    foreach (DataGridViewCell cell in glossaryGridView.Rows[i].Cells)
                    {
                        cell.ToolTipText = "";
                    }
                }
            }
        }

        /// <summary>
        /// Asks for confirmation with a dialog type that depends on whether the glossary is
        /// selected, then deletes it through the API. A selected glossary is deselected first,
        /// which removes it from Settings and unlocks rows with the same pair even if the delete
        /// then fails.
        /// </summary>
        private async Task DeleteGlossary(DataGridViewCellEventArgs e)
        {
            DisplayGlossaryData displayGloss = displayGlossaryDataBindingSource[e.RowIndex] as DisplayGlossaryData;
            using (DeleteWaningForm deleteDialog = new DeleteWaningForm(displayGloss.Use ? DeleteWaningForm.DialogType.DeleteSelected : DeleteWaningForm.DialogType.DeleteUnselected))
            {
                if (deleteDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                {
                    if (displayGloss.Use)
                    {
                        SelectOrDeselectGlossary(displayGloss, e.RowIndex);
                    }

                    var apiClient = deeplApiClientFactory.Create(auth_key_tb.Text);
                    bool result = await apiClient.DeleteGlossary(displayGloss.Id);

                    // The row is removed only when the service reports success.
                    if (result)
                    {
                        displayGlossaryDataBindingSource.Remove(displayGloss);
                    }
                    glossaryGridView.Update();
                    glossaryGridView.Refresh();
                }
            }
        }

        /// <summary>
        /// Hover highlight: tints the row and switches its delete icon to the dark form;
        /// CellMouseLeave reverses both.
        /// </summary>
        private void dataGridView1_CellMouseMove(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex != -1)
            {
                Color c = System.Drawing.ColorTranslator.FromHtml("#F7FAFD");
                glossaryGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = c;
                (displayGlossaryDataBindingSource[e.RowIndex] as DisplayGlossaryData).Delete = darkDeleteIcon;

            }
        }

        private void dataGridView1_CellMouseLeave(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex != -1)
            {
                glossaryGridView.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.White;
                (displayGlossaryDataBindingSource[e.RowIndex] as DisplayGlossaryData).Delete = lightDeleteIcon;
            }
        }

        /// <summary>
        /// Sorts by Name, Source or Target when that header is clicked, toggling between ascending
        /// and descending. The Use and delete columns, and the hidden Id column through the default
        /// case, do nothing.
        /// </summary>
        private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex == 0 || e.ColumnIndex == 5)
            {
                return;
            }

            // Copies the items so the binding source can be cleared and refilled in sorted order.
            List<DisplayGlossaryData> glossaries = displayGlossaryDataBindingSource.List.Cast<DisplayGlossaryData>().ToList();

            Func<DisplayGlossaryData, string> orderConditionProvider;
            switch (e.ColumnIndex)
            {
                case 1:
                    orderConditionProvider = (g) => g.Name;
                    break;
                case 2:
                    orderConditionProvider = (g) => g.Source;
                    break;
                case 3:
                    orderConditionProvider = (g) => g.Target;
                    break;
                default:
                    return;
            }
            List<DisplayGlossaryData> sortedGlossaries;
            // Unsorted and descending both lead to ascending, so clicks alternate ascending,
            // descending, ascending.
            if (sortingStatesByColumnIdx[e.ColumnIndex] == SortingState.Descendent || sortingStatesByColumnIdx[e.ColumnIndex] == SortingState.Unsorted)
            {
                sortedGlossaries = glossaries.OrderBy(g => orderConditionProvider(g)).ToList();
                sortingStatesByColumnIdx[e.ColumnIndex] = SortingState.Ascendent;
                glossaryGridView.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
            }
            else
            {
                sortedGlossaries = glossaries.OrderByDescending(g => orderConditionProvider(g)).ToList();
                sortingStatesByColumnIdx[e.ColumnIndex] = SortingState.Descendent;
                glossaryGridView.Columns[e.ColumnIndex].HeaderCell.SortGlyphDirection = SortOrder.Descending;
            }

            // Refilling the source recreates the grid rows, which drops per-row lock styling and
            // checkbox values.
            displayGlossaryDataBindingSource.Clear();
            foreach (DisplayGlossaryData g in sortedGlossaries)
            {
                displayGlossaryDataBindingSource.Add(g);
            }

            // Reapplies the locks and checkbox states lost by the refill.
            SetUnableGlosssary();
        }

        public enum SortingState
        {
            Unsorted,
            Ascendent,
            Descendent
        }

        /// <summary>
        /// Fetches the languages that glossaries support, then opens the import dialog with the
        /// current names, the language map, the key and the factory. A created glossary is appended
        /// as the last row and locked when Settings already holds a glossary for its pair. A failed
        /// language fetch throws a WebException.
        /// </summary>
        private void importBtn_Click(object sender, EventArgs e)
        {
            List<DisplayGlossaryData> glossaries = displayGlossaryDataBindingSource.List.Cast<DisplayGlossaryData>().ToList();

            var apiClient = deeplApiClientFactory.Create(auth_key_tb.Text);
            var languages = apiClient.GetGlossaryLanguages().GetAwaiter().GetResult();
            if (!languages.IsSuccess)
            {
                throw new WebException(LocalizationHelper.Instance.GetResourceString("CommunicationError"), WebExceptionStatus.ConnectFailure);
            }
            Dictionary<Language, List<Language>> convertedLanguages = ConvertGlossaryLanguages(languages.Value);
            using (ImportGlossaryForm importDialog = new ImportGlossaryForm(glossaries.Select(g => g.Name).ToList(), convertedLanguages, LanguageByCode, auth_key_tb.Text, environment, deeplApiClientFactory))
            if (importDialog.ShowDialog(this) == DialogResult.OK && importDialog.CreatedGlossary != null)
            {
                // The imported row gets the light delete icon, like rows from the fetch.
                importDialog.CreatedGlossary.Delete = lightDeleteIcon;
                displayGlossaryDataBindingSource.Add(importDialog.CreatedGlossary);
                // The new row is the last one, at Count - 1.
                if (Settings.GeneralSettings.Glossaries.Any(g => g.SourceLang.Equals(LanguageByCode[importDialog.CreatedGlossary.Source]) && g.TargetLang.Equals(LanguageByCode[importDialog.CreatedGlossary.Target])))
                {
                    (glossaryGridView.Rows[displayGlossaryDataBindingSource.Count - 1].Cells[0] as DataGridViewCheckBoxCell).ReadOnly = true;
                    glossaryGridView.Rows[displayGlossaryDataBindingSource.Count - 1].DefaultCellStyle.ForeColor = Color.LightGray;
                    foreach (DataGridViewCell cell in glossaryGridView.Rows[displayGlossaryDataBindingSource.Count - 1].Cells)
                    {
                        cell.ToolTipText = "Only one glossary can be selected for each language pair.";
                    }
                }
            }
            glossaryGridView.Update();
            glossaryGridView.Refresh();
        }

        /// <summary>
        /// Groups the supported pairs by source language after converting each DeepL code with
        /// DeepLLanguageCodeHelper. Example: pairs X to Y, X to Z and Y to X become X mapped to [Y,
        /// Z] and Y mapped to [X]. The grouping depends on Language equality for the dictionary
        /// keys.
        /// </summary>
        private Dictionary<Language, List<Language>> ConvertGlossaryLanguages(ApiClient.Models.SupportedLanguageList languages)
        {
            Dictionary<Language, List<Language>> convertedLanguages = new Dictionary<Language, List<Language>>();
            foreach (var lang in languages.SupportedLanguages)
            {
                var rentazoSourceLangCode = DeepLLanguageCodeHelper.ConvertDeepLLangCodeToRentaZo3LetterLangCode(lang.SourceLang);
                var sourceLang = new Language(rentazoSourceLangCode);
                var rentazoTargetLangCode = DeepLLanguageCodeHelper.ConvertDeepLLangCodeToRentaZo3LetterLangCode(lang.TargetLang);
                var targetLang = new Language(rentazoTargetLangCode);
                if (convertedLanguages.ContainsKey(sourceLang))
                {
                    convertedLanguages[sourceLang].Add(targetLang);
                }
                else
                {
                    convertedLanguages.Add(sourceLang, new List<Language> { targetLang });
                }
            }
            return convertedLanguages;
        }
        /// <summary>
        /// Only an OK close writes back. The glossary list in Settings is rebuilt from the Use
        /// flags of the displayed rows, so it ends up matching the grid, and the stored formality,
        /// formatting and model are replaced.
        /// </summary>
        private void DeepLMTOptionsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                Settings.GeneralSettings.Glossaries.Clear();
                List<DisplayGlossaryData> currentlyDisplayedGlossaries = displayGlossaryDataBindingSource.List.Cast<DisplayGlossaryData>().ToList();
                foreach (var c in currentlyDisplayedGlossaries)
                {
                    if (c.Use)
                    {
                        Settings.GeneralSettings.Glossaries.Add(new ApiClient.Models.Glossary
                        {
                            GlossaryId = c.Id,
                            SourceLang = LanguageByCode[c.Source],
                            TargetLang = LanguageByCode[c.Target],
                        });
                    }
                }
                Settings.GeneralSettings.Formality = formality;
                Settings.GeneralSettings.Formatting = formatting;
                Settings.GeneralSettings.SelectedModel = selectedModel;
            }
        }

        /// <summary>
        /// The three handlers ignore the Checked state and fire on both unchecking and checking, so
        /// the value from the last event to fire is kept.
        /// </summary>
        private void defaultRb_CheckedChanged(object sender, EventArgs e)
        {
            formality = DeepLV2MTPluginDirector.Formality.Default;
        }

        private void formalRb_CheckedChanged(object sender, EventArgs e)
        {
            formality = DeepLV2MTPluginDirector.Formality.More;
        }

        private void informalRb_CheckedChanged(object sender, EventArgs e)
        {
            formality = DeepLV2MTPluginDirector.Formality.Less;
        }

        /// <summary>
        /// Runs after the constructor has filled the grid, so locks and checkbox values can be
        /// applied to rows that now exist.
        /// </summary>
        private void DeepLMTOptionsForm_Shown(object sender, EventArgs e)
        {
            SetUnableGlosssary();
        }

        /// <summary>
        /// The Use checkbox column has no data binding, so its value is set here from each row's
        /// Use flag. A row whose pair matches a Settings glossary that is also displayed is shown
        /// checked when its own Use is set, and is otherwise locked and greyed. An empty grid
        /// returns early, before Rows[0] is read.
        /// </summary>
        private void SetUnableGlosssary()
        {
            if (displayGlossaryDataBindingSource.Count == 0)
            {
                return;
            }
            glossaryGridView.ClearSelection();
            // Moves the current cell to the delete column of the first row.
            glossaryGridView.CurrentCell = glossaryGridView.Rows[0].Cells[5];
            var existingGlossaries = displayGlossaryDataBindingSource.List.Cast<DisplayGlossaryData>().ToList();
            for (int i = 0; i < displayGlossaryDataBindingSource.Count; i++)
            {
                DisplayGlossaryData glossary = displayGlossaryDataBindingSource[i] as DisplayGlossaryData;
                // if glossary is present in plugin settings
                if (Settings.GeneralSettings.Glossaries.Any(glossaryFromSettings => existingGlossaries.Any(existingGlossary => existingGlossary.Id == glossaryFromSettings.GlossaryId)
                            && glossaryFromSettings.SourceLang.Equals(LanguageByCode[glossary.Source]) && glossaryFromSettings.TargetLang.Equals(LanguageByCode[glossary.Target])))
                {
                    if (glossary.Use)
                    {
                        (glossaryGridView.Rows[i].Cells[0] as DataGridViewCheckBoxCell).Value = (glossaryGridView.Rows[i].Cells[0] as DataGridViewCheckBoxCell).TrueValue;
                    }
                    else
                    {
                        (glossaryGridView.Rows[i].Cells[0] as DataGridViewCheckBoxCell).ReadOnly = true;
                        glossaryGridView.Rows[i].DefaultCellStyle.ForeColor = Color.LightGray;
                        foreach (DataGridViewCell cell in glossaryGridView.Rows[i].Cells)
                        {
                            cell.ToolTipText = "Only one glossary can be selected for each language pair.";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the link as visited and passes the documentation address to Process.Start.
        /// </summary>
        private void formalityLinkLbl_LinkClicked_1(object sender, LinkLabelLinkClickedEventArgs e)
        {
            formalityLinkLbl.LinkVisited = true;
            System.Diagnostics.Process.Start("https://docs.example/current/en/Workspace/deepl-mt-plugin-settings-apiv2.html");
        }

        /// <summary>
        /// Fires both when XML is checked and when it is unchecked by choosing HTML, so this one
        /// handler keeps formatting in step with the pair.
        /// </summary>
        private void xmlRxb_CheckedChanged(object sender, EventArgs e)
        {
            formatting = xmlRxb.Checked ? DeepLMTOptions.RequestFormattingOptions.XML : DeepLMTOptions.RequestFormattingOptions.HTML;
        }
    }
}
