/*
 * Dialog for editing the stored credentials and two formatting options. On load it copies the
 * current settings into the controls. OK writes them back and saves through the shared helper,
 * while Cancel leaves them untouched. The test link posts the typed, unsaved credentials to the
 * login endpoint and reports the outcome in a message box. The register link opens a sign-up page
 * with the shell's default handler.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.IO;
using RentaZo.Common;
using System.Diagnostics;
using System.Net;
using Bridarix.Utils;
using Bridarix.Utils.Net.Proxy;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.TAUS
{
	public class TAUSOptionsForm : System.Windows.Forms.Form
	{
		private Bridarix.Utils.GUI.CommonControls.LinkLabelEx lnkTestLogin;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.GroupBox gbFormatting;
		private System.Windows.Forms.CheckBox cbAdjustBIU;
		private System.Windows.Forms.CheckBox cbInsertRequiredTags;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.TextBox tbUserName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private Bridarix.Utils.GUI.CommonControls.LinkLabelEx lnkRegisterTaus;

		public TAUSOptionsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Runs after InitializeComponent so the localized texts replace the captions the
			// designer code has just assigned.
			Bridarix.Utils.GUI.ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Filled after base.OnLoad; this replaces the designer's default of cbAdjustBIU
			// checked with the stored value.
			this.fillControls();
		}

		#region Controls
		/// <summary>
		/// Fill Controls with the existing configuration
		/// </summary>
		private void fillControls()
		{
			this.tbUserName.Text = TAUSHelper.Instance.Settings.UserName;
			this.tbPassword.Text = TAUSHelper.Instance.Settings.Password;
			this.cbInsertRequiredTags.Checked = TAUSHelper.Instance.Settings.InsertRequiredTags;
			this.cbAdjustBIU.Checked = TAUSHelper.Instance.Settings.AdjustBIU;
		}

		private void lnkRegisterTaus_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			string url = "https://www.tausdata.org/index.php/component/users/register";
			string message, caption;
			try
			{
				// Process.Start on a URL hands it to the shell's default handler, which can fail
				// when no browser is registered.
				System.Diagnostics.Process.Start(url);
			}
			catch (System.ComponentModel.Win32Exception err)
			{
				message = RentaZoResourceManager.Instance.GetString("OpenInBrowser.NoBrowserMessage");
				caption = RentaZoResourceManager.Instance.GetString("OpenInBrowser.NoBrowserCaption");

				// The no-browser message appears only for this error code; any other
				// Win32Exception is caught and ignored without a message.
				if (err.ErrorCode == -2147467259)
					MessageBox.Show(this, message, caption);
			}
			catch (Exception)
			{
				message = RentaZoResourceManager.Instance.GetString("OpenInBrowser.ErrorMessage");
				caption = RentaZoResourceManager.Instance.GetString("OpenInBrowser.ErrorCaption");
				MessageBox.Show(this, message, caption);
			}
		}

		#endregion

		#region Button Event Handlers

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Nothing is written back; the dialog ends with Cancel and ShowOptionsForm skips its
			// availability notification.
			this.Close();
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Settings are changed in place on the shared helper, so other readers see them before
			// Save returns; the button's DialogResult of OK then makes ShowOptionsForm announce
			// the change.
			TAUSHelper.Instance.Settings.UserName = tbUserName.Text;
			TAUSHelper.Instance.Settings.Password = tbPassword.Text;
			TAUSHelper.Instance.Settings.InsertRequiredTags = cbInsertRequiredTags.Checked;
			TAUSHelper.Instance.Settings.AdjustBIU = cbAdjustBIU.Checked;

			TAUSHelper.Instance.Save();

			Close();
		}

		private void lnkTestLogin_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Uses the typed text rather than the saved settings, so credentials can be checked
			// before OK is pressed.
			HttpWebRequest req = (HttpWebRequest)WebRequest.Create(TAUSHelper.ApiUrl + "/auth_key.json?action=login");
			// The default proxy follows the configured system proxy setting.
			req.Proxy = WebRequest.DefaultWebProxy;
			// login with user credentials
			req.Credentials = new NetworkCredential(this.tbUserName.Text, this.tbPassword.Text);
			req.Method = "POST";
			// POST with an explicit zero length sends no body; the credentials travel only through
			// req.Credentials.
			req.ContentLength = 0;
			// 10 seconds timeout (there were some cases where there was no internet connection and no diagnostics whatsoever)
			req.Timeout = 10000;

			HttpWebResponse resp = null;
			System.IO.Stream s = null;
			System.IO.StreamReader reader = null;
			string message;
			try
			{
				// GetResponse throws WebException for non-success HTTP statuses, which is how the
				// catch below sees an unauthorized reply.
				resp = (HttpWebResponse)req.GetResponse();
				Log.WriteVerbose(ProxyHelper.GetLogForWebRequest(req));

				s = resp.GetResponseStream();
				reader = new System.IO.StreamReader(s);
				String json = reader.ReadToEnd();
				// A reply that is not a JSON object fails this cast and is reported by the general
				// catch as an unknown error.
				Bridarix.Utils.JSONObject parsed = (Bridarix.Utils.JSONObject)Bridarix.Utils.JSON.ParseJSON(json);

				Bridarix.Utils.JSONObject authKey = parsed.GetValue<Bridarix.Utils.JSONObject>("auth_key");
				string id = authKey.GetAsString("id");
				message = RentaZoResourceManager.Instance.GetString("TAUS.Login.Success");
			}
			catch (WebException webEx)
			{
				Log.WriteError(ProxyHelper.GetLogForWebRequestError(req, webEx));

				// Only ProtocolError carries an HTTP response. A 401 means wrong credentials, and
				// any other status is appended as code and description, e.g. " 500 Internal Server
				// Error".
				if (webEx.Status == WebExceptionStatus.ProtocolError)
				{
					HttpWebResponse errResponse = (HttpWebResponse)webEx.Response;
					if (errResponse.StatusCode == HttpStatusCode.Unauthorized)
					{
						message = RentaZoResourceManager.Instance.GetString("TAUS.Login.BadUsernamePassword");
					}
					else
					{
						message = RentaZoResourceManager.Instance.GetString("TAUS.Login.UnknownError") + string.Format(" {0} {1}", (int)errResponse.StatusCode, errResponse.StatusDescription);
					}
					// Closed here because the finally block closes only resp, which stays null
					// when GetResponse threw.
					errResponse.Close();
				}
				else if (webEx.Status == WebExceptionStatus.ConnectFailure)
				{
					message = RentaZoResourceManager.Instance.GetString("TAUS.Login.ConnectFailure");
				}
				else if (webEx.Status == WebExceptionStatus.Timeout)
				{
					message = RentaZoResourceManager.Instance.GetString("TAUS.Login.Timeout");
				}
				else
				{
					message = RentaZoResourceManager.Instance.GetString("TAUS.Login.UnknownError") + " " + webEx.Message;
				}
			}
			catch (Exception ex)
			{
				message = RentaZoResourceManager.Instance.GetString("TAUS.Login.UnknownError") + " " + ex.Message;
			}
			finally
			{
				// Each object is released only if it was reached, since an exception can occur
				// before any of them is assigned.
				if (resp != null) { resp.Close(); }
				if (s != null) { s.Dispose(); }
				if (reader != null) { reader.Dispose(); }
			}

			// message is assigned on every path above, so one box reports either success or the
			// chosen failure text.
			MessageBox.Show(this, message, RentaZoResourceManager.Instance.GetString("TAUS.Login.WindowCaption"));
		}

		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lnkTestLogin = new Bridarix.Utils.GUI.CommonControls.LinkLabelEx();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.gbFormatting = new System.Windows.Forms.GroupBox();
			this.cbAdjustBIU = new System.Windows.Forms.CheckBox();
			this.cbInsertRequiredTags = new System.Windows.Forms.CheckBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lnkRegisterTaus = new Bridarix.Utils.GUI.CommonControls.LinkLabelEx();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.tbUserName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.gbFormatting.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// lnkTestLogin
			// 
			this.lnkTestLogin.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkTestLogin.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkTestLogin.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkTestLogin.Location = new System.Drawing.Point(160, 68);
			this.lnkTestLogin.Name = "lnkTestLogin";
			this.lnkTestLogin.Size = new System.Drawing.Size(284, 20);
			this.lnkTestLogin.TabIndex = 4;
			this.lnkTestLogin.TabStop = true;
			this.lnkTestLogin.Text = "&Test login";
			this.lnkTestLogin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTestLogin_LinkClicked);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(280, 202);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(88, 23);
			this.btnOk.TabIndex = 2;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(372, 202);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// gbFormatting
			// 
			this.gbFormatting.Controls.Add(this.cbAdjustBIU);
			this.gbFormatting.Controls.Add(this.cbInsertRequiredTags);
			this.gbFormatting.Location = new System.Drawing.Point(8, 128);
			this.gbFormatting.Name = "gbFormatting";
			this.gbFormatting.Size = new System.Drawing.Size(452, 68);
			this.gbFormatting.TabIndex = 1;
			this.gbFormatting.TabStop = false;
			this.gbFormatting.Text = "Formatting";
			// 
			// cbAdjustBIU
			// 
			this.cbAdjustBIU.Checked = true;
			this.cbAdjustBIU.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbAdjustBIU.Location = new System.Drawing.Point(8, 44);
			this.cbAdjustBIU.Name = "cbAdjustBIU";
			this.cbAdjustBIU.Size = new System.Drawing.Size(440, 20);
			this.cbAdjustBIU.TabIndex = 1;
			this.cbAdjustBIU.Text = "Adjust &bold/italic/underline where possible";
			this.cbAdjustBIU.UseVisualStyleBackColor = true;
			// 
			// cbInsertRequiredTags
			// 
			this.cbInsertRequiredTags.Location = new System.Drawing.Point(8, 20);
			this.cbInsertRequiredTags.Name = "cbInsertRequiredTags";
			this.cbInsertRequiredTags.Size = new System.Drawing.Size(440, 20);
			this.cbInsertRequiredTags.TabIndex = 0;
			this.cbInsertRequiredTags.Text = "Insert required &tags at the end of the translation";
			this.cbInsertRequiredTags.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.lnkRegisterTaus);
			this.groupBox1.Controls.Add(this.tbPassword);
			this.groupBox1.Controls.Add(this.tbUserName);
			this.groupBox1.Controls.Add(this.lnkTestLogin);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.label1);
			this.groupBox1.Location = new System.Drawing.Point(8, 8);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(452, 112);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Authentication";
			// 
			// lnkRegisterTaus
			// 
			this.lnkRegisterTaus.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lnkRegisterTaus.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lnkRegisterTaus.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lnkRegisterTaus.Location = new System.Drawing.Point(160, 88);
			this.lnkRegisterTaus.Name = "lnkRegisterTaus";
			this.lnkRegisterTaus.Size = new System.Drawing.Size(284, 20);
			this.lnkRegisterTaus.TabIndex = 5;
			this.lnkRegisterTaus.TabStop = true;
			this.lnkRegisterTaus.Text = "C&reate TAUS account";
			this.lnkRegisterTaus.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkRegisterTaus_LinkClicked);
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(160, 44);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.Size = new System.Drawing.Size(284, 20);
			this.tbPassword.TabIndex = 3;
			this.tbPassword.UseSystemPasswordChar = true;
			// 
			// tbUserName
			// 
			this.tbUserName.Location = new System.Drawing.Point(160, 20);
			this.tbUserName.Name = "tbUserName";
			this.tbUserName.Size = new System.Drawing.Size(284, 20);
			this.tbUserName.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 44);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(152, 20);
			this.label2.TabIndex = 2;
			this.label2.Text = "&Password";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(152, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "&User name";
			// 
			// TAUSOptionsForm
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(466, 231);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.gbFormatting);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TAUSOptionsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "TAUS plugin settings";
			this.gbFormatting.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
