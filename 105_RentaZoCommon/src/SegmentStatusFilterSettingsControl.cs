using System;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Common
{
	/// <summary>
	/// Base of the segment status filter controls (GoToNextSettingsControl, FilterBySegmentStatusSettingControl): the two
	/// locked-segment check boxes on the control and the sixteen status check boxes in panel1, which the derived
	/// controls place; Settings reads and writes them as GoToNextSettings, and CheckedStatusChanged tells, on every tick,
	/// whether any box is ticked. (In no part of the first commit: written from the two derived controls and 177's
	/// FilterDocumentMetainfoDialog.)
	/// </summary>
	public class SegmentStatusFilterSettingsControl : UserControl
	{
		public delegate void CheckedStatusChangedDelegate(bool anythingChecked);
		public event CheckedStatusChangedDelegate CheckedStatusChanged;

		protected Panel panel1;
		protected CheckBox cbOnlyLockedSegments;
		protected CheckBox cbSkipLockedSegments;
		protected CheckBox cbNotStarted;
		protected CheckBox cbEdited;
		protected CheckBox cbFuzzyOrFragments;
		protected CheckBox cb100Match;
		protected CheckBox cb101SingleMatch;
		protected CheckBox cbMultiple100_101Matches;
		protected CheckBox cbConfirmed;
		protected CheckBox cbProofread;
		protected CheckBox cbAutoSplitJoin;
		protected CheckBox cbError;
		protected CheckBox cbUnsuppressedWarning;
		protected CheckBox cbRepetition;
		protected CheckBox cbNotReptition;
		protected CheckBox cbCommented;
		protected CheckBox cbPropagated;
		protected CheckBox cbMarkedByFindReplace;

		public SegmentStatusFilterSettingsControl()
		{
			panel1 = new Panel { Name = "panel1" };
			cbOnlyLockedSegments = create("cbOnlyLockedSegments", "&Only locked segments", false);
			cbSkipLockedSegments = create("cbSkipLockedSegments", "S&kip locked segments", false);
			cbNotStarted = create("cbNotStarted", "&Not started", true);
			cbEdited = create("cbEdited", "E&dited", true);
			cbFuzzyOrFragments = create("cbFuzzyOrFragments", "&Fuzzy or fragments", true);
			cb100Match = create("cb100Match", "&100% match", true);
			cb101SingleMatch = create("cb101SingleMatch", "10&1% single match", true);
			cbMultiple100_101Matches = create("cbMultiple100_101Matches", "&Multiple 100%/101% matches", true);
			cbConfirmed = create("cbConfirmed", "&Confirmed", true);
			cbProofread = create("cbProofread", "&Proofread", true);
			cbAutoSplitJoin = create("cbAutoSplitJoin", "&Auto-split/joined", true);
			cbError = create("cbError", "&Error", true);
			cbUnsuppressedWarning = create("cbUnsuppressedWarning", "Unsuppressed &warning", true);
			cbRepetition = create("cbRepetition", "&Repetition", true);
			cbNotReptition = create("cbNotReptition", "No&t repetition", true);
			cbCommented = create("cbCommented", "Co&mmented", true);
			cbPropagated = create("cbPropagated", "Pro&pagated", true);
			cbMarkedByFindReplace = create("cbMarkedByFindReplace", "Marked by find/&replace", true);
			Controls.Add(panel1);
		}

		private CheckBox create(string name, string text, bool inPanel)
		{
			var checkBox = new CheckBox { Name = name, Text = text, UseVisualStyleBackColor = true };
			checkBox.CheckedChanged += checkBox_CheckedChanged;
			if (inPanel)
				panel1.Controls.Add(checkBox);
			else
				Controls.Add(checkBox);
			return checkBox;
		}

		private CheckBox[] allCheckBoxes
		{
			get
			{
				return new[] { cbOnlyLockedSegments, cbSkipLockedSegments, cbNotStarted, cbEdited, cbFuzzyOrFragments, cb100Match,
					cb101SingleMatch, cbMultiple100_101Matches, cbConfirmed, cbProofread, cbAutoSplitJoin, cbError,
					cbUnsuppressedWarning, cbRepetition, cbNotReptition, cbCommented, cbPropagated, cbMarkedByFindReplace };
			}
		}

		private void checkBox_CheckedChanged(object sender, EventArgs e)
		{
			CheckedStatusChanged?.Invoke(AnythingChecked());
		}

		public bool AnythingChecked()
		{
			return allCheckBoxes.Any(checkBox => checkBox.Checked);
		}

		public GoToNextSettings Settings
		{
			get
			{
				return new GoToNextSettings
				{
					OnlyLockedSegments = cbOnlyLockedSegments.Checked,
					SkipLockedSegments = cbSkipLockedSegments.Checked,
					NotStarted = cbNotStarted.Checked,
					Edited = cbEdited.Checked,
					FuzzyOrFragments = cbFuzzyOrFragments.Checked,
					Match100 = cb100Match.Checked,
					SingleMatch101 = cb101SingleMatch.Checked,
					Multiple100_101Matches = cbMultiple100_101Matches.Checked,
					Confirmed = cbConfirmed.Checked,
					Proofread = cbProofread.Checked,
					AutoSplitJoin = cbAutoSplitJoin.Checked,
					Error = cbError.Checked,
					UnsuppressedWarning = cbUnsuppressedWarning.Checked,
					Repetition = cbRepetition.Checked,
					NotRepetition = cbNotReptition.Checked,
					Commented = cbCommented.Checked,
					Propagated = cbPropagated.Checked,
					MarkedByFindReplace = cbMarkedByFindReplace.Checked,
				};
			}
			set
			{
				cbOnlyLockedSegments.Checked = value.OnlyLockedSegments;
				cbSkipLockedSegments.Checked = value.SkipLockedSegments;
				cbNotStarted.Checked = value.NotStarted;
				cbEdited.Checked = value.Edited;
				cbFuzzyOrFragments.Checked = value.FuzzyOrFragments;
				cb100Match.Checked = value.Match100;
				cb101SingleMatch.Checked = value.SingleMatch101;
				cbMultiple100_101Matches.Checked = value.Multiple100_101Matches;
				cbConfirmed.Checked = value.Confirmed;
				cbProofread.Checked = value.Proofread;
				cbAutoSplitJoin.Checked = value.AutoSplitJoin;
				cbError.Checked = value.Error;
				cbUnsuppressedWarning.Checked = value.UnsuppressedWarning;
				cbRepetition.Checked = value.Repetition;
				cbNotReptition.Checked = value.NotRepetition;
				cbCommented.Checked = value.Commented;
				cbPropagated.Checked = value.Propagated;
				cbMarkedByFindReplace.Checked = value.MarkedByFindReplace;
			}
		}
	}
}
