using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.Migration.Document
{
	/// <summary>
	/// Converts the legacy document model to the current one (written from its callers: the corpus and document
	/// migrators). A segment is converted as the converter framework's ExSegmentConverter converts its own legacy
	/// segment: formatting per character, tags before the character at their position, a closing segment part at the
	/// end dropped; the right-to-left runs mark their characters for the builder's BiDi pass.
	/// </summary>
	internal static class LegacyMigrater
	{
		public static Segment UpgradeSegment(LegacySegment legacySeg, bool isRtl)
		{
			if (legacySeg == null)
				return null;

			string text = legacySeg.Text;
			var sb = new SegmentBuilder();
			var bold = new bool[text.Length];
			var italic = new bool[text.Length];
			var underline = new bool[text.Length];
			var rtlChar = new bool[text.Length];
			foreach (LegacyCharFormat cf in legacySeg.CharFormats)
			{
				bool[] f = cf.FormatType == LegacyCharFormatType.Bold ? bold : cf.FormatType == LegacyCharFormatType.Italics ? italic : underline;
				for (int j = cf.Start; j < cf.Start + cf.Length; j++)
					f[j] = true;
			}
			foreach (LegacyRightToLeftRun run in legacySeg.RightToLeftRuns)
				for (int j = run.Start; j < run.Start + run.Length; j++)
					rtlChar[j] = true;

			var rtl = new List<bool>();
			List<LegacyTag> tags = legacySeg.Tags;
			int k = 0;
			for (int i = 0; i <= text.Length; i++)
			{
				bool end = i == text.Length;
				for (; k < tags.Count && (end || tags[k].pos == i); k++)
				{
					if (tags[k] is LegacySegmentPart sp)
					{
						// the closing segment part (the segment's final label) is no tag of the new model
						if (end && k + 1 == tags.Count)
							break;
						if (!end && !sp.HasFollowingObject)
							throw new Exception("SegmentPart with HasFollowingObject=false not allowed inside segment");
					}
					if (tags[k] is LegacyITag it)
						sb.AppendInlineTag(upgradeInlineTag(it), !end && bold[i], !end && italic[i], !end && underline[i], false, false);
					else
						sb.AppendStructuralTag(!end && bold[i], !end && italic[i], !end && underline[i], false, false);
					rtl.Add(!end && rtlChar[i]);
				}
				if (end)
					break;
				sb.AppendChar(text[i], bold[i], italic[i], underline[i], false, false, null);
				rtl.Add(rtlChar[i]);
			}
			return sb.ToSegment(0, sb.Length, isRtl, rtl.ToArray());
		}

		private static InlineTag upgradeInlineTag(LegacyITag itag)
		{
			InlineTagTypes type = itag.Type == LegacyITagType.Open ? InlineTagTypes.Opening : itag.Type == LegacyITagType.Close ? InlineTagTypes.Closing : InlineTagTypes.Standalone;
			AttrValPair[] attrs = null;
			if (itag.Attributes != null && itag.Attributes.Length != 0)
			{
				attrs = new AttrValPair[itag.Attributes.Length];
				for (int i = 0; i < attrs.Length; i++)
				{
					LegacyAttr a = itag.Attributes[i];
					if (a.TextHolderSegment > -1)
					{
						// the text holder's index in the first four bytes of a Guid, as ExInlineTagConverter keeps it
						byte[] val = new byte[16];
						Array.Copy(BitConverter.GetBytes(a.TextHolderSegment), val, 4);
						attrs[i] = new AttrValPair(a.Name, new Guid(val));
					}
					else
						attrs[i] = new AttrValPair(a.Name, a.Value, false);
				}
			}
			return new InlineTag(type, itag.Name, attrs);
		}
	}
}
