/*
 * A WinForms control for changing an admin password through an ICALServerCALManager. Initialize
 * must supply the manager before the button is used. The click handler checks the three text
 * boxes, marking each problem with the ErrorProvider. If all checks pass, it hashes the current
 * and new passwords and passes only the hashes to the manager through AsyncHelper. Two captured
 * flags carry the result to onChangeFinished, which shows a success or failure message.
 */
using System;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls.Async;
using RentaZo.Licensing.Common;

namespace RentaZo.Controls.CAL
{
  public class CALChangeAdminPasswordControl : UserControl
  {
    private System.ComponentModel.IContainer components;

    private GroupBox gbAdminPassword;
    private Label lblNewPassword;
    private Label lblCurrentPassword;
    private Label lblRetypeNewPassword;
    private TextBox tbRetypeNewPassword;
    private TextBox tbNewPassword;
    private TextBox tbCurrentPassword;
    private Button btnChangePassword;
    private ErrorProvider errorProvider;

    /// <summary>
    /// Null until Initialize is called, so a valid click before then would call a method on null.
    /// </summary>
    private ICALServerCALManager serverManager;

    public CALChangeAdminPasswordControl()
    {
      this.InitializeComponent();

      if (Bridarix.Utils.DesignHelper.IsDesigning())
      {
        return;
      }

      // Runs after InitializeComponent so the localized texts replace the English ones set there;
      // it is skipped in the designer.
      ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
    }

    public void Initialize(ICALServerCALManager serverManager)
    {
      this.serverManager = serverManager;
    }

    private void btnChangePassword_Click(object sender, EventArgs e)
    {
      // Every check runs even after one fails, so all faulty fields are marked in one click;
      // hasError collects the outcome.
      bool hasError = false;

      if (string.IsNullOrEmpty(this.tbCurrentPassword.Text))
      {
        this.errorProvider.SetError(this.tbCurrentPassword, RentaZoResourceManager.Instance.GetString("ChangeAdminPasswordControl.MissingCurrentPassword"));
        hasError = true;
      }
      else
      {
        this.errorProvider.SetError(this.tbCurrentPassword, null);
      }

      // Mismatch is checked first. Empty checks run only when both entries are equal. For example,
      // two empty fields are equal, so both get MissingNewPassword, while "a" and "" show only the
      // mismatch message.
      if (!this.tbNewPassword.Text.Equals(this.tbRetypeNewPassword.Text))
      {
        this.errorProvider.SetError(this.tbNewPassword, RentaZoResourceManager.Instance.GetString("ChangeAdminPasswordControl.PasswordNotEqual"));
        this.errorProvider.SetError(this.tbRetypeNewPassword, RentaZoResourceManager.Instance.GetString("ChangeAdminPasswordControl.PasswordNotEqual"));
        hasError = true;
      }
      else
      {
        if (string.IsNullOrEmpty(this.tbNewPassword.Text))
        {
          this.errorProvider.SetError(this.tbNewPassword, RentaZoResourceManager.Instance.GetString("ChangeAdminPasswordControl.MissingNewPassword"));
          hasError = true;
        }
        else
        {
          this.errorProvider.SetError(this.tbNewPassword, null);
        }

        if (string.IsNullOrEmpty(this.tbRetypeNewPassword.Text))
        {
          this.errorProvider.SetError(this.tbRetypeNewPassword, RentaZoResourceManager.Instance.GetString("ChangeAdminPasswordControl.MissingNewPassword"));
          hasError = true;
        }
        else
        {
          this.errorProvider.SetError(this.tbRetypeNewPassword, null);
        }
      }

      if (!hasError)
      {
        // Also removes any mark left from an earlier click.
        this.errorProvider.Clear();

        var currentPasswordHash = CryptoHelper.HashPassword(this.tbCurrentPassword.Text);
        var newPasswordHash = CryptoHelper.HashPassword(this.tbNewPassword.Text);

        var success = false;
        var operationSuccess = false;

        // The lambdas capture the locals success and operationSuccess themselves, so the
        // completion callback reads the values written by the work lambda.
        AsyncHelper.ExecuteAsyncWithDelayedProgressForm(() =>
        {
          success = this.serverManager.ChangeAdminPassword(currentPasswordHash, newPasswordHash);
          // Set only after ChangeAdminPassword returns, so an exception leaves it false.
          operationSuccess = true;
        }, this.ParentForm, () => onChangeFinished(success, operationSuccess));
      }
    }

    private void onChangeFinished(bool success, bool operationSuccess)
    {
      // When the server call did not complete, no message is shown at all.
      if (operationSuccess)
      {
        if (success)
        {
          // reset input fields, if success
          this.tbCurrentPassword.Text = string.Empty;
          this.tbNewPassword.Text = string.Empty;
          this.tbRetypeNewPassword.Text = string.Empty;

          var caption = RentaZoResourceManager.Instance.GetString("ChangeAdminPasswordControl.ChangePassword.Caption");
          var text = RentaZoResourceManager.Instance.GetString("ChangeAdminPasswordControl.ChangePassword.Success.Message");

          MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        else
        {
          var caption = RentaZoResourceManager.Instance.GetString("ChangeAdminPasswordControl.ChangePassword.Caption");
          var text = RentaZoResourceManager.Instance.GetString("ChangeAdminPasswordControl.ChangePassword.Falied.Message");

          MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components owns the ErrorProvider, so disposing it also releases that provider.
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.gbAdminPassword = new System.Windows.Forms.GroupBox();
      this.btnChangePassword = new System.Windows.Forms.Button();
      this.tbRetypeNewPassword = new System.Windows.Forms.TextBox();
      this.tbNewPassword = new System.Windows.Forms.TextBox();
      this.tbCurrentPassword = new System.Windows.Forms.TextBox();
      this.lblRetypeNewPassword = new System.Windows.Forms.Label();
      this.lblNewPassword = new System.Windows.Forms.Label();
      this.lblCurrentPassword = new System.Windows.Forms.Label();
      this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this.gbAdminPassword.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
      this.SuspendLayout();
      // 
      // gbAdminPassword
      // 
      this.gbAdminPassword.Controls.Add(this.btnChangePassword);
      this.gbAdminPassword.Controls.Add(this.tbRetypeNewPassword);
      this.gbAdminPassword.Controls.Add(this.tbNewPassword);
      this.gbAdminPassword.Controls.Add(this.tbCurrentPassword);
      this.gbAdminPassword.Controls.Add(this.lblRetypeNewPassword);
      this.gbAdminPassword.Controls.Add(this.lblNewPassword);
      this.gbAdminPassword.Controls.Add(this.lblCurrentPassword);
      this.gbAdminPassword.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gbAdminPassword.Location = new System.Drawing.Point(0, 0);
      this.gbAdminPassword.Name = "gbAdminPassword";
      this.gbAdminPassword.Size = new System.Drawing.Size(591, 128);
      this.gbAdminPassword.TabIndex = 0;
      this.gbAdminPassword.TabStop = false;
      this.gbAdminPassword.Text = "Admin password";
      // 
      // btnChangePassword
      // 
      this.btnChangePassword.Location = new System.Drawing.Point(252, 96);
      this.btnChangePassword.Name = "btnChangePassword";
      this.btnChangePassword.Size = new System.Drawing.Size(180, 23);
      this.btnChangePassword.TabIndex = 6;
      this.btnChangePassword.Text = "Change password";
      this.btnChangePassword.UseVisualStyleBackColor = true;
      this.btnChangePassword.Click += new System.EventHandler(this.btnChangePassword_Click);
      // 
      // tbRetypeNewPassword
      // 
      this.tbRetypeNewPassword.Location = new System.Drawing.Point(252, 68);
      this.tbRetypeNewPassword.Name = "tbRetypeNewPassword";
      this.tbRetypeNewPassword.PasswordChar = '*';
      this.tbRetypeNewPassword.Size = new System.Drawing.Size(180, 20);
      this.tbRetypeNewPassword.TabIndex = 5;
      // 
      // tbNewPassword
      // 
      this.tbNewPassword.Location = new System.Drawing.Point(252, 44);
      this.tbNewPassword.Name = "tbNewPassword";
      this.tbNewPassword.PasswordChar = '*';
      this.tbNewPassword.Size = new System.Drawing.Size(180, 20);
      this.tbNewPassword.TabIndex = 4;
      // 
      // tbCurrentPassword
      // 
      this.tbCurrentPassword.Location = new System.Drawing.Point(252, 20);
      this.tbCurrentPassword.Name = "tbCurrentPassword";
      this.tbCurrentPassword.PasswordChar = '*';
      this.tbCurrentPassword.Size = new System.Drawing.Size(180, 20);
      this.tbCurrentPassword.TabIndex = 3;
      // 
      // lblRetypeNewPassword
      // 
      this.lblRetypeNewPassword.Location = new System.Drawing.Point(8, 72);
      this.lblRetypeNewPassword.Name = "lblRetypeNewPassword";
      this.lblRetypeNewPassword.Size = new System.Drawing.Size(244, 20);
      this.lblRetypeNewPassword.TabIndex = 2;
      this.lblRetypeNewPassword.Text = "Retype new password";
      // 
      // lblNewPassword
      // 
      this.lblNewPassword.Location = new System.Drawing.Point(8, 48);
      this.lblNewPassword.Name = "lblNewPassword";
      this.lblNewPassword.Size = new System.Drawing.Size(244, 20);
      this.lblNewPassword.TabIndex = 1;
      this.lblNewPassword.Text = "New password";
      // 
      // lblCurrentPassword
      // 
      this.lblCurrentPassword.Location = new System.Drawing.Point(8, 24);
      this.lblCurrentPassword.Name = "lblCurrentPassword";
      this.lblCurrentPassword.Size = new System.Drawing.Size(244, 20);
      this.lblCurrentPassword.TabIndex = 0;
      this.lblCurrentPassword.Text = "Current password";
      // 
      // errorProvider
      // 
      this.errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
      this.errorProvider.ContainerControl = this;
      // 
      // CALChangeAdminPasswordControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.gbAdminPassword);
      this.Name = "ChangeAdminPasswordControl";
      this.Size = new System.Drawing.Size(591, 128);
      this.gbAdminPassword.ResumeLayout(false);
      this.gbAdminPassword.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
      this.ResumeLayout(false);

    }
  }
}
