/*
 * Holds the per-link state used while exporting links. LinkContext stores a link's URL, title,
 * trivia and kind, and tracks how far its inline tags have got: None until SetLinkAttributes, then
 * opening found, then closing or reference definition found. LinkInlineExportInfo keeps parallel
 * lists of contexts and text builders as a stack whose top is LinkNumber, so nested links push and
 * pop in order.
 */
using Markdig.Syntax.Inlines;

namespace RentaZo.DocConverters.Markdown.Handlers
{
    class LinkContext
    {
        public string Url { get; private set; } = string.Empty;
        public string Title { get; private set; } = string.Empty;
        public bool UrlHasPointyBrackets { get; private set; }
        public string TitleEnclosingChar { get; private set; } = string.Empty;
        public string TriviaBeforeUrl { get; private set; } = string.Empty;
        public string TriviaAfterUrl { get; private set; } = string.Empty;
        public string TriviaAfterTitle { get; private set; } = string.Empty;
        public bool IsImage { get; private set; }
        /// <summary>
        /// Unlike the string properties, Label defaults to null rather than an empty string.
        /// </summary>
        public string Label { get; private set; }
        public bool IsReferencedLink { get; private set; }
        public bool IsLinkReferenceDefinition { get; private set; }

        public LinkInlineTagInfo LinkInlineTagInfo { get; private set; }

        public LinkContext()
        {
            LinkInlineTagInfo = LinkInlineTagInfo.None;
            Label = null;
        }

        /// <summary>
        /// Setting the attributes also marks the opening tag as found, so this is the call that
        /// moves the state out of None.
        /// </summary>
        public void SetLinkAttributes(string url, string title, bool urlHasPointyBrackets, string titleEnclosingChar, string triviaBeforeUrl, string triviaAfterUrl, string triviaAfterTitle, bool isImage, string label, bool isReferencedLink, bool isLinkReferenceDefinition)
        {
            Url = url;
            Title = title;
            UrlHasPointyBrackets = urlHasPointyBrackets;
            TitleEnclosingChar = titleEnclosingChar;
            TriviaBeforeUrl = triviaBeforeUrl;
            TriviaAfterUrl = triviaAfterUrl;
            TriviaAfterTitle = triviaAfterTitle;
            IsImage = isImage;
            Label = label;
            IsReferencedLink = isReferencedLink;
            IsLinkReferenceDefinition = isLinkReferenceDefinition;

            LinkInlineTagInfo = LinkInlineTagInfo.FoundOpeningLinkInlineTag;
        }

        public void FoundClosingInlineTag()
        {
            LinkInlineTagInfo = LinkInlineTagInfo.FoundClosingLinkInlineTag;
        }

        public void FoundLinkReferenceDefinitionTag()
        {
            LinkInlineTagInfo = LinkInlineTagInfo.FoundLinkReferenceDefinitionTag;
        }
    }

    class LinkInlineExportInfo
    {
        public System.Collections.Generic.List<System.Text.StringBuilder> LinkTexts { get; set; }
        public System.Collections.Generic.List<LinkContext> LinkContexts { get; set; }
        /// <summary>
        /// LinkNumber indexes the current entry in both lists and is -1 when they are empty; the
        /// two lists stay the same length because they only change together.
        /// </summary>
        public int LinkNumber { get; set; }
        public bool OpeningLinkDelimiterWasFormatted { get; set; }

        public LinkInlineExportInfo()
        {
            LinkTexts = new System.Collections.Generic.List<System.Text.StringBuilder>();
            LinkContexts = new System.Collections.Generic.List<LinkContext>();
            LinkNumber = -1;
            OpeningLinkDelimiterWasFormatted = false;
        }

        public void AddNewLinkContext(LinkContext linkContext)
        {
            LinkNumber++;
            LinkContexts.Add(linkContext);
            LinkTexts.Add(new System.Text.StringBuilder());
        }

        /// <summary>
        /// Pops the current entry; when LinkNumber is -1, RemoveAt throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveCurrent()
        {
            LinkTexts.RemoveAt(LinkNumber);
            LinkContexts.RemoveAt(LinkNumber);
            LinkNumber--;
        }

        /// <summary>
        /// True only while the current link has its opening tag but neither a closing tag nor a
        /// reference definition tag yet.
        /// </summary>
        public bool InsideLinkText()
        {
            return LinkNumber > -1 && LinkContexts[LinkNumber].LinkInlineTagInfo == LinkInlineTagInfo.FoundOpeningLinkInlineTag;
        }
    }
}
