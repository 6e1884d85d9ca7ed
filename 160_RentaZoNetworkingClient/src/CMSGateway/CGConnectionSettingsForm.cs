/*
 * Shows a dialog that creates a CMS gateway connection on the server at the given URL. The
 * constructor gets remote config and security managers for that URL and starts two asynchronous
 * loads that fill the client and connection-manager combo boxes. Change handlers recheck the
 * inputs and enable Save only when the required ones are valid. When the dialog closes with OK,
 * OnClosing builds a connection info from the controls, creates it on the server and leaves the
 * result in Tag for the caller; if creation fails, it cancels the close and rethrows. The
 * callback-signing controls are hidden when the server lacks support, and start disabled until
 * their checkbox is ticked.
 */
using RentaZo.Controls;
using RentaZo.Networking.Common.CMSGateway;
using RentaZo.Networking.Common.Security;
using Bridarix.Utils;
using Bridarix.Utils.Data;
using Bridarix.Utils.WsApi;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;
using RentaZo.Common.Data;

namespace RentaZo.Networking.Client.CMSGateway
{
    internal class CGConnectionSettingsForm : Form
    {
        private readonly string serverUrl;
        private readonly RentaZo.Networking.Common.ServerConfig.IServerMainConfigManager serverConfigManager;
        private readonly RentaZo.Networking.Common.Security.ISecurityManager securityManager;

        // Variables for Windows Form Designer.
        private IContainer components;
        private TextBox tbConnectionKey;
        private TextBox tbName;
        private Label lbRootUrl;
        private Label lbClient;
        private Label lbConnectionName;
        private FlowLayoutPanel flpButtons;
        private Button btnCancel;
        private Button btnSave;
        private Label lbCMSType;
        private Label lbConnectionKey;
        private TextBox tbRootUrl;
        private Label lbWordPress;
        private BindingSource cmsGatewayClientViewModelBindingSource;
        private ComboBox cbClient;
        private Button pbAddClient;
        private Button pbConnectionKeyWand;
        private CGMultiLanguageSelector cgMultiLanguageSelector;
        private Button pbEditClient;
        private Label lbConnectionManager;
        private ComboBox cbConnectionManager;
        private BindingSource cmsGatewayConnectionManagerViewModelBindingSource;
        private ImageList imageList;
        private Button btnHelp;
        private Label lbCallbackSecret;
        private TextBox tbCallbackSecret;
        private Button pbCallbackSecretWand;
        private CheckBox cbCallbackSecret;
        private Button pbCopy;

        public CGConnectionSettingsForm(string serverUrl)
        {
            // Required for Windows Form Designer support
            this.InitializeComponent();

            // In the designer the method stops here, so no remote calls are made and the URL and
            // manager fields stay null.
            if (DesignHelper.IsDesigning()) return;

            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
            this.setImages();

            this.serverUrl = serverUrl;

            this.serverConfigManager = RemotingObjectFactory.GetServerMainConfigManager(serverUrl);
            this.securityManager = RemotingObjectFactory.GetSecurityManager(serverUrl, RentaZo.Common.Remoting.RemotingGuiBehavior.Local);

            // Hidden controls keep the unchecked state set by setupCallbackControls and an empty
            // secret, so OnClosing still sends false and empty text for them.
            if (!CompatibilityChecker.CallbackSigningSupported(serverUrl))
            {
                lbCallbackSecret.Visible = false;
                tbCallbackSecret.Visible = false;
                pbCallbackSecretWand.Visible = false;
                pbCopy.Visible = false;
                cbCallbackSecret.Visible = false;
            }

            // Both refresh methods are async void and return at their first await. The handlers
            // below are therefore wired before the lists arrive, and each refresh calls
            // somethingChanged itself once its combo box is filled.
            this.refreshClients();
            this.refreshConnectionManagers();
            this.setupEventHandlers();

            // Runs after the handlers are wired. Setting Checked to false on a box that is already
            // unchecked raises no CheckedChanged, so the method also disables the dependent
            // controls directly.
            this.setupCallbackControls();
        }

        private void llGenerate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.tbConnectionKey.Text = ApiKeyhelper.GenerateApiKey();
        }

        private void pbAddClient_Click(object sender, EventArgs e)
        {
            // A null client opens the settings form in create mode. On OK, its Tag is read as an
            // int? client id to reselect; any other Tag gives null and the list is only reloaded.
            using (var dlg = new CGClientSettingsForm(this.serverUrl, null))
            {
                if (dlg.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    this.refreshClients(dlg.Tag as int?);
                }
            }
        }

        private void pbEditClient_Click(object sender, EventArgs e)
        {
            // This is null when no client is selected; the button is disabled while the list is
            // empty.
            var selectedClient = this.cbClient.SelectedItem as CGClientViewModel;

            using (var dlg = new CGClientSettingsForm(this.serverUrl, selectedClient))
            {
                if (dlg.ShowDialog(this.ParentForm) == DialogResult.OK)
                {
                    this.refreshClients(dlg.Tag as int?);
                }
            }
        }

        /// <summary>
        /// Only an OK result creates the connection. Cancel or the close box shuts the dialog
        /// without a server call, and OK is reachable only while somethingChanged has Save enabled.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (this.DialogResult == DialogResult.OK)
            {
                try
                {
                    var cgConnection = this.serverConfigManager.CreateCGConnection(
                        new RentaZo.Networking.Common.CMSGateway.CGConnectionInfo(
                            Guid.NewGuid(),
                            tbName.Text,
                            "",
                            this.getSelectedClient().Id,
                            this.getSelectedClient().ClientId,
                            this.getSelectedClient().Name,
                            this.getSelectedClient().Email,
                            this.cgMultiLanguageSelector.GetLangCodePairs(),
                            this.tbRootUrl.Text,
                            this.tbConnectionKey.Text,
                            this.getSelectedConnectionManager().Sid,
                            null,
                            isDefault: false,
                            this.cbCallbackSecret.Checked,
                            this.tbCallbackSecret.Text
                        )
                    );

                    // The caller reads the created connection from Tag after ShowDialog returns
                    // OK.
                    this.Tag = cgConnection;
                }
                catch
                {
                    // Marks the close as cancelled before the exception propagates, so a failed
                    // creation does not count as a completed close.
                    e.Cancel = true;
                    throw;
                }
            }
        }

        private void pbConnectionKeyWand_Click(object sender, EventArgs e)
        {
            tbConnectionKey.Text = ApiKeyhelper.GenerateApiKey();
        }

        private void pbCallbackSecretWand_Click(object sender, EventArgs e)
        {
            // 64 random bytes encode to an 88-character Base64 string: 22 groups of four
            // characters, the last ending in "==" padding.
            byte[] buffer = new byte[64];
            using (RandomNumberGenerator cryptRng = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                cryptRng.GetBytes(buffer);
                tbCallbackSecret.Text = Convert.ToBase64String(buffer);
            }
        }

        private void tbRootUrl_Leave(object sender, EventArgs e)
        {
            if (
                !String.IsNullOrEmpty(tbRootUrl.Text) &&
                !tbRootUrl.Text.StartsWith(Uri.UriSchemeHttp, StringComparison.InvariantCultureIgnoreCase) &&
                !tbRootUrl.Text.StartsWith(Uri.UriSchemeHttps, StringComparison.InvariantCultureIgnoreCase)
               )
            {
                // Changing Text raises TextChanged, so somethingChanged runs again. A scheme-less
                // entry fails the absolute-URI check until focus leaves the box and the scheme is
                // added here.
                tbRootUrl.Text = String.Format("{0}://{1}", Uri.UriSchemeHttp, tbRootUrl.Text);
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            HelpHelper.ShowHelp("add-new-cms-connection.html");
        }

        private void cbCallbackSecret_CheckedChanged(object sender, EventArgs e)
        {
            // The copy button is left enabled; pbCopy_Click checks the text on its own.
            this.lbCallbackSecret.Enabled = cbCallbackSecret.Checked;
            this.tbCallbackSecret.Enabled = cbCallbackSecret.Checked;
            this.pbCallbackSecretWand.Enabled = cbCallbackSecret.Checked;
        }

        private void pbCopy_Click(object sender, EventArgs e)
        {
            // Clipboard.SetText throws on null or empty text, so an empty secret is not copied.
            if (!string.IsNullOrEmpty(this.tbCallbackSecret.Text))
            {
                Clipboard.SetText(this.tbCallbackSecret.Text);
            }
        }

        private async void refreshConnectionManagers()
        {
            // The remote call runs on the thread pool. The await resumes on the UI thread's
            // synchronization context, where the combo box is then assigned.
            var allPrManagers = await Task.Factory.StartNew(() => this.securityManager.ListUsersOfGroup(Sid.BuiltInSids.ProjectManagers, Sid.BuiltInSids.Administrators));

            // HashSet.Add returns false for a Guid already seen, so a user returned more than
            // once, such as one in both groups, appears only once, at the first position.
            var pmGuids = new HashSet<Guid>();
            var connectionManagerViewModels = new SortableBindingList<CGConnectionManagerViewModel>(
                allPrManagers.Where(pm => pmGuids.Add(pm.Sid.Guid)).Select(pm => new CGConnectionManagerViewModel(pm)).ToList()
            );

            // The entry built from null goes at index 0, so it is the item selected when the data
            // source is assigned.
            connectionManagerViewModels.Insert(0, new CGConnectionManagerViewModel(null));
            cbConnectionManager.DataSource = connectionManagerViewModels;
            this.somethingChanged(null, null);
        }

        private CGConnectionManagerViewModel getSelectedConnectionManager()
        {
            // With no ValueMember set, SelectedValue is the bound item itself; the cast gives null
            // when nothing is selected.
            return this.cbConnectionManager.SelectedValue as CGConnectionManagerViewModel;
        }

        /// <summary>
        /// With no id given, the first client stays selected once the list is bound.
        /// </summary>
        private async void refreshClients(int? clientIdToSelect = null)
        {
            var cgClientsInfos = await Task.Factory.StartNew(() => this.serverConfigManager.ListCGClients());
            this.cbClient.DataSource = new SortableBindingList<CGClientViewModel>(cgClientsInfos.Select(c => new CGClientViewModel(c)).ToList());

            if (clientIdToSelect != null)
            {
                foreach (CGClientViewModel cgClientViewModel in this.cbClient.Items)
                {
                    if (cgClientViewModel.Id == clientIdToSelect.Value)
                    {
                        this.cbClient.SelectedItem = cgClientViewModel;
                        break;
                    }
                }
            }

            // Editing needs a selected client, so the button is off while the list is empty.
            this.pbEditClient.Enabled = this.cbClient.Items.Count > 0;
            this.somethingChanged(null, null);
        }

        private CGClientViewModel getSelectedClient()
        {
            return this.cbClient.SelectedValue as CGClientViewModel;
        }

        private void setupEventHandlers()
        {
            this.tbName.TextChanged += somethingChanged;
            this.tbRootUrl.TextChanged += somethingChanged;
            this.tbConnectionKey.TextChanged += somethingChanged;
            this.tbCallbackSecret.TextChanged += somethingChanged;
            this.cbClient.SelectedValueChanged += somethingChanged;
            this.cgMultiLanguageSelector.LanguageChanged += somethingChanged;

            // The handlers are removed when the form is disposed, undoing the subscriptions made
            // above.
            Disposed += (e, s) =>
            {
                tbName.TextChanged -= somethingChanged;
                tbRootUrl.TextChanged -= somethingChanged;
                tbConnectionKey.TextChanged -= somethingChanged;
                tbCallbackSecret.TextChanged -= somethingChanged;
                cbClient.SelectedValueChanged -= somethingChanged;
                cgMultiLanguageSelector.LanguageChanged -= somethingChanged;
            };
        }

        private void somethingChanged(object sender, EventArgs e)
        {
            this.btnSave.Enabled = !String.IsNullOrEmpty(this.tbName.Text) &&
                this.getSelectedClient() != null &&
                !String.IsNullOrEmpty(this.tbRootUrl.Text) &&
                Uri.IsWellFormedUriString(this.tbRootUrl.Text, UriKind.Absolute) &&
                !String.IsNullOrEmpty(this.tbConnectionKey.Text) &&
                this.cgMultiLanguageSelector.GetLangCodePairs().Count() > 0;
        }

        private void setImages()
        {
            // Each image is stored under its enum name, and the buttons below look it up by that
            // key. Both wand buttons share one image.
            this.imageList.Images.Add(ImageName.Add.ToString(), ImageProviderProxy.GetImage(ImageName.Add));
            this.imageList.Images.Add(ImageName.Wand.ToString(), ImageProviderProxy.GetImage(ImageName.Wand));
            this.imageList.Images.Add(ImageName.ProjectProperties.ToString(), ImageProviderProxy.GetImage(ImageName.ProjectProperties));
            this.imageList.Images.Add(ImageName.Copy.ToString(), ImageProviderProxy.GetImage(ImageName.Copy));

            this.pbAddClient.ImageKey = ImageName.Add.ToString();
            this.pbConnectionKeyWand.ImageKey = ImageName.Wand.ToString();
            this.pbCallbackSecretWand.ImageKey = ImageName.Wand.ToString();
            this.pbEditClient.ImageKey = ImageName.ProjectProperties.ToString();
            this.pbCopy.ImageKey = ImageName.Copy.ToString();
        }

        private void setupCallbackControls()
        {
            // These values match the unchecked state, which ties the controls' enabled state to
            // the checkbox from the start.
            this.cbCallbackSecret.Checked = false;
            this.lbCallbackSecret.Enabled = false;
            this.tbCallbackSecret.Enabled = false;
            this.pbCallbackSecretWand.Enabled = false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview is set in InitializeComponent, so F1 reaches the form even while a child
            // control has focus.
            if (e.KeyData == Keys.F1)
            {
                btnHelp_Click(btnHelp, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the binding sources and the image list created in
            // InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            tbConnectionKey = new System.Windows.Forms.TextBox();
            tbName = new System.Windows.Forms.TextBox();
            lbRootUrl = new System.Windows.Forms.Label();
            lbClient = new System.Windows.Forms.Label();
            lbConnectionName = new System.Windows.Forms.Label();
            lbCMSType = new System.Windows.Forms.Label();
            flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            btnHelp = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            btnSave = new System.Windows.Forms.Button();
            lbConnectionKey = new System.Windows.Forms.Label();
            tbRootUrl = new System.Windows.Forms.TextBox();
            lbWordPress = new System.Windows.Forms.Label();
            cmsGatewayClientViewModelBindingSource = new System.Windows.Forms.BindingSource(components);
            cbClient = new System.Windows.Forms.ComboBox();
            pbAddClient = new System.Windows.Forms.Button();
            imageList = new System.Windows.Forms.ImageList(components);
            pbConnectionKeyWand = new System.Windows.Forms.Button();
            cgMultiLanguageSelector = new CGMultiLanguageSelector();
            pbEditClient = new System.Windows.Forms.Button();
            lbConnectionManager = new System.Windows.Forms.Label();
            cbConnectionManager = new System.Windows.Forms.ComboBox();
            cmsGatewayConnectionManagerViewModelBindingSource = new System.Windows.Forms.BindingSource(components);
            lbCallbackSecret = new System.Windows.Forms.Label();
            tbCallbackSecret = new System.Windows.Forms.TextBox();
            pbCallbackSecretWand = new System.Windows.Forms.Button();
            cbCallbackSecret = new System.Windows.Forms.CheckBox();
            pbCopy = new System.Windows.Forms.Button();
            flpButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)cmsGatewayClientViewModelBindingSource).BeginInit();
            ((System.ComponentModel.ISupportInitialize)cmsGatewayConnectionManagerViewModelBindingSource).BeginInit();
            SuspendLayout();
            // 
            // tbConnectionKey
            // 
            tbConnectionKey.Location = new System.Drawing.Point(207, 205);
            tbConnectionKey.Margin = new System.Windows.Forms.Padding(4);
            tbConnectionKey.Name = "tbConnectionKey";
            tbConnectionKey.Size = new System.Drawing.Size(352, 22);
            tbConnectionKey.TabIndex = 6;
            // 
            // tbName
            // 
            tbName.Location = new System.Drawing.Point(207, 17);
            tbName.Margin = new System.Windows.Forms.Padding(4);
            tbName.Name = "tbName";
            tbName.Size = new System.Drawing.Size(352, 22);
            tbName.TabIndex = 0;
            // 
            // lbRootUrl
            // 
            lbRootUrl.AutoSize = true;
            lbRootUrl.Location = new System.Drawing.Point(16, 173);
            lbRootUrl.Margin = new System.Windows.Forms.Padding(4, 7, 4, 0);
            lbRootUrl.Name = "lbRootUrl";
            lbRootUrl.Size = new System.Drawing.Size(69, 16);
            lbRootUrl.TabIndex = 6;
            lbRootUrl.Text = "Root URL:";
            // 
            // lbClient
            // 
            lbClient.AutoSize = true;
            lbClient.Location = new System.Drawing.Point(16, 97);
            lbClient.Margin = new System.Windows.Forms.Padding(4, 7, 4, 0);
            lbClient.Name = "lbClient";
            lbClient.Size = new System.Drawing.Size(43, 16);
            lbClient.TabIndex = 2;
            lbClient.Text = "Client:";
            // 
            // lbConnectionName
            // 
            lbConnectionName.AutoSize = true;
            lbConnectionName.Location = new System.Drawing.Point(16, 21);
            lbConnectionName.Margin = new System.Windows.Forms.Padding(4, 7, 4, 0);
            lbConnectionName.Name = "lbConnectionName";
            lbConnectionName.Size = new System.Drawing.Size(114, 16);
            lbConnectionName.TabIndex = 0;
            lbConnectionName.Text = "Connection name:";
            // 
            // lbCMSType
            // 
            lbCMSType.AutoSize = true;
            lbCMSType.Location = new System.Drawing.Point(16, 135);
            lbCMSType.Margin = new System.Windows.Forms.Padding(4, 7, 4, 0);
            lbCMSType.Name = "lbCMSType";
            lbCMSType.Size = new System.Drawing.Size(68, 16);
            lbCMSType.TabIndex = 4;
            lbCMSType.Text = "CMS type:";
            // 
            // flpButtons
            // 
            flpButtons.Controls.Add(btnHelp);
            flpButtons.Controls.Add(btnCancel);
            flpButtons.Controls.Add(btnSave);
            flpButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            flpButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flpButtons.Location = new System.Drawing.Point(0, 524);
            flpButtons.Margin = new System.Windows.Forms.Padding(0);
            flpButtons.Name = "flpButtons";
            flpButtons.Size = new System.Drawing.Size(612, 37);
            flpButtons.TabIndex = 9;
            // 
            // btnHelp
            // 
            btnHelp.Location = new System.Drawing.Point(508, 4);
            btnHelp.Margin = new System.Windows.Forms.Padding(4);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(100, 28);
            btnHelp.TabIndex = 11;
            btnHelp.Text = "&Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += btnHelp_Click;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(400, 4);
            btnCancel.Margin = new System.Windows.Forms.Padding(4);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(100, 28);
            btnCancel.TabIndex = 10;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnSave.Enabled = false;
            btnSave.Location = new System.Drawing.Point(292, 4);
            btnSave.Margin = new System.Windows.Forms.Padding(4);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(100, 28);
            btnSave.TabIndex = 9;
            btnSave.Text = "&Save";
            btnSave.UseVisualStyleBackColor = true;
            // 
            // lbConnectionKey
            // 
            lbConnectionKey.AutoSize = true;
            lbConnectionKey.Location = new System.Drawing.Point(16, 211);
            lbConnectionKey.Margin = new System.Windows.Forms.Padding(4, 7, 4, 0);
            lbConnectionKey.Name = "lbConnectionKey";
            lbConnectionKey.Size = new System.Drawing.Size(102, 16);
            lbConnectionKey.TabIndex = 10;
            lbConnectionKey.Text = "Connection key:";
            // 
            // tbRootUrl
            // 
            tbRootUrl.Location = new System.Drawing.Point(207, 167);
            tbRootUrl.Margin = new System.Windows.Forms.Padding(4);
            tbRootUrl.Name = "tbRootUrl";
            tbRootUrl.Size = new System.Drawing.Size(352, 22);
            tbRootUrl.TabIndex = 5;
            tbRootUrl.Leave += tbRootUrl_Leave;
            // 
            // lbWordPress
            // 
            lbWordPress.AutoSize = true;
            lbWordPress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 238);
            lbWordPress.Location = new System.Drawing.Point(204, 132);
            lbWordPress.Margin = new System.Windows.Forms.Padding(4, 7, 4, 0);
            lbWordPress.Name = "lbWordPress";
            lbWordPress.Size = new System.Drawing.Size(158, 17);
            lbWordPress.TabIndex = 12;
            lbWordPress.Text = "Reserved for future use";
            // 
            // cmsGatewayClientViewModelBindingSource
            // 
            cmsGatewayClientViewModelBindingSource.AllowNew = false;
            cmsGatewayClientViewModelBindingSource.DataSource = typeof(CGClientViewModel);
            // 
            // cbClient
            // 
            cbClient.DataSource = cmsGatewayClientViewModelBindingSource;
            cbClient.DisplayMember = "NameId";
            cbClient.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbClient.FormattingEnabled = true;
            cbClient.Location = new System.Drawing.Point(207, 94);
            cbClient.Margin = new System.Windows.Forms.Padding(4);
            cbClient.Name = "cbClient";
            cbClient.Size = new System.Drawing.Size(317, 24);
            cbClient.TabIndex = 2;
            // 
            // pbAddClient
            // 
            pbAddClient.FlatAppearance.BorderSize = 0;
            pbAddClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            pbAddClient.ImageList = imageList;
            pbAddClient.Location = new System.Drawing.Point(568, 94);
            pbAddClient.Margin = new System.Windows.Forms.Padding(4);
            pbAddClient.Name = "pbAddClient";
            pbAddClient.Size = new System.Drawing.Size(27, 25);
            pbAddClient.TabIndex = 4;
            pbAddClient.Click += pbAddClient_Click;
            // 
            // imageList
            // 
            imageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            imageList.ImageSize = new System.Drawing.Size(19, 19);
            imageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pbConnectionKeyWand
            // 
            pbConnectionKeyWand.FlatAppearance.BorderSize = 0;
            pbConnectionKeyWand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            pbConnectionKeyWand.ImageList = imageList;
            pbConnectionKeyWand.Location = new System.Drawing.Point(567, 204);
            pbConnectionKeyWand.Margin = new System.Windows.Forms.Padding(4);
            pbConnectionKeyWand.Name = "pbConnectionKeyWand";
            pbConnectionKeyWand.Size = new System.Drawing.Size(27, 25);
            pbConnectionKeyWand.TabIndex = 7;
            pbConnectionKeyWand.Click += pbConnectionKeyWand_Click;
            // 
            // cgMultiLanguageSelector
            // 
            cgMultiLanguageSelector.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            cgMultiLanguageSelector.Location = new System.Drawing.Point(17, 324);
            cgMultiLanguageSelector.Margin = new System.Windows.Forms.Padding(0);
            cgMultiLanguageSelector.Name = "cgMultiLanguageSelector";
            cgMultiLanguageSelector.ReadOnly = false;
            cgMultiLanguageSelector.Size = new System.Drawing.Size(581, 197);
            cgMultiLanguageSelector.TabIndex = 8;
            // 
            // pbEditClient
            // 
            pbEditClient.FlatAppearance.BorderSize = 0;
            pbEditClient.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            pbEditClient.ImageList = imageList;
            pbEditClient.Location = new System.Drawing.Point(533, 94);
            pbEditClient.Margin = new System.Windows.Forms.Padding(4);
            pbEditClient.Name = "pbEditClient";
            pbEditClient.Size = new System.Drawing.Size(27, 25);
            pbEditClient.TabIndex = 3;
            pbEditClient.Click += pbEditClient_Click;
            // 
            // lbConnectionManager
            // 
            lbConnectionManager.AutoSize = true;
            lbConnectionManager.Location = new System.Drawing.Point(16, 59);
            lbConnectionManager.Margin = new System.Windows.Forms.Padding(4, 7, 4, 0);
            lbConnectionManager.Name = "lbConnectionManager";
            lbConnectionManager.Size = new System.Drawing.Size(134, 16);
            lbConnectionManager.TabIndex = 55;
            lbConnectionManager.Text = "Connection manager:";
            // 
            // cbConnectionManager
            // 
            cbConnectionManager.DataSource = cmsGatewayConnectionManagerViewModelBindingSource;
            cbConnectionManager.DisplayMember = "FullNameEmail";
            cbConnectionManager.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbConnectionManager.FormattingEnabled = true;
            cbConnectionManager.Location = new System.Drawing.Point(207, 55);
            cbConnectionManager.Margin = new System.Windows.Forms.Padding(4);
            cbConnectionManager.Name = "cbConnectionManager";
            cbConnectionManager.Size = new System.Drawing.Size(352, 24);
            cbConnectionManager.TabIndex = 1;
            // 
            // cmsGatewayConnectionManagerViewModelBindingSource
            // 
            cmsGatewayConnectionManagerViewModelBindingSource.AllowNew = false;
            cmsGatewayConnectionManagerViewModelBindingSource.DataSource = typeof(CGConnectionManagerViewModel);
            // 
            // lbCallbackSecret
            // 
            lbCallbackSecret.AutoSize = true;
            lbCallbackSecret.Location = new System.Drawing.Point(16, 286);
            lbCallbackSecret.Margin = new System.Windows.Forms.Padding(4, 7, 4, 0);
            lbCallbackSecret.Name = "lbCallbackSecret";
            lbCallbackSecret.Size = new System.Drawing.Size(161, 16);
            lbCallbackSecret.TabIndex = 56;
            lbCallbackSecret.Text = "Callback signature secret:";
            // 
            // tbCallbackSecret
            // 
            tbCallbackSecret.Location = new System.Drawing.Point(207, 283);
            tbCallbackSecret.Margin = new System.Windows.Forms.Padding(4);
            tbCallbackSecret.Name = "tbCallbackSecret";
            tbCallbackSecret.Size = new System.Drawing.Size(317, 22);
            tbCallbackSecret.TabIndex = 57;
            // 
            // pbCallbackSecretWand
            // 
            pbCallbackSecretWand.FlatAppearance.BorderSize = 0;
            pbCallbackSecretWand.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            pbCallbackSecretWand.ImageList = imageList;
            pbCallbackSecretWand.Location = new System.Drawing.Point(533, 283);
            pbCallbackSecretWand.Margin = new System.Windows.Forms.Padding(4);
            pbCallbackSecretWand.Name = "pbCallbackSecretWand";
            pbCallbackSecretWand.Size = new System.Drawing.Size(27, 25);
            pbCallbackSecretWand.TabIndex = 58;
            pbCallbackSecretWand.Click += pbCallbackSecretWand_Click;
            // 
            // cbCallbackSecret
            // 
            cbCallbackSecret.AutoSize = true;
            cbCallbackSecret.Location = new System.Drawing.Point(19, 248);
            cbCallbackSecret.Name = "cbCallbackSecret";
            cbCallbackSecret.Size = new System.Drawing.Size(170, 20);
            cbCallbackSecret.TabIndex = 59;
            cbCallbackSecret.Text = "Sign callback message";
            cbCallbackSecret.UseVisualStyleBackColor = true;
            cbCallbackSecret.CheckedChanged += cbCallbackSecret_CheckedChanged;
            // 
            // pbCopy
            // 
            pbCopy.FlatAppearance.BorderSize = 0;
            pbCopy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            pbCopy.ImageList = imageList;
            pbCopy.Location = new System.Drawing.Point(567, 282);
            pbCopy.Margin = new System.Windows.Forms.Padding(4);
            pbCopy.Name = "pbCopy";
            pbCopy.Size = new System.Drawing.Size(27, 25);
            pbCopy.TabIndex = 60;
            pbCopy.Click += pbCopy_Click;
            // 
            // CGConnectionSettingsForm
            // 
            AcceptButton = btnSave;
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(612, 561);
            Controls.Add(pbCopy);
            Controls.Add(cbCallbackSecret);
            Controls.Add(pbCallbackSecretWand);
            Controls.Add(tbCallbackSecret);
            Controls.Add(lbCallbackSecret);
            Controls.Add(cbConnectionManager);
            Controls.Add(lbConnectionManager);
            Controls.Add(pbEditClient);
            Controls.Add(cgMultiLanguageSelector);
            Controls.Add(pbConnectionKeyWand);
            Controls.Add(cbClient);
            Controls.Add(pbAddClient);
            Controls.Add(lbWordPress);
            Controls.Add(tbRootUrl);
            Controls.Add(lbConnectionKey);
            Controls.Add(lbCMSType);
            Controls.Add(tbConnectionKey);
            Controls.Add(flpButtons);
            Controls.Add(tbName);
            Controls.Add(lbRootUrl);
            Controls.Add(lbConnectionName);
            Controls.Add(lbClient);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            KeyPreview = true;
            Margin = new System.Windows.Forms.Padding(4);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CGConnectionSettingsForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Add new CMS connection";
            flpButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)cmsGatewayClientViewModelBindingSource).EndInit();
            ((System.ComponentModel.ISupportInitialize)cmsGatewayConnectionManagerViewModelBindingSource).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
