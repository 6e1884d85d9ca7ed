/*
 * Provides the shared base for turning a termbase entry into HTML: subclasses supply the actual
 * markup through the abstract emit methods, and this class supplies the overloads, helpers and
 * tables around them. The public EmitHtml overloads either fill in default arguments or build a
 * small TBEntry from a terminology hit, and every path ends in the abstract EmitHtml of the
 * subclass. Inside that work, emitLangSets fixes the order of languages and calls emitLanguage for
 * each, and getCustomMetasHtml turns metadata values into display strings and hands each one to
 * GetTBMetaInfoHtml. A List<ThumbnailInfo> is passed through all emit methods so that images met
 * along the way can be given to emitThumbnails. The only shared state is the read-only string
 * provider and full-page flag set by the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Bridarix.Utils.WebTools;
using RentaZo.CoreStructures;
using RentaZo.Languages;
using RentaZo.Termbase.Common.Server;
using RentaZo.TBInterfaces;
using Image = System.Drawing.Image;

using RentaZo.Common;

namespace RentaZo.Termbase.Common
{
    public abstract class TBEntryHtmlFormatterBase
    {
        /// <summary>
        /// Supplies every localized label used here (link texts, grammar names and values, yes/no,
        /// built-in meta names), so a subclass's output language depends entirely on this provider.
        /// </summary>
        protected readonly ITBEntryHtmlStringProvider stringProvider;
        /// <summary>
        /// Stored for subclasses to read; nothing in this class branches on it.
        /// </summary>
        protected readonly bool fullPage;

        protected string css;

        /// <summary>
        /// Called once per displayable meta by getCustomMetasHtml, with metaName already localized
        /// for grammar metas and metaValue already converted to text, which is empty for image
        /// metas.
        /// </summary>
        protected abstract string GetTBMetaInfoHtml( TBMetaInfo mi, string metaName, string metaValue,
            List<ThumbnailInfo> imageList, bool noteFoundAsBuiltIn );
        protected abstract string createSpan( TBMetaInfo mi, string metaName, string metaValue, string className,
                                             List<ThumbnailInfo> imageList );

        public abstract string EmitHtml(TBEntry entry, string sourceTBName, string sourceLangCode, int sourceTermIdx,
                                        string targetLangCode, int targetTermIdx, string imgLinkID, string editLinkID, string topicsLinkID, 
                                        string addTopicLinkID, CultureInfo cultureInfo, TimeZoneInfo timeZoneInfo,
                                        bool onlySourceAndTargetLangs = false, bool showThumbnails = false,
                                        TBTopic[] topics = null, Guid? tbGuid = null );

        protected abstract string emitEntryLevelMetas( TBEntry entry, CultureInfo cultureInfo, TimeZoneInfo timeZoneInfo, List<ThumbnailInfo> imageList );
        protected abstract string emitLanguage( TBEntry entry, string langCode, int termIdxToHilite, CultureInfo cultureInfo, TimeZoneInfo timeZoneInfo,
                                               List<ThumbnailInfo> imageList );
        protected abstract string emitTerms( TBEntry entry, string langCode, int termIdxToHilite, CultureInfo cultureInfo, TimeZoneInfo timeZoneInfo,
                                            List<ThumbnailInfo> imageList );

        /// <summary>
        /// Receives the image list collected while the entry's parts were emitted, plus the entry
        /// id and termbase id.
        /// </summary>
        protected abstract string emitThumbnails(List<ThumbnailInfo> imageList, int entryId, Guid? tbGuid);


        public TBEntryHtmlFormatterBase(ITBEntryHtmlStringProvider stringProvider, bool fullPage)
        {
            this.stringProvider = stringProvider;
            this.fullPage = fullPage;
        }

        /// <summary>
        /// Convenience overload with no highlighting and no links: -1 is the same term index
        /// emitLangSets uses for languages whose terms are not highlighted, and all four link IDs
        /// and the topic list are null.
        /// </summary>
        public virtual string EmitHtml(TBEntry entry, string sourceTBName, string sourceLangCode,
                                       string targetLangCode, CultureInfo cultureInfo, TimeZoneInfo timeZoneInfo,
                                       bool onlySourceAndTargetLangs = false, bool showThumbnails = false, Guid? tbGuid = null)
        {
            return EmitHtml(entry, sourceTBName, sourceLangCode, -1, targetLangCode, -1,
                            null, null, null, null, cultureInfo, timeZoneInfo, onlySourceAndTargetLangs, showThumbnails, null, tbGuid);
        }

        /// <summary>
        /// Overload for callers without culture or time zone: it uses the current culture and the
        /// local time zone, shows all languages and no thumbnails, and passes on the entry returned
        /// by AddBuiltInMetasToCustomMetasInOrder(definitionSetting, true) instead of the entry it
        /// was given.
        /// </summary>
        public virtual string EmitHtml(TBEntry entry, string sourceTBName, string sourceLangCode, int sourceTermIdx, 
                                        string targetLangCode, int targetTermIdx, string imgLinkID, string editLinkID, 
                                        string topicsLinkID = null, string addTopicLinkID = null, 
                                        TBTopic[] topics = null, QTermDefinitionSetting definitionSetting = null)
        {
            return EmitHtml(        entry.AddBuiltInMetasToCustomMetasInOrder(definitionSetting, true), 
                                    sourceTBName, sourceLangCode, sourceTermIdx, targetLangCode, targetTermIdx,
                                    imgLinkID, editLinkID, topicsLinkID, addTopicLinkID, CultureInfo.CurrentCulture, TimeZoneInfo.Local,         
                                    false, false, topics);
        }

        /// <summary>
        /// Builds the opening half of a standalone XHTML document with the CSS inlined in a style
        /// block; the head is complete but body and the TBHit div are left open, so the result is
        /// only well formed when followed by frameClose.
        /// </summary>
        protected string frameOpen()
        {
            var ret = new StringBuilder();

            ret.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" 'http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd'>");
            ret.AppendLine("<html xmlns='http://www.w3.org/1999/xhtml'>");
            ret.AppendLine("<head>");
            ret.AppendLine("<style type=\"text/css\">");
            ret.AppendLine("<!--");
            // The CSS text sits inside an HTML comment within the style element, an old pattern
            // that hides style text from browsers that do not understand the style tag while CSS
            // parsers still read it.
            ret.AppendLine(TbEntryHtmlCssProvider.Instance.GetCssContent(false));
            ret.AppendLine("-->");
            ret.AppendLine("</style>");
            ret.AppendLine("</head>");
            ret.AppendLine("<body>");
            ret.AppendLine("<div id='TBHit' class='ctrl-wrapper'>");

            return ret.ToString();
        }

        /// <summary>
        /// Closes exactly the div, body and html elements that frameOpen left open, in reverse
        /// order.
        /// </summary>
        protected string frameClose()
        {
            var sb = new StringBuilder();
            sb.AppendLine("</div>");
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");
            return sb.ToString();
        }

        /// <summary>
        /// Returns a complete document whose TBHit div is empty, for a hit panel with nothing to
        /// show.
        /// </summary>
        public string EmptyHtmlFrame()
        {
            return
                frameOpen() +
                frameClose();
        }

        /// <summary>
        /// Orders the languages of the entry: the source language or languages first, then the
        /// target ones, then, unless onlySourceAndTargetLangs is set, every remaining language in
        /// sorted order with no term highlighted. langsWrittenAlready ensures no language is
        /// emitted twice.
        /// </summary>
        protected string emitLangSets(TBEntry entry, string sourceLangCode, int sourceTermIdx, string targetLangCode,
                                      int targetTermIdx, CultureInfo cultureInfo, TimeZoneInfo timeZoneInfo,
                                      List<ThumbnailInfo> imageList, bool onlySourceAndTargetLangs = false)
        {
            var sb = new StringBuilder();

            var langsWrittenAlready = new List<string>();

            if (!string.IsNullOrEmpty(sourceLangCode))
            {
                // A code such as "EN-ANY" stands for every variant of the major language: "EN" is
                // compared with Language.GetMajorLang of each language in the entry, so en-US and
                // en-GB would both match.
                if (sourceLangCode.Contains("-ANY"))
                {
                    string majorLang = sourceLangCode.Replace("-ANY", "");
                    var hits =
                        from l in entry.Languages.WhereLanguage(l => Language.GetMajorLang(l.Key) == majorLang)
                        select l.Key;
                    foreach (string langCode in hits)
                    {
                        // A variant that is exactly the target code is left for the target pass,
                        // so it is emitted with targetTermIdx rather than sourceTermIdx.
                        if (langCode != targetLangCode)
                        {
                            sb.Append(emitLanguage(entry, langCode, sourceTermIdx, cultureInfo, timeZoneInfo, imageList));
                            langsWrittenAlready.Add(langCode);
                        }
                    }
                }
                else
                {
                    // A specific source code is emitted without checking that the entry holds that
                    // language; what emitLanguage produces for a missing language is up to the
                    // subclass.
                    sb.Append(emitLanguage(entry, sourceLangCode, sourceTermIdx, cultureInfo, timeZoneInfo, imageList));
                    langsWrittenAlready.Add(sourceLangCode);
                }
            }
            if (!string.IsNullOrEmpty(targetLangCode))
            {
                if (!string.IsNullOrEmpty(targetLangCode) && targetLangCode.Contains("-ANY"))
                {
                    string majorLang = targetLangCode.Replace("-ANY", "");
                    var hits =
                        from l in entry.Languages.WhereLanguage(l => Language.GetMajorLang(l.Key) == majorLang)
                        select l.Key;
                    foreach (string langCode in hits)
                    {
                        // When source and target share a major language, variants already written
                        // as source are skipped here, so each variant appears once.
                        if (!langsWrittenAlready.Contains(langCode))
                        {
                            sb.Append(emitLanguage(entry, langCode, targetTermIdx, cultureInfo, timeZoneInfo, imageList));
                            langsWrittenAlready.Add(langCode);
                        }
                    }
                }
                else
                {
                    // If the target code equals the source code, the language was already written
                    // with the source highlight and is not repeated.
                    if (!langsWrittenAlready.Contains(targetLangCode))
                    {
                        sb.Append(emitLanguage(entry, targetLangCode, targetTermIdx, cultureInfo, timeZoneInfo, imageList));
                        langsWrittenAlready.Add(targetLangCode);
                    }
                }
            }

            if (onlySourceAndTargetLangs)
            {
                return sb.ToString();
            }

            var otherLangs = new List<string>();
            // Collects every language that neither pass wrote; List.Sort uses the default string
            // comparer, so the order is by culture-aware comparison of the language codes.
            foreach (TBItem item in entry.Languages)
            {
                if (!langsWrittenAlready.Contains(item.Language))
                {
                    otherLangs.Add(item.Language);
                }
            }
            otherLangs.Sort();
            foreach (string otherLangCode in otherLangs)
            {
                sb.Append(emitLanguage(entry, otherLangCode, -1, cultureInfo, timeZoneInfo, imageList));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Wraps an embedded terminology match as a one-term-per-language entry so the normal
        /// formatter can render it; only the source term carries the match's forbidden flag.
        /// </summary>
        public string EmitHtml(EmbeddedTerminologyHit terminologyHit, string sourceLanguage, string targetLanguage)
        {
            var entry = new TBEntry();

            var item1 = new TBItem(sourceLanguage);
            var term1 = new TBTerm(terminologyHit.GetText1.FinalView.PlainText);
            term1.IsForbidden = terminologyHit.EmbeddedMatch.IsForbidden;
            item1.Terms.Add(term1);

            var item2 = new TBItem(targetLanguage);
            var term2 = new TBTerm(terminologyHit.GetText2.FinalView.PlainText);
            item2.Terms.Add(term2);

            entry.Languages.Add(item1);
            // When both sides share a language only the source item is added, so the target term
            // is not shown in that case.
            if (item1.Language != item2.Language)
                entry.Languages.Add(item2);

            // Term index 0 highlights the single term of each language; the link IDs and all
            // remaining arguments are null.
            return EmitHtml(entry, "Embedded Terminology Match", sourceLanguage, 0, targetLanguage, 0, null, null, null, null, null, null);
        }

        /// <summary>
        /// Builds a TBEntry from a terminology lookup hit, copying its entry, language and term
        /// metadata into custom metas of the matching scope as string values, then renders it with
        /// the hit's plugin name as the termbase name.
        /// </summary>
        public string EmitHtml(TerminologyHit terminologyHit)
        {
            var entry = new TBEntry();

            if (terminologyHit.EntryLevelMetadata != null)
                foreach (Metadata m in terminologyHit.EntryLevelMetadata)
                {
                    // The subject field is the only entry-level metadata that becomes the entry's
                    // Subject instead of a custom meta; if several are present the last one
                    // processed wins.
                    if (m.Name.Equals("subjectfield", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string code = m.Value;
                        // Codes starting with "TaaS-" (any case) are resolved by TaasDomainHelper;
                        // any other code is cut to its first two characters before the lookup, so
                        // "1234" is looked up as "12" and "7" stays "7".
                        if (code.StartsWith("TaaS-", StringComparison.InvariantCultureIgnoreCase))
                        {
                            entry.Subject = TaasDomainHelper.Instance.GetDomainName(code);
                        }
                        else
                        {
                            if (code.Length > 2) code = code.Substring(0, 2);
                            entry.Subject = ETBSubjectListHelper.Instance.GetSubject(code);
                        }
                    }
                    else
                    {
                        entry.CustomMetas.MetaInfos.Add(new TBMetaInfo(m.Name, TBMetaScope.Entry, new TBStringValue(m.Value)));
                    }
                }

            var item1 = new TBItem(terminologyHit.SourceLanguage);
            if (terminologyHit.LanguageLevelMetadataSource != null)
                foreach (Metadata m in terminologyHit.LanguageLevelMetadataSource)
                {
                    item1.CustomMetas.MetaInfos.Add(new TBMetaInfo(m.Name, TBMetaScope.Language, new TBStringValue(m.Value)));
                }

            var term1 = new TBTerm(terminologyHit.SourceTerm.FinalView.PlainText);
            if (terminologyHit.TermLevelMetadataSource != null)
                foreach (Metadata m in terminologyHit.TermLevelMetadataSource)
                {
                    term1.CustomMetas.MetaInfos.Add(new TBMetaInfo(m.Name, TBMetaScope.Term, new TBStringValue(m.Value)));
                }
            item1.Terms.Add(term1);



            var item2 = new TBItem(terminologyHit.TargetLanguage);
            if (terminologyHit.LanguageLevelMetadataTarget != null)
                foreach (Metadata m in terminologyHit.LanguageLevelMetadataTarget)
                {
                    item2.CustomMetas.MetaInfos.Add(new TBMetaInfo(m.Name, TBMetaScope.Language, new TBStringValue(m.Value)));
                }

            var term2 = new TBTerm(terminologyHit.TargetTerm.FinalView.PlainText);

            if (terminologyHit.TermLevelMetadataTarget != null)
                foreach (Metadata m in terminologyHit.TermLevelMetadataTarget)
                {
                    term2.CustomMetas.MetaInfos.Add(new TBMetaInfo(m.Name, TBMetaScope.Term, new TBStringValue(m.Value)));
                }
            item2.Terms.Add(term2);

            entry.Languages.Add(item1);
            // As in the embedded-hit overload, a hit whose source and target language are equal
            // yields an entry with only the source item.
            if (item1.Language != item2.Language)
                entry.Languages.Add(item2);


            return EmitHtml(entry, terminologyHit.PluginName, terminologyHit.SourceLanguage, 0, terminologyHit.TargetLanguage, 0, null, null, null, null, null, null);
        }

        /// <summary>
        /// Returns an anchor with the localized, HTML-escaped edit text and the given id, or an
        /// empty string when no id is given; href '#' goes nowhere, so the link does something only
        /// through what the hosting page binds to that id.
        /// </summary>
        protected string emitEditEntryLink(TBEntry entry, string editLinkID)
        {
            if (string.IsNullOrEmpty(editLinkID))
                return "";
            else
            {
                var s = HTMLEncodingHelper.EscapeHtml(stringProvider.LinkTextEdit);
                return "<a href='#' id='" + editLinkID + "'>" + s + "</a>";
            }
        }

        /// <summary>
        /// Returns nothing both when no id is given and when the entry has no image, so the image
        /// link only appears if there is something to show.
        /// </summary>
        protected string emitShowImageLink(TBEntry entry, string imgLinkID)
        {
            if (string.IsNullOrEmpty(imgLinkID))
                return "";
            else
            {
                if (entry.Image == null)
                    return "";
                var s = HTMLEncodingHelper.EscapeHtml(stringProvider.LinkTextImage);
                return "<a href='#' id='" + imgLinkID + "'>" + s + "</a>";
            }
        }

        /// <summary>
        /// Removes the last "; " separator wherever it stands, not only at the end, so "a; b; "
        /// becomes "a; b"; text without "; " is returned unchanged.
        /// </summary>
        protected string removeLastSemicolon(string text)
        {
            if (text.Contains("; "))
                return text.Remove(text.LastIndexOf("; "), 2);

            return text;
        }

        /// <summary>
        /// Wraps URLs found in plain text in anchors that open in a new window with rel nofollow;
        /// matching ignores case, and the lookbehind skips text directly after a quote, slash or
        /// dot.
        /// </summary>
        protected static string MakeLink(string text)
        {
            const string urlRegex = @"(?<!['/.])\b((www\.|(http|https|ftp|news|file)+\:\/\/)[&#95;.a-z0-9-]+\.[a-z0-9_\/&#95;:@=.+?,##%&~-]*[^.|\'|\# |!|\(|?|,| |>|<|;|\)])\b(?!['])";
            return Regex.Replace(text, urlRegex, match => string.Format(
                                                            CultureInfo.CurrentCulture, "<a href='{0}' target='_blank' rel='nofollow'>{1}</a>",
                                                            match.Value.StartsWith("http", true, CultureInfo.CurrentCulture)
                                                                ? match.Value : string.Format(CultureInfo.CurrentCulture, "http://{0}", match.Value),
                                                            match.Value), RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Renders the change log of an entry as a table with localized headers, one row per
        /// history record; null or empty input gives an empty string rather than an empty table,
        /// and visible only sets the CSS display of the wrapper.
        /// </summary>
        public string EmitEntryHistories(IEnumerable<TBEntryHistoryBase> entryHistories, CultureInfo cultureInfo, bool visible)
        {
            if (entryHistories == null || !entryHistories.Any())
            {
                return string.Empty;
            }

            var sb = new StringBuilder();
            sb.AppendLine(string.Format("<div class=\"entry-history-list\" style=\"display: {0};\">", visible ? "block" : "none"));
            sb.AppendLine("\t<div class=\"entry-head\">Entry history</div>");
            sb.AppendLine("\t<table class=\"list\">");
            sb.AppendLine("\t\t<thead>");
            sb.AppendLine("\t\t\t<tr>");
            sb.AppendLine(string.Format("\t\t\t\t<td class='modified-at'>{0}</td>",
                RentaZoResourceManager.Instance.GetString("QTerm.EntryHistory.Headers.Modified", cultureInfo)));
            sb.AppendLine(string.Format("\t\t\t\t<td class='username'>{0}</td>",
                RentaZoResourceManager.Instance.GetString("QTerm.EntryHistory.Headers.Modifier", cultureInfo)));
            sb.AppendLine(string.Format("\t\t\t\t<td class='change'>{0}</td>",
                RentaZoResourceManager.Instance.GetString("QTerm.EntryHistory.Headers.Change", cultureInfo)));
            sb.AppendLine(string.Format("\t\t\t\t<td class='value'>{0}</td>",
                RentaZoResourceManager.Instance.GetString("QTerm.EntryHistory.Headers.Value", cultureInfo)));
            sb.AppendLine("\t\t\t</tr>");
            sb.AppendLine("\t\t</thead>");
            sb.AppendLine("\t\t<tbody>");
            foreach (var entryHistory in entryHistories)
            {
                sb.AppendLine("\t\t\t<tr>");
                // Modified is formatted through string.Format without a provider, so it follows
                // the current culture rather than cultureInfo, and it is not escaped.
                sb.AppendLine(string.Format("\t\t\t\t<td>{0}</td>", entryHistory.Modified));
                sb.AppendLine(string.Format("\t\t\t\t<td>{0}</td>", HTMLEncodingHelper.EscapeHtml(entryHistory.Modifier)));

                // The four localized words are looked up again for each row; T stands for the term
                // word below.
                var termString = RentaZoResourceManager.Instance.GetString("QTerm.EntryHistory.Term", cultureInfo);
                var entryString = RentaZoResourceManager.Instance.GetString("QTerm.EntryHistory.Entry", cultureInfo);
                var languageString = RentaZoResourceManager.Instance.GetString("QTerm.EntryHistory.Language", cultureInfo);
                var metaString = RentaZoResourceManager.Instance.GetString("QTerm.EntryHistory.Meta", cultureInfo);

                var change = string.Empty;
                var value = string.Empty;

                // Matching uses exact runtime types, so a record whose type is none of those
                // listed, including a subclass of one of them, leaves change and value empty and
                // yields a row with only date and user.
                if (entryHistory.GetType() == typeof(EntryCreatedTBEntryHistory))
                {
                    change = string.Format("+{0}", entryString);
                }

                if (entryHistory.GetType() == typeof(LanguageAddedTBEntryHistory))
                {
                    var addedEntryHistory = (LanguageAddedTBEntryHistory)entryHistory;
                    change = string.Format("+{0}", languageString);
                    value = addedEntryHistory.LangCode;
                }

                if (entryHistory.GetType() == typeof(LanguageDeletedTBEntryHistory))
                {
                    var deletedEntryHistory = (LanguageDeletedTBEntryHistory)entryHistory;
                    change = string.Format("-{0}", languageString);
                    value = deletedEntryHistory.LangCode;
                }

                if (entryHistory.GetType() == typeof(TermAddedTBEntryHistory))
                {
                    var addedEntryHistory = (TermAddedTBEntryHistory)entryHistory;
                    // With the localized term word T, a term added in "de" shows change "+T (de)"
                    // and the term text as the value.
                    change = string.Format("+{0} ({1})", termString, addedEntryHistory.LangCode);
                    value = addedEntryHistory.Term;
                }

                if (entryHistory.GetType() == typeof(TermDeletedTBEntryHistory))
                {
                    var deletedEntryHistory = (TermDeletedTBEntryHistory)entryHistory;
                    change = string.Format("-{0} ({1})", termString, deletedEntryHistory.LangCode);
                    value = deletedEntryHistory.Term;
                }

                if (entryHistory.GetType() == typeof(TermModifiedTBEntryHistory))
                {
                    var modifiedEntryHistory = (TermModifiedTBEntryHistory)entryHistory;
                    change = string.Format("@{0} ({1})", termString, modifiedEntryHistory.LangCode);
                    // Modified terms show old and new text as "old => new".
                    value = string.Format("{0} => {1}", modifiedEntryHistory.TermOld, modifiedEntryHistory.TermNew);
                }

                if (entryHistory.GetType() == typeof(MetaAddedTBEntryHistory) ||
                    entryHistory.GetType() == typeof(MetaModifiedTBEntryHistory) ||
                    entryHistory.GetType() == typeof(MetaDeletedTBEntryHistory))
                {
                    // Level starts as Term, and each of the three meta record types overwrites it
                    // together with language, term and meta name.
                    var level = MetaLevel.Term;
                    var languageCode = string.Empty;
                    var term = string.Empty;
                    var metaName = string.Empty;
                    var sign = string.Empty;

                    if (entryHistory.GetType() == typeof(MetaAddedTBEntryHistory))
                    {
                        var metaHistory = (MetaAddedTBEntryHistory)entryHistory;
                        sign = "+";
                        languageCode = metaHistory.LangCode;
                        term = metaHistory.Term;
                        metaName = metaHistory.MetaName;
                        level = metaHistory.Level;
                        value = printMetaValue(metaHistory.MetaValue);
                    }

                    if (entryHistory.GetType() == typeof(MetaModifiedTBEntryHistory))
                    {
                        var metaHistory = (MetaModifiedTBEntryHistory)entryHistory;
                        sign = "@";
                        languageCode = metaHistory.LangCode;
                        term = metaHistory.Term;
                        metaName = metaHistory.MetaName;
                        level = metaHistory.Level;
                        value = string.Format("{0} => {1}", printMetaValue(metaHistory.MetaOldValue), printMetaValue(metaHistory.MetaNewValue));
                    }

                    if (entryHistory.GetType() == typeof(MetaDeletedTBEntryHistory))
                    {
                        var metaHistory = (MetaDeletedTBEntryHistory)entryHistory;
                        sign = "-";
                        languageCode = metaHistory.LangCode;
                        term = metaHistory.Term;
                        metaName = metaHistory.MetaName;
                        // A deleted meta leaves the value column empty, since only the added and
                        // modified cases set value.
                        level = metaHistory.Level;
                    }

                    // The change column gets more context as the level deepens: entry level shows
                    // only the meta name, language level adds the language code, term level adds
                    // language and term, for example "-M (de / Haus / Note)" with localized meta
                    // word M.
                    switch (level)
                    {
                        case MetaLevel.Entry:
                            change = string.Format("{0}{1} ({2})", sign, metaString, metaName);
                            break;
                        case MetaLevel.Language:
                            change = string.Format("{0}{1} ({2} / {3})", sign, metaString, languageCode, metaName);
                            break;
                        case MetaLevel.Term:
                            change = string.Format("{0}{1} ({2} / {3} / {4})", sign, metaString, languageCode, term, metaName);
                            break;
                    }
                }

                // Change and value are escaped here, so the strings built above may hold any text,
                // including term and meta values.
                sb.AppendLine(string.Format("\t\t\t\t<td>{0}</td>", HTMLEncodingHelper.EscapeHtml(change)));
                sb.AppendLine(string.Format("\t\t\t\t<td>{0}</td>", HTMLEncodingHelper.EscapeHtml(value)));
                sb.AppendLine("\t\t\t</tr>");
            }
            sb.AppendLine("\t\t</tbody>");
            sb.AppendLine("\t</table>");
            sb.AppendLine("</div>");

            return sb.ToString();
        }

        /// <summary>
        /// Null becomes an empty string so that string.Format and the escaper receive text for
        /// missing old, new or added values.
        /// </summary>
        private static string printMetaValue(object metaValue)
        {
            if (metaValue != null)
                return metaValue.ToString();
            else
                return string.Empty;
        }

        /// <summary>
        /// Converts a list of metas into HTML by turning each value into display text and passing
        /// it to GetTBMetaInfoHtml; null input gives an empty string, metas with no text are
        /// skipped, and output keeps the order of the list.
        /// </summary>
        protected string getCustomMetasHtml( List<TBMetaInfo> mis, CultureInfo cultureInfo, TimeZoneInfo timeZoneInfo,
                                            List<ThumbnailInfo> imageList, bool noteFoundAsBuiltIn = false )
        {
            var ret = "";
            if( mis == null )
                return ret;

            var multipleMetaNames = new List<string>();

            foreach( var mi in mis )
            {
                // Forbidden (exact case) and PrefixBoundaries (any case) are never shown as
                // metadata here.
                if( mi.Name.Equals( "Forbidden" ) || mi.Name.Equals( "PrefixBoundaries", StringComparison.OrdinalIgnoreCase ) )
                    continue;

                // Only names merged by the generic string branch are recorded, so grammar metas
                // with repeated names are each emitted separately.
                if( multipleMetaNames.Contains( mi.Name ) ) // The multiple values for this info name were already concatenated
                    continue;

                string metaName = mi.Name;
                String s = null;

                if( mi.Value is TBStringValue || mi.Value is TBIntegerValue || mi.Value is TBFloatingPointValue )
                {
                    // The three grammar metas are translated only at term scope and matched by
                    // exact, case-sensitive name; at other scopes they fall into the generic
                    // branch and keep their raw name and value.
                    if( mi.Name.Equals( "GrammarPartOfSpeech" ) && mi.Scope == TBMetaScope.Term )
                    {
                        if( string.IsNullOrEmpty( mi.Value.ValueAsObject.ToString() ) )
                            continue;

                        metaName = stringProvider.MetaGrammarPartOfSpeech;

                        string metaValue;

                        switch( mi.Value.ValueAsObject.ToString() )
                        {
                            case "Noun":
                                metaValue = stringProvider.MetaValueNoun;
                                break;
                            case "Adjective":
                                metaValue = stringProvider.MetaValueAdjective;
                                break;
                            case "Adverb":
                                metaValue = stringProvider.MetaValueAdverb;
                                break;
                            case "Verb":
                                metaValue = stringProvider.MetaValueVerb;
                                break;
                            case "Other":
                                metaValue = stringProvider.MetaValueOther;
                                break;
                            // Unknown values are shown as stored, without translation.
                            default:
                                metaValue = mi.Value.ValueAsObject.ToString();
                                break;
                        }
                        s = metaValue;
                    }
                    else if( mi.Name.Equals( "GrammarGender" ) && mi.Scope == TBMetaScope.Term )
                    {
                        if( string.IsNullOrEmpty( mi.Value.ValueAsObject.ToString() ) )
                            continue;

                        metaName = stringProvider.MetaGrammarGender;

                        string metaValue;

                        switch( mi.Value.ValueAsObject.ToString() )
                        {
                            case "Masculine":
                                metaValue = stringProvider.MetaValueMasculine;
                                break;
                            case "Feminine":
                                metaValue = stringProvider.MetaValueFeminine;
                                break;
                            case "Neuter":
                                metaValue = stringProvider.MetaValueNeuter;
                                break;
                            default:
                                metaValue = mi.Value.ValueAsObject.ToString();
                                break;
                        }
                        s = metaValue;
                    }
                    else if( mi.Name.Equals( "GrammarNumber" ) && mi.Scope == TBMetaScope.Term )
                    {
                        if( string.IsNullOrEmpty( mi.Value.ValueAsObject.ToString() ) )
                            continue;

                        metaName = stringProvider.MetaGrammarNumber;

                        string metaValue;

                        switch( mi.Value.ValueAsObject.ToString() )
                        {
                            case "Singular":
                                metaValue = stringProvider.MetaValueSingular;
                                break;
                            case "Plural":
                                metaValue = stringProvider.MetaValuePlural;
                                break;
                            default:
                                metaValue = mi.Value.ValueAsObject.ToString();
                                break;
                        }
                        s = metaValue;
                    }
                    else
                    {
                        if( string.IsNullOrEmpty( mi.Value.ValueAsObject.ToString() ) )
                            continue;

                        // All metas with this name are gathered from the whole list, so repeats
                        // are joined at the first occurrence: two Note metas "a" and "b" become
                        // one "a, b", and the second is skipped by the check above.
                        var multipleMetaValuesStartingWithSameName = mis.FindAll( metaInfo => metaInfo.Name.Equals( mi.Name ) );

                        if( multipleMetaValuesStartingWithSameName.Count == 1)
                        {
                            s = mi.Value.ValueAsObject.ToString();
                        }
                        else
                        {
                            s = "";
                            foreach( var metaInfo in multipleMetaValuesStartingWithSameName )
                                s += metaInfo.Value.ValueAsObject.ToString() + ", ";
                            // The final two characters removed here are the trailing ", " left by
                            // the loop; the list always has at least one entry, because it
                            // includes mi itself.
                            s = s.Substring( 0, s.Length - 2 );
                            multipleMetaNames.Add( mi.Name );
                        }
                    }
                }
                else if( mi.Value is TBBooleanValue )
                    s = (bool)mi.Value.ValueAsObject ? stringProvider.MetaValueYes : stringProvider.MetaValueNo;
                else if( mi.Value is TBDateTimeValue )
                    s = ((DateTime)mi.Value.ValueAsObject).ToString( cultureInfo.DateTimeFormat.ShortDatePattern );
                else if( mi.Value is TBIntegerVectorValue )
                {
                    s = "";
                    // Integer vectors are joined with ", ", for example {3, 5} becomes "3, 5".
                    foreach( var i in mi.Value.ValueAsObject as int[] )
                        s += i.ToString() + ", ";
                    // An empty int array leaves s as "", which is kept as it is.
                    if( s.Length >= 2 )
                        s = s.Substring( 0, s.Length - 2 );
                }
                else if ( mi.Value is TBImageValue)
                {
                    // Image metas produce empty text instead of being skipped, so
                    // GetTBMetaInfoHtml still runs for them and has imageList to work with.
                    s = "";
                }

                // Value types not handled above leave s null and produce no output.
                if (s == null)
                    continue;

                ret += GetTBMetaInfoHtml(mi, metaName,s, imageList, noteFoundAsBuiltIn);

            }
            return ret;
        }

        /// <summary>
        /// Gives the value for an HTML dir attribute, based on whether LanguageData treats the
        /// language as right-to-left.
        /// </summary>
        protected string emitTextDirection( string languageCode )
        {
            return LanguageData.IsRTL( languageCode ) ? "rtl" : "ltr";
        }
        
        /// <summary>
        /// Replaces the built-in meta names with localized labels by exact, case-sensitive match;
        /// Note is translated only when noteFoundAsBuiltIn is set, so a custom meta that happens to
        /// be called Note keeps its name.
        /// </summary>
        protected string GetLocalizedMetaName( string metaName, bool noteFoundAsBuiltIn )
        {
            return ( metaName == "Project" ) ? stringProvider.MetaProject :
                ( metaName == "Client" ) ? stringProvider.MetaClient :
                ( metaName == "Subject" ) ? stringProvider.MetaSubject :
                ( metaName == "Domain" ) ? stringProvider.MetaDomain :
                ( metaName == "Note" && noteFoundAsBuiltIn ) ? stringProvider.MetaNote :
                metaName;
        }
               
        /// <summary>
        /// Holds one image for the thumbnail strip: its file name, the thumbnail as a Base64 string
        /// and the meta it came from; instances travel in the imageList passed through the emit
        /// methods to emitThumbnails.
        /// </summary>
        protected class ThumbnailInfo
        {
            public string FileName { get; set; }
            public string ThumbBase64String { get; set; }

            public string MetaName { get; set; }

            public ThumbnailInfo( string fileName, string thumbBase64String, string metaName )
            {
                FileName = fileName;
                ThumbBase64String = thumbBase64String;
                MetaName = metaName;
            }
        }

        /// <summary>
        /// Scales an image so its shorter side becomes 60 pixels while keeping the aspect ratio,
        /// using integer division: 120x240 becomes 60x120, 300x150 becomes 120x60, and a square
        /// image goes through the else branch to 60x60.
        /// </summary>
        protected static System.Drawing.Bitmap GetImageAsThumbnail( Image image )
        {
            var desiredWidthAndHeight = 60;

            // The image is first copied into a Bitmap, which is resized into the thumbnail and
            // then disposed; the caller's image is never disposed here and the returned Bitmap
            // belongs to the caller.
            var originalImage = new System.Drawing.Bitmap( image );

            System.Drawing.Bitmap thumb;

            if( image.Width < image.Height )
                thumb = new System.Drawing.Bitmap( originalImage, desiredWidthAndHeight, image.Height * desiredWidthAndHeight / image.Width );
            else
                thumb = new System.Drawing.Bitmap( originalImage, image.Width * desiredWidthAndHeight / image.Height, desiredWidthAndHeight );

            originalImage.Dispose();

            return thumb;
        }
    }
}
