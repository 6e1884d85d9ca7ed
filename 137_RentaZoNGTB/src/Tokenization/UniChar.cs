/*
 * Classifies a single UTF-16 char into bit-mask categories (whitespace, punctuation subtypes,
 * alphabetic, Hangul, ideographic, hiragana, katakana, non-language). It also maps code points
 * 0xFF00–0xFFEF to ordinary characters through a lookup table built once at type initialization.
 * GetCharInfo tests the explicit punctuation and whitespace sets first, then ranges, and returns
 * on the first match, so the order of the tests settles any overlap. CharInfo wraps the resulting
 * mask and answers flag queries on it. Both methods take one char, so a character outside the
 * Basic Multilingual Plane arrives as two surrogate halves, each classified separately.
 */
namespace RentaZo.NGTB.Tokenization;

///
/// A few utilities to manipulate unicode characters
///
internal static class UniChar
{
    /// <summary>
    /// Immutable wrapper around a category mask. A query is true only when every bit of the tested
    /// constant is set in Mask.
    /// </summary>
    public readonly struct CharInfo
    {
        public readonly uint Mask;

        public const uint MaskHalfFull = 0x01U;
        public const uint MaskPunct = 0x02U;
        /// <summary>
        /// Each punctuation subtype mask holds the MaskPunct bit 0x02 plus one high bit. IsPunct is
        /// therefore true for every subtype, while IsPunctOpen, for instance, needs both bits.
        /// </summary>
        public const uint MaskPunctBreaking = 0x10000002U;
        public const uint MaskPunctIsolated = 0x20000002U;
        public const uint MaskPunctOpen = 0x40000002U;
        public const uint MaskPunctClose = 0x80000002U;
        public const uint MaskPunctAlfa = 0x01000002U;
        public const uint MaskPunctIdeo = 0x02000002U;
        public const uint MaskWS = 0x04U;
        public const uint MaskNonLang = 0x08U;
        public const uint MaskAlfa = 0x10U;
        public const uint MaskHangul = 0x20U;
        /// <summary>
        /// Hangul subtype masks hold the MaskHangul bit 0x20 and reuse the high bits of the
        /// punctuation subtypes. Has still tells them apart by the low bit, and GetCharInfo never
        /// sets MaskPunct and MaskHangul together.
        /// </summary>
        public const uint MaskHangulJamoNorm = 0x10000020U;
        public const uint MaskHangulJamoComp = 0x20000020U;
        public const uint MaskHangulSyllable = 0x40000020U;
        public const uint MaskIdeo = 0x80U;
        public const uint MaskHira = 0x100U;
        public const uint MaskKata = 0x200U;

        public CharInfo(uint mask) { Mask = mask; }

        bool Has(uint m) { return (Mask & m) == m; }
        public bool IsHalfFull => Has(MaskHalfFull);
        public bool IsPunct => Has(MaskPunct);
        public bool IsPunctAlfa => Has(MaskPunctAlfa);
        public bool IsPunctIdeo => Has(MaskPunctIdeo);
        public bool IsPunctBreaking => Has(MaskPunctBreaking);
        public bool IsPunctIsolated => Has(MaskPunctIsolated);
        public bool IsPunctOpen => Has(MaskPunctOpen);
        public bool IsPunctClose => Has(MaskPunctClose);
        public bool IsWS => Has(MaskWS);
        public bool IsNonLang => Has(MaskNonLang);
        public bool IsAlfa => Has(MaskAlfa);
        public bool IsHangul => Has(MaskHangul);
        public bool IsHangulJamoNorm => Has(MaskHangulJamoNorm);
        public bool IsHangulJamoComp => Has(MaskHangulJamoComp);
        public bool IsHangulSyllable => Has(MaskHangulSyllable);
        /// <summary>
        /// Every Hangul subtype mask contains the MaskHangul bit, so this is true exactly when
        /// IsHangul is.
        /// </summary>
        public bool IsKorean => IsHangul || IsHangulJamoNorm || IsHangulJamoComp || IsHangulSyllable;
        public bool IsIdeo => Has(MaskIdeo);
        public bool IsHira => Has(MaskHira);
        public bool IsKata => Has(MaskKata);
    }

    static readonly System.Collections.Generic.HashSet<int> WsSet = new()
    {
        0x0009, 0x0020, 0x00A0, 0x1680, 0x180E,
        0x2002, 0x2003, 0x2004, 0x2005, 0x2006, 0x2007, 0x2008, 0x2009, 0x200A,
        0x200B, 0x200C, 0x202F, 0x205F, 0x2060, 0x3000,
    };

    /// <summary>
    /// Punctuation that stands alone. GetCharInfo tests this set before the open and close sets, so
    /// membership here wins.
    /// </summary>
    static readonly System.Collections.Generic.HashSet<int> PunctIsolatedSet = new()
    {
        0x0021, 0x0022, 0x0027, 0x002C, 0x002D, 0x002E, 0x003A, 0x003B, 0x003F, 0x0060,
        0x00A1, 0x00B6, 0x00B7, 0x00BF,
        0x2010, 0x2011, 0x2012, 0x2013, 0x2014, 0x2015, 0x2024, 0x2025, 0x2026, 0x2027,
        0x2032, 0x2033, 0x2034, 0x2035, 0x2036, 0x2037, 0x203C, 0x203D, 0x2047, 0x2049,
        0x3001, 0x3002, 0x3003, 0x301D, 0x301E, 0x301F, 0x30FB,
        0xFF01, 0xFF02, 0xFF07, 0xFF0C, 0xFF0D, 0xFF0E, 0xFF1E, 0xFF1B, 0xFF1F, 0xFF40,
        0xFF61, 0xFF64, 0xFF65,
    };

    static readonly System.Collections.Generic.HashSet<int> PunctOpenSet = new()
    {
        0x0028, 0x005B, 0x003C, 0x007B, 0x00AB,
        0x2018, 0x201A, 0x201C, 0x201E, 0x2039, 0x2045, 0x2983, 0x2985, 0x2987, 0x2989,
        0x298B, 0x298D, 0x298F, 0x2991, 0x2993, 0x2995, 0x2997, 0x3008, 0x300A, 0x300C,
        0x300E, 0x3010, 0x3014, 0x3016, 0x3018, 0x301A, 0xFF08, 0xFF1C, 0xFF3B, 0xFF5B,
        0xFF5F, 0xFF62,
    };

    static readonly System.Collections.Generic.HashSet<int> PunctCloseSet = new()
    {
        0x0029, 0x003E, 0x005D, 0x007D, 0x00BB,
        0x2019, 0x201B, 0x201D, 0x201F, 0x2040, 0x2046, 0x2984, 0x2986, 0x2988, 0x298A,
        0x298C, 0x298E, 0x2990, 0x2992, 0x2994, 0x2996, 0x2998, 0x3009, 0x300B, 0x300D,
        0x300F, 0x3011, 0x3015, 0x3017, 0x3019, 0x301B, 0xFF09, 0xFF1D, 0xFF3D, 0xFF5D,
        0xFF60, 0xFF63,
    };

    /// <summary>
    /// Examples: 'A' (0x41) is in no set and below 0x1100, so it gets MaskAlfa. '、' (0x3001) is
    /// isolated and inside 0x3000–0x303F, giving MaskPunctIsolated | MaskPunctIdeo = 0x22000002.
    /// Fullwidth '!' (0xFF01) is isolated, at or above 0xFF00 and outside 0xFF61–0xFFDC, giving
    /// MaskPunctIsolated | MaskHalfFull | MaskPunctAlfa = 0x21000003.
    /// </summary>
    public static CharInfo GetCharInfo(char ch)
    {
        int i = ch;

        if (PunctIsolatedSet.Contains(i))
        {
            uint mask = 0;
            if (i >= 0xFF00) mask |= CharInfo.MaskHalfFull;
            // 0x30FB lies outside 0x3000–0x303F, so it is named here to receive MaskPunctIdeo.
            // Members at 0xFF61 and above also get that flag, together with MaskHalfFull.
            mask |= (i >= 0x3000 && i <= 0x303F) || i == 0x30FB ||
                    (i >= 0xFE10 && i <= 0xFE1F) || (i >= 0xFF61 && i <= 0xFFDC)
                ? CharInfo.MaskPunctIdeo
                : CharInfo.MaskPunctAlfa;
            return new CharInfo(CharInfo.MaskPunctIsolated | mask);
        }
        if (PunctOpenSet.Contains(i))
        {
            uint mask = 0;
            if (i >= 0xFF00) mask |= CharInfo.MaskHalfFull;
            mask |= (i >= 0x3000 && i <= 0x303F) ||
                    (i >= 0xFE10 && i <= 0xFE1F) || (i >= 0xFF61 && i <= 0xFFDC)
                ? CharInfo.MaskPunctIdeo
                : CharInfo.MaskPunctAlfa;
            return new CharInfo(CharInfo.MaskPunctOpen | mask);
        }
        if (PunctCloseSet.Contains(i))
        {
            uint mask = 0;
            if (i >= 0xFF00) mask |= CharInfo.MaskHalfFull;
            mask |= (i >= 0x3000 && i <= 0x303F) ||
                    (i >= 0xFE10 && i <= 0xFE1F) || (i >= 0xFF61 && i <= 0xFFDC)
                ? CharInfo.MaskPunctIdeo
                : CharInfo.MaskPunctAlfa;
            return new CharInfo(CharInfo.MaskPunctClose | mask);
        }
        if (i == 0x2014 || i == 0x2015) return new CharInfo(CharInfo.MaskPunctBreaking | CharInfo.MaskPunctAlfa);
        if (WsSet.Contains(i)) return new CharInfo(i >= 0xFF00 ? (CharInfo.MaskHalfFull | CharInfo.MaskWS) : CharInfo.MaskWS);

        // These two blocks are taken whole as isolated punctuation ahead of the broad tests below.
        // Members of 0xFE10–0xFE1F not already in a set get the ideographic flag.
        if (i >= 0x2E00 && i <= 0x2E7F) return new CharInfo(CharInfo.MaskPunctIsolated | CharInfo.MaskPunctAlfa);
        if (i >= 0xFE10 && i <= 0xFE1F) return new CharInfo(CharInfo.MaskPunctIsolated | CharInfo.MaskPunctIdeo);

        // Every code point below 0x1100 that no earlier test claimed counts as alphabetic, control
        // characters included. The later tests therefore only see 0x1100 and above.
        if (i < 0x1100) return new CharInfo(CharInfo.MaskAlfa);

        if (i >= 0x1100 && i <= 0x11FF) return new CharInfo(CharInfo.MaskHangulJamoNorm | CharInfo.MaskHangul);
        if (i >= 0x4E00 && i <= 0xA4CF) return new CharInfo(CharInfo.MaskIdeo);

        if (i >= 0x3300 && i <= 0x4DBF) return new CharInfo(CharInfo.MaskIdeo);
        if (i >= 0x3040 && i <= 0x309F) return new CharInfo(CharInfo.MaskHira);
        if (i >= 0x30A0 && i <= 0x30FF) return new CharInfo(CharInfo.MaskKata);
        if (i >= 0x31F0 && i <= 0x31FF) return new CharInfo(CharInfo.MaskKata);
        if (i >= 0xAC00 && i <= 0xD7AF) return new CharInfo(CharInfo.MaskHangulSyllable | CharInfo.MaskHangul);

        // Fullwidth forms not in a punctuation set, such as 0xFF21, get MaskAlfa with
        // MaskHalfFull. The next two ranges get katakana and Hangul masks, also with MaskHalfFull.
        if (i >= 0xFF00 && i <= 0xFF60) return new CharInfo(CharInfo.MaskAlfa | CharInfo.MaskHalfFull);
        if (i >= 0xFF65 && i <= 0xFF9F) return new CharInfo(CharInfo.MaskKata | CharInfo.MaskHalfFull);
        if (i >= 0xFFA0 && i <= 0xFFDC) return new CharInfo(CharInfo.MaskHangulJamoComp | CharInfo.MaskHangul | CharInfo.MaskHalfFull);

        if (i >= 0x1200 && i <= 0x1FFF) return new CharInfo(CharInfo.MaskAlfa);
        if (i >= 0x2070 && i <= 0x209F) return new CharInfo(CharInfo.MaskAlfa);
        if (i >= 0x2C00 && i <= 0x2DFF) return new CharInfo(CharInfo.MaskAlfa);
        if (i >= 0x2FE0 && i <= 0x2FEF) return new CharInfo(CharInfo.MaskAlfa);
        if (i >= 0x3100 && i <= 0x312F) return new CharInfo(CharInfo.MaskAlfa);
        if (i >= 0xA4D0 && i <= 0xA6FF) return new CharInfo(CharInfo.MaskAlfa);
        if (i >= 0xA720 && i <= 0xABFF) return new CharInfo(CharInfo.MaskAlfa);
        if (i >= 0xD7B0 && i <= 0xD7FF) return new CharInfo(CharInfo.MaskAlfa);
        if (i >= 0xFB00 && i <= 0xFDFF) return new CharInfo(CharInfo.MaskAlfa);
        if (i >= 0xFE70 && i <= 0xFEFF) return new CharInfo(CharInfo.MaskAlfa);

        if (i >= 0xF900 && i <= 0xFAFF) return new CharInfo(CharInfo.MaskIdeo);
        if (i >= 0x2E80 && i <= 0x2FDF) return new CharInfo(CharInfo.MaskIdeo);
        if (i >= 0x2FF0 && i <= 0x2FFF) return new CharInfo(CharInfo.MaskIdeo);
        if (i >= 0x31A0 && i <= 0x31EF) return new CharInfo(CharInfo.MaskIdeo);
        if (i >= 0x3200 && i <= 0x32FF) return new CharInfo(CharInfo.MaskIdeo);
        if (i >= 0xA700 && i <= 0xA71F) return new CharInfo(CharInfo.MaskIdeo);
        if (i >= 0xFE30 && i <= 0xFE4F) return new CharInfo(CharInfo.MaskIdeo);

        if (i >= 0x3130 && i <= 0x318F) return new CharInfo(CharInfo.MaskHangulJamoComp | CharInfo.MaskHangul);

        // Reached by anything no test claimed, for example surrogate halves 0xD800–0xDFFF and
        // 0xE000–0xF8FF. These get MaskNonLang and no other bits.
        return new CharInfo(CharInfo.MaskNonLang);
    }

    /// <summary>
    /// Built once when the type initializes and indexed by code point minus 0xFF00.
    /// </summary>
    static readonly char[] HalfFullVect = BuildHalfFullVect();

    private static char[] BuildHalfFullVect()
    {
        // 0xFFF0 - 0xFF00 gives 240 slots, covering 0xFF00–0xFFEF, the exact range HalfFull2Normal
        // indexes.
        var v = new char[0xFFF0 - 0xFF00];
        // Every slot defaults to '?', so any index left unassigned below, such as 0 or 191–193,
        // maps to '?'.
        for (int i = 0; i < v.Length; i++) v[i] = '?';
        v[1] = '!'; v[2] = '"'; v[3] = '#'; v[4] = '$'; v[5] = '%'; v[6] = '&'; v[7] = '\'';
        v[8] = '('; v[9] = ')'; v[10] = '*'; v[11] = '+'; v[12] = ','; v[13] = '-'; v[14] = '.'; v[15] = '/';
        v[16] = '0'; v[17] = '1'; v[18] = '2'; v[19] = '3'; v[20] = '4'; v[21] = '5'; v[22] = '6';
        v[23] = '7'; v[24] = '8'; v[25] = '9'; v[26] = ':'; v[27] = ';'; v[28] = '<'; v[29] = '=';
        v[30] = '>'; v[31] = '?'; v[32] = '@';
        v[33] = 'A'; v[34] = 'B'; v[35] = 'C'; v[36] = 'D'; v[37] = 'E'; v[38] = 'F'; v[39] = 'G';
        v[40] = 'H'; v[41] = 'I'; v[42] = 'J'; v[43] = 'K'; v[44] = 'L'; v[45] = 'M'; v[46] = 'N';
        v[47] = 'O'; v[48] = 'P'; v[49] = 'Q'; v[50] = 'R'; v[51] = 'S'; v[52] = 'T'; v[53] = 'U';
        v[54] = 'V'; v[55] = 'W'; v[56] = 'X'; v[57] = 'Y'; v[58] = 'Z'; v[59] = '['; v[60] = '\\';
        v[61] = ']'; v[62] = '^'; v[63] = '_';
        v[64] = '`'; v[65] = 'a'; v[66] = 'b'; v[67] = 'c'; v[68] = 'd'; v[69] = 'e'; v[70] = 'f';
        v[71] = 'g'; v[72] = 'h'; v[73] = 'i'; v[74] = 'j'; v[75] = 'k'; v[76] = 'l'; v[77] = 'm';
        v[78] = 'n'; v[79] = 'o'; v[80] = 'p'; v[81] = 'q'; v[82] = 'r'; v[83] = 's'; v[84] = 't';
        v[85] = 'u'; v[86] = 'v'; v[87] = 'w'; v[88] = 'x'; v[89] = 'y'; v[90] = 'z'; v[91] = '{';
        v[92] = '|'; v[93] = '}'; v[94] = '~'; v[95] = '⦅'; v[96] = '⦆';
        v[97] = '。'; v[98] = '「'; v[99] = '」'; v[100] = '、'; v[101] = '・';
        v[102] = 'ヲ'; v[103] = 'ァ'; v[104] = 'ィ'; v[105] = 'ゥ';
        v[106] = 'ェ'; v[107] = 'ォ'; v[108] = 'ャ'; v[109] = 'ュ'; v[110] = 'ョ'; v[111] = 'ッ'; v[112] = 'ー';
        v[113] = 'ア'; v[114] = 'イ'; v[115] = 'ウ'; v[116] = 'エ'; v[117] = 'オ'; v[118] = 'カ'; v[119] = 'キ'; v[120] = 'ク';
        v[121] = 'ケ'; v[122] = 'コ'; v[123] = 'サ'; v[124] = 'シ'; v[125] = 'ス'; v[126] = 'セ'; v[127] = 'ソ';
        v[128] = 'タ'; v[129] = 'チ'; v[130] = 'ツ'; v[131] = 'テ'; v[132] = 'ト'; v[133] = 'ナ'; v[134] = 'ニ'; v[135] = 'ヌ';
        v[136] = 'ネ'; v[137] = 'ノ'; v[138] = 'ハ'; v[139] = 'ヒ'; v[140] = 'フ'; v[141] = 'ヘ'; v[142] = 'ホ';
        v[143] = 'マ'; v[144] = 'ミ'; v[145] = 'ム'; v[146] = 'メ'; v[147] = 'モ'; v[148] = 'ヤ'; v[149] = 'ユ'; v[150] = 'ヨ';
        v[151] = 'ラ'; v[152] = 'リ'; v[153] = 'ル'; v[154] = 'レ'; v[155] = 'ロ'; v[156] = 'ワ'; v[157] = 'ン';
        v[158] = '゙'; v[159] = '゚';
        v[160] = '\u3164'; v[161] = 'ㄱ'; v[162] = 'ㄲ'; v[163] = 'ㄳ'; v[164] = 'ㄴ'; v[165] = 'ㄵ'; v[166] = 'ㄶ'; v[167] = 'ㄷ';
        v[168] = 'ㄸ'; v[169] = 'ㄹ'; v[170] = 'ㄺ'; v[171] = 'ㄻ'; v[172] = 'ㄼ'; v[173] = 'ㄽ'; v[174] = 'ㄾ'; v[175] = 'ㄿ';
        v[176] = 'ㅀ'; v[177] = 'ㅁ'; v[178] = 'ㅂ'; v[179] = 'ㅃ'; v[180] = 'ㅄ'; v[181] = 'ㅅ'; v[182] = 'ㅆ'; v[183] = 'ㅇ';
        v[184] = 'ㅈ'; v[185] = 'ㅉ'; v[186] = 'ㅊ'; v[187] = 'ㅋ'; v[188] = 'ㅌ'; v[189] = 'ㅍ'; v[190] = 'ㅎ';
        v[194] = 'ㅏ'; v[195] = 'ㅐ'; v[196] = 'ㅑ'; v[197] = 'ㅒ'; v[198] = 'ㅓ'; v[199] = 'ㅔ';
        v[202] = 'ㅕ'; v[203] = 'ㅖ'; v[204] = 'ㅗ'; v[205] = 'ㅘ'; v[206] = 'ㅙ'; v[207] = 'ㅚ';
        v[210] = 'ㅛ'; v[211] = 'ㅜ'; v[212] = 'ㅝ'; v[213] = 'ㅞ'; v[214] = 'ㅟ'; v[215] = 'ㅠ';
        v[218] = 'ㅡ'; v[219] = 'ㅢ'; v[220] = 'ㅣ';
        v[224] = '¢'; v[225] = '£'; v[226] = '¬'; v[227] = '¯'; v[228] = '¦'; v[229] = '¥'; v[230] = '₩';
        v[232] = '│'; v[233] = '←'; v[234] = '↑'; v[235] = '→'; v[236] = '↓'; v[237] = '■'; v[238] = '○';
        return v;
    }

    /// <summary>
    /// Example: 0xFF21 gives index 0x21 = 33, and v[33] is 'A', while 0xFF00 maps to '?'. Chars
    /// outside 0xFF00–0xFFEF are returned unchanged.
    /// </summary>
    public static char HalfFull2Normal(char ch)
    {
        int i = ch;
        if (i >= 0xFF00 && i <= 0xFFEF) return HalfFullVect[i - 0xFF00];
        return ch;
    }
}
