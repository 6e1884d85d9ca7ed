using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using RentaZo.TEX.Data;
using RentaZo.TEX.Stopwords;

namespace RentaZo.TEX
{
	/// <summary>
	/// The small dialogs the term extraction screen asks (in no part; each written from its caller, TEXControl,
	/// with only the members it uses): plain forms, a message with the choices their callers read.
	/// </summary>
	public class TEXDialogBase : Form
	{
		protected readonly Label message = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 60, Padding = new Padding(8) };
		protected readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
		protected readonly FlowLayoutPanel body = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };

		protected TEXDialogBase(string textKey)
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(420, 200);
			Text = RentaZoResourceManager.Instance.GetString(textKey + ".Caption");
			message.Text = RentaZoResourceManager.Instance.GetString(textKey + ".Text");
			Controls.Add(body);
			Controls.Add(message);
			Controls.Add(buttons);
		}

		/// <summary>Adds a button closing the dialog with the given result (OK: the accept button, Cancel: the cancel button).</summary>
		protected Button AddButton(string textKey, DialogResult result)
		{
			var b = new Button { Text = RentaZoResourceManager.Instance.GetString(textKey), DialogResult = result, AutoSize = true };
			buttons.Controls.Add(b);
			if (result == DialogResult.OK || result == DialogResult.Yes) AcceptButton = b;
			if (result == DialogResult.Cancel) CancelButton = b;
			return b;
		}

		protected RadioButton AddRadio(string text, bool enabled)
		{
			var r = new RadioButton { Text = text, AutoSize = true, Enabled = enabled };
			body.Controls.Add(r);
			return r;
		}
	}

	/// <summary>Tells that the source of the candidate being accepted is already accepted in other candidates (their
	/// targets listed); OK accepts it still.</summary>
	public class DuplicateSourceDialog : TEXDialogBase
	{
		public DuplicateSourceDialog(string sourceLangCode, string targetLangCode, Candidate[] duplicates, Candidate candidate)
			: base("TEX.DuplicateSource")
		{
			message.Text = string.Format(message.Text, candidate.GetSourceString(sourceLangCode));
			var list = new ListBox { Width = 390, Height = 80 };
			foreach (Candidate c in duplicates)
				list.Items.Add(c.GetSourceString(sourceLangCode) + " = " + c.GetTargetString(targetLangCode));
			body.Controls.Add(list);
			AddButton("Common.Cancel", DialogResult.Cancel);
			AddButton("Common.OK", DialogResult.OK);
		}
	}

	/// <summary>Asks what to do with selected candidates of which some are hidden and some not: Yes hides all, No
	/// unhides all, Cancel leaves them.</summary>
	public class MixedHidingStatusDialog : TEXDialogBase
	{
		public MixedHidingStatusDialog()
			: base("TEX.MixedHidingStatus")
		{
			AddButton("Common.Cancel", DialogResult.Cancel);
			AddButton("TEX.MixedHidingStatus.Unhide", DialogResult.No);
			AddButton("TEX.MixedHidingStatus.Hide", DialogResult.Yes);
		}
	}

	/// <summary>Tells that no stopword list is set for the session; OK creates one.</summary>
	public class NoStopwordListForm : TEXDialogBase
	{
		public NoStopwordListForm()
			: base("TEX.NoStopwordList")
		{
			AddButton("Common.Cancel", DialogResult.Cancel);
			AddButton("Common.OK", DialogResult.OK);
		}
	}

	/// <summary>Tells that a prefix merge works best with prefix markers in the source; OK goes on, and the check box
	/// asks not to be told again.</summary>
	public class NoPrefixMarkerForm : TEXDialogBase
	{
		internal readonly CheckBox chkShowNoMore = new CheckBox { AutoSize = true };

		public NoPrefixMarkerForm()
			: base("TEX.NoPrefixMarker")
		{
			chkShowNoMore.Text = RentaZoResourceManager.Instance.GetString("TEX.NoPrefixMarker.ShowNoMore");
			body.Controls.Add(chkShowNoMore);
			AddButton("Common.Cancel", DialogResult.Cancel);
			AddButton("Common.OK", DialogResult.OK);
		}
	}

	/// <summary>Asks which termbases the candidates are looked up in again.</summary>
	public class LookupTBExistingSessionForm : TEXDialogBase
	{
		public enum LookupSources
		{
			AllTBs,
			HighestRankTB
		}

		private readonly RadioButton rbAll;

		public LookupTBExistingSessionForm()
			: base("TEX.LookupTB")
		{
			rbAll = AddRadio(RentaZoResourceManager.Instance.GetString("TEX.LookupTB.AllTBs"), true);
			AddRadio(RentaZoResourceManager.Instance.GetString("TEX.LookupTB.HighestRankTB"), true);
			rbAll.Checked = true;
			AddButton("Common.Cancel", DialogResult.Cancel);
			AddButton("Common.OK", DialogResult.OK);
		}

		/// <summary>The termbases chosen.</summary>
		public LookupSources Options => rbAll.Checked ? LookupSources.AllTBs : LookupSources.HighestRankTB;
	}

	/// <summary>Asks which stopword list the dropped candidates go to: the session's list, the list the session
	/// created (each offered when there is one) or a new one.</summary>
	public class AddDroppedAsStopWordsForm : TEXDialogBase
	{
		private RadioButton rbAdded, rbCreated, rbNew;

		public AddDroppedAsStopWordsForm()
			: base("TEX.AddDroppedAsStopwords")
		{
			AddButton("Common.Cancel", DialogResult.Cancel);
			AddButton("Common.OK", DialogResult.OK);
		}

		/// <summary>The session's stopword list (null: none).</summary>
		public ResourceInfo StopwordsResource { get; set; }

		/// <summary>The stopword list the session created (null: none).</summary>
		public ResourceInfo CreatedStopwordsResource { get; set; }

		/// <summary>The list chosen.</summary>
		public StopwordListSource Result =>
			rbAdded != null && rbAdded.Checked ? StopwordListSource.SessionAdded
			: rbCreated != null && rbCreated.Checked ? StopwordListSource.SessionCreated
			: StopwordListSource.CreateNew;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			bool canAdd = StopwordsResource != null && !StopwordsResource.IsReadonly;
			bool canCreated = CreatedStopwordsResource != null && !CreatedStopwordsResource.IsReadonly;
			rbAdded = AddRadio(StopwordsResource != null ? StopwordsHelper.GetDisplayName(StopwordsResource) : RentaZoResourceManager.Instance.GetString("TEX.AddDroppedAsStopwords.SessionList"), canAdd);
			rbCreated = AddRadio(CreatedStopwordsResource != null ? StopwordsHelper.GetDisplayName(CreatedStopwordsResource) : RentaZoResourceManager.Instance.GetString("TEX.AddDroppedAsStopwords.CreatedList"), canCreated);
			rbNew = AddRadio(RentaZoResourceManager.Instance.GetString("TEX.AddDroppedAsStopwords.NewList"), true);
			(canAdd ? rbAdded : canCreated ? rbCreated : rbNew).Checked = true;
		}
	}
}
