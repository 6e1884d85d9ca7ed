using RentaZo.CoreStructures;
using RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Bridarix.Utils;
using Aspose.Words;
using static RentaZo.CoreStructures.SegmentBuilder;
using System;

using ITagFormatter = RentaZo.Project.ImportExport.TableDocx.Builder.Tags.ITagFormatter;

namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal class SegmentWriter : ISegmentWriter
{ 
    private readonly ITagFormatter tagFormatter;
    private readonly Settings settings;
    private readonly IDocumentBuilder docxBuilder;

    private byte[] biDiLevels = [];

    private const char RtlOverrideChar = '\u202E';
    private const char PopDirectionalFormattingChar = '\u202C';

    public SegmentWriter(
        IDocumentBuilder docxBuilder,
        ITagFormatter tagFormatter,
        Settings settings)
    {
        this.tagFormatter = tagFormatter;
        this.settings = settings;
        this.docxBuilder = docxBuilder;
    }

    public void Write(
        Segment segment, 
        IReadOnlyList<int?> tagIndicesInSource,
        bool isRtlSegment)
    {
        // The font pushed here is popped at the end, so any direction or formatting changes made
        // for this segment do not carry over.
        docxBuilder.PushFont();

        // Compute directional levels for the segment text. For this purposes, paragraph-level directionality level is 0 for LTR text and 1 for RTL.
        biDiLevels = Bridarix.Utils.BiDi.BiDiLevels(isRtlSegment ? (byte)0x01 : (byte)0x00, segment.Text.StoredText);
        
        // Set the initial direction
        if (biDiLevels.Length > 0 && biDiLevels[0] == 1)
        {
            docxBuilder.Font.BiDi = true;
        }

        var tagIdx = 0;

        // Each subsegment gets its own change-tracking scope with the author and timestamp of its
        // first character, or an empty author and the current time for untracked text.
        foreach (var (subSegment, startIdx) in EnumerateChangeTrackedSubsegments(segment))
        {
            // The current revision and its props as running. If all the dependencies work correctly and as expected all subsegments should have the change track infos at 0 the same props, thus we only need to take the very firs character into account here.
            var cti = subSegment.GetChangeTrackInfoAtPosition(CharIndex.Zero);

            docxBuilder.WithChangeTracking(
                cti?.Author ?? string.Empty,
                cti?.TimeStamp.AsUtcDateTime() ?? DateTime.UtcNow,
                getRevisions =>
                {
                    WriteSubSegment(subSegment, startIdx, tagIndicesInSource, ref tagIdx);

                    // Get the insertion revisions to perform some additional handling
                    var insertions = getRevisions().Where(rev => rev.RevisionType == RevisionType.Insertion).ToList();
                    var insertedRuns = insertions.Select(rev => rev.ParentNode).OfType<Run>().ToList();

                    // A subsegment with no change-track info is plain text, so its insertions are
                    // accepted at once.
                    if (cti == null)
                    {
                        // It is static text, accept all revisions to make sure it is static text
                        insertions.ForEach(ins => ins.Accept());

                        return;
                    }

                    // Deleted text is still written so that its runs are tracked, then the runs
                    // are removed again; nothing from it remains in the output.
                    if (cti.IsDeletion)
                    {
                        // Accept the revision and remove the added runs to make sure it is static deleted text
                        insertions.ForEach(ins => ins.Accept());

                        insertedRuns.ForEach(run => run.Remove());

                        return;
                    }

                    // An insertion that was later deleted is recorded as a deletion by the second
                    // author of the runs just inserted.
                    if (cti.EmbeddedDeletion != null)
                    {
                        // Handle the embedded deletion - Simply drop the inserted.
                        docxBuilder.WithChangeTracking(
                            cti.EmbeddedDeletion.Author,
                            cti.EmbeddedDeletion.TimeStamp.AsUtcDateTime(),
                            _ =>
                            {
                                // Remove the added runs to make sure the text is not inserted
                                insertedRuns.ForEach(run => run.Remove());
                            });
                    }
                    
                    // Keep insertions with track changes
                });
        }

        docxBuilder.PopFont();
    }

    /// <summary>
    /// Writes any buffered characters as one run and empties the buffer; an empty buffer writes
    /// nothing.
    /// </summary>
    private void Flush(StringBuilder sb)
    {
        if (sb.Length > 0)
        {
            docxBuilder.Write(sb.ToString());

            sb.Clear();
        }
    }

    private void WriteSubSegment(
        Segment subSegment,
        int startIdx,
        IReadOnlyList<int?> tagIndicesInSource,
        ref int tagIdx)
    {
        var sb = new StringBuilder();

        foreach (var (formattedChar, i) in subSegment.Text.Select((c, i) => (c, new CharIndex(i))))
        {
            var globalCharIndex = startIdx + i.Value;

            // The first character of the whole segment has no predecessor; its direction was
            // already set before the subsegment loop.
            var prevBiDiLevel = globalCharIndex <= 0 ? (byte?)null : biDiLevels[globalCharIndex - 1];
            
            var biDiLevel = biDiLevels[globalCharIndex];

            if (prevBiDiLevel != null && biDiLevel != prevBiDiLevel)
            {
                // There is a level change, so we need to flush the string builder and toggle the direction
                Flush(sb);

                // Direction is toggled rather than set, so it stays correct only while
                // neighbouring levels differ by one, the 0/1 pair computed in Write.
                docxBuilder.Font.BiDi = !docxBuilder.Font.BiDi;
            }

            if (formattedChar.IsMarker)
            {
                Flush(sb);

                try
                {
                    // Markers are tags, so they are treated differently
                    docxBuilder.PushFont();

                    // Tags get no formatting
                    docxBuilder.Font.Formatting = Formatting.None;

                    docxBuilder.Font.NoProofing = true;

                    if (settings.UseInternalTagStyle)
                    {
                        docxBuilder.Font.StyleName = TableDocxStyles.InternalTagStyleName;
                    }

                    if (formattedChar.IsInlineTag)
                    {
                        var inlineTag = subSegment.GetInlineTagAtPos(i);

                        // Tags are numbered from one by their index in the source; a tag with no
                        // source index gets zero. The shared counter advances once per inline tag
                        // across all subsegments.
                        var tag = tagFormatter.EmitInlineTag(inlineTag, (tagIndicesInSource[tagIdx++] + 1) ?? 0);

                        // Wrap the tag in directional override characters in right-to-left text
                        if (docxBuilder.Font.BiDi)
                        {
                            // In right-to-left runs the tag text is forced right-to-left and then
                            // popped, so the override never leaks into the following characters.
                            tag = $"{RtlOverrideChar}{tag}{PopDirectionalFormattingChar}";
                        }

                        docxBuilder.Write(tag.ToString());
                    }
    
                    else if (formattedChar.IsStructuralTag)
                    {
                        var structuralTag = tagFormatter.EmitStructuralTag();

                        docxBuilder.Write(structuralTag);
                    }
                    
                    // Skips the plain-text handling below; the finally block still restores the
                    // font saved for this marker.
                    continue;
                }
                finally
                {
                    docxBuilder.PopFont();
                }
            }

            var formatting = GetFormatting(formattedChar);

            // Pending text is written only when formatting changes, so each run holds characters
            // with identical formatting.
            if (!formatting.Equals(docxBuilder.Font.Formatting))
            {
                Flush(sb);

                docxBuilder.Font.Formatting = formatting;
            }

            // A bracket or brace is written as a backslash followed by the character, so "[x]"
            // becomes "\[x]".
            if (formattedChar.CharValue == '[' || formattedChar.CharValue == '{')
            {
                // Escape brackets and curly braces because they are used for fields in Word and hard to detect.
                sb.Append('\\');
            }

            sb.Append(formattedChar.CharValue);
        }

        Flush(sb);
    }

    private IEnumerable<(Segment segment, int startIdx)> EnumerateChangeTrackedSubsegments(Segment segment)
    {
        var sIdx = CharIndex.Zero;

        // Chop it smartly based on changes
        var indices =
            from c in segment.Text.Select((c, i) => (c, new CharIndex(i)))
            let insertion = segment.GetInsertionAtPosition(c.Item2)
            let deletion = segment.GetDeletionAtPosition(c.Item2)
            select (c, insertion, deletion);

        var (curInsertion, curDeletion) = default((ChangeTrackRange?, ChangeTrackRange?));

        foreach (var ((formattedChar, i), insertion, deletion) in indices)
        {
            // A new subsegment starts only where the pair of insertion and deletion ranges
            // changes; characters sharing the same pair stay together.
            if ((curInsertion, curDeletion).Equals((insertion, deletion)))
            {
                // The change state is the same as before, so the current subsegment goes on.
                continue;
            }

            // Guards against an empty range when the first character already differs from the
            // default state.
            if ((i - sIdx) > 0)
            {
                yield return (segment.ChangeTrackedSubsegment(CharRange.CreateFromStartEnd(sIdx, i)), sIdx.Value);
            }

            sIdx = i;

            (curInsertion, curDeletion) = (insertion, deletion);
        }

        // Nothing remains when the last change started past the end; an empty segment yields no
        // subsegments at all.
        if (segment.Length - sIdx.Value <= 0) { yield break; }

        // Yield what remains
        yield return(segment.ChangeTrackedSubsegment(sIdx, -1), sIdx.Value);
    }

    /// <summary>
    /// Builds a new value from the character flags for comparison with the current font's
    /// formatting.
    /// </summary>
    private Formatting GetFormatting(FormattedChar formattedChar)
    {
        return new Formatting
        {
            Bold = formattedChar.IsFmtBold,
            Italic = formattedChar.IsFmtItalic,
            Underline = formattedChar.IsFmtUnderline,
            SuperScript = formattedChar.IsFmtSuper,
            SubScript = formattedChar.IsFmtSub
        };
    }

    internal record Settings
    {
        public bool UseInternalTagStyle { get; init; }
    }
}
