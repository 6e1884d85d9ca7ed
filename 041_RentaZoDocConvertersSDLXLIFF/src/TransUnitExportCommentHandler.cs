/*
 * Builds the x-sdl-comment mrk markup for one segment's source or target text during SDLXLIFF
 * export. When comments were imported, the constructor picks range comments and segment-level
 * comments for the chosen side, dropping deleted and conversion-info entries. Otherwise the mrk
 * list read from the file drives the output. While the caller walks the text, it asks for open,
 * close and empty tags at each character index. CommentStackHandler keeps the open range comments
 * so overlapping ranges can be closed and reopened around other tags.
 * AddCommentEntriesToNewCommentList finally hands the three lists to the FileInfoList.
 */
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace RentaZo.DocConverters.SDLXLIFF
{
	internal class TransUnitExportCommentHandler
	{
		private bool commentsImported;

		private bool isSource;

		private int segmentIndex;

		/// <summary>
		/// Markers from the file; every query filters them by segmentIndex and by source or target
		/// side.
		/// </summary>
		private List<SDLXLIFFMrkComment> cmtMrkList;

		private List<CommentEntry> selectionComments;

		private List<CommentEntry> sectionComments;

		/// <summary>
		/// Section comments matched to an empty marker in the file; they are moved here out of
		/// sectionComments.
		/// </summary>
		private List<CommentEntry> nullRangeComments;

		private CommentStackHandler cmtStackHandler;

		/// <summary>
		/// Null lists become empty ones. Without imported comments the selection and section lists
		/// stay empty, so only the marker-driven paths produce tags.
		/// </summary>
		public TransUnitExportCommentHandler(bool commentsImported, bool isSource, int segmentIndex, List<CommentEntry> cmtEntryList, List<SDLXLIFFMrkComment> cmtMrkList)
		{
			this.commentsImported = commentsImported;
			this.isSource = isSource;
			this.segmentIndex = segmentIndex;
			if (cmtEntryList == null)
			{
				cmtEntryList = new List<CommentEntry>();
			}
			this.cmtMrkList = ((cmtMrkList != null) ? cmtMrkList : new List<SDLXLIFFMrkComment>());
			selectionComments = new List<CommentEntry>();
			sectionComments = new List<CommentEntry>();
			nullRangeComments = new List<CommentEntry>();
			if (commentsImported)
			{
				// Range comments: SourceRange for the source side, TargetRange for the target
				// side.
				selectionComments = cmtEntryList.Where((CommentEntry comm) => (isSource ? comm.AppliesTo == CommentAppliesTo.SourceRange : (comm.AppliesTo == CommentAppliesTo.TargetRange)) && !comm.IsDeleted && comm.Category != CommentCategories.ConversionInfo).ToList();
				// Segment-level comments: Row for the source side, Target for the target side.
				sectionComments = cmtEntryList.Where((CommentEntry comm) => (isSource ? (comm.AppliesTo == CommentAppliesTo.Row) : (comm.AppliesTo == CommentAppliesTo.Target)) && !comm.IsDeleted && comm.Category != CommentCategories.ConversionInfo).ToList();
			}
			cmtStackHandler = new CommentStackHandler();
		}

		/// <summary>
		/// A zero-length comment gets a self-closing mrk. For a longer one, open comments ending
		/// before its end are closed, it is opened, and they are reopened inside it. Example: open
		/// X ends at 5 and Y starts here with end 7, giving "&lt;/mrk&gt;&lt;mrk Y&gt;&lt;mrk
		/// X&gt;".
		/// </summary>
		public string GetOpenTagsForSelectionLevelComment(int index)
		{
			StringBuilder stringBuilder = new StringBuilder();
			if (selectionComments.Count() > 0 && selectionComments.Any((CommentEntry comm) => comm.StartPosition == index))
			{
				foreach (CommentEntry selectionComment in selectionComments)
				{
					if (selectionComment.StartPosition == index)
					{
						if (selectionComment.Length == 0)
						{
							stringBuilder.Append("<mrk mtype=\"x-sdl-comment\" sdl:cid=\"" + selectionComment.CommentID.ToString() + "\"/>");
						}
						else
						{
							stringBuilder.Append(cmtStackHandler.CloseComments(selectionComment.StartPosition.Value + selectionComment.Length));
							stringBuilder.Append("<mrk mtype=\"x-sdl-comment\" sdl:cid=\"" + selectionComment.CommentID.ToString() + "\">");
							cmtStackHandler.AddComment(selectionComment);
							stringBuilder.Append(cmtStackHandler.ReopenComments(selectionComment));
						}
					}
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Zero-length comments are skipped because their tag was already self-closed. Each closed
		/// comment is popped from the stack, which throws if it was never opened.
		/// </summary>
		public string GetCloseTagsForSelectionLevelComment(int index)
		{
			string text = string.Empty;
			if (selectionComments.Count() > 0 && selectionComments.Any((CommentEntry comm) => comm.StartPosition + comm.Length == index))
			{
				foreach (CommentEntry selectionComment in selectionComments)
				{
					if (selectionComment.StartPosition + selectionComment.Length == index && selectionComment.Length != 0)
					{
						text += "</mrk>";
						cmtStackHandler.RemoveComment(selectionComment);
					}
				}
			}
			return text;
		}

		/// <summary>
		/// With lastPosReached, markers at or after index are included as well, plus zero-length
		/// selection comments at index. A marker yields tags only if every catalog comment with its
		/// id matches a section comment. Otherwise it is skipped entirely.
		/// </summary>
		public string GetEmptyTagsForSelectionLevelComment(int index, FileInfoList fileInfoList, bool lastPosReached = false)
		{
			string text = string.Empty;
			if (lastPosReached)
			{
				text = getEmptyTagsForSelectionLevelCommentOldVersion(index);
			}
			List<SDLXLIFFMrkComment> list = new List<SDLXLIFFMrkComment>();
			CommentAppliesTo appliesTo = (!isSource) ? CommentAppliesTo.TargetRange : CommentAppliesTo.SourceRange;
			if (!lastPosReached)
			{
				list = cmtMrkList.FindAll((SDLXLIFFMrkComment comm) => comm.SegmentIndex == segmentIndex && !comm.IsSegmentComment && comm.AppliesTo == appliesTo && comm.StartPosition == index);
			}
			else
			{
				list = cmtMrkList.FindAll((SDLXLIFFMrkComment comm) => comm.SegmentIndex == segmentIndex && !comm.IsSegmentComment && comm.AppliesTo == appliesTo && !(comm.StartPosition < index));
			}
			foreach (SDLXLIFFMrkComment item in list)
			{
				if (!fileInfoList.ContainsCommentId(item.ID))
				{
					continue;
				}
				List<SDLXliffComment> list2 = fileInfoList.ReturnCommentsWithId(item.ID);
				bool flag = false;
				List<CommentEntry> list3 = new List<CommentEntry>();
				foreach (SDLXliffComment item2 in list2)
				{
					if (!sectionComments.Any((CommentEntry comm) => item2.IsEqual(comm)))
					{
						flag = true;
					}
					else
					{
						list3.Add(sectionComments.First((CommentEntry comm) => item2.IsEqual(comm)));
					}
				}
				// One unmatched catalog comment means no section comment is moved for this marker.
				if (flag)
				{
					continue;
				}
				foreach (CommentEntry item3 in list3)
				{
					sectionComments.Remove(item3);
					nullRangeComments.Add(item3);
					text = text + "<mrk mtype=\"x-sdl-comment\" sdl:cid=\"" + item3.CommentID.ToString() + "\"/>";
				}
			}
			return text;
		}

		/// <summary>
		/// Self-closing tags for zero-length range comments starting exactly at index.
		/// </summary>
		private string getEmptyTagsForSelectionLevelCommentOldVersion(int index)
		{
			string text = string.Empty;
			if (selectionComments.Count() > 0 && selectionComments.Any((CommentEntry comm) => comm.StartPosition == index))
			{
				foreach (CommentEntry selectionComment in selectionComments)
				{
					if (selectionComment.StartPosition == index && selectionComment.Length == 0)
					{
						text = text + "<mrk mtype=\"x-sdl-comment\" sdl:cid=\"" + selectionComment.CommentID.ToString() + "\"/>";
					}
				}
			}
			return text;
		}

		/// <summary>
		/// Only the first section comment, or the first segment marker, wraps the whole text;
		/// others get no tag. formatHandler is notified whenever a wrapper is added.
		/// </summary>
		public string HandleSegmentComments(string text, TransUnitExportFormatHandler formatHandler)
		{
			if (commentsImported)
			{
				if (sectionComments.Count() > 0)
				{
					text = "<mrk mtype=\"x-sdl-comment\" sdl:cid=\"" + sectionComments.First().CommentID.ToString() + "\">" + text + "</mrk>";
					formatHandler.ExportedOtherThanClosingTag();
				}
			}
			else
			{
				List<SDLXLIFFMrkComment> list = cmtMrkList.FindAll((SDLXLIFFMrkComment comm) => comm.SegmentIndex == segmentIndex && comm.IsSegmentComment);
				if (list.Count() > 0)
				{
					text = "<mrk mtype=\"x-sdl-comment\" sdl:cid=\"" + list[0].ID + "\">" + text + "</mrk>";
					formatHandler.ExportedOtherThanClosingTag();
				}
			}
			return text;
		}

		/// <summary>
		/// Closes every open comment without popping any, so ReopenComments can restore them
		/// afterwards.
		/// </summary>
		public string CloseComments()
		{
			return cmtStackHandler.CloseComments();
		}

		public string ReopenComments(TransUnitExportFormatHandler formatHandler)
		{
			return cmtStackHandler.ReopenComments(formatHandler);
		}

		public void AddCommentEntriesToNewCommentList(FileInfoList fileInfoList, WarningHandler warningHandler)
		{
			fileInfoList.AddSectionCommentEntriesToNewCommentList(sectionComments);
			fileInfoList.AddRangeCommentEntriesToNewCommentList(selectionComments, warningHandler);
			fileInfoList.AddRangeCommentEntriesToNewCommentList(nullRangeComments, warningHandler);
		}
	}
	/// <summary>
	/// Open range comments, kept sorted so the one ending latest, the outermost, comes first.
	/// </summary>
	internal class CommentStackHandler
	{
		private List<CommentEntry> cmtStack;

		public CommentStackHandler()
		{
			cmtStack = new List<CommentEntry>();
		}

		internal void AddComment(CommentEntry cmt)
		{
			cmtStack.Add(cmt);
			// Returns -1 when x ends later, so later ends sort first; equal ends give 1 either
			// way.
			cmtStack.Sort((CommentEntry x, CommentEntry y) => !(x.StartPosition + x.Length > y.StartPosition + y.Length) ? 1 : (-1));
		}

		internal void RemoveComment(CommentEntry cmt)
		{
			if (cmtStack.IndexOf(cmt) > -1)
			{
				cmtStack.Remove(cmt);
				return;
			}
			throw new Exception("The comment was never added to the stack, something went wrong!");
		}

		public string CloseComments()
		{
			if (cmtStack.Count > 0)
			{
				StringBuilder stringBuilder = new StringBuilder();
				for (int i = 0; i < cmtStack.Count; i++)
				{
					stringBuilder.Append("</mrk>");
				}
				return stringBuilder.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Emits one close tag per open comment ending before endpoint but leaves them on the
		/// stack.
		/// </summary>
		public string CloseComments(int endpoint)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (CommentEntry item in cmtStack)
			{
				if (item.StartPosition.Value + item.Length < endpoint)
				{
					stringBuilder.Append("</mrk>");
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Reopens in stack order, outermost first, matching the nesting that CloseComments undid.
		/// </summary>
		public string ReopenComments(TransUnitExportFormatHandler formatHandler)
		{
			if (cmtStack.Count > 0)
			{
				formatHandler.ExportedOtherThanClosingTag();
				StringBuilder stringBuilder = new StringBuilder();
				foreach (CommentEntry cmt in cmtStack)
				{
					stringBuilder.Append("<mrk mtype=\"x-sdl-comment\" sdl:cid=\"" + cmt.CommentID.ToString() + "\">");
				}
				return stringBuilder.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Reopens only comments after the given one in stack order that end before it; with one
		/// entry there is nothing to reopen.
		/// </summary>
		public string ReopenComments(CommentEntry comment)
		{
			if (cmtStack.Count > 1)
			{
				StringBuilder stringBuilder = new StringBuilder();
				bool flag = false;
				foreach (CommentEntry cmt in cmtStack)
				{
					// The flag is set only after this check, so the given comment itself is never
					// reopened.
					if (flag && cmt.StartPosition + cmt.Length < comment.StartPosition + comment.Length)
					{
						stringBuilder.Append("<mrk mtype=\"x-sdl-comment\" sdl:cid=\"" + cmt.CommentID.ToString() + "\">");
					}
					if (cmt.Equals(comment))
					{
						flag = true;
					}
				}
				return stringBuilder.ToString();
			}
			return string.Empty;
		}
	}
}
