using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Uniscribe;

namespace RentaZo.Controls.EditBox
{
    /// <summary>
    /// The content of an edit box or a part of it: the text, one Attr and one HLObject (or null)
    /// per character, and the tags. Every tag stands in the text as a placeholder character
    /// (U+FFFC) at the tag's Pos.
    /// </summary>
    [Serializable]
    public class EditContent : ICloneable
    {
        private const char PLACEHOLDER = '\uFFFC';

        public readonly string Text;
        public readonly Attr[] Attrs;
        public readonly InlineObject[] Tags;
        public readonly HLObject[] HLs;

        /// <summary>
        /// Tags may come with or without their placeholders in the text. Without them (e.g. "" and
        /// tags at 0 to insert), each tag gets a placeholder at its Pos (counted in the text given),
        /// after the tag before it, and its Pos is set to it. Missing attributes are plain, missing
        /// highlights null.
        /// </summary>
        public EditContent(string text, Attr[] attrs, InlineObject[] tags, HLObject[] hls = null)
        {
            text = text ?? string.Empty;
            tags = tags ?? new InlineObject[0];
            if (text.Count(IsPlaceholder) < tags.Length)
            {
                StringBuilder sb = new StringBuilder(text);
                List<Attr> attrList = attrs?.ToList();
                List<HLObject> hlList = hls?.ToList();
                int added = 0, last = -1;
                foreach (InlineObject tag in tags)
                {
                    int p = Math.Min(Math.Max(tag.Pos + added, last + 1), sb.Length);
                    if (p == sb.Length || sb[p] != PLACEHOLDER)
                    {
                        sb.Insert(p, PLACEHOLDER);
                        attrList?.Insert(Math.Min(p, attrList.Count), Attr.Default);
                        hlList?.Insert(Math.Min(p, hlList.Count), null);
                        added++;
                    }
                    tag.Pos = last = p;
                }
                text = sb.ToString();
                attrs = attrList?.ToArray();
                hls = hlList?.ToArray();
            }
            Text = text;
            Tags = tags;
            Attrs = attrs ?? new Attr[text.Length];
            HLs = hls ?? new HLObject[text.Length];
        }

        public static EditContent EmptyContent => new EditContent(string.Empty, null, null, null);

        public static bool IsPlaceholder(char c) => c == PLACEHOLDER;

        public int Length => Text.Length;

        public bool Empty => Text.Length == 0;

        /// <summary>
        /// The text with every tag as a space, so tags split the words around them.
        /// </summary>
        public string TagSplitText => Text.Replace(PLACEHOLDER, ' ');

        public void ForgetBasicFormatting()
        {
            for (int i = 0; i < Attrs.Length; i++)
                Attrs[i].bold = Attrs[i].italic = Attrs[i].underline = false;
        }

        public void ForgetSubSuperFormatting()
        {
            for (int i = 0; i < Attrs.Length; i++)
                Attrs[i].sub = Attrs[i].super = false;
        }

        /// <summary>
        /// The inline tag standing at a character offset; null where there is none or the tag is
        /// structural (147's DefaultCommandHandler).
        /// </summary>
        public RentaZo.CoreStructures.InlineTag GetTagAt(int pos) =>
            (Tags.FirstOrDefault(t => t.Pos == pos) as EbTag)?.TagData;

        /// <summary>
        /// The segment of this content: a tag's placeholder becomes the tag (with its character's formatting), every
        /// other character a formatted character (the edit box's Segment; 147's SegmentConverter.Content2Segment).
        /// </summary>
        public RentaZo.CoreStructures.Segment ToSegment()
        {
            Dictionary<int, EbTag> tagsByPos = new Dictionary<int, EbTag>();
            foreach (InlineObject t in Tags)
                tagsByPos[t.Pos] = (EbTag)t;
            RentaZo.CoreStructures.SegmentBuilder sb = new RentaZo.CoreStructures.SegmentBuilder();
            for (int i = 0; i < Length; i++)
            {
                Attr a = Attrs[i];
                if (!tagsByPos.TryGetValue(i, out EbTag tag))
                    sb.AppendChar(Text[i], a.bold, a.italic, a.underline, a.super, a.sub);
                else if (tag.Structural)
                    sb.AppendStructuralTag(a.bold, a.italic, a.underline, a.super, a.sub);
                else
                    sb.AppendInlineTag(tag.TagData, a.bold, a.italic, a.underline, a.super, a.sub);
            }
            return sb.ToSegment();
        }

        public object Clone() => new EditContent(Text, (Attr[])Attrs.Clone(),
            Tags.Select(t => (InlineObject)t.Clone()).ToArray(), (HLObject[])HLs.Clone());
    }
}
