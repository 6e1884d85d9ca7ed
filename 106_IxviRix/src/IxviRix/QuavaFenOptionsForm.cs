/*
 * Runs the QuavaFen options dialog. It loads stored options into the token and endpoint fields and
 * into a grid of language pairs, lets the user validate a token against an endpoint, and writes
 * the chosen settings back when the dialog closes with OK. OnLoad and a successful validation both
 * fill the grid from a list of string[][] entries, where the first array holds the pair label
 * followed by its template names. The loginResult field is the shared state: OnLoad, validation
 * and the endpoint edit button replace it, and FormClosing copies its token, endpoint and language
 * list into Options. Options must be assigned before the form loads, because OnLoad reads it
 * directly.
 */
using RentaZo.MTInterfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace IxviRix
{
    /// <summary>
    /// Options window for the QuavaFen plug-in.
    /// </summary>
    public partial class QuavaFenOptionsForm : Form
    {
        /// <summary>
        /// Persists the options.
        /// </summary>
        public QuavaFenOptions Options { get; set; }

        /// <summary>
        /// The rentaZo environment. Used to access localization resources.
        /// </summary>
        private IEnvironment environment;

        /// <summary>
        /// Constructs the QuavaFen options window.
        /// </summary>
        /// <param name="environment">The rentaZo environment. Used to access localization resources.</param>
        public QuavaFenOptionsForm(IEnvironment environment)
        {
            // The designer builds the controls first, so SetTexts below can overwrite the
            // designer's fixed texts with localized ones.
            InitializeComponent();
            // Kept for the help button: isShowHelpSupported and btnHelp_Click both inspect this
            // object.
            this.environment = environment;
            SetTexts();
        }




        /// <summary>
        /// Holds the token, endpoint and language list that FormClosing saves on OK. OnLoad,
        /// btnValidate_Click and the endpoint edit button each replace it. The saved token
        /// therefore comes from the last load or validation, not from whatever is currently typed
        /// in tbPassword.
        /// </summary>
        private LoginResult loginResult;

        /// <summary>
        /// Sets the texts of the controls, based on localization.
        /// </summary>
        public void SetTexts()
        {
            // Each visible text is looked up by resource key. Editing a designer Text property has
            // no effect at run time, because these assignments override it.
            this.Text = LocalizationHelper.Instance.GetResourceString("OptionsFormText");
            groupBoxAuthenticate.Text = LocalizationHelper.Instance.GetResourceString("GroupBoxAuthenticationText");
            groupBoxAvailability.Text = LocalizationHelper.Instance.GetResourceString("GroupBoxAvailability");
            lblAPIEndpoint.Text = LocalizationHelper.Instance.GetResourceString("lblAPIEndpoint");
            btnEditAPIEndpoint.Text = LocalizationHelper.Instance.GetResourceString("btnEditAPIEndpoint1");
            lblPassword.Text = LocalizationHelper.Instance.GetResourceString("lblPasswordText");
            // Starts empty, because the status is only filled in by OnLoad or after a validation.
            lblAuthStatus.Text = "";
            lnklblCmtLink.Text = LocalizationHelper.Instance.GetResourceString("lnklblCmtLinkText");
            LangPairs.HeaderText = LocalizationHelper.Instance.GetResourceString("langPairsToTemplateC0Text");
            Template.HeaderText = LocalizationHelper.Instance.GetResourceString("langPairsToTemplateC1Text");
            tags.HeaderText = LocalizationHelper.Instance.GetResourceString("langPairsToTemplateC2Text");
            btnHelp.Text = LocalizationHelper.Instance.GetResourceString("btnHelpText");
            btnValidate.Text = LocalizationHelper.Instance.GetResourceString("btnValidateText");
            btnOK.Text = LocalizationHelper.Instance.GetResourceString("btnOKText");
            btnCancel.Text = LocalizationHelper.Instance.GetResourceString("btnCancelText");

        }

        /// <summary>
        /// Handles the Click event of the OK button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // The designer already gives btnOK a DialogResult of OK. Setting it again here still
            // matters, because FormClosing branches on this value to decide whether to save.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Handles the SelectionChanged event of the langPairsToTemplate DataGridView.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void langPairsToTemplate_SelectionChanged(object sender, EventArgs e)
        {
            // Starts true, so an empty grid counts as complete and leaves OK enabled.
            bool allSelected = true;

            for (int i = 0; i < langPairsToTemplate.Rows.Count; i++)
            {
                // Column 1 is the template combo and column 2 is the tags combo. A null Value in
                // either one means that row is not yet configured.
                if ((langPairsToTemplate.Rows[i].Cells[1].Value == null) || (langPairsToTemplate.Rows[i].Cells[2].Value == null))
                {
                    allSelected = false;
                    break;
                }
            }

            btnOK.Enabled = allSelected;
        }

        /// <summary>
        /// Handles the FormClosing event of the QuavaFenOptionsForm.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void QuavaFenOptionsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // OK replaces the stored settings. Abort, which the Cancel button sets, closes without
            // asking. Any other result, such as closing from the title bar, asks the user to
            // confirm.
            if (DialogResult == DialogResult.OK)
            {
                // The token and endpoint come from loginResult, so text typed after the last
                // validation is not saved.
                Options.SecureSettings.Password = loginResult.Password;
                Options.GeneralSettings.APIEndpoint = loginResult.APIEndpoint;
                // The list is rebuilt from scratch, one entry per grid row, so pairs that are no
                // longer shown drop out.
                Options.GeneralSettings.SelectedLanguagesAndFormatting = new List<string>();
                foreach (DataGridViewRow row in langPairsToTemplate.Rows)
                {
                    // The tags cell holds a localized display string. It is converted to its
                    // stored value so the saved entry does not depend on the UI language. This
                    // relies on OK being enabled only when every tags cell is non-null.
                    string resourceformattingString = LocalizationHelper.Instance.MatchResourceStringToRealValueString(row.Cells[2].Value.ToString());
                    // Saved entry format is "pair;template;tags", for example "en-de;Generic;"
                    // followed by the converted tags value. OnLoad later splits on ';' to read it
                    // back.
                    Options.GeneralSettings.SelectedLanguagesAndFormatting.Add(row.Cells[0].Value + ";" + row.Cells[1].Value + ";" + (resourceformattingString));
                }
                Options.GeneralSettings.AllSupportedLanguages = loginResult.AllSupportedLanguages;
            }
            else if (DialogResult != DialogResult.Abort)
            {
                // Answering No sets e.Cancel, which keeps the dialog open. Answering Yes lets it
                // close without saving.
                DialogResult dialogResultVar = MessageBox.Show(LocalizationHelper.Instance.GetResourceString("AbortMessageText"), LocalizationHelper.Instance.GetResourceString("AbortMessageCaption"), MessageBoxButtons.YesNo);
                if (dialogResultVar == DialogResult.No)
                {
                    e.Cancel = true;
                }
            }


        }

        /// <summary>
        /// Handles the Load event of the QuavaFenOptionsForm.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // These resets run on every load, so a reused form instance does not show a link or
            // status left over from an earlier showing.
            lnklblCmtLink.Visible = false;
            lblAuthStatus.Text = "";
            // Help is enabled only when the environment's runtime type implements an interface
            // named IEnvironment2.
            btnHelp.Enabled = isShowHelpSupported();
            // Gives FormClosing a non-null result with empty token and endpoint, even when no
            // token is stored.
            loginResult = new LoginResult();

            if (!string.IsNullOrEmpty(Options.GeneralSettings.APIEndpoint))
            {
                tbAPIEndpoint.Text = Options.GeneralSettings.APIEndpoint;
            }
            else
            {
                // With no stored endpoint, the box shows the built-in default, and
                // btnValidate_Click will send that value.
                tbAPIEndpoint.Text = GalnoTro.Storage.DefaultAPI_Endpoint;
            }

            // A stored token is treated as already validated. No call is made to the service, and
            // the grid is rebuilt from the cached language list.
            if (!string.IsNullOrEmpty(Options.SecureSettings.Password))
            {
                lblAuthStatus.Text = LocalizationHelper.Instance.GetResourceString("lblAuthStatusSuccess"); 
                loginResult.LoginSuccessful = true;
                loginResult.Password = Options.SecureSettings.Password;
                loginResult.APIEndpoint = Options.GeneralSettings.APIEndpoint;
                // Assigning the text raises TextChanged, which enables the Validate button.
                tbPassword.Text = Options.SecureSettings.Password;

                // A null cached list means no pairs are known, so the console link is shown
                // instead of filling the grid.
                if (Options.GeneralSettings.AllSupportedLanguages != null)
                {
                    loginResult.AllSupportedLanguages = Options.GeneralSettings.AllSupportedLanguages;
                    foreach (string[][] lp in Options.GeneralSettings.AllSupportedLanguages)
                    {
                        DataGridViewTextBoxCell langPairColumn = new DataGridViewTextBoxCell();
                        // Element [0][0] is the pair label. For lp[0] = {"en-de", "Generic",
                        // "Legal"}, the row label is "en-de".
                        langPairColumn.Value = lp[0][0];
                        DataGridViewComboBoxCell templateColumn = new DataGridViewComboBoxCell();
                        // Starts at index 1 to skip the label. In the example, the template combo
                        // gets two items, "Generic" and "Legal".
                        for (int i = 1; i < lp[0].Length; i++)
                        {
                            templateColumn.Items.Add(lp[0][i]);
                        }
                        DataGridViewComboBoxCell taggingColumn = new DataGridViewComboBoxCell();
                        // The three tags options are localized display strings. FormClosing maps
                        // the chosen one back to its stored value.
                        taggingColumn.Items.Add(LocalizationHelper.Instance.GetResourceString("TagsAndFormattingOptionNone"));
                        taggingColumn.Items.Add(LocalizationHelper.Instance.GetResourceString("TagsAndFormattingOptionOnlyFormatting"));
                        taggingColumn.Items.Add(LocalizationHelper.Instance.GetResourceString("TagsAndFormattingOptionAll"));

                        DataGridViewRow row = new DataGridViewRow();
                        row.Cells.Add(langPairColumn);
                        row.Cells.Add(templateColumn);
                        row.Cells.Add(taggingColumn);
                        langPairsToTemplate.Rows.Add(row);
                    }
                }
                else
                {
                    lnklblCmtLink.Visible = true;
                }
                

                // Restores each row's saved template and tags choice by matching the pair label
                // against the stored entries.
                if (Options.GeneralSettings.SelectedLanguagesAndFormatting != null && langPairsToTemplate.Rows.Count > 0)
                {
                    for (int j = 0; j < langPairsToTemplate.Rows.Count; j++)
                    {
                        for (int i = 0; i < Options.GeneralSettings.SelectedLanguagesAndFormatting.Count; i++)
                        {
                            var langPair = langPairsToTemplate.Rows[j].Cells[0].Value.ToString();
                            // Each entry has the form "pair;template;tags". Index 0 is the pair,
                            // index 1 the template and index 2 the tags value.
                            var settings = Options.GeneralSettings.SelectedLanguagesAndFormatting[i].Split(';');
                            var LP = settings[0];
                            var templateNextSetting = settings[1];
                            var formattingOptionNextSetting = settings[2];

                            // Stored formatting options may be localized; normalize them before matching to the resource string.
                            if (!LocalizationHelper.Instance.ValueStringIsDefault(formattingOptionNextSetting))
                            {
                                formattingOptionNextSetting = LocalizationHelper.Instance.MatchResourceStringToRealValueString(formattingOptionNextSetting);
                            }
                            // After normalizing, the stored value is converted to the resource
                            // string that the tags combo actually lists as an item.
                            formattingOptionNextSetting = LocalizationHelper.Instance.MatchRealValueStringToResourceString(formattingOptionNextSetting);
                            // For each row, the first stored entry with the same pair label wins,
                            // and break stops the scan. Rows with no matching entry keep null
                            // cells.
                            if (langPair == LP)
                            {
                                langPairsToTemplate.Rows[j].Cells[1].Value = templateNextSetting;
                                langPairsToTemplate.Rows[j].Cells[2].Value = formattingOptionNextSetting;
                                break;
                            }
                        }
                    }
                }
                // Rows with no stored entry keep a null tags Value and are skipped here, as are
                // all rows when SelectedLanguagesAndFormatting is null.
                foreach (DataGridViewRow row in langPairsToTemplate.Rows)
                {
                    // Each remaining row's entry is rebuilt in stored form and appended if it is
                    // not already present, so an exact match is never added twice.
                    if (row.Cells[2].Value == null || Options.GeneralSettings.SelectedLanguagesAndFormatting == null) continue;
                    var formattingOptionNextSetting = row.Cells[2].Value.ToString();
                    formattingOptionNextSetting = LocalizationHelper.Instance.MatchResourceStringToRealValueString(formattingOptionNextSetting);
                    if (!Options.GeneralSettings.SelectedLanguagesAndFormatting.Contains(row.Cells[0].Value + ";" + row.Cells[1].Value + ";" + (formattingOptionNextSetting)))
                    {
                        Options.GeneralSettings.SelectedLanguagesAndFormatting.Add(row.Cells[0].Value + ";" + row.Cells[1].Value + ";" + (formattingOptionNextSetting));
                    }
                }
            }

            // Without a stored token, OK stays disabled no matter what the grid holds. The user
            // must validate first.
            bool allSelected = string.IsNullOrEmpty(Options.SecureSettings.Password) ? false : true;
            if (!allSelected) { btnOK.Enabled = false; return; }
            // Repeats the completeness check used by the grid event handlers. With a token and
            // zero rows, OK ends up enabled.
            for (int i = 0; i < langPairsToTemplate.Rows.Count; i++)
            {
                if ((langPairsToTemplate.Rows[i].Cells[1].Value == null) || (langPairsToTemplate.Rows[i].Cells[2].Value == null))
                {
                    allSelected = false;
                    break;
                }
            }

            btnOK.Enabled = allSelected;

        }

        /// <summary>
        /// Handles the TextChanged event of the tbPassword text box.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void tbUserNamePassword_TextChanged(object sender, EventArgs e)
        {
            // Validation needs a token, so Validate is disabled while the token box is empty.
            btnValidate.Enabled = (string.IsNullOrEmpty(tbPassword.Text)) ? false : true;
        }

        /// <summary>
        /// Sets the enabled state of the controls (text boxes, grid, buttons) during login.
        /// </summary>
        /// <param name="enabled">Whether the controls should be enabled or disabled.</param>
        private void setControlsEnabledState(bool enabled)
        {
            // Called with false while a login runs and with true when it finishes. The progress
            // bar is shown exactly when the inputs are disabled.
            tbPassword.Enabled = enabled;
            btnValidate.Enabled = enabled;
            langPairsToTemplate.Enabled = enabled;
            progressBar.Visible = !enabled;
            btnCancel.Enabled = enabled;
        }

        /// <summary>
        /// Object that keeps the login result - the token and endpoint, and whether the login was successful.
        /// </summary>
        private class LoginResult
        {
            /// <summary>
            /// Whether the login was successful.
            /// </summary>
            public bool LoginSuccessful;

            /// <summary>
            /// Token and API endpoint
            /// </summary>
            public string Password = "";
            /// <summary>
            /// Endpoint the login was attempted against. FormClosing saves it on OK.
            /// </summary>
            public string APIEndpoint = "";

            /// <summary>
            /// One entry per language pair. Element [0][0] is the pair label and [0][1..] are its
            /// template names. It is null when the login fails or when nothing was cached.
            /// </summary>
            public List<string[][]> AllSupportedLanguages;

            /// <summary>
            /// Set only when the login threw. handleLoginFinished checks it before LoginSuccessful
            /// to choose the communication-error message.
            /// </summary>
            public Exception Exception;
        }

        /// <summary>
        /// Logs into QuavaFen, using the specified token and endpoint.
        /// </summary>
        /// <param name="password">The QuavaFen token to use to log in.</param>
        /// <param name="apiendpoint">The API endpoint to connect to.</param>
        private async Task<LoginResult> loginCore(string password, string apiendpoint)
        {
            // This local shadows the field. The token and endpoint are recorded before the call,
            // so they are kept even if the login fails.
            LoginResult loginResult = new LoginResult() { Password = password, APIEndpoint = apiendpoint };
            try
            {
                // Task.Run moves the blocking login call off the UI thread. Awaiting it brings
                // execution back to the UI thread afterward.
                var tokenCode = await Task.Run(() => GalnoTroHelper.Login(password, apiendpoint));

                // An empty or null token code means the service rejected the login without
                // throwing. In that case no language list is requested.
                if (string.IsNullOrEmpty(tokenCode))
                {
                    loginResult.LoginSuccessful = false;
                }
                else
                {
                    loginResult.LoginSuccessful = true;

                    // The code from the first call authenticates the second call, so the two calls
                    // must run in this order.
                    var supportedLanguages = await Task.Run(() => 
                    GalnoTroHelper.ListSupportedLanguages(tokenCode, apiendpoint));

                    loginResult.AllSupportedLanguages = supportedLanguages;
                }
            }
            catch (Exception ex)
            {
                // Every exception is captured here and reported through the result, so
                // btnValidate_Click never sees a thrown login error.
                loginResult.LoginSuccessful = false;
                loginResult.Exception = ex;
            }

            return loginResult;
        }

        /// <summary>
        /// Handles the end of the asynchronous login process.
        /// </summary>
        private void handleLoginFinished()
        {
            // Skips all UI updates if the form was disposed while the login was awaited.
            if (this.IsDisposed == false)
            {
                // There are three outcomes: an exception, a rejected token, or success. Each
                // outcome sets the status label. OK is disabled in the two failure cases.
                if (loginResult.Exception != null)
                {
                    lblAuthStatus.Visible = true;
                    lblAuthStatus.Text = LocalizationHelper.Instance.GetResourceString("lblAuthStatusFail");
                    string caption = LocalizationHelper.Instance.GetResourceString("LoginErrorMessageCaption");
                    string msg = LocalizationHelper.Instance.GetResourceString("LoginErrorMessageCommunicationText");
                    MessageBox.Show(this, string.Format(msg, loginResult.Exception.Message), caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    btnOK.Enabled = false;
                }
                else
                {
                    if (!loginResult.LoginSuccessful)
                    {
                        lblAuthStatus.Visible = true;
                        lblAuthStatus.Text = LocalizationHelper.Instance.GetResourceString("lblAuthStatusFail");
                        string caption = LocalizationHelper.Instance.GetResourceString("LoginErrorMessageCaption");
                        string msg = LocalizationHelper.Instance.GetResourceString("LoginErrorMessageInvalidEmptyText");
                        string title = LocalizationHelper.Instance.GetResourceString("LoginErrorMessageInvalidEmptyTitle");

                        // The dialog is shown modally and then disposed right away, because it is
                        // not reused.
                        QuavaFenMessageBox customTxtBox = new QuavaFenMessageBox(caption, title, msg);
                        var dialogResult = customTxtBox.ShowDialog();
                        customTxtBox.Dispose();
                        btnOK.Enabled = false;
                    }
                    else
                    {
                        lblAuthStatus.Visible = true;
                        lblAuthStatus.Text = LocalizationHelper.Instance.GetResourceString("lblAuthStatusSuccess");

                        //blank old options
                        langPairsToTemplate.Rows.Clear();


                        // Success with no language pairs shows the console link and leaves OK
                        // disabled.
                        if (loginResult.AllSupportedLanguages.Count == 0)
                        {
                            lnklblCmtLink.Visible = true;
                            btnOK.Enabled = false;
                        }
                        else
                        {
                            lnklblCmtLink.Visible = false;
                            foreach (string[][] lp in loginResult.AllSupportedLanguages)
                            {
                                DataGridViewTextBoxCell langPairColumn = new DataGridViewTextBoxCell();
                                langPairColumn.Value = lp[0][0];
                                DataGridViewComboBoxCell templateColumn = new DataGridViewComboBoxCell();
                                for (int i = 1; i < lp[0].Length; i++)
                                {
                                    templateColumn.Items.Add(lp[0][i]);
                                }
                                DataGridViewComboBoxCell taggingColumn = new DataGridViewComboBoxCell();
                                taggingColumn.Items.Add(LocalizationHelper.Instance.GetResourceString("TagsAndFormattingOptionNone"));
                                taggingColumn.Items.Add(LocalizationHelper.Instance.GetResourceString("TagsAndFormattingOptionOnlyFormatting"));
                                taggingColumn.Items.Add(LocalizationHelper.Instance.GetResourceString("TagsAndFormattingOptionAll"));

                                DataGridViewRow row = new DataGridViewRow();
                                row.Cells.Add(langPairColumn);
                                row.Cells.Add(templateColumn);
                                row.Cells.Add(taggingColumn);
                                langPairsToTemplate.Rows.Add(row);
                            }
                        }

                        // Fresh results default to the first template and the "All" tag option.
                        // A pair with no templates keeps an empty template cell.
                        for (int i = 0; i < langPairsToTemplate.Rows.Count; i++)
                        {
                            // Setting these values raises CellValueChanged, whose check enables OK
                            // once every row has both values. A row with no templates keeps OK
                            // disabled.
                            if ((langPairsToTemplate.Rows[i].Cells[1] as DataGridViewComboBoxCell).Items.Count > 0)
                                (langPairsToTemplate.Rows[i].Cells[1] as DataGridViewComboBoxCell).Value = (langPairsToTemplate.Rows[i].Cells[1] as DataGridViewComboBoxCell).Items[0].ToString();
                            (langPairsToTemplate.Rows[i].Cells[2] as DataGridViewComboBoxCell).Value = LocalizationHelper.Instance.GetResourceString("TagsAndFormattingOptionAll");
                        }
                    }
                }

                // Re-enables the inputs after every outcome, including failures, so the user can
                // correct the token and try again.
                setControlsEnabledState(true);

            }
        }

        private delegate void LoginDelegate(string userName, string password);

        /// <summary>
        /// Handles the Click event of the button Cancel
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Abort is the one result that FormClosing accepts without asking for confirmation.
            // The designer also gives this button Abort, so clicking it closes the dialog.
            DialogResult = DialogResult.Abort;
        }



        /// <summary>
        /// Handles the CurrentCellDirtyStateChanged event of the DataGridView displaying languge pairs.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void langPairsToTemplate_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Committing right away makes a combo selection raise CellValueChanged immediately,
            // rather than only when the cell loses focus.
            if (langPairsToTemplate.IsCurrentCellDirty)
            {
                langPairsToTemplate.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Handles the CellValueChanged event of the DataGridView displaying languge pairs.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void langPairsToTemplate_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Same rule as the SelectionChanged handler. A row missing either its template or its
            // tags value disables OK, and an empty grid enables it.
            bool allSelected = true;

            for (int i = 0; i < langPairsToTemplate.Rows.Count; i++)
            {
                if ((langPairsToTemplate.Rows[i].Cells[1].Value == null) || (langPairsToTemplate.Rows[i].Cells[2].Value == null))
                {
                    allSelected = false;
                    break;
                }
            }

            btnOK.Enabled = allSelected;
        }

        /// <summary>
        /// Indicates whether the environment supports showing help pages.
        /// </summary>
        /// <returns>True if the environment supports showing help pages, false otherwise.</returns>
        private bool isShowHelpSupported()
        {
            // Matches by interface name on the runtime type, so no compile-time reference to that
            // interface is needed for the check.
            return (environment.GetType().GetInterface("IEnvironment2") != null);
        }

        /// <summary>
        /// Handles the Click event of the help button.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event arguments.</param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            (environment as IEnvironment2)?.ShowHelp("quavafen-plugin-settings.html"); // Specific for this engine!
        }

        /// <summary>
        /// Disabling the whole form blocks input while the login is awaited. The finally block
        /// restores it even if handleLoginFinished throws.
        /// </summary>
        private async void btnValidate_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            try
            {
                setControlsEnabledState(false);
                btnOK.Enabled = false;
                lblAuthStatus.Visible = false;
                lnklblCmtLink.Visible = false;
                // Clears the old pairs before the call, so a failed login leaves an empty grid.
                langPairsToTemplate.Rows.Clear();
                // The result replaces the shared field before handleLoginFinished reads it.
                loginResult = await loginCore(tbPassword.Text, tbAPIEndpoint.Text);
                handleLoginFinished();
            }
            finally
            {
                // Re-enables the form itself. Individual controls keep whatever state
                // handleLoginFinished gave them.
                this.Enabled = true;
            }
           
        }

        private void lnklblCmtLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Starts the console login page through the shell. The link is shown when no templates
            // are available.
            System.Diagnostics.Process.Start("https://console.custom.mt/accounts/login");
        }

        private void langPairsToTemplate_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Suppresses the default data error dialog of the grid.
        }

        private void btnEditAPIEndpoint_Click(object sender, EventArgs e)
        {
            // Acts as a toggle. When the endpoint box is disabled, a click unlocks it for editing.
            // When it is enabled, a click locks it and resets authentication.
            if (tbAPIEndpoint.Enabled)
            {
                btnEditAPIEndpoint.Text = LocalizationHelper.Instance.GetResourceString("btnEditAPIEndpoint1");

                // An empty endpoint falls back to the default, so a login is never attempted with
                // a blank endpoint from this path.
                if (string.IsNullOrEmpty(tbAPIEndpoint.Text))
                {
                    tbAPIEndpoint.Text = GalnoTro.Storage.DefaultAPI_Endpoint;
                }
                tbAPIEndpoint.Enabled = false;  
                
                // Reset Authentication field 
                lnklblCmtLink.Visible = false;
                lblAuthStatus.Text = "";
                btnHelp.Enabled = isShowHelpSupported();
                // Discards the previous login, so FormClosing cannot save a token that was
                // validated against the old endpoint.
                loginResult = new LoginResult();

                // Actual reset:
                btnOK.Enabled = false;
                // Re-enables token entry and validation. OK stays disabled until a new validation
                // succeeds.
                tbPassword.Enabled = true;
                btnValidate.Enabled = true;
                langPairsToTemplate.Enabled = true;
                progressBar.Visible = false;
                btnCancel.Enabled = true;
               
            }
            else
            {
                // While the endpoint is being edited, the token and grid are cleared and every
                // other input is disabled, so validation cannot run until the endpoint is locked
                // again.
                btnEditAPIEndpoint.Text = LocalizationHelper.Instance.GetResourceString("btnEditAPIEndpoint2");
                langPairsToTemplate.Rows.Clear();
                btnOK.Enabled = false;
                tbPassword.Text = "";
                tbAPIEndpoint.Enabled = true;
                tbPassword.Enabled = false;
                btnValidate.Enabled = false;
                langPairsToTemplate.Enabled = false;
                progressBar.Visible = true;
                btnCancel.Enabled = false;
            }
        }
    }
}
