using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.ReferenceDocuments.Alignment
{
	/// <summary>
	/// The anchor choices of the alignment options panel (AlignmentOptionsControl). In no part: written from
	/// that caller, on 016's AlignmentOptions like AlignmentAnchorsForm (225 holds the older control on
	/// RentaZo.Alignment's options); the options not shown here are kept as saved.
	/// </summary>
	public class AlignmentAnchorsControl : UserControl
	{
		private readonly CheckBox cbITagAnchors = new CheckBox { AutoSize = true };
		private readonly CheckBox cbFmtAnchors = new CheckBox { AutoSize = true };
		private readonly AlignmentOptions options = AlignmentOptions.Load();

		public AlignmentAnchorsControl()
		{
			cbITagAnchors.Text = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentAnchorsForm.ITagAnchors");
			cbFmtAnchors.Text = RentaZoResourceManager.Instance.GetString("Alignment.AlignmentAnchorsForm.FmtAnchors");
			cbITagAnchors.Checked = options.ITagAnchors;
			cbFmtAnchors.Checked = options.FmtAnchors;
			var content = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill };
			content.Controls.AddRange(new Control[] { cbITagAnchors, cbFmtAnchors });
			Controls.Add(content);
		}

		/// <summary>The saved options with the anchors chosen here.</summary>
		public AlignmentOptions AlignmentOptions
		{
			get
			{
				options.ITagAnchors = cbITagAnchors.Checked;
				options.FmtAnchors = cbFmtAnchors.Checked;
				return options;
			}
		}
	}
}
