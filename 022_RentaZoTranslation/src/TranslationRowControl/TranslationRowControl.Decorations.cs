using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using Segment = RentaZo.CoreStructures.Segment;
using RentaZo.CoreStructures.RowDecorations;
using RentaZo.Termbase.Common;
using RentaZo.TranslationEnvironment.Common;

namespace RentaZo.Translation
{
	/// <summary>
	/// What the row shows over its text: the lookup hits kept for auto-pick, the highlights of the
	/// hits, the comments on text ranges; and the comment changes the hosts make through the row.
	/// </summary>
	public partial class TranslationRowControl
	{
		/// <summary>First highlight index of the comment categories (Information 7, Warning 8, Error 9, Other 10), as the grid registers their cursors.</summary>
		private const int CommentHLBase = 7;

		private readonly List<ITextPairProvider> apStoredHits = new List<ITextPairProvider>();
		private readonly List<Highlight> sourceHilites = new List<Highlight>();
		private List<Highlight> targetHilites;
		private bool showHilites;

		#region Auto-pick hits

		/// <summary>
		/// Keeps the lookup hits of the row for auto-pick; with the markers on, the source box marks
		/// where each positioned hit lies.
		/// </summary>
		public void AddHits(IEnumerable<ITextPairProvider> hits)
		{
			foreach (ITextPairProvider hit in hits)
			{
				apStoredHits.Add(hit);
				if (ImmersiveEditorSettings.Instance.APShowMarkers && data != null && hit is IHighlightSourceWithPosition positioned)
				{
					IntRange r = data.Source.ChangeTrackedRange2FinalRange(CharRange.CreateFromStartLength(positioned.StartPosInSegment, positioned.LengthInSegment));
					if (!r.IsInvalid && r.Length > 0)
						ebSource.HLAutoPickItem(r.Start, r.Start + r.Length);
				}
			}
		}

		public void ClearHits()
		{
			apStoredHits.Clear();
		}

		public List<ITextPairProvider> GetAPStoredHits()
		{
			return new List<ITextPairProvider>(apStoredHits);
		}

		public void ResetAPStoredHits(List<ITextPairProvider> hits)
		{
			apStoredHits.Clear();
			if (hits != null) AddHits(hits);
		}

		#endregion

		#region Highlights

		/// <summary>Whether the hit highlights are shown (the comment marks always are).</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowHilites
		{
			set
			{
				if (showHilites == value) return;
				showHilites = value;
				refreshAllHilites();
			}
		}

		/// <summary>Highlights added to the row's source (also stored in the document by the host).</summary>
		public void RefreshHilites(Highlight[] hiLites)
		{
			if (hiLites != null) sourceHilites.AddRange(hiLites);
			refreshAllHilites();
		}

		/// <summary>The target's highlights, all of them (the host merges old and new).</summary>
		public void RefreshTargetHilites(List<Highlight> hiLites)
		{
			targetHilites = hiLites;
			refreshAllHilites();
		}

		public void ClearHilites()
		{
			sourceHilites.Clear();
			targetHilites = new List<Highlight>();
			refreshAllHilites();
		}

		private void refreshAllHilites()
		{
			if (data == null) return;
			EditableRowData ed = data.EditableData;
			Segment source = ed.EditedSource ?? data.Source;
			List<Highlight> srcHL = new List<Highlight>();
			List<Highlight> trgHL = new List<Highlight>();
			if (showHilites)
			{
				if (data.Decoration.SourceHighlights != null) srcHL.AddRange(data.Decoration.SourceHighlights);
				srcHL.AddRange(sourceHilites);
				if (targetHilites != null) trgHL.AddRange(targetHilites);
				else if (data.Decoration.TargetHighlights != null) trgHL.AddRange(data.Decoration.TargetHighlights);
			}
			ebSource.HLList = buildHLList(ebSource.Content.Length, source, srcHL, ed.SourceRanges, ed.Comments);
			ebTarget.HLList = buildHLList(ebTarget.Content.Length, ed.Target, trgHL, ed.TargetRanges, ed.Comments);
		}

		/// <summary>
		/// One entry per character of the box (null where nothing is marked): the hit highlights, and
		/// the ranges of the live comments in their category's colour with the comment as tooltip.
		/// </summary>
		private static HLObject[] buildHLList(int length, Segment segment, List<Highlight> hilites, List<SegmentRange> ranges, List<Comment> comments)
		{
			HLObject[] list = new HLObject[length];
			foreach (Highlight h in hilites)
				mark(list, segment, CharRange.CreateFromStartLength(h.Start, h.Length), hitHLType(h.Creator), h.Creator?.GetTooltip());
			foreach (SegmentRange range in ranges)
			{
				Comment owner = comments.Find(c => c.CommentID == range.OwnerGuid && !c.IsDeleted);
				if (owner != null)
					mark(list, segment, range.Range, CommentHLBase + owner.Category, owner.Text);
			}
			return list;
		}

		private static void mark(HLObject[] list, Segment segment, CharRange range, int type, string text)
		{
			IntRange r = segment.ChangeTrackedRange2FinalRange(range);
			if (r.IsInvalid) return;
			for (int i = Math.Max(r.Start, 0); i < r.Start + r.Length && i < list.Length; i++)
			{
				if (list[i] == null) list[i] = new HLObject();
				list[i].AddItem(type, text);
			}
		}

		private static int hitHLType(IHighlightSource creator)
		{
			if (creator is TBHit || creator is TerminologyHit) return 1;
			if (creator is NonTranslatableHit) return 2;
			if (creator is VeldeViklatableHit) return 3;
			return 0;
		}

		#endregion

		#region Comments

		private static bool isSourceComment(CommentAppliesTo appliesTo)
		{
			return appliesTo == CommentAppliesTo.Source || appliesTo == CommentAppliesTo.SourceRange ||
				appliesTo == CommentAppliesTo.SourceSegment || appliesTo == CommentAppliesTo.SourceSegmentRange;
		}

		/// <summary>
		/// Adds the comment to the row; when its box has a selection the comment marks the selected
		/// text.
		/// </summary>
		public void AddComment(Comment comment)
		{
			if (data == null) return;
			bool source = isSourceComment(comment.AppliesTo);
			IEditBox eb = source ? ebSource : ebTarget;
			EditableRowData ed = Data.EditableData;
			Comment[] before = ed.Comments.ToArray();
			HLObject[] hlBefore = eb.HLList;
			ed.Comments.Add(comment);
			if (eb.HasSelection)
			{
				Segment segment = source ? (ed.EditedSource ?? data.Source) : ed.Target;
				CharIndex start = eb.TrackedSelStart;
				(source ? ed.SourceRanges : ed.TargetRanges).Add(new SegmentRange(comment.CommentID, start, (eb.TrackedSelEnd - start).Value, segment));
			}
			commentsChanged(before, hlBefore, eb, source);
		}

		/// <summary>Marks the comment deleted (deletions are kept for the document's sync) and drops its ranges.</summary>
		public void DeleteComments(Guid commentGuid)
		{
			if (data == null) return;
			EditableRowData ed = data.EditableData;
			int ix = ed.Comments.FindIndex(c => c.CommentID == commentGuid && !c.IsDeleted);
			if (ix < 0) return;
			bool source = isSourceComment(ed.Comments[ix].AppliesTo);
			IEditBox eb = source ? ebSource : ebTarget;
			Comment[] before = ed.Comments.ToArray();
			HLObject[] hlBefore = eb.HLList;
			markCommentDeleted(ed, commentGuid);
			commentsChanged(before, hlBefore, eb, source);
		}

		/// <summary>Marks the live comment of the id deleted and drops its ranges; false when there is none.</summary>
		private static bool markCommentDeleted(EditableRowData ed, Guid commentGuid)
		{
			int ix = ed.Comments.FindIndex(c => c.CommentID == commentGuid && !c.IsDeleted);
			if (ix < 0) return false;
			ed.Comments[ix] = ed.Comments[ix].AsDeleted();
			ed.SourceRanges.RemoveAll(r => r.OwnerGuid == commentGuid);
			ed.TargetRanges.RemoveAll(r => r.OwnerGuid == commentGuid);
			return true;
		}

		private void commentsChanged(Comment[] before, HLObject[] hlBefore, IEditBox eb, bool source)
		{
			refreshAllHilites();
			changed(new RowCommentUndoRedoItem(before, data.EditableData.Comments.ToArray(), hlBefore, eb.HLList,
				source ? SourceOrTarget.Source : SourceOrTarget.Target));
			SignalCommentsChanged?.Invoke();
		}

		#endregion

		/// <summary>Whether the row's warnings may be edited (set to ignored) from the row.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ErrorWarningEditEnabled { get; set; } = true;

		/// <summary>
		/// Tag numbers are given afresh each time a segment is put into a box (SegmentConverter), so
		/// the row keeps none from the row shown before.
		/// </summary>
		public void ClearTagNumberCache()
		{
		}

		/// <summary>Clears the row's document sync mark (changed / conflict) in the document.</summary>
		public void DismissDocumentSyncMarks()
		{
			data?.ClearSyncMarks();
			UpdateStatusCtrl();
		}

		/// <summary>Shows the hint at the caret of the target box.</summary>
		public void ShowTrackChangesOverlayTooltip(string text)
		{
			if (string.IsNullOrEmpty(text)) return;
			Rectangle caret = ebTarget.GetCaretRectangle();
			toolTip.Show(text, (Control)ebTarget, caret.Left, caret.Bottom + 2, 5000);
		}
	}
}
