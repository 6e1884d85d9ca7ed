/*
 * Holds the regex building blocks for number recognition: character classes, separator-specific
 * patterns for grouped and ungrouped numbers, date and sequence shapes, and a default list of
 * measurement units. Most members are plain pattern text that callers concatenate into larger
 * expressions, so each one must stay a valid regex fragment. Lookup and Qa variants differ only in
 * whether fullwidth separators are accepted. Dashes is the only computed member; it escapes every
 * negative-sign character so it can sit inside a character class.
 */
using System;
using System.Linq;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public static class NumberLookupPatternConstants
    {
        private static readonly Lazy<string> dashes = new Lazy<string>(() =>
            string.Concat(NumberRecognizerPunctuationConstants.NegativeSigns
                .Select(GetUnicodeCharCodeForRegex)));

        public static string Dashes => dashes.Value;

        public static readonly string NumericCharacters = @"\p{N}";
        public static readonly string SuperScriptNumbers = "\u2070\u00b9\u00b2\u00b3\u2074\u2075\u2076\u2077\u2078\u2079";

        /// <summary>
        /// Uses .NET character class subtraction: any \p{N} character except the superscript
        /// digits. A code whose only digit is "²" therefore fails the required-digit slot.
        /// </summary>
        public static readonly string RequisiteNumericCharactersForAlphanumericCodes =
            $"[{NumericCharacters}-[{SuperScriptNumbers}]]";

        public static readonly string Letters = @"\p{Ll}\p{Lu}\p{Lo}";
        public static readonly string UngroupedFractionsForLookup = @"\p{N}+([,\.\uff0e\uff0c]\p{N}+){0,1}";
        public static readonly string UngroupedFractionsForQa = @"\p{N}+([,\.\uff0e]\p{N}+){0,1}";
        /// <summary>
        /// One to three digits, then one or more groups of exactly three digits after a comma, then
        /// an optional '.' fraction. For example, "1,234,567.89" matches as a whole.
        /// </summary>
        public static readonly string GroupedFractions1ForLookup = @"\p{N}{1,3}([,\uff0c]\p{N}{3})+([\.\uff0e]\p{N}+){0,1}";
        public static readonly string GroupedFractions1ForQa = @"\p{N}{1,3}([,]\p{N}{3})+([\.\uff0e]\p{N}+){0,1}";
        public static readonly string GroupedFractions2ForLookup = @"\p{N}{1,3}([\.\uff0e]\p{N}{3})+([,\uff0c]\p{N}+){0,1}";
        public static readonly string GroupedFractions2ForQa = @"\p{N}{1,3}([\.\uff0e]\p{N}{3})+([,]\p{N}+){0,1}";
        public static readonly string GroupedFractions3ForLookup = @"\p{N}{1,3}([ \u00A0]\p{N}{3})+([\.\uff0e]\p{N}+){0,1}";
        public static readonly string GroupedFractions3ForQa = GroupedFractions3ForLookup;
        public static readonly string GroupedFractions4ForLookup = @"\p{N}{1,3}([ \u00A0]\p{N}{3})+([,\uff0c]\p{N}+){0,1}";
        public static readonly string GroupedFractions4ForQa = @"\p{N}{1,3}([ \u00A0]\p{N}{3})+([,]\p{N}+){0,1}";
        public static readonly string GroupedFractions5ForLookup = @"\p{N}{1,3}([\u0027\u02bb\u02bc\u2018\u2019]\p{N}{3})+([,\uff0c]\p{N}+){0,1}";
        public static readonly string GroupedFractions5ForQa = @"\p{N}{1,3}([\u0027\u02bb\u02bc\u2018\u2019]\p{N}{3})+([,]\p{N}+){0,1}";
        public static readonly string GroupedFractions6ForLookup = @"\p{N}{1,3}([\u0027\u02bb\u02bc\u2018\u2019]\p{N}{3})+([\.\uff0e]\p{N}+){0,1}";
        public static readonly string GroupedFractions6ForQa = GroupedFractions6ForLookup;
        /// <summary>
        /// The named group sep and the \k&lt;sep&gt; backreference force both separators to be the
        /// same character. Four digits, a separator, one or two digits, the same separator and one
        /// or two digits matches, but mixing '-' and '/' does not. An optional trailing dot is
        /// included.
        /// </summary>
        public static readonly string Date = @"((\p{N}{4}(?<sep>[.\-/\\])\p{N}{1,2}\k<sep>\p{N}{1,2})|(\p{N}{1,2}(?<sep>[.\-/\\])\p{N}{1,2}\k<sep>(\p{N}{4}|\p{N}{2})))\.?";
        public static readonly string NumericSequenceWithDotsAndCommas = @"\p{N}+([,\.]\p{N}+)+";
        
        /// <summary>
        /// The interpolation only inserts a verbatim literal, so the value is \.\d+, which matches
        /// a bare fraction such as ".5".
        /// </summary>
        public static readonly string EngZeroFraction = $"{@"\.\d+"}";
        
        /// <summary>
        /// One or more characters from three ranges of enclosed numeral symbols.
        /// </summary>
        public static readonly string EnclosedNumerals = "[①-⒛⓪-⓿❶-❾]+";
        
        public static string GetUnicodeCharCodeForRegex(char c)
        {
            return $"\\u{(int)c:X4}";
        }

        /// <summary>
        /// A single string with entries separated by semicolons. It lists superscript and
        /// plain-digit spellings side by side, such as m² and m2, and it also holds currency and
        /// percent symbols.
        /// </summary>
        public static readonly string DefaultMeasurementList = "Ω;yd;W/m²;W/m2;VAC;VA;V/max;V/m;V/EN;V;us;um;ul/min;ug;U/min;TB;t/h;sec;rpm;px;pt;PS;ppm;pmol/L;pF;pcs;Pa;oz;Onm;Ohm;ohm;ºC;oC;ns;Nl/min;Nl/h;ng/ml;ng/L;nF;N/mm²;N/mm2;MWh;MWe;MW;MVA;mV/min;mV;mTc;mT/m;ms;mR/h;mph;MPa;MP;mol/L;mOhm;mmol/l;mmHg;mm³;mm3;mm²;mm2;mm/min;mm/m;mm/hr;mm;ml/s;ml/min;ml/l;ml/hod;mJ/mm2;mJ/mm²;Mio;min;MHz;mH;mGy/h;mg/qm;mg/ml;mg/m3;mg/m³;mg/l;mg/kg;mg/dl;mg/d;mg;Mbit/Sek;Mbit/s;Mbit;mbar;MB/s;mAs;mA/V;mA;m³;m3;m²/g;m2/g;m²;m2;m/sec;m/s;m/min;M/L;m/h;m;LP/mm;lbs;lb;l/s;l/min;l/h;kΩ;KWh/m;kW;kVAr;kVA;kV/IT;kV;ks;kr;kPa;kOhm;km/h;km;KKV;KHz;kHz;kg/t;kg/min;kg/m;kg/h;kg;kbps;Kbit/s;KB/sec;kb/s;K2;K²;K/sec;K/K;K;Hz;inch;in;hPa;HP;HA;h/Tag;h/a;h;Gy/h;gr;GHz;ggr;Gbyte;Gbit/s;Gb/s;GB;Tbit;Tbyte;Tb/s;Tbit/s;PB;Pbyte;gigaflops;GFLOPS;Gflops;terraflops;TFLOPS;Tflops;petaflops;PFLOPS;Pflops;g/qm;g/os;g/min;g/m2;g/m²;g/m;g/l;g/kg;g/h;g/g;g/dl;ft;fr/s;f/s;F;dBA;dB;ct/min;cm;cl;C/h;bits;bit;bar;B/s;amp;Ah;AC;µSv/h;µS/h;µS/cm;µs;µm/m;µm/ft;µm;µL;µH;µGy/s;µg/ml;µg/l;µA;°K/h;°K;°F;°C/W;°C/sec;°C/min;°C;°/s;°;§§;§;€;¥;‴;″;′;˚;$;%";
    }
}
