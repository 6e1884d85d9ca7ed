/*
 * Builds the WPF inline sequences that summarize the current Find or Replace settings in a dialog.
 * A localized format string holds numbered placeholders such as {0} and {1}; each public method
 * builds one list of bold runs per placeholder and passes them to a shared formatter. The
 * formatter places the fills between the format's text pieces and always appends a space and a
 * hyperlink bound to the caller's command. The position of each fill list in the list passed to
 * the formatter is the placeholder number that selects it.
 */
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.FindReplace.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Documents;

namespace RentaZo.Project.Dialogs.FindReplace.Helpers
{
    public static class FillSettingsSummaryHelper
    {
        #region Methods

        /// <summary>
        /// Splits the format on the placeholder pattern to get the literal text pieces, and
        /// collects the placeholders in order to learn which fill follows each piece. For example,
        /// "In {1} and {0}" splits into "In ", " and " and "", with placeholder order 1 then 0,
        /// giving Run("In "), fill 1, Run(" and "), fill 0, Run(""). Every placeholder number must
        /// be a valid index into inlineFills, or the lookup throws.
        /// </summary>
        private static IEnumerable<Inline> CreateInlineCollectionBasedonFormat(string format, 
            IReadOnlyList<IEnumerable<Inline>> inlineFills,
            System.Windows.Input.ICommand changeTheseCommand, string placeHolderRegex="{[0-9]*}")
        {
            List<Inline> returnList = new List<Inline>();

            //separate text and placeholders
            var splitText = Regex.Split(format,placeHolderRegex);
            // Matches come back in left-to-right order, so the k-th match is the placeholder
            // between text piece k and piece k+1.
            var splitMatches = Regex.Matches(format, placeHolderRegex);

            List<int> fillsOrder = new List<int>();
            foreach (var strMatch in splitMatches)
            {
                // Only the braces are stripped, so the remaining digits are parsed as the index of
                // the fill to insert.
                string placeholder = strMatch.ToString().Trim(new char[] { '{','}'});
                fillsOrder.Add(Int32.Parse(placeholder));
            }

            //go through text list and insert text fillers between them
            int maxFills = splitText.Count();
            // Split returns one more piece than there are placeholders, so a fill is added after
            // every piece except the last.
            for (int i=0;i<maxFills;i++)
            {
                returnList.Add(new Run(splitText[i]));
                if (i != maxFills-1)
                    returnList.AddRange(inlineFills[fillsOrder[i]]);
            }

            //add ending
            Hyperlink changeHyperlink = new Hyperlink();
            changeHyperlink.Command = changeTheseCommand;

            // The localized link caption is put in a TextBlock, which the hyperlink hosts as its
            // child inline.
            var tb = new System.Windows.Controls.TextBlock();
            tb.Text = RentaZoResourceManager.Instance.GetTrickyString("QuickFind.Change.Plural");
            changeHyperlink.Inlines.Add(tb);

            // Separates the last piece of summary text from the link caption.
            returnList.Add(new Run(" "));
            returnList.Add(changeHyperlink);

            return returnList;
        }

        /// <summary>
        /// Creates an IEnumerable of inlines ready to be input to a UI element, that summarizes a given Find command's parameters.
        /// </summary>
        /// <param name="whereScopes">Scopes to mention in inlines.</param>
        /// <param name="contextScope">Scope to mention in inlines.</param>
        /// <param name="tagExpansionOn">Bool to mention in inlines.</param>
        public static IEnumerable<Inline> CreateInlinesCollectionForFind(IEnumerable<FindWhereScope> whereScopes, UserFriendlyScopeNames contextScope, bool tagExpansionOn, System.Windows.Input.ICommand changeTheseCommand)
        {
            string format = RentaZoResourceManager.Instance.GetTrickyString("QuickFind.Summary.Format");

            // List order below fixes the placeholder numbers: 0 is the search scopes, 1 is the
            // context scope, 2 is the tag expansion state.
            var findWhereInlines = CreateFindWhereRunList(whereScopes);
            var contextScopeInlines = CreateContextScopeRunList(contextScope);
            var tagExpansionInlines = CreateTagExpansionRunList(tagExpansionOn);

            return CreateInlineCollectionBasedonFormat(format,new List<IEnumerable<Inline>> { findWhereInlines, contextScopeInlines, tagExpansionInlines }, changeTheseCommand);
        }

        /// <summary>
        /// Creates an IEnumerable of inlines ready to be input to a UI element, that summarizes a given Replace command's parameters.
        /// </summary>
        /// <param name="changeTheseCommand">Command input to the click of the Change these link, so that the filters can be changed.</param>
        public static IEnumerable<Inline> CreateInlinesCollectionForReplace(bool replaceInSourceToo, bool spoilOccurencesInTags, System.Windows.Input.ICommand changeTheseCommand)
        {
            string format = RentaZoResourceManager.Instance.GetTrickyString("QuickFind.Summary.Replace.Format");

            // Placeholder 0 is where the replacement applies and 1 is the tag-spoiling choice, by
            // their order in the list passed on.
            var findWhereInlines = CreateReplaceWhereRunList(replaceInSourceToo);
            var spoilTagsInlines = CreateSpoilTagsRunList(spoilOccurencesInTags);

            return CreateInlineCollectionBasedonFormat(format, new List<IEnumerable<Inline>> { findWhereInlines, spoilTagsInlines }, changeTheseCommand);
        }

        /// <summary>
        /// Joins the scope names as a localized list: the first stands alone, the last is preceded
        /// by the localized "and" word in spaces, and any other is preceded by the localized comma
        /// and a space. For scopes A, B and C this gives A, ", B", " and C"; for two it gives A, "
        /// and B"; for one, only A; for none, an empty list.
        /// </summary>
        private static IEnumerable<Inline> CreateFindWhereRunList(IEnumerable<FindWhereScope> whereScopes)
        {
            var scopes = whereScopes.Select(s => new Bold(new Run(s.GetDisplayedSummary()))).ToList();
            List<Inline> inlines = new List<Inline>();
            for(int i=0;i<scopes.Count();i++)
            {
                var scope = scopes[i];
                bool first = i == 0;
                // The first-item test is checked before the last-item test, so a single scope gets
                // no separator.
                bool last = i == scopes.Count() - 1;
                if (first)
                    inlines.Add(scope);
                else if (last)
                {
                    inlines.Add(new Run(" "+RentaZoResourceManager.Instance.GetTrickyString("QuickFind.Summary.FindWhere.And")+" "));
                    inlines.Add(scope);
                }
                else
                {
                    inlines.Add(new Run(RentaZoResourceManager.Instance.GetTrickyString("QuickFind.Summary.FindWhere.Comma") + " "));
                    inlines.Add(scope);
                }
            }

            return inlines;
        }

        private static IEnumerable<Inline> CreateContextScopeRunList(UserFriendlyScopeNames contextScope)
        {
            return new Bold[] { new Bold(new Run(contextScope.GetDisplayedSummary())) };
        }

        private static IEnumerable<Inline> CreateTagExpansionRunList(bool tagExpansionOn)
        {
            // The flag picks the suffix of the resource key, so both "On" and "Off" keys must
            // exist in the resources.
            var text = tagExpansionOn ? "On" : "Off";
            return new Bold[] { new Bold(new Run(RentaZoResourceManager.Instance.GetTrickyString("QuickFind.Summary.TagExpansion."+text))) };
        }

        private static IEnumerable<Inline> CreateReplaceWhereRunList(bool replaceInSourceToo)
        {
            var text = replaceInSourceToo ? RentaZoResourceManager.Instance.GetTrickyString("QuickFind.Summary.Replace.ReplaceWhere.TargetAndSource") 
                : RentaZoResourceManager.Instance.GetTrickyString("QuickFind.Summary.Replace.ReplaceWhere.Target");

            return new Bold[] { new Bold(new Run(text)) };
        }

        private static IEnumerable<Inline> CreateSpoilTagsRunList(bool spoilOccurencesInTags)
        {
            var text = spoilOccurencesInTags ? RentaZoResourceManager.Instance.GetTrickyString("QuickFind.Summary.Replace.Spoil.True")
                : RentaZoResourceManager.Instance.GetTrickyString("QuickFind.Summary.Replace.Spoil.False");
            
            return new Bold[] { new Bold(new Run(text)) };
        }

        #endregion
    }
}
