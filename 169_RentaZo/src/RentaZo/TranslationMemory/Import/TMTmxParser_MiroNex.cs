/*
 * Holds two TMX import helpers. One is a parser subclass that replaces the base import settings
 * with an explicit configuration. The other is a lightweight scanner that reads a TMX stream line
 * by line to find the source language and the set of other languages, using regular expressions
 * instead of an XML parser. The scanner only looks at lines with a tuv or header tag and first
 * completes a tag that is split across lines.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RentaZo.TranslationMemory.Common;
using System.Collections.Generic;

namespace RentaZo.TranslationMemory.Import
{
    public class TmxImportMeta
    {
        public string Name { get; set; }
        public string SourceLangCode { get; set; }
        public string TargetLangCode { get; set; }
        public string CreationTool { get; set; }
    }

    /// <summary>
    /// Adapts TMTmxParser so that, when an ImportConfiguration is given, it overrides the languages
    /// and import flags the base class derived from the file.
    /// </summary>
    public class TMTmxParserMqWeb : TMTmxParser
    { 
        private readonly ImportConfiguration importConfiguration;
        public StringCollection SourceLanguages => SourceLang;

        public StringCollection TargetLanguages => TargetLang;

        public class ImportConfiguration
        {
            public string[] SourceLangCodes { get; set; }
            public string[] TargetLangCodes { get; set;}
            public bool ProcessTradosTmx { get; set; }
            public bool ImportRentaZoFormatting { get; set; }
            public bool ImportUtAsTag { get; set; }
            public bool CustomTags { get; set; }
        }

        public TMTmxParserMqWeb(TMGlobalInfo info, TMMetaScheme tmScheme, string fileToImport, ImportConfiguration importConfiguration) 
            : base(info, tmScheme, fileToImport, false)
        {
            this.importConfiguration = importConfiguration;
            
        }

        protected override bool prepareImportSettings(string tmSourceLang, string tmTargetLang, string[] parsedLanguagesFromTMX)
        {
            // reusing SourceLang, as StringCollection has higher-level CopyTo operation that what string[] has
            bool baseResult = base.prepareImportSettings(tmSourceLang, tmTargetLang, parsedLanguagesFromTMX);

            // With no configuration the base result stands.
            if (importConfiguration == null)
                return baseResult;

            // Both code arrays must be non-null here, since StringCollection.AddRange rejects
            // null; with a configuration the method returns true whatever the base call decided.
            SourceLang = new StringCollection();
            SourceLang.AddRange(importConfiguration.SourceLangCodes);
            TargetLang = new StringCollection();
            TargetLang.AddRange(importConfiguration.TargetLangCodes);

            ImportSettings.IntelligentTMMigrationTrados = importConfiguration.ProcessTradosTmx;
            ImportSettings.ImportRentaZoFormatting = importConfiguration.ImportRentaZoFormatting;
            ImportSettings.ImportTuAsTags= importConfiguration.ImportUtAsTag;
            ImportSettings.CustomTags= importConfiguration.CustomTags;
            return true;
        }
        /// <summary>
        /// Exposes the base class's parseLanguages to callers outside the class hierarchy.
        /// </summary>
        public  string[] prepareLanguages()
        {
            return base.parseLanguages();
        }
    }

    public class TMXLanguageParser
    {
        private readonly Stream tmxFileStream;

        public TMXLanguageParser(Stream inputStream)
        {
            tmxFileStream = inputStream;
        }

        /// <summary>
        /// The first non-empty srclang value sets sourceLang, and every non-empty lang or xml:lang
        /// value goes into the set, all lowercased with the invariant culture. For example, a
        /// header with srclang="EN-US" and tuvs with xml:lang="en-US" and xml:lang="DE-DE" give
        /// sourceLang "en-us" and the targets {"de-de"}. Disposing the StreamReader also disposes
        /// the supplied stream.
        /// </summary>
        public void ParseLanguages(out string sourceLang, out ICollection<string> targetLangs)
        {
            sourceLang = null;
            targetLangs = new HashSet<string>();

            Regex rxSrc = new Regex("srclang[ \t\n\r]*=[ \t\n\r]*[\"\']([^\"\']+)[\"\']"); // srclang or srclang
            // Requiring whitespace or a colon before "lang" keeps "srclang" from matching here,
            // while still matching xml:lang.
            Regex rxLang = new Regex("[ \t\n\r:]lang[ \t\n\r]*=[ \t\n\r]*[\"\']([^\"\']+)[\"\']"); // lang, tuv:lang, xml:lang
            bool srcLangFound = false;

            using (StreamReader tr = new StreamReader(tmxFileStream))
            {
                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    // Only the first tuv and the first header opening on a line are completed
                    // across lines, but the regexes still run over the whole line.
                    int tuvIndex = line.IndexOf("<tuv");
                    if (tuvIndex != -1)
                    {
                        line = ensureWholeTag(tr, line, tuvIndex);
                    }

                    int headerIndex = line.IndexOf("<header");
                    if (headerIndex != -1)
                    {
                        line = ensureWholeTag(tr, line, headerIndex);
                    }

                    // Lines without either tag are skipped, so lang attributes on other elements
                    // are ignored.
                    if (headerIndex != -1 || tuvIndex != -1)
                    {
                        // check for source lang first
                        if (!srcLangFound)
                        {
                            Match mSrc = rxSrc.Match(line);

                            if (mSrc != null && mSrc.Groups.Count == 2)
                            {
                                string s = mSrc.Groups[1].Value;
                                if (!string.IsNullOrEmpty(s))
                                {
                                    sourceLang = s.ToLower(CultureInfo.InvariantCulture);
                                    srcLangFound = true;
                                }
                            }
                        }

                        MatchCollection mLang = rxLang.Matches(line);

                        foreach (Match m in mLang)
                        {
                            if (m.Groups.Count == 2)
                            {
                                string s = m.Groups[1].Value;
                                if (!string.IsNullOrEmpty(s))
                                {
                                    targetLangs.Add(s.ToLower(CultureInfo.InvariantCulture));
                                }
                            }

                            // Removing the source after every match keeps it out of the set once
                            // it is known, even though tuvs also carry it as their language.
                            targetLangs.Remove(sourceLang);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads one character at a time up to the first '&gt;' or the end of the stream. The rest
        /// of that physical line stays in the reader and comes back from the next ReadLine, and a
        /// tag that is never closed takes in the rest of the stream.
        /// </summary>
        private string ensureWholeTag(StreamReader tr, string line, int tagStart)
        {
            // returns the line if the tag is complete,
            // the tag + the necessary trailing part of some ensuing line if not
            if (line.IndexOf(">", tagStart) != -1)
            {
                return line;
            }
            StringBuilder sb = new StringBuilder(line);
            // Puts back the newline that ReadLine dropped, so the whitespace classes in the
            // regexes can still separate attribute parts split across lines.
            sb.Append('\n');
            for (int i = tr.Read(); i != -1; i = tr.Read())
            {
                sb.Append((char)i);
                if ('>' == i)
                {
                    break;
                }
            }
            return sb.ToString();
        }
    }
}
