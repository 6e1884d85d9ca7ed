// The note dialog of the old grid's status box (TranslationStatusCtrl): in no part, written from its caller
// (caption set through Text, the note read and written through FullText, ReadOnly, ShowDialog with OK/Cancel).
using System.Windows.Forms;

namespace RentaZo.Controls
{
	public class TextEditor : Form
	{
		private TextBox txtText;
		private Button btnOK;
		private Button btnCancel;

		public TextEditor()
		{
			this.txtText = new TextBox();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			this.txtText.Multiline = true;
			this.txtText.AcceptsReturn = true;
			this.txtText.ScrollBars = ScrollBars.Vertical;
			this.txtText.SetBounds(8, 8, 376, 180);
			this.txtText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.btnOK.Text = "OK";
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.SetBounds(228, 196, 75, 23);
			this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.SetBounds(309, 196, 75, 23);
			this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.ClientSize = new System.Drawing.Size(392, 227);
			this.Controls.Add(this.txtText);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.AcceptButton = null;
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ShowInTaskbar = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>The whole text being edited.</summary>
		public string FullText
		{
			get { return this.txtText.Text; }
			set { this.txtText.Text = value ?? ""; }
		}

		/// <summary>A read-only editor shows the text but takes no edits.</summary>
		public bool ReadOnly
		{
			get { return this.txtText.ReadOnly; }
			set { this.txtText.ReadOnly = value; }
		}
	}
}
