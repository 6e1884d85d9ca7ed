/*
 * Turns each configured search item into a replacer that rewrites a whole string, either by
 * literal substitution or by regular expression. The factory picks the kind from the item's type
 * attribute.
 */
using FindAndReplace.Utility;
using System;
using System.Text.RegularExpressions;

namespace FindAndReplace.Replacers
{
    public abstract class Replacer
    {
        protected readonly string replaceExpression;

        protected Replacer(string replaceExpression)
        {
            this.replaceExpression = replaceExpression;
        }

        public abstract String Replace(String text);

        /// <summary>
        /// The type match is exact and case-sensitive, so "Text", an empty type or a null type
        /// falls to default and throws.
        /// </summary>
        public static Replacer CreateFromSearchItem(SearchItemConfig searchItem)
        {
            switch (searchItem.Type)
            {
                case "text":
                    return new TextReplacer(searchItem.SearchExpression, searchItem.ReplaceExpression);
                case "regex":
                    return new RegexReplacer(searchItem.SearchExpression, searchItem.ReplaceExpression);
                default:
                    throw new FindAndReplaceException("Invalid type for search item: " + searchItem.Type);
            }
        }
    }

    public class TextReplacer : Replacer
    {
        private readonly string searchExpression;

        public TextReplacer(string searchExpression, string replaceExpression) : base(replaceExpression)
        {
            this.searchExpression = searchExpression;
        }

        public override string Replace(string text)
        {
            // string.Replace with two strings compares ordinally and replaces every occurrence. An
            // empty search expression makes it throw ArgumentException.
            return text.Replace(searchExpression, replaceExpression);
        }
    }

    public class RegexReplacer : Replacer
    {
        private readonly Regex regex;

        public RegexReplacer(string searchExpression, string replaceExpression) : base(replaceExpression)
        {
            // An invalid pattern throws ArgumentException here, while the config is loading and
            // before any file is touched.
            regex = new Regex(searchExpression, RegexOptions.Compiled);
        }

        public override string Replace(string text)
        {
            // The replace expression is a regex substitution pattern, so $1 or ${name} insert
            // captured groups.
            return regex.Replace(text, replaceExpression);
        }
    }
}
