using System;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.TaasClient.RestClient;
using RentaZo.Controls;

namespace RentaZo.TaasClient
{
    /// <summary>
    /// Plugin settings dialog.
    /// </summary>
    public partial class OptionsForm : Form
    {
        private Settings settings;
        private bool retrievalError;
        private string errorMessage = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionsForm"/> class.
        /// </summary>
        public OptionsForm()
        {
            /* Required for Windows.Forms Class Composition Designer support */
            InitializeComponent();

            /* Handling localized text of setings dialog.*/
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Called when [load].
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // This is the holder's own instance, not a copy. Every change made in this dialog is
            // at once visible to the rest of the plugin, and Save writes whatever it holds.
            settings = SettingsHolder.Instance.Settings;

            this.fillControls();
            this.refreshLanguages(userClick: false);
        }

        /// <summary>
        /// Fills the controls.
        /// </summary>
        private void fillControls()
        {
            // The stream is left open on purpose, because GDI+ reads from it for as long as the
            // image lives, and the animated loader depends on that.
            var loaderStreamReader = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.TaasClient.Images.loader.gif");
            this.pbLoader.Image = System.Drawing.Image.FromStream(loaderStreamReader);

            this.tbAccessKey.Text = this.settings.AccessKey;

            // A stored list is shown as is, and the service is asked only when nothing was saved
            // before.
            if (settings.SupportedLanguages == null || settings.SupportedLanguages.Count <= 0)
                this.refreshLanguages(userClick: false);
            else
                this.showLanguagesInList(this.settings.SupportedLanguages);
        }

        /// <summary>
        /// Shows languages in list.
        /// </summary>
        /// <param name="languages">The languages.</param>
        private void showLanguagesInList(IEnumerable<Language> languages)
        {
            // Clear drops both items and columns, so the single column must be added again before
            // any item.
            lvLanguages.Clear();

            var colHeader = new ColumnHeader();
            colHeader.Text = "";
            colHeader.Name = "Col1";

            lvLanguages.Columns.Clear();
            lvLanguages.Columns.Add(colHeader);
            // One headerless column is enough for a plain name list, and AutoResize then fits it
            // to the longest name.
            lvLanguages.HeaderStyle = ColumnHeaderStyle.None;

            lvLanguages.Items.AddRange(languages.Select(l => new ListViewItem(l.Name)).ToArray());
            lvLanguages.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// Refreshes the languages.
        /// </summary>
        /// <param name="userClick">if set to <c>true</c> [user click].</param>
        private void refreshLanguages(bool userClick)
        {
            pbLoader.Visible = true;

            // The request runs on a pool thread so the dialog stays responsive, and the client is
            // disposed there before the continuation runs.
            Task<Language[]>.Factory.StartNew(() =>
            {
                using (var client = new TaasClient.RestClient.TaasClient())
                    return client.Languages();
            }).ContinueWith(task =>
            {
                try
                {
                    // Result rethrows any failure of the fetch as an AggregateException, which the
                    // catch below handles. The continuation runs on the UI thread, so controls may
                    // be touched here.
                    var result = task.Result;

                    this.settings.SupportedLanguages = result.ToList();
                    this.showLanguagesInList(result);
                }
                catch (Exception)
                {
                    // Errors stay silent on the automatic load at startup and are shown only after
                    // a click on Refresh.
                    if (userClick)
                        MessageBox.Show(this, RentaZoResourceManager.Instance.GetString("TaasPlugin.OptionsForms.RetrieveLanguages.Error"),
                            RentaZoResourceManager.Instance.GetString("TaasPlugin.OptionsForms.ErrorCaption"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // Reached on success and on failure alike, so the loader never stays visible.
                pbLoader.Visible = false;
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        /// <summary>
        /// Opens the link with the default browser.
        /// </summary>
        /// <param name="target">The path that points to the link.</param>
        private void openInDefaultBrowser(string target)
        {
            try
            {
                Process.Start(target);
            }
            catch (Win32Exception wex)
            {
                if (wex.ErrorCode == -2147467259)
                    MessageBox.Show(wex.Message);
            }
            catch (Exception ex)
            {
                Log.WriteError("Error opening page in default browser.", ex);
            }
        }

        /// <summary>
        /// Handles the LinkClicked event of the llGetAccessKey control. Opens TaaS portal key page in default browser.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void llGetAccessKey_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // A relative path starting with a slash replaces any path in the portal root, so only
            // the scheme and host of the root are kept.
            var keyPage = new Uri(new Uri(SettingsHolder.Instance.PortalRootUrl), "/account/keys/create/?system=" + SettingsHolder.MachineUsername);

            this.openInDefaultBrowser(keyPage.ToString());
        }

        /// <summary>
        /// Handles the LinkClicked event of the llOpenProfile control. Opens TaaS portal home page in default browser.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void llOpenProfile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.openInDefaultBrowser(SettingsHolder.Instance.PortalRootUrl);
        }

        /// <summary>
        /// Occurs when the OK button has been clicked.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnOk_Click(object sender, EventArgs e)
        {
            // The key is taken before the check, so it is saved whatever the check reports.
            this.settings.AccessKey = this.tbAccessKey.Text;

            new SimpleDelayedProgressForm(this, RentaZoResourceManager.Instance.GetString("TaasPlugin.OptionsForms.CheckLogin"))
                .Do(() => this.retrieveDomainsAndPrivateCollections());

            // This reads the flag right after Do, so it depends on Do having finished the action
            // before returning.
            if (retrievalError)
            {
                MessageBox.Show(this, errorMessage,
                            RentaZoResourceManager.Instance.GetString("TaasPlugin.OptionsForms.ErrorCaption"),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);

                this.settings.IsLoginOk = false;
            }
            else
                this.settings.IsLoginOk = true;

            // The dialog always saves and closes with OK, even when the check failed, and
            // IsLoginOk records the outcome.
            SettingsHolder.Instance.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Retrieves the domains and private collections for this user.
        /// </summary>
        private void retrieveDomainsAndPrivateCollections()
        {
            // The field outlives one click, so it is reset before every check.
            retrievalError = false;

            try
            {
                using (var restClient = new TaasClient.RestClient.TaasClient())
                {
                    // Domains are set before collections are fetched. If the second call fails,
                    // the finally block below still replaces both.
                    settings.DomainTree = DomainHelper.CreateDomainTree(restClient.Domains());
                    // Only collections whose type is "private" are kept, in any letter case.
                    settings.PrivateCollections = restClient.Collections().Where(c => c.Type.Equals("private", StringComparison.InvariantCultureIgnoreCase)).ToList();
                }
            }
            catch (MessageSecurityException)
            {
                // The specific WCF failures come first, because the general catch would otherwise
                // swallow them.
                retrievalError = true;
                errorMessage = RentaZoResourceManager.Instance.GetString("TaasPlugin.OptionsForms.CheckLogin.LoginError");
            }
            catch (EndpointNotFoundException)
            {
                retrievalError = true;
                errorMessage = RentaZoResourceManager.Instance.GetString("TaasPlugin.OptionsForms.CheckLogin.NotFoundError");
            }
            catch (Exception)
            {
                retrievalError = true;
                errorMessage = RentaZoResourceManager.Instance.GetString("TaasPlugin.OptionsForms.CheckLogin.UnknownError");
            }
            finally
            {
                // After any failure, both values are emptied, so no result from an earlier key
                // survives.
                if (retrievalError)
                {
                    this.settings.DomainTree = new TBInterfaces.Taas.TaasDomainTree();
                    this.settings.PrivateCollections = new List<Collection>();
                }
            }
        }

        /// <summary>
        /// Refresh the supported languages when clicked on the relevant link label.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="LinkLabelLinkClickedEventArgs"/> instance containing the event data.</param>
        private void llRefreshSupportedLangs_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.refreshLanguages(userClick: true);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // F1 reaches the form even while a child control has focus, because KeyPreview is set
            // in the designer.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(null, null);
            }
        }

        /// <summary>
        /// Handles the Click event of the btnHelp control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("TaaS-plugin-settings.html");
        }
    }

    /// <summary>
    /// Represents plugin current settings.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// A new instance on each read, so edits to one never reach the next. No member is ever
        /// null here. It is used when the config file is missing or cannot be read.
        /// </summary>
        public static Settings Empty => new Settings
        {
            AccessKey = String.Empty,
            SupportedLanguages = new List<Language>(),
            DomainTree = new TBInterfaces.Taas.TaasDomainTree(),
            PrivateCollections = new List<Collection>(),
            IsLoginOk = false
        };

        public string AccessKey { get; set; }
        public List<Language> SupportedLanguages { get; set; }
        public TBInterfaces.Taas.TaasDomainTree DomainTree { get; set; }
        public List<Collection> PrivateCollections { get; set; }
        public bool IsLoginOk { get; set; }
    }
}
