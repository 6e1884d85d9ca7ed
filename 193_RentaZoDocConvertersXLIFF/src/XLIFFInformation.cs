/*
 * Scans an XLIFF file once, with its own reader, and records for each file element the declared
 * source and target languages and any other xml:lang values on source and target. It also counts
 * trans-unit elements and detects the flavor from the namespaces in scope. All reading happens in
 * the file-name constructor, and afterwards the object only answers queries. The main query is how
 * well a requested language pair matches the files, with per-file results indexed in document
 * order. The parameterless constructor leaves the file list null, so the language queries need the
 * other constructor.
 */
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Xml;

using RentaZo.Common;

namespace RentaZo.DocConverters.XLIFF
{
    internal class XLIFFInformation
    {
        private const string WorldServerNamespace = "http://www.idiominc.com/ws/asset";
        private const string SdlXliffNamespace = "http://sdl.com/FileTypes/SdlXliff/1.0";
        /// <summary>
        /// Detection changes this only while it still holds Vanilla, so once a flavor has been
        /// found, later nodes can't change it.
        /// </summary>
        public XLIFFConverter.XLIFFFlavors XliffFlavor;
        /// <summary>
        /// The prefix bound to the detected flavor's namespace; it stays null while no flavor has
        /// been detected.
        /// </summary>
        public string NamespaceAbbreviation;
        private List<File> files;
        /// <summary>
        /// Counts trans-unit elements met inside file elements. The content of alt-trans blocks is
        /// skipped and so is not counted.
        /// </summary>
        private int tuCount;

        public XLIFFInformation()
        {
        }

        public XLIFFInformation(string fileName)
        {
            using (XmlTextReader orig = new XmlTextReader(new System.IO.StreamReader(DocConverterFileSystem.Default.File.OpenRead(fileName))))
            {
                files = new List<File>();
                // Set before the first Read so that a DOCTYPE is ignored rather than processed.
                orig.DtdProcessing = DtdProcessing.Ignore;
                FillFileInfos(orig);
            }
        }

        public int TransUnitCount
        {
            get { return tuCount; }
        }


        /// <summary>
        /// Walks the whole document. Outside file elements it only checks the flavor and reads on.
        /// At each file start tag it reads the language attributes, then consumes everything up to
        /// the matching file end tag, collecting extra languages and counting units.
        /// </summary>
        private void FillFileInfos(XmlTextReader orig)
        {
            //First read the document node
            orig.Read();

            while (!orig.EOF)
            {
                // The flavor is checked at each node this outer loop visits, which excludes nodes
                // inside a file element.
                UpdateXliffFlavor(orig);

                if (orig.NodeType == XmlNodeType.Element && (XLIFFConverter.GetProcessingSpecificName(orig) == "file"))
                {
                    string srcLangCode = null;
                    string trgLangCode = null;
                    // Throws when source-language is missing. The target stays null when
                    // target-language is missing or not-specified, and a null target later matches
                    // any target.
                    GetLanguagePair(orig, ref srcLangCode, ref trgLangCode);
                    File newF = new File(srcLangCode, trgLangCode);

                    // After GetLanguagePair the reader sits on an attribute, and this Read moves
                    // on to the first node after the file start tag.
                    orig.Read();
                    while (!orig.EOF && (orig.NodeType != XmlNodeType.EndElement || XLIFFConverter.GetProcessingSpecificName(orig) != "file"))
                    {
                        if (orig.NodeType == XmlNodeType.Element)
                        {
                            switch (XLIFFConverter.GetProcessingSpecificName(orig))
                            {
                                case "trans-unit":
                                    tuCount++;
                                    break;

                                case "source":
                                    if (orig.MoveToAttribute("xml:lang")) //The xml:lang attribute is OPTIONAL. /file/source@xml:lang
                                        newF.AddSubSourceLanguage(orig.Value);
                                    break;

                                case "target":
                                    // not-specified is treated as no language, the same way as for
                                    // the file's target-language.
                                    if (orig.MoveToAttribute("xml:lang") && orig.Value != "not-specified") //The xml:lang attribute is OPTIONAL. /file/target@xml:lang
                                        newF.AddSubTargetLanguage(orig.Value);
                                    break;

                                case "alt-trans":
                                    //Skip the content of consecutive alt-trans elements
                                    while (!orig.EOF && orig.NodeType == XmlNodeType.Element && XLIFFConverter.GetProcessingSpecificName(orig) == "alt-trans")
                                    {
                                        while (!orig.EOF && (orig.NodeType != XmlNodeType.EndElement || XLIFFConverter.GetProcessingSpecificName(orig) != "alt-trans"))
                                        {
                                            orig.Read();
                                        }
                                        orig.Read();
                                    }
                                    break;
                            }
                        }
                        orig.Read();
                    }

                    files.Add(newF);
                }
                else
                {
                    // Only these Read calls, outside file elements, swallow WebException and
                    // FileNotFoundException and keep scanning.
                    try
                    {
                        orig.Read();
                    }
                    catch (System.Net.WebException) { }
                    catch (System.IO.FileNotFoundException) { }
                }
            }
        }

        public void UpdateXliffFlavor(XmlTextReader orig)
        {
            // Both checks run within one call, so an SDL namespace can replace a WorldServer
            // result found in the same call. The SDL check also needs exactly three namespaces in
            // scope, and XmlNamespaceScope.All counts the implicit xml prefix among them.
            if (XliffFlavor == XLIFFConverter.XLIFFFlavors.Vanilla)
            {
                IDictionary<string, string> namespaces = orig.GetNamespacesInScope(XmlNamespaceScope.All);
                if (namespaces.Values.Contains(WorldServerNamespace))
                {
                    XliffFlavor = XLIFFConverter.XLIFFFlavors.WorldServer;
                    foreach (KeyValuePair<string, string> keyValuePair in orig.GetNamespacesInScope(XmlNamespaceScope.All))
                    {
                        if (keyValuePair.Value == WorldServerNamespace)
                        {
                            // When several prefixes map to the namespace, the last one enumerated
                            // wins.
                            NamespaceAbbreviation = keyValuePair.Key;
                        }
                    }
                }
                if (namespaces.Values.Contains(SdlXliffNamespace) && namespaces.Count == 3)
                {
                    XliffFlavor = XLIFFConverter.XLIFFFlavors.SdlXliff;
                    foreach (KeyValuePair<string, string> keyValuePair in orig.GetNamespacesInScope(XmlNamespaceScope.All))
                    {
                        if (keyValuePair.Value == SdlXliffNamespace)
                        {
                            NamespaceAbbreviation = keyValuePair.Key;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the lowest LanguageImportOptions value over all files, starting from
        /// AnyLanguage. With no files the result is AnyLanguage, and each file can only lower it,
        /// so the enum's declared order decides which value wins.
        /// </summary>
        public LanguageImportOptions GetMinimumLanguageMatchForFiles(string sl, string tl, XLIFFConverter.XLIFFFlavors flavor)
        {
            LanguageImportOptions min = LanguageImportOptions.AnyLanguage;

            for (int i = 0; i < files.Count; i++)
            {
                LanguageImportOptions langImportOption = GetLanguageMatchForFile(i, sl, tl, flavor);
                if (langImportOption < min)
                {
                    min = langImportOption;
                }
            }

            return min;
        }

        public LanguageImportOptions GetLanguageMatchForFile(int idx, string sl, string tl, XLIFFConverter.XLIFFFlavors flavor)
        {
            LanguageImportOptions langImportOption = files[idx].CompareWithLanguages(sl, tl);

            // For SDL XLIFF an exact match is reported only as MainLanguageMatch.
            if (flavor == XLIFFConverter.XLIFFFlavors.SdlXliff && langImportOption == LanguageImportOptions.ExactLanguageMatch)
            {
                langImportOption = LanguageImportOptions.MainLanguageMatch;
            }

            return langImportOption;
        }

        internal void GetLanguagePair(int fileCounter, out string srcLangCode, out string trgLangCode)
        {
            srcLangCode = files[fileCounter].SourceLanguage;
            trgLangCode = files[fileCounter].TargetLanguage;
        }

        internal string GetTargetLanguage(int fileCounter)
        {
            // Null when the file declared no target language or declared it as not-specified.
            return files[fileCounter].TargetLanguage;
        }

        /// <summary>
        /// Reads from a reader positioned on a file start tag and leaves it on the last attribute
        /// it moved to. sl is required, and its absence throws a localized error naming file,
        /// source-language and the line number. tl is left unchanged when the attribute is missing
        /// or not-specified, so callers pass it in as null.
        /// </summary>
        public static void GetLanguagePair(XmlTextReader orig, ref string sl, ref string tl)
        {
            if (XLIFFConverter.MoveToProcessinSpecificAttribute(orig, "source-language"))
            {
                sl = orig.Value;
            }
            else
            {
                string message = RentaZoResourceManager.Instance.GetString("XLIFFConverter.RequiredAttributeMissing.Error");
                throw new Exception(String.Format(message, "file", "source-language", orig.LineNumber));
            }

            if (XLIFFConverter.MoveToProcessinSpecificAttribute(orig, "target-language") && orig.Value != "not-specified")
            {
                tl = orig.Value;
            }
        }

        /// <summary>
        /// Language data of one file element: the declared language pair plus the distinct extra
        /// languages taken from source and target xml:lang.
        /// </summary>
        private class File
        {
            private string sourceLang;
            private string targetLang;
            private List<string> subSourceLangs;
            private List<string> subTargetLangs;

            public File(string sl, string tl)
            {
                sourceLang = sl;
                targetLang = tl;
                subSourceLangs = new List<string>();
                subTargetLangs = new List<string>();
            }

            public string SourceLanguage
            {
                get { return sourceLang; }
            }

            public string TargetLanguage
            {
                get { return targetLang; }
            }

            public void AddSubSourceLanguage(string lang)
            {
                // Values equal to the declared language, compared case-sensitively, are not
                // stored, and neither are repeats.
                if (sourceLang == lang)
                    return;

                if (!subSourceLangs.Contains(lang))
                    subSourceLangs.Add(lang);
            }

            public void AddSubTargetLanguage(string lang)
            {
                if (targetLang == lang)
                    return;

                if (!subTargetLangs.Contains(lang))
                    subTargetLangs.Add(lang);
            }

            /// <summary>
            /// Compares case-insensitively. The result is exact when the source codes match and the
            /// target codes match or no target was declared. It is a main-language match when only
            /// the parts before the separator match, and AnyLanguage otherwise. For a file en-US to
            /// de-DE, EN-us/de-DE is exact, en-GB/de-AT is a main match and fr-FR/de-DE is
            /// AnyLanguage. sl and tl must be non-null, because ToUpper is called on them.
            /// </summary>
            public LanguageImportOptions CompareWithLanguages(string sl, string tl)
            {
                if (sl.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == sourceLang.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
                {
                    if (targetLang == null || tl.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == targetLang.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
                        return LanguageImportOptions.ExactLanguageMatch;
                }

                if (GetMainLanguage(sl) == GetMainLanguage(sourceLang))
                {
                    if (targetLang == null || GetMainLanguage(tl) == GetMainLanguage(targetLang))
                        return LanguageImportOptions.MainLanguageMatch;
                }

                return LanguageImportOptions.AnyLanguage;
            }

            /// <summary>
            /// Returns the uppercased part before the first dash or, when there is no dash, before
            /// the first underscore, or else the whole code. A dash wins even when it comes after
            /// an underscore, so zh_Hant-TW gives ZH_HANT.
            /// </summary>
            private string GetMainLanguage(String ln)
            {
                int dashI = ln.IndexOf('-');
                int lowdashI = ln.IndexOf('_');

                if (dashI == -1 && lowdashI == -1)
                    return ln.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                if (dashI >= 0)
                    return ln.Substring(0, dashI).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
                if (lowdashI >= 0)
                    return ln.Substring(0, lowdashI).ToUpper(System.Globalization.CultureInfo.InvariantCulture);

                // Unreachable, because the three conditions above cover every case.
                throw new ApplicationException("The if clauses should cover every scenario.");
            }
        }
    }
}
