namespace RentaZo.TranslationEnvironment.SRX
{
	using System.Collections.Specialized;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The dialog of the global segmentation page's SRX import and export (in no part; written from its caller,
	/// GlobalSegmentationControl): a label over this folder's ListControl, whose checked language rules it gives back.
	/// </summary>
	public class LanguageRuleSelectionForm : Form
	{
		private Label label1;
		private ListControl listControl1;
		private Button btnOk;
		private Button btnCancel;

		public LanguageRuleSelectionForm()
		{
			this.InitializeComponent();
		}

		/// <summary>The text above the list.</summary>
		public string Label
		{
			get { return this.label1.Text; }
			set { this.label1.Text = value; }
		}

		/// <summary>Sets the language rules listed; gives back the checked ones (see ListControl).</summary>
		public StringCollection LanguageStrings
		{
			get { return this.listControl1.LanguageStrings; }
			set { this.listControl1.LanguageStrings = value; }
		}

		/// <summary>Checks the rule of this name.</summary>
		public string SelectedLanguageString
		{
			set { this.listControl1.SelectedLanguageString = value; }
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.listControl1 = new ListControl();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.label1.Location = new Point(8, 8);
			this.label1.Size = new Size(280, 32);
			this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.label1.Name = "label1";
			this.listControl1.Location = new Point(8, 44);
			this.listControl1.Size = new Size(280, 200);
			this.listControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.listControl1.Name = "listControl1";
			this.btnOk.Location = new Point(132, 252);
			this.btnOk.Size = new Size(75, 25);
			this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = "OK";
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnCancel.Location = new Point(213, 252);
			this.btnCancel.Size = new Size(75, 25);
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(296, 285);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.listControl1);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "LanguageRuleSelectionForm";
			this.Text = "SRX";
			this.ResumeLayout(false);
		}
	}
}
