using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerConfig;

namespace RentaZo.Networking.Client.ServerConfig
{
	/// <summary>
	/// Edits one notification e-mail template of the server: its subject and body, with the template's placeholders
	/// to insert at the cursor and a button that puts the defaults back. Preview shows the body with the server's
	/// e-mail stylesheet. After OK, Subject and Body hold the edited texts and EMailTemplateChanged tells whether they
	/// differ from the template's. (In no part of the first commit: written from its caller, TestEMailTemplatesControl.)
	/// </summary>
	public class EditEMailTemplateForm : Form
	{
		private readonly EditableEmailTemplate template;
		private readonly string stylesheet;
		private Label lblSubject;
		private TextBox tbSubject;
		private Label lblBody;
		private TextBox tbBody;
		private ListBox lbPlaceholders;
		private Button btnInsert;
		private Button btnDefaults;
		private Button btnPreview;
		private Button btnOK;
		private Button btnCancel;
		private TextBox lastFocusedBox;

		public EditEMailTemplateForm(EditableEmailTemplate template, string stylesheet, string serverUrl)
		{
			this.template = template;
			this.stylesheet = stylesheet ?? string.Empty;
			ServerUrl = serverUrl;
			InitializeComponent();
			tbSubject.Text = template.Subject;
			tbBody.Text = template.Body;
			lbPlaceholders.Items.AddRange(template.PlaceHolders ?? new string[0]);
			lastFocusedBox = tbBody;
		}

		/// <summary>The server whose template this is.</summary>
		public string ServerUrl { get; }

		public string Subject
		{
			get { return tbSubject.Text; }
		}

		public string Body
		{
			get { return tbBody.Text; }
		}

		public bool EMailTemplateChanged
		{
			get { return Subject != template.Subject || Body != template.Body; }
		}

		private void btnInsert_Click(object sender, EventArgs e)
		{
			if (lbPlaceholders.SelectedItem == null)
				return;
			lastFocusedBox.SelectedText = lbPlaceholders.SelectedItem.ToString();
			lastFocusedBox.Focus();
		}

		private void btnDefaults_Click(object sender, EventArgs e)
		{
			tbSubject.Text = template.DefaultSubject;
			tbBody.Text = template.DefaultBody;
		}

		private void btnPreview_Click(object sender, EventArgs e)
		{
			using (var previewForm = new Form())
			using (var browser = new WebBrowser { Dock = DockStyle.Fill })
			{
				previewForm.Text = Subject;
				previewForm.ClientSize = new Size(640, 480);
				previewForm.StartPosition = FormStartPosition.CenterParent;
				previewForm.Controls.Add(browser);
				browser.DocumentText = "<html><head><style>" + stylesheet + "</style></head><body>" + Body + "</body></html>";
				previewForm.ShowDialog(this);
			}
		}

		private void InitializeComponent()
		{
			this.lblSubject = new Label();
			this.tbSubject = new TextBox();
			this.lblBody = new Label();
			this.tbBody = new TextBox();
			this.lbPlaceholders = new ListBox();
			this.btnInsert = new Button();
			this.btnDefaults = new Button();
			this.btnPreview = new Button();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblSubject.AutoSize = true;
			this.lblSubject.Location = new Point(12, 12);
			this.lblSubject.Name = "lblSubject";
			this.lblSubject.Text = "Subject:";
			this.tbSubject.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tbSubject.Location = new Point(12, 30);
			this.tbSubject.Name = "tbSubject";
			this.tbSubject.Size = new Size(440, 20);
			this.tbSubject.Enter += (sender, e) => lastFocusedBox = tbSubject;
			this.lblBody.AutoSize = true;
			this.lblBody.Location = new Point(12, 58);
			this.lblBody.Name = "lblBody";
			this.lblBody.Text = "Body:";
			this.tbBody.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tbBody.Location = new Point(12, 76);
			this.tbBody.Multiline = true;
			this.tbBody.Name = "tbBody";
			this.tbBody.ScrollBars = ScrollBars.Both;
			this.tbBody.Size = new Size(440, 300);
			this.tbBody.Enter += (sender, e) => lastFocusedBox = tbBody;
			this.lbPlaceholders.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			this.lbPlaceholders.IntegralHeight = false;
			this.lbPlaceholders.Location = new Point(464, 30);
			this.lbPlaceholders.Name = "lbPlaceholders";
			this.lbPlaceholders.Size = new Size(180, 316);
			this.lbPlaceholders.DoubleClick += new EventHandler(this.btnInsert_Click);
			this.btnInsert.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnInsert.Location = new Point(464, 352);
			this.btnInsert.Name = "btnInsert";
			this.btnInsert.Size = new Size(180, 24);
			this.btnInsert.Text = "&Insert placeholder";
			this.btnInsert.Click += new EventHandler(this.btnInsert_Click);
			this.btnDefaults.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnDefaults.Location = new Point(12, 388);
			this.btnDefaults.Name = "btnDefaults";
			this.btnDefaults.Size = new Size(110, 24);
			this.btnDefaults.Text = "&Default texts";
			this.btnDefaults.Click += new EventHandler(this.btnDefaults_Click);
			this.btnPreview.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			this.btnPreview.Location = new Point(128, 388);
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.Size = new Size(90, 24);
			this.btnPreview.Text = "&Preview";
			this.btnPreview.Click += new EventHandler(this.btnPreview_Click);
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(488, 388);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new Size(75, 24);
			this.btnOK.Text = RentaZoResourceManager.Instance.GetString("Common.OK");
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(569, 388);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 24);
			this.btnCancel.Text = RentaZoResourceManager.Instance.GetString("Common.Cancel");
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(656, 424);
			this.Controls.Add(this.lblSubject);
			this.Controls.Add(this.tbSubject);
			this.Controls.Add(this.lblBody);
			this.Controls.Add(this.tbBody);
			this.Controls.Add(this.lbPlaceholders);
			this.Controls.Add(this.btnInsert);
			this.Controls.Add(this.btnDefaults);
			this.Controls.Add(this.btnPreview);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MinimizeBox = false;
			this.Name = "EditEMailTemplateForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = RentaZoResourceManager.Instance.GetString("EditEMailTemplateForm.Title");
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
