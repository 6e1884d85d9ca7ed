/*
 * Writes translation rows out as a bilingual RTF document. Export first rejects rows whose targets
 * hold too many structural tags. It then builds a label map, either from the skeleton's conversion
 * table or as an identity map, and wraps the rows as parallel source, target and status segment
 * collections. preProcessSegments merges each source/target pair into one segment, which is handed
 * to the bilingual RTF converter that is loaded by filter name. In Trados mode,
 * createBilingRTFSegment rewrites inline tags through transformTagForTradosExport and drops
 * segments whose source has a part ID containing "-1".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using Bridarix.Utils;
using Language = RentaZo.Languages.Language;

namespace RentaZo.DocConverterFramework
{
    public class BilingRtfConvertController
    {
        /// <summary>
        /// Only TradosRTF is tested for inside this class; every other value follows the same path,
        /// which writes text-holder attributes as "@" offsets.
        /// </summary>
        public enum BilingualRTFTagHandling
        {
            TradosRTF,
            RentaZoBilingualRtf,
            // 214's ExportControllerBase: the program's bilingual RTF with or without simple formatting (not Trados-style)
            Simple,
            SimpleFormatting
        }

        /// <summary>
        /// simpleFormatting does two things: it skips the skeleton label map, and it sets
        /// SimpleFormattingForBilingualRTF on the export info. supressContext caps match rates at
        /// 100, and exportEmptySegmented decides whether pairs with an empty target are still
        /// merged.
        /// </summary>
        public static void Export(DocumentInfo docInfo, ReadOnlyRowCollection rows, string targetPath, string skeletonDir, string projectSourceLang, IProgressContext progress, BilingualRTFTagHandling tagHandling, bool exportEmptySegmented, bool supressContext, bool simpleFormatting)
        {
            // The temporary folder lives only as long as this block, so skeleton data restored
            // into it must be used by the export before the block ends.
            using (TempPathHelper.GetTempFolderForScope(out string tempPath))
            {
                // This check runs first so that an inconsistent row throws before any label map is
                // built or any file is written.
                assertTargetSegmentPartCount(rows, progress);
                LabelTransformationDictionary labMap;
                if (!simpleFormatting && docInfo.HasSkeleton)
                {
                    // --> To work well, the skeleton must be extracted to a folder specified by skeletonDir before calling Export method
                    List<TranslationRowImpl> rowList = rows.ToList();
                    // Skipped rows are restored into rowList, and the returned folder holds the
                    // label conversion table read next; the row collection is then rebuilt from
                    // the extended list.
                    string skeletonDataDir = SkippedRowPositionDescriptor.RestoreSkippedRows(skeletonDir, rowList, tempPath);
                    labMap = new LabelTransformationDictionary(skeletonDataDir, "LabConversionTable.dat");
                    rows = new ReadOnlyRowCollection(rowList);
                }
                else
                {
                    // Without a skeleton, each label from 0 up to the highest
                    // LastStructuralTagLabel maps to itself. For example, a maximum of 3 gives
                    // four entries (0 to 3), and with no rows only label 0 is mapped.
                    labMap = new LabelTransformationDictionary();
                    // create identity mapping for labels
                    int lastLabel = 0;
                    if (rows.Count > 0)
                        lastLabel = rows.Max(q => q.Meta.LastStructuralTagLabel);
                    for (int i = 0; i <= lastLabel; i++)
                    {
                        labMap.MapOldLabel(i, i);
                    }
                }
                // create temporal ExSegments for export
                var exsegs = new RowToSegmentCollectionAdapter(rows, labMap,
                                                               false,
                                                               LanguageData.IsRTL(new Language(projectSourceLang)),
                                                               LanguageData.IsRTL(new Language(docInfo.TargetLangCode)),
                                                               false);

                // The result of the as-cast is used without a null check, so the filter must
                // resolve to an ICharacterBasedConverter.
                ICharacterBasedConverter xmlConv = DocumentConverterFactory.GetConverterByFilterName(@"RentaZo.DocConverters.TradosBilingualRTF.BilingualRTFConverter") as ICharacterBasedConverter;
                xmlConv.Configuration = xmlConv.GetDefaultConfiguration();
                xmlConv.WorkingDirectory = skeletonDir;
                xmlConv.WorkingFileName = "doc";
                // Converter progress events are copied into the progress context as value and
                // maximum.
                xmlConv.OnProgressChanged += (int max, int value) =>
                                        {
                                            progress.CurrentProgress = value;
                                            progress.MaxProgress = max;
                                        };
                xmlConv.SetProgressListener(progress);
                // Match rates reach the converter only through the matchrate attributes built
                // here, because the status argument passed below is null.
                ExSegmentCollection processedSegments = preProcessSegments(exsegs.Source, exsegs.Target, exsegs.Status, tagHandling, exportEmptySegmented, supressContext);
                xmlConv.ExportDocument(processedSegments, null /*status*/,
                                           targetPath,
                                           new DocumentExportInfo(docInfo.Name,
                                                                  docInfo.DocumentGuid, 
                                                                  docInfo.StaticInfo.BirthId,
                                                                  new LanguagePair(projectSourceLang, docInfo.TargetLangCode),
                                                                  new DocumentExportInfo.ExportAdditionalInfo(Sdk.FontSubstitution.FontSubstitutionData.CreateEmptyData(),
                                                                                                              DocumentExportInfo.CommentExportBehaviourInfo.DefaultCommentExportBehaviour,
                                                                                                              docInfo.DocumentComments,
                                                                                                              DocumentExportInfo.TrackChangesExport.Disabled),
                                                                  false) { SimpleFormattingForBilingualRTF = simpleFormatting },
                                           null);
            }
        }


        /// <summary>
        /// Throws when any target has more structural tags than its last label minus its first
        /// label. For example, labels 4 to 7 allow at most 3 tags. The localized message is logged
        /// first if a progress context is given.
        /// </summary>
        private static void assertTargetSegmentPartCount(ReadOnlyRowCollection rows, IProgressContext progress)
        {
            if (rows.Any(r => r.Target.FinalView.NumberOfStructuralTags > r.Meta.LastStructuralTagLabel - r.Meta.FirstStructuralTagLabel))
            {
                string err = RentaZoResourceManager.Instance.GetString("BilingRtfConvertController.ToManyTargetSegmentParts");
                progress?.LogError(err);
                throw new ApplicationException(err);
            }
        }

        /// <summary>
        /// The three collections are walked by the same index, so target and status need at least
        /// as many entries as source. A pair is merged when empty segments are exported or the
        /// target has text or inline tags; otherwise a clone of the source passes through alone. A
        /// null result drops the segment. With supressContext, 101 becomes 100.
        /// </summary>
        static ExSegmentCollection preProcessSegments(ExSegmentCollection source, ExSegmentCollection target, ExTranslationStatusCollection status, BilingualRTFTagHandling tagHandling, bool exportEmptySegmented, bool supressContext)
        {
            ExSegmentCollection result = new ExSegmentCollection();

            for (int i = 0; i < source.Count; i++)
            {
                ExSegment exs;
                if (exportEmptySegmented || target[i].Text.Length > 0 || target[i].ITags.Length > 0)
                    exs = createBilingRTFSegment(source[i], target[i], supressContext ? Math.Min(status[i].MatchRate, 100) : status[i].MatchRate, source, target, i, tagHandling);
                else
                    exs = source[i].Clone();
                if (exs != null)
                    result.Add(exs);
            }

            return result;
        }

        /// <summary>
        /// Builds one segment laid out as follows: an Open BilingSegment tag, the source, an
        /// OpenClose Border tag carrying the match rate, the target, any surplus source parts, and
        /// a Close BilingSegment tag. The source's outer whitespace becomes the outer whitespace of
        /// the merged segment.
        /// </summary>
        private static ExSegment createBilingRTFSegment(ExSegment s, ExSegment t, int matchRate, ExSegmentCollection source, ExSegmentCollection target, int segmentIndex, BilingualRTFTagHandling tagHandling)
        {
            bool interp = false;
            // interp is set as soon as any source part ID contains "-1".
            for (int i = 0; i < s.SegmentParts.Length; i++)
            {
                if (s.SegmentParts[i].PartID.IndexOf("-1") >= 0)
                {
                    interp = true;
                    break;
                }
            }
            if (interp && tagHandling == BilingualRTFTagHandling.TradosRTF)
                return null;
            if (tagHandling == BilingualRTFTagHandling.TradosRTF)
            {
                // Both segments are modified in place before they are cloned, so the caller's
                // collections see the rewritten tags too.
                transformTagForTradosExport(s);
                transformTagForTradosExport(t);
            }

            ExSegment ns = new ExSegment();
            ExITag ist = new ExITag(ExITagType.Open, 0);
            ist.Name = "BilingSegment";
            // The Border tag is positioned at the length of the original source text, but it is
            // added to ns only after the source has been appended.
            ExITag it = new ExITag(ExITagType.OpenClose, s.Text.Length);
            it.Name = "Border";
            it.Attributes = new ExAttr[1];
            ExAttr ea = new ExAttr();
            ea.Name = "matchrate";
            ea.Value = matchRate.ToString();
            // The second attribute loop starts at the index where this tag is inserted, so -1
            // keeps matchrate from being treated as a text holder.
            ea.TextHolderSegment = -1;
            it.Attributes[0] = ea;
            ns.Tags.Add(ist);
            // This placeholder part sits at index 1 until ns.Tags.RemoveAt(1) at the end.
            ns.Tags.Add(new ExSegmentPart("Dumy"));
            ns.HasFollowingObject = true;
            ExSegment s1 = s.Clone();
            if (interp)
            {
                // Part IDs are inserted from the second-to-last part down to the first, so each
                // insertion leaves the positions of earlier parts valid. The last part's ID is
                // split at '|'. For example, "x  |\n" adds "\n" to EndingWS and the trailing "  "
                // to StartingWS.
                for (int i = s1.SegmentParts.Length - 2; i >= 0; i--)
                {
                    s1.InsertString(s1.SegmentParts[i].pos, s1.SegmentParts[i].PartID, false, false, false, false, false);
                }
                string tttt = s1.SegmentParts[s1.SegmentParts.Length - 1].PartID;
                s1.EndingWS = s1.EndingWS + tttt.Substring(tttt.IndexOf('|') + 1);
                tttt = tttt.Remove(tttt.IndexOf('|'));
                s1.StartingWS = s1.StartingWS + tttt.Substring(tttt.TrimEnd().Length);
            }
            // The source whitespace is saved and then cleared, so none of it lands between the
            // opening tag and the source text; it is reapplied to ns as a whole.
            string ssws = (string)s1.StartingWS.Clone();
            string sews = (string)s1.EndingWS.Clone();
            s1.StartingWS = "";
            s1.EndingWS = "";
            ns.AddSegment(s1, false);
            ns.StartingWS = ssws;
            // tagIndex is shared by both loops. This pass handles tags that came with the source,
            // and the second pass continues from where this one stopped, handling the Border tag
            // and the target's tags.
            int tagIndex = 0;
            for (; tagIndex < ns.Tags.Count; tagIndex++)
            {
                if (ns.Tags[tagIndex] is ExITag)
                {
                    ExITag itt = ns.Tags[tagIndex] as ExITag;
                    for (int j = 0; j < itt.Attributes.Length; j++)
                    {
                        if (itt.Attributes[j].TextHolderSegment > -1)
                        {
                            if (tagHandling == BilingualRTFTagHandling.TradosRTF)
                            {
                                string att = "";
                                // TextHolderSegment is an offset from the current index; for
                                // example, segmentIndex 10 with offset 2 reads source[12]. That
                                // segment's text is rebuilt with its part IDs reinserted back to
                                // front, and the last part is split at '|' in the same way as
                                // above.
                                ExSegment ss = source[itt.Attributes[j].TextHolderSegment + segmentIndex];
                                att = ss.Text;
                                for (int k = ss.SegmentParts.Length - 2; k >= 0; k--)
                                {
                                    att = att.Insert(ss.SegmentParts[k].pos, ss.SegmentParts[k].PartID);
                                }
                                string t2att = ss.SegmentParts[ss.SegmentParts.Length - 1].PartID;
                                att = att + t2att.Substring(t2att.IndexOf('|') + 1); t2att = t2att.Remove(t2att.IndexOf('|'));
                                att = t2att.Substring(t2att.TrimEnd().Length) + att;
                                itt.Attributes[j].Value = att;
                                itt.Attributes[j].TextHolderSegment = -1;
                            }
                            else
                            {
                                // In RentaZo mode the attribute is written as "@" plus the
                                // relative offset instead of the resolved text.
                                itt.Attributes[j].Value = "@" + itt.Attributes[j].TextHolderSegment.ToString();
                                itt.Attributes[j].TextHolderSegment = -1;
                            }
                        }
                    }
                }
            }
            ns.Tags.Add(it);
            ExSegment t1 = t.Clone();
            if (interp)
            {
                for (int i = t1.SegmentParts.Length - 2; i >= 0; i--)
                {
                    t1.InsertString(t1.SegmentParts[i].pos, t1.SegmentParts[i].PartID, false, false, false, false, false);
                }
                string tttt = t1.SegmentParts[t1.SegmentParts.Length - 1].PartID;
                t1.EndingWS = t1.EndingWS + tttt.Substring(tttt.IndexOf('|') + 1);
                tttt = tttt.Remove(tttt.IndexOf('|'));
                t1.StartingWS = t1.StartingWS + tttt.Substring(tttt.TrimEnd().Length);
            }
            // Target whitespace is discarded, including anything appended from interpolated parts;
            // only the saved source ending whitespace is applied afterwards.
            t1.StartingWS = "";
            t1.EndingWS = "";
            ns.AddSegment(t1, false);
            ns.EndingWS = sews;
            for (; tagIndex < ns.Tags.Count; tagIndex++)
            {
                if (ns.Tags[tagIndex] is ExITag)
                {
                    ExITag itt = ns.Tags[tagIndex] as ExITag;
                    for (int j = 0; j < itt.Attributes.Length; j++)
                    {
                        if (itt.Attributes[j].TextHolderSegment > -1)
                        {
                            if (tagHandling == BilingualRTFTagHandling.TradosRTF)
                            {
                                string att = "";
                                // Target-side text holders are resolved against the target
                                // collection using the same relative offset.
                                ExSegment ss = target[itt.Attributes[j].TextHolderSegment + segmentIndex];
                                att = ss.Text;
                                for (int k = ss.SegmentParts.Length - 2; k >= 0; k--)
                                {
                                    att = att.Insert(ss.SegmentParts[k].pos, ss.SegmentParts[k].PartID);
                                }
                                string t2att = ss.SegmentParts[ss.SegmentParts.Length - 1].PartID;
                                att = att + t2att.Substring(t2att.IndexOf('|') + 1); t2att = t2att.Remove(t2att.IndexOf('|'));
                                att = t2att.Substring(2) + att;
                                itt.Attributes[j].Value = att;
                                itt.Attributes[j].TextHolderSegment = -1;
                            }
                            else
                            {
                                itt.Attributes[j].Value = "@" + itt.Attributes[j].TextHolderSegment.ToString();
                                itt.Attributes[j].TextHolderSegment = -1;
                            }
                        }
                    }
                }
            }
            // When the source has more parts than the target, each extra source part is appended
            // at the current end of the text. For example, 3 source parts against 1 target part
            // adds parts 1 and 2.
            for (int i = t.SegmentParts.Length; i < s.SegmentParts.Length; i++)
            {
                ns.AddTag(new ExSegmentPart(s.SegmentParts[i].PartID) { pos = ns.Text.Length, HasFollowingObject = true });
            }
            ExITag ien = new ExITag(ExITagType.Close, ns.Text.Length);
            ien.Name = "BilingSegment";
            ns.AddTag(ien);
            // Removes the "Dumy" placeholder now that the segment's real content surrounds index
            // 1.
            ns.Tags.RemoveAt(1);

            return ns;
        }

        // this method is a hack
        private static void transformTagForTradosExport(ExSegment s)
        {
            ExSegmentXml r = new ExSegmentXml();
            List<ExTag> tags = new List<ExTag> { };
            // In the first pass, every inline tag other than mq:rxt and mq:rxt-req becomes an
            // OpenClose mq:tw:exportasis tag at the same position. Only the value of its first
            // attribute is kept, as val, and all other tags are kept unchanged.
            foreach (ExTag t in s.Tags)
            {
                if (t is ExITag && (t as ExITag).Name != "mq:rxt" && (t as ExITag).Name != "mq:rxt-req")
                {
                    ExITag v = t as ExITag;
                    ExITag tag = new ExITag(ExITagType.OpenClose, v.pos) { Name = "mq:tw:exportasis" };
                    if ((t as ExITag).Attributes.Length > 0)
                    {
                        ExAttr att = new ExAttr
                        {
                            Name = "val",
                            TextHolderSegment = -1,
                            Value = v.Attributes[0].Value
                        };
                        tag.Attributes = new ExAttr[1] { att };
                    }
                    tags.Add(tag);
                }
                else
                    tags.Add(t);
            }
            s.Tags = new List<ExTag>(tags);
            s.ClearTagBuffers();
            List<ExTag> rr = new List<ExTag>();
            bool b = false, i2 = false, u = false, st = false, sm = false;
            // In the second pass, each mq:rxt or mq:rxt-req tag that has a val attribute gets that
            // value inserted as text at its position, using the formatting found there. The tags
            // are collected in rr and removed only after the loop, so the indexed walk is not
            // disturbed.
            for (int i = 0; i < s.Tags.Count; i++)
            {
                if (s.Tags[i] is ExITag)
                {
                    var it = s.Tags[i] as ExITag;
                    if (it.Name == "mq:rxt" || it.Name == "mq:rxt-req")
                    {
                        var att = it.Attributes.FirstOrDefault(a => a.Name == "val");
                        if (att != null)
                        {
                            s.GetFormattingAtPos(it.Position, out b, out i2, out u, out st, out sm);
                            s.InsertString(it.Position, att.Value, b, i2, u, st, sm);
                            rr.Add(it);
                        }
                    }
                }
            }
            rr.ForEach(removed => s.Tags.Remove(removed));
        }
    }
}
