/*
 * Finds numbers in a segment's text outside its tags and turns each into a NumberHit that carries
 * the source form, a parsed structure and, when formatting is on, a rendering for the target
 * settings. The segment is first cut into tag-free ranges. Each range is run through regexes built
 * once in the static constructor plus per-instance patterns chosen from the source language. Every
 * match must pass repetition, word, format and boundary checks before makeNumberHitFromMatch
 * splits it into parts. The lookup path then transforms the hits, joins numbers linked by an x
 * into XNumber hits and keeps one best hit per start with covered hits removed. LookupForQA uses
 * the QA pattern list, adds plain digit runs and maps positions to the change-tracked view.
 */
using Bridarix.Utils;
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures.Lookup;
using RentaZo.Languages;
using RentaZo.TranslationEnvironment.Common.Numbers;

namespace RentaZo.TranslationEnvironment.Common
{
    public class NumberRecognizer
    {
        /// <summary>
        /// Read on every lookup by makeNumberHitFromMatch and transformAllNumbers, so assigning it
        /// changes later formatting without rebuilding any pattern.
        /// </summary>
        public ImmersiveNumberSettings TargetNumberSettings
        {
            get { return targetNumberSettings; }
            set { targetNumberSettings = value; }
        }

        /// <summary>
        /// Fontos: A static mezőket csak akkor szabad feltöltenünk a static ctor-ban, ha azok egyszerűek, mert a static ctorral egyszerűen nem tudjuk kezelni, hogyha a futás közben változik a rendszernyelv.
        /// </summary>
        static NumberRecognizer()
        {
            // Digits with at most one fraction part, separated by an ASCII or fullwidth comma or
            // dot; both 3.14 and 1234,5 match, and isRightFormatInSource later decides whether the
            // separator fits the source settings.
            ungroupedfractions =    @"\p{N}+([,\.\uff0e\uff0c]\p{N}+){0,1}";
            // Comma groups with an optional dot fraction, e.g. 1,234,567.89: the first group has
            // one to three digits and every later group exactly three, so 12,34 is not grouped.
            groupedfractions1 =     @"\p{N}{1,3}([,\uff0c]\p{N}{3})+([\.\uff0e]\p{N}+){0,1}";
            groupedfractions2 =     @"\p{N}{1,3}([\.\uff0e]\p{N}{3})+([,\uff0c]\p{N}+){0,1}";
            // Space or no-break-space groups, with a dot fraction here and a comma fraction in the
            // next pattern.
            groupedfractions3 =     @"\p{N}{1,3}([ \u00A0]\p{N}{3})+([\.\uff0e]\p{N}+){0,1}";
            groupedfractions4 =     @"\p{N}{1,3}([ \u00A0]\p{N}{3})+([,\uff0c]\p{N}+){0,1}";
            // Apostrophe-like group marks with a comma fraction here and a dot fraction next;
            // these are ordinary strings, so the doubled-backslash escapes reach the regex engine
            // while the single-backslash ones are resolved by C#.
            groupedfractions5 =     "\\p{N}{1,3}([\\u0027\u02bb\u02bc\u2018\u2019]\\p{N}{3})+([,\uff0c]\\p{N}+){0,1}";
            groupedfractions6 =     "\\p{N}{1,3}([\\u0027\u02bb\u02bc\u2018\u2019]\\p{N}{3})+([\\.\uff0e]\\p{N}+){0,1}";                                                                     
            // Year-first or year-last shapes of three digit groups; \k<sep> forces both separators
            // to be the same character. Only the shape is checked here, canBeDate checks the
            // values.
            date =                  @"((\p{N}{4}(?<sep>[.\-/\\])\p{N}{1,2}\k<sep>\p{N}{1,2})|(\p{N}{1,2}(?<sep>[.\-/\\])\p{N}{1,2}\k<sep>(\p{N}{4}|\p{N}{2})))\.?";                                                                            
            exceptions =            "";
            // Two or more digit runs joined by commas or dots with no group-size rule, e.g. 1.2.3;
            // matches are typed Other.
            sequence1 =             @"\p{N}+([,\.]\p{N}+)+";
            // A fraction with no integer part, such as .5.
            engZeroFraction =       @"\.\d+";
            // Runs of enclosed numeral characters; they become Symbols hits, which skip the
            // boundary checks and are never transformed.
            enclosedNumerals =      "[①-⒛⓪-⓿❶-❾]+";


            // Optional unit or symbol suffix shared by the numeric patterns, after at most one
            // whitespace. A unit needs a word boundary or the text end after it, so in 5 mango no
            // unit is taken, while the bare symbols need none. Alternation tries options left to
            // right, which is why longer units precede their prefixes, e.g. mm³ before mm before
            // m.
            measurements = @"(\s?(((Ω|yd|W/m²|W/m2|VAC|VA|V/max|V/m|V/EN|V|us|um|ul/min|ug|U/min|TB|t/h|sec|rpm|px|pt|PS|ppm|pmol/L|pF|pcs|Pa|oz|Onm|Ohm|ohm|ºC|oC|ns|Nl/min|Nl/h|ng/ml|ng/L|nF|N/mm²|N/mm2|MWh|MWe|MW|MVA|mV/min|mV|mTc|mT/m|ms|mR/h|mph|MPa|MP|mol/L|mOhm|mmol/l|mmHg|mm³|mm3|mm²|mm2|mm/min|mm/m|mm/hr|mm|ml/s|ml/min|ml/l|ml/hod|mJ/mm2|mJ/mm²|Mio|min|MHz|mH|mGy/h|mg/qm|mg/ml|mg/m3|mg/m³|mg/l|mg/kg|mg/dl|mg/d|mg|Mbit/Sek|Mbit/s|Mbit|mbar|MB/s|mAs|mA/V|mA|m³|m3|m²/g|m2/g|m²|m2|m/sec|m/s|m/min|M/L|m/h|m|LP/mm|lbs|lb|l/s|l/min|l/h|kΩ|KWh/m|kW|kVAr|kVA|kV/IT|kV|ks|kr|kPa|kOhm|km/h|km|KKV|KHz|kHz|kg/t|kg/min|kg/m|kg/h|kg|kbps|Kbit/s|KB/sec|kb/s|K2|K²|K/sec|K/K|K|Hz|inch|in|hPa|HP|HA|h/Tag|h/a|h|Gy/h|gr|GHz|ggr|Gbyte|Gbit/s|Gb/s|GB|g/qm|g/os|g/min|g/m2|g/m²|g/m|g/l|g/kg|g/h|g/g|g/dl|ft|fr/s|f/s|F|dBA|dB|ct/min|cm|cl|C/h|bits|bit|bar|B/s|amp|Ah|AC|³|²|µSv/h|µS/h|µS/cm|µs|µm/m|µm/ft|µm|µL|µH|µGy/s|µg/ml|µg/l|µA|°K/h|°K|°F|°C/W|°C/sec|°C/min|°C|°/s)(\b|$))|(²|³|°|§§|§|€|¥|‴|″|′|˚|\$|%))){0,1}";
            justDigits = @"\d+";
            justDigitsPattern = new LookupPattern(new Regex(justDigits), NumberHit.NumberType.JustDigits);

            // A leading one of these becomes aftercurrency in makeNumberHitFromMatch and is
            // skipped when digits are collected.
            preNrSymbols = new char[] {'¥','￥', '€', '£', '$','§'};
            // Used in makeNumberHitFromMatch and addMoreMatches to tell a leading sign from a dash
            // glued to a previous digit.
            signChars = new char[] {'-', '-','‒','–', '+', '±'};

            //keep '<' and '>' out of the chars below
            prePunct = new char[] { ' ', '"', '\'','/','(','{','[',
                                    '-',
                                    ':',
                                    '—', '―','‘', '’', '‚', '“', '”', '„', '‟', '‵', '‶',
                                    '¡', '¿', '«', '»','〈','《', '「', '『', '【', '〔', '〖', '〘', '〚', 
                                    '〝', '〞', '〟', '〃', 
                                    '〰', '〜',
                                    '﹙', '﹜', '﹞', '＂', '＇', '＇', '［', '｛', '｟', '｢',
                                    '\u200E', '\u200F',
                                    'x','X'};

            // Together with prePunct, the characters allowed right after and right before a match
            // for it to count as standalone; both hold x and X so each side of 3x4 passes.
            postPunct = new char[] {' ','.','?','!',':',
                                    ',', ';', 
                                    '-','"','\'','/',')','}',']',
                                    '‐', '‒', '–','—','―','‘','’','‚', '“', '”','„','‟',
                                    '…', '′', '″', 
                                    '‼', '‽', '⁇', '⁈', '⁉', '«', '»',
                                    '。', '、', '〉', '》', '」', '』', '】', '〕', 
                                    '〗', '〙', '〛', '〝', '〞', '〟', 
                                    '〃', 
                                    '〰', '〜', '﹐', '﹑', '﹒', '﹔', '﹕', '﹖', '﹗', 
                                    '﹘', '﹚', '﹛', '﹝', '！', '＂', 
                                    '＇', '）', '，', '．', '？', '］', '｝', '｠', 
                                    '｡', '｣', '､',
                                    '\u200E', '\u200F',
                                    'x','X'};
            // lookupRegexes feeds the lookup path and QARegexes feeds LookupForQA; only the first
            // holds enclosed numerals and only the second holds dates.
            lookupRegexes = new List<LookupPattern>();
            QARegexes = new List<LookupPattern>();

            StringBuilder pnrSymbols = new StringBuilder("[");
            foreach (char chPnr in preNrSymbols)
                pnrSymbols.Append(chPnr);

            // At most one currency symbol followed by at most one sign, in that order, so $-5
            // matches from the $ while -$5 matches only from the $.
            string preNrAndSignSymbols = pnrSymbols.ToString() + @"]{0,1}[\-–\u2012\u00b1\+]{0,1}";//exclamation marks have to be placed correctly into regex
            string ms = measurements;

            engZeroFractionWithMeasurement = preNrAndSignSymbols + engZeroFraction + ms;

            Regex threeform = new Regex(enclosedNumerals);
            lookupRegexes.Add(new LookupPattern(threeform, NumberHit.NumberType.Symbols));

            // Each numeric pattern is prefix, shape and optional suffix; the same Regex object
            // goes into both lists.
            string ft = preNrAndSignSymbols + ungroupedfractions + ms;
            Regex f = new Regex(ft);
            lookupRegexes.Add(new LookupPattern(f, NumberHit.NumberType.UnGrouped));
            QARegexes.Add(new LookupPattern(f, NumberHit.NumberType.UnGrouped));

            Regex gf1 = new Regex(preNrAndSignSymbols + groupedfractions1 + ms);
            lookupRegexes.Add(new LookupPattern(gf1, NumberHit.NumberType.Grouped));
            QARegexes.Add(new LookupPattern(gf1, NumberHit.NumberType.Grouped));

            Regex gf2 = new Regex(preNrAndSignSymbols + groupedfractions2 + ms);
            lookupRegexes.Add(new LookupPattern(gf2, NumberHit.NumberType.Grouped));
            QARegexes.Add(new LookupPattern(gf2, NumberHit.NumberType.Grouped));

            Regex gf3 = new Regex(preNrAndSignSymbols + groupedfractions3 + ms);
            lookupRegexes.Add(new LookupPattern(gf3, NumberHit.NumberType.Grouped));
            QARegexes.Add(new LookupPattern(gf3, NumberHit.NumberType.Grouped));

            Regex gf4 = new Regex(preNrAndSignSymbols + groupedfractions4 + ms);
            lookupRegexes.Add(new LookupPattern(gf4, NumberHit.NumberType.Grouped));
            QARegexes.Add(new LookupPattern(gf4, NumberHit.NumberType.Grouped));

            Regex gf5 = new Regex(preNrAndSignSymbols + groupedfractions5 + ms);
            lookupRegexes.Add(new LookupPattern(gf5, NumberHit.NumberType.Grouped));
            QARegexes.Add(new LookupPattern(gf5, NumberHit.NumberType.Grouped));

            Regex gf6 = new Regex(preNrAndSignSymbols + groupedfractions6 + ms);
            lookupRegexes.Add(new LookupPattern(gf6, NumberHit.NumberType.Grouped));
            QARegexes.Add(new LookupPattern(gf6, NumberHit.NumberType.Grouped));

            // A date match that fails canBeDate is kept as MixedAnything.
            Regex date1 = new Regex(date);
            QARegexes.Add(new LookupPattern(date1, NumberHit.NumberType.Date));

            Regex seq2 = new Regex(sequence1);
            lookupRegexes.Add(new LookupPattern(seq2, NumberHit.NumberType.Other));
            QARegexes.Add(new LookupPattern(seq2, NumberHit.NumberType.Other));
        }

        public NumberRecognizer(ImmersiveNumberSettings sourceNumberSettings, ImmersiveNumberSettings targetNumberSettings)
        {
            this.targetNumberSettings = targetNumberSettings;

            if (sourceNumberSettings == null || targetNumberSettings == null) { throw new ArgumentException("Source/Target settings cannot be null."); }
            
            this.sourceNumberSettings = sourceNumberSettings;

            // mixedWhatEver is static, so each construction overwrites it, while the compiled
            // pattern stays per instance. It matches tokens of letters, digits, slashes, dots,
            // asterisks and dashes holding at least one digit; the class after the required digit
            // lacks the comma, so 12, matches as 12.
            if (!LanguageData.IsNonspacingLanguage(sourceNumberSettings.LanguageCode))
                mixedWhatEver = @"[\\/\.,\*\-\u2010\u2013\u2212\u2014\p{N}\p{Ll}\p{Lu}\p{Lo}]*\p{N}[\\/\.\*\-\u2010\u2013\u2212\u2014\p{N}\p{Ll}\p{Lu}\p{Lo}]*";
            else
                mixedWhatEver = @"[\\/\.,\*\-\u2010\u2013\u2212\u2014\p{N}\p{Ll}\p{Lu}\p{Lo}-" + exceptions + @"]*\p{N}[\\/\.\*\-\u2010\u2013\u2212\u2014\p{N}\p{Ll}\p{Lu}\p{Lo}-" + exceptions + @"]*";

            mixedWhateverPattern = new LookupPattern(new Regex(mixedWhatEver), NumberHit.NumberType.MixedAnything);

            // Only for source codes starting with eng; both fields share one Regex and stay null
            // otherwise, which findNumbers and findQANumbers check. It matches forms like .5 or
            // $.5 kg.
            if (sourceNumberSettings.LanguageCode.StartsWith("eng"))
            {
                Regex myPattern = new Regex(engZeroFractionWithMeasurement);
                engZeroFractionNumbersPattern = new LookupPattern(myPattern, NumberHit.NumberType.UnGrouped);
                engZeroFractionNumbersPatternQA = new LookupPattern(myPattern, NumberHit.NumberType.UnGrouped);
            }
        }

        /// <summary>
        /// A tag-free, whitespace-trimmed stretch: StartPos is the plain-text offset of its first
        /// char, RangeText keeps each char's flags, and match indices are relative to RangeText.
        /// </summary>
        private class NoTagRange
        {
            public readonly int           StartPos;
            public readonly FormattedString RangeText;

            public NoTagRange(int startPos, FormattedString rangeText)
            {
                this.StartPos  = startPos;
                this.RangeText = rangeText;
            }
        }

        private class LookupPattern
        {
            public Regex Pattern { get; private set; }

            public NumberHit.NumberType NumberType { get; private set; }

            public LookupPattern(Regex pattern, NumberHit.NumberType numberType)
            {
                Pattern = pattern;
                NumberType = numberType;
            }
        }

        private ImmersiveNumberSettings targetNumberSettings;

        private ImmersiveNumberSettings sourceNumberSettings;

        private static List<LookupPattern> lookupRegexes;
        private static List<LookupPattern> QARegexes;
        private static string ungroupedfractions;

        private static string groupedfractions1;
        private static string groupedfractions2;
        private static string groupedfractions3;
        private static string groupedfractions4;
        private static string groupedfractions5;
        private static string groupedfractions6;

        private static string date;
        private static string mixedWhatEver;
        private LookupPattern mixedWhateverPattern;

        private static string exceptions;

        private static string sequence1;

        private static string engZeroFraction;
        private static string engZeroFractionWithMeasurement;
        private LookupPattern engZeroFractionNumbersPattern;
        private LookupPattern engZeroFractionNumbersPatternQA;

        private static string enclosedNumerals;

        private static string measurements;

        private static string justDigits;
        private static LookupPattern justDigitsPattern;

        private static char[] preNrSymbols;
        private static char[] signChars;

        private static char[] prePunct;
        private static char[] postPunct;

        /// <summary>
        /// Texts of matches seen so far; it lives as long as the instance and nothing in this class
        /// clears it.
        /// </summary>
        private Dictionary<string, Match> repDict = new Dictionary<string, Match>();

        /// <summary>
        /// Hands the segment and the private lookup method to ChangeTrackedLookupExecuter, passing
        /// performOnOriginalView through; the array comes from that executer.
        /// </summary>
        public NumberHit[] Lookup(Segment lookupSegment, bool performOnOriginalView = false)
        {
            return ChangeTrackedLookupExecuter.Instance.Lookup(lookupSegment, lookup, performOnOriginalView);
        }

        /// <summary>
        /// Transformation precedes getXNumbers because XNumber text is built from each part's
        /// TargetText; makeBestHits comes last so XNumber hits compete with the parts they cover.
        /// </summary>
        private List<NumberHit> lookup(Segment lookupSegment)
        {
            List<NoTagRange> ranges = splitByTags(lookupSegment);

            List<NumberHit> numberHits = findNumbers(lookupSegment, ranges);
            transformAllNumbers(numberHits, this.targetNumberSettings);
            getXNumbers(lookupSegment, ref numberHits);
            return makeBestHits(numberHits);
        }

        /// <summary>
        /// Positions are mapped to the change-tracked view only at the end, after the merging and
        /// sorting that rely on final-view positions.
        /// </summary>
        public void LookupForQA(Segment lookupSegment, out List<NumberHit> transformedHits, out List<NumberHit> justDigits)
        {
            List<NoTagRange> ranges = splitByTags(lookupSegment);

            List<NumberHit> numberHits = findQANumbers(lookupSegment, ranges);
            transformAllNumbers(numberHits, this.targetNumberSettings);

            transformedHits = makeBestHits(numberHits);

            // Starts are unique after makeBestHits, so this gives a full order, last hit first.
            transformedHits.Sort(
                (x, y) => y.StartPosInSegment.CompareTo(x.StartPosInSegment)
                );

            justDigits = lookupSimpleNumbers(lookupSegment, ranges);

            correctQAHitPositions(lookupSegment, transformedHits);
            correctQAHitPositions(lookupSegment, justDigits);

            return;
        }

        /// <summary>
        /// Converts each hit's final-view range to the change-tracked range and lets the hit update
        /// its data from that subsegment; the foreach casts each NumberHit to
        /// IPositionTransformableHit.
        /// </summary>
        private void correctQAHitPositions(Segment lookupSegment, List<NumberHit> hits)
        {
            foreach (IPositionTransformableHit hit in hits)
            {
                CharRange realRange = lookupSegment.FinalRange2ChangeTrackedRange(
                    IntRange.CreateFromStartLength(hit.StartPosInSegment.Value, hit.LengthInSegment)
                );
                Segment realSegment = lookupSegment.Subsegment(realRange);
                hit.CorrectPositionRelatedData(realRange, realSegment);
            }
        }

        public static void SortHitsByStartPosAsc(NumberHit[] hits)
        {
            Array.Sort(hits, compareHitsAsTheyShouldAppear);
        }

        /// <summary>
        /// Collects raw hits without resolving overlaps: per range the static patterns run first,
        /// then the mixed pattern, then the English one when present, so hits may share starts or
        /// nest.
        /// </summary>
        private List<NumberHit> findNumbers(Segment segment, List<NoTagRange> ranges)
        {
            List<NumberHit> hitlist = new List<NumberHit>();
            foreach (NoTagRange ntr in ranges)
            {
                foreach (LookupPattern lp in lookupRegexes)
                    addMoreMatches(hitlist, segment, ntr, lp.Pattern, lp.NumberType);

                addMoreMatches(hitlist, segment, ntr, mixedWhateverPattern.Pattern, mixedWhateverPattern.NumberType);
                if (engZeroFractionNumbersPattern != null)
                    addMoreMatches(hitlist, segment, ntr, engZeroFractionNumbersPattern.Pattern, engZeroFractionNumbersPattern.NumberType);
            }
            return hitlist;
        }

        private List<NumberHit> findQANumbers(Segment segment, List<NoTagRange> ranges)
        {
            List<NumberHit> hitlist = new List<NumberHit>();
            foreach (NoTagRange ntr in ranges)
            {
                foreach (LookupPattern lp in QARegexes)
                    addMoreMatches(hitlist, segment, ntr, lp.Pattern, lp.NumberType);

                addMoreMatches(hitlist, segment, ntr, mixedWhateverPattern.Pattern, mixedWhateverPattern.NumberType);
                if (engZeroFractionNumbersPatternQA != null)
                    addMoreMatches(hitlist, segment, ntr, engZeroFractionNumbersPatternQA.Pattern, engZeroFractionNumbersPatternQA.NumberType);
            }
            return hitlist;
        }

        private void transformAllNumbers(List<NumberHit> hits, ImmersiveNumberSettings numberSettings)
        {
            // Symbols and MixedAnything hits are never passed to NumberTransformer, and nothing is
            // passed when FormatNumbers is off.
            foreach (NumberHit hit in hits)
                if (hit.NumberStructure.OriginalGroupType != NumberHit.NumberType.Symbols && hit.NumberStructure.OriginalGroupType != NumberHit.NumberType.MixedAnything && numberSettings.FormatNumbers)
                    NumberTransformer.TransformNumberInHit(hit, numberSettings);
        }

        /// <summary>
        /// Joins numbers linked by an x into XNumber hits added to the list. Only Grouped,
        /// UnGrouped and Other hits take part; a chain grows while a hit is followed by optional
        /// tags, at most one whitespace, x or X, again optional whitespace and tags, and another
        /// hit starting exactly there. Lists with fewer than two hits are left unchanged.
        /// </summary>
        private void getXNumbers(Segment source, ref List<NumberHit> hits)
        {
            if (hits == null || hits.Count < 2)
                return;

            List<NumberHit> workinghits = hits.FindAll((h) =>
                {
                    return h.NumberStructure.OriginalGroupType == NumberHit.NumberType.Grouped || h.NumberStructure.OriginalGroupType == NumberHit.NumberType.UnGrouped || h.NumberStructure.OriginalGroupType == NumberHit.NumberType.Other;
                });
            // Ascending starts with longer hits first, so the skip test below drops shorter hits
            // nested in the one just used.
            workinghits.Sort(compareHitsAsTheyShouldAppear);
            SegmentBuilder newsb = new SegmentBuilder();

            // firstAppend stays true while the builder holds only the first number of a possible
            // chain; offset is the source start of the chain.
            bool firstAppend = true;
            int offset = 0;
            int nextChar = 0;
            List<NumberHit> xNumbersList = new List<NumberHit>();
            IntRange currhitrange = IntRange.Invalid;

            for (int i = 0; i < workinghits.Count; ++i)
            {
                NumberHit currhit = workinghits[i];
                if (currhit.StartPosInSegment.Value >= currhitrange.Start && currhit.StartPosInSegment.Value + currhit.LengthInSegment <= currhitrange.End) { continue; }
                else
                {
                    currhitrange = IntRange.CreateFromStartLength(currhit.StartPosInSegment.Value, currhit.LengthInSegment);
                    nextChar = currhit.StartPosInSegment.Value + currhit.LengthInSegment;
                }

                // An empty builder starts a new chain: tags just before the hit are copied, and
                // offset becomes the first such tag or the hit start.
                if (newsb.Length != 0) firstAppend = false;
                else offset = AppendTagsIfAny(newsb, source, currhit.StartPosInSegment.Value - 1, true);
                newsb.AppendFormattedString(currhit.TargetText);
                nextChar = AppendTagsIfAny(newsb, source, nextChar);

                if (nextChar < source.FinalText.Length && CharType.IsWhiteSpace(source.FinalText[nextChar].CharValue))
                {
                    newsb.AppendFormattedChar(source.FinalText[nextChar]);
                    ++nextChar;
                }

                nextChar = AppendTagsIfAny(newsb, source, nextChar);
                // Trace for 3 x 4 with hits at 0 and 4: after 3 and its space nextChar is 2, the x
                // and the next space bring it to 4, and the hit 4 starts there, so the chain stays
                // open.
                bool xFollows = nextChar < source.FinalText.Length && char.ToUpper(source.FinalText[nextChar].CharValue) == 'X';
                if (xFollows)
                {
                    newsb.AppendFormattedChar(source.FinalText[nextChar]);
                    ++nextChar;
                    nextChar = AppendTagsIfAny(newsb, source, nextChar);
                    if (nextChar < source.FinalText.Length && CharType.IsWhiteSpace(source.FinalText[nextChar].CharValue))
                    {
                        newsb.AppendFormattedChar(source.FinalText[nextChar]);
                        ++nextChar;
                    }
                    nextChar = AppendTagsIfAny(newsb, source, nextChar);
                }
                else if (firstAppend)
                {
                    // No x after the first number, so the builder is dropped and a later hit may
                    // start a chain.
                    newsb = new SegmentBuilder();
                    continue;
                }

                NumberHit nexthit = workinghits.Find((h) =>
                {
                    return h.StartPosInSegment == nextChar;
                });
                // Closing: the span ends after the current hit plus its tags, and any trailing x
                // or whitespace copied after the last number is trimmed. For 3 x 4 the span is
                // offset 0, length 5, and the text is both TargetTexts joined by the copied x and
                // spaces.
                if ((i == workinghits.Count - 1 || nexthit == null || !xFollows))
                {
                    nextChar = currhit.StartPosInSegment.Value + currhit.LengthInSegment;
                    nextChar = AppendTagsIfAny(newsb, source, nextChar, false, true);
                    for (int j = newsb.Length - 1; newsb.GetElementAt(j).CharValue == 'x' || newsb.GetElementAt(j).CharValue == 'X' || CharType.IsWhiteSpace(newsb.GetElementAt(j).CharValue); j--)
                        newsb.RemoveAt(j);
                    Segment scopeXNumberSegment = newsb.ToSegment();
                    int xNumberLength = nextChar - offset;
                    NumberStructure xNumberStructure = new NumberStructure(scopeXNumberSegment.FinalText, FormattedString.Empty, null, null, FormattedString.Empty, NumberHit.NumberType.XNumber);

                    Segment xcalcScopeSegment = source.Subsegment(offset, xNumberLength);
                    xNumbersList.Add(new NumberHit(xcalcScopeSegment, scopeXNumberSegment, xcalcScopeSegment.FinalView.PlainText, scopeXNumberSegment.FinalView.PlainText, offset, xNumberLength, xNumberStructure));

                    newsb = new SegmentBuilder();
                    firstAppend = true;
                }
            }
            hits.AddRange(xNumbersList);
            hits.Sort(compareHitsAsTheyShouldAppear);
        }

        /// <summary>
        /// Walks consecutive marker elements of the final view forwards, or backwards with
        /// backwardsInSource, copying inline tags with flags and structural tags unless
        /// skipInTarget. Forwards it returns the first non-marker position; backwards it returns
        /// the lowest marker reached, or nextChar + 1 when none, so a call with start - 1 yields
        /// start. Backward copying appends tags in reverse order.
        /// </summary>
        private static int AppendTagsIfAny(SegmentBuilder sbTarget, Segment source, int nextChar, bool backwardsInSource = false, bool skipInTarget = false)
        {
            while (((!backwardsInSource && (nextChar < source.FinalView.Length)) || (backwardsInSource && (nextChar >= 0))) && (source.FinalView[nextChar].IsMarker))
            {
                if (!skipInTarget)
                {
                    if (source.FinalView[nextChar].IsInlineTag)
                        sbTarget.AppendInlineTag(source.FinalView.GetInlineTagAtPos(nextChar), source.FinalView[nextChar].Flags);
                    else
                        sbTarget.AppendStructuralTag();
                }
                if (backwardsInSource)
                    --nextChar;
                else
                    ++nextChar;
            }
            if (backwardsInSource)
                return ++nextChar;
            else
                return nextChar;
        }

        /// <summary>
        /// With formatting on, Grouped and UnGrouped matches are split into a leading sign (in
        /// currency), a currency symbol (aftercurrency), integer digits, fraction digits and the
        /// text after the number; every other case gives a hit whose structure is the whole match.
        /// </summary>
        private NumberHit makeNumberHitFromMatch(Segment sourceSegment, Match match, NumberHit.NumberType type, NoTagRange noTagRange, char sourceDecChar)
        {
            int startInSegment;
            FormattedString signInNumber = FormattedString.Empty;
            int startInMatch, lengthInMatch, lengthInSegment;
            FormattedString decimalSymbol = FormattedString.Empty;
            SegmentBuilder nrSegment = new SegmentBuilder();
            FormattedChar currency = new FormattedChar('\0', 0);
            FormattedChar aftercurrency = new FormattedChar('\0', 0);
            int startOfNumber = 0;

            Segment noTagRangeSegment = BuildSubSegmentFromMatch(match, noTagRange.RangeText, 0);
            FormattedString fs = noTagRangeSegment.FinalText;

            startInSegment = noTagRange.StartPos + match.Index;
            lengthInMatch = match.Length;
            lengthInSegment = lengthInMatch;

            if ((type == NumberHit.NumberType.Grouped || type == NumberHit.NumberType.UnGrouped) && targetNumberSettings.FormatNumbers)
            {
                // A sign with nothing numeric before it, as in -5, is kept; one right after a
                // digit, as in the -20 of 10-20, is a dash, so the hit's source range starts one
                // char later.
                if (!char.IsNumber(fs[0].CharValue) && signChars.Contains(fs[0].CharValue))
                {
                    if (match.Index == 0 || !char.IsNumber(sourceSegment.FinalText[noTagRange.StartPos + match.Index - 1].CharValue))
                        currency = fs[0];
                    else if (match.Index != 0)
                    {
                        ++startInSegment;
                        --lengthInSegment;
                    }

                    ++startOfNumber;
                }
                if (!char.IsNumber(fs[startOfNumber].CharValue) && preNrSymbols.Contains(fs[startOfNumber].CharValue))
                {
                    aftercurrency = fs[startOfNumber];
                    ++startOfNumber;
                }

                int i = startOfNumber;
                startInMatch = startOfNumber;
                int endOfNumber;
                // Skips a unit suffix back to the last digit; a letter right before that digit
                // marks a unit such as m2, so in 5 m2 the scan continues and stops at index 0.
                endOfNumber = lengthInMatch - 1;
                for (; endOfNumber >= 0 && !char.IsNumber(fs[endOfNumber].CharValue); endOfNumber--) ;
                if (endOfNumber > 1 && char.IsLetter(fs[endOfNumber - 1].CharValue))
                {
                    --endOfNumber;
                    for (; endOfNumber >= 0 && !char.IsNumber(fs[endOfNumber].CharValue); endOfNumber--) ;
                }

                if (aftercurrency.CharValue == '\0')
                {
                    // With no currency symbol, the text after the last digit, past one whitespace,
                    // becomes the suffix: m2 for 5 m2.
                    int after = (endOfNumber != fs.Length - 1 && CharType.IsWhiteSpace(fs[endOfNumber + 1].CharValue)) ? endOfNumber + 2 : endOfNumber + 1;
                    Segment scopeToAfter = BuildSubSegmentFromMatch(match, noTagRange.RangeText, after);
                    signInNumber = scopeToAfter.FinalText;
                }
                int decimalPos = endOfNumber;
                int lastNonnumber = decimalPos;

                for (; endOfNumber >= startOfNumber && char.IsNumber(fs[endOfNumber].CharValue); endOfNumber--) ;//the first ungroupchar that separates the decimal and integer parts of the number. Thisway endOfNumber does not point to the last number of the number, rather it points to the first char of the decimal separator

                if (type == NumberHit.NumberType.Grouped)
                {
                    // For 1,234.56 with a dot decimal the fraction is 56, passed as decimalSymbol,
                    // and digits 0 to 4 give 1234; in 1,234 the comma is a group mark, so all
                    // digits form the integer.
                    if (endOfNumber > 0 && fs[endOfNumber].CharValue == sourceDecChar)
                    {
                        decimalSymbol = noTagRangeSegment.Subsegment(endOfNumber + 1, decimalPos - endOfNumber).FinalText;
                        --endOfNumber;
                    }
                    else
                        endOfNumber = decimalPos;
                    while (i <= endOfNumber)
                    {
                        if (char.IsNumber(fs[i].CharValue))
                            nrSegment.AppendFormattedChar(fs[i]);
                        ++i;
                    }
                    // The plain-text range is mapped to the final view; tempString is the match
                    // from its first digit through the last, without prefix or suffix.
                    IntRange hitrange = sourceSegment.FinalPlainTextRange2FinalRange(IntRange.CreateFromStartLength(startInSegment, lengthInSegment));
                    string tempString = match.Value.Substring(startInMatch, lastNonnumber + 1 - startInMatch);
                    Segment calcNumberSegment = sourceSegment.Subsegment(hitrange.Start, hitrange.Length);
                    return new NumberHit(calcNumberSegment, noTagRangeSegment, tempString, tempString, hitrange.Start, hitrange.Length, new NumberStructure(nrSegment.ToSegment().FinalText, decimalSymbol, currency, aftercurrency, signInNumber, type));
                }
                else if (type == NumberHit.NumberType.UnGrouped)
                {
                    // Either separator is accepted here, since mismatching ones were already
                    // retyped Other by isRightFormatInSource: 3.14 gives integer 3 and fraction
                    // 14.
                    if (endOfNumber > 0)
                    {
                        if (fs[endOfNumber].CharValue == ',' || fs[endOfNumber].CharValue == '.' || fs[endOfNumber].CharValue == '，' || fs[endOfNumber].CharValue == '．')
                        {
                            decimalSymbol = noTagRangeSegment.Subsegment(endOfNumber + 1, decimalPos - endOfNumber).FinalText;
                            --endOfNumber;
                        }
                        else
                            endOfNumber = decimalPos;
                    }
                    else
                    {
                        // A leading dot as in .5 leaves only the fraction 5 and endOfNumber -1, so
                        // no integer part is copied; otherwise, e.g. after a sign, the whole digit
                        // run is the integer.
                        if (endOfNumber == 0 && fs[endOfNumber].CharValue == '.')
                        {
                            decimalSymbol = noTagRangeSegment.Subsegment(endOfNumber + 1, decimalPos - (endOfNumber)).FinalText;
                            endOfNumber = -1;
                        }
                        else
                            endOfNumber = decimalPos;
                    }
                    if (endOfNumber != -1)
                        nrSegment.AppendSegment(noTagRangeSegment.Subsegment(i, endOfNumber - i + 1));
                    IntRange hitrange = sourceSegment.FinalPlainTextRange2FinalRange(IntRange.CreateFromStartLength(startInSegment, lengthInSegment));
                    string tempString = match.Value.Substring(startInMatch, lastNonnumber + 1 - startInMatch);
                    Segment calcNumberSegment = sourceSegment.Subsegment(hitrange.Start, hitrange.Length);
                    return new NumberHit(calcNumberSegment, noTagRangeSegment, tempString, tempString, hitrange.Start, hitrange.Length, new NumberStructure(nrSegment.ToSegment().FinalText, decimalSymbol, currency, aftercurrency, signInNumber, type));
                }
            }

            // Fallback for other types and for formatting off, where Grouped or UnGrouped become
            // Other.
            IntRange plainHitRange = sourceSegment.FinalPlainTextRange2FinalRange(IntRange.CreateFromStartLength(startInSegment, lengthInSegment));
            Segment plainNumberSegment = sourceSegment.Subsegment(plainHitRange.Start, plainHitRange.Length);
            if (!targetNumberSettings.FormatNumbers && (type == NumberHit.NumberType.Grouped || type == NumberHit.NumberType.UnGrouped))
                type = NumberHit.NumberType.Other;
            return new NumberHit(plainNumberSegment, noTagRangeSegment, plainNumberSegment.FinalView.PlainText, noTagRangeSegment.FinalView.PlainText, plainHitRange.Start, plainHitRange.Length, new NumberStructure(fs, FormattedString.Empty, null, null, FormattedString.Empty, type));
        }

        /// <summary>
        /// Rebuilds the match from positionInMatch with each char's flags taken from the range text
        /// at the same offset, so the match must come from noTagRangeText.
        /// </summary>
        private static Segment BuildSubSegmentFromMatch(Match matchInRange, FormattedString noTagRangeText, int positionInMatch)
        {
            var sb = new SegmentBuilder();

            for (int i = positionInMatch; i < matchInRange.Value.Length; ++i)
                sb.AppendChar(matchInRange.Value[i], noTagRangeText[matchInRange.Index + i].Flags);

            return sb.ToSegment();
        }

        /// <summary>
        /// A match is dropped when isRepetition or containsWord rejects it, or when it is not
        /// standalone: the char before must be whitespace or in prePunct, the char after whitespace
        /// or in postPunct.
        /// </summary>
        private void addMoreMatches(List<NumberHit> hits, Segment sourceSegment, NoTagRange ntr, Regex expression, NumberHit.NumberType type)
        {
            MatchCollection matches = expression.Matches(ntr.RangeText.ToString());
            NumberHit numHit;
            foreach (Match m in matches)
            {
                bool beginCorrectly = true;
                NumberHit.NumberType foundType = type;

                if (!isRepetition(m, type) && !containsWord(m.Value, type))
                {
                    // Types are refined: impossible dates become MixedAnything, Grouped or
                    // UnGrouped shapes disagreeing with the source settings become Other, and a
                    // mixed token ending in a dot at the range end becomes VeryLowPriorityMixed.
                    if (type == NumberHit.NumberType.Date && !canBeDate(m.Value)) foundType = NumberHit.NumberType.MixedAnything;
                    if (type == NumberHit.NumberType.UnGrouped || type == NumberHit.NumberType.Grouped)
                        if (!isRightFormatInSource(m.Value, type, this.sourceNumberSettings.DecimalSymbol, this.sourceNumberSettings.GroupingChar)) foundType = NumberHit.NumberType.Other;

                    if (type == NumberHit.NumberType.MixedAnything)
                        if (m.Value.EndsWith(".") && (m.Index + m.Value.Length == ntr.RangeText.Length)) foundType = NumberHit.NumberType.VeryLowPriorityMixed;

                    //ami a számhoz közvetlonül hozzákapcsolódhat:
                    if (m.Index != 0 && !CharType.IsWhiteSpace(ntr.RangeText[m.Index - 1].CharValue) && !prePunct.Contains(ntr.RangeText[m.Index - 1].CharValue)) beginCorrectly = false;
                    // In 10-20 the match -20 follows a digit yet still counts;
                    // makeNumberHitFromMatch drops its dash.
                    if (!beginCorrectly && signChars.Contains(ntr.RangeText[m.Index].CharValue) && m.Index != 0 && char.IsNumber(ntr.RangeText[m.Index - 1].CharValue)) beginCorrectly = true;
                    if (beginCorrectly && m.Index + m.Length < ntr.RangeText.Length && !CharType.IsWhiteSpace(ntr.RangeText[m.Index + m.Length].CharValue) && !postPunct.Contains(ntr.RangeText[m.Index + m.Length].CharValue)) beginCorrectly = false;


                    if (type == NumberHit.NumberType.Symbols) beginCorrectly = true;
                    if (beginCorrectly)
                    {
                        numHit = makeNumberHitFromMatch(sourceSegment, m, foundType, ntr, this.sourceNumberSettings.DecimalSymbol);
                        // A hit is kept unless it has both a non-zero Currency char and a
                        // non-empty suffix.
                        if (numHit != null)
                            if (numHit.NumberStructure.Currency.CharValue == 0 || numHit.NumberStructure.AfterNumber == FormattedString.Empty)
                                hits.Add(numHit);
                    }
                }
            }
        }

        /// <summary>
        /// One JustDigits hit per digit run in each range with no filtering, so 1,234.5 yields 1,
        /// 234 and 5.
        /// </summary>
        private List<NumberHit> lookupSimpleNumbers(Segment lookupSegment, List<NoTagRange> ranges)
        {
            List<NumberHit> hitlist = new List<NumberHit>();
            Regex r = new Regex(justDigits);
            foreach (NoTagRange ntr in ranges)
            {
                MatchCollection mc = r.Matches(ntr.RangeText.ToString());
                foreach (Match m in mc)
                {
                    FormattedString digitsText = BuildSubSegmentFromMatch(m, ntr.RangeText, 0).FinalText;
                    IntRange hitrange = lookupSegment.FinalPlainTextRange2FinalRange(IntRange.CreateFromStartLength(ntr.StartPos + m.Index, m.Value.Length));
                    NumberStructure struct1 = new NumberStructure(digitsText, FormattedString.Empty, null, null, FormattedString.Empty, NumberHit.NumberType.JustDigits);
                    Segment calcNumberSegment = lookupSegment.Subsegment(hitrange.Start, hitrange.Length);
                    NumberHit newhit = new NumberHit(calcNumberSegment, SegmentBuilder.CreateFromString(m.Value), calcNumberSegment.FinalView.PlainText, m.Value, hitrange.Start, hitrange.Length, struct1);
                    hitlist.Add(newhit);
                }
            }
            return hitlist;
        }

        private List<NumberHit> makeBestHits(List<NumberHit> hits)
        {
            Dictionary<CharIndex, NumberHit> hitbank = new Dictionary<CharIndex, NumberHit>();
            foreach (NumberHit newhit in hits)
            {
                NumberHit oldhit;
                bool hitwillbeadded = false;
                bool hitwillbereplaced = false;
                // At a taken start, the new hit replaces the old one when isFirstHitBetter prefers
                // it or, at equal length, when its type has the lower enum value; otherwise the
                // first stays.
                bool exists = hitbank.TryGetValue(newhit.StartPosInSegment, out oldhit);

                if (exists && isFirstHitBetter(newhit, oldhit))
                {
                    hitwillbereplaced = true;
                }
                else if ((exists && oldhit.LengthInSegment == newhit.LengthInSegment) && ((int)oldhit.NumberStructure.OriginalGroupType > (int)newhit.NumberStructure.OriginalGroupType))
                {
                    hitwillbereplaced = true;
                }
                else if (!exists)
                {
                    hitwillbeadded = true;
                }

                if (hitwillbereplaced)
                {
                    hitbank[newhit.StartPosInSegment] = newhit;
                }

                if (hitwillbeadded)
                {
                    hitbank.Add(newhit.StartPosInSegment, newhit);
                }
            }

            List<NumberHit> bestHits = new List<NumberHit>(hitbank.Values);
            bestHits.Sort(compareHitsDesc);

            // From the earliest start upwards: while hit i overlaps the next hit and reaches at
            // least its end, the later one is removed. For 3 x 4 at 0, length 5, and 4 at 4,
            // length 1, 5 > 4 and 5 >= 5 remove the 4; a later hit reaching further is kept.
            for (int i = bestHits.Count - 1; i > 0; --i)
            {
                bool hascut = true;
                while (i > 0 & hascut)
                {
                    if ((bestHits[i].StartPosInSegment + bestHits[i].LengthInSegment > bestHits[i - 1].StartPosInSegment) && (bestHits[i].StartPosInSegment + bestHits[i].LengthInSegment >= bestHits[i - 1].StartPosInSegment + bestHits[i - 1].LengthInSegment))
                    {
                        bestHits.RemoveAt(i - 1);
                        --i;
                    }
                    else
                        hascut = false;
                }
            }
            return bestHits;
        }

        /// <summary>
        /// Empty text, no digits or other types give false. It finds the first separator after the
        /// leading digits (øh), the one before the final digit run (ºh) and the separator between
        /// them (last_group), skipping a unit suffix.
        /// </summary>
        private bool isRightFormatInSource(string match, NumberHit.NumberType groupType, char decSep, char groupSep)
        {
            if (String.IsNullOrEmpty(match)) return false;
            if (groupType != NumberHit.NumberType.Grouped && groupType != NumberHit.NumberType.UnGrouped) return false;

            char øh = '\0', ºh = '\0';
            int firstNumberPos;
            int øh_pos = 0;
            int ºt_pos = 0;
            char[] allowedGroupChars;
            if (groupSep == ' ')
                allowedGroupChars = new char[] { ' ', '\u00A0' };
            else if (groupSep == '\'')
                allowedGroupChars = new char[] { '\'', '\u02BB', '\u02BC', '\u2018', '\u2019' };
            else
                allowedGroupChars = new char[] { groupSep };

            char[] allowedDecChars;
            if (decSep == '.')
                allowedDecChars = new char[] { '.', '．' };
            else if (decSep == ',')
                allowedDecChars = new char[] { ',', '，' };
            else
                allowedDecChars = new char[] { decSep };

            int p1 = 0;
            for (; p1 < match.Length && !char.IsNumber(match[p1]); p1++) ;
            if (p1 != match.Length) firstNumberPos = p1;
            else
                return false;

            for (p1 = match.Length - 1; p1 >= 0 && !char.IsNumber(match[p1]); p1--) ;
            if (p1 > 1 && char.IsLetter(match[p1 - 1]))
            {
                --p1;
                for (; p1 >= 0 && !char.IsNumber(match[p1]); p1--) ;
            }
            ºt_pos = p1;

            for (p1 = firstNumberPos; p1 < match.Length && char.IsNumber(match[p1]); p1++) ;
            if (p1 < ºt_pos)
            {
                øh_pos = p1;
                øh = match[p1];
            }

            for (p1 = ºt_pos; p1 >= 0 && char.IsNumber(match[p1]); p1--) ;
            if (p1 > firstNumberPos) ºh = match[p1];

            int end_of_integer_num = p1;

            char last_group = '\0';
            for (p1 = øh_pos + 1; p1 < end_of_integer_num; ++p1)
            {
                if (!char.IsNumber(match[p1]))
                {
                    last_group = match[p1];
                    if (groupSep != '\0' && !allowedGroupChars.Contains(last_group))
                        break; //There shouldn't be double separators anyways, no need to check
                }
            }

            //Specific rules:
            if (groupType == NumberHit.NumberType.Grouped) //checking what is at source
            {
                // With a comma decimal and dot group setting, 1.234,56 passes; 1,234.56 fails at
                // once since its first separator is no group mark.
                if (!allowedGroupChars.Contains(øh)) return false;//grouped numbers cannot start with a group symbol or another character
                if (øh == '\0') return false;

                if (!allowedGroupChars.Contains(ºh) && ºh != '\0' && !allowedDecChars.Contains(ºh)) return false;

                if (last_group != '\0' && !allowedGroupChars.Contains(last_group)) return false;
            }
            else if (groupType == NumberHit.NumberType.UnGrouped)
            {
                // An UnGrouped number may hold one separator only, and it must be a decimal mark:
                // with a comma decimal 3.14 fails.
                if (ºh != '\0' && !allowedDecChars.Contains(ºh)) return false;
                if (last_group != '\0') return false;
            }

            return true;
        }

        /// <summary>
        /// Types below JustDigits record their text the first time and are never repetitions;
        /// JustDigits or higher types are rejected when the text was recorded before, in this or an
        /// earlier call.
        /// </summary>
        private bool isRepetition(Match m, NumberHit.NumberType type)
        {
            if ((int)type < (int)NumberHit.NumberType.JustDigits)
            {
                if (!repDict.ContainsKey(m.Value))
                {
                    repDict.Add(m.Value, m);
                    return false;
                }
            }
            else
            {
                if (repDict.ContainsKey(m.Value))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Splits at non-digits; the first group, and the third unless the first was a year, may
        /// exceed 31 only if it parses as a year with the current culture, and other groups above
        /// 31 fail. A trailing dot leaves an empty group, parsed as 0.
        /// </summary>
        private bool canBeDate(string s)
        {

            StringBuilder nr = new StringBuilder();
            bool bFirstGroupIsYear = false;
            List<string> nrHolder = new List<string>();

            foreach (char c in s)
            {
                if (char.IsDigit(c))
                    nr.Append(c);
                else
                {
                    nrHolder.Add(nr.ToString());
                    nr.Clear();
                }
            }
            nrHolder.Add(nr.ToString());


            DateTime tempDate;
            for (int i = 0; i < nrHolder.Count; ++i)
            {
                long temp = parseDifferentDigits(nrHolder[i].ToString());
                if (i == 0 || (i == 2 && !bFirstGroupIsYear))
                {
                    if (temp > 31)
                    {
                        if ((!DateTime.TryParseExact(nrHolder[i], "yyyy", CultureInfo.CurrentCulture, DateTimeStyles.None, out tempDate)) &&
                            (!DateTime.TryParseExact(nrHolder[i], "yy", CultureInfo.CurrentCulture, DateTimeStyles.None, out tempDate)))
                            return false;
                    }
                    if (i == 0 && temp > 31) bFirstGroupIsYear = true;
                }
                else
                {
                    if (temp > 31) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads decimal digits of any script as base 10; an empty string gives 0, and over 19
        /// chars, a non-digit or overflow give -1.
        /// </summary>
        private long parseDifferentDigits(string numberWithDifferentDigits) //CharEnumeration è Numeric Value esetén egy longod a visszatérési érték
        {
            if (numberWithDifferentDigits.Length > 19) //apprx. maximum length of long
                return -1;
            long retVal = 0;
            foreach (char c in numberWithDifferentDigits)
            {
                // This is long.MaxValue / 10, so the multiplication cannot overflow; the check
                // after it covers adding the digit.
                if (retVal > 922337203685477580) //Denary long overflow precheck
                {
                    return -1;
                }
                retVal *= 10;
                int thatdigit = CharUnicodeInfo.GetDecimalDigitValue(c);
                if (thatdigit == -1)
                {
                    return -1;
                }
                if (retVal > long.MaxValue - thatdigit) //Denary long overflow postcheck
                {
                    return -1;
                }
                retVal += thatdigit;
            }
            return retVal;
        }

        /// <summary>
        /// True for a run of three or more lowercase letters, or a capital and two lowercase,
        /// bounded by the text ends or hyphens: abc-12 and 12-Volt count, 12mm does not.
        /// </summary>
        private bool containsWord(string hit, NumberHit.NumberType type)
        {
            switch (type)
            {
                case NumberHit.NumberType.MixedAnything:
                case NumberHit.NumberType.VeryLowPriorityMixed:
                    string pattern = @"(^|[-])((\p{Ll}{3,})|(\p{Lu}\p{Ll}{2,}))($|[-])";
                    Regex lowSetRegex = new Regex(pattern);
                    MatchCollection matches = lowSetRegex.Matches(hit);
                    if (matches.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// Non-null beats null, a non-VeryLowPriorityMixed hit beats one that is, XNumber beats
        /// MixedAnything, then the longer wins, then the lower enum value; ties keep the stored
        /// hit.
        /// </summary>
        private bool isFirstHitBetter(NumberHit h1, NumberHit h2)
        {
            if (h1 == null && h2 == null) return false; //this one always loses the "contest"
            else if (h1 == null && h2 != null) return false;
            else if (h1 != null && h2 == null) return true;

            if (h1.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed && h2.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed) return false; //bigmss { 13.57 }k
            if (h1.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed && h2.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed) return true;

            if (h1.NumberStructure.OriginalGroupType == NumberHit.NumberType.MixedAnything && h2.NumberStructure.OriginalGroupType == NumberHit.NumberType.XNumber) return false; //bigmss { 13.57 }k
            if (h1.NumberStructure.OriginalGroupType == NumberHit.NumberType.XNumber && h2.NumberStructure.OriginalGroupType == NumberHit.NumberType.MixedAnything) return true;

            if (h1.LengthInSegment < h2.LengthInSegment) return false;
            if (h1.LengthInSegment > h2.LengthInSegment) return true;
            if ((int)h1.NumberStructure.OriginalGroupType < (int)h2.NumberStructure.OriginalGroupType) return true;

            //different groups should never have the same type, possible, but in that case it doesn't matter which compandato is returned.
            NumberHit.NumberType t1 = h1.NumberStructure.OriginalGroupType;
            NumberHit.NumberType t2 = h2.NumberStructure.OriginalGroupType;
            return false;
        }

        /// <summary>
        /// Descending starts with nulls last; at equal starts non-VeryLowPriorityMixed, XNumber
        /// over MixedAnything, longer, then higher enum value come first.
        /// </summary>
        private int compareHitsDesc(NumberHit h1, NumberHit h2)
        {
            if (h1 == null && h2 == null) return 0;
            else if (h1 == null && h2 != null) return 1;
            else if (h1 != null && h2 == null) return -1;

            if (h1.StartPosInSegment < h2.StartPosInSegment) return 1;
            if (h1.StartPosInSegment > h2.StartPosInSegment) return -1;
            if (h1.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed && h2.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed) return 1; //bigmss { 13.57 }k
            if (h1.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed && h2.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed) return -1;

            if (h1.NumberStructure.OriginalGroupType == NumberHit.NumberType.MixedAnything && h2.NumberStructure.OriginalGroupType == NumberHit.NumberType.XNumber) return 1; //bigmss { 13.57 }k
            if (h1.NumberStructure.OriginalGroupType == NumberHit.NumberType.XNumber && h2.NumberStructure.OriginalGroupType == NumberHit.NumberType.MixedAnything) return -1;


            if (h1.LengthInSegment < h2.LengthInSegment) return 1;
            if (h1.LengthInSegment > h2.LengthInSegment) return -1;
            if ((int)h1.NumberStructure.OriginalGroupType > (int)h2.NumberStructure.OriginalGroupType) return -1;
            if ((int)h1.NumberStructure.OriginalGroupType < (int)h2.NumberStructure.OriginalGroupType) return 1;
            return 0;
        }

        /// <summary>
        /// Ascending starts with nulls first; at equal starts non-VeryLowPriorityMixed, longer,
        /// then lower enum value come first.
        /// </summary>
        private static int compareHitsAsTheyShouldAppear(NumberHit h1, NumberHit h2)
        {
            if (h1 == null && h2 == null) return 0;
            else if (h1 == null && h2 != null) return -1;
            else if (h1 != null && h2 == null) return 1;

            if (h1.StartPosInSegment > h2.StartPosInSegment) return 1;
            if (h1.StartPosInSegment < h2.StartPosInSegment) return -1;

            if (h1.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed && h2.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed) return 1; //bigmss { 13.57 }k
            if (h1.NumberStructure.OriginalGroupType != NumberHit.NumberType.VeryLowPriorityMixed && h2.NumberStructure.OriginalGroupType == NumberHit.NumberType.VeryLowPriorityMixed) return -1;

            if (h1.LengthInSegment < h2.LengthInSegment) return 1;
            if (h1.LengthInSegment > h2.LengthInSegment) return -1;

            if ((int)h1.NumberStructure.OriginalGroupType < (int)h2.NumberStructure.OriginalGroupType) return -1;
            if ((int)h1.NumberStructure.OriginalGroupType > (int)h2.NumberStructure.OriginalGroupType) return 1;
            return 0;
        }

        /// <summary>
        /// Tag positions from AnalyzedSegment.BuildWords are used as plain-text offsets; text
        /// between them and after the last becomes ranges, so no match spans a tag.
        /// </summary>
        private List<NoTagRange> splitByTags(Segment sourceSegment)
        {
            List<NoTagRange> noTagRanges = new List<NoTagRange>();
            int startOfNotag = 0;

            AnalyzedSegment analyzed = AnalyzedSegment.BuildWords(sourceSegment);

            foreach (AnalyzedSegment.Tag tag in analyzed.Tags)
            {
                int i = tag.Pos;

                if (i > startOfNotag)
                {
                    NoTagRange entry = CreateNoTagRange(sourceSegment, startOfNotag, i);
                    if (entry != null)
                        noTagRanges.Add(entry);
                    startOfNotag = i;
                }
            }

            if (startOfNotag != sourceSegment.FinalView.PlainText.Length)
            {
                NoTagRange entry = CreateNoTagRange(sourceSegment, startOfNotag, sourceSegment.FinalView.PlainText.Length);

                if (entry != null)
                    noTagRanges.Add(entry);
            }
            return noTagRanges;
        }

        /// <summary>
        /// Trims both ends, returning null when blank: for ' 7 ' taken from 10 the range starts at
        /// 11 and holds 7, each char with its view flags.
        /// </summary>
        private static NoTagRange CreateNoTagRange(Segment sourceSegment, int start, int end)
        {
            string txt = sourceSegment.FinalView.PlainText.Substring(start, end - start);
            int length = txt.Length;
            txt = txt.TrimStart();
            length -= txt.Length;
            txt = txt.TrimEnd();

            if (String.IsNullOrEmpty(txt))
                return null;

            var sb = new SegmentBuilder();
            for (int i = 0; i < txt.Length; ++i)
            {
                int newpos = sourceSegment.FinalView.FormattedTextPosFromPlain(start + length + i, true);
                sb.AppendChar(txt[i], sourceSegment.FinalView[newpos].Flags);
            }

            return new NoTagRange(start + length, sb.ToSegment().FinalText);
        }
    }
}
