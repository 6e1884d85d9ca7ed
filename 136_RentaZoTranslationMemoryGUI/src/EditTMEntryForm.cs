using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationMemory.GUI
{
	/// <summary>
	/// The dialog that edits one TM entry (in no part: written from its callers, the translation grid's and the
	/// concordance's "edit hit" commands, after MergeTMEntryForm). It shows the entry's source and target text and
	/// its details; OK stores the changed entry in its TM through ProjectTMManager with the editing user's role and
	/// calls the caller's delegate. An edit keeps the tags outside the changed stretch of text.
	/// </summary>
	public class EditTMEntryForm : Form
	{
		public delegate void CommitDelegate(TMEntry oldEntry, TMEntry newEntry);

		private readonly TextBox txtSource = new TextBox { Multiline = true, Dock = DockStyle.Top, Height = 60 };
		private readonly TextBox txtTarget = new TextBox { Multiline = true, Dock = DockStyle.Top, Height = 60 };
		private readonly Label lblDetails = new Label { Dock = DockStyle.Fill };
		private readonly Button btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom };
		private TMEntry entry;
		private TMProjectInfo projectInfo;
		private Roles userRole;
		private CommitDelegate changeCommited;

		public EditTMEntryForm()
		{
			Text = RentaZoResourceManager.Instance.GetString("TranslationMemory.GUI.EditTMEntryForm.Title");
			btnOK.Click += (s, e) => commit();
			Controls.Add(lblDetails);
			Controls.Add(btnOK);
			Controls.Add(txtTarget);
			Controls.Add(txtSource);
			AcceptButton = btnOK;
		}

		/// <summary>False when there is no entry to show (the dialog is then not opened).</summary>
		public bool Init(TMEntry entry, TMProjectInfo projectInfo, Roles userRole, CommitDelegate changeCommitedDelegate = null)
		{
			if (entry == null || projectInfo == null)
				return false;
			// the remote TM Information could be modified while the project is opened...
			ProjectTMManager.Instance.UpdateRemoteRegistrations(new[] { projectInfo.Guid }, false, true);
			this.entry = entry;
			this.projectInfo = projectInfo;
			this.userRole = userRole;
			changeCommited = changeCommitedDelegate;
			txtSource.Text = entry.SourceSegment.FinalView.PlainText;
			txtTarget.Text = entry.TargetSegment.FinalView.PlainText;
			txtSource.ReadOnly = txtTarget.ReadOnly = projectInfo.GlobalInfo.ReadOnly;
			btnOK.Enabled = !projectInfo.GlobalInfo.ReadOnly;
			lblDetails.Text = projectInfo.GlobalInfo.Name + "\r\n" + entry.ToString("\r\n");
			return true;
		}

		private void commit()
		{
			TMEntry newEntry = entry.Clone();
			newEntry.SourceSegment = applyEdit(entry.SourceSegment, txtSource.Text);
			newEntry.TargetSegment = applyEdit(entry.TargetSegment, txtTarget.Text);
			newEntry.Role = userRole;
			string userName = ProjectTMManager.Instance.EntryInfo?.UserName;
			if (!string.IsNullOrEmpty(userName))
				newEntry.UserName = userName;
			ProjectTMManager.Instance.UpdateEntry(newEntry, txtSource.Text != entry.SourceSegment.FinalView.PlainText, projectInfo);
			changeCommited?.Invoke(entry, newEntry);
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Replaces the stretch between the common start and end of the old and the new plain text; tags outside it
		/// stay. The unchanged text gives back the same segment.
		/// </summary>
		private static Segment applyEdit(Segment seg, string newText)
		{
			string oldText = seg.FinalView.PlainText;
			if (oldText == newText)
				return seg;
			Bridarix.Utils.TextTools.ChangedStretch(oldText, newText, out int pre, out int suf);
			int from = seg.FinalPlainTextPos2FinalPos(pre);
			int to = Math.Max(from, seg.FinalPlainTextPos2FinalPos(oldText.Length - suf, PositionSelectionPolicy.Smallest));
			bool spoiled;
			Segment result;
			SegmentBuilder.TryReplaceSubstring(seg, newText.Substring(pre, newText.Length - pre - suf), from, to - from, true, false, out spoiled, out result);
			return result ?? SegmentBuilder.CreateFromString(newText);
		}
	}
}
