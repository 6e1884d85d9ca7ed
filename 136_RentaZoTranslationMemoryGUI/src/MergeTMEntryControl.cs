using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Languages;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// Shows the entry a duplicate group merges into (TMDuplicateHelper.CreateNewMasterEntry, after the user's settings), lets the user
	/// edit its source and target, and on OK hands the group back to the commit delegate: at the master's place the merged entry
	/// (status None: modified), the entries marked to merge or delete as they are (deleted), the rest as Skip (left alone). Written from
	/// its callers (MergeTMEntryForm, and through it TMDirectEditControlEx's merge command); no part holds it.
	/// </summary>
	public class MergeTMEntryControl : UserControl
	{
		public enum DisplayModes { Simple }

		public delegate void CommitDelegate(List<EditedTMEntry> entryGroup);
		public delegate void ChangeHeightHandler(int diff);

		/// <summary>Raised when the form should close (after OK or Cancel).</summary>
		public event EventHandler FormClose;
		/// <summary>Raised with the change of height the entry's boxes need.</summary>
		public event ChangeHeightHandler ChangeHeight;

		private readonly Button btnOK;
		private readonly Button btnCancel;
		private TMEditRow row;
		private List<EditedTMEntry> group;
		private EditedTMEntry merged;
		private int masterIx;
		private CommitDelegate commit;

		public MergeTMEntryControl()
		{
			btnOK = new Button { Name = "btnOK", Text = "OK", Width = 75, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			btnCancel = new Button { Name = "btnCancel", Text = RentaZoResourceManager.Instance.GetString("Common.Cancel"), Width = 75, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
			btnOK.Click += btnOK_Click;
			btnCancel.Click += (s, e) => FormClose?.Invoke(this, EventArgs.Empty);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
		}

		public DisplayModes DisplayMode { get; set; }

		/// <summary>Whether typing in the entry's boxes overwrites.</summary>
		public bool OverwriteMode { get; set; }

		public IButtonControl AcceptButton => btnOK;

		public IButtonControl CancelButton => btnCancel;

		/// <summary>
		/// Builds the merged entry of the group for the user and shows it; false when the group gives none (empty group).
		/// </summary>
		public bool Init(List<EditedTMEntry> entryGroup, TMProjectInfo projectInfo, CommitDelegate changeCommitedDelegate, string currentUser)
		{
			group = entryGroup;
			commit = changeCommitedDelegate;
			merged = TMDuplicateHelper.CreateNewMasterEntry(entryGroup, true, currentUser, out masterIx);
			if (merged == null || masterIx < 0)
				return false;
			TMGlobalInfo info = projectInfo.GlobalInfo;
			row = new TMEditRow(new LanguagePair(new Language(info.LanguagePair.Source.LangCode), new Language(info.LanguagePair.Target.LangCode)));
			Controls.Add(row);
			row.Data = merged;
			row.OriginalNumber = merged.Entry.Key;
			row.SourceCell.Overwrite = row.TargetCell.Overwrite = OverwriteMode;
			row.SizeChanged += (s, e) => layout();
			layout();
			return true;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			layout();
		}

		private int lastRowHeight = -1;

		private void layout()
		{
			btnCancel.Location = new Point(ClientSize.Width - btnCancel.Width, ClientSize.Height - btnCancel.Height);
			btnOK.Location = new Point(btnCancel.Left - 6 - btnOK.Width, btnCancel.Top);
			if (row == null)
				return;
			row.Location = new Point(0, 0);
			if (row.Width != ClientSize.Width)
				row.SetSize(ClientSize.Width, Math.Max(btnOK.Top - 6, row.MinimumHeight));
			// The form grows or shrinks with the entry's height.
			if (lastRowHeight >= 0 && row.Height != lastRowHeight)
				ChangeHeight?.Invoke(row.Height - lastRowHeight);
			lastRowHeight = row.Height;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			EditedTMEntry edited = row.Data;
			List<EditedTMEntry> result = new List<EditedTMEntry>(group.Count);
			for (int i = 0; i < group.Count; i++)
			{
				EditedTMEntry entry = group[i];
				if (i == masterIx)
					result.Add(new EditedTMEntry(edited.Entry, entry.IsFlagged, entry.NewOrEdited, EditedTMEntry.MergeStatuses.None, entry.DupClusterHead));
				else if (entry.MergeStatus == EditedTMEntry.MergeStatuses.Merge || entry.MergeStatus == EditedTMEntry.MergeStatuses.Delete)
					result.Add(entry);
				else
					result.Add(new EditedTMEntry(entry.Entry, entry.IsFlagged, entry.NewOrEdited, EditedTMEntry.MergeStatuses.Skip, entry.DupClusterHead));
			}
			commit?.Invoke(result);
			FormClose?.Invoke(this, EventArgs.Empty);
		}
	}
}
