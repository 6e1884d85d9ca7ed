/*
 * Lets the user edit the Moses server URL and the source and target languages held by the
 * MosesMTOptions passed to the constructor, writing the accepted values straight back into that
 * same object. The constructor fills the controls from Settings, and every text or selection
 * change reruns updateButtonStates. That keeps OK enabled only while a URL is entered and both
 * language lists are past their placeholder entry. When the dialog closes with OK, the closing
 * handler checks the URL and the language pair. It saves the values only if both checks pass;
 * otherwise it shows an error and cancels the close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.MosesMT
{
    /// <summary>
    /// Dialog box for Moses MT plugin settings.
    /// </summary>
    public partial class MosesMTOptionsForm : Form
    {
        /// <summary>
        /// Gets the settings object.
        /// </summary>
        public MosesMTOptions Settings
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a new options form.
        /// </summary>
        /// <param name="settings">Settings to edit.</param>
        public MosesMTOptionsForm(MosesMTOptions settings)
        {
            // This call is required by the designer.
            this.Settings = settings;
            this.InitializeComponent();

            // Runs after InitializeComponent so the resource strings replace the fixed English
            // texts set by the designer code.
            this.localizeContent();

            if (this.Settings.PluginIsConfigured)
            {
                // Setting Text raises TextChanged, so updateButtonStates already runs here, while
                // both combo boxes are still empty.
                this.tbServerUrl.Text = this.Settings.GeneralSettings.ServerURL;
                this.btnOK.Enabled = true;
            }
            else
            {
                this.btnOK.Enabled = false;
            }

            // The selections made while populating raise SelectedIndexChanged, so
            // updateButtonStates recomputes the OK state from the final URL and selections,
            // replacing the value set just above.
            this.populateLanguageSelectors();
        }

        /// <summary>
        /// Localizes form content.
        /// </summary>
        private void localizeContent()
        {
            this.Text = LocalizationHelper.Instance.GetResourceString("OptionsFormCaption");

            this.lblServerUrl.Text          = LocalizationHelper.Instance.GetResourceString("ServerURLText");
            this.lblSourceLanguage.Text     = LocalizationHelper.Instance.GetResourceString("SourceLangText");
            this.lblTargetLanguage.Text     = LocalizationHelper.Instance.GetResourceString("TargetLangText");
            this.btnOK.Text                 = LocalizationHelper.Instance.GetResourceString("OKButtonText");
            this.btnCancel.Text             = LocalizationHelper.Instance.GetResourceString("CancelButtonText");
        }

        /// <summary>
        /// Populate language selector comboBoxes.
        /// </summary>
        private void populateLanguageSelectors()
        {
            // The placeholder string sits at index 0 in both lists. updateButtonStates treats
            // index 0 as no selection, and every later item is a Language.
            this.cbSourceLanguage.Items.Add(LocalizationHelper.Instance.GetResourceString("SelectLangText"));
            this.cbTargetLanguage.Items.Add(LocalizationHelper.Instance.GetResourceString("SelectLangText"));
            this.cbSourceLanguage.SelectedIndex = 0;
            this.cbTargetLanguage.SelectedIndex = 0;

            // If no LangCode matches the saved code, the placeholder stays selected. If several
            // match, the last one added ends up selected.
            foreach(Language sourceLanguage in LanguageHelper.SourceLanguages)
            {
                this.cbSourceLanguage.Items.Add(sourceLanguage);
                if (!string.IsNullOrEmpty(this.Settings.GeneralSettings.SourceMTLanguage) &&
                     sourceLanguage.LangCode == this.Settings.GeneralSettings.SourceMTLanguage)
                {
                    this.cbSourceLanguage.SelectedItem = sourceLanguage;
                }
            }

            foreach (Language targetLanguage in LanguageHelper.TargetLanguages)
            {
                this.cbTargetLanguage.Items.Add(targetLanguage);
                if (!string.IsNullOrEmpty(this.Settings.GeneralSettings.TargetMTLanguage) &&
                     targetLanguage.LangCode == this.Settings.GeneralSettings.TargetMTLanguage)
                {
                    this.cbTargetLanguage.SelectedItem = targetLanguage;
                }
            }
        }

        /// <summary>
        /// Updates enable states of all buttons according to current entries in textBoxes.
        /// </summary>
        private void updateButtonStates()
        {
            // For example, a URL with source index 2 and target index 0 gives false. Any non-empty
            // text counts here; the URL format is checked only on closing.
            this.btnOK.Enabled = !string.IsNullOrEmpty(this.tbServerUrl.Text) &&
                                 this.cbSourceLanguage.SelectedIndex > 0 &&
                                 this.cbTargetLanguage.SelectedIndex > 0;
        }

        /// <summary>
        /// Checks language settings (source and target language must not be the same).
        /// </summary>
        /// <returns></returns>
        private bool checkMTlanguageSettings()
        {
            // Casting SelectedItem to Language needs both lists to be past the placeholder, whose
            // item is a string, not a Language.
            if (((Language)this.cbSourceLanguage.SelectedItem).LangCode ==
                ((Language)this.cbTargetLanguage.SelectedItem).LangCode)
            {
                MessageBox.Show(this,
                                LocalizationHelper.Instance.GetResourceString("InvalidLanguagesText"),
                                LocalizationHelper.Instance.GetResourceString("InvalidLanguagesTextCaption"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);

                return false;
            }

            return true;
        }

        /// <summary>
        /// (Un)enables OK button when server’s URL is entered / deleted.
        /// </summary>
        private void tbServerUrl_TextChanged(object sender, EventArgs e)
        {
            this.updateButtonStates();
        }

        /// <summary>
        /// Event handler for language selector’s content change.
        /// </summary>
        private void cbLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.updateButtonStates();
        }

        private void MosesMTOptionsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Validation runs only for an OK result; any other result closes the form without
            // changing Settings.
            if (this.DialogResult == DialogResult.OK)
            {
                Uri serverURI;

                // The URL must be absolute with an http or https scheme. A bare host name without
                // a scheme fails TryCreate, and an ftp URL parses but fails the scheme test.
                if (Uri.TryCreate(this.tbServerUrl.Text, UriKind.Absolute, out serverURI) &&
                    (serverURI.Scheme == Uri.UriSchemeHttp || serverURI.Scheme == Uri.UriSchemeHttps))
                {
                    // These casts are sound only because OK is enabled solely when both selected
                    // indices are above 0.
                    if (((Language)this.cbSourceLanguage.SelectedItem).LangCode ==
                        ((Language)this.cbTargetLanguage.SelectedItem).LangCode)
                    {
                        MessageBox.Show(this,
                                        LocalizationHelper.Instance.GetResourceString("InvalidLanguagesText"),
                                        LocalizationHelper.Instance.GetResourceString("InvalidLanguagesCaption"),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                    }
                    else
                    {
                        // Settings is written only after both the URL check and the language check
                        // pass. The return skips the cancel below, so the dialog closes.
                        this.Settings.GeneralSettings.ServerURL = this.tbServerUrl.Text;
                        this.Settings.GeneralSettings.SourceMTLanguage = (this.cbSourceLanguage.SelectedItem as Language).LangCode;
                        this.Settings.GeneralSettings.TargetMTLanguage = (this.cbTargetLanguage.SelectedItem as Language).LangCode;
                        return;
                    }
                }
                else
                {
                    MessageBox.Show(this, 
                                   LocalizationHelper.Instance.GetResourceString("InvalidURLText"),
                                   LocalizationHelper.Instance.GetResourceString("InvalidURLCaption"),
                                   MessageBoxButtons.OK,
                                   MessageBoxIcon.Error);
                }

                // Reached after either error message; cancelling keeps the dialog open so the user
                // can correct the entry.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Do some extra initialization upon form load:
        /// Set minimum and maximum size (dependent on DPI-settings).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MosesMTOptionsForm_Load(object sender, EventArgs e)
        {
            // calculate minimum and maximum size
            float dpiX;
            // The Graphics object is needed only to read the horizontal DPI, and it is disposed
            // right away.
            using (Graphics g = this.CreateGraphics())
            {
                dpiX = g.DpiX;
            }
            this.MinimumSize = this.Size;
            // The maximum width is 1000 pixels at 96 DPI and scales with DPI, for example 1000 *
            // 144 / 96 = 1500 at 144 DPI. Because both limits use the current height, only the
            // width can be resized, from the loaded size up to that limit.
            this.MaximumSize = new Size((int)(1000 * dpiX / 96), this.Size.Height);
        }

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer code leaves components null, so the check avoids a null dereference
            // when disposing.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
