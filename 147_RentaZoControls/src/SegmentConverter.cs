using System.Collections.Generic;
using System.Text;
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using RentaZo.CoreStructures.DocElements.ChangeTracking;
using RentaZo.CoreStructures.RowDecorations;
using Uniscribe;

namespace RentaZo.Controls
{
	/// <summary>
	/// Converts between a segment and edit box content (held by no part; written from its callers in 022, 113, 120, 177):
	/// every tag becomes an EbTag on a placeholder (an inline tag carries its InlineTag, a structural tag none, numbered
	/// from 1 in order) and the character formatting becomes the Attr of each character.
	/// </summary>
	public static class SegmentConverter
	{
		/// <summary>
		/// The segment's final view (tracked changes applied). Edit box content carries no change marks, so the users'
		/// order (used to colour changes by user) is not needed for it.
		/// </summary>
		public static EditContent Segment2Content(Segment seg, UsersOrderByEditTime usersOrder = null)
		{
			FormattedString text = seg.FinalText;
			InlineTag[] itags = seg.FinalITags;
			StringBuilder sb = new StringBuilder(text.Length);
			Attr[] attrs = new Attr[text.Length];
			List<InlineObject> tags = new List<InlineObject>();
			int itagNo = 0;
			int qix = 0;
			for (int i = 0; i < text.Length; i++)
			{
				FormattedChar c = text[i];
				attrs[i] = new Attr { bold = c.IsFmtBold, italic = c.IsFmtItalic, underline = c.IsFmtUnderline, super = c.IsFmtSuper, sub = c.IsFmtSub };
				if (c.IsInlineTag || c.IsStructuralTag)
				{
					tags.Add(c.IsInlineTag ? new EbTag(i, itags[itagNo++]) : new EbTag(i, null) { QIX = ++qix });
					sb.Append('\uFFFC');
				}
				else
					sb.Append(c.CharValue);
			}
			return new EditContent(sb.ToString(), attrs, tags.ToArray());
		}

		/// <summary>
		/// The highlight list (one entry a character, null where nothing is marked) of the given highlights for an edit box
		/// (022's segment compare boxes): each highlight's type is the number its creator's class name maps to (a creator
		/// whose class is not in the map is left out), its tooltip the creator's; positions are taken as the box's characters.
		/// </summary>
		public static HLObject[] GetNEHLArray(Highlight[] highlights, Dictionary<string, int> hitNameToHLType)
		{
			int length = 0;
			foreach (Highlight h in highlights)
				if (h != null) length = System.Math.Max(length, h.Start.Value + h.Length);
			var list = new HLObject[length];
			foreach (Highlight h in highlights)
			{
				if (h?.Creator == null || !hitNameToHLType.TryGetValue(h.Creator.GetType().Name, out int type)) continue;
				for (int i = System.Math.Max(h.Start.Value, 0); i < h.Start.Value + h.Length; i++)
				{
					if (list[i] == null) list[i] = new HLObject();
					list[i].AddItem(type, h.Creator.GetTooltip());
				}
			}
			return list;
		}

		public static Segment Content2Segment(EditContent content) => content.ToSegment();
	}
}
