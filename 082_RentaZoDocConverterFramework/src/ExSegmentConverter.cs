/*
 * Converts legacy segments into the current segment model by replaying their text and tags through
 * a SegmentBuilder. The legacy format stores bold, italic and underline as character ranges, so
 * UpgradeSegment first expands them into per-character flags and then adds each tag just before
 * the character at its position, carrying that character's flags. Inline tags are rebuilt by
 * ExInlineTagConverter, and any other tag becomes a structural tag. The overload with tagLabels
 * runs the same conversion and also parses numeric labels from the segment parts that have a
 * following object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework
{
    public class ExInlineTagConverter
    {
        /// <summary>
        /// Maps Open, Close and anything else to Opening, Closing and Standalone, then copies the
        /// attributes; attrs stays null when the legacy tag has no attributes. An attribute that
        /// points at a text-holder segment (index 0 or above) gets a Guid value whose first four
        /// bytes are the index in BitConverter byte order and whose other twelve bytes are zero, so
        /// index 3 on a little-endian machine becomes bytes 03 00 00 00 followed by zeros.
        /// </summary>
        public static InlineTag UpgradeInlineTag(ExITag itag)
        {
            InlineTagTypes type;
            AttrValPair[] attrs = null;

            if (itag.Type == ExITagType.Open)
            {
                type = InlineTagTypes.Opening;
            }
            else if (itag.Type == ExITagType.Close)
            {
                type = InlineTagTypes.Closing;
            }
            else // Standalone
            {
                type = InlineTagTypes.Standalone;
            }

            if (null != itag.Attributes && 0 != itag.Attributes.Length)
            {
                attrs = new AttrValPair[itag.Attributes.Length];

                for (int i = 0; i != itag.Attributes.Length; i++)
                {
                    if (itag.Attributes[i].TextHolderSegment > -1)
                    {
                        byte[] valBytes = new byte[16];
                        System.Array.Copy(System.BitConverter.GetBytes(itag.Attributes[i].TextHolderSegment), valBytes, 4);
                        attrs[i] = new AttrValPair(itag.Attributes[i].Name, new Guid(valBytes));
                    }
                    else
                    {
                        attrs[i] = new AttrValPair(itag.Attributes[i].Name, itag.Attributes[i].Value, false);
                    }
                }
            }

            return new InlineTag(type, itag.Name, attrs);
        }
    }


    public class ExSegmentConverter
    {
        /// <summary>
        /// Tags must be sorted by pos in ascending order, because a single cursor k walks them
        /// alongside the text and stops at the first tag whose pos does not match.
        /// </summary>
        public static Segment UpgradeSegment(ExSegment legacySeg)
        {
            if (null == legacySeg)
            {
                return null;
            }

            var sb = new SegmentBuilder();

            // The three arrays have one flag per character, so every CharFormat range must lie
            // within Text or the indexing below throws.
            int l = legacySeg.Text.Length;
            var bold = new bool[l];
            var italic = new bool[l];
            var underline = new bool[l];

            // convert the legacy format to bold/italic/underline arrays
            bool[] formatArray = null;
            foreach (var cf in legacySeg.CharFormats)
            {
                switch (cf.FormatType)
                {
                    case ExCharFormatType.Bold:
                        formatArray = bold;
                        break;
                    case ExCharFormatType.Italics:
                        formatArray = italic;
                        break;
                    case ExCharFormatType.Underline:
                        formatArray = underline;
                        break;
                    default:
                        // Inside the switch, continue moves on to the next CharFormat, so
                        // formatArray is never used for an unmapped type.
                        continue;
                }
                // A format type other than the three cases is skipped.
                for (int j = cf.Start; j < cf.Start + cf.Length; j++)
                {
                    formatArray[j] = true;
                }
            }

            int k = 0;
            for (int i = 0; i < l; i++)
            {
                // Several tags can share a position; all of them go before the character there and
                // take that character's formatting.
                while (k < legacySeg.Tags.Count && legacySeg.Tags[k].pos == i)
                {
                    if (legacySeg.Tags[k] is ExSegmentPart)
                    {
                        // A segment part inside the text is allowed only when it has a following
                        // object.
                        if (!(legacySeg.Tags[k] as ExSegmentPart).HasFollowingObject)
                        {
                            throw new Exception("SegmentPart with HasFollowingObject=false not allowed inside segment");
                        }
                    }

                    addTag(sb, legacySeg.Tags[k++], bold[i], italic[i], underline[i]);
                }
                sb.AppendChar(legacySeg.Text[i], bold[i], italic[i], underline[i], false, false, null);
            }
            // The tags left over here sit at or past the end of the text, so they are added after
            // it with no formatting.
            for (; k < legacySeg.Tags.Count; k++)
            {
                if (legacySeg.Tags[k] is ExSegmentPart && k + 1 == legacySeg.Tags.Count)
                {
                    // this is an attribute segmentpart at the end. The attribute has been already collected from
                    // the itag in Tags[k-1]
                    break;
                }
                addTag(sb, legacySeg.Tags[k], false, false, false);
            }

            return sb.ToSegment();
        }

        private static void addTag(SegmentBuilder sb, ExTag t, bool bold, bool italic, bool underline)
        {
            if (t is ExITag)
            {
                sb.AppendInlineTag(ExInlineTagConverter.UpgradeInlineTag(t as ExITag), bold, italic, underline, false, false, null);
            }
            else
            {
                sb.AppendStructuralTag(bold, italic, underline, false, false, null);
            }
        }


        /// <summary>
        /// Labels come from PartID with leading 'L' and trailing 'A' or 'B' trimmed, so "L12A"
        /// yields 12. tagLabels is null when no part has a following object, and int.Parse throws
        /// on a label that is not numeric.
        /// </summary>
        public static Segment UpgradeSegment(ExSegment legacySeg, out List<int> tagLabels)
        {
            var seg = UpgradeSegment(legacySeg);
            List<int> labels = null;
            foreach (var spl in legacySeg.SegmentParts)
            {
                if (spl.HasFollowingObject)
                {
                    if (null == labels)
                    {
                        labels = new List<int>();
                    }
                    string s = spl.PartID;
                    s = s.TrimStart('L');
                    s = s.TrimEnd('A', 'B');
                    labels.Add(int.Parse(s));
                }
            }
            tagLabels = labels;
            return seg;
        }
    }
}
