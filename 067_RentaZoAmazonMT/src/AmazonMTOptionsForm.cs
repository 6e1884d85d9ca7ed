/*
 * Lets the user edit the Amazon Translate plugin settings in a modal dialog, working against the
 * Options object handed to the constructor. On load it fills the controls from Settings, tests the
 * stored keys against the service and fills the terminology list, then hooks change handlers so
 * that later edits set the dirty flag and restart a typing timer. When typing pauses, that timer
 * re-runs the credential check, and a second timer shows a "connecting" status if the check runs
 * long. Checks, imports and deletions use a temporary Options built from the current field values.
 * Settings itself is written only in FormClosing, when something changed and the result is not
 * Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.MTInterfaces;

namespace RentaZo.AmazonMT
{
    public partial class AmazonMTOptionsForm : Form
    {
        /// <summary>
        /// Holds the settings passed in by the caller; FormClosing writes the edited values back
        /// into it when the dialog closes with a non-Cancel result and dirty is set.
        /// </summary>
        public Options Settings { get; private set; }

        /// <summary>
        /// Set by every edit handler and by terminology list changes, and read only in FormClosing
        /// to decide between saving and asking before cancelling.
        /// </summary>
        private bool dirty = false;
        private IEnvironment environment;
        private Image infoImage;
        /// <summary>
        /// Delay before the "connecting" status appears; a check that finishes sooner never shows
        /// it.
        /// </summary>
        private readonly int connectingTimerInterval = 1000;
        /// <summary>
        /// Minimum time the "connecting" status stays visible once it has appeared;
        /// checkCredentialsAndUpdateDialog uses it to compute its padding delay.
        /// </summary>
        private readonly int connectingStatusInterval = 1500;
        /// <summary>
        /// Pause after the last edit before the credentials are re-checked.
        /// </summary>
        private readonly int typingInterval = 500;

        public AmazonMTOptionsForm(Options settings, IEnvironment environment)
        {
            Settings = settings;
            this.environment = environment;

            InitializeComponent();

            // The info icon comes from an embedded resource, and white is made transparent so the
            // icon blends into the dialog background.
            string resourceName = "RentaZo.AmazonMT.InformationActive.png";
            var assembly = Assembly.GetExecutingAssembly();
            infoImage = Image.FromStream(assembly.GetManifestResourceStream(resourceName));
            (infoImage as Bitmap).MakeTransparent(Color.White);
            pbEncryptionHelp.Image = infoImage;
        }

        /// <summary>
        /// Runs the first credential check while loading, so the terminology list is filled before
        /// the saved active terminologies are ticked.
        /// </summary>
        private async void AmazonMTOptionsForm_Load(object sender, EventArgs e)
        {
            // These assignments override the intervals set in the designer, so the readonly fields
            // above are the values that take effect.
            typingTimer.Interval = typingInterval;
            connectingTimer.Interval = connectingTimerInterval;
            connectionStatusTimer.Interval = connectingStatusInterval;

            // Populate connection info fields

            cbRegion.Text = Settings.GeneralSettings.Region;
            txtAccessKey.Text = Settings.SecureSettings.AccessKey;
            txtSecretKey.Text = Settings.SecureSettings.SecretKey;
            txtEncryptionKey.Text = Settings.SecureSettings.TerminologyEncryptionKey;

            // Setting Checked to its current value raises no CheckedChanged, so in that case the
            // dependent controls are synced directly instead of through the handler.
            if( cbSendFormattingAndTags.Checked != Settings.GeneralSettings.SendFormattingAndTags )
            {
                cbSendFormattingAndTags.Checked = Settings.GeneralSettings.SendFormattingAndTags;
            }
            else
            {
                setEnabilityFormattingOptions( cbSendFormattingAndTags.Checked );
            }
            cbInsertRequiredTags.Checked = Settings.GeneralSettings.InsertRequiredTags;
            if ( Settings.GeneralSettings.RequestFormatXML )
            {
                rbtnXML.Checked = true;
            }
            else
            {
                rbtnHTML.Checked = true;
            }
            
            // Any formality value other than the two known strings, including null, selects the
            // default button.
            if ( Settings.GeneralSettings.Formality != null && Settings.GeneralSettings.Formality.Equals( "FORMAL" ) )
            {
                rbtnFormal.Checked = true;
            }
            else if ( Settings.GeneralSettings.Formality != null && Settings.GeneralSettings.Formality.Equals( "INFORMAL" ) )
            {
                rbtnInformal.Checked = true;
            }
            else
            {
                rbtnDefault.Checked = true;
            }

            // The check is skipped when either key is empty, and the terminology list then stays
            // empty.
            if ( !string.IsNullOrEmpty(txtAccessKey.Text) && !string.IsNullOrEmpty(txtSecretKey.Text) )
            {
                await checkCredentialsAndUpdateDialog();
            }

            // Names in ActiveTerminologies that the service no longer returned have no list item
            // and are silently dropped.
            if (lstTerminologies.Items.Count > 0)
            {
                foreach (string terminology in Settings.GeneralSettings.ActiveTerminologies)
                {
                    int originalItemIndex = lstTerminologies.Items.IndexOf(terminology);
                    if (originalItemIndex != -1)
                    {
                        lstTerminologies.SetItemChecked(originalItemIndex, true);
                    }
                }
            }

            // OK is enabled here from key presence alone; without both keys the terminology group
            // is also locked.
            if(!string.IsNullOrEmpty(txtAccessKey.Text) && !string.IsNullOrEmpty(txtSecretKey.Text))
            {
                btnOK.Enabled = true;
            }
            else
            {
                btnOK.Enabled = false;
                setTerminologyButtonsEnabled(false);
            }

            // Help is offered only when the environment implements the extended interface that
            // showHelp relies on.
            btnHelp.Enabled = isShowHelpSupported();

            setLocalizedTexts();

            // these are set in light of the data loaded above, so we don't treat them as changes
            txtAccessKey.TextChanged += textBox_TextChanged;
            txtSecretKey.TextChanged += textBox_TextChanged;
            txtEncryptionKey.TextChanged += textBox_TextChanged;
            cbRegion.TextChanged += textBox_TextChanged;
            // Both region handlers only set dirty and restart the timer, so a change that raises
            // both still leads to a single check.
            cbRegion.SelectedIndexChanged += cbRegion_SelectedIndexChanged;

            // Setting the radio buttons and checkboxes above and filling the terminology list both
            // raise handlers that set dirty, so it is cleared once loading is complete.
            dirty = false;
        }

        /// <summary>
        /// Replaces the designer texts with localized strings looked up by resource key.
        /// </summary>
        private void setLocalizedTexts()
        {
            Text = LocalizationHelper.Instance.GetResourceString("OptionsFormCaption");

            btnOK.Text = LocalizationHelper.Instance.GetResourceString("OkButton");
            btnCancel.Text = LocalizationHelper.Instance.GetResourceString("CancelButton");
            btnHelp.Text = LocalizationHelper.Instance.GetResourceString("HelpButton");

            gbAmazonTranslateDetails.Text = LocalizationHelper.Instance.GetResourceString("AmazonDetails");
            lblAccessKey.Text = LocalizationHelper.Instance.GetResourceString("AccessKeyLabel");
            lblSecretKey.Text = LocalizationHelper.Instance.GetResourceString("SecretKeyLabel");
            lblRegion.Text = LocalizationHelper.Instance.GetResourceString("RegionLabel");
            gbAmazonTerminology.Text = LocalizationHelper.Instance.GetResourceString("Terminology");
            btnImportTerminology.Text = LocalizationHelper.Instance.GetResourceString("ImportButton");
            btnRemoveTerminology.Text = LocalizationHelper.Instance.GetResourceString("DeleteButton");
            lblEncryptionKey.Text = LocalizationHelper.Instance.GetResourceString("EncryptionKeyLabel");
            
            gbFormattingAndTags.Text = LocalizationHelper.Instance.GetResourceString("FormattingAndFormality");
            cbSendFormattingAndTags.Text = LocalizationHelper.Instance.GetResourceString("FormattingAndTagsCheckBox");
            cbInsertRequiredTags.Text = LocalizationHelper.Instance.GetResourceString("InsertRequiredTagsCheckBox");
            lblRequestFormat.Text = LocalizationHelper.Instance.GetResourceString("RequestFormatLabel");
            rbtnHTML.Text = LocalizationHelper.Instance.GetResourceString("HTMLRadioButton");
            rbtnXML.Text = LocalizationHelper.Instance.GetResourceString("XMLRadioButton");
            lblFormality.Text = LocalizationHelper.Instance.GetResourceString("FormalityLabel");
            rbtnDefault.Text = LocalizationHelper.Instance.GetResourceString("DefaultFormalityRadioButton");
            rbtnFormal.Text = LocalizationHelper.Instance.GetResourceString("FormalFormalityRadioButton");
            rbtnInformal.Text = LocalizationHelper.Instance.GetResourceString("InformalFormalityRadioButton");
        }

        /// <summary>
        /// Debounces typing: each change restarts the 500 ms timer, so with keystrokes 200 ms apart
        /// the check runs only once, 500 ms after the last one.
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            dirty = true;
            restartTypingTimer();
        }

        private void cbRegion_SelectedIndexChanged(object sender, EventArgs e)
        {
            dirty = true;
            restartTypingTimer();
        }

        /// <summary>
        /// The timer is stopped so it fires once per pause; the check then updates the dialog by
        /// itself when it completes.
        /// </summary>
        private void typingTimer_Tick(object sender, EventArgs e)
        {
            typingTimer.Stop();
            checkCredentialsAndUpdateDialog();
        }

        private void restartTypingTimer()
        {
            typingTimer.Stop();
            typingTimer.Start();
        }

        /// <summary>
        /// Starts connectingTimer before the remote calls, so its tick shows the "connecting"
        /// status only if login and terminology loading take longer than its interval. Returns
        /// whether the terminology list could be loaded.
        /// </summary>
        private async Task<bool> checkCredentialsAndUpdateDialog()
        {
            connectingTimer.Stop();
            connectingTimer.Start();
            var connectionStarted = DateTime.UtcNow;

            // The login test uses the unsaved field values through a temporary Options, so
            // Settings is unchanged whatever the outcome.
            if (!await AmazonMTCommunicationHelper.LoginTest("de", createTempOptions()))
            {
                connectingTimer.Stop();
                btnOK.Enabled = false;
                displayLoginFailedWarning();
                setTerminologyButtonsEnabled(false);
                return false;
            }

            bool terminologyLoaded =  await loadTerminologies().ConfigureAwait(continueOnCapturedContext: true);
            

            // show the connecting status for at least a constant time, so 
            // the user actually sees it if it appears
            connectingTimer.Stop();
            // Worked example: elapsed 1300 ms means the status appeared at 1000 ms, so the method
            // waits 2500 − 1300 = 1200 ms and the status stays up for 1500 ms. Below 1000 ms the
            // status never appeared, and from 2500 ms on it has already shown long enough, so no
            // delay is added.
            var elapsed = DateTime.UtcNow - connectionStarted;
            int elapsedMilliseconds = (int)elapsed.TotalMilliseconds;
            int minConnectingStatusTime = connectingTimerInterval + connectingStatusInterval;
            if (elapsedMilliseconds > connectingTimerInterval && elapsedMilliseconds < minConnectingStatusTime)
            {
                await Task.Delay(minConnectingStatusTime - elapsedMilliseconds);
            }

            // Even after a successful login, OK stays disabled if any field is empty or the
            // terminology list failed to load.
            if (string.IsNullOrEmpty(txtAccessKey.Text) || 
                string.IsNullOrEmpty(txtSecretKey.Text) ||
                string.IsNullOrEmpty(cbRegion.Text) ||
                !terminologyLoaded)
            {
                btnOK.Enabled = false;

                displayLoginFailedWarning();
                setTerminologyButtonsEnabled(false);
            }
            else
            {
                btnOK.Enabled = true; 

                setTerminologyButtonsEnabled(true);
                lblConnectionStatus.Visible = false;
            }

            return terminologyLoaded;
        }

        /// <summary>
        /// Reuses the status label that also shows "connecting", switching it to red.
        /// </summary>
        private void displayLoginFailedWarning()
        {
            lblConnectionStatus.Text = LocalizationHelper.Instance.GetResourceString("LoginFailedWarning");
            lblConnectionStatus.ForeColor = Color.Red;
            lblConnectionStatus.Visible = true;
        }

        private void btnHelp_Click( object sender, EventArgs e )
        {
            showHelp();
        }

        private void AmazonMTOptionsForm_HelpRequested( object sender, HelpEventArgs hlpevent )
        {
            showHelp();
        }

        /// <summary>
        /// Does nothing when the environment does not implement IEnvironment2.
        /// </summary>
        private void showHelp()
        {
            (environment as IEnvironment2)?.ShowHelp("amazon-mt-plugin-settings.html");
        }

        /// <summary>
        /// The interface is looked up by its name on the environment's runtime type.
        /// </summary>
        private bool isShowHelpSupported()
        {
            return environment.GetType().GetInterface("IEnvironment2") != null;
        }

        /// <summary>
        /// DialogResult comes from the OK or Cancel button; closing a modal form by other means
        /// also leaves it at Cancel. When nothing changed, nothing is written, even on OK.
        /// </summary>
        private void AmazonMTOptionsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (dirty)
            {
                if (DialogResult == DialogResult.Cancel)
                {
                    string caption = LocalizationHelper.Instance.GetResourceString("ConfirmCancelCaption");
                    string message = LocalizationHelper.Instance.GetResourceString("ConfirmCancelMessage");

                    // they want to cancel but made changes; confirm first
                    if (MessageBox.Show(this,
                                        message,
                                        caption,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question) == DialogResult.No)
                    {
                        // Cancelling the close keeps the dialog open with its edits intact.
                        e.Cancel = true;
                    }
                }
                else
                {
                    Settings.SecureSettings.AccessKey = txtAccessKey.Text;
                    Settings.SecureSettings.SecretKey = txtSecretKey.Text;
                    Settings.SecureSettings.TerminologyEncryptionKey = txtEncryptionKey.Text;
                    Settings.GeneralSettings.Region = cbRegion.Text;
                    // Stores the checked terminology names in list order.
                    Settings.GeneralSettings.ActiveTerminologies = lstTerminologies.CheckedItems.Cast<string>().ToList();
                    Settings.GeneralSettings.SendFormattingAndTags = cbSendFormattingAndTags.Checked;
                    Settings.GeneralSettings.InsertRequiredTags = cbInsertRequiredTags.Checked;
                    Settings.GeneralSettings.RequestFormatXML = rbtnXML.Checked;
                    Settings.GeneralSettings.Formality = GetFormalityValue();
                }
            }
        }

        /// <summary>
        /// Inverse of the mapping in Load: the default choice is stored as null.
        /// </summary>
        private string GetFormalityValue()
        {
            if ( rbtnFormal.Checked )
            {
                return "FORMAL";
            }
            else if ( rbtnInformal.Checked )
            {
                return "INFORMAL";
            }
            return null;
        }

        /// <summary>
        /// Builds a separate Options from the serialized settings and overlays the current,
        /// possibly unsaved, field values, so remote calls use what is on screen.
        /// </summary>
        private Options createTempOptions()
        {
            Options tmpOpts = new Options(Settings.GetSerializedSettings());
            tmpOpts.SecureSettings.AccessKey = txtAccessKey.Text;
            tmpOpts.SecureSettings.SecretKey = txtSecretKey.Text;
            tmpOpts.GeneralSettings.Region = cbRegion.Text;
            tmpOpts.SecureSettings.TerminologyEncryptionKey = txtEncryptionKey.Text;

            return tmpOpts;
        }       

        /// <summary>
        /// Fetches all terminologies with a forced request and syncs the list to them: missing
        /// names are added and stale ones removed, while the remaining items keep their check
        /// state. Returns false on URI or web errors and leaves the list untouched; other
        /// exceptions propagate.
        /// </summary>
        private async Task<bool> loadTerminologies()
        {

            IEnumerable<string> allTerminologies = Enumerable.Empty<string>();

            try
            {
                allTerminologies = await ActiveTeminologies.GetAllTerminologiesAsync(createTempOptions(), forcedRequest: true).ConfigureAwait(true);
            }
            catch (UriFormatException)
            {
                return false;
            }
            catch (WebException)
            {
                return false;
            }          


            foreach (string terminology in allTerminologies)
            {
                if (lstTerminologies.Items.IndexOf(terminology) == -1)
                {
                    dirty = true;
                    lstTerminologies.Items.Add(terminology);
                }
            }

            // Iterates over a copy because removing items from the live collection during
            // enumeration would throw.
            foreach (string item in lstTerminologies.Items.Cast<string>().ToList())
            {
                if (!allTerminologies.Contains(item))
                {
                    dirty = true;
                    lstTerminologies.Items.Remove(item);
                }
            }

            return true;
        }

        /// <summary>
        /// Uploads a CSV as a new terminology named after the file, so "Glossary.csv" becomes
        /// "Glossary". The upload takes effect on the service right away; Cancel only skips writing
        /// Settings. The finally block re-enables the terminology group on every exit path,
        /// including the early return after a bad-format error.
        /// </summary>
        private async void btnImportTerminology_Click(object sender, EventArgs e)
        {
            string fileName = string.Empty;
            string filePath = string.Empty;

            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                
                openFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                openFileDialog.Filter = LocalizationHelper.Instance.GetResourceString("CSVFileNameFilter") + " (*.csv)|*.csv";
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    filePath = openFileDialog.FileName;
                    fileName = Path.GetFileNameWithoutExtension(filePath);

                    try
                    {
                        setTerminologyButtonsEnabled(false);

                        var tempOptions = createTempOptions();

                        try
                        {
                            await AmazonMTCommunicationHelper.ImportTerminology(filePath, fileName, tempOptions)
                                .ConfigureAwait(true);
                        }
                        catch (Exception ex)
                        {
                            // Only a 400 response is treated as a malformed CSV; any other failure
                            // is rethrown.
                            if (((ex as WebException)?.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.BadRequest)
                            {
                                StringBuilder message = new StringBuilder();
                                message.AppendLine(LocalizationHelper.Instance.GetResourceString("BadCSVFormat.Message.Line1"));
                                message.AppendLine(" " + LocalizationHelper.Instance.GetResourceString("BadCSVFormat.Message.Line2"));
                                message.AppendLine();
                                message.Append(LocalizationHelper.Instance.GetResourceString("BadCSVFormat.Message.Line3"));
                                message.AppendLine();
                                message.AppendLine(LocalizationHelper.Instance.GetResourceString("BadCSVFormat.Message.Line4"));
                                MessageBox.Show(this, message.ToString(),
                                    LocalizationHelper.Instance.GetResourceString("BadCSVFormat.Title"),
                                    MessageBoxButtons.OK);
                                return;
                            }
                            else
                            {
                                throw;
                            }
                        }

                        
                        // Marks the new terminology as active, then reloads the list so it
                        // appears.
                        ActiveTeminologies.AddTerminology(fileName, tempOptions);

                        await loadTerminologies();
                    }
                    finally
                    {
                        setTerminologyButtonsEnabled(true);
                    }
                }
            }

        }

        /// <summary>
        /// Raised before the check state actually changes; it only records that the selection was
        /// edited.
        /// </summary>
        private void lstTerminologies_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            dirty = true;
        }

        /// <summary>
        /// Deletes the selected terminology on the service, removes it from the active set and
        /// reloads the list. Nothing happens without a selection, and the deletion is not undone by
        /// Cancel.
        /// </summary>
        private async void btnRemoveTerminology_Click(object sender, EventArgs e)
        {
            if (lstTerminologies.SelectedItem != null)
            {
                try
                {
                    setTerminologyButtonsEnabled(false);
                    dirty = true;

                    var tempOptions = createTempOptions();

                    await AmazonMTCommunicationHelper.DeleteTerminology(lstTerminologies.SelectedItem.ToString(), tempOptions);

                    ActiveTeminologies.RemoveTerminology(lstTerminologies.SelectedItem.ToString(), tempOptions);

                    await loadTerminologies();
                }
                finally
                {
                    setTerminologyButtonsEnabled(true);
                }
            }
        }

        /// <summary>
        /// Disables the whole group box, which also locks the list and the encryption key field.
        /// </summary>
        private void setTerminologyButtonsEnabled(bool value)
        {
            gbAmazonTerminology.Enabled = value;
        }

        /// <summary>
        /// The check stops this timer when it finishes, so the tick runs only while a slow check is
        /// still in progress.
        /// </summary>
        private void connectingTimer_Tick(object sender, EventArgs e)
        {
            connectingTimer.Stop();
            btnOK.Enabled = false;
            setTerminologyButtonsEnabled(false);
            lblConnectionStatus.Text = LocalizationHelper.Instance.GetResourceString("Connecting");
            lblConnectionStatus.ForeColor = Color.Black;
            lblConnectionStatus.Visible = true;
        }

        private void pbEncryptionHelp_MouseHover(object sender, EventArgs e)
        {
            showEncryptionHelpTooltip();
        }

        private void showEncryptionHelpTooltip()
        {
            // The tooltip is placed directly below the icon by offsetting it by the icon's height.
            toolTipHelp.Show(LocalizationHelper.Instance.GetResourceString("EncryptionHelpTooltip"), pbEncryptionHelp, 0,
                pbEncryptionHelp.Height);
        }

        private void hideEncryptionHelpTooltip()
        {
            toolTipHelp.Hide(pbEncryptionHelp);
        }

        private void encryptionHelp_MouseLeave(object sender, EventArgs e)
        {
            hideEncryptionHelpTooltip();
        }

        private void cbSendFormattingAndTags_CheckedChanged( object sender, EventArgs e )
        {
            dirty = true;
            setEnabilityFormattingOptions( cbSendFormattingAndTags.Checked );
        }

        private void cbInsertRequiredTags_CheckedChanged( object sender, EventArgs e )
        {
            dirty = true;
        }

        /// <summary>
        /// Sending formatting enables the HTML/XML choice and disables the insert-tags option, and
        /// unchecking does the reverse, so only one of the two can be changed at a time.
        /// </summary>
        private void setEnabilityFormattingOptions( bool enable )
        {
            rbtnHTML.Enabled = enable;
            rbtnXML.Enabled = enable;
            cbInsertRequiredTags.Enabled = !enable;
        }

        /// <summary>
        /// Radio button CheckedChanged fires on both the button being checked and the one being
        /// unchecked; either way dirty is simply set.
        /// </summary>
        private void rbtnHTML_CheckedChanged( object sender, EventArgs e )
        {
            dirty = true;
        }

        private void rbtnXML_CheckedChanged( object sender, EventArgs e )
        {
            dirty = true;
        }

        private void rbtnDefault_CheckedChanged( object sender, EventArgs e )
        {
            dirty = true;
        }

        private void rbtnFormal_CheckedChanged( object sender, EventArgs e )
        {
            dirty = true;
        }

        private void rbtnInformal_CheckedChanged( object sender, EventArgs e )
        {
            dirty = true;
        }
    }
}
