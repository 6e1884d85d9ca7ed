/*
 * Checks the spacing around configured symbols in the target text and builds a suggested corrected
 * copy of the target for the warnings to show. On each call, the language's spacing options are
 * loaded into four symbol lists: space required before, space required after, space not allowed
 * before, and space not allowed after. Two passes then scan neighbouring character pairs, each
 * with its own rules. Every violation adds a warning and calls correctSegment, which applies all
 * four rules to a clone stored in the target's autoCorrection. That corrected text goes into the
 * warning's long description, and the offending two-character pair is attached to the warning.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.Common;
using System.Reflection;
using RentaZo.TranslationEnvironment;
using RentaZo.Common.Interfaces;

namespace RentaZo.QA
{
    class QASpaceSymbolsChecker : QACheckerBase
    {
        /// <summary>
        /// These four lists are instance state shared by ProcessSegment and correctSegment.
        /// ProcessSegment refills them on every call, and correctSegment reads whatever they hold.
        /// </summary>
        List<char> requiredBefore = new List<char>();
        List<char> requiredAfter = new List<char>();
        List<char> notAllowedBefore = new List<char>();
        List<char> notAllowedAfter = new List<char>();

        public QASpaceSymbolsChecker(int providerId)
            : base(providerId)
        {
        }

        public override bool Enabled
        {
            get
            {
                return QAModule.QAConfiguration != null && QAModule.QAConfiguration.TargetLangOptions.CheckForSpacesAroundSymbol;
            }
        }

        public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport)
        {
            if (!QAModule.QAConfiguration.TargetLangOptions.CheckForSpacesAroundSymbol)
                return;

            // The lists must be cleared and refilled before any call to correctSegment. Otherwise
            // the rules would pile up across segments or come from a previous configuration.
            notAllowedAfter.Clear();
            notAllowedBefore.Clear();
            requiredAfter.Clear();
            requiredBefore.Clear();

            foreach (QALanguageSpecificConfiguration.QASpaceSymbol s in QAModule.QAConfiguration.TargetLangOptions.SpacingOption)
            {
                if (s.NotAllowedAfter)
                    notAllowedAfter.Add(s.Symbol);
                if (s.NotAllowedBefore)
                    notAllowedBefore.Add(s.Symbol);
                if (s.RequiredAfter)
                    requiredAfter.Add(s.Symbol);
                if (s.RequiredBefore)
                    requiredBefore.Add(s.Symbol);
            }


            // This pass looks at each character together with the one before it, starting at index
            // 1. The first character is therefore never tested against the "before" rules.
            for (int i = 1; i < ((Segment)target).Text.Length; i++)
            {
                char c = ((Segment)target).Text[i], p = ((Segment)target).Text[i - 1];
                if (requiredBefore.Contains(c))
                {
                    if (!CharType.isWhiteSpace(p))
                    {
                        string msg = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QASpaceSymbolsChecker.Warning1"), c.ToString());
                        // correctSegment must run before the long description is formatted,
                        // because that description reads autoCorrection.Text.
                        correctSegment((Segment)target);
                        string longVersion = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QASpaceSymbolsChecker.LongDescription"), ((Segment)target).autoCorrection.Text);
                        warnings.Add(new SegmentInfo(ProviderId, 10, msg, true, true, ((Segment)target).Id, trDocName, longVersion , string.Concat(p.ToString(),c.ToString())));
                    }
                }
                if (notAllowedBefore.Contains(c) )
                {
                    if ( CharType.isWhiteSpace(p))
                    {
                        string msg = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QASpaceSymbolsChecker.Warning2"), c.ToString());
                        correctSegment((Segment)target);
                        string longVersion = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QASpaceSymbolsChecker.LongDescription"), ((Segment)target).autoCorrection.Text);
                        warnings.Add(new SegmentInfo(ProviderId, 10, msg, true, true, ((Segment)target).Id, trDocName, longVersion, string.Concat(p.ToString(),c.ToString())));
                    }
                }
            }
            // This pass looks at each character together with the one after it, stopping one
            // character early. The last character is therefore never tested against the "after"
            // rules.
            for (int i = 0; i < ((Segment)target).Text.Length - 1; i++)
            {
                char c = ((Segment)target).Text[i];
                char n = ((Segment)target).Text[i + 1];
                if (requiredAfter.Contains(c) )
                {
                    if (!CharType.isWhiteSpace(n))
                    {
                        string msg = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QASpaceSymbolsChecker.Warning3"), c.ToString());
                        correctSegment((Segment)target);
                        string longVersion = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QASpaceSymbolsChecker.LongDescription"), ((Segment)target).autoCorrection.Text);
                        warnings.Add(new SegmentInfo(ProviderId, 10, msg, true, true, ((Segment)target).Id, trDocName, longVersion, string.Concat(c.ToString(),n.ToString())));
                    }
                }
                if (notAllowedAfter.Contains(c) && CharType.isWhiteSpace(n))
                {
                    if (CharType.isWhiteSpace(n))
                    {
                        string msg = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QASpaceSymbolsChecker.Warning4"), c.ToString());
                        correctSegment((Segment)target);
                        string longVersion = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QASpaceSymbolsChecker.LongDescription"), ((Segment)target).autoCorrection.Text);
                        warnings.Add(new SegmentInfo(ProviderId, 10, msg, true, true, ((Segment)target).Id, trDocName, longVersion, string.Concat(c.ToString(), n.ToString())));
                    }
                }
            }

        }

        /// <summary>
        /// This method edits segment.autoCorrection, not the segment itself, and is safe to call
        /// repeatedly. If a correction already exists, it is reprocessed and kept even if nothing
        /// changes. A freshly created clone is kept only if at least one edit was made.
        /// </summary>
        private void correctSegment(Segment segment)
        {
            bool modified = true;
            if (segment.autoCorrection == null)
            {
                segment.autoCorrection = segment.Clone();
                modified = false;
            }
            Segment sgm = segment.autoCorrection;
            for (int i = 1; i < sgm.Text.Length; i++)
            {
                char c = sgm.Text[i], p = sgm.Text[i - 1];
                if (requiredBefore.Count != 0)
                {
                    if (requiredBefore.Contains(c) && !CharType.isWhiteSpace(p))
                    {
                        modified = true;
                        // After the insert, the symbol moves to index i + 1, and the next pass
                        // sees a space before it. For example, with ':' requiring a space before,
                        // "a:b" becomes "a :b" with only one insert.
                        sgm.InsertString(i, " ", false, false, false);
                    }
                }
                if (notAllowedBefore.Count != 0)
                {
                    if (notAllowedBefore.Contains(c) && CharType.isWhiteSpace(p))
                    {
                        modified = true;
                        sgm.RemoveString(i - 1, 1);
                        // Stepping back re-tests the symbol against its new predecessor, which
                        // removes runs of spaces. For example, "a  :" becomes "a :" here; with i =
                        // 1, the next pass sees ':' after ' ' again and produces "a:".
                        i = Math.Max(i - 2, 0);
                    }
                }
            }
            for (int i = 0; i < sgm.Text.Length-1; i++)
            {
                char c = sgm.Text[i], n = sgm.Text[i+1];
                if (requiredAfter.Count != 0)
                {
                    if (requiredAfter.Contains(c) && !CharType.isWhiteSpace(n))
                    {
                        modified = true;
                        // The inserted space lands at i + 1, so the next pass starts on that space
                        // rather than repeating the symbol.
                        sgm.InsertString(i + 1, " ", false, false, false);
                    }
                }
                if (notAllowedAfter.Count != 0)
                {
                    if (notAllowedAfter.Contains(c) && CharType.isWhiteSpace(n))
                    {
                        modified = true;
                        sgm.RemoveString(i + 1, 1);
                        // Decrementing i keeps the same symbol in place so the loop removes
                        // following spaces one at a time. For example, ";  a" becomes "; a" and
                        // then ";a".
                        i--;
                    }
                }
            }
            // Only a freshly created clone with no edits is discarded. An earlier correction is
            // left as it was.
            if (!modified)
                segment.autoCorrection = null;
        }

    }
}
