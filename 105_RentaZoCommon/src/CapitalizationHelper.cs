using System;

namespace RentaZo.Common
{
    /// <summary>
    /// Classifies the casing of a span and recases text to a given class. Characters that are not
    /// alphabetic are ignored in every check.
    /// </summary>
    public static class CapitalizationHelper
    {
        public enum Capitalization { ALLCAPS, smallcaps, First_cap, All_First_Cap, MiXEdCapS };
        /* allcaps is a chain of capital letters not counting spaces, special characters and numbers.*/
        /* smallcaps is a chain of lowercase letters not counting spaces, special characters and numbers.*/
        /* First_cap means the first letter is capital, the rest is lowercase.
         * MiXEdCapS means otherwise messed up.
        */

        public static Capitalization GetCapitalization(Segment segm, int pos, int length)
        {
            // Throws if pos and length fall outside segm.Text. An empty span later makes the index
            // [0] throw.
            String textInSegmentCellInQuestion = segm.Text.Substring(pos, length);
            // Inclusive end index: pos 3 with length 4 gives stop 6.
            int stop = pos + length - 1;

            /* is it allower or allgower? */
            if (GetCapitalization(textInSegmentCellInQuestion) == Capitalization.smallcaps) return Capitalization.smallcaps;
            // The order of checks matters. A span with no letters counts as smallcaps, because
            // that test comes first.
            if (GetCapitalization(textInSegmentCellInQuestion) == Capitalization.ALLCAPS) return Capitalization.ALLCAPS;

            /* is it First_Cap like? */
            if (GetCapitalization(textInSegmentCellInQuestion) == Capitalization.First_cap) return Capitalization.First_cap; 
            

            /* is it Every First word like? */
            if (!Char.IsUpper(textInSegmentCellInQuestion[0])) return Capitalization.MiXEdCapS;
            // Words are built lazily. Format depends on this having run, since it reads segm.Words
            // without building it.
            if (segm.Words == null) segm.BuildWords();
            bool candidate = true;
            foreach (Word w1 in segm.Words)
            {
               // Word.Start is treated as 1-based, so Start-1 is the index of the first character.
               // Only words lying wholly inside the span are checked.
               if (w1.Start - 1 >= pos && w1.Start + w1.Length - 2 <= stop) /* word is within the string in question */
                {
                    if (!Char.IsUpper(segm.Text[w1.Start - 1]) &&
                        RentaZo.CoreStructures.CharType.IsAlphabetic(segm.Text[w1.Start - 1])) { candidate = false; break; }
                    // The inner break only leaves the for loop. The outer foreach keeps going, but
                    // candidate stays false.
                    for (int i = w1.Start; i < w1.Start + w1.Length -1; i++)
                        if (!Char.IsLower(segm.Text[i]) && RentaZo.CoreStructures.CharType.IsAlphabetic(segm.Text[i])) { candidate = false; break; }
                    
                }
            }
            if (candidate) return Capitalization.All_First_Cap;

            return Capitalization.MiXEdCapS;
        }

        public static Capitalization GetCapitalization(String t)
        {
            bool allcaps = true;
            bool smallcaps = true;
            /* is it allcaps or allsmall? */
            foreach (char ch in t)
                if (!Char.IsUpper(ch) && RentaZo.CoreStructures.CharType.IsAlphabetic(ch)) { allcaps= false; break; }
            foreach (char ch in t)
                if (!Char.IsLower(ch) && RentaZo.CoreStructures.CharType.IsAlphabetic(ch)) { smallcaps = false; break; }
            // Like the span overload, this reports smallcaps before allcaps, so "123" gives
            // smallcaps.
            if (smallcaps) return Capitalization.smallcaps; if (allcaps) return Capitalization.ALLCAPS;

            /* is it First_Cap like? */
            bool candidate = Char.IsUpper(t[0]);
            for (int i = 1; i < t.Length; i++)
            {
                if (!Char.IsLower(t[i]) && RentaZo.CoreStructures.CharType.IsAlphabetic(t[i])) { candidate = false; break; }                
            }
            if (candidate) return Capitalization.First_cap;

            return Capitalization.MiXEdCapS;
        }
        public static String Format(Segment segm, int pos, int length, Capitalization f)
        {
            String textInSegmentCellInQuestion = segm.Text.Substring(pos, length);
            /* is it allower or allgower? */
            switch (f)
            {
                case Capitalization.ALLCAPS:
                    return textInSegmentCellInQuestion.ToUpper();
                case Capitalization.smallcaps:
                    return textInSegmentCellInQuestion.ToLower();
                case Capitalization.First_cap:
                    return textInSegmentCellInQuestion[0].ToString().ToUpper()+textInSegmentCellInQuestion.Substring(1).ToLower();
                case Capitalization.All_First_Cap:
                    textInSegmentCellInQuestion = textInSegmentCellInQuestion.ToLower();
                    foreach (Word w1 in segm.Words)
                    {
                        // The bound here is Start+Length-2, as in the span overload of
                        // GetCapitalization, so the two choose the same
                        // words near the end of the span.
                        if (w1.Start - 1 >= pos && w1.Start + w1.Length - 2 <= pos + length - 1) /* word is within the string in question */
                        {
                            // Only the first letter of each word is uppercased, after the whole
                            // span has been lowercased. Offsets are relative to pos: Start 5 with
                            // pos 2 gives index 2.
                            textInSegmentCellInQuestion = textInSegmentCellInQuestion.Substring(0, w1.Start - 1 - pos) +
                                Char.ToUpper(textInSegmentCellInQuestion[w1.Start-1 - pos]).ToString()+
                                textInSegmentCellInQuestion.Substring(w1.Start - pos);
                        }
                    }
                    return textInSegmentCellInQuestion;
                case Capitalization.MiXEdCapS: /* this should not be used*/
                    throw new System.ArgumentException("Cannot format to mixed caps.");
                default:
                    return textInSegmentCellInQuestion;
            }
        }
        public static String Format(String t, Capitalization f)
        {
            /* is it allower or allgower? */
            switch (f)
            {
                case Capitalization.ALLCAPS:
                    return t.ToUpper();
                case Capitalization.smallcaps:
                    return t.ToLower();
                case Capitalization.First_cap:
                    return t[0].ToString().ToUpper() + t.Substring(1).ToLower();
                case Capitalization.All_First_Cap:
                    // This overload has no word boundaries, so title case leaves the text
                    // unchanged.
                    return t;
                case Capitalization.MiXEdCapS: /*if used then just copy*/
                    return t;
                default:
                    return t;
            }
        }
    }
}
