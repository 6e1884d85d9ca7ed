using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using RentaZo.CoreStructures;
using Uniscribe;

namespace Bridarix.EditBox
{
    /// <summary>
    /// Defines class that provides access to fonts used to render
    /// text to screen and returns which control characters are to be shown
    /// </summary>
    public interface IGraphicsProvider : IDisposable
    {
        Font GetDisplayFont(uint fontIX, bool CJK);
        bool ShowNonPrintable { get; }
        InlineTagShowState InlineTagShowState { get; }
    }
}

namespace Uniscribe
{
    public class CharUnicodeInfoReflection
    {
        public static bool IsBidiStrong(string s, int ix)
        {
            Type charUnicodeInfoType = Type.GetType("System.Globalization.CharUnicodeInfo");
            System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod;
            // GetBidiCategory is non-public, so it is found by name through reflection on every
            // call.
            System.Reflection.MethodInfo mi = charUnicodeInfoType.GetMethod("GetBidiCategory", flags);
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            Object[] mp = new Object[] { s, ix };
            // The arguments are the string and the index into it.
            object o = mi.Invoke(charUnicodeInfoType, flags, null, mp, ci);
            int ret = (int)o;
            // Only categories 0 through 6 count as strong. Every other value gives false.
            switch (ret)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    return true;
            }
            return false;
        }
    }
}

/// <summary>
/// Character classes for CJK text: script ranges, break ranges, and opening and closing punctuation
/// sets.
/// </summary>
public class CJK
{
    const string brOP = "$([{£¥‘“‵〈《「『【〔〖〘〚〝︵︷︹︻︽︿﹁﹃﹇﹙﹛﹝﹩＄（［｛｟｢￡￥￦";
    const string brCL = "!%),.:;?]}¢°·—―’”‥…‧‰′″℃╴、。々〉》」』】〕〗〙〛〜〞〟〪〭〮〯〫〬〻〼ぁぃぅぇぉっゃゅょゎゕゖ゙゚゛゜ゝゞ゠ァィゥェォッャュョヮヵヶ・ーヽヾㇰㇱㇲㇳㇴㇵㇶㇷㇸㇹㇺㇻㇼㇽㇾㇿ︶︸︺︼︾﹀﹂﹄﹈﹐﹒﹔﹕﹖﹗﹚﹜﹞﹪！％），．：；？］｝｠｡｣､･ｧｨｩｪｫｬｭｮｯｰﾞﾟ￠";


    // returns true for Hangul
    public static bool IsCJK(char c)
    {
        // Nothing below 0x1100 falls in any range, so the range tests are skipped.
        if (c < (char)0x1100)
            return false;

        // The 0x2FF0..0x4DB5 range also covers kana and CJK symbols. Geometric Shapes
        // (0x25A0..0x25FF) count as CJK too.
        return
            (c >= (char)0x4E00 && c <= (char)0x9FFF) ||
            // with CJK Unified Ideographs
            (c >= (char)0x2FF0 && c <= (char)0x4DB5) ||
            // with CJK Unified Ideographs Extension A
            (c >= (char)0x1100 && c <= (char)0x11FF) ||
            // with Hangul Jamo
            (c >= (char)0x2E80 && c <= (char)0x2FDF) ||
            // with CJK Radicals Supplement
            (c >= (char)0xA960 && c <= (char)0xA97F) ||
            // with Hangul Jamo Extended-A
            (c >= (char)0xAC00 && c <= (char)0xD7A3) ||
            // with Hangul Syllables
            (c >= (char)0xD7B0 && c <= (char)0xD7FF) ||
            // with Hangul Jamo Extended-B
            (c >= (char)0xF900 && c <= (char)0xFAFF) ||
            // with CJK Compatibility Ideographs
            (c >= (char)0xFE30 && c <= (char)0xFE4F) ||
            // with CJK Compatibility Forms
            (c >= (char)0xFE10 && c <= (char)0xFE1F) ||
            // with Vertical Forms
            (c >= (char)0xFF01 && c <= (char)0xFFEF) ||
            // with Halfwidth and Fullwidth Forms
            (c >= (char)0x25A0 && c <= (char)0x25FF);
        // Geometric Shapes
    }

    // returns false, if line may break on AFTER this character
    // "line may break before this character" is the same as "line may not break on BEFORE this character"
    public static bool CJKBreak(char c)
    {
        // For example, 'あ' (0x3042) and '，' (0xFF0C) give true, and 'a' gives false.
        return
            (c >= (char)0x2E80 && c <= 0x4DBF) || // CJK Radicals Supplement (2E80..2EFF),CJK Strokes (2FF0..2FFF), CJK Symbols (3000..303F), Hiragana (3040..309F), Katakana (30A0..30FF), Bopomofo (3100..312F), Hangul Compatibility Jamo (3130..318F), Kanbun (3190..319F), Bopomofo Extended (31A0..31BF) 
            (c >= (char)0x4E00 && c <= 0x9FFF) || // CJK Unified Ideographs
            (c >= (char)0xF900 && c <= 0xFAFF) || // CJK Compatibility Ideographs
            (c >= (char)0xFE30 && c <= 0xFE6F) || // CJK Compatibility Forms, Small Form Variants
            (c >= (char)0xFF00 && c <= 0xFF60) || // Fullwidth Forms
            (c >= (char)0xFFE0 && c <= 0xFFE6);   // Halfwidth and fullwidth forms
    }

    public static bool CJK_CL(char c)
    {
        // This is a single-character search in brCL. For example, '。' and small kana such as 'ッ'
        // give true.
        return brCL.Contains(new string(c, 1));
    }

    public static bool CJK_OP(char c)
    {
        return brOP.Contains(new string(c, 1));
    }

    // true where text may be split between prev and next (a break next to a CJK character, not after an opening or before a closing mark)
    public static bool CJKSplit(char prev, char next)
    {
        return (CJKBreak(prev) || CJKBreak(next)) && !CJK_OP(prev) && !CJK_CL(next);
    }

    // 222's TargetSegmentLength: characters of East Asian width Wide or Fullwidth (they take two cells)
    public static bool IsFullWidth(char c)
    {
        return (c >= (char)0x1100 && c <= (char)0x115F) || (c >= (char)0x2E80 && c <= (char)0x303E) ||
            (c >= (char)0x3041 && c <= (char)0x33FF) || (c >= (char)0x3400 && c <= (char)0x4DBF) ||
            (c >= (char)0x4E00 && c <= (char)0x9FFF) || (c >= (char)0xA000 && c <= (char)0xA4CF) ||
            (c >= (char)0xAC00 && c <= (char)0xD7A3) || (c >= (char)0xF900 && c <= (char)0xFAFF) ||
            (c >= (char)0xFE30 && c <= (char)0xFE4F) || (c >= (char)0xFF00 && c <= (char)0xFF60) ||
            (c >= (char)0xFFE0 && c <= (char)0xFFE6);
    }
}
