/*
 * Holds one rule as public fields: a pattern with a wildcard flag, a current and a change
 * bilingual state, a group special format style, replacement text, inline tag names, a remove flag
 * and an optional delegate. The constructor copies each argument into its field unchanged and runs
 * no checks, so a null pattern or tag-name array is kept as given. NextCharState, declared beside
 * it, is a separate four-value enum.
 */
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSWord
{
    public enum NextCharState
    {
        BoldEnd,
        ItalicEnd,
        UnderlineEnd,
        NextGroup
    }

    public class TradosRTFRule
    {
        public string Pattern;
        public bool WildcardsPattern;
        public TradosBilingState ChangeState;
        public SpecialFormatStyle GroupSpecialFormatStyle;
        public TradosBilingState CurrentState;
        public string Replace;
        public string[] ITagNames;
        public bool Remove;
        /// <summary>
        /// plaintextPos is passed by reference, so a handler can move the caller's position in the
        /// plain text.
        /// </summary>
        public delegate ExITag SpecialProcessITagDelegate( BridarixStringBuilder buffer, PlainText pt,
            ref int plaintextPos, System.Collections.ArrayList importPlaintexts);

        public SpecialProcessITagDelegate SpecialProcessITag;

        public TradosRTFRule( string pattern, bool wildcards, TradosBilingState changestate,
            SpecialFormatStyle groupspecialstyle,
            TradosBilingState currentstate,
            string replace, string[] itagnames, bool remove, SpecialProcessITagDelegate specprocess)
        {
            Pattern = pattern;
            WildcardsPattern = wildcards;
            ChangeState = changestate;
            GroupSpecialFormatStyle = groupspecialstyle;
            CurrentState = currentstate;
            Replace = replace;
            ITagNames = itagnames;
            Remove = remove;
            SpecialProcessITag = specprocess;
        }
    }
}
