using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using RentaZo.DocConverters.PlainText;
using RentaZo.Common;

using static RentaZo.DocConverters.MSG.MSGConfiguration;

namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// Assigns each line of a plain-text mail a content type and a sub-mail number. Lines before
    /// the first quoted header form the main body (number 0). Each detected header starts the next
    /// quoted message (1, 2, ...). The scan runs over a window of at most ConsecutiveLinesCount
    /// lines that moves through messageLines.
    /// </summary>
    internal class SimplePlainTextDomTreeAttributer : DomTreeAttributerBase
    {
        protected string[] messageLines;
        /// <summary>
        /// Despite its name, this holds the absolute index of the first line in the window.
        /// getHitInfo adds it to window-relative hits to turn them into source line indexes.
        /// </summary>
        protected int actuallyLastLineInQueue;
        /// <summary>
        /// Check if the actual hit was detected by the consecutive lines of Regex mode
        /// </summary>
        protected bool newHitIsByConsecutiveLines;
        /// <summary>
        /// Counts the quoted messages found so far. Zero means lines still belong to the main
        /// message.
        /// </summary>
        protected int threadCount;
        /// <summary>
        /// Count from the actual checked fields, how many were detected to compare with the number of the mandatory fields
        /// </summary>
        protected int foundMandatoryFieldCount;
        protected Queue<string> actualMessageLinesWindow = new Queue<string>();
        /// <summary>
        /// Index of the last line already given a type. Body attribution resumes one line after it,
        /// so no line is typed twice by attributeLinesAsBody.
        /// </summary>
        protected int actuallyLastProcessedLine = -1;
        private int mandatoryFieldCount = -1;

        /// <summary>
        /// Return the number of the mandatory header fields
        /// </summary>
        public int MandatoryFieldCount
        {
            get
            {
                // The count is computed once and cached, so later changes to the mandatory flags
                // in Configuration are not seen.
                if (mandatoryFieldCount != -1)
                {
                    return mandatoryFieldCount;
                }
                else
                {
                    int mandatoryNum = 0;
                    if (Configuration.FromIsMandatory)
                    {
                        mandatoryNum++;
                    }
                    if (Configuration.SentIsMandatory)
                    {
                        mandatoryNum++;
                    }
                    if (Configuration.ToIsMandatory)
                    {
                        mandatoryNum++;
                    }
                    if (Configuration.CcIsMandatory)
                    {
                        mandatoryNum++;
                    }
                    if (Configuration.BCCIsMandatory)
                    {
                        mandatoryNum++;
                    }
                    if (Configuration.SubjectIsMandatory)
                    {
                        mandatoryNum++;
                    }
                    mandatoryFieldCount = mandatoryNum;
                }
                return mandatoryFieldCount;
            }
        }

        protected override void VisitPlainTextDomTree(PlainTextDomTree plainTextTree)
        {
            if (!Configuration.SplitEmailThread)
            {
                // With splitting off, every node becomes main body with sub-mail 0, and the thread
                // count is 1.
                attributePlainTextTreeAsOneMessage(plainTextTree);
                return;
            }
            messageLines = plainTextTree.SourceText.SplitToArrayOfLines();
            attributePlainTextTree(plainTextTree);
        }

        private void attributePlainTextTreeAsOneMessage(PlainTextDomTree plainTextTree)
        {
            foreach (IEmailDomNode node in plainTextTree.RootNode.DescendantNodes)
            {
                node.ContentType = ContentType.MainBody;
                node.SubMailNumber = 0;
            }
            plainTextTree.ThreadCount = 1;
        }

        protected void attributePlainTextTree(PlainTextDomTree plainTextTree)
        {
            // The first window is clamped to the line count, so a mail shorter than
            // ConsecutiveLinesCount is scanned as one window without reading past the array.
            int enqueueAmount = Configuration.ConsecutiveLinesCount > messageLines.Length ? messageLines.Length : Configuration.ConsecutiveLinesCount;
            EnqueueLinesToQueue(0, enqueueAmount);
            bool headerWasFoundInPrevIteration = false;
            bool mIsFirstIteration = true;
            // act always tracks the source index of the last line in the window. The loop ends
            // once that passes the final line.
            int act = enqueueAmount - 1;
            while (act < messageLines.Length)
            {
                // The window slides by one line only after a scan that found nothing. After a hit,
                // setQueueToNextLines has already refilled the window from the line after the
                // header, and the first iteration scans the initial fill unchanged.
                if (!headerWasFoundInPrevIteration && !mIsFirstIteration)
                {
                    PutNextLineToQueue(act);
                    // Dequeue plus enqueue shifts the window by one line, so its first absolute
                    // index moves up by one too.
                    actuallyLastLineInQueue++;
                }
                mIsFirstIteration = false;
                List<HeaderScanInfo> lineHitInfos = scanWindowForHeader();
                // Hits carry LineIndex -1 for fields that were not matched. Only real hits count
                // toward a header.
                if (lineHitInfos.Where(lineHit => lineHit.LineIndex != -1).Count() == 0)
                {
                    headerWasFoundInPrevIteration = false;
                    act++;
                    continue;
                }
                headerWasFoundInPrevIteration = true;
                // The header block spans from the earliest to the latest matched line. Unmatched
                // lines in between are typed in attributeLinesAsHeader.
                int previousFirstLineOfHeader = lineHitInfos.Where(lineHit => lineHit.LineIndex != -1).Select(lh => lh.LineIndex).Min();
                int previousLastLineOfHeader = lineHitInfos.Where(lineHit => lineHit.LineIndex != -1).Select(lh => lh.LineIndex).Max();

                // Everything between the previous header and this one becomes body of the current
                // thread. This must run before threadCount++, so those lines keep the earlier
                // sub-mail number.
                attributeLinesAsBody(plainTextTree, previousFirstLineOfHeader);
                threadCount++;
                attributeLinesAsHeader(previousFirstLineOfHeader, previousLastLineOfHeader, lineHitInfos, plainTextTree);
                actuallyLastProcessedLine = previousLastLineOfHeader;

                // If the header ends on the last line, the window is left empty and act unchanged.
                // The next pass then finds nothing and act++ ends the loop.
                act = setQueueToNextLines(act, previousLastLineOfHeader);
            }
            // Lines after the last header, or the whole text if none was found, become body of the
            // last thread.
            attributeLinesAsBody(plainTextTree, messageLines.Length);
            // The main message plus one per detected header. Example: two quoted headers give
            // ThreadCount 3.
            plainTextTree.ThreadCount = threadCount + 1;
        }

        /// <summary>
        /// Set the content type and thread count for the given thread
        /// </summary>
        /// <param name="plainTextTree">PlainText tree which should be contains the lines</param>
        /// <param name="to">Thread should be reached this line index</param>
        protected virtual void attributeLinesAsBody(PlainTextDomTree plainTextTree, int to)
        {
            // The end bound is exclusive, so the line at `to` (the first header line) is left for
            // header attribution.
            for (int actIndex = actuallyLastProcessedLine + 1; actIndex < to; actIndex++)
            {
                // Single requires exactly one text node per source line index and throws
                // otherwise.
                var textNodeLine = plainTextTree.RootNode.DescendantNodes.Single(n => (n as TextNode).LineIndexInSource == actIndex) as TextNode;
                attributeTextNodeAsBody(textNodeLine, actIndex);
            }
        }

        /// <summary>
        /// Set content type and thread count for the given header
        /// </summary>
        /// <param name="firstLineOfHeader">Detected first line index of the header</param>
        /// <param name="lastLineOfHeader">Detected last line index of the header</param>
        /// <param name="lineHitInfos">List of the HeaderInfo what are the result of the header found</param>
        /// <param name="plainTextTree">PlainText tree which should be contains the lines</param>
        protected virtual void attributeLinesAsHeader(int firstLineOfHeader, int lastLineOfHeader, List<HeaderScanInfo> lineHitInfos, PlainTextDomTree plainTextTree)
        {
            // Regex hits carry no per-field types, so the whole span is typed as a generic header.
            if (!newHitIsByConsecutiveLines)
            {
                for (int act = firstLineOfHeader; act <= lastLineOfHeader; act++)
                {
                    var textNodeLine = plainTextTree.RootNode.DescendantNodes.Single(n => (n as TextNode).LineIndexInSource == act) as TextNode;
                    textNodeLine.ContentType = ContentType.SubmailOtherHeader;
                    textNodeLine.SubMailNumber = threadCount;
                }
            }
            else
            {
                ContentType prevType = ContentType.SubmailOtherHeader;
                for (int act = firstLineOfHeader; act <= lastLineOfHeader; act++)
                {
                    List<HeaderScanInfo> lineFound = lineHitInfos.Where(lh => lh.LineIndex == act).ToList();
                    switch (lineFound.Count)
                    {
                        // A line with no hit inside the span is taken as a continuation of the
                        // field above, such as a wrapped recipient list, and inherits its type.
                        case 0:
                        {
                            var textNodeLine = plainTextTree.RootNode.DescendantNodes.Single(n => (n as TextNode).LineIndexInSource == act) as TextNode;
                            textNodeLine.ContentType = prevType;
                            textNodeLine.SubMailNumber = threadCount;
                            break;
                        }
                        case 1:
                        {
                            var textNodeLine = plainTextTree.RootNode.DescendantNodes.Single(n => (n as TextNode).LineIndexInSource == act) as TextNode;
                            // The position is read before the node is removed, so the replacement
                            // nodes are inserted at the same place in the tree.
                            int indexInTree = plainTextTree.RootNode.DescendantNodes.IndexOf(textNodeLine);
                            textNodeLine.ContentType = lineFound[0].Type;
                            prevType = textNodeLine.ContentType;
                            textNodeLine.SubMailNumber = threadCount;
                            // Field types that carry a field name are split further into name and
                            // value parts by handlePhrases.
                            if (textNodeLine.ContentType.SubHeaderElementWithFieldName())
                            {
                                plainTextTree.RootNode.DescendantNodes.Remove(textNodeLine);
                                List<TextNode> twoOrThreeNodes = handlePhrases(textNodeLine);
                                //If we handle subject field
                                if (textNodeLine.ContentType == ContentType.SubMailSubject)
                                {
                                    twoOrThreeNodes = handleSubjectAbbreviations(twoOrThreeNodes);
                                }
                                plainTextTree.RootNode.DescendantNodes.InsertRange(indexInTree, twoOrThreeNodes);
                            }
                            break;
                        }
                        // Several fields matched on one line. The line is cut into one node per
                        // hit: each piece runs from one hit's start to the next hit's start, and
                        // the last piece runs to the line end.
                        default:
                        {
                            var textNodeLine = plainTextTree.RootNode.DescendantNodes.Single(n => (n as TextNode).LineIndexInSource == act) as TextNode;
                            int indexInTree = plainTextTree.RootNode.DescendantNodes.IndexOf(textNodeLine);

                            plainTextTree.RootNode.DescendantNodes.Remove(textNodeLine);

                            List<TextNode> twoOrMoreNodes = new List<TextNode>();
                            // lineFound is ordered by start offset in the line. Slice lengths are
                            // differences of start offsets taken in that order.
                            lineFound = lineFound.OrderBy(lh => lh.StartIndexInLine).ToList();
                            HeaderScanInfo prevInfo = lineFound[0];
                            int modulusIndex = 0;
                            int lenHeader = 0;
                            string newValue = null;
                            for (modulusIndex = 1; modulusIndex < lineFound.Count; modulusIndex++)
                            {
                                HeaderScanInfo currentInfo = lineFound[modulusIndex];
                                lenHeader = currentInfo.StartIndexInLine - prevInfo.StartIndexInLine;
                                newValue = textNodeLine.Value.Substring(prevInfo.StartIndexInLine, lenHeader);
                                TextNode node = new TextNode()
                                {
                                    ParentNode = textNodeLine.ParentNode,
                                    State = textNodeLine.State,
                                    BeginningIndex = textNodeLine.BeginningIndex + prevInfo.StartIndexInLine,
                                    EndingIndex = textNodeLine.BeginningIndex + prevInfo.StartIndexInLine + lenHeader - 1,
                                    Name = $"TextNode{(act + modulusIndex - 1)}",
                                    Value = newValue,
                                    LineIndexInSource = act,
                                    ContentType = lineFound[modulusIndex - 1].Type,
                                    SubMailNumber = threadCount
                                };
                                if (lineFound[modulusIndex - 1].Type.SubHeaderElementWithFieldName())
                                {
                                    List<TextNode> twoOrThreeNodes = handlePhrases(node);
                                    //If we handle subject field
                                    if (lineFound[modulusIndex - 1].Type == ContentType.SubMailSubject)
                                    {
                                        twoOrThreeNodes = handleSubjectAbbreviations(twoOrThreeNodes);
                                    }
                                    twoOrMoreNodes.AddRange(twoOrThreeNodes);
                                }
                                else
                                {
                                    twoOrMoreNodes.Add(node);
                                }
                                prevInfo = currentInfo;
                            }
                            // Drops the two terminator characters from the line span to get the
                            // last slice's text length. Example: BeginningIndex 100, EndingIndex
                            // 121, last hit at offset 12 gives 121 - 2 - 100 - 12 + 1 = 8
                            // characters, offsets 12 to 19.
                            lenHeader = textNodeLine.EndingIndex - 2 - textNodeLine.BeginningIndex - prevInfo.StartIndexInLine + 1;
                            newValue = textNodeLine.Value.Substring(prevInfo.StartIndexInLine, lenHeader);
                            TextNode lastNode = new TextNode()
                            {
                                ParentNode = textNodeLine.ParentNode,
                                State = textNodeLine.State,
                                BeginningIndex = textNodeLine.BeginningIndex + prevInfo.StartIndexInLine,
                                EndingIndex = textNodeLine.EndingIndex,
                                Name = $"TextNode{(act + modulusIndex - 1)}",
                                Value = newValue,
                                LineIndexInSource = act,
                                ContentType = lineFound[modulusIndex - 1].Type,
                                SubMailNumber = threadCount
                            };
                            if (lineFound[modulusIndex - 1].Type.SubHeaderElementWithFieldName())
                            {
                                List<TextNode> twoOrThreeNodes = handlePhrases(lastNode);
                                //If we handle subject field
                                if (lineFound[modulusIndex - 1].Type == ContentType.SubMailSubject)
                                {
                                    twoOrThreeNodes = handleSubjectAbbreviations(twoOrThreeNodes);
                                }
                                twoOrMoreNodes.AddRange(twoOrThreeNodes);
                            }
                            else
                            {
                                twoOrMoreNodes.Add(lastNode);
                            }
                            plainTextTree.RootNode.DescendantNodes.InsertRange(indexInTree, twoOrMoreNodes);
                            // A following no-hit line inherits the type of the last field on this
                            // line.
                            prevType = lastNode.ContentType;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Split the phrase what ist not wrapped in the <paramref name="nodeWithPhrase"/>
        /// </summary>
        /// <param name="nodeWithPhrase">Contains the Phrase in it's content</param>
        /// <returns>If the phrase was found two or three nodes are returned (three if the phrase is not in begin or the end of the content), but if the phrase was not found, the node itself is in the returned List</returns>
        protected virtual List<TextNode> handlePhrases(TextNode nodeWithPhrase, bool isFieldName = true)
        {
            // Splits a node into the text before a configured phrase, the phrase, and the text
            // after it. With isFieldName true the phrase list is the field names; with false it is
            // the reply/forward abbreviation list. If no phrase is found, the node is returned
            // unchanged as the only item.
            ContentType mainType = nodeWithPhrase.ContentType;
            ContentType phraseType = nodeWithPhrase.ContentType.ReturnContentTypeForPhrase(isFieldName);
            string phraseList = nodeWithPhrase.ContentType.ReturnSpecificPhraseList(Configuration, isFieldName);

            PhraseSearchResult phraseIn = nodeWithPhrase.Value.SearchPhrasesInText(phraseList, isFieldName);
            if (!phraseIn.FoundPhrase)
            {
                return new List<TextNode>() { nodeWithPhrase };
            }

            // Before and after nodes keep the field's own type. Only the middle node gets the
            // phrase type.
            TextNode beforePhraseNode = new TextNode()
            {
                ParentNode = nodeWithPhrase.ParentNode,
                State = nodeWithPhrase.State,
                BeginningIndex = nodeWithPhrase.BeginningIndex,
                EndingIndex = nodeWithPhrase.BeginningIndex + phraseIn.BeforePhrase.Length - 1,
                Name = nodeWithPhrase.Name,
                Value = phraseIn.BeforePhrase,
                LineIndexInSource = nodeWithPhrase.LineIndexInSource,
                ContentType = mainType,
                SubMailNumber = threadCount
            };
            TextNode phraseNode = new TextNode()
            {
                ParentNode = nodeWithPhrase.ParentNode,
                State = nodeWithPhrase.State,
                BeginningIndex = beforePhraseNode.EndingIndex + 1,
                EndingIndex = beforePhraseNode.EndingIndex + 1 + phraseIn.PhraseInSubject.Length - 1,
                Name = nodeWithPhrase.Name,
                Value = phraseIn.PhraseInSubject,
                LineIndexInSource = nodeWithPhrase.LineIndexInSource,
                ContentType = phraseType,
                SubMailNumber = threadCount
            };
            TextNode afterPhraseNode = new TextNode()
            {
                ParentNode = nodeWithPhrase.ParentNode,
                State = nodeWithPhrase.State,
                BeginningIndex = phraseNode.EndingIndex + 1,
                EndingIndex = nodeWithPhrase.EndingIndex,
                Name = nodeWithPhrase.Name,
                Value = phraseIn.AfterPhrase,
                LineIndexInSource = nodeWithPhrase.LineIndexInSource,
                ContentType = mainType,
                SubMailNumber = threadCount
            };
            return new List<TextNode>() { beforePhraseNode, phraseNode, afterPhraseNode };
        }

        /// <summary>
        /// Takes the pieces of a subject line and looks for reply/forward abbreviations. A single
        /// subject node is searched whole. After a field-name split, only the one node following
        /// the field name is searched.
        /// </summary>
        protected virtual List<TextNode> handleSubjectAbbreviations(List<TextNode> nodes)
        {
            List<TextNode> returnList = new List<TextNode>();
            if (nodes.Count == 1)
            {
                if (nodes[0].ContentType == ContentType.SubMailSubject)
                {
                    returnList = handlePhrases(nodes[0], false);
                }
                else
                {
                    returnList.Add(nodes[0]);
                }
            }
            else
            {
                // First throws if no node has the subject field-name type. A split list always has
                // that node when handlePhrases was run on a subject line.
                int index = nodes.IndexOf(nodes.First(item => item.ContentType == ContentType.SubMailSubjectFieldName));
                for (int i = 0; i <= index; i++)
                {
                    returnList.Add(nodes[i]);
                }

                if (index < nodes.Count - 1)
                {
                    //At most one node may follow the field name, otherwise the split is not supported here, e.g.: "Subj: Something Subject: Other thing"
                    if (nodes.Count - 1 - index > 1)
                    {
                        // More than one node after the field name cannot be mapped to a single
                        // subject value, so processing stops with an exception.
                        throw new Exception("Unexpected result from subject field name split.");
                    }
                    //index + 1 means now the RE: or Fwd: values, and need to be check if this nodes contains these abbreviations
                    returnList.AddRange(handlePhrases(nodes[index + 1], false));
                }
            }
            return returnList;
        }

        /// <summary>
        /// Set the given <paramref name="node"/> for body element and set the content types
        /// </summary>
        /// <param name="node">The line element in the tree</param>
        /// <param name="indexInSource">The index of the given line in the source file</param>
        protected virtual void attributeTextNodeAsBody(TextNode node, int indexInSource)
        {
            // Lines before any detected header belong to the main message; later ones belong to
            // quoted messages.
            if (threadCount == 0)
            {
                node.ContentType = ContentType.MainBody;
            }
            else
            {
                node.ContentType = ContentType.SubMailBody;
            }
            node.LineIndexInSource = indexInSource;
            node.SubMailNumber = threadCount;
        }

        /// <summary>
        /// Find the header in the actual<see cref="actualMessageLinesWindow"/> Queue by the configuration
        /// </summary>
        /// <returns>Every information about the finded header</returns>
        private List<HeaderScanInfo> scanWindowForHeader()
        {
            List<HeaderScanInfo> lineHitInfos;
            switch (Configuration.ThreadSplittingMode)
            {
                case SplittingMode.Both:
                {
                    //Because "Both" return with the "Consecutive lines" in case if it found, the detected result of that is placed on the upper position,
                    //or the result of the Regex in case if the consecutive lines found headers with wrong positions (for example, lower position than the result in case if it was on a proper place)
                    lineHitInfos = FindHeaderByConsecutiveLines();
                    // Without a consecutive-lines hit this is -1, and without a regex hit that
                    // value is int.MaxValue. Example: no regex hit lets any valid consecutive hit
                    // win the comparison.
                    int firstLineOfHeaderUsingConsecutive = lineHitInfos.Where(lineHit => lineHit.LineIndex != -1).Select(lh => (int?)lh.LineIndex).Min() ?? -1;

                    List<HeaderScanInfo> lineHitInfosRegex = FindHeaderByRegexExpression();
                    int firstLineOfHeaderUsingRegex = lineHitInfosRegex.Where(lineHit => lineHit.LineIndex != -1).Select(lh => (int?)lh.LineIndex).Min() ?? int.MaxValue;

                    //If we found a header, and if the mandatory number is zero or the mandatory number is same or larger than the found mandatory fields
                    //and if the result of the consecutive lines found the first header position before than the regex
                    if (lineHitInfos.Count(h => h.LineIndex != -1) > 0 && (MandatoryFieldCount == 0 || foundMandatoryFieldCount >= MandatoryFieldCount) && firstLineOfHeaderUsingConsecutive <= firstLineOfHeaderUsingRegex)
                    {
                        // The flag tells attributeLinesAsHeader whether hits carry per-field
                        // types.
                        newHitIsByConsecutiveLines = true;
                        return lineHitInfos;
                    }
                    newHitIsByConsecutiveLines = false;
                    return lineHitInfosRegex;
                }
                case SplittingMode.ConsecutiveLines:
                {
                    lineHitInfos = FindHeaderByConsecutiveLines();
                    newHitIsByConsecutiveLines = true;
                    // foundMandatoryFieldCount was set by FindHeaderByConsecutiveLines on this
                    // same window.
                    if (lineHitInfos.Count(h => h.LineIndex != -1) > 0 && (MandatoryFieldCount == 0 || foundMandatoryFieldCount >= MandatoryFieldCount))
                    {
                        return lineHitInfos;
                    }
                    //Clear found headers
                    foreach (var item in lineHitInfos)
                    {
                        item.LineIndex = -1;
                    }
                    return lineHitInfos;
                }
                case SplittingMode.Regex:
                {
                    lineHitInfos = FindHeaderByRegexExpression();
                    newHitIsByConsecutiveLines = false;
                    return lineHitInfos;
                }
                default:
                    throw new NotImplementedException("This splitting mode is not implemented!");
            }
        }

        /// <summary>
        /// Find the header using a <see cref="Configuration.RegexExpression"/> in the actual<see cref="actualMessageLinesWindow"/> Queue
        /// </summary>
        /// <returns>The finded header's all information (detected with the Regex)</returns>
        private List<HeaderScanInfo> FindHeaderByRegexExpression()
        {
            List<HeaderScanInfo> hitInfos = new List<HeaderScanInfo>();
            // The regex mode yields a single entry, the first matching line, typed as a generic
            // header.
            hitInfos.Add(getHitInfo(Configuration.RegexExpression, actualMessageLinesWindow.ToList(), ContentType.SubmailOtherHeader));
            return hitInfos;
        }

        /// <summary>
        /// Find the header using the consecutive lines configuration in the actual<see cref="actualMessageLinesWindow"/> Queue
        /// </summary>
        /// <returns>The finded header's all information</returns>
        private List<HeaderScanInfo> FindHeaderByConsecutiveLines()
        {
            List<string> actualMessageLines = actualMessageLinesWindow.ToList();
            List <HeaderScanInfo> hitInfo = new List<HeaderScanInfo>();
            // Each configured prefix list becomes one alternation pattern. Every field type gets
            // exactly one entry, so CountFoundMandatoryFields can use Single per type.
            hitInfo.Add(getHitInfo(convertPrefixToRegex(Configuration.From), actualMessageLines, ContentType.SubMailFrom));
            hitInfo.Add(getHitInfo(convertPrefixToRegex(Configuration.Sent), actualMessageLines, ContentType.SubMailSent));
            hitInfo.Add(getHitInfo(convertPrefixToRegex(Configuration.To), actualMessageLines, ContentType.SubMailTo));
            hitInfo.Add(getHitInfo(convertPrefixToRegex(Configuration.Cc), actualMessageLines, ContentType.SubMailCc));
            hitInfo.Add(getHitInfo(convertPrefixToRegex(Configuration.BCC), actualMessageLines, ContentType.SubMailBcc));
            hitInfo.Add(getHitInfo(convertPrefixToRegex(Configuration.Subject), actualMessageLines, ContentType.SubMailSubject));
            CountFoundMandatoryFields(hitInfo);
            return hitInfo;
        }

        /// <summary>
        /// Set the found index of the given <paramref name="prefix"/>
        /// </summary>
        /// <param name="prefix">The actual prefix</param>
        /// <param name="actualMessageLines">The actual window of the <see cref="messageLines"/> array</param>
        /// <param name="type">The type of the current prefix</param>
        /// <returns>Prefix's information classed by <see cref="HeaderScanInfo"/></returns>
        private HeaderScanInfo getHitInfo(string prefix, List<string> actualMessageLines, ContentType type)
        {
            int LineIndex = -1;
            int StartIndexInLine = -1;
            LineIndex = FindPrefixInLines(actualMessageLines, prefix);
            if (LineIndex != -1)
            {
                StartIndexInLine = FindPrefixIndexInLine(actualMessageLines[LineIndex], prefix);
                // Converts the window-relative index into a source line index. Example: window
                // starting at line 10 with a hit at position 2 gives 12.
                LineIndex = LineIndex + actuallyLastLineInQueue;
            }
            HeaderScanInfo hitInfo = new HeaderScanInfo()
            {
                LineIndex = LineIndex,
                Type = type,
                StartIndexInLine = StartIndexInLine
            };
            return hitInfo;
        }

        /// <summary>
        /// Set the <see cref="foundMandatoryFieldCount"/> to the finded mandatory fields count
        /// </summary>
        /// <param name="hitInfo"><see cref="HeaderScanInfo"/>s which contains the result of the scanning</param>
        private void CountFoundMandatoryFields(List<HeaderScanInfo> hitInfo)
        {
            // Reset on every scan, so the value always reflects the latest window only.
            foundMandatoryFieldCount = 0;

            if (Configuration.FromIsMandatory && hitInfo.Single(info => info.Type == ContentType.SubMailFrom).LineIndex != -1)
            {
                foundMandatoryFieldCount++;
            }
            if (Configuration.SentIsMandatory && hitInfo.Single(info => info.Type == ContentType.SubMailSent).LineIndex != -1)
            {
                foundMandatoryFieldCount++;
            }
            if (Configuration.ToIsMandatory && hitInfo.Single(info => info.Type == ContentType.SubMailTo).LineIndex != -1)
            {
                foundMandatoryFieldCount++;
            }
            if (Configuration.CcIsMandatory && hitInfo.Single(info => info.Type == ContentType.SubMailCc).LineIndex != -1)
            {
                foundMandatoryFieldCount++;
            }
            if (Configuration.BCCIsMandatory && hitInfo.Single(info => info.Type == ContentType.SubMailBcc).LineIndex != -1)
            {
                foundMandatoryFieldCount++;
            }
            if (Configuration.SubjectIsMandatory && hitInfo.Single(info => info.Type == ContentType.SubMailSubject).LineIndex != -1)
            {
                foundMandatoryFieldCount++;
            }
        }

        #region String helpers

        /// <summary>
        /// Find the index of the first element that matches a given regexPrefix between the given <paramref name="list"/> param
        /// </summary>
        /// <param name="list">List of lines</param>
        /// <param name="prefix">RegexString with which we want to search the line index</param>
        /// <returns>The found line index or -1 if couldn't find any</returns>
        private int FindPrefixInLines(List<string> list, string prefix)
        {
            // An empty pattern comes from an empty prefix setting. It would match every line, so
            // it is treated as "field disabled" instead.
            if (prefix == string.Empty)
                return -1;

            // A new Regex is built per call. The pattern is applied with default options, so
            // matching is case-sensitive and may hit anywhere in the line.
            Regex prefixRegex = new Regex(prefix);
            int indexOfFindedPrefix = list.FindIndex(l => prefixRegex.Match(l).Success);
            return indexOfFindedPrefix;
        }

        /// <summary>
        /// Find the index of the first element that matches a given regexPrefix between the given <paramref name="line"/> param
        /// </summary>
        /// <param name="line"></param>
        /// <param name="prefix"></param>
        /// <returns>The found index or -1 if couldn't find any</returns>
        private int FindPrefixIndexInLine(string line, string prefix)
        {
            if (prefix == string.Empty)
                return -1;

            Regex prefixRegex = new Regex(prefix);
            Match match = prefixRegex.Match(line);
            // Called only for a line already known to match, so Index is the offset of the first
            // match.
            return match.Index;
        }

        /// <summary>
        /// Convert the From: E-mail body/header lines into a Regex string
        /// </summary>
        /// <param name="prefixes">Similar headers divided by ;</param>
        /// <returns>Prefixes converted into a regex string</returns>
        private string convertPrefixToRegex(string prefixes)
        {
            // Prefixes are separated by ';'. Empty and whitespace-only entries are dropped, each
            // entry gets a trailing ':' if missing, and entries are joined with '|'. Example:
            // "C;Cc" becomes "Cc:|C:". The text is inserted unescaped, so regex metacharacters in
            // a prefix act as regex syntax.
            string[] params1 = prefixes.Split(separator: new string[] { ";" }, options: StringSplitOptions.None);
            //If the prefix is contains in its own end (for example, "C:" instead of "Cc:" where the C exists in prefix), that way the results was not as we want,
            //because the prefix order in params1 list is depends on the user input and the user can put the shorter parameter before the longer.
            //And the user did not want to modify the parameters order (because the conversion was not complete).
            List<string> orderedParams1 = params1.Where(l => !String.IsNullOrWhiteSpace(l)).OrderByDescending(l => l.Length).ToList();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < orderedParams1.Count; i++)
            {
                string item = orderedParams1[i];
                sb.Append(item);
                if (!item.EndsWith(":"))
                {
                    sb.Append(":");
                }
                if (i < orderedParams1.Count - 1)
                {
                    sb.Append("|");
                }
            }
            return sb.ToString();
        }
        #endregion

        #region Reading Header Lines

        /// <summary>
        /// Set the <see cref="actualMessageLinesWindow"/> to the next lines after the finded header
        /// </summary>
        /// <param name="index">The actual array index</param>
        /// <param name="lastLineOfHeader">The last line, which the header was found</param>
        /// <returns>The last element index in <see cref="actualMessageLinesWindow"/>. If there aren't enough elements left in the original array,
        /// the returned index equals with the last line of the header.</returns>
        private int setQueueToNextLines(int index, int lastLineOfHeader)
        {
            //Clear the actually watching variable
            actualMessageLinesWindow.Clear();

            //Because we dont want to include the last line of header (for optic reasons)
            int firstLineAfterHeader = lastLineOfHeader + 1;

            //If we have a place to set the next lines
            if (messageLines.Length > firstLineAfterHeader)
            {
                // Clamped so the refill never reads past the last line.
                int availableLines = LineCountToWatchNext(messageLines, firstLineAfterHeader);
                // The new act is the absolute index of the last line of the refilled window.
                // Example: header ending at 20 with 5 lines available gives 25, and the window
                // covers lines 21 to 25.
                index = lastLineOfHeader + availableLines;
                EnqueueLinesToQueue(actualMessageLinesWindow, messageLines, firstLineAfterHeader, LineCountToWatchNext(messageLines, firstLineAfterHeader));
                // The refilled window starts right after the header, and hits from the next scan
                // are offset from here.
                actuallyLastLineInQueue = firstLineAfterHeader;
            }

            return index;
        }

        /// <summary>
        /// Add lines to an existing <paramref name="queue"/> from the given <paramref name="sourceLines"/> if the the queue amount is larger than 0
        /// </summary>
        /// <param name="queue"><see cref="Queue{String}"/> which the items are added and must be exists before the call</param>
        /// <param name="sourceLines">Source lines</param>
        /// <param name="startIndex">Start index in <paramref name="sourceLines"/></param>
        /// <param name="amount">Number of elements which should be added to the <paramref name="queue"/></param>
        /// <returns>The real <paramref name="amount"/></returns>
        private int EnqueueLinesToQueue(Queue<string> queue, string[] sourceLines, int startIndex, int amount)
        {
            for (int i = startIndex; i < startIndex + amount; i++)
            {
                queue.Enqueue(sourceLines[i]);
            }
            return amount;
        }

        /// <summary>
        /// Calculate how many lines do we watch next in the source file
        /// </summary>
        /// <param name="inputArray">Source file lines</param>
        /// <param name="actualLine">The first index in the array which we want to copy to <see cref="actualMessageLinesWindow"/></param>
        /// <returns>Number of how many lines do we watch next</returns>
        private int LineCountToWatchNext(string[] inputArray, int actualLine)
        {
            // Returns ConsecutiveLinesCount, or fewer when the remaining lines are fewer. Example:
            // 3 lines left with a count of 5 gives 3.
            if (Configuration.ConsecutiveLinesCount <= inputArray.Length - actualLine)
            {
                return Configuration.ConsecutiveLinesCount;
            }
            return (inputArray.Length - actualLine);
        }

        /// <summary>
        /// Add lines to the empty <see cref="actualMessageLinesWindow"/> <see cref="Queue{String}"/>
        /// </summary>
        /// <param name="startIndex">First index in the source file</param>
        /// <param name="amount">Number of how many lines do we watch</param>
        /// <returns>The number of the added lines</returns>
        private int EnqueueLinesToQueue(int startIndex, int amount)
        {
            for (int i = startIndex; i < startIndex + amount; i++)
            {
                actualMessageLinesWindow.Enqueue(messageLines[i]);
            }
            return amount;
        }

        /// <summary>
        /// Put the next line after the actual window position, and delete the first element of the window
        /// </summary>
        /// <param name="index">Index of the element which we want to put in the Queue</param>
        private void PutNextLineToQueue(int index)
        {
            // Dequeuing first keeps the window at a constant size while it slides.
            actualMessageLinesWindow.Dequeue();
            actualMessageLinesWindow.Enqueue(messageLines[index]);
        }
        #endregion
    }
}
