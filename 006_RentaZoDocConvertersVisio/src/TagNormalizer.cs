/*
 * Rewrites the raw shape text into a form with balanced cp ranges and back again. NormalizeTags
 * closes every cp range and keeps pp, tp and mq:ch tags out of range edges. A cp range holding
 * only mq:ch tags is folded into a cp-ID attribute on those tags, and neighbouring ranges with the
 * same ID are joined. UnNormalizeTags restores ranges from cp-ID attributes and then drops every
 * close tag, producing text that ShapeProcessingScope.UpdateShapeWithRawSectionText accepts. Each
 * method works on a new SectionText filled from its input, and its steps run in a fixed order
 * because each relies on the shape left by the one before.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Linq;

namespace RentaZo.DocConverters.Visio
{
    internal static class TagNormalizer
    {
        internal static SectionText NormalizeTags(SectionText rawShapeText)
        {
            SectionText toNormalize = new SectionText();
            toNormalize.AppendSectionText(rawShapeText);
            // Every later step expects each open cp tag to have a matching close.
            closeCpTags(toNormalize);
            // pp and tp must leave range edges first, because the fold step only folds ranges that
            // hold nothing but mq:ch tags.
            moveTagsOutsideRange(toNormalize, "cp", new string[] { "pp", "tp" });
            removeCpSurroundingBreak(toNormalize);
            // Runs after the fold, so ranges now separated only by mq:ch tags can be joined.
            mergeSimilarCpRanges(toNormalize);
            moveTagsOutsideRange(toNormalize, "cp", new string[] { "mq:ch" });
            // Repeated because moving mq:ch tags can leave a pp or tp next to a cp boundary again.
            moveTagsOutsideRange(toNormalize, "cp", new string[] { "pp", "tp" });
            return toNormalize;
        }

        internal static SectionText UnNormalizeTags(SectionText backgroundRawText)
        {
            SectionText toUnNormalize = new SectionText();
            toUnNormalize.AppendSectionText(backgroundRawText);
            // Must run while the cp-ID attributes are still present, since the next step removes
            // them.
            closeAndReopenCpAroundBr(toUnNormalize);
            insertCpSurroundingBreak(toUnNormalize);
            // Removing the close tags last gives the open-only form that the shape rebuild
            // requires.
            dropClosingCpTags(toUnNormalize);
            return toUnNormalize;
        }

        /// <summary>
        /// Example: [cp 1] x [mq:ch cp-ID=2] becomes [cp 1] x [/cp] [mq:ch] [cp 1], which puts the
        /// break outside range 1 so it can get its own range.
        /// </summary>
        private static void closeAndReopenCpAroundBr(SectionText toUnNormalize)
        {
            for (int i = 0; i < toUnNormalize.Chars.Count; i++)
            {
                if (isInlineTagWithNameAndType(toUnNormalize, i, "mq:ch", SectionTag.Types.Empty))
                {
                    SectionChar current = toUnNormalize.Chars[i];
                    String cp_ID = current.ITag.GetAttribute("cp-ID");
                    if (cp_ID != null)
                    {
                        // find the first openCurrentCpTag
                        for (int j = i - 1; j >= 0; j--)
                        {
                            // The backward scan stops only at a close cp tag or at the start of
                            // the text.
                            if (isInlineTagWithNameAndType(toUnNormalize, j, "cp", SectionTag.Types.Open))
                            {
                                String thatCpId = toUnNormalize.Chars[j].ITag.GetAttribute("ID");
                                if (thatCpId != cp_ID)
                                {
                                    SectionTag moveCpOpeningTag = new SectionTag(SectionTag.Types.Open, "cp");
                                    moveCpOpeningTag.Attributes.Add(new SectionAttribute("ID", thatCpId));
                                    SectionTag moveCpClosingTag = new SectionTag(SectionTag.Types.Close, "cp");
                                    // The reopen tag is inserted after the mq:ch first, so index i
                                    // still points at the mq:ch when the close tag goes in before
                                    // it.
                                    toUnNormalize.Chars.Insert(i + 1, SectionChar.CreateITag(moveCpOpeningTag, current.FmtBold, current.FmtItalic, current.FmtUnderline, current.FmtSuper, current.FmtSub));
                                    toUnNormalize.Chars.Insert(i, SectionChar.CreateITag(moveCpClosingTag, current.FmtBold, current.FmtItalic, current.FmtUnderline, current.FmtSuper, current.FmtSub));
                                    // Moves i onto the reopened cp tag, so the loop continues
                                    // after it.
                                    i += 2;
                                }
                            }
                            else if (isInlineTagWithNameAndType(toUnNormalize, j, "cp", SectionTag.Types.Close))
                            {
                                break; // do not move this mq:ch outside a closed cp tag
                            }
                        }
                    }
                }
            }
        }

        private static void mergeSimilarCpRanges(SectionText toNormalize)
        {
            // Relies on closeCpTags having given every open tag a close tag.
            for (int i = 0; i < toNormalize.Chars.Count; i++)
            {
                if (isInlineTagWithNameAndType(toNormalize, i, "cp", SectionTag.Types.Open))
                {
                    String cpId_middle = toNormalize.Chars[i].ITag.GetAttribute("ID");

                    int cpClosingPos1 = i + 1;
                    while (cpClosingPos1 < toNormalize.Chars.Count && !isInlineTagWithNameAndType(toNormalize, cpClosingPos1, "cp", SectionTag.Types.Close))
                    {
                        cpClosingPos1++;
                    }
                    int cpOpeningPos2 = isInlineTagWithNameAndType(toNormalize, cpClosingPos1, "cp", SectionTag.Types.Close) ? cpClosingPos1 + 1 : int.MaxValue;

                    cpOpeningPos2 = cpClosingPos1 + 1;
                    // Only mq:ch tags may stand between the close and the next open for a merge to
                    // happen.
                    while (cpOpeningPos2 < toNormalize.Chars.Count && isInlineTagWithNameAndType(toNormalize, cpOpeningPos2, "mq:ch", SectionTag.Types.Empty))
                    {
                        cpOpeningPos2++;
                    }
                    cpOpeningPos2 = (cpOpeningPos2 < toNormalize.Chars.Count && isInlineTagWithNameAndType(toNormalize, cpOpeningPos2, "cp", SectionTag.Types.Open)) ? cpOpeningPos2 : int.MaxValue;
                    // Example: [cp 3] a [/cp] [mq:ch] [cp 3] b [/cp] becomes [cp 3] a [mq:ch] b
                    // [/cp].
                    if (cpOpeningPos2 < int.MaxValue && toNormalize.Chars[cpOpeningPos2].ITag.GetAttribute("ID") == cpId_middle)
                    {
                        // merge
                        toNormalize.Chars.RemoveAt(cpOpeningPos2);
                        // Removes the higher index first, so the lower index is still correct.
                        toNormalize.Chars.RemoveAt(cpClosingPos1);
                    }
                }
            }
        }

        private static void insertCpSurroundingBreak(SectionText toUnNormalize)
        {
            for (int i = 0; i < toUnNormalize.Chars.Count; i++)
            {
                if (isInlineTagWithNameAndType(toUnNormalize, i, "mq:ch", SectionTag.Types.Empty))
                {
                    SectionChar current = toUnNormalize.Chars[i];
                    var tag = current.ITag;
                    var cp_ID = tag.GetAttribute("cp-ID");
                    // Example: [mq:ch cp-ID=5] [mq:ch cp-ID=5] x becomes [cp 5] [mq:ch] [mq:ch]
                    // [/cp] x.
                    if (cp_ID != null)
                    {
                        SectionTag cpOpeningTag = new SectionTag(SectionTag.Types.Open, "cp");
                        cpOpeningTag.Attributes.Add(new SectionAttribute("ID", cp_ID));
                        SectionTag cpClosingTag = new SectionTag(SectionTag.Types.Close, "cp");
                        toUnNormalize.Chars.Insert(i, SectionChar.CreateITag(cpOpeningTag, current.FmtBold, current.FmtItalic, current.FmtUnderline, current.FmtSuper, current.FmtSub));
                        ++i; // after insert none of the previous positions shifted

                        int finalOpenCurrentCpPosition = int.MaxValue;
                        for (; i < toUnNormalize.Chars.Count && isInlineTagWithNameAndType(toUnNormalize, i, "mq:ch", SectionTag.Types.Empty); ++i)
                        {
                            var nextTag = toUnNormalize.Chars[i].ITag;
                            if (nextTag.GetAttribute("cp-ID") != cp_ID)
                            {
                                break;
                            }
                            // Removing cp-ID stops these tags from being wrapped a second time
                            // when the loop reaches them again.
                            nextTag.Attributes.RemoveAll(x => x.Name == "cp-ID");
                            finalOpenCurrentCpPosition = i;
                        }

                        toUnNormalize.Chars.Insert(finalOpenCurrentCpPosition + 1, SectionChar.CreateITag(cpClosingTag, current.FmtBold, current.FmtItalic, current.FmtUnderline, current.FmtSuper, current.FmtSub));
                    }
                }
            }
        }

        private static void removeCpSurroundingBreak(SectionText toNormalize)
        {
            for (int i = 0; i < toNormalize.Chars.Count; i++)
            {
                if (isInlineTagWithNameAndType(toNormalize, i, "cp", SectionTag.Types.Open))
                {
                    int beforeClosingBr = i + 1;
                    // The range qualifies only if every item up to the close is an mq:ch; any
                    // other item sets the marker that skips it.
                    for (; beforeClosingBr < toNormalize.Chars.Count; beforeClosingBr++)
                    {
                        if (isInlineTagWithNameAndType(toNormalize, beforeClosingBr, "cp", SectionTag.Types.Close))
                        {
                            break;
                        }
                        else if (!isInlineTagWithNameAndType(toNormalize, beforeClosingBr, "mq:ch", SectionTag.Types.Empty))
                        {
                            beforeClosingBr = int.MaxValue; // end iteration
                            break;
                        }
                    }
                    if (beforeClosingBr < int.MaxValue)
                    {
                        string openCpIdOfInterest = toNormalize.Chars[i].ITag.GetAttribute("ID");
                        // Each mq:ch records the range's ID so that insertCpSurroundingBreak can
                        // rebuild the range; an empty [cp][/cp] is simply removed.
                        for (int j = i + 1; j < beforeClosingBr; j++)
                        {
                            toNormalize.Chars[j].ITag.Attributes.Add(new SectionAttribute("cp-ID", openCpIdOfInterest));
                        }

                        toNormalize.Chars.RemoveAt(beforeClosingBr); // remove closing cp
                                                                     // shifting!
                        toNormalize.Chars.RemoveAt(i); // remove opening cp
                        // Resumes from one place before the removed open tag, because the removal
                        // can bring a new open tag next to earlier content.
                        i = Math.Max(-1, i - 2); // -2 because later i++
                    }
                }
            }
        }

        private static void dropClosingCpTags(SectionText toUnNormalize)
        {
            // Runs backwards so that removing an item does not skip the one after it.
            for (int i = toUnNormalize.Chars.Count - 1; i >= 0; i--)
            {
                if (isInlineTagWithNameAndType(toUnNormalize, i, "cp", SectionTag.Types.Close))
                {
                    toUnNormalize.Chars.RemoveAt(i);
                }
            }
        }

        private static void moveTagsOutsideRange(SectionText toNormalize, String boundaryTagName, String[] tagnamesToMove)
        {
            bool dirty = true;
            // Passes repeat until one makes no swap, since a moved tag can land next to another
            // boundary.
            while (dirty)
            {
                dirty = false;
                for (int i = 0; i < toNormalize.Chars.Count; i++)
                {
                    SectionChar current = toNormalize.Chars[i];
                    if (current.ITag != null && tagnamesToMove.Contains(current.ITag.Name))
                    {
                        // A listed tag just after an open boundary moves before it, and one just
                        // before a close boundary moves after it: [cp] [pp] a [/cp] becomes [pp]
                        // [cp] a [/cp].
                        if (i > 0 && isInlineTagWithNameAndType(toNormalize, i - 1, boundaryTagName, SectionTag.Types.Open))
                        {
                            swapPositions(toNormalize, i - 1, i);
                            dirty = true;
                        }
                        else if (i < toNormalize.Chars.Count - 1 && isInlineTagWithNameAndType(toNormalize, i + 1, boundaryTagName, SectionTag.Types.Close))
                        {
                            swapPositions(toNormalize, i + 1, i);
                            dirty = true;
                        }
                    }
                }
            }
        }

        private static void swapPositions(SectionText toNormalize, int i, int j)
        {
            SectionChar tmp = toNormalize.Chars[i];
            toNormalize.Chars[i] = toNormalize.Chars[j];
            toNormalize.Chars[j] = tmp;
        }

        private static bool isInlineTagWithNameAndType(SectionText toNormalize, int postion, string tagname, SectionTag.Types type)
        {
            // The position must be inside the list; callers check it before calling.
            var current = toNormalize.Chars[postion];
            return current.ITag != null && current.ITag.Name == tagname && current.ITag.TagType == type;
        }

        private static void closeCpTags(SectionText toNormalize)
        {
            bool openCpTag = false;
            for (int i = 0; i < toNormalize.Chars.Count; i++)
            {
                SectionChar current = toNormalize.Chars[i];
                if (current.ITag != null && current.ITag.Name == "cp")
                {
                    if (current.ITag.TagType == SectionTag.Types.Open)
                    {
                        // Example: [cp 1] a [cp 2] b becomes [cp 1] a [/cp] [cp 2] b [/cp].
                        if (openCpTag)
                        {
                            SectionTag closeCpTag = new SectionTag(SectionTag.Types.Close, "cp");
                            // The close tag copies the flags of the open tag that follows it; i++
                            // keeps i on that open tag after the insert.
                            toNormalize.Chars.Insert(i++, SectionChar.CreateITag(closeCpTag, current.FmtBold, current.FmtItalic, current.FmtUnderline, current.FmtSuper, current.FmtSub));
                        }
                        openCpTag = true;
                    }
                    else if (current.ITag.TagType == SectionTag.Types.Close)
                    {
                        openCpTag = false;
                    }
                }
            }
            // Last() runs only when a range is still open, so the list is never empty here.
            if (openCpTag)
            {
                SectionChar last = toNormalize.Chars.Last();
                SectionTag closeCpTag = new SectionTag(SectionTag.Types.Close, "cp");
                toNormalize.Chars.Insert(toNormalize.Chars.Count, SectionChar.CreateITag(closeCpTag, last.FmtBold, last.FmtItalic, last.FmtUnderline, last.FmtSuper, last.FmtSub));
            }
        }
    }
}
