using System;
using System.Threading;
using System.Windows.Forms;
using RentaZo.Controls.Async;
using RentaZo.Networking.Common.CAL;

namespace RentaZo.Controls.CAL
{
  /// <summary>
  /// Panel of the CAL server's licence notification settings (IRentaZoServerCALManager.Get/SetNotificationSettings: which
  /// licence events send an e-mail, the usage threshold in percent, the address). Written from its caller (160's
  /// CALSettingsPageControl); no part holds it. Call Initialize once the control is hosted; each change is saved 750 ms
  /// after the last one.
  /// </summary>
  public class CALNotificationSettingsControl : UserControl
  {
    private System.ComponentModel.IContainer components;

    private GroupBox gbNotifications;
    private CheckBox cbUsageHigh;
    private NumericUpDown numThreshold;
    private CheckBox cbOneRemains;
    private CheckBox cbRefused;
    private CheckBox cbUpcomingExpiry;
    private Label lblEMail;
    private TextBox tbEMail;
    private ErrorProvider errorProvider;

    private readonly System.Windows.Forms.Timer timerSave = new System.Windows.Forms.Timer();
    private readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();
    private IRentaZoServerCALManager serverManager;
    // True while the fetched settings are put into the controls: those changes are not saved back.
    private bool loading;

    public CALNotificationSettingsControl()
    {
      this.InitializeComponent();

      if (Bridarix.Utils.DesignHelper.IsDesigning())
      {
        return;
      }

      ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
      this.timerSave.Interval = 750;
      this.timerSave.Tick += this.timerSave_Tick;
    }

    /// <summary>Fetches the server's notification settings and shows them.</summary>
    public void Initialize(IRentaZoServerCALManager serverManager)
    {
      this.serverManager = serverManager;
      AsyncHelper.ExecuteAsyncWithUIUpdate(() => this.serverManager.GetNotificationSettings(), this.showSettings, this.cancellationToken.Token);
    }

    private void showSettings(System.Threading.Tasks.Task<CALNotificationSettings> task)
    {
      if (this.IsDisposed)
      {
        return;
      }

      if (task.IsFaulted)
      {
        this.errorProvider.SetError(this.tbEMail, task.Exception.GetBaseException().Message);
        return;
      }

      CALNotificationSettings settings = task.Result ?? new CALNotificationSettings();
      this.loading = true;
      try
      {
        this.cbUsageHigh.Checked = settings.SendIfLicenseUsageIsHigh;
        this.numThreshold.Value = Math.Max(this.numThreshold.Minimum, Math.Min(this.numThreshold.Maximum, settings.HighLicenseUsageThreshold));
        this.cbOneRemains.Checked = settings.SendIfOneLicenseRemains;
        this.cbRefused.Checked = settings.SendIfLicenseRefused;
        this.cbUpcomingExpiry.Checked = settings.SendIfUpcomingExpiry;
        this.tbEMail.Text = settings.EMailAddress ?? string.Empty;
      }
      finally
      {
        this.loading = false;
      }
      this.numThreshold.Enabled = this.cbUsageHigh.Checked;
    }

    private CALNotificationSettings getSettings()
    {
      return new CALNotificationSettings
      {
        SendIfLicenseUsageIsHigh = this.cbUsageHigh.Checked,
        HighLicenseUsageThreshold = (int)this.numThreshold.Value,
        SendIfOneLicenseRemains = this.cbOneRemains.Checked,
        SendIfLicenseRefused = this.cbRefused.Checked,
        SendIfUpcomingExpiry = this.cbUpcomingExpiry.Checked,
        EMailAddress = this.tbEMail.Text.Trim()
      };
    }

    private void settingsChanged(object sender, EventArgs e)
    {
      this.numThreshold.Enabled = this.cbUsageHigh.Checked;
      if (this.loading || this.serverManager == null)
      {
        return;
      }

      this.timerSave.Stop();
      this.timerSave.Start();
    }

    private void timerSave_Tick(object sender, EventArgs e)
    {
      this.timerSave.Stop();
      CALNotificationSettings settings = this.getSettings();
      AsyncHelper.ExecuteAsyncWithDelayedProgressForm(() => this.serverManager.SetNotificationSettings(settings), this.ParentForm);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this.cancellationToken.Cancel();
        this.timerSave.Dispose();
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
      this.gbNotifications = new System.Windows.Forms.GroupBox();
      this.cbUsageHigh = new System.Windows.Forms.CheckBox();
      this.numThreshold = new System.Windows.Forms.NumericUpDown();
      this.cbOneRemains = new System.Windows.Forms.CheckBox();
      this.cbRefused = new System.Windows.Forms.CheckBox();
      this.cbUpcomingExpiry = new System.Windows.Forms.CheckBox();
      this.lblEMail = new System.Windows.Forms.Label();
      this.tbEMail = new System.Windows.Forms.TextBox();
      this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.gbNotifications.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numThreshold)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // gbNotifications
      // 
      this.gbNotifications.Controls.Add(this.tbEMail);
      this.gbNotifications.Controls.Add(this.lblEMail);
      this.gbNotifications.Controls.Add(this.cbUpcomingExpiry);
      this.gbNotifications.Controls.Add(this.cbRefused);
      this.gbNotifications.Controls.Add(this.cbOneRemains);
      this.gbNotifications.Controls.Add(this.numThreshold);
      this.gbNotifications.Controls.Add(this.cbUsageHigh);
      this.gbNotifications.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbNotifications.Location = new System.Drawing.Point(0, 0);
      this.gbNotifications.Name = "gbNotifications";
      this.gbNotifications.Size = new System.Drawing.Size(612, 148);
      this.gbNotifications.TabIndex = 0;
      this.gbNotifications.TabStop = false;
      this.gbNotifications.Text = "E-mail notifications";
      // 
      // cbUsageHigh
      // 
      this.cbUsageHigh.Location = new System.Drawing.Point(8, 20);
      this.cbUsageHigh.Name = "cbUsageHigh";
      this.cbUsageHigh.Size = new System.Drawing.Size(340, 20);
      this.cbUsageHigh.TabIndex = 0;
      this.cbUsageHigh.Text = "When licence usage is above (percent)";
      this.cbUsageHigh.UseVisualStyleBackColor = true;
      this.cbUsageHigh.CheckedChanged += new System.EventHandler(this.settingsChanged);
      // 
      // numThreshold
      // 
      this.numThreshold.Location = new System.Drawing.Point(352, 20);
      this.numThreshold.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
      this.numThreshold.Name = "numThreshold";
      this.numThreshold.Size = new System.Drawing.Size(60, 20);
      this.numThreshold.TabIndex = 1;
      this.numThreshold.Value = new decimal(new int[] { 90, 0, 0, 0 });
      this.numThreshold.ValueChanged += new System.EventHandler(this.settingsChanged);
      // 
      // cbOneRemains
      // 
      this.cbOneRemains.Location = new System.Drawing.Point(8, 44);
      this.cbOneRemains.Name = "cbOneRemains";
      this.cbOneRemains.Size = new System.Drawing.Size(404, 20);
      this.cbOneRemains.TabIndex = 2;
      this.cbOneRemains.Text = "When only one licence remains";
      this.cbOneRemains.UseVisualStyleBackColor = true;
      this.cbOneRemains.CheckedChanged += new System.EventHandler(this.settingsChanged);
      // 
      // cbRefused
      // 
      this.cbRefused.Location = new System.Drawing.Point(8, 68);
      this.cbRefused.Name = "cbRefused";
      this.cbRefused.Size = new System.Drawing.Size(404, 20);
      this.cbRefused.TabIndex = 3;
      this.cbRefused.Text = "When a licence is refused";
      this.cbRefused.UseVisualStyleBackColor = true;
      this.cbRefused.CheckedChanged += new System.EventHandler(this.settingsChanged);
      // 
      // cbUpcomingExpiry
      // 
      this.cbUpcomingExpiry.Location = new System.Drawing.Point(8, 92);
      this.cbUpcomingExpiry.Name = "cbUpcomingExpiry";
      this.cbUpcomingExpiry.Size = new System.Drawing.Size(404, 20);
      this.cbUpcomingExpiry.TabIndex = 4;
      this.cbUpcomingExpiry.Text = "When licences are about to expire";
      this.cbUpcomingExpiry.UseVisualStyleBackColor = true;
      this.cbUpcomingExpiry.CheckedChanged += new System.EventHandler(this.settingsChanged);
      // 
      // lblEMail
      // 
      this.lblEMail.Location = new System.Drawing.Point(8, 118);
      this.lblEMail.Name = "lblEMail";
      this.lblEMail.Size = new System.Drawing.Size(140, 20);
      this.lblEMail.TabIndex = 5;
      this.lblEMail.Text = "Send to";
      // 
      // tbEMail
      // 
      this.tbEMail.Location = new System.Drawing.Point(152, 116);
      this.tbEMail.Name = "tbEMail";
      this.tbEMail.Size = new System.Drawing.Size(260, 20);
      this.tbEMail.TabIndex = 6;
      this.tbEMail.TextChanged += new System.EventHandler(this.settingsChanged);
      // 
      // errorProvider
      // 
      this.errorProvider.ContainerControl = this;
      // 
      // CALNotificationSettingsControl
      // 
      this.Controls.Add(this.gbNotifications);
      this.Name = "CALNotificationSettingsControl";
      this.Size = new System.Drawing.Size(612, 148);
      this.gbNotifications.ResumeLayout(false);
      this.gbNotifications.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numThreshold)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.ResumeLayout(false);
    }
  }
}
