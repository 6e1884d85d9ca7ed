/*
 * Records inline tags met during conversion and later turns marked text back into output.
 * HandleITag registers each tag in a shared dictionary under its running index. It returns a copy
 * of the segment with a start and end delimiter appended around the new tag.
 * ProcessTransformedFile hands that same dictionary to a PreviewInlineTagStack, scans the
 * transformed file for two marker strings and writes the cleaned text. SaveITagTransformationTable
 * exports the dictionary, so it sees only tags registered before it runs.
 */
using System.IO;
using System.IO.Abstractions;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
    public class ITagPreviewInformationCreator
    {
        /// <summary>
        /// Keys are the decimal entry count at insertion time, so from an empty start they run "0",
        /// "1", "2" in order.
        /// </summary>
        Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos;

        public ITagPreviewInformationCreator()
        {
            iTagPreviewInfos = new Dictionary<string, ExITagPreviewInfo>();
        }

        /// <summary>
        /// Keeps the given dictionary itself rather than a copy, so entries added by HandleITag
        /// also appear in the caller's dictionary. If an existing key equals the next count string,
        /// Add throws.
        /// </summary>
        public ITagPreviewInformationCreator(Dictionary<string, ExITagPreviewInfo> initContent)
        {
            iTagPreviewInfos = initContent;
        }

        const string LabelReplacement = "LAB";

        /// <summary>
        /// Drops the first character and wraps the rest in hashes, so "L12" gives "#12#". A null or
        /// empty id throws.
        /// </summary>
        public static string GetLabelReplacementForLabel(string labid)
        {
            return "#" + labid.Substring(1) + "#";
        }

        public ExSegment HandleITag(ExITag iTag, ExSegment s)
        {
            ExITagPreviewInfo info = new ExITagPreviewInfo(iTag, false, iTagPreviewInfos.Count);
            iTagPreviewInfos.Add(iTagPreviewInfos.Count.ToString(), info);

            ExSegment segment = new ExSegment();
            segment.InsertString(0, s.Text + info.StartDelimiter + info.EndDelimiter, false, false, false);

            // Copies every tag except the last, which is re-added at the end with a new position.
            // Some inline tags have an attribute whose TextHolderSegment is 0. Those tags are
            // taken from a clone of s with such values set to -1, so the attributes on s are left
            // as they were.
            for (int i = 0; i < s.Tags.Count - 1; i++)
            {
                if (s.Tags[i] is ExITag)
                {
                    if ((s.Tags[i] as ExITag).Attributes.Any(a => a.TextHolderSegment == 0))
                    {
                        var itagAccordingToTagPosition = s.Clone();
                        for (int itagAttrCount = 0; itagAttrCount < itagAccordingToTagPosition.ITags[i].Attributes.Count(); itagAttrCount++)
                        {
                            if (itagAccordingToTagPosition.ITags[i].Attributes[itagAttrCount].TextHolderSegment == 0)
                                itagAccordingToTagPosition.ITags[i].Attributes[itagAttrCount].TextHolderSegment = -1;
                        }
                        segment.AddTag(itagAccordingToTagPosition.Tags[i]);
                        continue;
                    }
                }
                segment.AddTag(s.Tags[i]);
            }

            ExITag insertedTag = info.Tag;
            // Places the new tag between the two delimiters. With text "abc" and a 6-character
            // start delimiter, the position is 3 + 6 = 9.
            insertedTag.Position = s.Text.Length + info.StartDelimiter.Length;
            segment.AddTag(insertedTag);
            // The last tag of s must be an ExSegmentPart, or lastPart is null and the next line
            // throws. Its position is moved to the end of the new text.
            ExSegmentPart lastPart = s.Tags[s.Tags.Count - 1] as ExSegmentPart;
            lastPart.pos = segment.Text.Length;
            segment.AddTag(lastPart);

            return segment;
        }

        public void ProcessTransformedFile(string transPath, string cleanedPath)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            PreviewInlineTagStack ioPreviewInlineTagStack = new PreviewInlineTagStack(iTagPreviewInfos, null);

            using (var fs = fileSystem.File.Create(cleanedPath))
            {
                using (var writer = new StreamWriter(fs))
                {
                    using (var fs2 = fileSystem.File.OpenRead(transPath))
                    {
                        using (var reader = new StreamReader(fs2))
                        {
                            using (RentaZoXmlReader mmqr = new RentaZoXmlReader(reader))
                            {
                                while (!mmqr.EOF)
                                {
                                    mmqr.Read();

                                    ioPreviewInlineTagStack.FullValue = mmqr.FullValue;

                                    if (mmqr.State == RentaZoXmlReaderStates.sbase)
                                    {
                                        bool processingFailed = false;
                                        // Each pass handles the earliest marker. When neither
                                        // marker is left, result stays false and the loop breaks,
                                        // so the remaining text falls through to the write below.
                                        // The write is skipped only when FullValue has been
                                        // emptied.
                                        while (ioPreviewInlineTagStack.FullValue.Length > 0)
                                        {
                                            const string delimiterStart = "MMQITP";
                                            const string delimiterEnd = "PTIQMM";
                                            int delimiterStartPosition = ioPreviewInlineTagStack.FullValue.IndexOf(delimiterStart);
                                            int delimiterEndPosition = ioPreviewInlineTagStack.FullValue.IndexOf(delimiterEnd);

                                            // Then check startpos
                                            bool result = false;
                                            // A start marker wins when it comes first or when no
                                            // end marker exists. With a start at 10 and an end at
                                            // 4, the end marker is handled first.
                                            if (delimiterStartPosition >= 0 && (delimiterStartPosition < delimiterEndPosition || delimiterEndPosition == -1))
                                                result = ioPreviewInlineTagStack.HandleDelimiterStart(delimiterStartPosition);
                                            else if (delimiterEndPosition >= 0)
                                                result = ioPreviewInlineTagStack.HandleDelimiterEnd(delimiterEndPosition);

                                            if (result)
                                            {
                                                if (!string.IsNullOrEmpty(ioPreviewInlineTagStack.PrecedingLabel))
                                                    writer.Write(ioPreviewInlineTagStack.PrecedingLabel);
                                            }
                                            else
                                            {
                                                processingFailed = true;
                                                break;
                                            }
                                        }
                                        if (!processingFailed)
                                            continue;
                                    }

                                    // While an inline tag is open, text goes to the stack's
                                    // AppendItpiHtmlText instead of the output file.
                                    if (ioPreviewInlineTagStack.InsideInlineTag)
                                        ioPreviewInlineTagStack.AppendItpiHtmlText(ioPreviewInlineTagStack.FullValue);
                                    else
                                        writer.Write(ioPreviewInlineTagStack.FullValue);
                                }
                            }
                        }
                    }
                }
            }
        }

        public void SaveITagTransformationTable(string previewDir)
        {
            List<ITagPreviewInfo> iTagPreviewInfoList = new List<ITagPreviewInfo>(iTagPreviewInfos.Count);
            foreach (ExITagPreviewInfo itpi in iTagPreviewInfos.Values)
            {
                iTagPreviewInfoList.Add(new ITagPreviewInfo(itpi.TagKeyValue, itpi.HTMLValue));
            }
            MemoQITagReplacementHelper.SaveITagConversationTable(previewDir, iTagPreviewInfoList);
        }
    }
}
