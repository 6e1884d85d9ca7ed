/*
 * Settings dialog in which the user enters eTranslation credentials, logs in on a background task
 * and then picks one of the domains the service returns. It works with two drivers: the one passed
 * in, and a separate one for logins tried on this page. When the form closes, Webdriver is set to
 * the driver the caller should keep, and the other driver is closed. Settings is changed in place:
 * the domain as soon as one is selected, and the credentials only on an accepted close after they
 * were edited.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Addins.Common.Utils;
using RentaZo.ETranslationMT;
using RentaZo.MTInterfaces;
using SystemParameters = System.Windows.SystemParameters;


namespace RentaZo.ETranslationMT
{
    public partial class ETranslationMTOptionsForm : Form
    {
        /// <summary>
        /// Unset until the form closes; the caller reads it afterwards to learn which driver to
        /// keep.
        /// </summary>
        public ETranslationWebDriver Webdriver;
        /// <summary>
        /// This is the same object the caller passed in, so a domain selected here stays in it even
        /// after Cancel.
        /// </summary>
        public ETranslationMTOptions Settings { get; private set; }

        private IEnvironment Environment;

        /// <summary>
        /// Set by either text box handler once its text differs from the baseline, and never
        /// cleared, so retyping the old value still counts as a change at close.
        /// </summary>
        private bool IsAuthDataChanged = false;
        /// <summary>
        /// False while the constructor fills the controls, so the change handlers ignore those
        /// programmatic edits.
        /// </summary>
        private bool IsSetUpProcessFinished = false;

        /// <summary>
        /// Null until a login succeeds; filled from the driver with domain codes as keys and
        /// descriptions as values.
        /// </summary>
        private Dictionary<string, string> AvailableDomains;

        private ETranslationWebDriver OriginalWebDriver;

        /// <summary>
        /// Baseline credentials that the text boxes are compared with. They start as the saved
        /// values and are replaced after each login attempt that reaches the end of the handler.
        /// </summary>
        private string OldUserName = "";

        private string OldPassword = "";

        private bool UsernameHasChanged;
        private bool PasswordHasChanged;

        private ETranslationWebDriver WebDriverUsedOnSettingsPage;

        public ETranslationMTOptionsForm(ETranslationMTOptions settings, IEnvironment env, ETranslationWebDriver webDriver)
        {
            InitializeComponent();
            Settings = settings;
            Environment = env;
            LocalizeTexts();
            OriginalWebDriver = webDriver;
            WebDriverUsedOnSettingsPage = new ETranslationWebDriver { ServiceUrl = settings.GeneralSettings.ServiceUrl };

            MaximizeBox = false;
            MinimizeBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;

            // Reads the non-public static DpiX property of System.Windows.SystemParameters by
            // reflection, to scale the spinner for high-DPI screens.
            var dpiXProperty = typeof(SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
            var dpiXValue = (int)dpiXProperty.GetValue(null, null);

            string resourceName = "RentaZo.ETranslationMT.loaderAnimation.gif";
            var imgStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            spinnerBox.Width = DPIHelper.ScaleToHDPI(spinnerBox.Width, dpiXValue);
            spinnerBox.Height = DPIHelper.ScaleToHDPI(spinnerBox.Height, dpiXValue);
            spinnerBox.Image = Image.FromStream(imgStream);




            // The domain list stays disabled and holds only the saved domain's description until a
            // login succeeds, because only then is AvailableDomains filled.
            domainCbx.Enabled = false;

            usernameTbx.Text = Settings.SecureSettings.UserName;
            OldUserName = Settings.SecureSettings.UserName;

            if (string.IsNullOrEmpty(Settings.SecureSettings.UserName) ||
                string.IsNullOrEmpty(Settings.SecureSettings.Password))
            {
                okBtn.Enabled = false;
            }

            passwordTbx.PasswordChar = '*';
            OldPassword = Settings.SecureSettings.Password;
            passwordTbx.Text = Settings.SecureSettings.Password;

            domainCbx.Items.Add(Settings.GeneralSettings.Domain.DomainDescription);
            // This raises SelectedIndexChanged while IsSetUpProcessFinished is still false, so the
            // handler returns before it touches the still-null AvailableDomains.
            domainCbx.SelectedIndex = 0;
            IsSetUpProcessFinished = true;
        }

        private void LocalizeTexts()
        {
            Text = ETranslationMTLocalizationHelper.Instance.GetResourceString("OptionsFormCaption");

            okBtn.Text = ETranslationMTLocalizationHelper.Instance.GetResourceString("OKButtonText");

            helpBtn.Text = ETranslationMTLocalizationHelper.Instance.GetResourceString("HelpButtonText");
            cancelBtn.Text = ETranslationMTLocalizationHelper.Instance.GetResourceString("CancelButtonText");
        }

        private void okBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void cancelBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void helpBtn_Click(object sender, EventArgs e)
        {
            (Environment as IEnvironment2)?.ShowHelp($"etranslation-mt-plugin-settings.html");
        }

        private void ETranslationMTOptionsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel, or an accepted close with untouched credentials, keeps the caller's driver
            // and closes the page's own. An accepted close after edits saves the typed
            // credentials, hands over the page's driver and closes the caller's.
            if (DialogResult == DialogResult.Cancel || !IsAuthDataChanged)
            {
                Webdriver = OriginalWebDriver;
                WebDriverUsedOnSettingsPage.CloseDriver();
                return;
            }

            Settings.SecureSettings.UserName = usernameTbx.Text;
            Settings.SecureSettings.Password = passwordTbx.Text;
            Webdriver = WebDriverUsedOnSettingsPage;
            OriginalWebDriver.CloseDriver();
        }

        private void domainCbx_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!IsSetUpProcessFinished)
            {
                return;
            }

            // FirstOrDefault on the dictionary yields a pair with a null Key when no description
            // matches, which the empty check below skips, leaving the saved domain unchanged.
            var selectedDomain = AvailableDomains.FirstOrDefault(ad => ad.Value.Equals(domainCbx.SelectedItem.ToString()));
            if (!string.IsNullOrEmpty(selectedDomain.Key))
            {
                Settings.GeneralSettings.Domain = new ETranslationMTDomain()
                {
                    DomainCode = selectedDomain.Key,
                    DomainDescription = selectedDomain.Value
                };
            }
        }

        private void usernameTbx_TextChanged(object sender, EventArgs e)
        {
            if (!IsSetUpProcessFinished) return;

            // An empty baseline always counts as changed, so a first-time user must log in before
            // OK is enabled; typing the baseline back re-enables OK and disables Log in.
            if (string.IsNullOrEmpty(OldUserName) || !usernameTbx.Text.Equals(OldUserName))
            {
                IsAuthDataChanged = true;
                okBtn.Enabled = false;
                logInBtn.Enabled = true;
                UsernameHasChanged = true;
            }
            else
            {
                okBtn.Enabled = true;
                logInBtn.Enabled = false;
                UsernameHasChanged = false;
            }

        }

        private void passwordTbx_TextChanged(object sender, EventArgs e)
        {
            if (!IsSetUpProcessFinished) return;

            if (string.IsNullOrEmpty(OldPassword) || !passwordTbx.Text.Equals(OldPassword))
            {
                IsAuthDataChanged = true;
                okBtn.Enabled = false;
                logInBtn.Enabled = true;
                PasswordHasChanged = true;
            }
            else
            {
                okBtn.Enabled = true;
                logInBtn.Enabled = false;
                PasswordHasChanged = false;
            }
        }

        /// <summary>
        /// Disables the inputs and shows the spinner while the login runs on a thread-pool task.
        /// </summary>
        private async void logInBtn_Click(object sender, EventArgs e)
        {
            spinnerBox.Visible = true;
            logInBtn.Enabled = false;
            usernameTbx.Enabled = false;
            passwordTbx.Enabled = false;

            var currentWebDriver = (ETranslationWebDriver) null;
            var needForcedLogin = UsernameHasChanged || PasswordHasChanged;

            var key = GlobalInitializationData.CrateKeyFromUsernameAndPassword(this.usernameTbx.Text, this.passwordTbx.Text);
            // The page's own driver is used when the credentials were edited or when it has
            // already tried a login; otherwise the caller's driver is reused without forcing a
            // login.
            if (UsernameHasChanged || PasswordHasChanged || WebDriverUsedOnSettingsPage.LastLoginState != LoginState.HasNeverBeenTried)
            {
                if (GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword
                    .ContainsKey(key))
                {
                    WebDriverUsedOnSettingsPage.CloseDriver();
                    WebDriverUsedOnSettingsPage = GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword[key];
                    needForcedLogin = false;
                }
                else
                {
                    // The page's driver may be the cached one taken for the old credentials on an
                    // earlier click, so a new driver is created instead of logging the new
                    // credentials into it.
                    if (!string.IsNullOrEmpty(OldUserName) && !string.IsNullOrEmpty(OldPassword) &&
                        GlobalInitializationData.ETranslationWebDriverByUserNameAndPassword.ContainsKey(
                            GlobalInitializationData.CrateKeyFromUsernameAndPassword(OldUserName,OldPassword)))
                    {
                        WebDriverUsedOnSettingsPage = new ETranslationWebDriver { ServiceUrl = Settings.GeneralSettings.ServiceUrl };
                    }
                    
                }

                currentWebDriver = WebDriverUsedOnSettingsPage;
            }
            else
            {
                currentWebDriver = OriginalWebDriver;
                needForcedLogin = false;
            }

            var loginState = await Task.Run(() => currentWebDriver.Login(usernameTbx.Text, passwordTbx.Text, needForcedLogin));
            // The form can be closed while the login is awaited, so nothing is touched once it is
            // disposed.
            if (IsDisposed)
            {
                return;
            }
            spinnerBox.Visible = false;
            if (loginState == LoginState.Succeeded)
            {
                logInBtn.Enabled = false;
                AvailableDomains = currentWebDriver.GetAvailabeDomains();
                domainCbx.Items.Clear();
                // Each domain is listed by its description, or by its code when the description is
                // empty, and is skipped when either is already listed.
                foreach (var domain in AvailableDomains)
                {
                    var domainToAdd = "";
                    if (!domainCbx.Items.Contains(domain.Value) && !domainCbx.Items.Contains(domain.Key))
                    {
                        if (string.IsNullOrEmpty(domain.Value))
                        {
                            domainToAdd = domain.Key;
                        }
                        else
                        {
                            domainToAdd = domain.Value;
                        }

                        domainCbx.Items.Add(domainToAdd);
                    }
                }

                domainCbx.SelectedItem = Settings.GeneralSettings.Domain.DomainDescription;
                domainCbx.Enabled = true;
                warningLbl.Visible = false;
                okBtn.Enabled = true;
            }
            else
            {
                logInBtn.Enabled = true;
                if (loginState == LoginState.Faild)
                {
                    //Invalid auth key Box
                    var caption = ETranslationMTLocalizationHelper.Instance.GetResourceString("InvalidAuthKey.Caption");
                    // The default message has no placeholder, so the plugin name passed here
                    // appears only if the host's text contains {0}.
                    var message = string.Format(ETranslationMTLocalizationHelper.Instance.GetResourceString("InvalidAuthKey.Message"),
                            "eTranslation MT Plugin");
                    const MessageBoxButtons buttons = MessageBoxButtons.OK;
                    var icon = MessageBoxIcon.Warning;
                    var result5 = MessageBox.Show(this, message,caption, buttons,
                        icon);
                    if (result5 == DialogResult.No)
                    {
                        return;
                    }
                }
                else if (loginState == LoginState.UnexpectedPage)
                {
                    // A No result returns before the text boxes are re-enabled and before the
                    // baseline is updated.
                    using (GeneralLoginErrorForm f = new GeneralLoginErrorForm())
                    {
                        var dialogResult = f.ShowDialog(this);
                        if (dialogResult == DialogResult.No)
                        {
                            return;
                        }
                    }
                }
                
            }
            usernameTbx.Enabled = true;
            passwordTbx.Enabled = true;
            // The submitted credentials become the new baseline even after a failed attempt, so
            // the text-changed handlers now compare against them.
            OldPassword = passwordTbx.Text;
            OldUserName = usernameTbx.Text;
        }
    }
}
