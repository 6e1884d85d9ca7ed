/*
 * A wizard page that lets the user enter a content provider address and authentication ID, press
 * Connect to fetch that provider's connections, and pick one of them from a grid. btnConnect_Click
 * calls ListConnections, which checks the URL scheme, then queries either a remote server project
 * manager or a local helper and applies the cloning filter if one is set. The results are bound to
 * the grid, and its DataBindingComplete handler fills the display columns. Selecting a row stores
 * the bound item in connectionInfo and raises OptionsChanged, after which callers read
 * ConfigurationOK, ConnectionInfo and LanguagesOK. The last used address and ID are saved to user
 * settings on Connect and restored in the constructor.
 */
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Activator.Common;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Common.Activation;
using RentaZo.Common.Data;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.Grids;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.ContentSource;
using RentaZo.Security;
using Bridarix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DataGridViewEx = RentaZo.Controls.Grids.DataGridViewEx;

namespace RentaZo.Project.Dialogs.ProjectCreateForms;

/// <summary>
/// Content source setup for the new project wizard.
/// </summary>
public partial class NpContentSourceControl : UserControl
{
    /// <summary>
    /// Describes the content source connection a cloned project has to use:
    /// the provider address, the connection type and the languages.
    /// </summary>
    public class ConnectionCloningFilter
    {
        /// <summary>
        /// Gets the URL of the connector's CDC WCF service.
        /// </summary>
        /// <returns>The URL.</returns>
        public string ProviderAddress { get; private set; }

        /// <summary>
        /// Gets whether this is an active connection or a passive one.
        /// </summary>
        /// <returns>Whether this is an active connection or a passive one.</returns>
        public bool IsActive { get; private set; }

        /// <summary>
        /// Gets the source language.
        /// </summary>
        /// <returns>The source language.</returns>
        public string SourceLanguage { get; private set; }

        /// <summary>
        /// Gets the target languages.
        /// </summary>
        /// <returns>The target languages.</returns>
        public ReadOnlyCollection<string> TargetLanguages { get; private set; }

        /// <summary>
        /// The target languages are copied into a new list, so later changes to the caller's
        /// sequence do not reach the filter; a null sequence makes ToList throw.
        /// </summary>
        public ConnectionCloningFilter(string providerAddress, bool isActive, string sourceLanguage, IEnumerable<string> targetLanguages)
        {
            ProviderAddress = providerAddress;
            IsActive = isActive;
            SourceLanguage = sourceLanguage;
            TargetLanguages = new ReadOnlyCollection<string>(targetLanguages.ToList());
        }
    }

    /// <summary>
    /// Null means no filtering; set through SetCloningFilter and applied by ListConnections on the
    /// next Connect.
    /// </summary>
    private ConnectionCloningFilter filter;

    /// <summary>
    /// The bound item of the single selected grid row, or null; only
    /// dgvConnections_SelectionChanged assigns it.
    /// </summary>
    private ContentSourceConnectionInfo connectionInfo;

    /// <summary>
    /// When non-null, ListConnections may ask that server for the list, and an empty result gets an
    /// information message; null always takes the local helper path.
    /// </summary>
    public string ServerUrl;

    private IContainer components;
    private Label lblConnectorAddress;
    private Label lblAuthId;
    private TextBox tbConnectorAddress;
    private TextBox tbAuthId;
    private Button btnConnect;
    private Label lblConnections;
    private CheckBox cbImportInitialContent;
    private DataGridViewEx dgvConnections;
    private BindingSource bsConnections;
    private TableLayoutPanel tableLayoutPanel;
    private DataGridViewTextBoxColumn colName;
    private DataGridViewTextBoxColumn colConnectionType;
    private DataGridViewTextBoxColumn colSourceLang;
    private DataGridViewTextBoxColumn colTargetLanguages;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
    private DataGridViewTextBoxColumn dataGridViewTextBoxColumn4;

    /// <summary>
    /// Raised when we notice something about this control that would cause its state to change after calling <see cref="ConfigurationOK"/> or <see cref="ConnectionInfo"/>.
    /// </summary>
    public event EventHandler OptionsChanged;

    public NpContentSourceControl()
    {
        InitializeComponent();

        // At design time the constructor stops here, so localized texts and saved settings are
        // applied only at run time.
        if (DesignHelper.IsDesigning())
        {
            return;
        }

        ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

        // Assigning Text raises TextChanged, so connectorFields_TextChanged enables Connect if a
        // saved address exists.
        tbAuthId.Text = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.LastUsedContentProviderAuthId;
        tbConnectorAddress.Text = RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.LastUsedContenctProviderAddress;
    }

    /// <summary>
    /// Returns True if everything is OK (connection type and connections are selected).
    /// </summary>
    public bool ConfigurationOK
    {
        // A valid choice needs exactly one selected row; with no connections listed or nothing
        // selected the count is 0.
        get { return dgvConnections.SelectedRows.Count == 1; }
    }

    /// <summary>
    /// Check if the selected connection complies with the edition restrictions.
    /// </summary>
    /// <param name="showMessageBox">
    /// True if the user should be informed about the situation in a message box.
    /// </param>
    /// <returns>True if this connection is acceptable.</returns>
    public bool LanguagesOK(bool showMessageBox)
    {
        // The ProReceiver edition accepts one target language at most; the list is split on commas
        // with empty entries dropped, so "a,b" counts 2 and is rejected while "a," counts 1. With
        // no selection, ?. gives null, null > 1 is false, and the method returns true.
        Edition edition = ActivationHandler.GetStrongestEdition(new Product(Product.ProductTypes.TranslatorPlatformServer));
        if (edition.EditionType == Edition.EditionTypes.ProReceiver && connectionInfo?.TargetLanguages.Split([','], StringSplitOptions.RemoveEmptyEntries).Length > 1)
        {
            if (showMessageBox)
            {
                var message = RentaZoResourceManager.Instance.GetString("ConnectToContentSource.TranslatorProBadConnection.Text");
                MessageBox.Show(ParentForm, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns True if the user has asked for the initial content of the selected content source connection for the new project.
    /// </summary>
    public bool ImportInitialContent => cbImportInitialContent.Checked;

    /// <summary>
    /// Returns the selected connection.
    /// </summary>
    public ContentSourceConnectionInfo ConnectionInfo => connectionInfo;

    /// <summary>
    /// Returns the URL of the content connector's CDC WCF service.
    /// </summary>
    public string ProviderAddress => tbConnectorAddress.Text.TrimEnd(['/']);

    /// <summary>
    /// Returns the authentication ID that the user typed in.
    /// </summary>
    public string AuthId => tbAuthId.Text;

    /// <summary>
    /// Sets the visibility of the column that tells whether a connection is active or passive.
    /// </summary>
    public bool ShowTypeColumn
    {
        // Index 1 is colConnectionType, which InitializeComponent creates hidden.
        set { dgvConnections.Columns[1].Visible = value; }
    }

    /// <summary>
    /// Locks the address, ID, Connect button and grid so the connection chosen so far cannot
    /// change; the import check box stays usable.
    /// </summary>
    public void FixInitialData()
    {
        tbConnectorAddress.Enabled = false;
        tbAuthId.Enabled = false;
        btnConnect.Enabled = false;
        dgvConnections.Enabled = false;
    }

    private void btnConnect_Click(object sender, EventArgs e)
    {
        // Binding stays suspended while the list is fetched and replaced, and resumes only after
        // the new DataSource is assigned.
        bsConnections.SuspendBinding();
        var listedConnections = ListConnections();
        // The information message appears only when ServerUrl is set; a bad scheme already showed
        // a warning in ListConnections and also lands here with an empty array.
        if (listedConnections.Length == 0 && ServerUrl != null)
        {
            var message = RentaZoResourceManager.Instance.GetString("ConnectToContentSource.NoConnection.Message");
            MessageBox.Show(this, message, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        // Assigning the new list as DataSource triggers dgvConnections_DataBindingComplete, which
        // fills the unbound columns.
        var listedConnectionsBindingList = new SortableBindingList<ContentSourceConnectionInfo>();
        foreach (var connection in listedConnections)
        {
            listedConnectionsBindingList.Add(connection);
        }
        bsConnections.DataSource = listedConnectionsBindingList;
        bsConnections.ResumeBinding();

        // Settings are saved even when nothing was listed; the address is stored with trailing
        // slashes removed, as ProviderAddress returns it.
        RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.LastUsedContentProviderAuthId = tbAuthId.Text;
        RentaZo.Controls.Application.UserSettings.UserApplicationData.Instance.LastUsedContenctProviderAddress = this.ProviderAddress;
    }

    /// <summary>
    /// Matches the EventHandler signature and passes null event arguments.
    /// </summary>
    private void raiseOptionsChanged(object sender, EventArgs e)
    {
        if (OptionsChanged != null)
        {
            OptionsChanged(this, null);
        }
    }

    /// <summary>
    /// Only colName has a DataPropertyName, so columns 1 to 3 are filled here for each row after
    /// every binding pass.
    /// </summary>
    private void dgvConnections_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
    {
        foreach (DataGridViewRow row in dgvConnections.Rows)
        {
            ContentSourceConnectionInfo connection = row.DataBoundItem as ContentSourceConnectionInfo;
            if (connection.IsActive)
            {
                row.Cells[1].Value = RentaZoResourceManager.Instance.GetString("NpContentSourceControl.ConnectionType.Active");
            }
            else
            {
                row.Cells[1].Value = RentaZoResourceManager.Instance.GetString("NpContentSourceControl.ConnectionType.Passive");
            }
            row.Cells[2].Value = new Language(connection.SourceLanguage).DisplayName;

            // Each code's DisplayName is appended with ", " and the last two characters are cut:
            // two codes give "X, Y, ", which becomes "X, Y"; an empty list stays "".
            string targetLanguages = string.Empty;
            foreach (var targetLanguage in connection.TargetLanguages.Split([','], StringSplitOptions.RemoveEmptyEntries))
            {
                targetLanguages += new Language(targetLanguage).DisplayName + ", ";
            }

            row.Cells[3].Value = targetLanguages.Length >= 2 ? targetLanguages.Substring(0, targetLanguages.Length - 2) : targetLanguages;
        }
    }

    private void dgvConnections_SelectionChanged(object sender, EventArgs e)
    {
        // OptionsChanged is raised on every selection change, even when the same connection stays
        // selected.
        if (dgvConnections.SelectedRows.Count == 1)
        {
            connectionInfo = dgvConnections.SelectedRows[0].DataBoundItem as ContentSourceConnectionInfo;
        }
        else
        {
            connectionInfo = null;
        }
        raiseOptionsChanged(this, null);
    }

    private void connectorFields_TextChanged(object sender, EventArgs e)
    {
        // Both text boxes use this handler, but only the address decides; an empty authentication
        // ID is allowed.
        btnConnect.Enabled = !string.IsNullOrEmpty(tbConnectorAddress.Text);
    }

    /// <summary>
    /// Tries to list connections on the content provider identified by the URL <see cref="ProviderAddress"/> with the authentication ID in <see cref="AuthId"/>.
    /// </summary>
    /// <returns>The connection descriptors.</returns>
    private ContentSourceConnectionInfo[] ListConnections()
    {
        if (!ProviderAddress.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase) &&
            !ProviderAddress.StartsWith("https://", StringComparison.InvariantCultureIgnoreCase))
        {
            var caption = RentaZoResourceManager.Instance.GetString("NpContentSourceControl.MissingCommunicationProtocol.Caption");
            var text = RentaZoResourceManager.Instance.GetString("NpContentSourceControl.MissingCommunicationProtocol.Text");

            MessageBox.Show(ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return new ContentSourceConnectionInfo[] { };
        }

        ContentSourceConnectionInfo[] ret;

        // The remote path needs a server of at least 6.0.62; otherwise the local helper is called,
        // with its last argument telling whether a server URL was given.
        if (ServerUrl != null && ClientSessionManager.Instance.IsServerVersionMinimum(new Activator.Common.RentaZoVersion(6, 0, 62), ServerUrl))
        {
            var remoted = RemotingObjectFactory.GetServerProjectManager(ServerUrl, RemotingGuiBehavior.HideAll);
            ret = remoted.ListContentSourceConnections(this.ProviderAddress, tbAuthId.Text);
        }
        else
        {
            ret = ContentSourceHelper.ListContentSourceConnections(this.ProviderAddress, tbAuthId.Text, ServerUrl != null);
        }

        // With a cloning filter, only connections accepted by filterAcceptsConnectionInfo are
        // returned.
        if (filter != null)
        {
            return ret.Where(filterAcceptsConnectionInfo).ToArray();
        }
        return ret;
    }

    /// <summary>
    /// Empty the fields and listings.
    /// </summary>
    public void EmptyFields()
    {
        // Clearing the address also disables Connect through TextChanged.
        tbConnectorAddress.Text = tbAuthId.Text = "";
        bsConnections.Clear();
    }

    /// <summary>
    /// Sets the cloning filter for this control.
    /// </summary>
    /// <param name="pFilter">The filter.</param>
    public void SetCloningFilter(ConnectionCloningFilter pFilter)
    {
        this.filter = pFilter;
        applyFilter();
    }

    /// <summary>
    /// A filter locks the address box to the filter's provider address; without one the box is
    /// editable again. The grid is only refreshed, not re-fetched, so the filter takes effect on
    /// the next Connect.
    /// </summary>
    private void applyFilter()
    {
        if (filter != null)
        {
            tbConnectorAddress.Enabled = false;
            tbConnectorAddress.Text = filter.ProviderAddress;
        }
        else
        {
            tbConnectorAddress.Enabled = true;
        }
        dgvConnections.ResetBindings();
    }

    /// <summary>
    /// Disposes the designer container, which owns bsConnections, before the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new Container();
        this.lblConnectorAddress = new Label();
        this.lblAuthId = new Label();
        this.tbConnectorAddress = new TextBox();
        this.tbAuthId = new TextBox();
        this.btnConnect = new Button();
        this.lblConnections = new Label();
        this.cbImportInitialContent = new CheckBox();
        this.dgvConnections = new DataGridViewEx();
        this.bsConnections = new BindingSource(this.components);
        this.tableLayoutPanel = new TableLayoutPanel();
        this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
        this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
        this.dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
        this.dataGridViewTextBoxColumn4 = new DataGridViewTextBoxColumn();
        this.colName = new DataGridViewTextBoxColumn();
        this.colConnectionType = new DataGridViewTextBoxColumn();
        this.colSourceLang = new DataGridViewTextBoxColumn();
        this.colTargetLanguages = new DataGridViewTextBoxColumn();
        ((ISupportInitialize)(this.dgvConnections)).BeginInit();
        ((ISupportInitialize)(this.bsConnections)).BeginInit();
        this.tableLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        //
        // lblConnectorAddress
        //
        this.lblConnectorAddress.AutoSize = true;
        this.lblConnectorAddress.Dock = DockStyle.Fill;
        this.lblConnectorAddress.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
        this.lblConnectorAddress.Location = new Point(3, 0);
        this.lblConnectorAddress.Name = "lblConnectorAddress";
        this.lblConnectorAddress.Size = new Size(265, 26);
        this.lblConnectorAddress.TabIndex = 0;
        this.lblConnectorAddress.Text = "Content provider a&ddress";
        this.lblConnectorAddress.TextAlign = ContentAlignment.MiddleLeft;
        //
        // lblAuthId
        //
        this.lblAuthId.AutoSize = true;
        this.lblAuthId.Dock = DockStyle.Fill;
        this.lblAuthId.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
        this.lblAuthId.Location = new Point(3, 26);
        this.lblAuthId.Name = "lblAuthId";
        this.lblAuthId.Size = new Size(265, 29);
        this.lblAuthId.TabIndex = 2;
        this.lblAuthId.Text = "A&uthentication ID";
        this.lblAuthId.TextAlign = ContentAlignment.MiddleLeft;
        //
        // tbConnectorAddress
        //
        this.tableLayoutPanel.SetColumnSpan(this.tbConnectorAddress, 2);
        this.tbConnectorAddress.Dock = DockStyle.Fill;
        this.tbConnectorAddress.Location = new Point(274, 3);
        this.tbConnectorAddress.Name = "tbConnectorAddress";
        this.tbConnectorAddress.Size = new Size(265, 20);
        this.tbConnectorAddress.TabIndex = 1;
        this.tbConnectorAddress.TextChanged += new EventHandler(this.connectorFields_TextChanged);
        //
        // tbAuthId
        //
        this.tbAuthId.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left));
        this.tbAuthId.Location = new Point(274, 29);
        this.tbAuthId.Name = "tbAuthId";
        this.tbAuthId.Size = new Size(134, 20);
        this.tbAuthId.TabIndex = 3;
        this.tbAuthId.TextChanged += new EventHandler(this.connectorFields_TextChanged);
        //
        // btnConnect
        //
        this.btnConnect.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Right));
        this.btnConnect.Location = new Point(436, 29);
        this.btnConnect.Name = "btnConnect";
        this.btnConnect.Size = new Size(103, 23);
        this.btnConnect.TabIndex = 4;
        this.btnConnect.Text = "Connect";
        this.btnConnect.UseVisualStyleBackColor = true;
        this.btnConnect.Click += new EventHandler(this.btnConnect_Click);
        //
        // lblConnections
        //
        this.lblConnections.AutoSize = true;
        this.tableLayoutPanel.SetColumnSpan(this.lblConnections, 3);
        this.lblConnections.Dock = DockStyle.Fill;
        this.lblConnections.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(238)));
        this.lblConnections.Location = new Point(3, 61);
        this.lblConnections.Margin = new Padding(3, 6, 3, 0);
        this.lblConnections.Name = "lblConnections";
        this.lblConnections.Size = new Size(536, 13);
        this.lblConnections.TabIndex = 5;
        this.lblConnections.Text = "Connections";
        this.lblConnections.TextAlign = ContentAlignment.MiddleLeft;
        //
        // cbImportInitialContent
        //
        this.cbImportInitialContent.AutoSize = true;
        this.tableLayoutPanel.SetColumnSpan(this.cbImportInitialContent, 3);
        this.cbImportInitialContent.Dock = DockStyle.Fill;
        this.cbImportInitialContent.Location = new Point(3, 247);
        this.cbImportInitialContent.Name = "cbImportInitialContent";
        this.cbImportInitialContent.Size = new Size(536, 17);
        this.cbImportInitialContent.TabIndex = 7;
        this.cbImportInitialContent.Text = "I&mport initial content when the wizard completes";
        this.cbImportInitialContent.UseVisualStyleBackColor = true;
        //
        // dgvConnections
        //
        this.dgvConnections.AllowHomeEndInFullRowSelect = false;
        this.dgvConnections.AllowUserToAddRows = false;
        this.dgvConnections.AllowUserToDeleteRows = false;
        this.dgvConnections.AllowUserToResizeRows = false;
        this.dgvConnections.AutoGenerateColumns = false;
        this.dgvConnections.BackgroundColor = Color.White;
        this.dgvConnections.BorderStyle = BorderStyle.Fixed3D;
        this.dgvConnections.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dgvConnections.Columns.AddRange(new DataGridViewColumn[] {
            this.colName,
            this.colConnectionType,
            this.colSourceLang,
            this.colTargetLanguages});
        this.tableLayoutPanel.SetColumnSpan(this.dgvConnections, 3);
        this.dgvConnections.DataSource = this.bsConnections;
        this.dgvConnections.Dock = DockStyle.Fill;
        this.dgvConnections.GridColor = Color.Lavender;
        this.dgvConnections.Location = new Point(3, 77);
        this.dgvConnections.MultiSelect = false;
        this.dgvConnections.Name = "dgvConnections";
        this.dgvConnections.ReadOnly = true;
        this.dgvConnections.RowHeadersVisible = false;
        this.dgvConnections.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        this.dgvConnections.Size = new Size(536, 164);
        this.dgvConnections.TabIndex = 6;
        this.dgvConnections.DataBindingComplete += new DataGridViewBindingCompleteEventHandler(this.dgvConnections_DataBindingComplete);
        this.dgvConnections.SelectionChanged += new EventHandler(this.dgvConnections_SelectionChanged);
        //
        // bsConnections
        //
        this.bsConnections.DataSource = typeof(ContentSourceConnectionInfo);
        //
        // tableLayoutPanel
        //
        this.tableLayoutPanel.ColumnCount = 3;
        this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
        this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
        this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20F));
        this.tableLayoutPanel.Controls.Add(this.lblConnectorAddress, 0, 0);
        this.tableLayoutPanel.Controls.Add(this.tbAuthId, 1, 1);
        this.tableLayoutPanel.Controls.Add(this.cbImportInitialContent, 0, 5);
        this.tableLayoutPanel.Controls.Add(this.dgvConnections, 0, 3);
        this.tableLayoutPanel.Controls.Add(this.tbConnectorAddress, 1, 0);
        this.tableLayoutPanel.Controls.Add(this.lblAuthId, 0, 1);
        this.tableLayoutPanel.Controls.Add(this.lblConnections, 0, 2);
        this.tableLayoutPanel.Controls.Add(this.btnConnect, 2, 1);
        this.tableLayoutPanel.Dock = DockStyle.Fill;
        this.tableLayoutPanel.Location = new Point(0, 0);
        this.tableLayoutPanel.Name = "tableLayoutPanel";
        this.tableLayoutPanel.RowCount = 6;
        this.tableLayoutPanel.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel.Size = new Size(542, 267);
        this.tableLayoutPanel.TabIndex = 8;
        //
        // dataGridViewTextBoxColumn1
        //
        this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        this.dataGridViewTextBoxColumn1.DataPropertyName = "Name";
        this.dataGridViewTextBoxColumn1.HeaderText = "Name";
        this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
        this.dataGridViewTextBoxColumn1.ReadOnly = true;
        this.dataGridViewTextBoxColumn1.Width = 60;
        //
        // dataGridViewTextBoxColumn2
        //
        this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        this.dataGridViewTextBoxColumn2.HeaderText = "Type";
        this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
        this.dataGridViewTextBoxColumn2.ReadOnly = true;
        this.dataGridViewTextBoxColumn2.Visible = false;
        this.dataGridViewTextBoxColumn2.Width = 56;
        //
        // dataGridViewTextBoxColumn3
        //
        this.dataGridViewTextBoxColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        this.dataGridViewTextBoxColumn3.FillWeight = 30F;
        this.dataGridViewTextBoxColumn3.HeaderText = "Source language";
        this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
        this.dataGridViewTextBoxColumn3.ReadOnly = true;
        this.dataGridViewTextBoxColumn3.Width = 5;
        //
        // dataGridViewTextBoxColumn4
        //
        this.dataGridViewTextBoxColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        this.dataGridViewTextBoxColumn4.FillWeight = 70F;
        this.dataGridViewTextBoxColumn4.HeaderText = "Target languages";
        this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
        this.dataGridViewTextBoxColumn4.ReadOnly = true;
        //
        // colName
        //
        this.colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        this.colName.DataPropertyName = "Name";
        this.colName.HeaderText = "Name";
        this.colName.Name = "colName";
        this.colName.ReadOnly = true;
        this.colName.Width = 60;
        //
        // colConnectionType
        //
        this.colConnectionType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        this.colConnectionType.HeaderText = "Type";
        this.colConnectionType.Name = "colConnectionType";
        this.colConnectionType.ReadOnly = true;
        this.colConnectionType.Visible = false;
        this.colConnectionType.Width = 56;
        //
        // colSourceLang
        //
        this.colSourceLang.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        this.colSourceLang.FillWeight = 30F;
        this.colSourceLang.HeaderText = "Source language";
        this.colSourceLang.Name = "colSourceLang";
        this.colSourceLang.ReadOnly = true;
        //
        // colTargetLanguages
        //
        this.colTargetLanguages.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        this.colTargetLanguages.FillWeight = 70F;
        this.colTargetLanguages.HeaderText = "Target languages";
        this.colTargetLanguages.Name = "colTargetLanguages";
        this.colTargetLanguages.ReadOnly = true;
        //
        // NpContentSourceControl
        //
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanel);
        this.Name = "NpContentSourceControl";
        this.Size = new Size(542, 267);
        ((ISupportInitialize)(this.dgvConnections)).EndInit();
        ((ISupportInitialize)(this.bsConnections)).EndInit();
        this.tableLayoutPanel.ResumeLayout(false);
        this.tableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
    }
}
