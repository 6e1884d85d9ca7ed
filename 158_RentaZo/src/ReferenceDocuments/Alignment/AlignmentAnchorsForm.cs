using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;

namespace RentaZo.ReferenceDocuments.Alignment
{
	/// <summary>
	/// The dialog before the aligner runs on an alignment document (AlignmentControlBase): the anchors it
	/// uses and whether it starts from the beginning or from the active row. Written from its caller, on
	/// 016's AlignmentOptions (225 holds the older dialog on RentaZo.Alignment's options); the options not
	/// shown here are kept as saved.
	/// </summary>
	public class AlignmentAnchorsForm : Form
	{
		private readonly CheckBox cbITagAnchors = new CheckBox { AutoSize = true };
		private readonly CheckBox cbFmtAnchors = new CheckBox { AutoSize = true };
		private readonly RadioButton rBFromStart = new RadioButton { AutoSize = true, Checked = true };
		private readonly RadioButton rBFromActualPosition = new RadioButton { AutoSize = true };
		private readonly AlignmentOptions options = AlignmentOptions.Load();

		public AlignmentAnchorsForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentAnchorsForm.Text");
			cbITagAnchors.Text = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentAnchorsForm.ITagAnchors");
			cbFmtAnchors.Text = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentAnchorsForm.FmtAnchors");
			rBFromStart.Text = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentAnchorsForm.FromStart");
			rBFromActualPosition.Text = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentAnchorsForm.FromActualPosition");
			cbITagAnchors.Checked = options.ITagAnchors;
			cbFmtAnchors.Checked = options.FmtAnchors;
			var content = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
			content.Controls.AddRange(new Control[] { cbITagAnchors, cbFmtAnchors, rBFromStart, rBFromActualPosition });
			DialogButtons.Add(this, content);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(270, 160);
		}

		/// <summary>The saved options with the anchors chosen here; read before the form is disposed.</summary>
		public AlignmentOptions AlignmentOptions
		{
			get
			{
				options.ITagAnchors = cbITagAnchors.Checked;
				options.FmtAnchors = cbFmtAnchors.Checked;
				return options;
			}
		}

		/// <summary>False: the aligner starts from the active row.</summary>
		public bool fromBeginning()
		{
			return rBFromStart.Checked;
		}
	}
}
