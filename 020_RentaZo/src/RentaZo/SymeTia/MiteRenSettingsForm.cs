/*
 * Shows a settings dialog where the user enters an API key and username, verifies them against the
 * translation service, sets a workspace ID and a formatting option, and sees the languages the
 * account supports. The constructor themes and localizes the controls. OnLoad copies the caller's
 * Options into the fields while _isInitializing keeps the change handlers from reacting, then
 * restores an earlier authentication from the saved language codes. Editing either credential
 * field clears isAuthenticated and disables OK until the Validate button runs CheckApi on a worker
 * thread, which hands its results back through Invoke. FormClosing writes the fields back to
 * Options only when the dialog ends with OK.
 */
namespace RentaZo.SymeTia
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Linq;
    using RentaZo.MTInterfaces;

    public partial class MiteRenSettingsForm : Form
    {
        private const string WorkspacePlatformUrl = "https://app.translation-platform.example/en/workspaces/standard";
        /// <summary>
        /// Footer buttons are resized to these values at run time, replacing the 95-pixel designer
        /// widths; the 32-pixel height is set in LayoutFooterButtons.
        /// </summary>
        private const int FooterButtonWidth = 76;
        private const int FooterButtonSpacing = 8;
        private const int FooterButtonMarginRight = 24;

        private IEnvironment environment;
        /// <summary>
        /// True after a successful CheckApi or after saved languages were restored in
        /// LoadSavedAuthenticationState; while true, the Validate button stays disabled.
        /// </summary>
        private bool isAuthenticated;
        /// <summary>
        /// Set only during OnLoad so that filling the text fields does not trigger
        /// resetAuthenticationOnCredentialChange and undo the restored state.
        /// </summary>
        private bool _isInitializing;

        /// <summary>
        /// Must be assigned before the form loads, because OnLoad, CheckApi and FormClosing read it
        /// without a null check.
        /// </summary>
        public MiteRenSettings Options { get; set; }
        /// <summary>
        /// Maps language codes to display names; its keys are what FormClosing saves, and its
        /// values are what the read-only text box lists.
        /// </summary>
        Dictionary<string, string> supportedLanguageDict = new Dictionary<string,string>();
        public MiteRenSettingsForm(IEnvironment environment)
        {
            InitializeComponent();
            SetFormIcon();
            ApplyModernTheme();

            this.environment = environment;
            // Runs before localizeContent, because every resource lookup in that method goes
            // through this helper.
            LocalizationHelper.Instance.SetEnvironment(environment);

            // Replaces the designer's '\0' so the API key is masked.
            pnlCredential.PasswordChar = '*';

            localizeContent();
            configureWorkspaceHelpLink();
            ApplyBrandedFormTitle();
        }

        public void ApplyBrandedFormTitle()
        {
            this.Text = "Talrelor settings";
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            ApplyBrandedFormTitle();
            LayoutFooterButtons();
            // Queues one more title assignment that runs after the messages already waiting on the
            // UI thread.
            BeginInvoke(new Action(ApplyBrandedFormTitle));
        }

        private void ApplyModernTheme()
        {
            BackColor = TalrelorUiTheme.FormBackground;
            Font = TalrelorUiTheme.BodyFont;

            panelContent.BackColor = TalrelorUiTheme.FormBackground;
            panelFooter.BackColor = TalrelorUiTheme.FormBackground;
            panelFooterDivider.BackColor = TalrelorUiTheme.Separator;
            panelFooterActions.BackColor = TalrelorUiTheme.FormBackground;

            TalrelorUiTheme.StyleSectionLabel(lblAuthenticationSection);
            TalrelorUiTheme.StyleSectionLabel(lblResourcesSection);
            TalrelorUiTheme.StyleFieldLabel(lblCredential);
            TalrelorUiTheme.StyleFieldLabel(label_username);
            TalrelorUiTheme.StyleFieldLabel(lblProjectId);
            TalrelorUiTheme.StyleFieldLabel(lblTagsFormatting);
            TalrelorUiTheme.StyleFieldLabel(lblSupportedLanguages);

            lblAuthStatus.Font = TalrelorUiTheme.BodyFont;
            lnkWorkspaceHelp.Font = TalrelorUiTheme.HelpFont;
            lnkWorkspaceHelp.LinkColor = TalrelorUiTheme.PrimaryDark;
            lnkWorkspaceHelp.ActiveLinkColor = TalrelorUiTheme.PrimaryDark;
            lnkWorkspaceHelp.VisitedLinkColor = TalrelorUiTheme.PrimaryDark;
            lnkWorkspaceHelp.ForeColor = TalrelorUiTheme.MutedText;

            TalrelorUiTheme.StylePrimaryButton(btnOK);
            TalrelorUiTheme.StyleSecondaryButton(btnCancel);
            TalrelorUiTheme.StyleSecondaryButton(btnHelp);
            // The Validate button starts disabled; LoadSavedAuthenticationState enables it later
            // if a credential is present.
            TalrelorUiTheme.ApplyValidateButtonState(btnCheckApiKey, enabled: false);
        }

        private void LayoutFooterButtons()
        {
            // Centers 32-pixel buttons vertically and right-aligns them with Help rightmost. With
            // the designer footer of 728 by 89: top = (89 - 32) / 2 = 28, right = 704, so Help
            // sits at x 628, Cancel at 544 and OK at 460.
            int buttonTop = Math.Max(0, (panelFooterActions.ClientSize.Height - 32) / 2);
            int right = panelFooterActions.ClientSize.Width - FooterButtonMarginRight;
            var buttonSize = new Size(FooterButtonWidth, 32);

            btnHelp.Size = buttonSize;
            btnCancel.Size = buttonSize;
            btnOK.Size = buttonSize;

            btnHelp.Location = new Point(right - FooterButtonWidth, buttonTop);
            btnCancel.Location = new Point(btnHelp.Left - FooterButtonSpacing - FooterButtonWidth, buttonTop);
            btnOK.Location = new Point(btnCancel.Left - FooterButtonSpacing - FooterButtonWidth, buttonTop);
        }

        private void panelFooterActions_Resize(object sender, EventArgs e)
        {
            LayoutFooterButtons();
        }

        private void SetFormIcon()
        {
            Icon = PluginImageHelper.GetFormIcon();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ApplyBrandedFormTitle();

            _isInitializing = true;

            // These assignments raise ValueChanged on the input panels, which is why
            // _isInitializing is set around them.
            txtProjectId.Text = Options.GeneralSettings.ProjectId;
            pnlUsername.Text = Options.GeneralSettings.Username;
            pnlCredential.Text = Options.SecureSettings.Credential;

            LoadSavedAuthenticationState();

            _isInitializing = false;

            // Help works only when the runtime type of the environment implements an interface
            // named IEnvironment2.
            btnHelp.Enabled = isShowHelpSupported();
            // The enum value is used directly as the combo index, so its values must match the
            // order of the two items added in the designer.
            cbFormattingTags.SelectedIndex = (int)Options.GeneralSettings.FormattingAndTagUsage;
            LayoutFooterButtons();
        }

        /// <summary>
        /// Decides whether the saved settings count as already authenticated without calling the
        /// verify endpoint. OK stays disabled if the credential is empty, if no languages were
        /// saved, or if every saved entry is blank. Otherwise the codes are given display names
        /// from the service, isAuthenticated is set and OK is enabled.
        /// </summary>
        private void LoadSavedAuthenticationState()
        {
            if (string.IsNullOrEmpty(pnlCredential.Text))
            {
                TalrelorUiTheme.ApplyValidateButtonState(btnCheckApiKey, enabled: false);
                SetOkButtonEnabled(false);
                return;
            }

            TalrelorUiTheme.ApplyValidateButtonState(btnCheckApiKey, enabled: true);

            var savedLanguages = Options.GeneralSettings.SupportedLanguages;
            if (savedLanguages == null || savedLanguages.Length == 0)
            {
                SetOkButtonEnabled(false);
                return;
            }

            Dictionary<string, string> apiSupportedLanguages = null;

            // A failed request, or a response with no "supported_languages" key, leaves the map
            // null, and the raw codes are shown instead.
            try
            {
                var apiService = new YMTService(Options.GeneralSettings.ServiceUrl);
                var languageCodes = apiService.GetRentazoLangCodes();
                apiSupportedLanguages = languageCodes["supported_languages"];
            }
            catch (Exception)
            {
                apiSupportedLanguages = null;
            }

            supportedLanguageDict.Clear();
            var displayNames = new List<string>();

            // Blank entries are skipped, and a repeated code overwrites its dictionary entry but
            // is listed again. For example, saved ["de", "fr"] with a service map containing only
            // de → German shows "German, fr".
            foreach (var language in savedLanguages)
            {
                if (string.IsNullOrWhiteSpace(language))
                {
                    continue;
                }

                var displayName = language;
                if (apiSupportedLanguages != null && apiSupportedLanguages.TryGetValue(language, out var resolvedName))
                {
                    displayName = resolvedName;
                }

                supportedLanguageDict[language] = displayName;
                displayNames.Add(displayName);
            }

            if (displayNames.Count == 0)
            {
                SetOkButtonEnabled(false);
                return;
            }

            txtSupportedLanguages.Text = string.Join(", ", displayNames);
            isAuthenticated = true;
            SetOkButtonEnabled(true);
            TalrelorUiTheme.ApplyValidateButtonState(btnCheckApiKey, enabled: false);
        }

        private void localizeContent()
        {
            ApplyBrandedFormTitle();
            lblAuthenticationSection.Text = LocalizationHelper.Instance.GetResourceString("AuthenticationSectionLabelText");
            lblResourcesSection.Text = LocalizationHelper.Instance.GetResourceString("ResourcesSectionLabelText");
            lblCredential.Text = LocalizationHelper.Instance.GetResourceString("CredentialLabelText");
            lblProjectId.Text = LocalizationHelper.Instance.GetResourceString("ProjectIdLabelText");
            lblSupportedLanguages.Text = LocalizationHelper.Instance.GetResourceString("SupportedLanguagesLabelText");
            btnOK.Text = LocalizationHelper.Instance.GetResourceString("OkButtonText");
            btnCancel.Text = LocalizationHelper.Instance.GetResourceString("CancelButtonText");
            btnHelp.Text = LocalizationHelper.Instance.GetResourceString("HelpButtonText");
            lblTagsFormatting.Text = LocalizationHelper.Instance.GetResourceString("TagsAndFormattingLabelText");
            label_username.Text = LocalizationHelper.Instance.GetResourceString("UserNameLabelText");
            btnCheckApiKey.Text = LocalizationHelper.Instance.GetResourceString("CheckApiKeyLabelText");
            lnkWorkspaceHelp.Text = LocalizationHelper.Instance.GetResourceString("WorkspaceIdHelpText");
            // Re-selects the link range for the localized text just assigned.
            configureWorkspaceHelpLink();
        }

        private void configureWorkspaceHelpLink()
        {
            var helpText = LocalizationHelper.Instance.GetResourceString("WorkspaceIdHelpText");
            // Ordinal and case-sensitive, so only the first exact occurrence of "platform" becomes
            // clickable; if the translation lacks it, the LinkArea keeps whatever it had before.
            var linkStart = helpText.IndexOf("platform", StringComparison.Ordinal);
            if (linkStart >= 0)
            {
                lnkWorkspaceHelp.LinkArea = new LinkArea(linkStart, "platform".Length);
            }
        }

        /// <summary>
        /// Drops the authenticated flag and resets the status label and field borders; it does not
        /// change the OK button or the language list.
        /// </summary>
        private void clearAuthStatus()
        {
            isAuthenticated = false;
            lblAuthStatus.Visible = false;
            lblAuthStatus.Text = string.Empty;
            pnlCredential.ValidationState = ValidationVisualState.Neutral;
            pnlUsername.ValidationState = ValidationVisualState.Neutral;
        }

        private void showAuthStatus(bool success)
        {
            isAuthenticated = success;
            lblAuthStatus.Text = success ? LocalizationHelper.Instance.GetResourceString("AuthenticationSuccessfulLabelText") : LocalizationHelper.Instance.GetResourceString("AuthenticationFailedLabelText");
            lblAuthStatus.ForeColor = success ? TalrelorUiTheme.SuccessGreen : TalrelorUiTheme.ErrorRed;
            lblAuthStatus.Visible = true;
            if (success)
            {
                pnlCredential.ValidationState = ValidationVisualState.Success;
                pnlUsername.ValidationState = ValidationVisualState.Success;
            }
            else
            {
                pnlCredential.ValidationState = ValidationVisualState.Error;
                pnlUsername.ValidationState = ValidationVisualState.Error;
            }

            // After a success the Validate button is disabled; after a failure it is re-enabled as
            // long as a credential is present.
            UpdateValidateButtonState();
        }

        private void UpdateValidateButtonState()
        {
            if (isAuthenticated)
            {
                TalrelorUiTheme.ApplyValidateButtonState(btnCheckApiKey, enabled: false);
                return;
            }

            // Only the API key is required to enable validation; the username may be empty.
            var hasCredential = !string.IsNullOrEmpty(pnlCredential.Text);
            TalrelorUiTheme.ApplyValidateButtonState(btnCheckApiKey, enabled: hasCredential);
        }

        private void SetOkButtonEnabled(bool enabled)
        {
            TalrelorUiTheme.ApplyPrimaryButtonState(btnOK, enabled);
        }

        /// <summary>
        /// Locks both credential fields during verification so they cannot change while CheckApi
        /// reads them. On finish, the button state is recomputed rather than simply re-enabled.
        /// </summary>
        private void SetAuthenticationInProgress(bool inProgress)
        {
            pnlCredential.Enabled = !inProgress;
            pnlUsername.Enabled = !inProgress;

            if (inProgress)
            {
                btnCheckApiKey.ShowProgress = true;
                btnCheckApiKey.Enabled = false;
                // Forces a repaint so the progress indicator drawn by the button appears
                // immediately.
                btnCheckApiKey.Invalidate();
            }
            else
            {
                btnCheckApiKey.ShowProgress = false;
                UpdateValidateButtonState();
            }
        }

        /// <summary>
        /// Called for edits to either the API key or the username. Any edit after loading disables
        /// OK until validation succeeds again. Clearing the key also empties the language list.
        /// </summary>
        private void resetAuthenticationOnCredentialChange()
        {
            if (_isInitializing)
            {
                return;
            }

            if (isAuthenticated)
            {
                clearAuthStatus();
            }

            SetOkButtonEnabled(false);

            if (string.IsNullOrEmpty(pnlCredential.Text))
            {
                txtSupportedLanguages.Text = string.Empty;
                supportedLanguageDict.Clear();
            }

            TalrelorUiTheme.ApplyValidateButtonState(btnCheckApiKey, enabled: !string.IsNullOrEmpty(pnlCredential.Text));
        }

        private bool isShowHelpSupported()
        {
            // Looks the interface up by its simple name on the runtime type, while btnHelp_Click
            // checks the typed interface directly.
            var environment2Interface = this.environment.GetType().GetInterface("IEnvironment2");
            return environment2Interface != null;
        }

        private void SymeTiaSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                this.Options.SecureSettings.Credential = pnlCredential.Text;

                // Only the codes are saved, in the dictionary's enumeration order; the display
                // names are fetched again on the next load.
                List<string> supportedLanguages = new List<string>();
                foreach (KeyValuePair<string, string> kv in supportedLanguageDict)
                    supportedLanguages.Add(kv.Key);

                this.Options.GeneralSettings.SupportedLanguages = supportedLanguages.ToArray();
                this.Options.GeneralSettings.FormattingAndTagUsage = (FormattingAndTagsUsageOption)cbFormattingTags.SelectedIndex;

                this.Options.GeneralSettings.ProjectId = txtProjectId.Text;
                this.Options.GeneralSettings.Username = pnlUsername.Text; 
            }
            else if (this.DialogResult == DialogResult.No)
            {
                e.Cancel = true;
            }
        }

        #region Events
        private void lnkWorkspaceHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            lnkWorkspaceHelp.LinkVisited = true;
            // Hands the workspace page address to the shell, which opens it in the default
            // handler.
            Process.Start(WorkspacePlatformUrl);
        }

        /// <summary>
        /// Rebuilds the code-to-name map from a verification result. A null or empty list only
        /// empties the text box and leaves the dictionary as it is. Items with a blank code or name
        /// are skipped. A repeated code keeps its last name but is listed once per item, so [{de,
        /// German}, {de, Deutsch}] shows "German, Deutsch".
        /// </summary>
        private void ApplySupportedLanguages(List<SupportedLanguagesModel> languages)
        {
            if (languages == null || languages.Count == 0)
            {
                txtSupportedLanguages.Text = string.Empty;
                return;
            }

            supportedLanguageDict.Clear();
            var displayNames = new List<string>();

            foreach (var item in languages)
            {
                if (string.IsNullOrWhiteSpace(item.language) || string.IsNullOrWhiteSpace(item.name))
                {
                    continue;
                }

                supportedLanguageDict[item.language] = item.name;
                displayNames.Add(item.name);
            }

            txtSupportedLanguages.Text = string.Join(", ", displayNames);
        }

        private void cbFormattingTags_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void OnAuthenticationFieldChanged(object sender, EventArgs e)
        {
            resetAuthenticationOnCredentialChange();
        }

        private void tbCredential_TextChanged(object sender, EventArgs e)
        {
            OnAuthenticationFieldChanged(sender, e);
        }

        private void btnCheckApiKey_Click(object sender, EventArgs e)
        {
            clearAuthStatus();
            // Disables the fields before the worker starts, so the values it reads are the ones
            // shown.
            SetAuthenticationInProgress(true);

            // The network call runs on its own thread so the dialog keeps processing messages; the
            // thread is a foreground thread, because IsBackground is not set.
            System.Threading.Thread th = new System.Threading.Thread(CheckApi);
            th.Start();
        }

        private void CheckApi()
        {
            this.UseWaitCursor = true;

            // Each Invoke blocks the worker until the UI thread has run the delegate, so the UI
            // updates happen in the order written here.
            this.Invoke(new MethodInvoker(delegate
            {
                SetOkButtonEnabled(false);
            }));

            CredentialVerificationResult verificationResult;
            try
            {
                var ymtService = new YMTService(Options.GeneralSettings.ServiceUrl);
                verificationResult = ymtService.VerifyCredentials(pnlCredential.Text, pnlUsername.Text);
            }
            catch (Exception)
            {
                // Any exception from the service, including network failures, is treated the same
                // as rejected credentials.
                verificationResult = new CredentialVerificationResult { IsValid = false };
            }

            if (verificationResult.IsValid)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    SetOkButtonEnabled(true);
                    showAuthStatus(true);
                    ApplySupportedLanguages(verificationResult.SupportedLanguages);
                }));

                // Stores the verified key in Options immediately, before the dialog closes, so it
                // is kept even if the user then cancels.
                this.Options.SecureSettings.Credential = pnlCredential.Text;
            }
            else
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    SetOkButtonEnabled(false);
                    showAuthStatus(false);
                    txtSupportedLanguages.Text = string.Empty;
                    // A failed check leaves no languages, so a later OK saves an empty language
                    // array.
                    supportedLanguageDict.Clear();
                }));
            }

            this.Invoke(new MethodInvoker(delegate
            {
                // Runs on both outcomes to unlock the credential fields and recompute the Validate
                // button.
                SetAuthenticationInProgress(false);
            }));

            this.UseWaitCursor = false;
        }

        private void btnHelp_MouseMove(object sender, MouseEventArgs e)
        {
            
        }

        private void btnOK_MouseMove(object sender, MouseEventArgs e)
        {
            // The explanatory tooltip is set only while the OK button is disabled.
            if (btnOK.Enabled == true)
                return;

            toolTip1.ShowAlways = true;
            toolTip1.ToolTipTitle = "Okay button";
            toolTip1.SetToolTip(btnOK, LocalizationHelper.Instance.GetResourceString("ApiKeyValidationLabelText"));
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            if (!(this.environment is RentaZo.MTInterfaces.IEnvironment2 environment2))
            {
                return;
            }

            // Opens a fixed help topic through the host environment; this runs only when the
            // environment implements IEnvironment2.
            environment2.ShowHelp("alexa-ai-plugin-settings.html");
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal dialog and leads FormClosing to save the
            // fields.
            DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Wired in the designer to the username panel's ValueChanged, so editing the username also
        /// requires validating again.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            OnAuthenticationFieldChanged(sender, e);
        }
        #endregion
    }
}
