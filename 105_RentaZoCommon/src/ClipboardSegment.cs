using System.Collections.Generic;
using System.Text;

namespace RentaZo.Common
{
    /// <summary>
    /// A segment as the editor shows it: its characters and its visible tags in one row of items.
    /// The visible tags (ITags, and SegmentParts with a following object) stand before the
    /// character at their position; a character is a ClipboardSegmentLetterItem, a tag is the Tag.
    /// </summary>
    public class ClipboardSegment
    {
        public List<object> Items = new List<object>();

        public static ClipboardSegment SegmentToClipboardSegment(Segment segment)
        {
            ClipboardSegment result = new ClipboardSegment();
            string text = segment.Text;
            List<Tag> tags = segment.Tags ?? new List<Tag>();
            int t = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                for (; t < tags.Count && tags[t].pos <= i; t++)
                {
                    SegmentPart part = tags[t] as SegmentPart;
                    if (part == null || part.HasFollowingObject)
                        result.Items.Add(tags[t]);
                }
                if (i < text.Length)
                    result.Items.Add(new ClipboardSegmentLetterItem(text[i]));
            }
            return result;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (object item in Items)
            {
                if (item is ClipboardSegmentLetterItem)
                    sb.Append(item);
                else if (item is ITag)
                    sb.Append('{').Append(((ITag)item).Type).Append(' ').Append(((ITag)item).Name).Append('}');
                else
                    sb.Append("{part ").Append(((SegmentPart)item).PartID).Append('}');
            }
            return sb.ToString();
        }
    }
}
