/*
 * Checks that numbers in translation segments use an expected decimal symbol and digit grouping,
 * and can also check that source and target contain the same numbers. The expected format for each
 * side comes either from the language options or, in a batch, from votes that
 * CollectBatchInformation gathers through parseSegmentForNumberFormat between Init and the first
 * ProcessSegment call. SetUpVariables turns that format into separator strings and anchored
 * regexes. ProcessSegment finds numbers with a loose regex and tries to parse each one with the
 * expected separators; for a number that fails, it adds a warning whose corrected text is built by
 * formatNumber and patched in by autoCorrect. For the mismatch check, findNumbers lists every
 * reading of each side's numbers, and ProcessSegment looks for one reading that agrees across both
 * sides.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using System.Reflection;
using System.Globalization;

namespace RentaZo.QA {

    /// <summary>
    /// Acts as both a per-segment and a batch processor, and keeps all settings and counters in
    /// instance fields that both roles share.
    /// </summary>
    internal class QANumberFormatChecker : QACheckerBase, ISegmentBatchProcessor {
        #region Variables

        #region Regex patterns

        /// <summary>
        /// Building blocks shared by the loose search pattern and the four anchored per-side
        /// patterns that SetUpVariables builds.
        /// </summary>
        private static string numberHeadingMaxThree = "[0-9]{1,3}";
        private static string numberGroupsOfThree = "[0-9][0-9][0-9]";
        private static string numberFraction = "[0-9]+";

        /// <summary>
        /// Loose pattern for any unsigned number: one to three leading digits, any number of
        /// three-digit groups each optionally led by a comma, period or space, and an optional
        /// comma- or period-led fraction. The lookahead keeps a match from ending just before
        /// another digit, so "12345" matches whole: "123" as head fails the lookahead, so the
        /// engine takes "12" as head and "345" as an unseparated group.
        /// </summary>
        private static string allNumberPattern = numberHeadingMaxThree + "([,\\. ]?" + numberGroupsOfThree + ")*([,\\.]" + numberFraction + ")?(?!\\d)";

        #endregion

        /// <summary>
        /// Per-side switches read from the configuration: whether a side is checked at all, and
        /// whether it follows a configured format (true) or one inferred from batch votes (false).
        /// </summary>
        private bool checkSourceSide, checkTargetSide, checkSourceParticularFormat, checkTargetParticularFormat;

        /// <summary>
        /// Batch vote counters for the source. "Less" counters count values from 1000 to 9999 and
        /// "Grater" counters count values of 10000 and above, each split by the grouping seen. The
        /// decimal counters count fractional readings by symbol.
        /// </summary>
        private int sourceLessDigitGroupingSpace, sourceLessDigitGroupingComma, sourceLessDigitGroupingPeriod, sourceLessDigitGroupingNothing,
                    sourceGraterDigitGroupingSpace, sourceGraterDigitGroupingComma, sourceGraterDigitGroupingPeriod, sourceGraterDigitGroupingNothing,
                    sourceDecimalDelimiterComma, sourceDecimalDelimiterPeriod;

        /// <summary>
        /// Same vote counters for the target side, filled and read in the same way.
        /// </summary>
        private int targetLessDigitGroupingSpace, targetLessDigitGroupingComma, targetLessDigitGroupingPeriod, targetLessDigitGroupingNothing,
                    targetGraterDigitGroupingSpace, targetGraterDigitGroupingComma, targetGraterDigitGroupingPeriod, targetGraterDigitGroupingNothing,
                    targetDecimalDelimiterComma, targetDecimalDelimiterPeriod;

        /// <summary>
        /// Expected symbols in regex-ready form: a period is held as the escaped "\\.", and an
        /// empty grouping string means digits are not grouped.
        /// </summary>
        private string sourceLessDigitGroupingChar = "";
        private string sourceGraterDigitGroupingChar = "";
        private string sourceDecimalDelimiterChar = "";

        private string targetLessDigitGroupingChar = "";
        private string targetGraterDigitGroupingChar = "";
        private string targetDecimalDelimiterChar = "";

        /// <summary>
        /// Anchored pattern texts built from the symbols above, one per side and size band.
        /// </summary>
        private string numberPatternSourceLess, numberPatternSourceGrater, numberPatternTargetLess, numberPatternTargetGrater;

        /// <summary>
        /// True between Init and Finish, when settings are built once from the batch votes instead
        /// of on every call.
        /// </summary>
        private bool batchCheck = false;
        /// <summary>
        /// True once SetUpVariables has built the current settings; ProcessSegment clears it after
        /// each call made outside a batch.
        /// </summary>
        private bool variablesSet = false;

        /// <summary>
        /// Created only inside SetUpVariables, so none of these exist until it has run.
        /// </summary>
        private Regex regexAllNumbers;
        private Regex regexSourceLess, regexSourceGrater, regexTargetLess, regexTargetGrater;

        /// <summary>
        /// Value combinations from findNumbers, each inner list being one reading of every number
        /// in the segment; they exist only during one ProcessSegment call.
        /// </summary>
        private List<List<decimal>> sourceNumbers;
        private List<List<decimal>> targetNumbers;

        #endregion

        /// <summary>
        /// The provider id goes to the base class and is attached, as ProviderId, to every warning
        /// this checker adds.
        /// </summary>
        public QANumberFormatChecker(int providerId)
            : base(providerId) {
        }

        #region ISegmentProcessor Members

        /// <summary>
        /// Enabled only when a configuration exists and requests number-format checks; the other
        /// entry points test the same flag but read the configuration without a null check.
        /// </summary>
        public override bool Enabled {
            get {
                return
                    QAModule.QAConfiguration != null &&
                    QAModule.QAConfiguration.CheckForNumberFormats;
            }
        }

        /// <summary>
        /// Checks one source/target pair. Each number on a checked side is tested against the
        /// expected format and, if it fails, reported with a corrected suggestion. With
        /// mismatched-number checking on, the numbers on the two sides are also compared by value
        /// under every possible reading.
        /// </summary>
        public override void ProcessSegment(ISegment source, ISegment target, ISegmentInfoCollection errors, ISegmentInfoCollection warnings, string trDocName, bool isExport) {
            if (!QAModule.QAConfiguration.CheckForNumberFormats) return;

            // Outside a batch, the settings are rebuilt on every call. Inside a batch, they are
            // built once, on the first call after Init, from the votes collected so far.
            if (!batchCheck || !variablesSet)
                SetUpVariables();

            // Outside a batch, format checking runs only for a side with a configured format. With
            // neither side configured and no mismatch check, there is nothing to report.
            if (!batchCheck &&
                !checkSourceParticularFormat && !checkTargetParticularFormat &&
                !QAModule.QAConfiguration.CheckForMismatchedNumbers) return;
            
            // findNumbers appends to these lists, so they must exist before it is called.
            sourceNumbers = new List<List<decimal>>();
            targetNumbers = new List<List<decimal>>();
            bool numbersSkipped = false;

            // The source numbers are also scanned when only the mismatch check is on, because
            // findNumbers needs them.
            if (checkSourceSide || QAModule.QAConfiguration.CheckForMismatchedNumbers) {
                MatchCollection numbers = regexAllNumbers.Matches(((Segment)source).Text);

                // findNumbers multiplies up to six readings per number. At eight or more numbers
                // on either side, it is not run and the mismatch check is skipped for the whole
                // segment.
                numbersSkipped |= numbers.Count >= 8;
                if (QAModule.QAConfiguration.CheckForMismatchedNumbers && numbers.Count < 8) {
                    findNumbers(numbers, 0, true, new List<decimal>());
                }

                // Every match is visited, but a format check happens only for a checked side that
                // is either in a batch or has a configured format.
                foreach (Match m in numbers) {
                    if (checkSourceSide) {
                        if (batchCheck || checkSourceParticularFormat){
                            bool found = false;
                            decimal num = -1;

                            // A number passes when it parses with the expected decimal symbol and
                            // the grouping for its size band, and the anchored regex accepts its
                            // layout. The < 10000 and >= 10000 tests pick which grouping rule
                            // applies. With comma grouping in both bands and a period decimal,
                            // "12,345.5" parses to 12345.5 in both attempts, but only the second
                            // applies (value >= 10000), where regexSourceGrater accepts it.
                            try {
                                num = parseStringForValueWithGivenPattern(m.ToString(), sourceDecimalDelimiterChar, sourceLessDigitGroupingChar);
                                if (num < 10000 && regexSourceLess.IsMatch(m.ToString()))
                                    found = true;
                            }
                            catch { }

                            try {
                                num = parseStringForValueWithGivenPattern(m.ToString(), sourceDecimalDelimiterChar, sourceGraterDigitGroupingChar);
                                if (num >= 10000 && regexSourceGrater.IsMatch(m.ToString()))
                                    found = true;
                            }
                            catch { }

                            // num keeps the value from whichever attempt parsed last. It stays -1
                            // only if both attempts threw, since the search regex never matches a
                            // minus sign and so no parsed value can be negative.
                            if (!found) {
                                if (num == -1) {
                                    try {
                                        // The fallback uses the first reading in
                                        // parseStringForNumberValue's order. An empty list makes
                                        // the indexer throw, and that match is skipped without a
                                        // warning.
                                        num = parseStringForNumberValue(m.ToString())[0];
                                    }
                                    catch {
                                        continue;
                                    }
                                }

                                string num2;
                                int warningNumber;
                                // Warning 81 is used when the source format is configured and 83
                                // when it was inferred from the batch; both texts are loaded from
                                // this assembly's resources.
                                if (checkSourceParticularFormat) {
                                    num2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QANumberFormatChecker.Warning081");
                                    warningNumber = 81;
                                } else {
                                    num2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QANumberFormatChecker.Warning083");
                                    warningNumber = 83;
                                }
                                // The suggestion is the value rewritten in the expected format. It
                                // is patched into the segment's autoCorrection copy, so the long
                                // description shows that copy with every correction made so far
                                // for this segment.
                                string corrected = formatNumber(num, true);
                                autoCorrect((Segment)source, m.ToString(), corrected);
                                string num3 = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(),
                                            "QANumberFormatChecker.LongDescription"), ((Segment)source).autoCorrection.Text);
                                warnings.Add(new SegmentInfo(ProviderId, warningNumber, (string)num2, true, true, ((Segment)source).Id, trDocName, (string)num3, corrected));
                            }
                        }
                    }
                }
            }

            // Same checks for the target side, using the target settings and warnings 82
            // (configured format) and 84 (inferred format).
            if (checkTargetSide || QAModule.QAConfiguration.CheckForMismatchedNumbers) {
                MatchCollection numbers = regexAllNumbers.Matches(((Segment)target).Text);

                // Either side reaching eight numbers sets the shared flag that disables the
                // mismatch check.
                numbersSkipped |= numbers.Count >= 8;
                if (QAModule.QAConfiguration.CheckForMismatchedNumbers && numbers.Count < 8) {
                    findNumbers(numbers, 0, false, new List<decimal>());
                }

                foreach (Match m in numbers) {
                    if (checkTargetSide) {
                        if (batchCheck || checkTargetParticularFormat) {
                            bool found = false;
                            decimal num = -1;

                            try {
                                num = parseStringForValueWithGivenPattern(m.ToString(), targetDecimalDelimiterChar, targetLessDigitGroupingChar);
                                if (num < 10000 && regexTargetLess.IsMatch(m.ToString()))
                                    found = true;
                            }
                            catch { }

                            try {
                                num = parseStringForValueWithGivenPattern(m.ToString(), targetDecimalDelimiterChar, targetGraterDigitGroupingChar);
                                if (num >= 10000 && regexTargetGrater.IsMatch(m.ToString()))
                                    found = true;
                            }
                            catch { }

                            // Same fallback and correction as on the source side, applied to the
                            // target segment.
                            if (!found) {
                                if (num == -1) {
                                    try {
                                        num = parseStringForNumberValue(m.ToString())[0];
                                    }
                                    catch {
                                        continue;
                                    }
                                }

                                string num2;
    int warningNumber;
                                if (checkTargetParticularFormat) {
                                    num2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QANumberFormatChecker.Warning082");
                                    warningNumber = 82;
                                } else {
                                    num2 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QANumberFormatChecker.Warning084");
                                    warningNumber = 84;
                                }
                                string corrected = formatNumber(num, false);
                                autoCorrect((Segment)target, m.ToString(), corrected);
                                string num3 = string.Format(RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(),
                                            "QANumberFormatChecker.LongDescription"), ((Segment)target).autoCorrection.Text);
                                warnings.Add(new SegmentInfo(ProviderId, warningNumber, (string)num2, true, true, ((Segment)target).Id, trDocName, (string)num3, corrected));
                            }
                        }
                    }
                }
            }

            // Needs both sides fully enumerated and a non-empty target. The check passes when any
            // source list and any target list hold the same values, compared both ways with
            // Contains, so order and repeats are ignored. Source "1234" yields {1234}, and target
            // "1.234" yields {1.234} and {1234}, so they agree and no warning is raised.
            if (QAModule.QAConfiguration.CheckForMismatchedNumbers && !numbersSkipped && !((Segment)target).IsTextEmpty()) {
                // Starts as a mismatch and is cleared by the first agreeing pair.
                bool mismatch = true;

                foreach (List<decimal> sourceNums in sourceNumbers) {
                    foreach (List<decimal> targetNums in targetNumbers) {
                        bool m = true;

                        // Each value of the source list must appear in the target list, and the
                        // next loop checks the reverse.
                        foreach (decimal d in sourceNums) {
                            if (!targetNums.Contains(d)) {
                                m = false;
                                break;
                            }
                        }

                        foreach (decimal d in targetNums) {
                            if (!sourceNums.Contains(d)) {
                                m = false;
                                break;
                            }
                        }

                        if (m) {
                            mismatch = false;
                            break;
                        }
                    }

                    // Stops searching once any agreeing pair has been found.
                    if (!mismatch)
                        break;
                }

                // Warning 85 is raised when no pair agreed. This also happens when either side
                // produced no candidate list at all.
                if (mismatch) {
                    string num85 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "QANumberFormatChecker.Warning085");
                    warnings.Add(new SegmentInfo(ProviderId, 85, (string)num85, true, true, ((Segment)target).Id, trDocName));
                }
            }

            // Outside a batch, clearing the flag forces SetUpVariables to run again on the next
            // call.
            if (!batchCheck)
                variablesSet = false;

            // The lists are dropped so that no candidates carry over to the next segment.
            sourceNumbers.Clear();
            sourceNumbers = null;

            targetNumbers.Clear();
            targetNumbers = null;
        }

        #endregion

        #region ISegmentBatchProcessor Members

        /// <summary>
        /// Feeds the vote counters during a batch. A side with a configured format is skipped
        /// because SetUpVariables ignores its counters. The side flags and regexAllNumbers used
        /// here are the ones left by the latest SetUpVariables call.
        /// </summary>
        public void CollectBatchInformation(ISegment source, ISegment target, string docName) {
            if (!QAModule.QAConfiguration.CheckForNumberFormats) return;
            
            // Only the votes for a side whose format is inferred are collected.
            if (checkSourceSide && !checkSourceParticularFormat)
                parseSegmentForNumberFormat(((Segment)source).Text, true);

            if (checkTargetSide && !checkTargetParticularFormat)
                parseSegmentForNumberFormat(((Segment)target).Text, false);
        }

        /// <summary>
        /// Starts a batch: every counter is zeroed and variablesSet is cleared, so the first
        /// ProcessSegment afterwards derives the inferred formats from the votes collected in
        /// between. Votes added after that first call have no effect on the settings until the next
        /// Init.
        /// </summary>
        public void Init() {
            if (!QAModule.QAConfiguration.CheckForNumberFormats) return;

            sourceLessDigitGroupingSpace = 0;
            sourceLessDigitGroupingComma = 0;
            sourceLessDigitGroupingPeriod = 0;
            sourceLessDigitGroupingNothing = 0;
            sourceGraterDigitGroupingSpace = 0;
            sourceGraterDigitGroupingComma = 0;
            sourceGraterDigitGroupingPeriod = 0;
            sourceGraterDigitGroupingNothing = 0;
            sourceDecimalDelimiterComma = 0;
            sourceDecimalDelimiterPeriod = 0;

            targetLessDigitGroupingSpace = 0;
            targetLessDigitGroupingComma = 0;
            targetLessDigitGroupingPeriod = 0;
            targetLessDigitGroupingNothing = 0;
            targetGraterDigitGroupingSpace = 0;
            targetGraterDigitGroupingComma = 0;
            targetGraterDigitGroupingPeriod = 0;
            targetGraterDigitGroupingNothing = 0;
            targetDecimalDelimiterComma = 0;
            targetDecimalDelimiterPeriod = 0;

            // From here, ProcessSegment reuses one set of settings and also runs format checks for
            // sides without a configured format.
            batchCheck = true;
            variablesSet = false;
        }

        /// <summary>
        /// Ends the batch, so later calls go back to building settings per call; the counters keep
        /// their values until the next Init.
        /// </summary>
        public void Finish() {
            if (!QAModule.QAConfiguration.CheckForNumberFormats) return;

            batchCheck = false;
            variablesSet = false;
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Votes on each way a number could be written. Each reading that parses adds one vote for
        /// its grouping in its size band (1000 to 9999, or 10000 and up; smaller values add
        /// nothing), and the first fractional reading adds one vote for its decimal symbol. "12345"
        /// adds only a Grater "Nothing" vote, because the space, comma and period readings throw
        /// when the separator is missing. "1 234,5" adds a Less space vote and a comma decimal
        /// vote.
        /// </summary>
        private void parseSegmentForNumberFormat(string str, bool source) {
            MatchCollection mc = regexAllNumbers.Matches(str);

            foreach (Match m in mc) {
                string num = m.ToString();

                bool numIsSet = false;
                bool isDecimal = false;

                // The period-decimal, ungrouped reading comes first. A whole result marks the
                // number as settled, so the comma-decimal ungrouped reading, which would give the
                // same integer, is not counted again.
                try {
                    decimal n0 = parseStringForValueWithGivenPattern(num, ".", "");

                    if (source) {
                        if (n0 < 10000) {
                            if (n0 >= 1000)
                                sourceLessDigitGroupingNothing++;
                        } else
                            sourceGraterDigitGroupingNothing++;
                    } else {
                        if (n0 < 10000) {
                            if (n0 >= 1000)
                                targetLessDigitGroupingNothing++;
                        } else
                            targetGraterDigitGroupingNothing++;
                    }
                    
                    if (!isIntNumber(n0)) {
                        if (source)
                            sourceDecimalDelimiterPeriod++;
                        else
                            targetDecimalDelimiterPeriod++;
                        isDecimal = true;
                    } else
                        numIsSet = true;
                }
                catch { }
                // Tried only when the number was not settled above, which means either that
                // reading threw or it gave a fraction.
                if (!numIsSet) {
                    try {
                        decimal n2 = parseStringForValueWithGivenPattern(num, ",", "");
                        
                        if (source) {
                            if (n2 < 10000) {
                                    if (n2 >= 1000)
                                        sourceLessDigitGroupingNothing++;
                            } else
                                sourceGraterDigitGroupingNothing++;
                        } else {
                            if (n2 < 10000) {
                                if (n2 >= 1000)
                                    targetLessDigitGroupingNothing++;
                            } else
                                targetGraterDigitGroupingNothing++;
                        }

                        // The !isDecimal guard lets only the first fractional reading vote for a
                        // decimal symbol.
                        if (!isIntNumber(n2) && !isDecimal) {
                            if (source)
                                sourceDecimalDelimiterComma++;
                            else
                                targetDecimalDelimiterComma++;
                            isDecimal = true;
                        }
                    }
                    catch { }
                }

                // The same skip is used for the space-grouped pair: a whole period/space reading
                // suppresses the comma/space reading.
                numIsSet = false;
                try {
                    decimal n1 = parseStringForValueWithGivenPattern(num, ".", " ");
                    
                    if (source) {
                        if (n1 < 10000) {
                                if (n1 >= 1000)
                                    sourceLessDigitGroupingSpace++;
                        } else
                            sourceGraterDigitGroupingSpace++;
                    } else {
                        if (n1 < 10000) {
                            if (n1 >= 1000)
                                targetLessDigitGroupingSpace++;
                        } else
                            targetGraterDigitGroupingSpace++;
                    }

                    if (!isIntNumber(n1)) {
                        if (!isDecimal) {
                            if (source)
                                sourceDecimalDelimiterPeriod++;
                            else
                                targetDecimalDelimiterPeriod++;
                            isDecimal = true;
                        }
                    } else
                        numIsSet = true;
                }
                catch { }
                if (!numIsSet) {
                    try {
                        decimal n3 = parseStringForValueWithGivenPattern(num, ",", " ");
                        
                        if (source) {
                            if (n3 < 10000) {
                                    if (n3 >= 1000)
                                        sourceLessDigitGroupingSpace++;
                            } else
                                sourceGraterDigitGroupingSpace++;
                        } else {
                            if (n3 < 10000) {
                                if (n3 >= 1000)
                                    targetLessDigitGroupingSpace++;
                            } else
                                targetGraterDigitGroupingSpace++;
                        }

                        if (!isIntNumber(n3) && !isDecimal) {
                            if (source)
                                sourceDecimalDelimiterComma++;
                            else
                                targetDecimalDelimiterComma++;
                            isDecimal = true;
                        }
                    }
                    catch { }
                }

                // The comma-grouped and period-grouped readings are always tried, each paired with
                // the other symbol as its decimal.
                try {
                    decimal n4 = parseStringForValueWithGivenPattern(num, ".", ",");
                    
                    if (source) {
                        if (n4 < 10000) {
                            if (n4 >= 1000)
                                sourceLessDigitGroupingComma++;
                        } else
                            sourceGraterDigitGroupingComma++;
                    } else {
                        if (n4 < 10000) {
                            if (n4 >= 1000)
                                targetLessDigitGroupingComma++;
                        } else
                            targetGraterDigitGroupingComma++;
                    }

                    if (!isIntNumber(n4) && !isDecimal) {
                        if (source)
                            sourceDecimalDelimiterPeriod++;
                        else
                            targetDecimalDelimiterPeriod++;
                        isDecimal = true;
                    }
                }
                catch { }

                try {
                    decimal n5 = parseStringForValueWithGivenPattern(num, ",", ".");
                    
                    if (source) {
                        if (n5 < 10000) {
                            if (n5 >= 1000)
                                sourceLessDigitGroupingPeriod++;
                        } else
                            sourceGraterDigitGroupingPeriod++;
                    } else {
                        if (n5 < 10000) {
                            if (n5 >= 1000)
                                targetLessDigitGroupingPeriod++;
                        } else
                            targetGraterDigitGroupingPeriod++;
                    }

                    if (!isIntNumber(n5) && !isDecimal) {
                        if (source)
                            sourceDecimalDelimiterComma++;
                        else
                            targetDecimalDelimiterComma++;
                        isDecimal = true;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Lists the distinct values a number string can mean under six decimal/grouping
        /// combinations, in a fixed order that the fallback in ProcessSegment relies on: the first
        /// entry is the period-decimal, ungrouped reading when that reading parses. Combinations
        /// that throw are left out, so the list can be empty.
        /// </summary>
        private List<decimal> parseStringForNumberValue(string s) {
            List<decimal> l = new List<decimal>();

            try {
                decimal num = parseStringForValueWithGivenPattern(s, ".", "");
                if (!l.Contains(num))
                    l.Add(num);
            }
            catch { }

            try {
                decimal num = parseStringForValueWithGivenPattern(s, ",", "");
                if (!l.Contains(num))
                    l.Add(num);
            }
            catch { }

            try {
                decimal num = parseStringForValueWithGivenPattern(s, ".", ",");
                if (!l.Contains(num))
                    l.Add(num);
            }
            catch { }

            try {
                decimal num = parseStringForValueWithGivenPattern(s, ",", ".");
                if (!l.Contains(num))
                    l.Add(num);
            }
            catch { }

            try {
                decimal num = parseStringForValueWithGivenPattern(s, ".", " ");
                if (!l.Contains(num))
                    l.Add(num);
            }
            catch { }

            try {
                decimal num = parseStringForValueWithGivenPattern(s, ",", " ");
                if (!l.Contains(num))
                    l.Add(num);
            }
            catch { }

            return l;
        }

        /// <summary>
        /// Builds each side's expected decimal symbol and two grouping strings, either from the
        /// language options or by majority vote over the counters, and then compiles the regexes. A
        /// period is stored as "\\." because these strings are placed directly into the patterns;
        /// the parse and format helpers turn it back into ".".
        /// </summary>
        private void SetUpVariables() {
            checkSourceSide = QAModule.QAConfiguration.CheckForNumberFormatsOnSource;
            checkTargetSide = QAModule.QAConfiguration.CheckForNumberFormatsOnTarget;
            // A side uses a configured format when its language options do not allow non-standard
            // numbering; otherwise its format is inferred from votes.
            checkSourceParticularFormat = !QAModule.QAConfiguration.SourceLangOptions.CheckForNonStandardNumbering;
            checkTargetParticularFormat = !QAModule.QAConfiguration.TargetLangOptions.CheckForNonStandardNumbering;

            if (checkSourceParticularFormat) {
                if (QAModule.QAConfiguration.SourceLangOptions.DigitGroupingForLess ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.comma)
                    sourceLessDigitGroupingChar = ",";
                else if (QAModule.QAConfiguration.SourceLangOptions.DigitGroupingForLess ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.space)
                    sourceLessDigitGroupingChar = " ";
                else if (QAModule.QAConfiguration.SourceLangOptions.DigitGroupingForLess ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.period)
                    sourceLessDigitGroupingChar = "\\.";
                else
                    sourceLessDigitGroupingChar = "";

                if (QAModule.QAConfiguration.SourceLangOptions.DigitGroupingForGrater ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.comma)
                    sourceGraterDigitGroupingChar = ",";
                else if (QAModule.QAConfiguration.SourceLangOptions.DigitGroupingForGrater ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.space)
                    sourceGraterDigitGroupingChar = " ";
                else if (QAModule.QAConfiguration.SourceLangOptions.DigitGroupingForGrater ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.period)
                    sourceGraterDigitGroupingChar = "\\.";
                else
                    sourceGraterDigitGroupingChar = "";

                // Any decimal option other than comma means a period.
                if (QAModule.QAConfiguration.SourceLangOptions.DecimalSymbol ==
                        QALanguageSpecificConfiguration.QANumberDecimalSymbol.comma)
                    sourceDecimalDelimiterChar = ",";
                else
                    sourceDecimalDelimiterChar = "\\.";
            } else {
                // Comma wins the decimal symbol only with strictly more votes; a tie, including no
                // votes at all, gives a period.
                if (sourceDecimalDelimiterComma > sourceDecimalDelimiterPeriod)
                    sourceDecimalDelimiterChar = ",";
                else
                    sourceDecimalDelimiterChar = "\\.";

                // The chosen decimal symbol is left out of the grouping candidates. A grouping
                // wins only with strictly more votes than both of its rivals; otherwise space is
                // chosen, so with every counter at zero both bands group by space.
                if (sourceDecimalDelimiterChar == ",") {
                    if (sourceGraterDigitGroupingNothing > sourceGraterDigitGroupingPeriod &&
                            sourceGraterDigitGroupingNothing > sourceGraterDigitGroupingSpace)
                        sourceGraterDigitGroupingChar = "";
                    else if (sourceGraterDigitGroupingPeriod > sourceGraterDigitGroupingNothing &&
                            sourceGraterDigitGroupingPeriod > sourceGraterDigitGroupingSpace)
                        sourceGraterDigitGroupingChar = "\\.";
                    else
                        sourceGraterDigitGroupingChar = " ";

                    if (sourceLessDigitGroupingNothing > sourceLessDigitGroupingPeriod &&
                            sourceLessDigitGroupingNothing > sourceLessDigitGroupingSpace)
                        sourceLessDigitGroupingChar = "";
                    else if (sourceLessDigitGroupingPeriod > sourceLessDigitGroupingNothing &&
                            sourceLessDigitGroupingPeriod > sourceLessDigitGroupingSpace)
                        sourceLessDigitGroupingChar = "\\.";
                    else
                        sourceLessDigitGroupingChar = " ";
                } else {
                    if (sourceGraterDigitGroupingNothing > sourceGraterDigitGroupingComma &&
                            sourceGraterDigitGroupingNothing > sourceGraterDigitGroupingSpace)
                        sourceGraterDigitGroupingChar = "";
                    else if (sourceGraterDigitGroupingComma > sourceGraterDigitGroupingNothing &&
                            sourceGraterDigitGroupingComma > sourceGraterDigitGroupingSpace)
                        sourceGraterDigitGroupingChar = ",";
                    else
                        sourceGraterDigitGroupingChar = " ";

                    if (sourceLessDigitGroupingNothing > sourceLessDigitGroupingComma &&
                            sourceLessDigitGroupingNothing > sourceLessDigitGroupingSpace)
                        sourceLessDigitGroupingChar = "";
                    else if (sourceLessDigitGroupingComma > sourceLessDigitGroupingNothing &&
                            sourceLessDigitGroupingComma > sourceLessDigitGroupingSpace)
                        sourceLessDigitGroupingChar = ",";
                    else
                        sourceLessDigitGroupingChar = " ";
                }
            }

            // The target side uses the same selection as the source, with the target options and
            // counters.
            if (checkTargetParticularFormat) {
                if (QAModule.QAConfiguration.TargetLangOptions.DigitGroupingForLess ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.comma)
                    targetLessDigitGroupingChar = ",";
                else if (QAModule.QAConfiguration.TargetLangOptions.DigitGroupingForLess ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.space)
                    targetLessDigitGroupingChar = " ";
                else if (QAModule.QAConfiguration.TargetLangOptions.DigitGroupingForLess ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.period)
                    targetLessDigitGroupingChar = "\\.";
                else
                    targetLessDigitGroupingChar = "";

                if (QAModule.QAConfiguration.TargetLangOptions.DigitGroupingForGrater ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.comma)
                    targetGraterDigitGroupingChar = ",";
                else if (QAModule.QAConfiguration.TargetLangOptions.DigitGroupingForGrater ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.space)
                    targetGraterDigitGroupingChar = " ";
                else if (QAModule.QAConfiguration.TargetLangOptions.DigitGroupingForGrater ==
                        QALanguageSpecificConfiguration.QANumberDigitGrouping.period)
                    targetGraterDigitGroupingChar = "\\.";
                else
                    targetGraterDigitGroupingChar = "";

                if (QAModule.QAConfiguration.TargetLangOptions.DecimalSymbol ==
                    QALanguageSpecificConfiguration.QANumberDecimalSymbol.comma)
                    targetDecimalDelimiterChar = ",";
                else
                    targetDecimalDelimiterChar = "\\.";
            } else {
                if (targetDecimalDelimiterComma > targetDecimalDelimiterPeriod)
                    targetDecimalDelimiterChar = ",";
                else
                    targetDecimalDelimiterChar = "\\.";

                if (targetDecimalDelimiterChar == ",") {
                    if (targetGraterDigitGroupingNothing > targetGraterDigitGroupingPeriod &&
                            targetGraterDigitGroupingNothing > targetGraterDigitGroupingSpace)
                        targetGraterDigitGroupingChar = "";
                    else if (targetGraterDigitGroupingPeriod > targetGraterDigitGroupingNothing &&
                            targetGraterDigitGroupingPeriod > targetGraterDigitGroupingSpace)
                        targetGraterDigitGroupingChar = "\\.";
                    else
                        targetGraterDigitGroupingChar = " ";

                    if (targetLessDigitGroupingNothing > targetLessDigitGroupingPeriod &&
                            targetLessDigitGroupingNothing > targetLessDigitGroupingSpace)
                        targetLessDigitGroupingChar = "";
                    else if (targetLessDigitGroupingPeriod > targetLessDigitGroupingNothing &&
                            targetLessDigitGroupingPeriod > targetLessDigitGroupingSpace)
                        targetLessDigitGroupingChar = "\\.";
                    else
                        targetLessDigitGroupingChar = " ";
                } else {
                    if (targetGraterDigitGroupingNothing > targetGraterDigitGroupingComma &&
                            targetGraterDigitGroupingNothing > targetGraterDigitGroupingSpace)
                        targetGraterDigitGroupingChar = "";
                    else if (targetGraterDigitGroupingComma > targetGraterDigitGroupingNothing &&
                            targetGraterDigitGroupingComma > targetGraterDigitGroupingSpace)
                        targetGraterDigitGroupingChar = ",";
                    else
                        targetGraterDigitGroupingChar = " ";

                    if (targetLessDigitGroupingNothing > targetLessDigitGroupingComma &&
                            targetLessDigitGroupingNothing > targetLessDigitGroupingSpace)
                        targetLessDigitGroupingChar = "";
                    else if (targetLessDigitGroupingComma > targetLessDigitGroupingNothing &&
                            targetLessDigitGroupingComma > targetLessDigitGroupingSpace)
                        targetLessDigitGroupingChar = ",";
                    else
                        targetLessDigitGroupingChar = " ";
                }
            }

            // Anchored patterns that accept only the expected layout. With comma grouping and a
            // period decimal, the result is ^[0-9]{1,3}(,[0-9][0-9][0-9])*(\.[0-9]+)?$. An empty
            // grouping string leaves bare three-digit groups, so an integer of any length matches.
            numberPatternSourceLess = "^" + numberHeadingMaxThree + "(" + sourceLessDigitGroupingChar + numberGroupsOfThree + ")*(" + sourceDecimalDelimiterChar + numberFraction + ")?$";
            numberPatternSourceGrater = "^" + numberHeadingMaxThree + "(" + sourceGraterDigitGroupingChar + numberGroupsOfThree + ")*(" + sourceDecimalDelimiterChar + numberFraction + ")?$";
            numberPatternTargetLess = "^" + numberHeadingMaxThree + "(" + targetLessDigitGroupingChar + numberGroupsOfThree + ")*(" + targetDecimalDelimiterChar + numberFraction + ")?$";
            numberPatternTargetGrater = "^" + numberHeadingMaxThree + "(" + targetGraterDigitGroupingChar + numberGroupsOfThree + ")*(" + targetDecimalDelimiterChar + numberFraction + ")?$";

            regexAllNumbers = new Regex(allNumberPattern);
            regexSourceLess = new Regex(numberPatternSourceLess);
            regexSourceGrater = new Regex(numberPatternSourceGrater);
            regexTargetGrater = new Regex(numberPatternTargetGrater);
            regexTargetLess = new Regex(numberPatternTargetLess);

            // Marks the settings as built; in a batch this stops them from being rebuilt until
            // Init or Finish.
            variablesSet = true;
        }

        /// <summary>
        /// Parses a string using exactly the given symbols. Throws when the string does not fit,
        /// and callers take an exception to mean that this reading does not apply.
        /// </summary>
        private decimal parseStringForValueWithGivenPattern(string s, string decimalSeparator, string groupSeparator) {
            NumberFormatInfo f = new NumberFormatInfo();

            // The escaped period used in the regex patterns is turned back into a literal period
            // for the parser.
            if (groupSeparator == "\\.")
                groupSeparator = ".";

            if (decimalSeparator == "\\.")
                decimalSeparator = ".";

            NumberStyles style;
            if (decimalSeparator != "") {
                f.NumberDecimalSeparator = decimalSeparator;
                style = NumberStyles.Number;
            } else {
                // An empty decimal symbol allows integers only; "x" is a placeholder that the
                // search regex never matches.
                f.NumberDecimalSeparator = "x";
                style = NumberStyles.Integer;
            }

            // NumberStyles.Number already allows thousands separators, so without a grouping
            // symbol the placeholder "x" keeps commas, periods and spaces from being accepted as
            // grouping.
            if (groupSeparator != "") {
                f.NumberGroupSizes = new int[] { 3 };
                f.NumberGroupSeparator = groupSeparator;
                style = style | NumberStyles.AllowThousands;
            } else {
                f.NumberGroupSizes = new int[] { 0 };
                f.NumberGroupSeparator = "x";
            }

            decimal n = decimal.Parse(s, style, f);

            // A value of 1000 or more read with grouping must really contain the grouping symbol
            // in a valid position. Without this check, "12345" would also count as a grouped
            // reading.
            if (n >= 1000 && groupSeparator != "" && !checkForValidGroupSeparator(s, groupSeparator))
                throw new FormatException("Number string does not contain any group separator, though it should!");

            return n;
        }

        /// <summary>
        /// Returns true only when the separator occurs and each occurrence of its first character
        /// is followed by at least three digits. "12,34" fails because only two digits follow the
        /// comma, while "1,234" passes; more than three digits after a separator still passes.
        /// </summary>
        private bool checkForValidGroupSeparator(string s, string groupSeparator) {
            if (s.IndexOf(groupSeparator) == -1) return false;

            for (int i = 0; i < s.Length; i++) {
                if (s[i] == groupSeparator[0])
                    if (i + 1 >= s.Length || !char.IsDigit(s, i + 1) ||
                        i + 2 >= s.Length || !char.IsDigit(s, i + 2) ||
                        i + 3 >= s.Length || !char.IsDigit(s, i + 3))
                        return false;
            }

            return true;
        }

        /// <summary>
        /// Convert.ToInt32 rounds, so comparing the result back finds a fraction: 2.5 becomes 2 and
        /// is reported as not whole. Whole values beyond the int range overflow and are also
        /// reported as not whole.
        /// </summary>
        private bool isIntNumber(decimal d) {
            int i;
            try {
                i = Convert.ToInt32(d);
            } catch {
                return false;
            }
            return d == (decimal)i;
        }

        /// <summary>
        /// Depth-first enumeration. For the match at index, it tries the six readings in the same
        /// order as parseStringForNumberValue and recurses once per distinct value. At the end of
        /// the matches, it stores a copy of the current path. Matches "1.234" and "7" give {1.234,
        /// 7} and {1234, 7}. A match with no reading that parses ends every path through it, so no
        /// list is stored.
        /// </summary>
        private void findNumbers(MatchCollection mc, int index, bool source, List<decimal> nums) {
            // Past the last match, the path is complete and is stored in the current side's list.
            if (index > mc.Count - 1) {
                // nums is shared and shrinks again as the recursion unwinds, so a copy is stored
                // here.
                List<decimal> l = new List<decimal>();
                foreach (decimal d in nums) {
                    l.Add(d);
                }
                
                if (source)
                    sourceNumbers.Add(l);
                else
                    targetNumbers.Add(l);

                return;
            }

            string s = mc[index].ToString();
            // Holds the values already tried for this match, so that readings giving the same
            // value do not create duplicate branches.
            List<decimal> listOfDecimals = new List<decimal>();
            try {
                decimal n = parseStringForValueWithGivenPattern(s, ".", "");
                if (!listOfDecimals.Contains(n)) {
                    listOfDecimals.Add(n);
                    nums.Add(n);
                    int count = nums.Count;
                    findNumbers(mc, ++index, source, nums);
                    // Undoes this branch's addition. index is a local copy that was incremented
                    // for the call, so it is decremented before the next reading of the same
                    // match.
                    nums.RemoveAt(count - 1);
                    index--;
                }
            } catch { }

            try {
                decimal n = parseStringForValueWithGivenPattern(s, ",", "");
                if (!listOfDecimals.Contains(n)) {
                    listOfDecimals.Add(n);
                    nums.Add(n);
                    int count = nums.Count;
                    findNumbers(mc, ++index, source, nums);
                    nums.RemoveAt(count - 1);
                    index--;
                }
            } catch { }

            try {
                decimal n = parseStringForValueWithGivenPattern(s, ".", ",");
                if (!listOfDecimals.Contains(n)) {
                    listOfDecimals.Add(n);
                    nums.Add(n);
                    int count = nums.Count;
                    findNumbers(mc, ++index, source, nums);
                    nums.RemoveAt(count - 1);
                    index--;
                }
            } catch { }

            try {
                decimal n = parseStringForValueWithGivenPattern(s, ",", ".");
                if (!listOfDecimals.Contains(n)) {
                    listOfDecimals.Add(n);
                    nums.Add(n);
                    int count = nums.Count;
                    findNumbers(mc, ++index, source, nums);
                    nums.RemoveAt(count - 1);
                    index--;
                }
            } catch { }

            try {
                decimal n = parseStringForValueWithGivenPattern(s, ".", " ");
                if (!listOfDecimals.Contains(n)) {
                    listOfDecimals.Add(n);
                    nums.Add(n);
                    int count = nums.Count;
                    findNumbers(mc, ++index, source, nums);
                    nums.RemoveAt(count - 1);
                    index--;
                }
            } catch { }

            try {
                decimal n = parseStringForValueWithGivenPattern(s, ",", " ");
                if (!listOfDecimals.Contains(n)) {
                    listOfDecimals.Add(n);
                    nums.Add(n);
                    int count = nums.Count;
                    findNumbers(mc, ++index, source, nums);
                    nums.RemoveAt(count - 1);
                    index--;
                }
            } catch { }
        }

        /// <summary>
        /// Rewrites a value in the expected format for its side and size band, using the "N" format
        /// with as many decimals as the value actually has. With space grouping and a comma
        /// decimal, 12345.5 becomes "12 345,5".
        /// </summary>
        private string formatNumber(decimal num, bool source) {
            NumberFormatInfo f = new NumberFormatInfo();
            // A whole value gets no decimals, so 1234 is not written with a trailing fraction.
            if (isIntNumber(num)) {
                f.NumberDecimalDigits = 0;
            } else {
                decimal n = num;
                n -= decimal.Truncate(num);

                int i = 0;
                // Shifts the fractional part left until no fraction remains and counts the steps:
                // 0.25, then 2.5, then 25 gives two decimals.
                while(decimal.Truncate(n) != n) {
                    n *= 10;
                    i++;
                }

                f.NumberDecimalDigits = i;
            }

            if (source) {
                f.NumberDecimalSeparator = sourceDecimalDelimiterChar;

                // The same 10000 threshold as in ProcessSegment picks the grouping band.
                if (num < 10000) {
                    f.NumberGroupSeparator = sourceLessDigitGroupingChar;
                } else
                    f.NumberGroupSeparator = sourceGraterDigitGroupingChar;
            } else {
                f.NumberDecimalSeparator = targetDecimalDelimiterChar;

                if (num < 10000) {
                    f.NumberGroupSeparator = targetLessDigitGroupingChar;
                } else
                    f.NumberGroupSeparator = targetGraterDigitGroupingChar;
            }

            // The escaped period from the regex form is turned back into a literal period before
            // formatting.
            if (f.NumberGroupSeparator == "\\.")
                f.NumberGroupSeparator = ".";

            if (f.NumberDecimalSeparator == "\\.")
                f.NumberDecimalSeparator = ".";

            // A group size of 0 turns grouping off, so an empty grouping string produces plain
            // digits such as 1234.
            if (f.NumberGroupSeparator == "")
                f.NumberGroupSizes = new int[] { 0 };
            else
                f.NumberGroupSizes = new int[] { 3 };

            return num.ToString("N", f);
        }

        /// <summary>
        /// Edits the segment's autoCorrection copy, which is cloned from the segment on first use,
        /// so corrections for several numbers in one segment accumulate in that single copy.
        /// </summary>
        private void autoCorrect(Segment s, string num, string corrected) {
            if (s.autoCorrection == null)
                s.autoCorrection = s.Clone();

            Segment seg = s.autoCorrection;
            // Only the first occurrence of the original text in the copy is replaced; if the text
            // is not found, nothing changes.
            int start = seg.Text.IndexOf(num);
            int length = num.Length;

            if (start < 0)
                return;

            // Bold, italic or underline is carried over when a format run lies entirely within the
            // replaced span.
            bool bold = false, italic = false, underline = false;
            foreach (CharFormat cf in seg.CharFormats) {
                if (cf.Start >= start && cf.Start + cf.Length <= start + length) {
                    if (cf.FormatType == CharFormatType.Bold)
                        bold = true;
                    if (cf.FormatType == CharFormatType.Italic)
                        italic = true;
                    if (cf.FormatType == CharFormatType.Underline)
                        underline = true;
                }
            }
            
            // The old text is removed before the new text is inserted at the same start, because
            // the corrected text can differ in length.
            seg.RemoveString(start, length);
            seg.InsertString(start, corrected, bold, italic, underline);
        }

        #endregion
    }
}
