using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.Markdown
{
    /// <summary>
    /// Constants for Markdown filter.
    /// </summary>
    class MarkdownConstants
    {
        /// <summary>
        /// associated regex
        /// </summary>
        public static readonly Regex RentaZoLabelRegex = new Regex("MEMOQLABELFORMARKDOWN_[0-9]+_NWODKRAMROFLEBALQOMEM");

        /// <summary>
        /// rentaZo label prefix
        /// </summary>
        public const string RentaZoLabelStart = "MEMOQLABELFORMARKDOWN_";

        /// <summary>
        /// rentaZo label suffix
        /// </summary>
        public const string RentaZoLabelEnd = "_NWODKRAMROFLEBALQOMEM";

        /// <summary>
        /// Delimiter for bold text
        /// </summary>
        public const string BoldDelimiterString = "**";

        /// <summary>
        /// Delimiter for bold text with underline symbols
        /// </summary>
        public const string BoldWithUnderlineDelimiterString = "__";

        /// <summary>
        /// Delimiter for italic text
        /// </summary>
        public const string ItalicDelimiterString = "*";

        /// <summary>
        /// Delimiter for italic text with underline symbols
        /// </summary>
        public const string ItalicWithUnderlineDelimiterString = "_";

        /// <summary>
        /// Delimiter for superscript text
        /// </summary>
        public const string SuperscriptDelimiterString = "^";

        /// <summary>
        /// Delimiter for subscript text
        /// </summary>
        public const string SubscriptDelimiterString = "~";

        /// <summary>
        /// Delimiter for strikethrough text
        /// </summary>
        public const string StrikethroughDelimiterString = "~~";

        /// <summary>
        /// Delimiter for highlighted text
        /// </summary>
        public const string HighlightedDelimiterString = "==";
        
        /// <summary>
        /// Name of the instruction file that contains a json blob of MarkdownNumberOfFormattingsUsed.
        /// </summary>
        public const string MarkdownNumberOfFormattingsUsedFilename = "MarkdownNumberOfFormattingsUsed.json";

        /// <summary>
        /// Name of the instruction file that contains a json blob of MarkdownLineCountBelongingToOnePartLabel.
        /// </summary>
        public const string MarkdownLineCountBelongingToOnePartLabelFilename = "MarkdownLineCountBelongingToOnePartLabel.json";

        /// <summary>
        /// Name of the Markdown Format Inline Tag Name.
        /// </summary>
        public const string MarkdownFormatInlineTagName = "mq:mdfmt";

        /// <summary>
        /// Name of the Markdown Basic Format Inline Tag Name.
        /// </summary>
        public const string MarkdownBasicFormatInlineTagName = "mq:mdbasicfmt";

        /// <summary>
        /// Name of the Markdown Code Span Tag Name.
        /// </summary>
        public const string MarkdownCodeSpanTagName = "mq:mdCodeSpan";

        /// <summary>
        /// Character for italic and bold formatting.
        /// </summary>
        public const char AsteriskChar = '*';

        /// <summary>
        /// String for quote blocks.
        /// </summary>
        public const string QuoteBlockChar = ">";

        /// <summary>
        /// The Markdown file content will be in this file inside the content folder after processContent().
        /// </summary>
        public const string DocMrd = "doc.mrd";

        /// <summary>
        /// A list of all possible types of a markdown new line.
        /// </summary>
        public static readonly List<string> NewlineMarkers = new List<string> { "\r\n", "\n", "\r" };

        /// <summary>
        /// List of known types for code blocks.
        /// </summary>
        public static readonly List<string> KnownTypes = new List<string> 
        { 
            "html", 
            "json", 
            "markdown", 
            "plaintext", 
            "php", 
            "xml", 
            "yaml" 
        };
        
        // Fenced code blocks
        
        /// <summary>
        /// Name of the instruction file that contains a json blob of fenced code block.
        /// </summary>
        public static readonly string FencedCodeBlockFilename = "FencedCodeBlock";

        /// <summary>
        /// associated regex
        /// </summary>
        public static readonly Regex RentaZoLabelRegexForFencedCodeBlock = new Regex(
            "^MEMOQLABELFORFENCEDCODEBLOCKS_[a-zA-Z]+[0-9]+\\.[a-zA-Z]+_SKCOLBEDOCDECNEFROFLEBALQOMEM$");

        /// <summary>
        /// rentaZo label prefix for fenced code blocks
        /// </summary>
        public const string RentaZoLabelStartForFencedCodeBlocks = "MEMOQLABELFORFENCEDCODEBLOCKS_";

        /// <summary>
        /// rentaZo label suffix for fenced code blocks
        /// </summary>
        public const string RentaZoLabelEndForFencedCodeBlocks = "_SKCOLBEDOCDECNEFROFLEBALQOMEM";

        /// <summary>
        /// Name of the Markdown Link Tag Name.
        /// </summary>
        public const string MarkdownLinkTagName = "mq:mdlink";

        /// <summary>
        /// Name of the Markdown Html Tag by XmlParser.
        /// </summary>
        public const string MarkdownHtmlTagName = "mq:mdhtml";

        // HTML block
        
        /// <summary>
        /// Name of the instruction file that contains a json blob of html block.
        /// </summary>
        public static readonly string HtmlBlockFilename = "HtmlBlock";

        /// <summary>
        /// associated regex
        /// </summary>
        public static readonly Regex RentaZoLabelRegexForHtmlBlock = new Regex(
            "^<MEMOQLABELFORHTMLBLOCKS>\r\n[a-zA-Z]+[0-9]+\\.[a-zA-Z]+\r\n<SKCOLBLMTHROFLEBALQOMEM>$");

        /// <summary>
        /// rentaZo label prefix for HTML blocks
        /// </summary>
        public const string RentaZoLabelStartForHtmlBlocks = "<MEMOQLABELFORHTMLBLOCKS>";

        /// <summary>
        /// rentaZo label suffix for HTML blocks
        /// </summary>
        public const string RentaZoLabelEndForHtmlBlocks = "<SKCOLBLMTHROFLEBALQOMEM>";

        /// <summary>
        /// Label link for the json blob.
        /// </summary>
        public const string LinkLabel = "label";

        /// <summary>
        /// IsReferencedLink link for the json blob.
        /// </summary>
        public const string LinkIsReferencedLink = "isReferencedLink";

        /// <summary>
        /// IsLinkReferenceDefinition link for the json blob.
        /// </summary>
        public const string LinkIsLinkReferenceDefinition = "isLinkReferenceDefinition";

        /// <summary>
        /// IsImage link for the json blob.
        /// </summary>
        public const string LinkIsImage = "isImage";

        /// <summary>
        /// Id link for the json blob.
        /// </summary>
        public const string LinkId = "id";

        /// <summary>
        /// UrlForPreview link for the json blob.
        /// </summary>
        public const string LinkUrlForPreview = "urlForPreview";

        /// <summary>
        /// TitleForPreview link for the json blob.
        /// </summary>
        public const string LinkTitleForPreview = "titleForPreview";

        /// <summary>
        /// Url link for the json blob.
        /// </summary>
        public const string LinkUrl = "url";

        /// <summary>
        /// Title link for the json blob.
        /// </summary>
        public const string LinkTitle = "title";

        /// <summary>
        /// UrlHasPointyBrackets link for the json blob.
        /// </summary>
        public const string LinkUrlHasPointyBrackets = "urlHasPointyBrackets";

        /// <summary>
        /// TitledEnclosingChar link for the json blob.
        /// </summary>
        public const string LinkTitleEnclosingChar = "titleEnclosingChar";

        /// <summary>
        /// TriviaBeforeUrl link for the json blob.
        /// </summary>
        public const string LinkTriviaBeforeUrl = "triviaBeforeUrl";
        
        /// <summary>
        /// TriviaAfterUrl link for the json blob.
        /// </summary>
        public const string LinkTriviaAfterUrl = "triviaAfterUrl";
        
        /// <summary>
        /// TriviaAfterTitle link for the json blob.
        /// </summary>
        public const string LinkTriviaAfterTitle = "triviaAfterTitle";
        
        // code span
        
        /// <summary>
        /// content code span for the json blob.
        /// </summary>
        public const string CodeSpanContent = "content";

        /// <summary>
        /// delimiter code span for the json blob.
        /// </summary>
        public const string CodeSpanDelimiter = "delimiter";
        
        /// <summary>
        /// id code span for the json blob.
        /// </summary>
        public const string CodeSpanId = "id";

        // line break

        /// <summary>
        /// Id line break for the json blob.
        /// </summary>
        public const string LineBreakId = "id";

        /// <summary>
        /// Markdown footnote tag name.
        /// </summary>
        public const string MarkdownFootnoteTagName = "mq:mdfootnote";

        /// <summary>
        /// Markdown footnote definition tag name.
        /// </summary>
        public const string MarkdownFootnoteDefTagName = "mq:mdfootnotedef";

        // footnote
        
        /// <summary>
        /// Id footnote for the json blob.
        /// </summary>
        public const string FootnoteId = "id";
        
        /// <summary>
        /// Index footnote for the json blob.
        /// </summary>
        public const string FootnoteIndex = "index";
        
        /// <summary>
        /// Label footnote for the json blob.
        /// </summary>
        public const string FootnoteLabel = "label";
        

        // YAML Frontmatters

        /// <summary>
        /// Name of the instruction file that contains YAML frontmatter.
        /// </summary>
        public static readonly string YamlFrontmatterFilename = "YamlFrontmatter.yaml";

        /// <summary>
        /// associated regex
        /// </summary>
        public static readonly Regex RentaZoLabelRegexForYamlFrontmatter = new Regex(
            $"^MEMOQLABELFORYAML_{YamlFrontmatterFilename}_LMAYROFLEBALQOMEM$");

        /// <summary>
        /// rentaZo label prefix for YAML frontmatter
        /// </summary>
        public const string RentaZoLabelStartForYamlFrontmatter = "MEMOQLABELFORYAML_";

        /// <summary>
        /// rentaZo label suffix for YAML frontmatter
        /// </summary>
        public const string RentaZoLabelEndForYamlFrontmatter = "_LMAYROFLEBALQOMEM";

        // Emoji

        /// <summary>
        /// Name of the Markdown Emoji Tag Name.
        /// </summary>
        public const string EmojiTagName = "mq:mdemoji";

        /// <summary>
        /// Content for the Markdown Emoji Tag Name.
        /// </summary>
        public const string EmojiContent = "content";

        /// <summary>
        /// Preview for the Markdown Emoji Tag Name.
        /// </summary>
        public const string EmojiPreview = "preview";

        // Autolink
        
        /// <summary>
        /// Name of the Markdown Autolink Tag Name.
        /// </summary>
        public const string MarkdownAutolinkTagName = "mq:mdautolink";

        /// <summary>
        /// Url for the Markdown Autolink Tag Name.
        /// </summary>
        public const string AutolinkUrl = "url";

        /// <summary>
        /// E-mail flag for the Markdown Autolink Tag Name.
        /// </summary>
        public const string AutolinkIsEmail = "isEmail";
        
        /// <summary>
        /// Name of the Markdown Character Tag Name.
        /// </summary>
        public const string MqChTagName = "mq:ch";

        /// <summary>
        /// Hard line break flag for the json blob.
        /// </summary>
        public const string IsHardLineBreak = "isHard";

        /// <summary>
        /// Name of the Markdown Preextra Tag Name.
        /// </summary>
        public const string Preextra = "preextra";

        /// <summary>
        /// Name of the Markdown Postextra Tag Name.
        /// </summary>
        public const string PostExtra = "postextra";
    }
}
