using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.Project
{
	/// <summary>
	/// Written from its caller (RentaZoDefaultCommandHandler; no part holds it): shows the primary
	/// non-translatables resource and lets the user edit the item before it is added there.
	/// </summary>
	public class AddNonTranslatableForm : Form
	{
		private Label lblResource;

		private TextBox tbResourceName;

		private Label lblItem;

		private TextBox tbNonTransItem;

		private Button btnOk;

		private Button btnCancel;

		public AddNonTranslatableForm()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the localized texts replace the designer texts.
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>
		/// Name of the resource the item is added to (read-only on the form).
		/// </summary>
		public string ResourceNameText
		{
			get { return this.tbResourceName.Text; }
			set { this.tbResourceName.Text = value; }
		}

		/// <summary>
		/// The non-translatable item, as edited by the user.
		/// </summary>
		public string NonTransItemText
		{
			get { return this.tbNonTransItem.Text; }
			set { this.tbNonTransItem.Text = value; }
		}

		private void InitializeComponent()
		{
			this.lblResource = new Label();
			this.tbResourceName = new TextBox();
			this.lblItem = new Label();
			this.tbNonTransItem = new TextBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.lblResource.AutoSize = true;
			this.lblResource.Location = new System.Drawing.Point(12, 15);
			this.lblResource.Name = "lblResource";
			this.lblResource.Text = "Non-translatables resource:";
			this.tbResourceName.Location = new System.Drawing.Point(12, 33);
			this.tbResourceName.Name = "tbResourceName";
			this.tbResourceName.ReadOnly = true;
			this.tbResourceName.Size = new System.Drawing.Size(360, 20);
			this.lblItem.AutoSize = true;
			this.lblItem.Location = new System.Drawing.Point(12, 63);
			this.lblItem.Name = "lblItem";
			this.lblItem.Text = "Non-translatable:";
			this.tbNonTransItem.Location = new System.Drawing.Point(12, 81);
			this.tbNonTransItem.Name = "tbNonTransItem";
			this.tbNonTransItem.Size = new System.Drawing.Size(360, 20);
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new System.Drawing.Point(216, 115);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.Text = "OK";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(297, 115);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Cancel";
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 150);
			this.Controls.AddRange(new Control[] { this.lblResource, this.tbResourceName, this.lblItem, this.tbNonTransItem, this.btnOk, this.btnCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddNonTranslatableForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Add non-translatable";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
