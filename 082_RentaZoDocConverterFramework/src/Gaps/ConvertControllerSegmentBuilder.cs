using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.Common;
using RentaZo.TranslationEnvironment;

namespace RentaZo.DocConverterFramework
{
    /// <summary>Raised for each segment the older ConvertController's builder finishes.</summary>
    public delegate void ConvertControllerSegmentCreatedEventHandler(Segment segment);

    /// <summary>
    /// Raised for each segment part the older ConvertController's builder makes: the part's number (0 for a part of
    /// white space only, which is dropped), its length (characters and inline tags since the previous part), what is
    /// buffered after it (characters and pending inline tags); the converter may give the segment's comment and context.
    /// </summary>
    public delegate void ConvertControllerSegmentPartCreatedEventHandler(int segmentPartNumber, int segmentPartLength, int charactersAfterPart, ref string comment, ref string context);

    /// <summary>
    /// The segment builder the older ConvertController (src/ConvertController.cs) feeds, written from that controller's
    /// calls: it buffers the characters of the converter's stream with their bold/italic/underline and right-to-left
    /// state, and the segment part breaks and inline tags at their positions; FinishSegment cuts the buffer into
    /// segments (the built segment matcher's split positions, unless no segmentation is asked), and raises each part and
    /// each finished segment (105's Segment, with its parts, tags and formatting). 082's older SegmentBuilder (out) is
    /// this role under the name that 071's built SegmentBuilder holds in this namespace's callers.
    /// </summary>
    public class ConvertControllerSegmentBuilder
    {
        public event ConvertControllerSegmentCreatedEventHandler EventSegmentCreated;
        public event ConvertControllerSegmentPartCreatedEventHandler EventSegmentPartCreated;

        private struct BufferedChar
        {
            public char Value;
            public bool Bold;
            public bool Italic;
            public bool Underline;
            public bool RightToLeft;
        }

        /// <summary>A segment part break (Tag null) or an inline tag read at a buffer position.</summary>
        private class Mark
        {
            public int Position;
            public ITag Tag;

            public bool IsPartBreak
            {
                get { return this.Tag == null; }
            }

            public bool IsOpeningTag
            {
                get { return this.Tag != null && this.Tag.Type == ITagType.Open; }
            }
        }

        private readonly ISegmentMatcher segmentMatcher;
        private readonly bool providesRtlRuns;
        private readonly List<BufferedChar> buffer = new List<BufferedChar>();
        private readonly List<Mark> marks = new List<Mark>();
        private bool bold;
        private bool italic;
        private bool underline;
        private bool rightToLeft;
        // The number the next segment part gets (part IDs run on through the document).
        private int segmentPartNumber = 1;
        // Segments made so far (the offsets of the segments made from tag attributes count from it).
        private int segmentCount;

        public ConvertControllerSegmentBuilder(ISegmentMatcher segmentMatcher, bool providesRtlRuns)
        {
            this.segmentMatcher = segmentMatcher;
            this.providesRtlRuns = providesRtlRuns;
        }

        /// <summary>The buffer position the next character goes to (inline tags are made at it).</summary>
        public int Position
        {
            get { return this.buffer.Count; }
        }

        /// <summary>Characters buffered for the current segment (the controller cuts a segment at its maximum length).</summary>
        public int CharacterCount
        {
            get { return this.buffer.Count; }
        }

        public void AddChar(char c)
        {
            this.buffer.Add(new BufferedChar { Value = c, Bold = this.bold, Italic = this.italic, Underline = this.underline, RightToLeft = this.rightToLeft });
        }

        // Formatting starts with the next character; the offset the controller passes is always 0.
        public void BoldStart(int offset) { this.bold = true; }
        public void BoldEnd() { this.bold = false; }
        public void ItalicStart(int offset) { this.italic = true; }
        public void ItalicEnd() { this.italic = false; }
        public void UnderlineStart(int offset) { this.underline = true; }
        public void UnderlineEnd() { this.underline = false; }
        public void RightToLeftRunStart() { this.rightToLeft = true; }
        public void RightToLeftRunEnd() { this.rightToLeft = false; }

        /// <summary>A segment part break at the current position; a second break at the same position adds nothing.</summary>
        public void SegmentPartBreakRead(bool inNoSegmentText, int noSegmentTextLength)
        {
            Mark last = this.marks.Count > 0 ? this.marks[this.marks.Count - 1] : null;
            if (last != null && last.IsPartBreak && last.Position == this.buffer.Count)
                return;
            this.marks.Add(new Mark { Position = this.buffer.Count });
        }

        /// <summary>An inline tag (as the converter filled it) at the current position; a tag the converter did not fill is skipped.</summary>
        public void InlineTagRead(ITag tag, bool inNoSegmentText, int noSegmentTextLength)
        {
            if (tag == null)
                return;
            this.marks.Add(new Mark { Position = this.buffer.Count, Tag = tag });
        }

        /// <summary>
        /// Finishes what is buffered: white space alone is dropped (raised as a part 0); otherwise the buffer is cut at
        /// the segment matcher's split positions (source or target rules), or kept whole when noSegmentation, and each
        /// piece becomes a segment. Only the last piece keeps enterForcedEnd.
        /// </summary>
        public void FinishSegment(bool enterForcedEnd, bool source, bool noSegmentation)
        {
            bool hasTags = this.marks.Any(m => !m.IsPartBreak);
            if (this.buffer.Count == 0 && !hasTags)
            {
                this.marks.Clear();
                return;
            }

            string text = bufferText(this.buffer.Count);
            if (!hasTags && this.segmentMatcher.IsOnlyWhiteSpace(text))
            {
                string none = string.Empty;
                raisePartCreated(0, this.buffer.Count, 0, ref none, ref none);
                this.buffer.Clear();
                this.marks.Clear();
                return;
            }

            List<int> cuts = new List<int>();
            if (!noSegmentation)
            {
                foreach (int position in this.segmentMatcher.GetSplitPositions(text, source).Where(p => p > 0 && p < text.Length).Distinct().OrderBy(p => p))
                {
                    // The white space at a cut stays with the segment before it, up to a part break or an opening tag.
                    int cut = position;
                    while (cut < text.Length && char.IsWhiteSpace(text[cut]) && !this.marks.Any(m => m.Position == cut && (m.IsPartBreak || m.IsOpeningTag)))
                        cut++;
                    if (cut < text.Length && (cuts.Count == 0 || cut > cuts[cuts.Count - 1]))
                        cuts.Add(cut);
                }
            }

            int start = 0;
            for (int i = 0; i < cuts.Count; i++)
            {
                finishPiece(cuts[i] - start, false);
                start = cuts[i];
            }
            finishPiece(text.Length - start, enterForcedEnd);
        }

        /// <summary>Makes the segment of the first <paramref name="length"/> buffered characters and drops them from the buffer.</summary>
        private void finishPiece(int length, bool enterForcedEnd)
        {
            string text = bufferText(length);

            // The part breaks and tags of this piece: a part break at the piece's start belongs to the previous piece,
            // unless it follows a tag there.
            List<Mark> selected = new List<Mark>();
            foreach (Mark mark in this.marks)
            {
                if (mark.Position > length)
                    continue;
                if (mark.IsPartBreak && mark.Position == 0 && !(selected.Count > 0 && !selected[selected.Count - 1].IsPartBreak && selected[selected.Count - 1].Position == 0))
                    continue;
                selected.Add(mark);
            }

            // When only white space follows the last marks (and the segment is not forced to end), an opening tag there
            // and what follows it open the next segment.
            if (selected.Count > 0 && !enterForcedEnd)
            {
                int lastPosition = selected[selected.Count - 1].Position;
                if (lastPosition >= text.Length || text.Substring(lastPosition).All(char.IsWhiteSpace))
                {
                    int first = selected.FindIndex(m => m.Position == lastPosition);
                    int opening = selected.FindIndex(first, m => m.IsOpeningTag);
                    if (opening >= 0)
                    {
                        foreach (Mark mark in selected.Skip(opening))
                            mark.Position = length;
                        selected.RemoveRange(opening, selected.Count - opening);
                    }
                }
            }
            foreach (Mark mark in selected)
                this.marks.Remove(mark);

            int pendingTags = this.marks.Count(m => !m.IsPartBreak) + selected.Count(m => !m.IsPartBreak);
            int tagsSinceLastPart = 0;
            int lastPartPosition = 0;
            bool tagSeen = false;
            bool hasPart = false;
            string comment = null;
            string context = null;
            List<Tag> tags = new List<Tag>();
            List<KeyValuePair<int, int>> whiteSpaceParts = new List<KeyValuePair<int, int>>();

            foreach (Mark mark in selected)
            {
                int position = Math.Min(mark.Position, length);
                if (!mark.IsPartBreak)
                {
                    mark.Tag.pos = position;
                    tags.Add(mark.Tag);
                    tagsSinceLastPart++;
                    pendingTags--;
                    tagSeen = true;
                    continue;
                }

                int partLength = position - lastPartPosition;
                int after = this.buffer.Count - position;
                if (!tagSeen && isWhiteSpace(text, lastPartPosition, partLength))
                {
                    // A part of white space only before any tag: raised as part 0, its text dropped below.
                    whiteSpaceParts.Add(new KeyValuePair<int, int>(lastPartPosition, partLength));
                    raisePartCreated(0, partLength + tagsSinceLastPart, after + pendingTags, ref comment, ref context);
                }
                else
                {
                    tags.Add(newPart(position, true, partLength + tagsSinceLastPart, after + pendingTags, ref comment, ref context));
                    tagsSinceLastPart = 0;
                    hasPart = true;
                }
                lastPartPosition = position;
            }

            // The closing part holds what follows the last part break.
            Tag lastTag = tags.Count > 0 ? tags[tags.Count - 1] : null;
            if (!(lastTag is SegmentPart) || lastTag.pos != length)
            {
                int partLength = length - lastPartPosition;
                int after = this.buffer.Count - length;
                bool afterTag = selected.Count > 0 && !selected[selected.Count - 1].IsPartBreak;
                if (!afterTag && isWhiteSpace(text, lastPartPosition, partLength))
                {
                    whiteSpaceParts.Add(new KeyValuePair<int, int>(lastPartPosition, partLength));
                    raisePartCreated(0, partLength + tagsSinceLastPart, after + pendingTags, ref comment, ref context);
                }
                else
                {
                    bool followed = enterForcedEnd || this.marks.Any(m => m.IsPartBreak && m.Position == length);
                    tags.Add(newPart(length, followed, partLength + tagsSinceLastPart, after + pendingTags, ref comment, ref context));
                    hasPart = true;
                }
            }

            if (hasPart)
            {
                Segment segment = new Segment();
                segment.EnterForcedEnd = enterForcedEnd;
                segment.resetText(text);
                segment.CharFormats = charFormats(length);
                if (this.providesRtlRuns)
                    segment.RightToLeftRuns = rightToLeftRuns(length);
                segment.Comment = comment;
                segment.Context = context;
                foreach (Tag tag in tags)
                    segment.AddTag(tag);
                // From the back, so that the earlier ranges keep their positions.
                for (int i = whiteSpaceParts.Count - 1; i >= 0; i--)
                    segment.RemoveString(whiteSpaceParts[i].Key, whiteSpaceParts[i].Value, true);

                segment.NormalizeJamoCharacters();
                segment.BuildWords();
                segment.NormalizeCharFormats();

                if (this.EventSegmentCreated != null)
                    this.EventSegmentCreated(segment);
                this.segmentCount++;

                // The listener gets the segment with its white space in the text; then it is moved to the edges.
                segment.CreateEndingWSFromActualText();
                segment.CreateStartingWSFromActualText();
            }

            // Drop the piece from the buffer; the marks still pending count from the new start.
            this.buffer.RemoveRange(0, length);
            for (int i = this.marks.Count - 1; i >= 0; i--)
            {
                this.marks[i].Position -= length;
                if (this.marks[i].Position < 0)
                    this.marks.RemoveAt(i);
            }
        }

        /// <summary>
        /// The texts of the inline tags' attributes in the given range of segments become segments of their own (raised
        /// as created); each attribute keeps the offset of its segment from the tag's segment, and drops its value.
        /// </summary>
        public void CreateSegmentsFromITagsOfRange(SegmentCollection segments, int first, int length)
        {
            for (int i = first; i < first + length; i++)
            {
                foreach (ITag tag in segments[i].Tags.OfType<ITag>().ToList())
                {
                    if (tag.Attributes == null)
                        continue;
                    foreach (Attr attribute in tag.Attributes)
                    {
                        // -1: the attribute has no text to translate.
                        if (attribute.TextHolderSegment == -1)
                            continue;
                        if (string.IsNullOrEmpty(attribute.Value) || this.segmentMatcher.IsOnlyWhiteSpace(attribute.Value))
                        {
                            // -2: the attribute's text is empty or white space only.
                            attribute.TextHolderSegment = -2;
                            continue;
                        }

                        Segment segment = new Segment();
                        segment.resetText(attribute.Value);
                        segment.TransformITagAttValText();
                        attribute.Value = null;
                        attribute.TextHolderSegment = this.segmentCount - i;
                        segment.AddNoSplitJoinReason();

                        if (this.EventSegmentCreated != null)
                            this.EventSegmentCreated(segment);
                        this.segmentCount++;
                    }
                }
            }
        }

        /// <summary>The next numbered segment part, at the given position of the segment, raised as created.</summary>
        private SegmentPart newPart(int position, bool hasFollowingObject, int partLength, int charactersAfterPart, ref string comment, ref string context)
        {
            SegmentPart part = new SegmentPart(this.segmentPartNumber.ToString());
            part.HasFollowingObject = hasFollowingObject;
            part.pos = position;
            raisePartCreated(this.segmentPartNumber, partLength, charactersAfterPart, ref comment, ref context);
            this.segmentPartNumber++;
            return part;
        }

        private void raisePartCreated(int partNumber, int partLength, int charactersAfterPart, ref string comment, ref string context)
        {
            if (this.EventSegmentPartCreated != null)
                this.EventSegmentPartCreated(partNumber, partLength, charactersAfterPart, ref comment, ref context);
        }

        private string bufferText(int length)
        {
            StringBuilder text = new StringBuilder(length);
            for (int i = 0; i < length; i++)
                text.Append(this.buffer[i].Value);
            return text.ToString();
        }

        private static bool isWhiteSpace(string text, int start, int length)
        {
            for (int i = start; i < start + length; i++)
            {
                if (!char.IsWhiteSpace(text[i]))
                    return false;
            }
            return true;
        }

        /// <summary>The bold, italic and underline runs of the first <paramref name="length"/> buffered characters.</summary>
        private CharFormat[] charFormats(int length)
        {
            List<CharFormat> formats = new List<CharFormat>();
            addRuns(formats, length, c => c.Bold, CharFormatType.Bold);
            addRuns(formats, length, c => c.Italic, CharFormatType.Italics);
            addRuns(formats, length, c => c.Underline, CharFormatType.Underline);
            return formats.ToArray();
        }

        private void addRuns(List<CharFormat> formats, int length, Func<BufferedChar, bool> isSet, CharFormatType type)
        {
            int runStart = -1;
            for (int i = 0; i <= length; i++)
            {
                bool set = i < length && isSet(this.buffer[i]);
                if (set && runStart < 0)
                    runStart = i;
                else if (!set && runStart >= 0)
                {
                    formats.Add(new CharFormat(type, runStart, i - runStart));
                    runStart = -1;
                }
            }
        }

        private RightToLeftRun[] rightToLeftRuns(int length)
        {
            List<RightToLeftRun> runs = new List<RightToLeftRun>();
            int runStart = -1;
            for (int i = 0; i <= length; i++)
            {
                bool set = i < length && this.buffer[i].RightToLeft;
                if (set && runStart < 0)
                    runStart = i;
                else if (!set && runStart >= 0)
                {
                    runs.Add(new RightToLeftRun(runStart, i - runStart));
                    runStart = -1;
                }
            }
            return runs.ToArray();
        }
    }
}
