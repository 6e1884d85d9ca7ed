/*
 * Shows a feedback page in an embedded browser during uninstall and lets the user skip it or
 * submit it. Initialize builds a query string from locally stored data and its checksum, loads the
 * page, and separately sends a GET request to report whether the page answers with status OK. Once
 * a document loads, clicks and key presses re-check the page's radio buttons to enable Send. Send
 * submits the page's form1 and then closes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Management;
using System.Net;
using Bridarix.Utils;

namespace CalroRa.CustomInno
{
	public class AskForReasonForm : Form
	{
		/// <summary>
		/// Becomes true after the first checked radio is seen, so Send stays enabled even if the
		/// selection later changes.
		/// </summary>
		private bool wasFormEverFilled = false;

		private IContainer components;
		private WebBrowser wbReason;
		private Button btnSkip;
		private Button btnSend;

		private readonly string askReasonUrl = "http://uninstall-feedback.example/UninstallReason/";
		private readonly string[] radioIds = new string[] {"rbReinstall", "rbReplace", "rbOtherTool", "rbNoNeed"};

		public AskForReasonForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Returns true only when the check request gets status OK. Any exception, including a
		/// timeout or a non-success status thrown by GetResponse, is logged as a warning if logging
		/// is ready and yields false.
		/// </summary>
		public bool Initialize()
		{
			try
			{
				RentaZo.Activator.Activator act = new RentaZo.Activator.Activator(default(RentaZo.Activator.Common.ProductGroups));

				RentaZo.Activator.Common.StringAndCrc LocalData = act.GetLocalData();
				/// Compose post data for get answer.
				Hashtable PostData = new Hashtable();
				PostData["crc"] = LocalData.crcS;
				PostData["data"] = LocalData.str;

				string postvars = "";
				// Hashtable order is not defined, so with crcS "12" and str "ab" the result is
				// either "crc=12&data=ab" or "data=ab&crc=12".
				IDictionaryEnumerator _enumerator = PostData.GetEnumerator();
				bool first = true;
				while (_enumerator.MoveNext())
				{
					// The separator goes before every pair except the first.
					if (!first)
					{
						postvars += "&";
					}
					postvars += _enumerator.Key;
					postvars += "=";
					postvars += HttpUtility.UrlEncode((string)_enumerator.Value);
					first = false;
				}
				
				string sendLink = askReasonUrl;
				sendLink += "?";
				sendLink += postvars;
				// Navigation is asynchronous, so the request below runs independently of the page
				// load.
				wbReason.Navigate(sendLink);

				// Http Request for checking if html page exists

				HttpWebRequest req = HttpWebRequest.Create(sendLink) as HttpWebRequest;
				req.ServicePoint.Expect100Continue = false;
				req.Credentials = CredentialCache.DefaultCredentials;
				req.Method = "GET";
				req.ContentType = "text/xml; encoding='utf-8'";
				// The timeout is in milliseconds, so the check waits at most five seconds.
				req.Timeout = 5000;
				using (HttpWebResponse response = req.GetResponse() as HttpWebResponse)
				{
					if (response.StatusCode == HttpStatusCode.OK)
					{
						return true;
					}
				}
				return false;
			}
			catch (Exception ex)
			{
				string reason = string.Format("{0} could not be loaded: ", askReasonUrl);
				if (Log.IsInitialized)
				{
					Log.WriteWarning(reason + ex.Message);
				}
				return false;
			}
		}

		#region on events for skip & send button

		private void btnSend_Click(object sender, EventArgs e)
		{
			// If the page has no element with id form1, nothing is submitted, but the dialog still
			// closes.
			HtmlElement shouldBeTheForm = wbReason.Document.GetElementById("form1");
			if (shouldBeTheForm != null)
			{
				shouldBeTheForm.InvokeMember("submit");
			}
			Close();
		}

		private void btnSkip_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void wbReason_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			wbReason.Document.Click += new HtmlElementEventHandler(document_Click);
			// Removing the handler before adding it keeps exactly one attached when
			// DocumentCompleted fires more than once, such as after a submit.
			wbReason.PreviewKeyDown -= new PreviewKeyDownEventHandler(wbReason_PreviewKeyDown);
			wbReason.PreviewKeyDown += new PreviewKeyDownEventHandler(wbReason_PreviewKeyDown);
		}

		private void document_Click(object sender, HtmlElementEventArgs e)
		{
			handleSendButtonEnabled();
		}

		private void wbReason_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			handleSendButtonEnabled();
		}

		private void handleSendButtonEnabled()
		{
			btnSend.Enabled = isFormFilled();
		}

		#endregion on events for skip & send button

		private bool isFormFilled()
		{
			if (wasFormEverFilled) { return true; }

			foreach (string item in radioIds)
			{
				HtmlElement radio = wbReason.Document.GetElementById(item);
				if (radio != null)
				{
					// The checked attribute is read as text and counts only if it parses as a true
					// boolean. IDs missing from the page are skipped.
					string checkStr = radio.GetAttribute("checked");
					bool isChecked = false;

					if (Boolean.TryParse(checkStr, out isChecked))
					{
						if (isChecked)
						{
							wasFormEverFilled = true;
							return true;
						}
					}
				}
			}
			return false;
		}

		#region Windows Form Designer generated code
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AskForReasonForm));
			this.wbReason = new System.Windows.Forms.WebBrowser();
			this.btnSkip = new System.Windows.Forms.Button();
			this.btnSend = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// wbReason
			// 
			this.wbReason.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.wbReason.Location = new System.Drawing.Point(12, 11);
			this.wbReason.MinimumSize = new System.Drawing.Size(20, 20);
			this.wbReason.Name = "wbReason";
			this.wbReason.ScriptErrorsSuppressed = true;
			this.wbReason.ScrollBarsEnabled = false;
			this.wbReason.Size = new System.Drawing.Size(511, 304);
			this.wbReason.TabIndex = 0;
			this.wbReason.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.wbReason_DocumentCompleted);
			// 
			// btnSkip
			// 
			this.btnSkip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSkip.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnSkip.Location = new System.Drawing.Point(412, 330);
			this.btnSkip.Name = "btnSkip";
			this.btnSkip.Size = new System.Drawing.Size(116, 23);
			this.btnSkip.TabIndex = 1;
			this.btnSkip.Text = "Skip and uninstall";
			this.btnSkip.UseVisualStyleBackColor = true;
			this.btnSkip.Click += new System.EventHandler(this.btnSkip_Click);
			// 
			// btnSend
			// 
			this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSend.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnSend.Enabled = false;
			this.btnSend.Location = new System.Drawing.Point(284, 330);
			this.btnSend.Name = "btnSend";
			this.btnSend.Size = new System.Drawing.Size(116, 23);
			this.btnSend.TabIndex = 3;
			this.btnSend.Text = "Send and uninstall";
			this.btnSend.UseVisualStyleBackColor = true;
			this.btnSend.Click += new System.EventHandler(this.btnSend_Click);

			// 
			// AskForReasonForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(535, 361);
			this.Controls.Add(this.btnSend);
			this.Controls.Add(this.btnSkip);
			this.Controls.Add(this.wbReason);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AskForReasonForm";
			this.Text = "Uninstall rentaZo";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
