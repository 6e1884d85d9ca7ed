/*
 * Turns a termbase hit into tooltip text, either plain text or HTML table markup. The term methods
 * render only the hit's source and target terms with their language definitions. The entry methods
 * render entry-level metadata and then every language with all its terms. Both forms share private
 * helpers for term lines, the bracketed attribute suffix and definitions, so they list the same
 * attributes in the same order. In HTML, createHeaderCellHtml opens a table row and
 * createTermCellHtml closes it, so the two must always be called as a pair.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Net;

using RentaZo.CoreStructures;
using RentaZo.TBInterfaces;

namespace RentaZo.Termbase.Common
{
    public class TBHitFormatter
    {
        public static string GetTermInfoPlainText(TBHit hit)
        {
            if (hit == null)
            {
                throw new ArgumentNullException("hit");
            }

            string termHint = "";

            TBEntry myEntry = hit.Entry;
            string mySourceLanguage = hit.SourceLanguage;
            string myTargetLanguage = hit.TargetLanguage;
            // The entry's language map and the term indices are used without checks, so the hit
            // must point at a language and term that exist in the entry.
            TBItem mySourceTBItem = myEntry.Languages[mySourceLanguage];
            TBItem myTargetTBItem = myEntry.Languages[myTargetLanguage];

            TBTerm mySourceTerm = mySourceTBItem.Terms[hit.SourceTermIndex];
            TBTerm myTargetTerm = myTargetTBItem.Terms[hit.TargetTermIndex];

            // Each language yields its name, then a tab-indented term line ending in a newline,
            // then an optional definition line, e.g. "en\tcar [Gender: m]" + newline +
            // "\tDefinition: ..." + newline.
            termHint += mySourceLanguage;
            termHint += getTermInfoFromTermPlainText(mySourceTerm);
            termHint += getTBItemDefinitionPlainText(mySourceTBItem);

            termHint += myTargetLanguage;
            termHint += getTermInfoFromTermPlainText(myTargetTerm);
            termHint += getTBItemDefinitionPlainText(myTargetTBItem);

            return termHint;
        }

        public static string GetTermInfoHtml(TBHit hit)
        {
            if (hit == null)
            {
                throw new ArgumentNullException("hit");
            }

            System.Text.StringBuilder termInfoHtml = new System.Text.StringBuilder();

            String src = hit.SourceLanguage;
            String trg = hit.TargetLanguage;

            termInfoHtml.AppendLine(@"<table>");
            termInfoHtml.AppendLine(@"<tbody>");

            // The language is encoded here because createHeaderCellHtml inserts its argument
            // as-is, while the term and definition helpers encode their own text.
            createHeaderCellHtml(termInfoHtml, WebUtility.HtmlEncode(src));
            createTermCellHtml(termInfoHtml, hit.Entry.Languages[src].Terms[hit.SourceTermIndex]);
            createDefinitionRowHtml(termInfoHtml, hit.Entry.Languages[src]);

            createHeaderCellHtml(termInfoHtml, WebUtility.HtmlEncode(trg));
            createTermCellHtml(termInfoHtml, hit.Entry.Languages[trg].Terms[hit.TargetTermIndex]);
            createDefinitionRowHtml(termInfoHtml, hit.Entry.Languages[trg]);

            termInfoHtml.AppendLine(@"</tbody>");
            termInfoHtml.AppendLine(@"</table>");

            return termInfoHtml.ToString();
        }

        public static string GetEntryInfoPlainText(TBHit hit)
        {
            if (hit == null)
            {
                throw new ArgumentNullException("hit");
            }

            TBEntry myEntry = hit.Entry;
            // Each non-empty field adds "Label: value; ", so the joined string always ends with a
            // separator when any field is present.
            string entryHint = string.Format(
                "{0}{1}{2}{3}{4}",
                string.IsNullOrEmpty(myEntry.ProjectID) ? "" : string.Format("Project: {0}; ", myEntry.ProjectID),
                string.IsNullOrEmpty(myEntry.ClientID) ? "" : string.Format("Client: {0}; ", myEntry.ClientID),
                string.IsNullOrEmpty(myEntry.Domain) ? "" : string.Format("Domain: {0}; ", myEntry.Domain),
                string.IsNullOrEmpty(myEntry.Subject) ? "" : string.Format("Subject: {0}; ", myEntry.Subject),
                string.IsNullOrEmpty(myEntry.Note) ? "" : string.Format("Note: {0}; ", myEntry.Note)
                );

            if (entryHint.Length > 0)
            {
                // Only the final ';' is removed and its trailing space stays, e.g. "Project: P1;
                // Note: x; " becomes "Project: P1; Note: x " before the newline.
                entryHint = entryHint.Remove(entryHint.LastIndexOf(';'), 1);
                entryHint += Environment.NewLine;
            }

            // Unlike the term methods, this lists every language and every term of the entry, not
            // just the hit's pair.
            foreach (TBItem item in myEntry.Languages)
            {
                entryHint += item.Language;

                foreach (TBTerm myTerm in item.Terms)
                {
                    entryHint += getTermInfoFromTermPlainText(myTerm);
                }

                entryHint += getTBItemDefinitionPlainText(item);
            }

            return entryHint;
        }

        public static string GetEntryInfoHtml(TBHit hit)
        {
            if (hit == null)
            {
                throw new ArgumentNullException("hit");
            }

            TBEntry myEntry = hit.Entry;
            System.Text.StringBuilder entryInfoHtml = new System.Text.StringBuilder();
            // The separator is appended after each present field, and the last one is cut off
            // below.
            string space = "<strong>; </strong>";
            string entryHint = string.Format(
                "{0}{1}{2}{3}{4}",
                string.IsNullOrEmpty(myEntry.ProjectID) ? "" : string.Format("<strong>Project:&nbsp;</strong>{0}{1}", WebUtility.HtmlEncode(myEntry.ProjectID),space),
                string.IsNullOrEmpty(myEntry.ClientID) ? "" : string.Format("<strong>Client:&nbsp;</strong>{0}{1}", WebUtility.HtmlEncode(myEntry.ClientID), space),
                string.IsNullOrEmpty(myEntry.Domain) ? "" : string.Format("<strong>Domain:&nbsp;</strong>{0}{1}", WebUtility.HtmlEncode(myEntry.Domain), space),
                string.IsNullOrEmpty(myEntry.Subject) ? "" : string.Format("<strong>Subject:&nbsp;</strong>{0}{1}", WebUtility.HtmlEncode(myEntry.Subject), space),
                string.IsNullOrEmpty(myEntry.Note) ? "" : string.Format("<strong>Note:&nbsp;</strong>{0}{1}", WebUtility.HtmlEncode(myEntry.Note), space)
                );

            if (entryHint.Length > 0)
            {
                // The metadata paragraph is emitted only when at least one field is non-empty.
                string line = "<p style=\"line-height: normal; margin: 0cm 0cm 8.0pt 0cm; \"><span style=\"font-size: 9.0pt; font-family: 'Verdana',sans-serif; color: #202020;\">";
                // Field values are HTML-encoded, so they cannot contain the raw "<strong>"
                // separator, and its last occurrence is always the trailing one.
                entryHint = entryHint.Remove(entryHint.LastIndexOf(space), space.Length);
                line += entryHint;
                line += "</span></p>";
                entryInfoHtml.AppendLine(line);
            }

            entryInfoHtml.AppendLine(@"<table>");
            entryInfoHtml.AppendLine(@"<tbody>");


            foreach (TBItem item in myEntry.Languages)
            {
                createHeaderCellHtml(entryInfoHtml, WebUtility.HtmlEncode(item.Language));

                // The first term shares its row with the language header, and each later term gets
                // a blank header cell so the term column stays aligned.
                for (var i = 0; i < item.Terms.Count; i++)
                {
                    if (i != 0)
                    {
                        createHeaderCellHtml(entryInfoHtml, "&nbsp");
                    }

                    createTermCellHtml(entryInfoHtml, item.Terms[i]);
                }

                createDefinitionRowHtml(entryInfoHtml, item);
            }

            entryInfoHtml.AppendLine(@"</tbody>");
            entryInfoHtml.AppendLine(@"</table>");

            return entryInfoHtml.ToString();
        }

        private static string getTermInfoFromTermPlainText(TBTerm term)
        {
            // A forbidden term is wrapped as "[Forbidden: text]", and a space always follows the
            // text before the attribute suffix.
            string termHint = term.IsForbidden ? string.Format("\t[Forbidden: {0}] ", term.Text) : string.Format("\t{0} ", term.Text);
            string level = getTermLevelInfo(term);
            return termHint + level + Environment.NewLine;
        }

        private static string getTermLevelInfo(TBTerm term)
        {
            // Each non-empty attribute adds "Label: value; " in a fixed order: example, gender,
            // number, part of speech.
            string level = string.Format("{0}{1}{2}{3}",
                string.IsNullOrEmpty(term.Example) ? "" : string.Format("Example: {0}; ", term.Example),
                string.IsNullOrEmpty(term.GrammarGender) ? "" : string.Format("Gender: {0}; ", term.GrammarGender),
                string.IsNullOrEmpty(term.GrammarNumber) ? "" : string.Format("Number: {0}; ", term.GrammarNumber),
                string.IsNullOrEmpty(term.GrammarPartOfSpeech) ? "" : string.Format("Part of speech: {0}; ", term.GrammarPartOfSpeech));

            if (level.Length > 0)
            {
                // Removes the final "; " and brackets the rest, e.g. "Gender: m; Number: sg; "
                // becomes "[Gender: m; Number: sg]". With no attributes, the result is an empty
                // string.
                level = level.Remove(level.LastIndexOf(';'), 2);
                level = string.Format("[{0}]", level);
            }

            return level;
        }

        private static string getTBItemDefinitionPlainText(TBItem item) 
        {
            // Yields an empty string when there is no definition, otherwise a tab-indented
            // "Definition:" line ending in a newline.
            return string.Format("{0}",
                    string.IsNullOrEmpty(item.Definition) ? "" : string.Format("\tDefinition: {0}{1}", item.Definition, Environment.NewLine));
        }

        /// <summary>
        /// Opens a row and writes a right-aligned label cell but leaves the row open. The text is
        /// not encoded, so callers pass encoded text or a literal entity.
        /// </summary>
        private static void createHeaderCellHtml(System.Text.StringBuilder builder, string src)
        {
            builder.AppendLine(@"<tr>");
            builder.AppendLine("<td style=\"width: 50.0pt; padding: 0cm 0cm 0cm 0cm; vertical-align:top;\" width=\"67\">");
            builder.AppendFormat("<p style=\"margin-bottom: .0001pt; text-align: right; line-height: normal; \"><span style=\"font-size: 10.0pt; font-family: 'Verdana',sans-serif; color: #5c5c5c;\">{0}</span></p>", src);
            builder.AppendLine(@"</td>");
        }

        /// <summary>
        /// Closes the row opened by createHeaderCellHtml. A forbidden term is struck through, and
        /// its text and attribute suffix are both encoded.
        /// </summary>
        private static void createTermCellHtml(System.Text.StringBuilder builder, TBTerm term)
        {
            builder.AppendLine("<td style=\"padding: 0cm 0cm 0cm 7.5pt; vertical-align:top;\">");
            builder.AppendFormat("<p style=\"margin-bottom: .0001pt; line-height: normal; \"><span style=\"font-size: 10.0pt; font-family: 'Verdana',sans-serif; color: #bb6942; background: white; {0}\">{1}</span><span style=\"font-size: 8.0pt; font-family: 'Verdana',sans-serif; color: #64829c;\"> {2}</span></p>",
                term.IsForbidden ? "text-decoration: line-through;" : "",
                WebUtility.HtmlEncode(term.Text),
                WebUtility.HtmlEncode(getTermLevelInfo(term)));
            builder.AppendLine(@"</td>");
            builder.AppendLine(@"</tr>");
        }

        /// <summary>
        /// Adds no row when the definition is empty. Otherwise it writes a blank label cell and a
        /// cell holding the encoded plain-text definition, which includes the tab, the
        /// "Definition:" label and the newline.
        /// </summary>
        private static void createDefinitionRowHtml(System.Text.StringBuilder builder, TBItem tbItem)
        {            
            if (string.IsNullOrEmpty(tbItem.Definition))
            {
                return;
            }

            builder.AppendLine(@"<tr>");
            builder.AppendLine(@"<td style=""padding: 0cm 0cm 0cm 0cm;"">");
            builder.AppendLine(@"<p style=""margin-bottom: .0001pt; line-height: normal; ""><span style=""font-size: 10.0pt; font-family: 'Verdana',sans-serif; color: #5c5c5c;"">&nbsp;</span></p>");
            builder.AppendLine(@"</td>");
            builder.AppendLine(@"<td style=""padding: 0cm 0cm 0cm 4.0pt;"">");
            builder.AppendFormat(@"<p style=""margin-bottom: .0001pt; line-height: normal; ""><span style=""font-size: 8.0pt; font-family: 'Verdana',sans-serif; color: #202020;"">{0}</span></p>", WebUtility.HtmlEncode(getTBItemDefinitionPlainText(tbItem)));
            builder.AppendLine(@"</td>");
            builder.AppendLine(@"</tr>");
        }
    }
}
