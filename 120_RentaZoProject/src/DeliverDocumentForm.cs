using System;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Project
{
	/// <summary>
	/// Asks whether the documents are delivered forward in the workflow or returned to the previous
	/// actor. Returning is offered only when <c>canReturnToPreviousActor</c> is set; the second
	/// argument says whether delivering forward is preselected (else returning is, when offered).
	/// </summary>
	public class DeliverDocumentForm : Form
	{
		private readonly RadioButton rbDeliver;
		private readonly RadioButton rbReturn;

		public DeliverDocumentForm(bool canReturnToPreviousActor, bool deliverForwardByDefault)
		{
			Text = RentaZoResourceManager.Instance.GetString("DeliverDocuments.Caption");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(420, 150);

			Label lblQuestion = new Label
			{
				Text = RentaZoResourceManager.Instance.GetString("DeliverDocuments.DeliverOrReturn"),
				Location = new Point(12, 12),
				Size = new Size(396, 36)
			};
			rbDeliver = new RadioButton
			{
				Text = RentaZoResourceManager.Instance.GetString("DeliverDocuments.DeliverForward"),
				Location = new Point(24, 52),
				AutoSize = true
			};
			rbReturn = new RadioButton
			{
				Text = RentaZoResourceManager.Instance.GetString("DeliverDocuments.ReturnToPreviousActor"),
				Location = new Point(24, 78),
				AutoSize = true,
				Enabled = canReturnToPreviousActor
			};
			rbDeliver.Checked = deliverForwardByDefault || !canReturnToPreviousActor;
			rbReturn.Checked = !rbDeliver.Checked;

			Button btnOK = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.OK"), DialogResult = DialogResult.OK, Location = new Point(252, 114), Size = new Size(75, 24) };
			Button btnCancel = new Button { Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), DialogResult = DialogResult.Cancel, Location = new Point(333, 114), Size = new Size(75, 24) };
			AcceptButton = btnOK;
			CancelButton = btnCancel;

			Controls.AddRange(new Control[] { lblQuestion, rbDeliver, rbReturn, btnOK, btnCancel });
		}

		/// <summary>
		/// True when the user chose to return the documents to the previous actor.
		/// </summary>
		public bool ReturnDocsToPreviousActor
		{
			get { return rbReturn.Checked; }
		}
	}
}
