using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Common.Framework;
using RentaZo.Controls;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.Translation.MiscTools;

namespace RentaZo.Translation
{
	/// <summary>The row's dialogs: its comments and its QA warnings.</summary>
	public partial class TranslationRowControl
	{
		/// <summary>
		/// Opens the comments of the row for editing; a new comment applies to the column in use,
		/// edited comments get new ids (so a discussion merge does not bring the old text back).
		/// </summary>
		public void EditComment()
		{
			if (data == null) return;
			EditableRowData ed = Data.EditableData;
			bool source = GetActiveColumn != null && GetActiveColumn() == SourceOrTarget.Source;
			using (CommentsEditForm dlg = new CommentsEditForm(source ? CommentsEditFormInitSettings.SourceLevel : CommentsEditFormInitSettings.TargetLevel,
				data.UserName, GlobalServiceManager.Instance.BaseServices.Application.CurrentProject?.ProjectDiscussionContext?.UserCanDeleteAnyComment() ?? true,
				data.ReadOnly, data.UserIndices))
			{
				dlg.SetCommentList(ed.Comments, ed.SourceRanges, ed.TargetRanges, (ed.EditedSource ?? data.Source).GetHashCode(), ed.Target.GetHashCode(), null);
				if (dlg.ShowDialog(FindForm()) != DialogResult.OK) return;

				IEditBox eb = source ? ebSource : ebTarget;
				Comment[] before = ed.Comments.ToArray();
				HLObject[] hlBefore = eb.HLList;
				bool anyChange = false;
				foreach (Guid deleted in dlg.DeletedCmtGuids)
					anyChange |= markCommentDeleted(ed, deleted);
				foreach (Comment edited in dlg.EditedComments)
				{
					int ix = ed.Comments.FindIndex(c => c.CommentID == edited.CommentID);
					if (ix < 0) continue;
					ed.Comments[ix] = ed.Comments[ix].AsDeleted();
					Comment renewed = edited.WithNewId();
					ed.Comments.Add(renewed);
					// The comment's ranges follow it to its new id (as UREditRow moves them).
					foreach (var ranges in new[] { ed.SourceRanges, ed.TargetRanges })
						ranges.AddRange(ranges.FindAll(r => r.OwnerGuid == edited.CommentID).ConvertAll(r => r.WithNewOwner(renewed.CommentID)));
					anyChange = true;
				}
				CommentsEditForm.FreshCommentDetails fresh = dlg.NewCommentDetails;
				if (fresh != null)
				{
					ed.Comments.Add(new Comment(fresh.NewCommentText, data.UserName, TimeStamp.UtcNow, (byte)fresh.NewCommentCategory,
						fresh.NewCommentOrigin, fresh.NewCommentAppliesTo));
					anyChange = true;
				}
				if (anyChange)
					commentsChanged(before, hlBefore, eb, source);
			}
		}

		/// <summary>
		/// Lists the row's QA warnings; those the user ticks are ignored, those unticked no longer
		/// are. The row's edits are flushed first, so the list is the saved row's.
		/// </summary>
		public void EditWarnings()
		{
			if (data == null) return;
			FlushEditedData?.Invoke(this);
			List<SegmentCheckInfo> warnings = new List<SegmentCheckInfo>(data.Decoration.Warnings);
			if (warnings.Count == 0) return;
			List<bool> ignored = warnings.ConvertAll(w => data.Decoration.IsSegmentCheckIgnored(w, out IgnoreInfo info));
			using (ErrorWarningListForm dlg = new ErrorWarningListForm())
			{
				dlg.SetMode(ErrorsWarningsListControl.ErrorsWarningListMode.Simple);
				dlg.SetDataSource(warnings, ignored, ErrorWarningEditEnabled && !data.ReadOnly);
				dlg.ShowDialog(FindForm());
				if (!dlg.Dirty) return;
				List<bool> nowIgnored = dlg.IgnoredFlags();
				for (int i = 0; i < warnings.Count; i++)
				{
					if (nowIgnored[i] == ignored[i]) continue;
					if (nowIgnored[i]) data.SetWarningIgnored(warnings[i], new IgnoreInfo(data.UserName, string.Empty));
					else data.SetWarningNotIgnored(warnings[i]);
				}
			}
			UpdateStatusCtrl();
		}
	}
}
