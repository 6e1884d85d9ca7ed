/*
 * Edits a VelroDexOptions object in a modal dialog. The constructor copies the stored username,
 * password, server URL, cached domain list, chosen domain and plain-text flag into the controls.
 * Refresh checks the inputs, then fetches the domain list on a BackgroundWorker from a URL
 * captured beforehand; the completion handler replaces domainList and refills the list box on the
 * UI thread. Editing the username, password or URL empties the list, so a domain has to be fetched
 * and picked again. OK writes every field back into Settings only when a domain is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using RentaZo.MTInterfaces;
using RentaZo.VelroDex.Helpers;
using RentaZo.VelroDex.LorvalorAPI;
using RentaZo.Addins.Common;

namespace RentaZo.VelroDex
{
    public class VelroDexOptionsForm : Form
    {
        /// <summary>
        /// Edited in place, and only by btnOK_Click; Cancel leaves it as it was passed in.
        /// </summary>
        public VelroDexOptions Settings { get; private set; }
        /// <summary>
        /// Checked at runtime for IEnvironment2, which decides whether the help button is shown and
        /// usable.
        /// </summary>
        private IEnvironment environment;
        /// <summary>
        /// Holds the domains behind lbDomains, whether restored from settings or fetched. OK stores
        /// this same list object as AvailableDomains.
        /// </summary>
        private List<Domain> domainList = new List<Domain>();
        /// <summary>
        /// Copied from txtUrl on the UI thread before the worker starts, so the worker thread reads
        /// a plain string instead of touching a control.
        /// </summary>
        private string fetchUrl;

        /// <summary>
        /// Layout must exist before the controls are localized and filled, so InitializeComponent
        /// runs first.
        /// </summary>
        public VelroDexOptionsForm(VelroDexOptions settings, IEnvironment env)
        {
            Settings = settings;
            environment = env;
            InitializeComponent();
            loadLocalizedStrings();
            updateDialog();

            // hide help button if parent does not support showing help
            bool isShowHelpEnabled = isShowHelpSupported();
            btnHelp.Visible = isShowHelpEnabled;
            if (!isShowHelpEnabled)
            {
                // Column 2 holds btnHelp, and collapsing it to zero width lets Cancel sit at the
                // right edge instead of leaving an empty gap.
                tableLayoutPanel.ColumnStyles[2].SizeType = SizeType.Absolute;
                tableLayoutPanel.ColumnStyles[2].Width = 0;
            }
        }

        /// <summary>
        /// Replaces the designer's placeholder texts with resource strings looked up by key.
        /// </summary>
        private void loadLocalizedStrings()
        {
            this.Text = LocalizationHelper.Instance.GetResourceString("OptionsFormCaption");
            btnCancel.Text = LocalizationHelper.Instance.GetResourceString("CancelButtonText");
            btnOK.Text = LocalizationHelper.Instance.GetResourceString("OkButtonText");
            btnHelp.Text = LocalizationHelper.Instance.GetResourceString("HelpButtonText");

            tpCredentialsUrl.Text = LocalizationHelper.Instance.GetResourceString("CredentialsTabText");
            tpDomainsLangs.Text = LocalizationHelper.Instance.GetResourceString("DomainsTabText");
            tpOtherOptions.Text = LocalizationHelper.Instance.GetResourceString("OtherOptionsTabText");

            gbCredentials.Text = LocalizationHelper.Instance.GetResourceString("CredentialsLabelText");
            lblUserName.Text = LocalizationHelper.Instance.GetResourceString("UserNameLabelText");
            lblPassword.Text = LocalizationHelper.Instance.GetResourceString("PasswordLabelText");
            gbUrl.Text = LocalizationHelper.Instance.GetResourceString("UrlLabelText");

            gbDomain.Text = LocalizationHelper.Instance.GetResourceString("DomainLabelText");
            btnRefresh.Text = LocalizationHelper.Instance.GetResourceString("RefreshButtonText");
            gbLangPair.Text = LocalizationHelper.Instance.GetResourceString("LanguagePairLabelText");
            lblSourceText.Text = LocalizationHelper.Instance.GetResourceString("SourceLabelText");
            lblTargetText.Text = LocalizationHelper.Instance.GetResourceString("TargetLabelText");

            gbOtherOptions.Text = LocalizationHelper.Instance.GetResourceString("OtherOptionsLabelText");
            chkPlainTextOnly.Text = LocalizationHelper.Instance.GetResourceString("SendPlainTextOnlyCheckboxText");
        }

        /// <summary>
        /// The three text boxes are filled before domainList is loaded, and their TextChanged
        /// handlers clear domainList at that point. Reversing the order would wipe the restored
        /// domains.
        /// </summary>
        private void updateDialog()
        {
            if (!String.IsNullOrEmpty(Settings.GeneralSettings.Username))
            {
                txtUserName.Text = Settings.GeneralSettings.Username;
            }
            if (!String.IsNullOrEmpty(Settings.SecureSettings.Password))
            {
                txtPassword.Text = Settings.SecureSettings.Password;
            }
            if (!String.IsNullOrEmpty(Settings.GeneralSettings.ServerUrl))
            {
                txtUrl.Text = Settings.GeneralSettings.ServerUrl;
            }

            // Copying into a new List means later clears from credential edits leave the stored
            // collection untouched until OK assigns it.
            domainList = new List<Domain>(Settings.GeneralSettings.AvailableDomains);
            if (domainList.Count > 0)
            {
                updateDomainList();
            }

            if (!String.IsNullOrEmpty(Settings.GeneralSettings.SourceLanguage))
            {
                txtSourceLang.Text = Settings.GeneralSettings.SourceLanguage;
            }
            if (!String.IsNullOrEmpty(Settings.GeneralSettings.TargetLanguage))
            {
                txtTargetLang.Text = Settings.GeneralSettings.TargetLanguage;
            }
            if (!String.IsNullOrEmpty(Settings.GeneralSettings.DomainName))
            {
                txtDomain.Text = Settings.GeneralSettings.DomainName;
            }
            if (!String.IsNullOrEmpty(Settings.GeneralSettings.DomainDescription))
            {
                txtDomainDescription.Text = Settings.GeneralSettings.DomainDescription;
            }

            chkPlainTextOnly.Checked = Settings.GeneralSettings.SendPlainTextOnly;
        }

        /// <summary>
        /// Runs on every selection change, including ones made in code. With no selection, all four
        /// read-only boxes are blanked.
        /// </summary>
        private void updateSelectedDomainInfo()
        {
            if (lbDomains.SelectedItem != null)
            {
                // Only Domain objects are ever added to lbDomains, so the cast yields a Domain.
                Domain domain = lbDomains.SelectedItem as Domain;
                txtDomain.Text = domain.Name;
                txtSourceLang.Text = domain.SourceLanguage;
                txtTargetLang.Text = domain.TargetLanguage;
                txtDomainDescription.Text = domain.Description;
            }
            else
            {
                txtDomain.Text = String.Empty;
                txtSourceLang.Text = String.Empty;
                txtTargetLang.Text = String.Empty;
                txtDomainDescription.Text = String.Empty;
            }
        }

        /// <summary>
        /// Items are appended, not replaced, so callers must start from an empty list box: the
        /// constructor does, and getDomainsList clears it before fetching.
        /// </summary>
        private void updateDomainList()
        {
            foreach (Domain d in domainList)
            {
                lbDomains.Items.Add(d);
            }

            // The match is an exact, case-sensitive string comparison. For example, a stored name
            // "Legal" does not select an item named "legal", and then nothing is selected.
            if (!String.IsNullOrEmpty(Settings.GeneralSettings.DomainName))
            {
                foreach (var item in lbDomains.Items)
                {
                    if (((Domain)item).Name.Equals(Settings.GeneralSettings.DomainName))
                    {
                        // Setting SelectedItem raises SelectedIndexChanged, which fills the name,
                        // language and description boxes from that domain.
                        lbDomains.SelectedItem = item;
                        break;
                    }
                }
            }
            else
            {
                lbDomains.ClearSelected();
                updateSelectedDomainInfo();
            }
        }

        /// <summary>
        /// Disabling Refresh keeps a second RunWorkerAsync from being started while the worker is
        /// busy, which BackgroundWorker would reject with an exception.
        /// </summary>
        private void getDomainsList(int timeout)
        {
            btnRefresh.Enabled = false;
            lbDomains.Items.Clear();
            // Clearing the items removes the selection, so this blanks the detail boxes before the
            // progress message is placed in txtDomain.
            updateSelectedDomainInfo();
            txtDomain.Text = LocalizationHelper.Instance.GetResourceString("RetrievingDomainsMessageText");
            fetchUrl = txtUrl.Text;
            backgroundWorker.RunWorkerAsync(timeout);
        }

        /// <summary>
        /// The selection is the only condition checked, since OK copies the name, description and
        /// language pair from the selected Domain.
        /// </summary>
        private bool validateForm()
        {
            string validationErrorCaption = LocalizationHelper.Instance.GetResourceString("ValidationErrorCaption");
            if (lbDomains.SelectedItem == null)
            {
                string validationErrorMessage = LocalizationHelper.Instance.GetResourceString("ValidationErrorDomainMessage");
                MessageBox.Show(this, validationErrorMessage, validationErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!validateForm())
            {
                return;
            }

            // Written only after validation passes, so a failed OK changes nothing in Settings.
            Settings.GeneralSettings.Username = txtUserName.Text;
            Settings.SecureSettings.Password = txtPassword.Text;
            Settings.GeneralSettings.ServerUrl = txtUrl.Text;
            Settings.GeneralSettings.AvailableDomains = domainList;

            // Store details of selected domain
            Domain selectedDomain = (Domain)lbDomains.SelectedItem;
            Settings.GeneralSettings.DomainName = selectedDomain.Name;
            Settings.GeneralSettings.DomainDescription = selectedDomain.Description;
            Settings.GeneralSettings.SourceLanguage = selectedDomain.SourceLanguage;
            Settings.GeneralSettings.TargetLanguage = selectedDomain.TargetLanguage;

            Settings.GeneralSettings.SendPlainTextOnly = chkPlainTextOnly.Checked;

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Checks run in order, credentials first and then the URL, and each failure shows one
        /// warning and stops. 10000 is passed as the worker argument.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            string caption = LocalizationHelper.Instance.GetResourceString("ValidationErrorCaption");

            if (String.IsNullOrEmpty(txtUserName.Text) || String.IsNullOrEmpty(txtPassword.Text))
            {
                string message = LocalizationHelper.Instance.GetResourceString("MissingCredentialsMessage");
                MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (String.IsNullOrEmpty(txtUrl.Text))
            {
                string message = LocalizationHelper.Instance.GetResourceString("MissingUrlMessage");
                MessageBox.Show(this, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            getDomainsList(10000);
        }

        private void lbDomains_SelectedIndexChanged(object sender, EventArgs e)
        {
            updateSelectedDomainInfo();
        }

        /// <summary>
        /// Runs on a worker thread. An exception thrown here does not escape; it arrives as e.Error
        /// in the completion handler.
        /// </summary>
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = ApiConnecter.GetDomains(fetchUrl);
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog may be closed while the fetch is still running. In that case no control
            // or list is touched.
            if (this.IsDisposed)
            {
                return;
            }

            if (e.Error != null)
            {
                // A WebException gets the network-error texts and any other exception gets the
                // generic ones. In both cases the exception message is inserted into the localized
                // format string.
                if (e.Error is WebException)
                {
                    string errorCaption = LocalizationHelper.Instance.GetResourceString("NetworkErrorCaption");
                    string errorMessage = LocalizationHelper.Instance.GetResourceString("NetworkError");
                    MessageBox.Show(this, String.Format(errorMessage, e.Error.Message), errorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    string errorCaption = LocalizationHelper.Instance.GetResourceString("GenericErrorCaption");
                    string errorMessage = LocalizationHelper.Instance.GetResourceString("GenericError");
                    MessageBox.Show(this, String.Format(errorMessage, e.Error.Message), errorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                // Only a successful fetch replaces domainList. After an error the list stays
                // empty, because getDomainsList cleared the list box.
                domainList = (List<Domain>)e.Result;
                updateDomainList();
            }

            // Reached on both success and error, so Refresh is always usable again afterwards.
            btnRefresh.Enabled = true;
        }

        /// <summary>
        /// Wired to the username, password and URL boxes. Any change makes the fetched domains
        /// stale, so the list and the selection are dropped, and OK is refused until Refresh is run
        /// again.
        /// </summary>
        private void txtCredentials_TextChanged(object sender, EventArgs e)
        {
            if (domainList != null)
            {
                domainList.Clear();
                lbDomains.ClearSelected();
                lbDomains.Items.Clear();
            }
        }

        /// <summary>
        /// When the environment lacks IEnvironment2, the as-cast gives null and the call is
        /// skipped. The button is normally hidden in that case anyway.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            (environment as IEnvironment2)?.ShowHelp("velrodex-plugin-settings.html");
        }

        private bool isShowHelpSupported()
        {
            // Searches the runtime type's interfaces by simple name. It matches any interface
            // called IEnvironment2, whatever its namespace.
            return environment.GetType().GetInterface("IEnvironment2") != null;
        }

        private IContainer components;
        private Button btnOK;
        private Button btnCancel;
        private BackgroundWorker backgroundWorker;
        private TabPage tpDomainsLangs;
        private GroupBox gbDomainDescription;
        private TextBox txtDomainDescription;
        private GroupBox gbLangPair;
        private TextBox txtTargetLang;
        private TextBox txtSourceLang;
        private Label lblTargetText;
        private Label lblSourceText;
        private GroupBox gbDomain;
        private Button btnRefresh;
        private ListBox lbDomains;
        private TextBox txtDomain;
        private TabPage tpCredentialsUrl;
        private GroupBox gbUrl;
        private GroupBox gbCredentials;
        private Label lblUserName;
        private TextBox txtUserName;
        private TextBox txtPassword;
        private Label lblPassword;
        private TabControl tabControl;
        private TabPage tpOtherOptions;
        private GroupBox gbOtherOptions;
        private CheckBox chkPlainTextOnly;
        private TableLayoutPanel tlpCredentialsAndUrl;
        private TableLayoutPanel tlpCredentials;
        private TableLayoutPanel tableLayoutPanel;
        private TableLayoutPanel tlpDomainsAndLanguagePair;
        private TableLayoutPanel tlpLanguagePair;
        private TableLayoutPanel tlpDomainList;
        private TextBox txtUrl;
        private Button btnHelp;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides the layout, this wires the event handlers. Enter triggers btnOK through
        /// AcceptButton, so validation applies, and Escape or Cancel closes the dialog with
        /// DialogResult.Cancel without touching Settings. The tab control spans all three columns,
        /// and OK, Cancel and Help sit in columns 0, 1 and 2 of the bottom row.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VelroDexOptionsForm));
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.backgroundWorker = new BackgroundWorker();
            this.tpDomainsLangs = new TabPage();
            this.tlpDomainsAndLanguagePair = new TableLayoutPanel();
            this.gbDomain = new GroupBox();
            this.tlpDomainList = new TableLayoutPanel();
            this.txtDomain = new TextBox();
            this.btnRefresh = new Button();
            this.lbDomains = new ListBox();
            this.gbLangPair = new GroupBox();
            this.tlpLanguagePair = new TableLayoutPanel();
            this.lblSourceText = new Label();
            this.lblTargetText = new Label();
            this.txtTargetLang = new TextBox();
            this.txtSourceLang = new TextBox();
            this.gbDomainDescription = new GroupBox();
            this.txtDomainDescription = new TextBox();
            this.tpCredentialsUrl = new TabPage();
            this.tlpCredentialsAndUrl = new TableLayoutPanel();
            this.gbCredentials = new GroupBox();
            this.tlpCredentials = new TableLayoutPanel();
            this.lblUserName = new Label();
            this.txtPassword = new TextBox();
            this.txtUserName = new TextBox();
            this.lblPassword = new Label();
            this.gbUrl = new GroupBox();
            this.txtUrl = new TextBox();
            this.tabControl = new TabControl();
            this.tpOtherOptions = new TabPage();
            this.gbOtherOptions = new GroupBox();
            this.chkPlainTextOnly = new CheckBox();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.btnHelp = new Button();
            this.tpDomainsLangs.SuspendLayout();
            this.tlpDomainsAndLanguagePair.SuspendLayout();
            this.gbDomain.SuspendLayout();
            this.tlpDomainList.SuspendLayout();
            this.gbLangPair.SuspendLayout();
            this.tlpLanguagePair.SuspendLayout();
            this.gbDomainDescription.SuspendLayout();
            this.tpCredentialsUrl.SuspendLayout();
            this.tlpCredentialsAndUrl.SuspendLayout();
            this.gbCredentials.SuspendLayout();
            this.tlpCredentials.SuspendLayout();
            this.gbUrl.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tpOtherOptions.SuspendLayout();
            this.gbOtherOptions.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // btnOK
            //
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.Location = new Point(159, 318);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(76, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(241, 318);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // backgroundWorker
            //
            this.backgroundWorker.WorkerReportsProgress = true;
            this.backgroundWorker.WorkerSupportsCancellation = true;
            this.backgroundWorker.DoWork += new DoWorkEventHandler(this.backgroundWorker_DoWork);
            this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
            //
            // tpDomainsLangs
            //
            this.tpDomainsLangs.BackColor = SystemColors.Control;
            this.tpDomainsLangs.Controls.Add(this.tlpDomainsAndLanguagePair);
            this.tpDomainsLangs.Location = new Point(4, 22);
            this.tpDomainsLangs.Margin = new Padding(2);
            this.tpDomainsLangs.Name = "tpDomainsLangs";
            this.tpDomainsLangs.Padding = new Padding(2);
            this.tpDomainsLangs.Size = new Size(388, 285);
            this.tpDomainsLangs.TabIndex = 1;
            this.tpDomainsLangs.Text = "Domains/Language pair";
            //
            // tlpDomainsAndLanguagePair
            //
            this.tlpDomainsAndLanguagePair.ColumnCount = 2;
            this.tlpDomainsAndLanguagePair.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpDomainsAndLanguagePair.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpDomainsAndLanguagePair.Controls.Add(this.gbDomain, 0, 0);
            this.tlpDomainsAndLanguagePair.Controls.Add(this.gbLangPair, 1, 1);
            this.tlpDomainsAndLanguagePair.Controls.Add(this.gbDomainDescription, 0, 1);
            this.tlpDomainsAndLanguagePair.Dock = DockStyle.Fill;
            this.tlpDomainsAndLanguagePair.Location = new Point(2, 2);
            this.tlpDomainsAndLanguagePair.Name = "tlpDomainsAndLanguagePair";
            this.tlpDomainsAndLanguagePair.RowCount = 2;
            this.tlpDomainsAndLanguagePair.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpDomainsAndLanguagePair.RowStyles.Add(new RowStyle());
            this.tlpDomainsAndLanguagePair.Size = new Size(384, 281);
            this.tlpDomainsAndLanguagePair.TabIndex = 0;
            //
            // gbDomain
            //
            this.tlpDomainsAndLanguagePair.SetColumnSpan(this.gbDomain, 2);
            this.gbDomain.Controls.Add(this.tlpDomainList);
            this.gbDomain.Dock = DockStyle.Fill;
            this.gbDomain.Location = new Point(2, 2);
            this.gbDomain.Margin = new Padding(2);
            this.gbDomain.Name = "gbDomain";
            this.gbDomain.Padding = new Padding(2);
            this.gbDomain.Size = new Size(380, 199);
            this.gbDomain.TabIndex = 0;
            this.gbDomain.TabStop = false;
            this.gbDomain.Text = "Select domain";
            //
            // tlpDomainList
            //
            this.tlpDomainList.ColumnCount = 1;
            this.tlpDomainList.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpDomainList.Controls.Add(this.txtDomain, 0, 2);
            this.tlpDomainList.Controls.Add(this.btnRefresh, 0, 0);
            this.tlpDomainList.Controls.Add(this.lbDomains, 0, 1);
            this.tlpDomainList.Dock = DockStyle.Fill;
            this.tlpDomainList.Location = new Point(2, 15);
            this.tlpDomainList.Name = "tlpDomainList";
            this.tlpDomainList.RowCount = 3;
            this.tlpDomainList.RowStyles.Add(new RowStyle());
            this.tlpDomainList.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlpDomainList.RowStyles.Add(new RowStyle());
            this.tlpDomainList.Size = new Size(376, 182);
            this.tlpDomainList.TabIndex = 0;
            //
            // txtDomain
            //
            this.txtDomain.Dock = DockStyle.Fill;
            this.txtDomain.Location = new Point(2, 160);
            this.txtDomain.Margin = new Padding(2);
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.ReadOnly = true;
            this.txtDomain.Size = new Size(372, 20);
            this.txtDomain.TabIndex = 2;
            //
            // btnRefresh
            //
            this.btnRefresh.Dock = DockStyle.Right;
            this.btnRefresh.Location = new Point(282, 2);
            this.btnRefresh.Margin = new Padding(2);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new Size(92, 23);
            this.btnRefresh.TabIndex = 0;
            this.btnRefresh.Text = "Refresh list";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new EventHandler(this.btnRefresh_Click);
            //
            // lbDomains
            //
            this.lbDomains.Dock = DockStyle.Fill;
            this.lbDomains.FormattingEnabled = true;
            this.lbDomains.Location = new Point(2, 29);
            this.lbDomains.Margin = new Padding(2);
            this.lbDomains.Name = "lbDomains";
            this.lbDomains.Size = new Size(372, 127);
            this.lbDomains.TabIndex = 1;
            this.lbDomains.SelectedIndexChanged += new EventHandler(this.lbDomains_SelectedIndexChanged);
            //
            // gbLangPair
            //
            this.gbLangPair.AutoSize = true;
            this.gbLangPair.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.gbLangPair.Controls.Add(this.tlpLanguagePair);
            this.gbLangPair.Dock = DockStyle.Fill;
            this.gbLangPair.Location = new Point(194, 205);
            this.gbLangPair.Margin = new Padding(2);
            this.gbLangPair.Name = "gbLangPair";
            this.gbLangPair.Padding = new Padding(2);
            this.gbLangPair.Size = new Size(188, 74);
            this.gbLangPair.TabIndex = 2;
            this.gbLangPair.TabStop = false;
            this.gbLangPair.Text = "Language pair";
            //
            // tlpLanguagePair
            //
            this.tlpLanguagePair.AutoSize = true;
            this.tlpLanguagePair.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpLanguagePair.ColumnCount = 2;
            this.tlpLanguagePair.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpLanguagePair.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlpLanguagePair.Controls.Add(this.lblSourceText, 0, 0);
            this.tlpLanguagePair.Controls.Add(this.lblTargetText, 1, 0);
            this.tlpLanguagePair.Controls.Add(this.txtTargetLang, 1, 1);
            this.tlpLanguagePair.Controls.Add(this.txtSourceLang, 0, 1);
            this.tlpLanguagePair.Dock = DockStyle.Fill;
            this.tlpLanguagePair.Location = new Point(2, 15);
            this.tlpLanguagePair.Name = "tlpLanguagePair";
            this.tlpLanguagePair.RowCount = 2;
            this.tlpLanguagePair.RowStyles.Add(new RowStyle());
            this.tlpLanguagePair.RowStyles.Add(new RowStyle());
            this.tlpLanguagePair.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tlpLanguagePair.Size = new Size(184, 57);
            this.tlpLanguagePair.TabIndex = 0;
            //
            // lblSourceText
            //
            this.lblSourceText.AutoSize = true;
            this.lblSourceText.Dock = DockStyle.Fill;
            this.lblSourceText.Location = new Point(2, 10);
            this.lblSourceText.Margin = new Padding(2, 10, 2, 10);
            this.lblSourceText.Name = "lblSourceText";
            this.lblSourceText.Size = new Size(88, 13);
            this.lblSourceText.TabIndex = 0;
            this.lblSourceText.Text = "Source";
            this.lblSourceText.TextAlign = ContentAlignment.TopCenter;
            //
            // lblTargetText
            //
            this.lblTargetText.AutoSize = true;
            this.lblTargetText.Dock = DockStyle.Fill;
            this.lblTargetText.Location = new Point(94, 10);
            this.lblTargetText.Margin = new Padding(2, 10, 2, 10);
            this.lblTargetText.Name = "lblTargetText";
            this.lblTargetText.Size = new Size(88, 13);
            this.lblTargetText.TabIndex = 2;
            this.lblTargetText.Text = "Target";
            this.lblTargetText.TextAlign = ContentAlignment.TopCenter;
            //
            // txtTargetLang
            //
            this.txtTargetLang.Dock = DockStyle.Fill;
            this.txtTargetLang.Location = new Point(94, 35);
            this.txtTargetLang.Margin = new Padding(2);
            this.txtTargetLang.Name = "txtTargetLang";
            this.txtTargetLang.ReadOnly = true;
            this.txtTargetLang.Size = new Size(88, 20);
            this.txtTargetLang.TabIndex = 1;
            this.txtTargetLang.TabStop = false;
            this.txtTargetLang.TextAlign = HorizontalAlignment.Center;
            //
            // txtSourceLang
            //
            this.txtSourceLang.Dock = DockStyle.Fill;
            this.txtSourceLang.Location = new Point(2, 35);
            this.txtSourceLang.Margin = new Padding(2);
            this.txtSourceLang.Name = "txtSourceLang";
            this.txtSourceLang.ReadOnly = true;
            this.txtSourceLang.Size = new Size(88, 20);
            this.txtSourceLang.TabIndex = 3;
            this.txtSourceLang.TabStop = false;
            this.txtSourceLang.TextAlign = HorizontalAlignment.Center;
            //
            // gbDomainDescription
            //
            this.gbDomainDescription.Controls.Add(this.txtDomainDescription);
            this.gbDomainDescription.Dock = DockStyle.Fill;
            this.gbDomainDescription.Location = new Point(2, 205);
            this.gbDomainDescription.Margin = new Padding(2);
            this.gbDomainDescription.Name = "gbDomainDescription";
            this.gbDomainDescription.Padding = new Padding(4);
            this.gbDomainDescription.Size = new Size(188, 74);
            this.gbDomainDescription.TabIndex = 1;
            this.gbDomainDescription.TabStop = false;
            this.gbDomainDescription.Text = "Domain description";
            //
            // txtDomainDescription
            //
            this.txtDomainDescription.Dock = DockStyle.Fill;
            this.txtDomainDescription.Location = new Point(4, 17);
            this.txtDomainDescription.Margin = new Padding(2);
            this.txtDomainDescription.Multiline = true;
            this.txtDomainDescription.Name = "txtDomainDescription";
            this.txtDomainDescription.ReadOnly = true;
            this.txtDomainDescription.Size = new Size(180, 53);
            this.txtDomainDescription.TabIndex = 0;
            this.txtDomainDescription.TabStop = false;
            //
            // tpCredentialsUrl
            //
            this.tpCredentialsUrl.BackColor = SystemColors.Control;
            this.tpCredentialsUrl.Controls.Add(this.tlpCredentialsAndUrl);
            this.tpCredentialsUrl.Location = new Point(4, 22);
            this.tpCredentialsUrl.Margin = new Padding(2);
            this.tpCredentialsUrl.Name = "tpCredentialsUrl";
            this.tpCredentialsUrl.Padding = new Padding(2);
            this.tpCredentialsUrl.Size = new Size(388, 285);
            this.tpCredentialsUrl.TabIndex = 0;
            this.tpCredentialsUrl.Text = "Credentials/Url";
            //
            // tlpCredentialsAndUrl
            //
            this.tlpCredentialsAndUrl.ColumnCount = 1;
            this.tlpCredentialsAndUrl.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpCredentialsAndUrl.Controls.Add(this.gbCredentials, 0, 0);
            this.tlpCredentialsAndUrl.Controls.Add(this.gbUrl, 0, 1);
            this.tlpCredentialsAndUrl.Dock = DockStyle.Fill;
            this.tlpCredentialsAndUrl.Location = new Point(2, 2);
            this.tlpCredentialsAndUrl.Name = "tlpCredentialsAndUrl";
            this.tlpCredentialsAndUrl.RowCount = 2;
            this.tlpCredentialsAndUrl.RowStyles.Add(new RowStyle());
            this.tlpCredentialsAndUrl.RowStyles.Add(new RowStyle());
            this.tlpCredentialsAndUrl.Size = new Size(384, 281);
            this.tlpCredentialsAndUrl.TabIndex = 0;
            //
            // gbCredentials
            //
            this.gbCredentials.AutoSize = true;
            this.gbCredentials.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.gbCredentials.Controls.Add(this.tlpCredentials);
            this.gbCredentials.Dock = DockStyle.Fill;
            this.gbCredentials.Location = new Point(2, 2);
            this.gbCredentials.Margin = new Padding(2);
            this.gbCredentials.Name = "gbCredentials";
            this.gbCredentials.Padding = new Padding(2);
            this.gbCredentials.Size = new Size(380, 115);
            this.gbCredentials.TabIndex = 0;
            this.gbCredentials.TabStop = false;
            this.gbCredentials.Text = "Credentials";
            //
            // tlpCredentials
            //
            this.tlpCredentials.AutoSize = true;
            this.tlpCredentials.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpCredentials.ColumnCount = 1;
            this.tlpCredentials.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpCredentials.Controls.Add(this.lblUserName, 0, 0);
            this.tlpCredentials.Controls.Add(this.txtPassword, 0, 3);
            this.tlpCredentials.Controls.Add(this.txtUserName, 0, 1);
            this.tlpCredentials.Controls.Add(this.lblPassword, 0, 2);
            this.tlpCredentials.Dock = DockStyle.Fill;
            this.tlpCredentials.Location = new Point(2, 15);
            this.tlpCredentials.Name = "tlpCredentials";
            this.tlpCredentials.RowCount = 4;
            this.tlpCredentials.RowStyles.Add(new RowStyle());
            this.tlpCredentials.RowStyles.Add(new RowStyle());
            this.tlpCredentials.RowStyles.Add(new RowStyle());
            this.tlpCredentials.RowStyles.Add(new RowStyle());
            this.tlpCredentials.Size = new Size(376, 98);
            this.tlpCredentials.TabIndex = 0;
            //
            // lblUserName
            //
            this.lblUserName.AutoSize = true;
            this.lblUserName.Dock = DockStyle.Fill;
            this.lblUserName.Location = new Point(2, 10);
            this.lblUserName.Margin = new Padding(2, 10, 2, 2);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new Size(372, 13);
            this.lblUserName.TabIndex = 0;
            this.lblUserName.Text = "User name";
            //
            // txtPassword
            //
            this.txtPassword.Dock = DockStyle.Fill;
            this.txtPassword.Location = new Point(2, 76);
            this.txtPassword.Margin = new Padding(2);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(372, 20);
            this.txtPassword.TabIndex = 3;
            this.txtPassword.TextChanged += new EventHandler(this.txtCredentials_TextChanged);
            //
            // txtUserName
            //
            this.txtUserName.Dock = DockStyle.Fill;
            this.txtUserName.Location = new Point(2, 27);
            this.txtUserName.Margin = new Padding(2);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new Size(372, 20);
            this.txtUserName.TabIndex = 1;
            this.txtUserName.TextChanged += new EventHandler(this.txtCredentials_TextChanged);
            //
            // lblPassword
            //
            this.lblPassword.AutoSize = true;
            this.lblPassword.Dock = DockStyle.Fill;
            this.lblPassword.Location = new Point(2, 59);
            this.lblPassword.Margin = new Padding(2, 10, 2, 2);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(372, 13);
            this.lblPassword.TabIndex = 2;
            this.lblPassword.Text = "Password";
            //
            // gbUrl
            //
            this.gbUrl.AutoSize = true;
            this.gbUrl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.gbUrl.Controls.Add(this.txtUrl);
            this.gbUrl.Dock = DockStyle.Top;
            this.gbUrl.Location = new Point(2, 121);
            this.gbUrl.Margin = new Padding(2);
            this.gbUrl.Name = "gbUrl";
            this.gbUrl.Padding = new Padding(4, 5, 4, 4);
            this.gbUrl.Size = new Size(380, 42);
            this.gbUrl.TabIndex = 1;
            this.gbUrl.TabStop = false;
            this.gbUrl.Text = "Url";
            //
            // txtUrl
            //
            this.txtUrl.Dock = DockStyle.Top;
            this.txtUrl.Location = new Point(4, 18);
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new Size(372, 20);
            this.txtUrl.TabIndex = 0;
            this.txtUrl.TextChanged += new EventHandler(this.txtCredentials_TextChanged);
            //
            // tabControl
            //
            this.tableLayoutPanel.SetColumnSpan(this.tabControl, 3);
            this.tabControl.Controls.Add(this.tpDomainsLangs);
            this.tabControl.Controls.Add(this.tpCredentialsUrl);
            this.tabControl.Controls.Add(this.tpOtherOptions);
            this.tabControl.Dock = DockStyle.Fill;
            this.tabControl.Location = new Point(2, 2);
            this.tabControl.Margin = new Padding(2);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(396, 311);
            this.tabControl.TabIndex = 0;
            //
            // tpOtherOptions
            //
            this.tpOtherOptions.BackColor = SystemColors.Control;
            this.tpOtherOptions.Controls.Add(this.gbOtherOptions);
            this.tpOtherOptions.Location = new Point(4, 22);
            this.tpOtherOptions.Margin = new Padding(2);
            this.tpOtherOptions.Name = "tpOtherOptions";
            this.tpOtherOptions.Padding = new Padding(2);
            this.tpOtherOptions.Size = new Size(388, 285);
            this.tpOtherOptions.TabIndex = 3;
            this.tpOtherOptions.Text = "Other options";
            //
            // gbOtherOptions
            //
            this.gbOtherOptions.AutoSize = true;
            this.gbOtherOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.gbOtherOptions.Controls.Add(this.chkPlainTextOnly);
            this.gbOtherOptions.Dock = DockStyle.Top;
            this.gbOtherOptions.Location = new Point(2, 2);
            this.gbOtherOptions.Margin = new Padding(2);
            this.gbOtherOptions.Name = "gbOtherOptions";
            this.gbOtherOptions.Padding = new Padding(4, 5, 4, 4);
            this.gbOtherOptions.Size = new Size(384, 39);
            this.gbOtherOptions.TabIndex = 0;
            this.gbOtherOptions.TabStop = false;
            this.gbOtherOptions.Text = "Other options";
            //
            // chkPlainTextOnly
            //
            this.chkPlainTextOnly.AutoSize = true;
            this.chkPlainTextOnly.Dock = DockStyle.Top;
            this.chkPlainTextOnly.Location = new Point(4, 18);
            this.chkPlainTextOnly.Margin = new Padding(2);
            this.chkPlainTextOnly.Name = "chkPlainTextOnly";
            this.chkPlainTextOnly.Size = new Size(376, 17);
            this.chkPlainTextOnly.TabIndex = 0;
            this.chkPlainTextOnly.Text = "Send plain text only (no tags)";
            this.chkPlainTextOnly.UseVisualStyleBackColor = true;
            //
            // tableLayoutPanel
            //
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.btnHelp, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.tabControl, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.btnCancel, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.btnOK, 0, 1);
            this.tableLayoutPanel.Dock = DockStyle.Fill;
            this.tableLayoutPanel.Location = new Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.Size = new Size(400, 344);
            this.tableLayoutPanel.TabIndex = 0;
            //
            // btnHelp
            //
            this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnHelp.Location = new Point(322, 318);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(75, 23);
            this.btnHelp.TabIndex = 3;
            this.btnHelp.Text = "&Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            //
            // VelroDexOptionsForm
            //
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(400, 344);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VelroDexOptionsForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = " velroDex plugin settings";
            this.tpDomainsLangs.ResumeLayout(false);
            this.tlpDomainsAndLanguagePair.ResumeLayout(false);
            this.tlpDomainsAndLanguagePair.PerformLayout();
            this.gbDomain.ResumeLayout(false);
            this.tlpDomainList.ResumeLayout(false);
            this.tlpDomainList.PerformLayout();
            this.gbLangPair.ResumeLayout(false);
            this.gbLangPair.PerformLayout();
            this.tlpLanguagePair.ResumeLayout(false);
            this.tlpLanguagePair.PerformLayout();
            this.gbDomainDescription.ResumeLayout(false);
            this.gbDomainDescription.PerformLayout();
            this.tpCredentialsUrl.ResumeLayout(false);
            this.tlpCredentialsAndUrl.ResumeLayout(false);
            this.tlpCredentialsAndUrl.PerformLayout();
            this.gbCredentials.ResumeLayout(false);
            this.gbCredentials.PerformLayout();
            this.tlpCredentials.ResumeLayout(false);
            this.tlpCredentials.PerformLayout();
            this.gbUrl.ResumeLayout(false);
            this.gbUrl.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tpOtherOptions.ResumeLayout(false);
            this.tpOtherOptions.PerformLayout();
            this.gbOtherOptions.ResumeLayout(false);
            this.gbOtherOptions.PerformLayout();
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
