/*
 * Converts text between plain characters and the _xHHHH_ escape form, checks single UTF-16 code
 * units against the XML 1.0 character ranges, and maps entity names to code points and back
 * through fixed lookup classes. UnescapeUSEscapedChars decodes each escape and records where it
 * sat in the input, and it can drop escapes whose character InvalidCharacter rejects.
 * EscapeUSEscapedChars protects text that already looks like an escape by adding an _x005F prefix,
 * and it writes the first CR of each CR CR LF run as _x000D_. Most entity classes keep two
 * parallel arrays, where index i of the names pairs with index i of the values, and search them
 * linearly in both directions. Nothing here holds state beyond static tables and two compiled
 * patterns, so calls can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework.Sdk
{
    public static class XmlEscapeHelper
    {
        #region c# escape content

        /// <summary>
        /// Matches an underscore, x or X, exactly four hex digits and a closing underscore, such as
        /// _x0041_ or _X00e9_. Four hex digits always fit in one UTF-16 code unit, so parsing them
        /// can never overflow a char.
        /// </summary>
        private static Regex unescapeOpenXMLPattern= new Regex(@"_[xX][0-9A-Fa-f]{4}_");
        /// <summary>
        /// Matches a CR that is doubled before an LF. Only the leftmost possible match is taken, so
        /// "\r\r\r\n" matches from its second CR and keeps the first CR as it is.
        /// </summary>
        private static Regex escapePattern = new Regex(@"\r\r\n");


        /// <summary>
        /// Returns true when c cannot appear in an XML 1.0 document. That covers control characters
        /// other than tab, LF and CR, the noncharacters FFFE and FFFF, and any surrogate that is
        /// not a high surrogate directly followed by a low one. Tab (9), LF (A), CR (D) and
        /// everything from 20 to D7FF or from E000 to FFFD reach the final false.
        /// </summary>
        static public bool InvalidCharacter(char c, char? nextc, out bool isSurrogatePair)
        {
            // Cleared first so that every return path leaves a defined value; only the branch for
            // a valid pair sets it to true.
            isSurrogatePair = false;
            if (c < 0x9)
                return true;
            else if (c == 0xB || c == 0xC)
                return true;
            else if (c > 0xD && c < 0x20)
                return true;
            else if (c > 0xD7FF && c < 0xE000)
            {
                // A high surrogate (D800 to DBFF) counts as valid only when nextc is a low
                // surrogate. A null nextc fails the comparison, so the character is reported as
                // invalid.
                if (c > 0xD7FF && c < 0xDC00)
                {
                    if (nextc > 0xDBFF && nextc < 0xE000)
                    {
                        // Tells the caller that c and nextc together form one supplementary code
                        // point.
                        isSurrogatePair = true;
                        return false;
                    }

                    return true;
                }

                // Reached for a low surrogate (DC00 to DFFF) passed as c. It is reported invalid
                // even when it is the second half of a pair, so isSurrogatePair is the only signal
                // that tells a valid pair apart from stray surrogates.
                return true;
            }
            else if (c == 0xFFFE || c == 0xFFFF)
                return true;

            return false;
        }

        /// <summary>
        /// Result of UnescapeUSEscapedChars: the decoded text, plus the positions in the undecoded
        /// input of every escape that was replaced.
        /// </summary>
        public class TextWithUnescapedChars
        {
            public readonly string Text;
            /// <summary>
            /// Null rather than empty when the input held no escape, because the list is only
            /// created at the first match. Each range starts at the escape's index in the original
            /// string. Its length is 6 when the decoded character was kept and 7 when it was
            /// dropped.
            /// </summary>
            public readonly List<IntRange> Ranges;

            public TextWithUnescapedChars(string text, List<IntRange> ranges)
            {
                this.Text = text;
                this.Ranges = ranges;
            }
        }
        
        /// <summary>
        /// Decodes escapes from left to right, always working on the remaining tail of content, so
        /// a decoded character is never searched again. For example, "_x005F_x0041_" gives
        /// "_x0041_": after the first escape, the tail "x0041_" no longer starts with an
        /// underscore. With validateCharacter set, an escape whose code unit InvalidCharacter
        /// rejects is removed with no output; without it, every escape is decoded.
        /// </summary>
        static public TextWithUnescapedChars UnescapeUSEscapedChars(string content, bool validateCharacter = false)
        {
            StringBuilder text = new StringBuilder();
            List<IntRange> escapedRanges = null;

            // Counts the characters already cut off the front of the original content, so diff +
            // match.Index turns a position in the shortened tail back into a position in the
            // original input.
            int diff = 0;

            while (unescapeOpenXMLPattern.IsMatch(content))
            {
                Match match = unescapeOpenXMLPattern.Match(content);

                if (escapedRanges == null)
                {
                    escapedRanges = new List<IntRange>();
                }

                // Copies the literal text before the escape without change.
                text.Append(content.Substring(0, match.Index));

                // Characters 2 to 5 of the match are the four hex digits, so "_x00E9_" gives
                // "00E9" and the code unit E9. A surrogate half is checked with no next character,
                // so with validation on it is always dropped.
                char unescapedChar = (char)Int32.Parse(match.Value.Substring(2, 4), NumberStyles.HexNumber);

                bool skipped = false;
                if (!validateCharacter || !InvalidCharacter(unescapedChar, null, out _))
                {
                    text.Append(unescapedChar);
                    // Set only on the branch that appends the character, and that makes the
                    // recorded range one character shorter.
                    skipped = true;
                }

                // Removes the consumed prefix and the whole escape, so the next search starts
                // right after it.
                content = content.Remove(0, match.Index + match.Length);
                // For example, "a_x0041_b_x0042_" gives the text "aAbB" and the ranges (1, 6) and
                // (9, 6). With validation on, "_x0001_" is dropped and gets a range of length 7.
                escapedRanges.Add(IntRange.CreateFromStartLength(diff + match.Index, match.Length - (skipped ? 1 : 0)));

                // In the example, diff is 1 + 7 = 8 after the first escape, so the second match,
                // at tail index 1, is recorded at 9.
                diff += match.Index + match.Length;
            }

            // Appends whatever follows the last escape, or the whole input when there was no
            // escape.
            text.Append(content);

            return new TextWithUnescapedChars(text.ToString(), escapedRanges);
        }

        /// <summary>
        /// Prepares text so that UnescapeUSEscapedChars returns it unchanged. Each existing _xHHHH_
        /// gets the prefix _x005F, which is the escape of an underscore, so "_x0041_" becomes
        /// "_x005F_x0041_" and decodes back to "_x0041_". A second pass then escapes CR CR LF runs.
        /// </summary>
        static public string EscapeUSEscapedChars(string text)
        {

            StringBuilder result = new StringBuilder();

            // The first pass runs only when some escape-shaped sequence is present, and its output
            // becomes the input of the CR pass.
            if (unescapeOpenXMLPattern.IsMatch(text))
            {
                while (unescapeOpenXMLPattern.IsMatch(text))
                {
                    Match match = unescapeOpenXMLPattern.Match(text);

                    result.Append(text.Substring(0, match.Index));
                    result.Append("_x005F");
                    // Writes the match without its closing underscore, for example "_x0041".
                    result.Append(match.Value.Substring(0, match.Length - 1));

                    // Leaves the closing underscore in text, because it may also open the next
                    // escape. "_x0041_x0042_" becomes "_x005F_x0041_x005F_x0042_", which decodes
                    // back to "_x0041_x0042_".
                    text = text.Remove(0, match.Index + match.Length - 1);
                }

                result.Append(text);
                text = result.ToString();
                // Reset so that the CR pass starts with an empty builder. When no escape was
                // present, result is already empty and text is still the input.
                result = new StringBuilder();
            }

            while (escapePattern.IsMatch(text))
            {
                Match match = escapePattern.Match(text);

                result.Append(text.Substring(0, match.Index));
                // Each CR CR LF becomes _x000D_ followed by the remaining CR LF, so "a\r\r\nb"
                // becomes "a_x000D_\r\nb". The _x000D_ written here is not run through the first
                // pass again.
                result.Append("_x000D_");
                result.Append(match.Value.Substring(1));

                // Removes the whole three-character match, so the CR LF that was just written is
                // not searched again.
                text = text.Remove(0, match.Index + match.Length);
            }

            result.Append(text);

            return result.ToString();
        }

        #endregion
    }
}

namespace RentaZo.DocConverterFramework.Sdk.XmlUtils.EntityGroups
{
    /// <summary>
    /// Arrow entity lookup built on two parallel arrays. names and values must keep the same length
    /// and order, because both lookups pair them by index.
    /// </summary>
    public static class ISOAMSAArrows
    {
        /// <summary>
        /// Returns the code point for an exact, case-sensitive match, or -1 when the name is
        /// absent. "dArr" and "darr2" are separate entries.
        /// </summary>
        public static int getEntity(String name)
        {
            for (int cnt = 0; cnt < names.Length; cnt++)
            {
                if (names[cnt] == name)
                {
                    // Values are stored as hex text, so "21B6" for "cularr" parses to 0x21B6 =
                    // 8630. Every value in this table fits in Int16.
                    return Int16.Parse(values[cnt], System.Globalization.NumberStyles.HexNumber);
                }
            }

            return -1;
        }

        /// <summary>
        /// Reverse lookup: formats Value as uppercase hex without leading zeros and compares it as
        /// text, so 8630 gives "21B6" and returns "cularr". When a value appears more than once, as
        /// "2194" does for "harr", "xhArr" and "xharr", the name at the lowest index wins, which
        /// here is "harr".
        /// </summary>
        public static String getEntity(int Value)
        {
            String hexValue = Value.ToString("X");

            for (int cnt = 0; cnt < values.Length; cnt++)
            {
                if (values[cnt] == hexValue)
                {
                    return names[cnt];
                }
            }

            return null;
        }

        /// <summary>
        /// Index-aligned with values: names[cnt] is the entity whose code is the hex text
        /// values[cnt].
        /// </summary>
        private static String[] names = { "cularr", "curarr", "dArr", "darr2",
                                        "dharl", "dharr", "lAarr", "Larr",
                                       "larr2", "larrhk", "larrlp", "larrtl",
                                        "lhard", "lharu", "hArr", "harr",
                                       "lrarr2", "rlarr2", "harrw", "rlhar2",
                                       "lrhar2", "lsh", "map", "muma",
                                       "nearr", "nlArr", "nlarr", "nhArr",
                                       "nharr", "nrarr", "nrArr", "nwarr",
                                       "olarr", "orarr", "rAarr", "Rarr",
                                       "rarr2", "rarrhk", "rarrlp", "rarrtl",
                                       "rarrw", "rhard", "rharu", "rsh",
                                       "drarr", "dlarr", "uArr", "uarr2",
                                       "vArr", "varr", "uharl",  "uharr",
                                       "xlArr", "xhArr", "xharr", "xrArr" };

        private static String[] values = {"21B6","21B7","21D3","21CA",
                                "21C3","21C2","21DA","219E",
                                "21C7","21A9","21AB","21A2",
                                "21BD","21BC","21D4","2194",
                                "21C6","21C4","21AD","21CC",
                                "21CB","21B0","21A6","22B8",
                                "2197","21CD","219A","21CE",
                                "21AE","219B","21CF","2196",
                                "21BA","21BB","21DB","21A0",
                                "21C9","21AA","21AC","21A3",
                                "219D","21C1","21C0","21B1",
                                "2198","2199","21D1","21C8",
                                "21D5","2195","21BF","21BE",
                                "21D0","2194","2194","21D2"};
    }

    public static class ISOAMSBBinaryOperators
    {
        /// <summary>
        /// Same lookup as in the other entity groups, but parsed with Int32.Parse so that hex
        /// values above 7FFF keep their code.
        /// </summary>
        public static int getEntity(String name)
        {
            for (int cnt = 0; cnt < names.Length; cnt++)
            {
                if (names[cnt] == name)
                {
                    return Int32.Parse(values[cnt], System.Globalization.NumberStyles.HexNumber);
                }
            }
            return -1;
        }

        /// <summary>
        /// Same text comparison as the other groups: 57863 formats as "E207" and returns "ac".
        /// </summary>
        public static String getEntity(int Value)
        {
            String hexValue = Value.ToString("X");

            for (int cnt = 0; cnt < values.Length; cnt++)
            {
                if (values[cnt] == hexValue)
                {
                    return names[cnt];
                }
            }

            return null;
        }

        /// <summary>
        /// Some names differ only in case, such as "Barwed" and "barwed", and the == comparison
        /// keeps them apart.
        /// </summary>
        private static String[] names = { "ac", "acE", "amalg", "barvee",
                                         "Barwed", "barwed", "bsolb", "Cap",
                                         "capand", "capbrcup", "capcap", "capcup",
                                         "capdot", "caps", "ccaps", "ccups",
                                         "ccupssm", "coprod", "Cup", "cupbrcap",
                                         "cupcap", "cupcup", "cupdot", "cupor",
                                         "cups", "cuvee", "cuwed", "Dagger",
                                         "dagger", "diam", "divonx", "eplus",
                                         "hercon", "intcal", "iprod", "loplus",
                                         "lotimes", "lthree", "ltimes", "midast",
                                         "minusb", "minusd", "minusdu", "ncap",
                                         "ncup", "oast", "ocir", "odash",
                                         "odiv", "odot", "odsold", "ofcir",
                                         "ogt", "ohbar", "olcir", "olt",
                                         "omid", "ominus", "opar", "operp",
                                         "oplus", "osol", "Otimes", "otimes",
                                         "otimesas", "ovbar", "plusacir", "plusb",
                                         "pluscir", "plusdo", "plusdu", "pluse",
                                         "plussim", "plustwo", "race", "roplus",
                                         "rotimes", "rthree", "rtimes", "sdot",
                                         "sdotb", "setmn", "simplus", "smashp",
                                         "solb", "sqcap", "sqcaps", "sqcup",
                                         "sqcups", "ssetmn", "sstarf", "subdot",
                                         "sum", "supdot", "timesb", "timesbar",
                                         "timesd", "tridot", "triminus", "triplus",
                                         "trisb", "tritime", "uplus", "veebar",
                                         "wedbar", "wreath", "xcap", "xcirc",
                                         "xcup", "xdtri", "xodot", "xoplus",
                                         "xotime", "xsqcup", "xuplus", "xutri",
                                         "xvee", "xwedge"};

        /// <summary>
        /// Repeated values resolve to the earlier name in the reverse lookup, so "2299", shared by
        /// "odot" and "xodot", returns "odot".
        /// </summary>
        private static String[] values = {"E207","E290","E251","22BD",
                                    "2306","22BC","E280","22D2",
                                    "E281","E271","E273","E26F",
                                    "E261","E275","E279","E278",
                                    "E27A","2210","22D3","E270",
                                    "E26E","E272","228D","E282",
                                    "E274","22CE","22CF","2021",
                                    "2020","22C4","422C7","E268",
                                    "22B9","22BA","E259","E25C",
                                    "E25E","22CB","22C9","2217",
                                    "229F","2238","E25B","E284",
                                    "E283","229B","229A","229D",
                                    "E285","2299","E286","E287",
                                    "E289","E260","E409","E288",
                                    "E40A","2296","E28A","E28B",
                                    "2295","2298","E28C","2297",
                                    "E28D","E40B","E26A","229E",
                                    "E266","2214","E25A","E267",
                                    "E26C","E269","E40C","E25D",
                                    "E40D","22CC","22CA","22C5",
                                    "22A1","2216","E26B","E264",
                                    "E27F","2293","E277","2294",
                                    "E276","E844","22C6","E262",
                                    "2211","E263","22A0","E28E",
                                    "E26D","25EC","E27C","E27B",
                                    "E27E","E27D","228E","22BB",
                                    "E265","2240","22C2","25CB",
                                    "22C3","25BD","2299","2295",
                                    "2297","2294","228E","25B3",
                                    "22C1","22C0"};
    }

    /// <summary>
    /// Delimiter entities in parallel arrays with the same two lookups. No value appears twice, so
    /// a reverse lookup can only match one name.
    /// </summary>
    public static class ISOAMSCDelimiters
    {
        public static int getEntity(String name)
        {
            for (int cnt = 0; cnt < names.Length; cnt++)
            {
                if (names[cnt] == name)
                {
                    // For "lceil", "2308" parses to 0x2308 = 8968.
                    return Int16.Parse(values[cnt], System.Globalization.NumberStyles.HexNumber);
                }
            }
            return -1;
        }

        public static String getEntity(int Value)
        {
            String hexValue = Value.ToString("X");

            for (int cnt = 0; cnt < values.Length; cnt++)
            {
                if (values[cnt] == hexValue)
                {
                    return names[cnt];
                }
            }
            return null;
        }

        private static String[] names = {"dlcorn", "drcorn", "lceil", "lfloor",
                                        "lpargt", "rceil", "rfloor", "rpargt",
                                        "ulcorn", "urcorn"};

        private static String[] values = {"231E","231F","2308","230A",
                                    "29A0","2309","230B","2994",
                                    "231C","231D"};
    }

    /// <summary>
    /// Negated-relation entities in parallel arrays with the same two lookups. Several values are
    /// shared between names.
    /// </summary>
    public static class ISOAMSNNegatedRelations
    {
        public static int getEntity(String name)
        {
            for (int cnt = 0; cnt < names.Length; cnt++)
            {
                if (names[cnt] == name)
                {
                    return Int16.Parse(values[cnt], System.Globalization.NumberStyles.HexNumber);
                }
            }

            return -1;
        }

        /// <summary>
        /// For a shared value such as "2269", used by "gnE" and "gvnE", the loop stops at the first
        /// hit and returns "gnE".
        /// </summary>
        public static String getEntity(int Value)
        {
            String hexValue = Value.ToString("X");

            for (int cnt = 0; cnt < values.Length; cnt++)
            {
                if (values[cnt] == hexValue)
                {
                    return names[cnt];
                }
            }

            return null;
        }

        private static String[] names = {"gnap", "gnE", "gne", "gnsim",
                                        "gvnE", "lnap", "lnE", "lne",
                                        "lnsim", "lvnE", "nap", "ncong",
                                        "nequiv", "ngE", "nge", "nges",
                                        "ngt", "nlE", "nle", "nles",
                                        "nlt", "nltri", "nltrie", "nmid",
                                        "npar", "npr", "npre", "nrtri",
                                        "nrtrie", "nsc", "nsce", "nsim",
                                        "nsime", "nsmid", "nspar", "nsub",
                                        "nsubE", "nsube", "nsup", "nsupE",
                                        "nsupe", "nVDash", "nVdash", "nvDash",
                                        "nvdash", "prnap", "prnE", "prnsim",
                                        "scnap", "scnE", "scnsim", "subnE",
                                        "subne", "supnE", "supne", "vsubnE",
                                        "vsubne", "vsupnE", "vsupne"};

        private static String[] values = {"02A8A","2269","2A88","22E7",
                                    "2269","2A89","2268","2A87",
                                    "22E6","2268","02249","2247",
                                    "2262","2267","2271","2A7E",
                                    "226F","2266","2270","2A7D",
                                    "0226E","22EA","22EC","2224",
                                    "2226","2280","2AAF","22EB",
                                    "22ED","2281","02AB0","2241",
                                    "2244","2224","2226","2284",
                                    "2AC5","2288","2285","2AC6",
                                    "02289","22AF","22AE","22AD",
                                    "22AC","2AB9","2AB5","22E8",
                                    "2ABA","2AB6","022E9","2ACB",
                                    "228A","2ACC","228B","2ACB",
                                    "228A","2ACC","228B"};
    }

    /// <summary>
    /// The five entities predefined by XML, resolved by direct comparison instead of tables. Both
    /// directions cover the same five characters and return -1 or null for anything else.
    /// </summary>
    public static class XMLPredefined
    {
        /// <summary>
        /// Case-sensitive, so "AMP" returns -1.
        /// </summary>
        public static int getEntity(String name)
        {
            if (name == "amp")
                return (int)'&';
            else if (name == "apos")
                return (int)'\'';
            else if (name == "quot")
                return (int)'"';
            else if (name == "gt")
                return (int)'>';
            else if (name == "lt")
                return (int)'<';

            return -1;
        }

        /// <summary>
        /// Converts the code back to a char and switches on it, so 38 returns "amp" and 60 returns
        /// "lt".
        /// </summary>
        public static String getEntity(int charValue)
        {
            switch ((char)charValue)
            {
                case '&':
                    return "amp";
                case '\'':
                    return "apos";
                case '"':
                    return "quot";
                case '>':
                    return "gt";
                case '<':
                    return "lt";
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// HTML entity lookup with parallel arrays, where the values are stored as plain decimal
    /// integers instead of hex text.
    /// </summary>
    public static class HTMLSpecial
    {
        /// <summary>
        /// No parsing is needed, so the stored number is returned directly: "amp" gives 38 and
        /// "nbsp" gives 160.
        /// </summary>
        public static int getEntity(String name)
        {
            for (int cnt = 0; cnt < names.Length; cnt++)
            {
                if (names[cnt] == name)
                {
                    return values[cnt];
                }
            }

            return -1;
        }

        /// <summary>
        /// Compares numbers directly with no hex formatting, so 160 returns "nbsp". With repeated
        /// values, the first index would win.
        /// </summary>
        public static String getEntity(int charValue)
        {
            for (int cnt = 0; cnt < values.Length; cnt++)
            {
                if (values[cnt] == charValue)
                {
                    return names[cnt];
                }
            }

            return null;
        }
        /// <summary>
        /// Index-aligned with values. Pairs such as "Alpha" and "alpha" stay separate entries
        /// because matching is case-sensitive.
        /// </summary>
        private static String[] names = {"Aacute", "aacute", "acirc", "Acirc",
                                "acute", "aelig", "AElig", "Agrave",
                                "agrave", "alefsym", "Alpha", "alpha",
                                "amp", "and", "ang", "aring",
                                "Aring", "asymp", "Atilde", "atilde",
                                "Auml", "auml", "bdquo", "Beta",
                                "beta", "brvbar", "bull", "cap",
                                "Ccedil", "ccedil", "cedil", "cent",
                                "chi", "Chi", "circ", "clubs",
                                "cong", "copy", "crarr", "cup",
                                "curren", "dagger", "Dagger", "dArr",
                                "darr", "deg", "Delta", "delta",
                                "diams", "divide", "eacute", "Eacute",
                                "Ecirc", "ecirc", "egrave", "Egrave",
                                "empty", "emsp", "ensp", "epsilon",
                                "Epsilon", "equiv", "Eta", "eta",
                                "eth", "ETH", "euml", "Euml",
                                "euro", "exist", "fnof", "forall",
                                "frac12", "frac14", "frac34", "frasl",
                                "Gamma", "gamma", "ge", "gt",
                                "hArr", "harr", "hearts", "hellip",
                                "iacute", "Iacute", "icirc", "Icirc",
                                "iexcl", "Igrave", "igrave", "image",
                                "infin", "int", "Iota", "iota",
                                "iquest", "isin", "Iuml", "iuml",
                                "Kappa", "kappa", "lambda", "Lambda",
                                "lang", "laquo", "larr", "lArr",
                                "lceil", "ldquo", "le", "lfloor",
                                "lowast", "loz", "lrm", "lsaquo",
                                "lsquo", "lt", "macr", "mdash",
                                "micro", "middot", "minus", "Mu",
                                "mu", "nabla", "nbsp", "ndash",
                                "ne", "ni", "not", "notin",
                                "nsub", "ntilde", "Ntilde", "Nu",
                                "nu", "oacute", "Oacute", "Ocirc",
                                "ocirc", "OElig", "oelig", "ograve",
                                "Ograve", "oline", "omega", "Omega",
                                "Omicron", "omicron", "oplus", "or",
                                "ordf", "ordm", "Oslash", "oslash",
                                "Otilde", "otilde", "otimes", "Ouml",
                                "ouml", "para", "part", "permil",
                                "perp", "phi", "Phi", "Pi",
                                "pi", "piv", "plusmn", "pound",
                                "Prime", "prime", "prod", "prop",
                                "psi", "Psi", "quot", "radic",
                                "rang", "raquo", "rArr", "rarr",
                                "rceil", "rdquo", "real", "reg",
                                "rfloor", "Rho", "rho", "rlm",
                                "rsaquo", "rsquo", "sbquo", "Scaron",
                                "scaron", "sdot", "sect", "shy",
                                "Sigma", "sigma", "sigmaf", "sim",
                                "spades", "sub", "sube", "sum",
                                "sup", "sup1", "sup2", "sup3",
                                "supe", "szlig", "Tau", "tau",
                                "there4", "Theta", "theta", "thetasym",
                                "thinsp", "THORN", "thorn", "tilde",
                                "times", "trade", "uacute", "Uacute",
                                "uArr", "uarr", "ucirc", "Ucirc",
                                "Ugrave", "ugrave", "uml", "upsih",
                                "upsilon", "Upsilon", "uuml", "Uuml",
                                "weierp", "xi", "Xi", "yacute",
                                "Yacute", "yen", "yuml", "Yuml",
                                "Zeta", "zeta", "zwj", "zwnj"};

        private static int[] values = {193, 225, 226, 194,
                            180, 230, 198, 192,
                            224, 8501, 913, 945,
                            38, 8743, 8736, 229,
                            197, 8776, 195, 227,
                            196, 228, 8222, 914,
                            946, 166, 8226, 8745,
                            199, 231, 184, 162,
                            967, 935, 710, 9827,
                            8773, 169, 8629, 8746,
                            164, 8224, 8225, 8659,
                            8595, 176, 916, 948,
                            9830, 247, 233, 201,
                            202, 234, 232, 200,
                            8709, 8195, 8194, 949,
                            917, 8801, 919, 951,
                            240, 208, 235, 203,
                            8364, 8707, 402, 8704,
                            189, 188, 190, 8260,
                            915, 947, 8805, 62,
                            8660, 8596, 9829, 8230,
                            237, 205, 238, 206,
                            161, 204, 236, 8465,
                            8734, 8747, 921, 953,
                            191, 8712, 207, 239,
                            922, 954, 955, 923,
                            9001, 171, 8592, 8656,
                            8968, 8220, 8804, 8970,
                            8727, 9674, 8206, 8249,
                            8216, 60, 175, 8212,
                            181, 183, 8722, 924,
                            956, 8711, 160, 8211,
                            8800, 8715, 172, 8713,
                            8836, 241, 209, 925,
                            957, 243, 211, 212,
                            244, 338, 339, 242,
                            210, 8254, 969, 937,
                            927, 959, 8853, 8744,
                            170, 186, 216, 248,
                            213, 245, 8855, 214,
                            246, 182, 8706, 8240,
                            8869, 966, 934, 928,
                            960, 982, 177, 163,
                            8243, 8242, 8719, 8733,
                            968, 936, 34, 8730,
                            9002, 187, 8658, 8594,
                            8969, 8221, 8476, 174,
                            8971, 929, 961, 8207,
                            8250, 8217, 8218, 352,
                            353, 8901, 167, 173,
                            931, 963, 962, 8764,
                            9824, 8834, 8838, 8721,
                            8835, 185, 178, 179,
                            8839, 223, 932, 964,
                            8756, 920, 952, 977,
                            8201, 222, 254, 732,
                            215, 8482, 250, 218,
                            8657, 8593, 251, 219,
                            217, 249, 168, 978,
                            965, 933, 252, 220,
                            8472, 958, 926, 253,
                            221, 165, 255, 376,
                            918, 950, 8205, 8204};
    }
}
