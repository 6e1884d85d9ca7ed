using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation
{
	/// <summary>
	/// The choice of the status that segments get (a TranslationState, as ChangeSegmentStatusOptions
	/// keeps it): one radio button per status. Written from its callers (no part holds it): 120's
	/// ChangeSegmentStatusForm shows it in its "new status" box and reads and sets NewStatus.
	/// </summary>
	[NonLocalized]
	public class NewSegmentStatusControl : UserControl
	{
		private readonly RadioButton rbPreTranslated;
		private readonly RadioButton rbEdited;
		private readonly RadioButton rbConfirmed;
		private readonly RadioButton rbReviewer1Confirmed;
		private readonly RadioButton rbProofread;

		public NewSegmentStatusControl()
		{
			var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = true };
			rbPreTranslated = add(panel, "rbPreTranslated", "Pre-translated", TranslationState.PreTranslated);
			rbEdited = add(panel, "rbEdited", "Edited", TranslationState.PartiallyEdited);
			rbConfirmed = add(panel, "rbConfirmed", "Confirmed", TranslationState.ManuallyConfirmed);
			rbReviewer1Confirmed = add(panel, "rbReviewer1Confirmed", "Reviewer 1 confirmed", TranslationState.Reviewer1Confirmed);
			rbProofread = add(panel, "rbProofread", "Proofread", TranslationState.Proofread);
			rbConfirmed.Checked = true;
			Controls.Add(panel);
		}

		private static RadioButton add(FlowLayoutPanel panel, string name, string text, TranslationState state)
		{
			var rb = new RadioButton { Name = name, Text = text, Tag = state, AutoSize = true };
			panel.Controls.Add(rb);
			return rb;
		}

		/// <summary>
		/// The chosen status. Setting a status that has no button leaves the choice as it is.
		/// </summary>
		public ushort NewStatus
		{
			get
			{
				foreach (RadioButton rb in new[] { rbPreTranslated, rbEdited, rbConfirmed, rbReviewer1Confirmed, rbProofread })
				{
					if (rb.Checked)
						return (ushort)(TranslationState)rb.Tag;
				}
				return (ushort)TranslationState.ManuallyConfirmed;
			}
			set
			{
				foreach (RadioButton rb in new[] { rbPreTranslated, rbEdited, rbConfirmed, rbReviewer1Confirmed, rbProofread })
				{
					if ((ushort)(TranslationState)rb.Tag == value)
						rb.Checked = true;
				}
			}
		}
	}
}
