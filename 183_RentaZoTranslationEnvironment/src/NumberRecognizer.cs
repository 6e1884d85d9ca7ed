/*
 * Finds numbers in a segment's plain text and turns each into a hit that carries a rendering in
 * the target format. Lookup splits the text into trimmed ranges that contain no tags. It runs
 * several regex passes over each range: separator-free circled digits, plain numbers, four
 * grouped-thousands styles, and finally a catch-all for other separator chains. A match is kept
 * only when its neighbours are whitespace or listed punctuation. Each kept match is checked
 * against the source settings and split into sign, symbol, digits, decimals and trailing unit.
 * makeBestHits then resolves overlaps and NumberTransformer fills in the target text; the repDict
 * field links the passes and persists across Lookup calls on one instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using RentaZo.TranslationEnvironment.Common;
using System.Text.RegularExpressions;
using System.Linq;
using RentaZo.CoreStructures;

namespace RentaZo.TranslationEnvironment
{
    
    public class NumberRecognizer
    {
        /// <summary>
        /// Settings that the target rendering follows; they may be null at construction or through
        /// the setter, but Lookup throws until they are set.
        /// </summary>
        private ImmersiveNumberSettings targetNumberSettings;

        public ImmersiveNumberSettings TargetNumberSettings
        {
          get { return targetNumberSettings; }
          set { targetNumberSettings = value; }
        }
        /// <summary>
        /// Source decimal and grouping characters; isRightFormatInSource and makeNumberHitFromMatch
        /// read them for every match, so the constructor refuses null.
        /// </summary>
        private ImmersiveNumberSettings sourceNumberSettings;
        /// <summary>
        /// Bidi marks appear in both punctuation sets, so a number next to an invisible direction
        /// mark still counts as standing alone.
        /// </summary>
        private const char LRM = '\u200E';
        private const char RLM = '\u200F';
        /// <summary>
        /// Symbols allowed directly before the digits; the same set builds the regex prefix class
        /// and decides in makeNumberHitFromMatch which leading character is stored as currency.
        /// </summary>
        private static char[] preNrSymbols = new char[]
	    {'¥', '￥', '€', '£', '$', '§'};
        /// <summary>
        /// A match that does not start its range is kept only if the character before it is
        /// whitespace or one of these, or if it begins with a sign right after a digit.
        /// </summary>
        private static char[] prePunct = new char[]
	    {' ', '"', '\'', '/', '(', '{', '[', '-', ':', '—', '―',
         '‘', '’', '‚', '“', '”', '„', '‟', '‵', '‶', '¡', '¿', '«',
         '»', '〈', '《', '「', '『', '【', '〔', '〖', '〘', '〚',
         '〝', '〞', '〟', '〃', '〰', '〜', '﹙', '﹜', '﹞',
         '＂', '＇', '＇', '［', '｛', '｟', '｢',
         LRM, RLM};
        /// <summary>
        /// A match that does not end its range is kept only if the character after it is whitespace
        /// or one of these, so 5kgs is rejected while 5kg. is accepted.
        /// </summary>
        private static char[] postPunct = new char[]
	    {' ', '.', '?', '!', ':', ',', ';', '-', '"', '\'', '/', ')', '}', ']', '‐',
	     '‒', '–', '—', '―', '‘', '’', '‚', '“', '”', '„', '‟', '…', '′', '″',
	     '‼', '‽', '⁇', '⁈', '⁉', '«', '»', '。', '、', '〉', '》', '」', '』',
	     '】', '〕', '〗', '〙', '〛', '〝', '〞', '〟', '〃', '〰', '〜', '﹐', '﹑',
	     '﹒', '﹔', '﹕', '﹖', '﹗', '﹘', '﹚', '﹛', '﹝', '！', '＂', '＇', '）',
	     '，', '．', '？', '］', '｝', '｠', '｡', '｣', '､',
         LRM, RLM};
        private const char PLUSMINUS = '±';

        /// <summary>
        /// Target settings are checked later, in Lookup; null source settings throw here at once
        /// because every match is validated against them.
        /// </summary>
        public NumberRecognizer(ImmersiveNumberSettings targetNumberSettings, ImmersiveNumberSettings sourceSettings)
        {
            this.targetNumberSettings = targetNumberSettings;
            if (sourceSettings == null)
            {
                throw new ArgumentException("SourceSettings cannot be null.");
            }
            sourceNumberSettings = sourceSettings;
        }

        /// <summary>
        /// Maps each match text seen by a typed pass to its match; isRepetition uses it to let the
        /// catch-all pass skip texts already matched, and nothing in this class removes entries.
        /// </summary>
        private Dictionary<string, Match> repDict = new Dictionary<string, Match>();

        /// <summary>
        /// Returns the surviving hits ordered by descending start position; SortHitsByStartPosAsc
        /// reorders them ascending. It throws InvalidOperationException when target settings are
        /// missing, and a segment with no text outside tags yields an empty array.
        /// </summary>
        public NumberHit[] Lookup(Segment sourceSegment)
        {
            if (targetNumberSettings == null)
            {
                throw new InvalidOperationException("The numberrecognizer is not initialized with the settings!");
            }

            List<NoTagRange> ranges = splitByTags(sourceSegment);
            List<NumberHit> allHits = new List<NumberHit>();
            char regexDecSep = '\0';
            char regexGroupSep = '\0';

            // Digits with at most one comma or dot part, e.g. 12, 3.5 or 1,5.
            string regexNormal = @"\p{N}+([,.]\p{N}+){0,1}";
            // The four grouped patterns need groups of exactly three digits after a lead of one to
            // three: comma groups with dot decimals (1,234,567.89), dot groups with comma decimals
            // (1.234.567,89), and the same two with space or no-break-space groups.
            string regexDoubleDotted = @"\p{N}{1,3}([,]\p{N}{3})+([.]\p{N}+){0,1}";
            string regexDoubleCommad = @"\p{N}{1,3}([.]\p{N}{3})+([,]\p{N}+){0,1}";
            string regexSpacedDoubleDotted = @"\p{N}{1,3}([ \u00A0]\p{N}{3})+([.]\p{N}+){0,1}";
            string regexSpacedDoubleCommad = @"\p{N}{1,3}([ \u00A0]\p{N}{3})+([,]\p{N}+){0,1}";
            // Any digit run joined by one or more separators, e.g. 1.2.3; its hits pass through
            // unchanged.
            string regexNormalYear = @"\p{N}+([,|.]\p{N}+)+";
            // Runs of enclosed digit characters from these Unicode ranges; they carry no
            // separators, always pass the position check and are not transformed.
            string regexNotSeparatedARabicNumber = @"[①-⒛⓪-⓿❶-❾]+";
            // Optional unit after the number. Alternatives that share a prefix are listed longer
            // first, e.g. VAC, VA, V, because the first alternative that fits wins and an earlier
            // shorter one would cut the unit short.
            string unitRegex = @"(Ω|W/m²|VAC|VA|V/max|V/m|V/EN|V|us|um|ul/min|ug|U/min|TB|t/h|sec|rpm|px|pt|PS|ppm|pmol/L|pF|pcs|Pa|Onm|Ohm|ºC|oC|ns|Nl/min|Nl/h|ng/ml|ng/L|nF|N/mm²|MWh|MWe|MW|MVA|mV/min|mV|mTc|mT/m|ms|mR/h|MPa|MP|mol/L|mOhm|mmol/l|mmHg|mm³|mm²|mm/min|mm/m|mm/hr|mm|ml/s|ml/min|ml/l|ml/hod|mJ/mm²|Mio|min|MHz|mH|mGy/h|mg/qm|mg/ml|mg/m³|mg/l|mg/kg|mg/dl|mg/d|mg|Mbit/Sek|Mbit/s|Mbit|mbar|MB/s|mAs|mA/V|mA|m³|m3|m²/g|m²|m2|m/sec|m/s|m/min|M/L|m|LP/mm|l/s|l/min|l/h|kΩ|KWh/m|kW|kVAr|kVA|kV/IT|kV|ks|kr|kPa|kOhm|km/h|km|KKV|KHz|kHz|kg/t|kg/min|kg/m|kg/h|kg|kbps|Kbit/s|KB/sec|kb/s|K²|K/sec|K/K|K|Hz|hPa|HP|HA|h/Tag|h/a|h|Gy/h|gr|GHz|ggr|Gbyte|Gbit/s|Gb/s|GB|g/qm|g/os|g/min|g/m²|g/m|g/l|g/kg|g/h|g/g|g/dl|fr/s|f/s|dBA|dB|ct/min|cm|cl|C/h|bit|bar|B/s|Ah|AC|³|²|µSv/h|µS/h|µS/cm|µs|µm/m|µm/ft|µm|µL|µH|µGy/s|µg/ml|µg/l|µA|°K/h|°K|°F|°C/W|°C/sec|°C/min|°C|°/s|°|§§|§|€|¥|‴|″|′|˚|\$|%){0,1}";//+Setting any time of measurement to lowcase could cause failures in measurement recognition
            string plusMinus = PLUSMINUS.ToString();

            // Assembles preNrSymbols into a character class that is closed with ']' in
            // preUnitRegex.
            StringBuilder prepunStr = new StringBuilder("[");
            foreach (char prepun in preNrSymbols)
            {
                prepunStr.Append(prepun);
            }

            // Allows at most one sign and then at most one currency symbol. For example "-$12.5%"
            // matches, with the sign before the symbol.
            string preUnitRegex = "[-–" + plusMinus + "\\+]{0,1}" + prepunStr.ToString() + "]{0,1}";

            // The five patterns below get the optional sign-and-symbol prefix and the optional
            // unit suffix; the circled-digit and catch-all patterns get neither.
            string regex = preUnitRegex + regexNormal + unitRegex;
            string regexDotted = preUnitRegex + regexDoubleDotted + unitRegex;
            string regexCommad = preUnitRegex + regexDoubleCommad + unitRegex;
            string regexSDottred = preUnitRegex + regexSpacedDoubleDotted + unitRegex;
            string regexSCommed = preUnitRegex + regexSpacedDoubleCommad + unitRegex;

            // The passes run in this order for each range. The order matters: makeBestHits keeps
            // the earlier of two equal-length hits with the same start and type, and the catch-all
            // pass must follow the typed passes that fill repDict.
            foreach (NoTagRange range in ranges)
            {
                addMoreMatches(allHits, sourceSegment, range, regexNotSeparatedARabicNumber, '\0', '\0', NumberHit.NumberType.NotSeparatedARabicNumber);

                addMoreMatches(allHits, sourceSegment, range, regex, regexDecSep, regexGroupSep, NumberHit.NumberType.Normal);

                regexDecSep = '.';
                regexGroupSep = ',';
                // All four grouped passes tag their hits DoubleCommad, and parsing for that type
                // strips every non-digit from the integer part.
                addMoreMatches(allHits, sourceSegment, range, regexDotted, regexDecSep, regexGroupSep, NumberHit.NumberType.DoubleCommad);

                regexDecSep = ',';
                regexGroupSep = '.';
                addMoreMatches(allHits, sourceSegment, range, regexCommad, regexDecSep, regexGroupSep, NumberHit.NumberType.DoubleCommad);

                regexDecSep = '.';
                regexGroupSep = ' ';
                addMoreMatches(allHits, sourceSegment, range, regexSDottred, regexDecSep, regexGroupSep, NumberHit.NumberType.DoubleCommad);

                regexDecSep = ',';
                regexGroupSep = ' ';
                addMoreMatches(allHits, sourceSegment, range, regexSCommed, regexDecSep, regexGroupSep, NumberHit.NumberType.DoubleCommad);

                regexDecSep = '\0';
                regexGroupSep = '\0';

                // Catch-all pass typed NotAffectThis: a hit from it keeps its text unchanged, and
                // isRepetition skips it when a typed pass already matched the same text.
                addMoreMatches(allHits, sourceSegment, range, regexNormalYear, regexDecSep, regexGroupSep, NumberHit.NumberType.NotAffectThis);
            }

            // Overlaps are resolved before transforming, so only surviving hits get target text.
            List<NumberHit> bestHits = makeBestHits(allHits);
            transformAllNumbers(bestHits, targetNumberSettings);
            return bestHits.ToArray();
        }

        /// <summary>
        /// Sorts in place by start, then by length, both ascending, with null entries first.
        /// </summary>
        public static void SortHitsByStartPosAsc(NumberHit[] hits)
        {
            Array.Sort(hits, new Comparison<NumberHit>(compareHitsAsc));
        }

        /// <summary>
        /// A trimmed stretch of plain text between tags; StartPos is its offset in the segment's
        /// plain text, and match indices inside RangeText are shifted by it.
        /// </summary>
        private class NoTagRange
        {
            public readonly int StartPos;
            public readonly string RangeText;

            public NoTagRange(int startPos, string rangeText)
            {
                StartPos = startPos;
                RangeText = rangeText;
            }
        }

        /// <summary>
        /// Sets target text on every hit except those of circled-digit type, which this method
        /// leaves without one.
        /// </summary>
        private void transformAllNumbers(List<NumberHit> hits, Common.ImmersiveNumberSettings numberSettings)
        {

            foreach (NumberHit hit in hits)
            {
                if (hit.NumberStructure.OriginalGroupType != NumberHit.NumberType.NotSeparatedARabicNumber)
                {
                    NumberTransformer.TransformNumberInHit(hit, numberSettings);

                }
            }
        }
       
        /// <summary>
        /// Splits a match into sign, leading symbol, integer digits, decimal digits and trailing
        /// text, and maps its plain-text position to a formatted subsegment. For 12.5kg of type
        /// Normal: the last digit is at index 3 and after is kg; the run 5 is preceded by '.', so
        /// the decimals are 5 and the body is 12. Types not handled here yield null.
        /// </summary>
        private NumberHit makeNumberHitFromMatch(Segment sourceSegment, Match match, NumberHit.NumberType type, int rangeStart, char sourceDecChar, char sourceGroupChar)
        {
            string before = "";
            string after = "";
            StringBuilder buff = new StringBuilder();
            char sign = '\0';
            char currency = '\0';
            Segment ns;
            string value;
            int startPos = 0;

            value = match.Value;
            
            ns = SegmentBuilder.CreateFromString(value);
            // Plain-text position in the whole segment; makeBestHits keys hits by it.
            int startPosInSegment = rangeStart + match.Index;
            int lengthInRange = match.Length;
            int lengthInSegment = lengthInRange;
            // These types keep the whole match text as body, with no sign, symbol, decimals or
            // trailing text.
            if (type == NumberHit.NumberType.NotAffectThis || type == NumberHit.NumberType.NotSeparatedARabicNumber)
            {
                IntRange mappedRange = sourceSegment.FormattedRangeFromPlain(startPosInSegment, lengthInRange, false);
                return new NumberHit(sourceSegment.Subsegment(mappedRange.Start, mappedRange.Length), ns, startPosInSegment, lengthInRange, new NumberStructure(value, before, sign, currency, after, type));
            }else
            {
                if (!Char.IsNumber(value[0]))
                {
                    if (value[0] == '-' || value[0] == '+' || value[0] == PLUSMINUS)
                    {

                        // A sign right after a digit, as in 5-10, is treated as a range dash: the
                        // hit's start and length move past it and no sign is stored. startPos
                        // advances in both cases, so the sign never enters the body.
                        if (match.Index == 0 || !Char.IsNumber(sourceSegment.Text[rangeStart + match.Index - 1].CharValue))
                        {
                            sign = value[0];
                        }else if (match.Index != 0)
                        {
                            startPosInSegment++;
                            lengthInSegment--;
                        }
                        startPos++;
                    }
                }

                // A prefix symbol after the optional sign is stored as currency and left out of
                // the body.
                if (!Char.IsNumber(value[startPos]))
                {

                    if (preNrSymbols.Contains(value[startPos]))
                    {
                        currency = value[startPos];
                        startPos++;
                    }
                }

                // Scans back from the end to the last digit; the characters after it become the
                // trailing text.
                int endOfNumberPos = lengthInRange - 1;
                
                while (endOfNumberPos >= 0 && !Char.IsNumber(value[endOfNumberPos]))
                {

                    endOfNumberPos--;
                }

                // A letter just before the last digit means that digit belongs to the unit. For
                // 12m² the scan steps back to the 2, so after becomes m² and the body ends at 12.
                if (endOfNumberPos > 1) //invuldige adatokat ner nezze, ha olyan szamot találunk amiben több betű van 
                {
                    if (Char.IsLetter(value[endOfNumberPos - 1]))
                    {
                        endOfNumberPos--;

                        while (endOfNumberPos >= 0 && !Char.IsNumber(value[endOfNumberPos]))
                        {

                            endOfNumberPos--;
                        }
                    }
                }


                // The trailing text after the last digit is kept in the structure.
                after = value.Substring(endOfNumberPos + 1);

                // Keeps the last digit's index so the body can end there when the final digit run
                // turns out not to be decimals.
                int backupDigitEnd = endOfNumberPos;

                // Stops on the character just before the final digit run, or at startPos - 1 when
                // the body is a single run; that character decides whether the run is decimals.
                while (endOfNumberPos >= startPos && Char.IsNumber(value[endOfNumberPos]))
                {
                    endOfNumberPos--;
                }

                switch (type)
                {
                    case NumberHit.NumberType.Normal:
                        {

                            // Only a comma or dot directly before the final run marks decimals;
                            // otherwise the body runs through the last digit. addMoreMatches has
                            // already retyped to NotAffectThis any match whose separator here
                            // differs from the source decimal symbol.
                            if (endOfNumberPos > 0)
                            {
                                if (value[endOfNumberPos] == ',' || value[endOfNumberPos] == '.')
                                {
                                    // Takes the final digit run as decimals, then steps before the
                                    // separator so the body leaves it out.
                                    before = value.Substring(endOfNumberPos + 1, backupDigitEnd - endOfNumberPos);
                                    endOfNumberPos--;
                                }
                                else
                                {
                                    endOfNumberPos = backupDigitEnd;
                                }
                            }else
                            {
                                endOfNumberPos = backupDigitEnd;
                            }

                            buff.Append(value.Substring(startPos, endOfNumberPos - startPos + 1));
                            IntRange mappedRange = sourceSegment.FormattedRangeFromPlain(startPosInSegment, lengthInSegment, false);
                            return new Common.NumberHit(
                                sourceSegment.Subsegment(mappedRange.Start, mappedRange.Length),
                                ns,
                                startPosInSegment,
                                lengthInSegment,
                                new NumberStructure(buff.ToString(), before, sign, currency, after, type));

                        }
                    // In grouped form the final run is decimals only when the source decimal
                    // character precedes it. For 1.234,56 with source decimal ',' the decimals are
                    // 56, and the loop keeps only digits, giving a body of 1234; for 1 234 567 the
                    // whole match becomes 1234567.
                    case NumberHit.NumberType.DoubleCommad:
                        {
                            if (endOfNumberPos > 0 && value[endOfNumberPos] == sourceDecChar)
                            {
                                before = value.Substring(endOfNumberPos + 1, backupDigitEnd - endOfNumberPos);
                                endOfNumberPos--;
                            }
                            else
                            {
                                endOfNumberPos = backupDigitEnd;
                            }

                            while (startPos <= endOfNumberPos)
                            {
                                if (Char.IsNumber(value[startPos]))
                                {
                                    buff.Append(value[startPos]);
                                }
                                startPos++;
                            }

                            IntRange mappedRange = sourceSegment.FormattedRangeFromPlain(startPosInSegment, lengthInSegment, false);
                            return new NumberHit(sourceSegment.Subsegment(mappedRange.Start, mappedRange.Length), ns, startPosInSegment, lengthInSegment, new NumberStructure(buff.ToString(), before, sign, currency, after, type));
                        }
                        
                    default:
                        {

                            break;

                        }

                } //switch end
            }
            // Reached for any type not handled above; addMoreMatches drops a null result.
            return null;
            
        }

        /// <summary>
        /// Runs one pattern over one range and appends the hits it accepts. A match whose layout
        /// disagrees with the source settings is still kept, but retyped NotAffectThis so its text
        /// passes through unchanged. A match is accepted only when both neighbours are boundaries,
        /// except circled-digit matches, which are always accepted.
        /// </summary>
        private void addMoreMatches(List<NumberHit> hits, Segment sourceSegment, NoTagRange ntr, string regex, char regexDecSep, char regexGroupSep, NumberHit.NumberType type)
        {
            Regex rx = new Regex(regex);
            MatchCollection matches = rx.Matches(ntr.RangeText);
            NumberHit nrHit = null;
            bool isRightPosition = true;
            NumberHit.NumberType numberType = type;

            foreach (Match m in matches)
            {
                isRightPosition = true;
                numberType = type;

                // isRepetition records the text of every typed-pass match here, before the format
                // and position checks, so texts rejected later still block the catch-all pass.
                if (!isRepetition(m, type))
                {
                    if (!isRightFormatInSource(m.Value, type, sourceNumberSettings.DecimalSymbol, sourceNumberSettings.GroupingChar))
                    {
                        numberType = NumberHit.NumberType.NotAffectThis;
                    
                    }

                    if (m.Index != 0)
                    {
                        if (!CharType.IsWhiteSpace(ntr.RangeText[m.Index - 1]) && !prePunct.Contains(ntr.RangeText[m.Index - 1]))
                        {
                            isRightPosition = false;
                        }

                    }
                    if (!isRightPosition)
                    {
                        // A sign glued to a preceding digit, as in 5-10, is allowed so that the
                        // second number of a range is found.
                        if (ntr.RangeText[m.Index] == '-' || ntr.RangeText[m.Index] == '+' || ntr.RangeText[m.Index] == PLUSMINUS)
                        {
                            if (m.Index != 0)
                            {
                                if (Char.IsNumber(ntr.RangeText[m.Index - 1]))
                                {
                                    isRightPosition = true;
                                }
                            }
                        }
                    }

                    // The right neighbour is checked only when the left check passed and the match
                    // does not end the range.
                    if (isRightPosition && (m.Index + m.Length) < ntr.RangeText.Length)
                    {
                        if (!CharType.IsWhiteSpace(ntr.RangeText[m.Index + m.Length]) && !postPunct.Contains(ntr.RangeText[m.Index + m.Length]))
                        {
                            isRightPosition = false;
                        }
                    }
                    if (type == NumberHit.NumberType.NotSeparatedARabicNumber)
                    {
                        isRightPosition = true;
                    }
                    if (isRightPosition)
                    {

                        nrHit = makeNumberHitFromMatch(sourceSegment, m, numberType, ntr.StartPos, sourceNumberSettings.DecimalSymbol, sourceNumberSettings.GroupingChar);

                        if (nrHit != null)
                        {
                            // A hit that carries both a prefix symbol and trailing text, such as
                            // $5%, is discarded.
                            if (nrHit.NumberStructure.Currency == '\0' || nrHit.NumberStructure.AfterNumber == "")
                            {
                                hits.Add(nrHit);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Keeps one hit per start position: the longest, with ties going to the lower
        /// OriginalGroupType value and then to the earlier hit. It then walks from the earliest
        /// start and removes a later-starting hit whenever the hit before it ends at or beyond that
        /// hit's end; partial overlaps both stay. For 1.2.3 the Normal pass gives 1.2 and the
        /// catch-all pass gives 1.2.3, both at start 0, so the longer catch-all hit wins and the
        /// text is copied unchanged.
        /// </summary>
        private List<NumberHit> makeBestHits(List<NumberHit> hits)
        {
            Dictionary<int, NumberHit> allHits = new Dictionary<int, NumberHit>();
            NumberHit existingHit;
            bool keyExist;
            bool isBetterThanCurrent = false;
            bool isNewKey = false;

            foreach (NumberHit hit in hits)
            {
                isBetterThanCurrent = isNewKey = false;
                keyExist = allHits.TryGetValue(hit.StartPosInSegment, out existingHit);


                if (keyExist && existingHit.LengthInSegment < hit.LengthInSegment)
                {
                    isBetterThanCurrent = true;
                }
                else if (keyExist && existingHit.LengthInSegment == hit.LengthInSegment)
                {
                    if (existingHit.NumberStructure.OriginalGroupType > hit.NumberStructure.OriginalGroupType)
                    {
                        isBetterThanCurrent = true;
                    }
                }
                else if (!keyExist)
                {
                    isNewKey = true;
                }

                if (isBetterThanCurrent)
                {
                    allHits[hit.StartPosInSegment] = hit;
                }
                else if (isNewKey)
                {
                    allHits.Add(hit.StartPosInSegment, hit);
                }
            }

            List<NumberHit> usedHits = new List<NumberHit>(allHits.Values);
            // Sorted by descending start, so the last index holds the earliest hit and the loop
            // below moves toward later starts.
            usedHits.Sort(new Comparison<NumberHit>(compareHitsDesc));

            for (int i = usedHits.Count - 1; i > 0; i--)
            {
                keyExist = true;

                // keyExist serves as a continue flag here: after a removal, the same earlier hit
                // is compared with the next later one.
                while (i > 0 && keyExist != false)
                {
                    if (usedHits[i].StartPosInSegment + usedHits[i].LengthInSegment > usedHits[i - 1].StartPosInSegment)
                    {
                        if (usedHits[i].StartPosInSegment + usedHits[i].LengthInSegment >= usedHits[i - 1].StartPosInSegment + usedHits[i - 1].LengthInSegment)
                        {
                            usedHits.RemoveAt(i - 1);
                            i--;
                        }else { keyExist = false; }
                    } else { keyExist = false; }
                }
            }
            return usedHits;
        }

        /// <summary>
        /// Checks a match's separator layout against the source decimal and grouping characters. It
        /// finds the separator after the leading digits (startMarker), the one before the final
        /// digit run (groupMarker) and those in between (endMarker). Grouped types need startMarker
        /// to be the grouping character, groupMarker to be grouping, decimal or absent, and
        /// endMarker to be grouping or absent. Normal needs groupMarker to be decimal or absent and
        /// no endMarker; other types pass, and a match without digits fails.
        /// </summary>
        private bool isRightFormatInSource(string match, NumberHit.NumberType groupType, char decSep, char groupSep)
        {

            if (string.IsNullOrEmpty(match))return false;

            char startMarker = '\0';
            char groupMarker = '\0';
            int idx_left = 0;
            int idx_right = 0;
            int idx_start = 0;

            int startDecCount = 0;

            // A space grouping character also accepts a no-break space, as the spaced patterns do.
            char sameCharForChecking = (groupSep == ' ' ? (char)'\xA0' : groupSep);

            while (idx_start < match.Length && !char.IsNumber(match[idx_start]))
            {
                idx_start++;
            }
            if (idx_start != match.Length)
            {
                idx_left = idx_start;
            }else { return false; } 

            idx_start = match.Length - 1;
            while (idx_start >= 0 && !char.IsNumber(match[idx_start])) idx_start--;

            // Same unit-digit rule as in makeNumberHitFromMatch: a letter before the last digit
            // means that digit belongs to the unit.
            if (idx_start > 1)
            {
                if (char.IsLetter(match[idx_start - 1]))
                {
                    idx_start--;
                    // find last number
                    while (idx_start >= 0 && !char.IsNumber(match[idx_start])) idx_start--;
                }
            }
            idx_right = idx_start;

            idx_start = idx_left;

            while (idx_start < match.Length && char.IsNumber(match[idx_start]))
            {
                idx_start++;
            }

            // The separator right after the leading digits, if it lies before the last digit;
            // startDecCount keeps its index so that the middle scan starts after it.
            if (idx_start < idx_right)
            {
                startMarker = match[idx_start]; //markers are the czharacters in middle between numbers
                startDecCount = idx_start;
            }

            idx_start = idx_right;

            while (idx_start >= 0 && char.IsNumber(match[idx_start]))
            {
                idx_start--;
            }

            // The separator just before the final digit run, if it lies after the first digit.
            if (idx_start > idx_left)
            {
                groupMarker = match[idx_start];
            }


            int endDec = idx_start;
            char endMarker = '\0';

            idx_start = startDecCount + 1;

            // Scans the separators between startMarker and groupMarker; when a grouping character
            // is set, the scan stops at the first separator that is not grouping and leaves it in
            // endMarker.
            while (idx_start < endDec)
            {
                if (!Char.IsNumber(match[idx_start]))
                {
                    endMarker = match[idx_start];
                    if (groupSep != '\0')
                    {
                        if (endMarker != groupSep && endMarker != sameCharForChecking)
                        {
                            break;
                        }
                    }
                }
                idx_start++;
            }

            // For 1.234.567,8 with source decimal ',' and grouping '.', startMarker is '.',
            // groupMarker is ',' and endMarker is '.', so the check passes; with the two settings
            // swapped, startMarker fails and the match is retyped NotAffectThis.
            if (groupType == NumberHit.NumberType.DoubleCommad)
            {
                if (startMarker != groupSep && startMarker != sameCharForChecking)
                    return false;

                if (startMarker == '\0')
                    return false;

                if (groupMarker != groupSep && groupMarker != sameCharForChecking && groupMarker != '\0' && groupMarker != decSep)
                    return false;


                if (endMarker != '\0' && endMarker != groupSep && endMarker != sameCharForChecking)
                    return false;


            }else if (groupType == NumberHit.NumberType.Normal)
            {
                // For 1,5 with source decimal '.', groupMarker ',' fails, so the number keeps its
                // original text.
                if (groupMarker != '\0' && groupMarker != decSep) 
                    return false;

                if (endMarker != '\0') 
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Typed passes record each new match text and are never reported as repetitions; a
        /// NotAffectThis match is a repetition exactly when its text was recorded earlier, in this
        /// or any previous Lookup call on the instance.
        /// </summary>
        private bool isRepetition(Match m, NumberHit.NumberType type)
        {
            if (type != NumberHit.NumberType.NotAffectThis)
            {
                if (!repDict.ContainsKey(m.Value))
                {
                    repDict.Add(m.Value, m);
                    return false;

                }
            }
            else if (type == NumberHit.NumberType.NotAffectThis)
            {
                if (repDict.ContainsKey(m.Value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Orders by start descending, then length descending, then OriginalGroupType ascending,
        /// with nulls last; makeBestHits relies on this order.
        /// </summary>
        private int compareHitsDesc(NumberHit h1, NumberHit h2)
        {
            if (h1 == null && h2 == null)
            {
                return 0;
            }
            if (h1 == null && h2 != null)
            {
                return 1;
            }
            if (h1 != null && h2 == null)
            {
                return -1;
            }
            if (h1.StartPosInSegment < h2.StartPosInSegment)
            {
                return 1;
            }
            if (h1.StartPosInSegment > h2.StartPosInSegment)
            {
                return -1;
            }
            if (h1.LengthInSegment < h2.LengthInSegment)
            {
                return 1;
            }
            if (h1.LengthInSegment > h2.LengthInSegment)
            {
                return -1;
            }
            if (h1.NumberStructure.OriginalGroupType < h2.NumberStructure.OriginalGroupType)
            {
                return -1;
            }
            if (h1.NumberStructure.OriginalGroupType > h2.NumberStructure.OriginalGroupType)
            {
                return 1;
            }
            return 0;
        }

        private static int compareHitsAsc(NumberHit h1, NumberHit h2)
        {
            if (h1 == null && h2 == null)
            {
                return 0;
            }
            if (h1 == null && h2 != null)
            {
                return -1;
            }
            if (h1 != null && h2 == null)
            {
                return 1;
            }
            if (h1.StartPosInSegment > h2.StartPosInSegment)
            {
                return 1;
            }
            if (h1.StartPosInSegment < h2.StartPosInSegment)
            {
                return -1;
            }
            if (h1.LengthInSegment > h2.LengthInSegment)
            {
                return 1;
            }
            if (h1.LengthInSegment < h2.LengthInSegment)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Cuts the plain text at each tag position from BuildWords, trims whitespace at both ends
        /// and moves StartPos past the trimmed leading part; a range that is empty after trimming
        /// is dropped. For plain text '  12 kg' with no tags, one range results, starting at 2 with
        /// text '12 kg'.
        /// </summary>
        private List<NoTagRange> splitByTags(Segment sourceSegment)
        {
            List<NoTagRange> ranges = new List<NoTagRange>();
            int currStart = 0;
            AnalyzedSegment aSeg = sourceSegment.BuildWords();

            foreach (AnalyzedSegment.Tag tag in aSeg.Tags)
            {
                int tagpos = tag.Pos;

                // A tag at or before the current start, such as one right after another tag, adds
                // no range.
                if (tagpos > currStart)
                {
                    string text = sourceSegment.PlainText.Substring(currStart, tagpos - currStart);
                    int len = text.Length;
                    // The length lost to TrimStart is the offset added to StartPos.
                    text = text.TrimStart(null);
                    len -= text.Length;
                    text = text.TrimEnd(null);
                    if (!string.IsNullOrEmpty(text))
                    {
                        ranges.Add(new NoTagRange(currStart + len, text));
                    }
                    currStart = tagpos;
                }
            }

            // Text after the last tag, or the whole text when there are no tags.
            if (currStart != sourceSegment.PlainText.Length)
            {
                string text = sourceSegment.PlainText.Substring(currStart, sourceSegment.PlainText.Length - currStart);
                int len = text.Length;
                text = text.TrimStart(null);
                len -= text.Length;
                text = text.TrimEnd(null);
                if (!string.IsNullOrEmpty(text))
                {
                    ranges.Add(new NoTagRange(currStart + len, text));
                }
            }
            return ranges;
        }
    }

}
