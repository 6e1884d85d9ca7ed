using System;
using System.Threading;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Async;
using RentaZo.Activator.Common;
using RentaZo.Licensing.Common;

namespace RentaZo.Controls.CAL
{
  /// <summary>
  /// Panel that shows the licence server credential of a CAL server (IServerCALManager.GetCredentialForServer: the
  /// addresses it was issued for, its expiry, whether it is valid) and asks the server to update it. Written from its
  /// callers (026's SettingsControl, 160's CALSettingsPageControl); no part holds it. Call Initialize once the control
  /// is hosted.
  /// </summary>
  public class CALCredentialInfoControl : UserControl
  {
    private System.ComponentModel.IContainer components;

    private GroupBox gbCredential;
    private Label lblServerUrl;
    private Label lblServerUrlValue;
    private Label lblAddress;
    private Label lblAddressValue;
    private Label lblSecondaryAddress;
    private Label lblSecondaryAddressValue;
    private Label lblExpires;
    private Label lblExpiresValue;
    private CheckBox cbValid;
    private Button btnUpdateCredential;
    private ErrorProvider errorProvider;

    private IServerCALManager serverManager;
    private readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();

    public CALCredentialInfoControl()
    {
      this.InitializeComponent();

      // The designer keeps the default texts; localization runs only at run time.
      if (Bridarix.Utils.DesignHelper.IsDesigning())
      {
        return;
      }

      ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
    }

    /// <summary>
    /// Shows serverUrl (the address the caller reached the CAL server at) and fetches the server's credential.
    /// The third argument tells the host (true: the rentaZo Server's CAL page, 160; false: the CAL server's own
    /// manager, 026); no part shows anything that differs between them, so the panel is the same for both.
    /// </summary>
    public void Initialize(IServerCALManager serverManager, string serverUrl, bool rentaZoServerHost)
    {
      this.serverManager = serverManager;
      this.lblServerUrlValue.Text = serverUrl;
      this.refreshData();
    }

    private void refreshData()
    {
      AsyncHelper.ExecuteAsyncWithUIUpdate(() => this.serverManager.GetCredentialForServer(), this.showCredential, this.cancellationToken.Token);
    }

    private void showCredential(System.Threading.Tasks.Task<CredentialInfo> task)
    {
      if (this.IsDisposed)
      {
        return;
      }

      if (task.IsFaulted)
      {
        // The server could not be asked: the panel stays empty and says why.
        this.errorProvider.SetError(this.cbValid, task.Exception.GetBaseException().Message);
        return;
      }

      this.errorProvider.SetError(this.cbValid, null);
      CredentialInfo info = task.Result;
      Credential credential = info == null ? null : info.Credential;
      // A server without a credential (or one that gave none) shows its own addresses and no expiry.
      this.lblAddressValue.Text = credential != null ? credential.address : info?.ServerUrl;
      this.lblSecondaryAddressValue.Text = credential != null ? credential.secondaryAddress : info?.SecondaryServerUrl;
      this.lblExpiresValue.Text = credential != null ? credential.expires.ToLocalTime().ToString("d") : string.Empty;
      this.cbValid.Checked = credential != null && credential.isValid && !info.CredentialExpired;
    }

    private void btnUpdateCredential_Click(object sender, EventArgs e)
    {
      var success = false;
      var operationSuccess = false;

      // operationSuccess is set only if UpdateServerCredential returns without throwing.
      AsyncHelper.ExecuteAsyncWithDelayedProgressForm(() =>
      {
        success = this.serverManager.UpdateServerCredential();
        operationSuccess = true;
      }, this.ParentForm, () => this.onUpdateFinished(success, operationSuccess));
    }

    private void onUpdateFinished(bool success, bool operationSuccess)
    {
      if (!operationSuccess)
      {
        return;
      }

      if (!success)
      {
        var caption = RentaZoResourceManager.Instance.GetString("CALCredentialInfoControl.UpdateCredential.Caption");
        var text = RentaZoResourceManager.Instance.GetString("CALCredentialInfoControl.UpdateCredential.Failed.Message");
        MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
      }

      this.refreshData();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this.cancellationToken.Cancel();
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.gbCredential = new System.Windows.Forms.GroupBox();
      this.lblServerUrl = new System.Windows.Forms.Label();
      this.lblServerUrlValue = new System.Windows.Forms.Label();
      this.lblAddress = new System.Windows.Forms.Label();
      this.lblAddressValue = new System.Windows.Forms.Label();
      this.lblSecondaryAddress = new System.Windows.Forms.Label();
      this.lblSecondaryAddressValue = new System.Windows.Forms.Label();
      this.lblExpires = new System.Windows.Forms.Label();
      this.lblExpiresValue = new System.Windows.Forms.Label();
      this.cbValid = new System.Windows.Forms.CheckBox();
      this.btnUpdateCredential = new System.Windows.Forms.Button();
      this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.gbCredential.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // gbCredential
      // 
      this.gbCredential.Controls.Add(this.btnUpdateCredential);
      this.gbCredential.Controls.Add(this.cbValid);
      this.gbCredential.Controls.Add(this.lblExpiresValue);
      this.gbCredential.Controls.Add(this.lblExpires);
      this.gbCredential.Controls.Add(this.lblSecondaryAddressValue);
      this.gbCredential.Controls.Add(this.lblSecondaryAddress);
      this.gbCredential.Controls.Add(this.lblAddressValue);
      this.gbCredential.Controls.Add(this.lblAddress);
      this.gbCredential.Controls.Add(this.lblServerUrlValue);
      this.gbCredential.Controls.Add(this.lblServerUrl);
      this.gbCredential.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbCredential.Location = new System.Drawing.Point(0, 0);
      this.gbCredential.Name = "gbCredential";
      this.gbCredential.Size = new System.Drawing.Size(605, 165);
      this.gbCredential.TabIndex = 0;
      this.gbCredential.TabStop = false;
      this.gbCredential.Text = "Server credential";
      // 
      // lblServerUrl
      // 
      this.lblServerUrl.Location = new System.Drawing.Point(8, 20);
      this.lblServerUrl.Name = "lblServerUrl";
      this.lblServerUrl.Size = new System.Drawing.Size(244, 20);
      this.lblServerUrl.TabIndex = 0;
      this.lblServerUrl.Text = "Server";
      // 
      // lblServerUrlValue
      // 
      this.lblServerUrlValue.AutoEllipsis = true;
      this.lblServerUrlValue.Location = new System.Drawing.Point(252, 20);
      this.lblServerUrlValue.Name = "lblServerUrlValue";
      this.lblServerUrlValue.Size = new System.Drawing.Size(340, 20);
      this.lblServerUrlValue.TabIndex = 1;
      // 
      // lblAddress
      // 
      this.lblAddress.Location = new System.Drawing.Point(8, 44);
      this.lblAddress.Name = "lblAddress";
      this.lblAddress.Size = new System.Drawing.Size(244, 20);
      this.lblAddress.TabIndex = 2;
      this.lblAddress.Text = "Credential address";
      // 
      // lblAddressValue
      // 
      this.lblAddressValue.AutoEllipsis = true;
      this.lblAddressValue.Location = new System.Drawing.Point(252, 44);
      this.lblAddressValue.Name = "lblAddressValue";
      this.lblAddressValue.Size = new System.Drawing.Size(340, 20);
      this.lblAddressValue.TabIndex = 3;
      // 
      // lblSecondaryAddress
      // 
      this.lblSecondaryAddress.Location = new System.Drawing.Point(8, 68);
      this.lblSecondaryAddress.Name = "lblSecondaryAddress";
      this.lblSecondaryAddress.Size = new System.Drawing.Size(244, 20);
      this.lblSecondaryAddress.TabIndex = 4;
      this.lblSecondaryAddress.Text = "Secondary address";
      // 
      // lblSecondaryAddressValue
      // 
      this.lblSecondaryAddressValue.AutoEllipsis = true;
      this.lblSecondaryAddressValue.Location = new System.Drawing.Point(252, 68);
      this.lblSecondaryAddressValue.Name = "lblSecondaryAddressValue";
      this.lblSecondaryAddressValue.Size = new System.Drawing.Size(340, 20);
      this.lblSecondaryAddressValue.TabIndex = 5;
      // 
      // lblExpires
      // 
      this.lblExpires.Location = new System.Drawing.Point(8, 92);
      this.lblExpires.Name = "lblExpires";
      this.lblExpires.Size = new System.Drawing.Size(244, 20);
      this.lblExpires.TabIndex = 6;
      this.lblExpires.Text = "Expires";
      // 
      // lblExpiresValue
      // 
      this.lblExpiresValue.Location = new System.Drawing.Point(252, 92);
      this.lblExpiresValue.Name = "lblExpiresValue";
      this.lblExpiresValue.Size = new System.Drawing.Size(180, 20);
      this.lblExpiresValue.TabIndex = 7;
      // 
      // cbValid
      // 
      this.cbValid.AutoCheck = false;
      this.cbValid.Location = new System.Drawing.Point(8, 114);
      this.cbValid.Name = "cbValid";
      this.cbValid.Size = new System.Drawing.Size(236, 24);
      this.cbValid.TabIndex = 8;
      this.cbValid.Text = "Credential is valid";
      this.cbValid.UseVisualStyleBackColor = true;
      // 
      // btnUpdateCredential
      // 
      this.btnUpdateCredential.Location = new System.Drawing.Point(252, 132);
      this.btnUpdateCredential.Name = "btnUpdateCredential";
      this.btnUpdateCredential.Size = new System.Drawing.Size(180, 23);
      this.btnUpdateCredential.TabIndex = 9;
      this.btnUpdateCredential.Text = "Update credential";
      this.btnUpdateCredential.UseVisualStyleBackColor = true;
      this.btnUpdateCredential.Click += new System.EventHandler(this.btnUpdateCredential_Click);
      // 
      // errorProvider
      // 
      this.errorProvider.ContainerControl = this;
      // 
      // CALCredentialInfoControl
      // 
      this.Controls.Add(this.gbCredential);
      this.Name = "CALCredentialInfoControl";
      this.Size = new System.Drawing.Size(605, 165);
      this.gbCredential.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
