using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
    /// <summary>
    /// Index entry class. A container for looking up index entry info from a dictionary.
    /// </summary>
    class IndexEntry
    {
        /// <summary>
        /// The name of the index tag in the TU XML markup
        /// </summary>
        public const string IndexTagName = "idx";
        /// <summary>
        /// id attribute name
        /// </summary>
        public const string IndexAttId = "id";
        /// <summary>
        /// value attribute name
        /// </summary>
        public const string IndexAttVal = "value";
        /// <summary>
        /// replacement attribute name
        /// </summary>
        public const string IndexAttReplacement = "repl";

        /// <summary>
        /// Goes through a list of document paragraphs and fills a dictionary with the index entries it finds. Changes tags in the
        /// paragraphs to simple TU tags.
        /// </summary>
        /// <param name="indexEntries">The dictionary to be filled. Index entries will be added to this dictionary.</param>
        /// <param name="documentParagraphs">The paragraphs to scan.</param>
        internal static void FillEntryListFromParagraphs(Dictionary<string, TransUnitElement> indexEntries, List<TransUnitElement> documentParagraphs)
        {
            foreach (TransUnitElement p in documentParagraphs)
            {
                FillEntryListFromParagraph(p, indexEntries);
            }
        }

        /// <summary>
        /// Goes through one paragraph and fills a dictionary with the index entries it finds. Changes tags 
        /// in the paragraph to simple TU tags.
        /// 
        /// Note that each paragraph may have 0..n (zero to n) index entries.
        /// </summary>
        /// <param name="tue">The paragraph to scan.</param>
        /// <param name="indexEntries">The dictionary to be filled with index entries.</param>
        /// <returns>Always false.</returns>
        private static bool FillEntryListFromParagraph(TransUnitElement tue, Dictionary<string, TransUnitElement> indexEntries)
        {
            // Only a paragraph element is accepted, because the scan treats its children as runs
            // and their children as run content such as instrText.
            if (tue.LocalName != "p") { throw new System.InvalidOperationException(); }

            // Checking index entries starting from the start of the paragraph.

            int instrTextR = 0;
            // Both indexes are set to -1 by the search when the paragraph holds no further XE
            // instruction, which ends the loop below.
            int instrTextChild = 0;

            // What we do here is that find the first "XE" index instruction within a paragraph.
            // (If any.)
            FindFirstIndexInstructionText(tue, ref instrTextR, ref instrTextChild, 0, 0);

            while (instrTextR >= 0)
            {
                // We know that there is an XE instruction.
                // Now the question is: how many elements does this index entry span over?

                int instrTextREnd = 0;
                int instrTextChildEnd = 0;
                // The end search begins at the same instrText that holds the start, so an entry
                // whose closing quote sits in the opening instrText spans just one element.
                FindEndingIndexInstructionText(tue, ref instrTextREnd, ref instrTextChildEnd, instrTextR, instrTextChild);
                // A start with no unescaped closing quote after it leaves the markup unbalanced,
                // so the whole paragraph is rejected rather than partly rewritten.
                if (instrTextREnd < 0) { throw new System.Exception("End of index entry not found."); }

                // Ids are the running count of the dictionary, so entries are numbered "0", "1",
                // "2" in the order found across all paragraphs. If the dictionary already holds a
                // key equal to the count, Add below throws.
                string idxId = indexEntries.Count.ToString();
                // The value and the markup are both read before the removal, because the removal
                // shifts the run and child indexes they rely on.
                string idxValue = GetIndexValue(tue, instrTextR, instrTextChild, instrTextREnd, instrTextChildEnd);

                // This is the short placeholder left in the paragraph; it carries only the value
                // and the id, not the original markup.
                TransUnitElement newElementToIns = new TransUnitElement(IndexTagName /*"idx"*/, null, true, null);
                newElementToIns.AddAttribute(new TransUnitAttribute(IndexAttVal /*"value"*/, null, idxValue));
                newElementToIns.AddAttribute(new TransUnitAttribute(IndexAttId /*"id"*/, null, idxId));
                // The replaced markup is kept as text so the entry can be rebuilt exactly when the
                // placeholder is restored.
                string newRepl = GetXmlString(tue, instrTextR, instrTextChild, instrTextREnd, instrTextChildEnd);

                // Removing the corresponding portion of the markup.
                RemoveTransUnitElementPortion(tue, instrTextR, instrTextChild, instrTextREnd, instrTextChildEnd);

                // And adding our substitution element.
                AddSubstitutionElement(tue, newElementToIns, instrTextR, instrTextChild);

                // A second, separate element goes into the lookup table, because it also carries
                // the original markup in the replacement attribute, which the placeholder must not
                // hold.
                TransUnitElement newWholeIdxEntryElement = new TransUnitElement(IndexTagName /*"idx"*/, null, true, null);
                newWholeIdxEntryElement.AddAttribute(new TransUnitAttribute(IndexAttVal /*"value"*/, null, idxValue));
                newWholeIdxEntryElement.AddAttribute(new TransUnitAttribute(IndexAttId /*"id"*/, null, idxId));
                newWholeIdxEntryElement.AddAttribute(new TransUnitAttribute(IndexAttReplacement, null, newRepl));

                indexEntries.Add(idxId, newWholeIdxEntryElement);

                // The search resumes just after the substitution element; a result
                // of -1 ends the loop.
                FindFirstIndexInstructionText(tue, ref instrTextR, ref instrTextChild, instrTextR, instrTextChild + 1);
            }

            // The result is always false and callers ignore it.
            return false;
        }

        /// <summary>
        /// Adds a TU element that is/stands in place of the index entry in the TU markup.
        /// </summary>
        /// <param name="tue">The paragraph.</param>
        /// <param name="rep">The replacement element.</param>
        /// <param name="instrTextRStart">Paragraph child index.</param>
        /// <param name="instrTextChildStart">Index entry child index.</param>
        private static void AddSubstitutionElement(TransUnitElement tue, TransUnitElement rep, int instrTextRStart, int instrTextChildStart)
        {
            ((TransUnitElement)tue.Childs[instrTextRStart]).
                Childs.Insert(instrTextChildStart, rep);
        }

        /// <summary>
        /// Removes a portion of the TU markup.
        /// </summary>
        /// <param name="tue">The paragraph from which the portion will be removed.</param>
        /// <param name="instrTextRStart">Run index of the start of the index entry.</param>
        /// <param name="instrTextChildStart">Child index of the start of the index entry.</param>
        /// <param name="instrTextREnd">Run index of the end of the index entry.</param>
        /// <param name="instrTextChildEnd">Child index of the end of the index entry.</param>
        private static void RemoveTransUnitElementPortion(TransUnitElement tue, int instrTextRStart, int instrTextChildStart, int instrTextREnd, int instrTextChildEnd)
        {
            // When the entry spans several runs, the pieces are removed from the back forward, so
            // each removal leaves the indexes still to be used unchanged.
            if (instrTextRStart != instrTextREnd)
            {
                // In the end run, everything up to and including the end element goes, which also
                // removes any run properties at the start of that run.
                for (int i = instrTextChildEnd; i >= 0; i--)
                {
                    ((TransUnitElement)tue.Childs[instrTextREnd]).
                        Childs.RemoveAt(i);
                }
                // Whole runs strictly between the start and the end are dropped. For example, with
                // start run 2 and end run 5, runs 4 and 3 go, and the old run 5 becomes run 3.
                for (int i = instrTextREnd - 1; i > instrTextRStart; i--)
                {
                    tue.Childs.RemoveAt(i);
                }

                // In the start run, everything from the start element to the run's end goes.
                for (int i = ((TransUnitElement)tue.Childs[instrTextRStart]).
                         Childs.Count - 1; i >= instrTextChildStart; i--)
                {
                    ((TransUnitElement)tue.Childs[instrTextRStart]).
                        Childs.RemoveAt(i);
                }

                // What remains of the end run, now directly after the start run, is appended to
                // the start run, so the text around the entry ends up in a single run with the
                // start run's formatting.
                for (int i = 0; i < ((TransUnitElement)tue.Childs[instrTextRStart + 1]).Childs.Count; i++)
                {
                    ((TransUnitElement)tue.Childs[instrTextRStart]).
                        Childs.Add(((TransUnitElement)tue.Childs[instrTextRStart + 1]).Childs[i]);
                }
                // The emptied end run is dropped, so after the merge the paragraph has one run
                // where the entry began.
                tue.Childs.RemoveAt(instrTextRStart + 1);
            }
            else
            {
                // Within a single run the range is removed backwards, so each index still points
                // at the intended child.
                for (int i = instrTextChildEnd; i >= instrTextChildStart; i--)
                {
                    ((TransUnitElement)tue.Childs[instrTextRStart]).
                        Childs.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Creates an XML string from a part of a TU paragraph.
        /// </summary>
        /// <param name="tue">The paragraph.</param>
        /// <param name="instrTextRStart">Run index of the start of the index entry.</param>
        /// <param name="instrTextChildStart">Child index of the start of the index entry.</param>
        /// <param name="instrTextREnd">Run index of the end of the index entry.</param>
        /// <param name="instrTextChildEnd">Child index of the end of the index entry.</param>
        /// <returns>The resulting XML string.</returns>
        private static string GetXmlString(TransUnitElement tue, int instrTextRStart, int instrTextChildStart, int instrTextREnd, int instrTextChildEnd)
        {
            // The result is a fragment that is not well-formed XML on its own: it closes the start
            // run and reopens the end run, matching the cut made by the removal.
            StringBuilder sbIndexXml = new StringBuilder();

            if (instrTextRStart != instrTextREnd)
            {
                for (int i = instrTextChildStart; i < ((TransUnitElement)tue.Childs[instrTextRStart]).Childs.Count; i++)
                {
                    sbIndexXml.Append(((TransUnitElement)tue.Childs[instrTextRStart]).Childs[i].GetXmlValue());
                }

                // This closing tag mirrors the start run being split at the entry.
                sbIndexXml.Append("</" + ((TransUnitElement)tue.Childs[instrTextRStart]).Name + ">");

                for (int i = instrTextRStart + 1; i < instrTextREnd; i++)
                {
                    sbIndexXml.Append(tue.Childs[i].GetXmlValue());
                }

                // Only the opening tag of the end run is kept, up to its first '>', so its
                // attributes are preserved without its content.
                string e_part = tue.Childs[instrTextREnd].GetXmlValue();
                sbIndexXml.Append(e_part.Substring(0, e_part.IndexOf('>') + 1));

                // From the end run, the fragment takes only the children up to and including the
                // end element.
                for (int i = 0; i <= instrTextChildEnd; i++)
                {
                    sbIndexXml.Append(((TransUnitElement)tue.Childs[instrTextREnd]).Childs[i].GetXmlValue());
                }
            }
            else
            {
                for (int i = instrTextChildStart; i <= instrTextChildEnd; i++)
                {
                    sbIndexXml.Append(((TransUnitElement)tue.Childs[instrTextRStart]).Childs[i].GetXmlValue());
                }
            }

            return sbIndexXml.ToString();
        }

        /// <summary>
        /// Gets the "idx" value of an index entry.
        /// </summary>
        /// <param name="tue">The paragraph.</param>
        /// <param name="instrTextRStart">Run index of the start of the index entry.</param>
        /// <param name="instrTextChildStart">Child index of the start of the index entry.</param>
        /// <param name="instrTextREnd">Run index of the end of the index entry.</param>
        /// <param name="instrTextChildEnd">Child index of the end of the index entry.</param>
        /// <returns>The value of the index entry.</returns>
        private static string GetIndexValue(TransUnitElement tue, int instrTextRStart, int instrTextChildStart, int instrTextREnd, int instrTextChildEnd)
        {
            // The value is gathered only from instrText text; field characters and other run
            // content in the range are skipped.
            StringBuilder sbIndexValue = new StringBuilder();

            for (int i = instrTextRStart; i <= instrTextREnd; i++)
            {
                if (tue.Childs[i] is TransUnitElement)
                {
                    TransUnitElement tueR = (TransUnitElement)tue.Childs[i];
                    // Only the first run starts at the start child, and only the last run stops at
                    // the end child; runs in between are read whole.
                    for (int j = (i == instrTextRStart ? instrTextChildStart : 0); j <= (i == instrTextREnd ? instrTextChildEnd : tueR.Childs.Count - 1); j++)
                    {
                        if (tueR.Childs[j] is TransUnitElement)
                        {
                            TransUnitElement tueIT = (TransUnitElement)tueR.Childs[j];
                            if (tueIT.LocalName == "instrText")
                            {
                                if (tueIT.Childs.Count > 0 && tueIT.Childs[0] is TransUnitText)
                                {
                                    if (i == instrTextRStart && j == instrTextChildStart)
                                    {
                                        // The text before the XE marker and its opening quote is
                                        // dropped; the marker is five characters long, hence the
                                        // +5.
                                        string startValue = ((TransUnitText)tueIT.Childs[0]).Value.Substring(
                                            ((TransUnitText)tueIT.Childs[0]).Value.IndexOf(" XE \"") + 5
                                            );
                                        // When the same piece also ends the entry, it is cut at its
                                        // last quote as well.
                                        if (i == instrTextREnd && j == instrTextChildEnd)
                                        {
                                            startValue = startValue.Substring(0, startValue.LastIndexOf('"'));
                                        }
                                        sbIndexValue.Append(startValue);
                                    }
                                    else if (i == instrTextREnd && j == instrTextChildEnd)
                                    {
                                        // In the last piece, the text is cut at its last quote,
                                        // which drops the closing quote and any field switches
                                        // after it.
                                        sbIndexValue.Append(((TransUnitText)tueIT.Childs[0]).Value.Substring(
                                            0, 
                                            ((TransUnitText)tueIT.Childs[0]).Value.LastIndexOf('"')
                                            ));
                                    }
                                    else
                                    {
                                        sbIndexValue.Append(((TransUnitText)tueIT.Childs[0]).Value);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return sbIndexValue.ToString();
        }

        /// <summary>
        /// Finds the last part of the index entry instruction text.
        /// </summary>
        /// <param name="tue">The paragraph.</param>
        /// <param name="instrTextREnd">Run index of the end of the index entry.</param>
        /// <param name="instrTextChildEnd">Child index of the end of the index entry.</param>
        /// <param name="instrTextRStart">Run index of the start of the index entry.</param>
        /// <param name="instrTextChildStart">Child index of the start of the index entry.</param>
        private static void FindEndingIndexInstructionText(TransUnitElement tue, ref int instrTextREnd, ref int instrTextChildEnd, int instrTextRStart, int instrTextChildStart)
        {
            // The search runs from the start position to the end of the paragraph and may span
            // several runs.
            for (int i = instrTextRStart; i < tue.Childs.Count; i++)
            {
                if (tue.Childs[i] is TransUnitElement)
                {
                    TransUnitElement tueR = (TransUnitElement)tue.Childs[i];
                    for (int j = (i == instrTextRStart ? instrTextChildStart : 0); j < tueR.Childs.Count; j++)
                    {
                        if (tueR.Childs[j] is TransUnitElement)
                        {
                            TransUnitElement tueInstrText = (TransUnitElement)tueR.Childs[j];
                            if (tueInstrText.LocalName == "instrText")
                            {
                                if (tueInstrText.Childs.Count > 0 && tueInstrText.Childs[0] is TransUnitText)
                                {
                                    string instrTextValue = ((TransUnitText)tueInstrText.Childs[0]).Value;
                                    bool containsEnd = false;
                                    // The XE prefix is stripped first, so the opening quote is not
                                    // mistaken for the closing quote.
                                    if (instrTextValue.IndexOf(" XE \"") >= 0)
                                    {
                                        instrTextValue = instrTextValue.Substring(
                                            instrTextValue.IndexOf(" XE \"") + 5
                                            );
                                    }
                                    // A quote preceded by a backslash is escaped text inside the
                                    // entry and does not end it; a quote in first position has
                                    // nothing before it, so it always counts as the end.
                                    if (instrTextValue.LastIndexOf('"') >= 0)
                                    {
                                        if (instrTextValue.LastIndexOf('"') > 0)
                                        {
                                            if (instrTextValue[instrTextValue.LastIndexOf('"') - 1] != '\\')
                                            {
                                                containsEnd = true;
                                            }
                                        }
                                        else
                                        {
                                            containsEnd = true;
                                        }
                                    }
                                    if (containsEnd)
                                    {
                                        instrTextREnd = i;
                                        instrTextChildEnd = j;
                                        return;
                                    }

                                }
                            }
                        }
                    }
                }
            }
            // -1 in both indexes tells the caller that no end was found.
            instrTextREnd = -1;
            instrTextChildEnd = -1;
        }
        
        /// <summary>
        /// Goes through the paragraph markup and finds the first part of an index instruction text.
        /// </summary>
        private static void FindFirstIndexInstructionText(TransUnitElement tue, ref int instrTextR, ref int instrTextChild, int findFromR, int findFromCh)
        {
            // The first run is scanned from the given child, and every later run is scanned from
            // child 0.
            for (int i = findFromR; i < tue.Childs.Count; i++)
            {
                if (tue.Childs[i] is TransUnitElement)
                {
                    for (int j = (i == findFromR ? findFromCh : 0); j < ((TransUnitElement)tue.Childs[i]).Childs.Count; j++)
                    {
                        if (((TransUnitElement)tue.Childs[i]).Childs[j] is TransUnitElement)
                        {
                            TransUnitElement tueInstrText = (TransUnitElement)((TransUnitElement)tue.Childs[i]).Childs[j];

                            if (tueInstrText.LocalName == "instrText")
                            {
                                if (tueInstrText.Childs.Count > 0 && tueInstrText.Childs[0] is TransUnitText)
                                {
                                    // Only an instrText whose first text child contains the XE
                                    // marker with its opening quote counts as the start of an
                                    // index entry.
                                    if (((TransUnitText)tueInstrText.Childs[0]).Value.Contains(" XE \""))
                                    {
                                        instrTextR = i;
                                        instrTextChild = j;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // -1 in both indexes tells the caller that the paragraph has no further index entry.
            instrTextR = -1;
            instrTextChild = -1;
        }
    }
}
