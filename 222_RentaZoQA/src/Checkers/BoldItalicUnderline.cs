/*
 * Compares bold, italic and underline between a unit's source and target segments and records
 * warnings when they disagree. ProcessSegment first works out, for each style and each segment,
 * whether the style appears on any text character and whether it appears on every text character.
 * It then runs four independent checks: a uniformly formatted source against the target, styles
 * missing from the target of a mixed source, extra styles in a mixed target, and a uniformly
 * formatted target against the source. The static helpers skip marker characters, so tags never
 * affect the outcome. Because the checks are independent, one unit can collect several warnings.
 */
using RentaZo.QAInterfaces;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.QA.Checkers
{
    /// <summary>
    /// Handles "Bold, Italic, Underline" checking type.
    /// </summary>
    internal class BoldItalicUnderline : QACheckerBase
    {
        /// <summary>
        /// Registers the four problem codes this checker can raise, each with a default severity
        /// that can be changed.
        /// </summary>
        public BoldItalicUnderline(ProblemNameRegistry reg)
            : base()
        {
            reg.Add(131,               QADefaultSeverity.Warning_CanChange);
            reg.Add(132,    QADefaultSeverity.Warning_CanChange);
            reg.Add(133,               QADefaultSeverity.Warning_CanChange);
            reg.Add(134,    QADefaultSeverity.Warning_CanChange);
        }

        public override bool Enabled(QAConfigurations qaConfig)
        {
            return qaConfig.CheckBoldItalicUnderline;
        }

        public override void ProcessSegment(CheckableUnit unit, QAEnvironment ie, ErrorWarningRecorder ewr)
        {
            // Variable declarations
            QAConfigurations Config = ie.Config;
            Segment source = unit.Source;
            Segment target = unit.Target;

            // Nothing is checked when the option is off or the target has no text, so the style
            // flags below are only computed for targets with text.
            if (false == Config.CheckBoldItalicUnderline ||
                target.FinalView.IsEmptyText)
            {
                return;
            }

            // Bools of whether the actual text contains any of the formattings
            bool srcBold = BoldItalicUnderline.containsFormatting(source, CharFormatType.Bold);
            bool srcIt   = BoldItalicUnderline.containsFormatting(source, CharFormatType.Italics);
            bool srcUl   = BoldItalicUnderline.containsFormatting(source, CharFormatType.Underline);

            // The trgnU* flags are true when the target does not carry the style on every text
            // character, or is null or empty. They decide which styles are named in the
            // uniform-source message. Example: with a fully bold source and only the first target
            // word bold, trgnUB is true, so bold is listed.
            bool trgnUB = !BoldItalicUnderline.containsUniformFormatting(target, CharFormatType.Bold);
            bool trgnUI = !BoldItalicUnderline.containsUniformFormatting(target, CharFormatType.Italics);
            bool trgnUU = !BoldItalicUnderline.containsUniformFormatting(target, CharFormatType.Underline);

            // Mirror flags for the source, used only by the uniform-target check at the end.
            bool srcnUB = !BoldItalicUnderline.containsUniformFormatting(source, CharFormatType.Bold);
            bool srcnUI = !BoldItalicUnderline.containsUniformFormatting(source, CharFormatType.Italics);
            bool srcnUU = !BoldItalicUnderline.containsUniformFormatting(source, CharFormatType.Underline);

            bool trgBold = BoldItalicUnderline.containsFormatting(target, CharFormatType.Bold);
            bool trgIt   = BoldItalicUnderline.containsFormatting(target, CharFormatType.Italics);
            bool trgUl   = BoldItalicUnderline.containsFormatting(target, CharFormatType.Underline);


            // Checking source
            #region Source checking
            // Checking segment-too, source
            if (BoldItalicUnderline.containsAnyFormatting(source))
            {
                // Source is uniform
                if (BoldItalicUnderline.isUniformFormatting(source))
                {
                    // A uniformly formatted source, such as an all-italic segment, warns when the
                    // target is mixed or has a different set of styles present anywhere.
                    if (!BoldItalicUnderline.isUniformFormatting(target) ||
                        srcBold != trgBold || srcIt != trgIt || srcUl != trgUl)
                    {
                        // Lists only the styles the source applies throughout but the target does
                        // not, joined with "; ". It can end up empty, for example when the only
                        // difference is that the target adds bold the source lacks. The warning is
                        // still recorded with the empty text.
                        string userInfo = "";
                        if (trgnUB && srcBold)
                            userInfo += RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Bold");
                        if (trgnUI && srcIt)
                        {
                            if (userInfo.Length > 0)
                                userInfo += "; ";
                            userInfo += RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Italics");
                        }
                        if (trgnUU && srcUl)
                        {
                            if (userInfo.Length > 0)
                                userInfo += "; ";
                            userInfo += RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Underline");
                        }

                        ewr.Add(133,
                            3, new string[] { userInfo },
                            true, CharIndex.Invalid, 0, 0, false, null, true, false);
                    }
                }
            }

            // Source is not segment-too
            if (BoldItalicUnderline.containsAnyFormatting(source) && !BoldItalicUnderline.isUniformFormatting(source))
            {
                // For a mixed source, each style found somewhere in the source but nowhere in the
                // target is appended, followed by "; ".
                System.Text.StringBuilder usrInfoStrBldr = new System.Text.StringBuilder();

                if (srcBold && !trgBold)
                    usrInfoStrBldr.Append(RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Bold") + "; ");

                if (srcIt && !trgIt)
                    usrInfoStrBldr.Append(RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Italics") + "; ");

                if (srcUl && !trgUl)
                    usrInfoStrBldr.Append(RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Underline") + "; ");

                if (usrInfoStrBldr.Length != 0)
                {
                    // Drops the final "; " separator, so two labels A and B give "A; B". The
                    // Length check above guarantees there is a separator to remove.
                    usrInfoStrBldr.Remove(usrInfoStrBldr.Length - 2, 2);
                    ewr.Add(131,
                        3, new string[] { usrInfoStrBldr.ToString() },
                        true, CharIndex.Invalid, 0, 0, false, null, true, false);
                }
            }

            // Checking target

            // Target is not uniform
            if (BoldItalicUnderline.containsAnyFormatting(target) && !BoldItalicUnderline.isUniformFormatting(target))
            {
                // Mirror of the source check: collects styles present somewhere in a mixed target
                // but nowhere in the source.
                System.Text.StringBuilder usrInfoStrBldr = new System.Text.StringBuilder();

                if (!srcBold && trgBold)
                    usrInfoStrBldr.Append(RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Bold") + "; ");

                if (!srcIt && trgIt)
                    usrInfoStrBldr.Append(RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Italics") + "; ");

                if (!srcUl && trgUl)
                    usrInfoStrBldr.Append(RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Underline") + "; ");

                if (usrInfoStrBldr.Length != 0)
                {
                    usrInfoStrBldr.Remove(usrInfoStrBldr.Length - 2, 2);
                    ewr.Add(132,
                        3, new string[] { usrInfoStrBldr.ToString() },
                        true, CharIndex.Invalid, 0, 0, false, null, true, false);
                }
            }
            #endregion
            #region Target checking

            // Target is segment-too
            if (BoldItalicUnderline.containsAnyFormatting(target) && BoldItalicUnderline.isUniformFormatting(target))
            {
                // Symmetric to the uniform-source check. For an all-bold source and an all-italic
                // target, both that check and this one fire for the same unit.
                if (!BoldItalicUnderline.isUniformFormatting(source) ||
                    srcBold != trgBold || srcIt != trgIt || srcUl != trgUl)
                {
                    // Lists the styles the target has throughout but the source lacks on at least
                    // one text character.
                    string userInfo = "";
                    if (srcnUB && trgBold)
                        userInfo += RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Bold");
                    if (srcnUI && trgIt)
                    {
                        if (userInfo.Length > 0)
                            userInfo += "; ";
                        userInfo += RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Italics");
                    }
                    if (srcnUU && trgUl)
                    {
                        if (userInfo.Length > 0)
                            userInfo += "; ";
                        userInfo += RentaZoResourceManager.Instance.GetQAString("QA.Formatting.Underline");
                    }

                    ewr.Add(134,
                        3, new string[] { userInfo },
                        true, CharIndex.Invalid, 0, 0, false, null, true, false);
                }
            }
            #endregion
        }

        /// <summary>
        /// Segment is segment-too.
        /// </summary>
        private static bool isUniformFormatting(Segment seg)
        {
            // If the Segment is null, then vacously uniformly formatted.
            // rentaZo does the same, see #53821 and earlier discussion.
            if ((seg == null) || (seg.FinalView.Length == 0))
            {
                // A null or empty segment counts as uniform.
                return true;
            }

            // The style flags of the first non-marker character become the reference, and every
            // other non-marker character must match all three. A segment made only of markers
            // keeps all three false, has nothing to compare, and so counts as uniform. So does a
            // segment with no formatting at all.
            bool bold = false, italic = false, underline = false;

            for (int i = 0; i < seg.FinalText.Length; i++)
            {
                if (!seg.FinalView[i].IsMarker)
                {
                    bold = seg.FinalView[i].IsFmtBold;
                    italic = seg.FinalView[i].IsFmtItalic;
                    underline = seg.FinalView[i].IsFmtUnderline;

                    break;
                }
            }

            for (int i = 0; i < seg.FinalText.Length; i++)
            {
                if (!seg.FinalView[i].IsMarker)
                {
                    if (seg.FinalView[i].IsFmtBold != bold)
                        return false;
                    if (seg.FinalView[i].IsFmtItalic != italic)
                        return false;
                    if (seg.FinalView[i].IsFmtUnderline != underline)
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true as soon as one non-marker character has the requested style. It returns
        /// false when no character does, including for an empty segment.
        /// </summary>
        private static bool containsFormatting(Segment seg, CharFormatType formattingToCheck)
        {
            for (int i = 0; i < seg.FinalText.Length; i++)
            {
                if (!seg.FinalView[i].IsMarker)
                {
                    if (formattingToCheck == CharFormatType.Bold)
                    {
                        if (seg.FinalView[i].IsFmtBold)
                            return true;
                    }
                    else if (formattingToCheck == CharFormatType.Italics)
                    {
                        if (seg.FinalView[i].IsFmtItalic)
                            return true;
                    }
                    else if (formattingToCheck == CharFormatType.Underline)
                    {
                        if (seg.FinalView[i].IsFmtUnderline)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan as containsFormatting, but any of the three styles counts. A null or empty
        /// segment gives false.
        /// </summary>
        private static bool containsAnyFormatting(Segment seg)
        {
            if ((seg == null) || (seg.FinalView.Length == 0))
            {
                return false;
            }

            for (int i = 0; i < seg.FinalText.Length; i++)
            {
                if (!seg.FinalView[i].IsMarker)
                {
                    if (seg.FinalView[i].IsFmtBold)
                        return true;
                    if (seg.FinalView[i].IsFmtItalic)
                        return true;
                    if (seg.FinalView[i].IsFmtUnderline)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when every non-marker character has the requested style. Null or empty gives
        /// false, while a segment of markers only passes the loop and gives true.
        /// </summary>
        private static bool containsUniformFormatting(Segment seg, CharFormatType formattingToCheck)
        {
            if ((seg == null) || (seg.FinalView.Length == 0))
            {
                return false;
            }

            for (int i = 0; i < seg.FinalText.Length; i++)
            {
                if (!seg.FinalView[i].IsMarker)
                {
                    if (formattingToCheck == CharFormatType.Bold)
                    {
                        if (!seg.FinalView[i].IsFmtBold)
                            return false;
                    }
                    else if (formattingToCheck == CharFormatType.Italics)
                    {
                        if (!seg.FinalView[i].IsFmtItalic)
                            return false;
                    }
                    else if (formattingToCheck == CharFormatType.Underline)
                    {
                        if (!seg.FinalView[i].IsFmtUnderline)
                            return false;
                    }
                }
            }

            return true;
        }

        private enum CharFormatType
        {
            Bold,
            Italics,
            Underline
        }
    }
}
