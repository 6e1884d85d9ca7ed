/*
 * Proposes an initial column mapping for a CSV termbase import by reading the file's first row as
 * headers and, for multi-line files, gathering the distinct values of the language column. Header
 * text is matched in several ways: against fixed names, by an x_ prefix for custom metadata, by a
 * _def suffix for language definitions, and as a language name for term columns. Each mapped
 * column updates a suggested metadata level that steers how later columns resolve. Instances come
 * from the two factory methods, and GetMappings rereads the file on each call while also returning
 * the first previewLineNum rows as preview data.
 */
using Bridarix.Utils;
using RentaZo.Termbase.Common.Server.CsvImport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Termbase.CSV
{

    public class CsvDefaultMapper
    {
        /// <summary>
        /// Decides whether Language columns move the suggested level to Term, and whether rows
        /// after the header are scanned for language values.
        /// </summary>
        private bool IsMultilineCsv;
        /// <summary>
        /// Candidate targets for metadata columns; only TextField options are searched, by exact
        /// meta name.
        /// </summary>
        private List<ColumnMappingOption> MappingOptions;

        /// <summary>
        /// Maps language names to termbase codes; it is consulted first, so a termbase language
        /// wins over the full list.
        /// </summary>
        private Dictionary<string, string> tbLanguagesDict;
        /// <summary>
        /// Null when new languages are not allowed, which leaves headers naming other languages not
        /// imported.
        /// </summary>
        private Dictionary<string, string> allLanguagesDict;
        /// <summary>
        /// Case-insensitive set of termbase codes, used to decide whether a language value found in
        /// the data is new.
        /// </summary>
        private HashSet<string> tbLanguages;

        /// <summary>
        /// Number of rows, header included, that are copied into the preview.
        /// </summary>
        private int previewLineNum;

        public string FilePath { get; private set; }

        public CsvParserSettings ParserSettings { get; set; }

        /// <summary>
        /// The constructor is protected, so the factory methods decide the multi-line flag and
        /// whether all languages are offered.
        /// </summary>
        protected CsvDefaultMapper(
            string filePath,
            CsvParserSettings csvParserSettings,
            bool isMultilineCsv,
            List<ColumnMappingOption> mappingOptions,
            IEnumerable<string> tbLanguages,
            IEnumerable<string> allLanguages,
            int previewLineNum)
        {
            FilePath = filePath;
            ParserSettings = csvParserSettings;
            IsMultilineCsv = isMultilineCsv;
            MappingOptions = mappingOptions;

            this.previewLineNum = previewLineNum;
            // The parameter shadows the field of the same name, so this qualifier is required
            // here, while the next line reads the parameter sequence.
            this.tbLanguages = new HashSet<string>(tbLanguages, System.StringComparer.OrdinalIgnoreCase);
            tbLanguagesDict = LanguageMappingHelper.CreateLangMappingDict(tbLanguages);
            allLanguagesDict = allLanguages == null ? null : LanguageMappingHelper.CreateLangMappingDict(allLanguages);
        }


        public static CsvDefaultMapper CreateSinglLineMapper(
            string filePath,
            CsvParserSettings csvParserSettings,
            List<ColumnMappingOption> mappingOptions,
            IEnumerable<string> tbLangCodes,
            int previewLineNum,
            bool allowNewLanguages)
        {

            // Only when allowNewLanguages is set can headers naming languages outside the termbase
            // map to term or definition columns.
            return new CsvDefaultMapper(filePath, csvParserSettings, false, mappingOptions,
                tbLangCodes, allowNewLanguages ? allLangCodes : null, previewLineNum);
        }

        public static CsvDefaultMapper CreateMultiLineMapper(
            string filePath,
            CsvParserSettings csvParserSettings,
            List<ColumnMappingOption> mappingOptions,
            IEnumerable<string> tbLangCodes,
            int previewLineNum)
        {

            // This factory always passes all language codes, and the language-value scan in
            // GetMappings reads that dictionary without a null check.
            return new CsvDefaultMapper(filePath, csvParserSettings, true, mappingOptions,
                tbLangCodes, allLangCodes, previewLineNum);
        }

        private static IEnumerable<string> allLangCodes
        {
            get
            {
                // Builds a fresh query over Language.Languages on every access.
                return Language.Languages.Select(lang => lang.LangCode);
            }
        }

        /// <summary>
        /// Returns the level to suggest for the column after currentMapping. Unmapped columns leave
        /// the level unchanged, Term sets Term, LanguageDefinition sets Language, other known types
        /// keep the level, and unknown types throw. Example: the headers term, x_Foo make x_Foo
        /// look for a Term-level Foo.
        /// </summary>
        private TBMetaLevel getNextSuggestedMetaLevel(ColumnMapping currentMapping, TBMetaLevel currentMetaLevel, bool isMultiline)
        {

            if (currentMapping.MappingState != ColumnMappingState.Mapped)
            {
                return currentMetaLevel;
            }


            // The two switches differ only in the Language case, which moves the level to Term for
            // multi-line files and keeps it otherwise.
            if (isMultiline)
            {
                switch (currentMapping.SelectedMappingOption.MappingType)
                {
                    case ColumnMappingType.EntryId:
                        return currentMetaLevel;
                    case ColumnMappingType.Term:
                        return TBMetaLevel.Term;
                    case ColumnMappingType.TermInfo:
                        return currentMetaLevel;
                    case ColumnMappingType.LanguageDefinition:
                        return TBMetaLevel.Language;
                    case ColumnMappingType.Language:
                        return TBMetaLevel.Term;
                    case ColumnMappingType.TextField:
                        return currentMetaLevel;
                    default:
                        throw new ArgumentOutOfRangeException("MappingType");
                }
            }

            switch (currentMapping.SelectedMappingOption.MappingType)
            {
                case ColumnMappingType.EntryId:
                    return currentMetaLevel;
                case ColumnMappingType.Term:
                    return TBMetaLevel.Term;
                case ColumnMappingType.TermInfo:
                    return currentMetaLevel;
                case ColumnMappingType.LanguageDefinition:
                    return TBMetaLevel.Language;
                case ColumnMappingType.Language:
                    return currentMetaLevel;
                case ColumnMappingType.TextField:
                    return currentMetaLevel;
                default:
                    throw new ArgumentOutOfRangeException("MappingType");
            }
        }

        private ColumnMapping mapHeader(string csvHeaderText, TBMetaLevel suggestedMetaLevel, ref bool? thereAreNewLanguges)
        {
            // ToLower uses the current culture and makes the fixed names below match
            // case-insensitively. The fallback paths cut from the original text, so meta and
            // language names keep their casing.
            string hTextLow = csvHeaderText.ToLower();

            switch (hTextLow)
            {
                case "entry_id":
                    return ColumnMapping.CreateMappingForEntryId(csvHeaderText);
                case "term_info":
                    return ColumnMapping.CreateMappingForTermInfo(csvHeaderText);
                case "entry_subject":
                case "subject":
                    return findAndWrapMetaMappingOption(csvHeaderText, "Subject", TBMetaLevel.Entry);
                case "entry_domain":
                case "domain":
                    return findAndWrapMetaMappingOption(csvHeaderText, "Domain", TBMetaLevel.Entry);
                case "entry_client":
                case "client":
                case "entry_clientid":
                    return findAndWrapMetaMappingOption(csvHeaderText, "Client", TBMetaLevel.Entry);
                case "entry_project":
                case "project":
                case "entry_projectid":
                    return findAndWrapMetaMappingOption(csvHeaderText, "Project", TBMetaLevel.Entry);
                case "entry_created":
                    return findAndWrapMetaMappingOption(csvHeaderText, "CreateTime", TBMetaLevel.Entry);
                case "entry_creator":
                    return findAndWrapMetaMappingOption(csvHeaderText, "Creator", TBMetaLevel.Entry);
                case "entry_lastmodified":
                    return findAndWrapMetaMappingOption(csvHeaderText, "LastModified", TBMetaLevel.Entry);
                case "entry_modifier":
                    return findAndWrapMetaMappingOption(csvHeaderText, "Modifier", TBMetaLevel.Entry);
                case "entry_note":
                    return findAndWrapMetaMappingOption(csvHeaderText, "Note", TBMetaLevel.Entry);
                case "entry_image":
                    return findAndWrapMetaMappingOption(csvHeaderText, "Image", TBMetaLevel.Entry);
                case "entry_imagecaption":
                    return findAndWrapMetaMappingOption(csvHeaderText, "ImageCaption", TBMetaLevel.Entry);

                case "term_prefixmatching":
                    return findAndWrapMetaMappingOption(csvHeaderText, "PartialTreshold", TBMetaLevel.Term);
                case "term_casesensitivity":
                    return findAndWrapMetaMappingOption(csvHeaderText, "CaseSense", TBMetaLevel.Term);
                case "term_partofspeech":
                    return findAndWrapMetaMappingOption(csvHeaderText, "GrammarPartOfSpeech", TBMetaLevel.Term);
                case "term_gender":
                    return findAndWrapMetaMappingOption(csvHeaderText, "GrammarGender", TBMetaLevel.Term);
                case "term_number":
                    return findAndWrapMetaMappingOption(csvHeaderText, "GrammarNumber", TBMetaLevel.Term);
                case "term_forbidden":
                    return findAndWrapMetaMappingOption(csvHeaderText, "Forbidden", TBMetaLevel.Term);
                case "term_example":
                    return findAndWrapMetaMappingOption(csvHeaderText, "Example", TBMetaLevel.Term);

                case "language":
                    return ColumnMapping.CreateMappingForLanguage(csvHeaderText);
                case "term":
                    return ColumnMapping.CreateMappingForTerm(csvHeaderText, null);
                case "language_definition":
                case "def":
                    return ColumnMapping.CreateMappingForLanguageDef(csvHeaderText, null);
                default:
                    string langCode;
                    // A header x_Foo becomes a custom meta named Foo, at the level suggested by
                    // the columns before it.
                    if (hTextLow.StartsWith("x_"))
                    {
                        string metaName = csvHeaderText.Substring(2);
                        return findAndWrapMetaMappingOption(csvHeaderText, metaName, suggestedMetaLevel);
                    }

                    // For a header ending in _def, the part before the suffix is looked up as a
                    // language, first among termbase languages and then, if allowed, among all
                    // languages.
                    if (hTextLow.EndsWith("_def"))
                    {
                        string langName = csvHeaderText.Substring(0, csvHeaderText.Length - 4);
                        if (tbLanguagesDict.TryGetValue(langName, out langCode))
                        {
                            return ColumnMapping.CreateMappingForLanguageDef(csvHeaderText, langCode);
                        }
                        if (allLanguagesDict != null && allLanguagesDict.TryGetValue(langName, out langCode))
                        {
                            // The flag is only ever set to true here and never cleared, so a true
                            // from any earlier header survives.
                            thereAreNewLanguges = true;
                            return ColumnMapping.CreateMappingForLanguageDef(csvHeaderText, langCode);
                        }

                        return ColumnMapping.CreateMappingForNotImported(csvHeaderText);
                    }

                    // Any other header is tried as a language name for a term column, using the
                    // same two-step lookup.
                    if (tbLanguagesDict.TryGetValue(csvHeaderText, out langCode))
                    {
                        return ColumnMapping.CreateMappingForTerm(csvHeaderText, langCode);
                    }
                    if (allLanguagesDict != null && allLanguagesDict.TryGetValue(csvHeaderText, out langCode))
                    {
                        thereAreNewLanguges = true;
                        return ColumnMapping.CreateMappingForTerm(csvHeaderText, langCode);
                    }

                    return ColumnMapping.CreateMappingForNotImported(csvHeaderText);
            }
        }

        private ColumnMapping findAndWrapMetaMappingOption(string headerText, string metaName, TBMetaLevel suggestedMetaLevel)
        {
            //The problem (from MERL-145) was that after saving the first mapping, the second save was
            //failing because there are now two built-in meta datatypes of type CreationTime.
            //That's why we select the one with the same level as the first one, if there's more than 1 option.
            var preSelectedMappingOptions = MappingOptions.Where(mo => mo.MappingType == ColumnMappingType.TextField && mo.Meta.Name == metaName).ToList();
            // A single candidate is used whatever its level. With several candidates, only one at
            // the suggested level is used, and if none has that level the column is not imported.
            var preSelectMappingOption = preSelectedMappingOptions.Count <= 1
                ? preSelectedMappingOptions.FirstOrDefault()
                : preSelectedMappingOptions.Where(mo => mo.Meta.Level == suggestedMetaLevel).FirstOrDefault();
            if (preSelectMappingOption == null)
            {
                return ColumnMapping.CreateMappingForNotImported(headerText);
            }
            return ColumnMapping.CreateMappingForMeta(headerText, preSelectMappingOption.Meta);
        }

        /// <summary>
        /// Maps row 1 as headers and collects up to previewLineNum rows for preview.
        /// thereAreNewLanguges stays null when there is no language column and no header named a
        /// new language; otherwise it is true if any header or language value is new, and false if
        /// none is.
        /// </summary>
        public List<ColumnMapping> GetMappings(out string[][] previewData, out bool? thereAreNewLanguges)
        {
            List<ColumnMapping> csvMappings = new List<ColumnMapping>();
            thereAreNewLanguges = null;

            using (var csvParser = new GeneralCsvParser(FilePath, ParserSettings))
            {
                bool isFinished = false;
                int lineCounter = 0;

                string[] lineFields;
                int langColIdx = -1;
                ColumnMapping langMapping = null;
                List<string[]> linesFieldsList = new List<string[]>();

                while (csvParser.ReadNextRow(out lineFields))
                {
                    lineCounter++;
                    // Rows are stored until previewLineNum is reached, and after that the loop
                    // stops at the first row read once mapping work is finished. Example: with
                    // previewLineNum 5, a single-line file reads six rows and stores five; with 0,
                    // the header is still mapped and the second row stops the loop.
                    if (lineCounter <= previewLineNum)
                        linesFieldsList.Add(lineFields);
                    else if (isFinished)
                        break;

                    // Row 1 is treated as the header row even when FirstRowIsHeader is false. In
                    // that case every column is not imported, no language column is found, and
                    // scanning ends.
                    if (lineCounter == 1)
                    {
                        //header line
                        TBMetaLevel suggestedMetaLevel = TBMetaLevel.Entry;
                        foreach (string headerText in lineFields)
                        {
                            if (!ParserSettings.FirstRowIsHeader)
                                csvMappings.Add(ColumnMapping.CreateMappingForNotImported(null));
                            else
                            {
                                var mapping = mapHeader(headerText, suggestedMetaLevel, ref thereAreNewLanguges);
                                csvMappings.Add(mapping);
                                // The returned level becomes the suggestion for the next header.
                                suggestedMetaLevel = getNextSuggestedMetaLevel(mapping, suggestedMetaLevel, IsMultilineCsv);
                            }
                        }
                        if (!IsMultilineCsv) //preview does not need to go further
                            isFinished = true;

                        //fetch language column
                        langMapping = csvMappings.Where(m => m.MappingState == ColumnMappingState.Mapped
                            && m.SelectedMappingOption.MappingType == ColumnMappingType.Language).FirstOrDefault();
                        if (langMapping == null) //can only continue if we have a language column
                        {
                            isFinished = true;
                            continue;
                        }
                        // The index matches the column position because exactly one mapping was
                        // added per header field.
                        langColIdx = csvMappings.IndexOf(langMapping);
                        // Keeps a true set by headers; language cell values can still set it.
                        thereAreNewLanguges = thereAreNewLanguges ?? false; //we might be unsure now but we don't care for preview
                    }
                    else if (!isFinished) //fetch language codes
                    {
                        // Reached only when IsMultilineCsv is true and a language column exists,
                        // so the scan covers the whole file. Each row must have a field at the
                        // language column.
                        string langName = lineFields[langColIdx];
                        // Exact, case-sensitive comparison; only the first occurrence of each name
                        // is added.
                        if (!langMapping.LanguageMappings.Where(m => m.CsvLangName == langName).Any())
                        {
                            // A name with no known code gets an empty code and is still checked
                            // against the termbase set.
                            string langCode = allLanguagesDict.TryGetValue(langName, out string code) ? code : "";
                            langMapping.LanguageMappings.Add(new LanguageMapping(langName, langCode));
                            if (!tbLanguages.Contains(langCode))
                            {
                                thereAreNewLanguges = true;
                            }
                        }

                    }
                }
                // Rows keep their own field counts; the preview is not padded to the header width.
                previewData = linesFieldsList.ToArray();
                return csvMappings;
            }
        }
    }
}
