/*
 * Turns CSV import columns into termbase entries. Derived classes implement AddNextColumn and keep
 * the entry, language item and term being built in shared protected fields, while this base class
 * routes each meta value either to a built-in property or into a custom meta list at the matching
 * level. Default values come from two sources fixed at construction: the import's default meta
 * values, split by level, and termbase meta definitions that carry a default value, split by
 * scope. Bad values are written to the shared import report rather than thrown. Once an entry is
 * complete, PostProcessTBEntry rewrites terms that use custom prefix wildcards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;

namespace RentaZo.Termbase.CSV
{
    public abstract class TBEntryBuilderBase
    {
        /// <summary>
        /// Each derived builder decides how a column value becomes part of the current entry,
        /// language or term, usually through MapAndAddMeta.
        /// </summary>
        public abstract void AddNextColumn(ColumnMappingOption mappedTo, string value);

        /// <summary>
        /// The entry under construction; Entry-level mapping and defaults use it without a null
        /// check, so it must be set first.
        /// </summary>
        protected ParsedTBEntry currentParsedEntry;
        /// <summary>
        /// The language item receiving Language-level metas; when it is null, MapAndAddMeta ignores
        /// Language metas.
        /// </summary>
        protected TBItem currentLangItem;
        /// <summary>
        /// Import-supplied default values for Entry level, filled by the constructor from
        /// defMetaValues; stays empty when that argument is null.
        /// </summary>
        protected List<TBMetaWithValue> entryDefImportMetaValues = new List<TBMetaWithValue>();
        /// <summary>
        /// Termbase definitions of Entry scope whose default value is non-null, added to every
        /// entry by SetDefaultValuesForCurrentEntry.
        /// </summary>
        protected List<TBMetaDefinition> entryDefTbMetaValues = new List<TBMetaDefinition>();
        protected List<TBMetaWithValue> langDefImportMetaValues = new List<TBMetaWithValue>();
        protected List<TBMetaDefinition> langDefTbMetaValues = new List<TBMetaDefinition>();
        protected CustomMetaCreator customMetaCreator;
        protected string imageDirPath;
        protected TBImportReport report;
        protected bool allowAddNewLanguages;
        /// <summary>
        /// Same split as the entry and language lists, but for the Term level and scope.
        /// </summary>
        protected List<TBMetaWithValue> termDefImportMetaValues = new List<TBMetaWithValue>();
        protected List<TBMetaDefinition> termDefTbMetaValues = new List<TBMetaDefinition>();
        /// <summary>
        /// The term receiving Term-level metas; when it is null, MapAndAddMeta ignores Term metas.
        /// </summary>
        protected TBTerm currentTerm;
        protected List<TBMetaDefinition> tbMetaDefs;
        protected List<string> tbLangCodes;

        /// <summary>
        /// Maps each accepted term-info keyword (case-insensitive) to the meta name it belongs to;
        /// used both to validate values and to split TermInfo columns.
        /// </summary>
        private static Dictionary<string, string> termInfoValuesDict;

        /// <summary>
        /// Maps grammar keywords to the text stored on the term; it holds only grammar keys, so it
        /// is indexed only after CheckTermInfoAndLogError has confirmed a grammar meta.
        /// </summary>
        private static Dictionary<string, string> grammarFieldMapping;

        /// <summary>
        /// tbMetaDefs must be non-null and every definition must have a non-null DefaultValue,
        /// because both are dereferenced here, while defMetaValues may be null.
        /// </summary>
        protected TBEntryBuilderBase(List<TBMetaDefinition> tbMetaDefs,
                                     string imageDirPath,
                                     List<TBMetaWithValue> defMetaValues,
                                     List<string> tbLangCodes,
                                     bool allowAddNewLanguages,
                                     TBImportReport report)
        {
            this.tbMetaDefs = tbMetaDefs;
            this.imageDirPath = imageDirPath;
            // The custom meta creator shares the same definitions and image directory, so custom
            // values are validated against this termbase.
            customMetaCreator = new CustomMetaCreator(tbMetaDefs, imageDirPath);
            this.tbLangCodes = tbLangCodes;
            this.allowAddNewLanguages = allowAddNewLanguages;
            this.report = report;
            if (defMetaValues != null)
            {
                // Each import default goes to exactly one list by its level, so
                // SetDefaultValuesFor* methods only apply values of their own level.
                entryDefImportMetaValues = defMetaValues.Where(m => m.Meta.Level == TBMetaLevel.Entry).ToList();
                langDefImportMetaValues = defMetaValues.Where(m => m.Meta.Level == TBMetaLevel.Language).ToList();
                termDefImportMetaValues = defMetaValues.Where(m => m.Meta.Level == TBMetaLevel.Term).ToList();
            }

            // Only definitions with an actual default value are kept; a definition whose default
            // is null adds nothing to new entries.
            entryDefTbMetaValues = tbMetaDefs.Where(m => m.Scope == TBMetaScope.ms_Entry && m.DefaultValue.ValueAsObject != null).ToList();
            langDefTbMetaValues = tbMetaDefs.Where(m => m.Scope == TBMetaScope.ms_Language && m.DefaultValue.ValueAsObject != null).ToList();
            termDefTbMetaValues = tbMetaDefs.Where(m => m.Scope == TBMetaScope.ms_Term && m.DefaultValue.ValueAsObject != null).ToList();
        }

        /// <summary>
        /// Both dictionaries compare keys with OrdinalIgnoreCase, so "noun" and "NOUN" are treated
        /// like "Noun".
        /// </summary>
        static TBEntryBuilderBase()
        {
            termInfoValuesDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            grammarFieldMapping = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // All four matching modes belong to the meta named PartialTreshold, under that exact
            // spelling, which MapAndAddMeta also uses.
            termInfoValuesDict.Add("NoPrefix", "PartialTreshold");
            termInfoValuesDict.Add("HalfPrefix", "PartialTreshold");
            termInfoValuesDict.Add("Prefix", "PartialTreshold");
            termInfoValuesDict.Add("Custom", "PartialTreshold");
            termInfoValuesDict.Add("CasePermissive", "CaseSense");
            termInfoValuesDict.Add("CaseInsense", "CaseSense");
            termInfoValuesDict.Add("CaseSense", "CaseSense");
            termInfoValuesDict.Add("Noun", "GrammarPartOfSpeech");
            termInfoValuesDict.Add("Verb", "GrammarPartOfSpeech");
            termInfoValuesDict.Add("Adj", "GrammarPartOfSpeech");
            termInfoValuesDict.Add("Adv", "GrammarPartOfSpeech");
            termInfoValuesDict.Add("PoSOther", "GrammarPartOfSpeech");
            termInfoValuesDict.Add("Masc", "GrammarGender");
            termInfoValuesDict.Add("Fem", "GrammarGender");
            termInfoValuesDict.Add("Neu", "GrammarGender");
            termInfoValuesDict.Add("Sg", "GrammarNumber");
            termInfoValuesDict.Add("Pl", "GrammarNumber");
            // NonTerm has no grammarFieldMapping entry; it is handled by the Forbidden case, which
            // compares against "nonterm" directly.
            termInfoValuesDict.Add("NonTerm", "Forbidden");
            grammarFieldMapping.Add("Noun", "Noun");
            grammarFieldMapping.Add("Verb", "Verb");
            grammarFieldMapping.Add("Adj", "Adjective");
            grammarFieldMapping.Add("Adv", "Adjverb");
            grammarFieldMapping.Add("PoSOther", "Other");
            grammarFieldMapping.Add("Masc", "Masculine");
            grammarFieldMapping.Add("Fem", "Feminine");
            grammarFieldMapping.Add("Neu", "Neuter");
            grammarFieldMapping.Add("Sg", "Singular");
            grammarFieldMapping.Add("Pl", "Plural");
        }

        /// <summary>
        /// Null or empty values are dropped silently. Known names go to built-in properties and all
        /// other names become custom metas. When a value fails to parse, the helper logs it and the
        /// switch breaks out, so nothing is assigned.
        /// </summary>
        public void MapAndAddMeta(TBMeta meta, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;

            switch (meta.Level)
            {
                case TBMetaLevel.Entry:
                    {
                        string name = meta.Name;
                        // This only serves as the out target for the date parsers; both date cases
                        // overwrite it before any assignment.
                        var creatorTime = DateTime.Now;
                        TBSatelliteProxy<TBImage> imageProxy;
                        List<TBMetaInfo> metaInfos;
                        switch (name)
                        {
                            case "Creator":
                                currentParsedEntry.Entry.Creator = value;
                                return;
                            case "CreateTime":
                                if (TryParseDateTimeAndLogError(value, "CreateTime", out creatorTime))
                                {
                                    currentParsedEntry.Entry.Created = creatorTime;
                                    return;
                                }
                                break;
                            case "Modifier":
                                currentParsedEntry.Entry.Modifier = value;
                                return;
                            case "LastModified":
                                if (TryParseDateTimeAndLogError(value, "LastModified", out creatorTime))
                                {
                                    currentParsedEntry.Entry.LastModified = creatorTime;
                                    return;
                                }
                                break;
                            case "Domain":
                                currentParsedEntry.Entry.Domain = value;
                                return;
                            case "Subject":
                                currentParsedEntry.Entry.Subject = value;
                                return;
                            case "Client":
                                currentParsedEntry.Entry.ClientID = value;
                                return;
                            case "Project":
                                currentParsedEntry.Entry.ProjectID = value;
                                return;
                            case "ImageCaption":
                                currentParsedEntry.Entry.ImageCaption = value;
                                return;
                            case "Image":
                                if (TryParseImageAndLogError(value, "Image", out imageProxy))
                                {
                                    currentParsedEntry.Entry.Image = imageProxy;
                                    return;
                                }
                                break;
                            case "Note":
                                currentParsedEntry.Entry.Note = value;
                                return;
                            default:
                                // Entry names not matched above are handed to the custom meta
                                // creator with the Entry scope.
                                if (TryParseCustomMetaAndLogError(meta.Name, toTBMetaScope(meta.Level), value, out metaInfos))
                                {
                                    addCustomMetas(currentParsedEntry.Entry.CustomMetas.MetaInfos, metaInfos);
                                    return;
                                }
                                break;
                        }
                    }
                    break;
                case TBMetaLevel.Language:
                    // Language metas have no target until a language item is open, so they are
                    // discarded without a log entry.
                    if (currentLangItem != null)
                    {
                        List<TBMetaInfo> metaInfos;
                        string name = meta.Name;
                        // Definition is the only built-in Language property; every other Language
                        // name is treated as custom.
                        if (name == "Definition")
                        {
                            currentLangItem.Definition = value;
                            return;
                        }
                        if (TryParseCustomMetaAndLogError(meta.Name, toTBMetaScope(meta.Level), value, out metaInfos))
                        {
                            addCustomMetas(currentLangItem.CustomMetas.MetaInfos, metaInfos);
                            return;
                        }
                    }
                    break;
                case TBMetaLevel.Term:
                    if (currentTerm != null)
                    {
                        string name = meta.Name;
                        TBPartialMatch tbPartialMatch;
                        int[] prefixBoundaries;
                        bool outIsForbidden;
                        TBMetaDefinition gender;
                        List<TBMetaInfo> metaInfos;
                        TBMetaDefinition number;
                        List<TBMetaInfo> metaInfos2;
                        TBMetaDefinition partofspeech;
                        List<TBMetaInfo> metaInfos3;
                        switch (name)
                        {
                            // Parsing and validation are independent. The property is set whenever
                            // CsvFieldParser accepts the value, and a separate check logs the
                            // value unless termInfoValuesDict maps it to CaseSense. For example,
                            // "CaseInsense" passes that check, but "Noun" would be logged.
                            case "CaseSense":
                                TBCaseSense tbCaseSense;
                                if (CsvFieldParser.TryParseStringToCaseSense(value, out tbCaseSense))
                                    currentTerm.CaseSense = tbCaseSense;
                                CheckTermInfoAndLogError("CaseSense", value);
                                return;
                            case "Forbidden":
                                // NonTerm comes from the term-info keyword set; any other value
                                // must be a boolean, which bool.TryParse accepts in any casing,
                                // e.g. "True" or "false".
                                if (value.ToLower() == "nonterm")
                                {
                                    currentTerm.IsForbidden = true;
                                    return;
                                }
                                if (TryParseBoolAndLogError(value, "Forbidden", out outIsForbidden))
                                {
                                    currentTerm.IsForbidden = outIsForbidden;
                                    return;
                                }
                                break;
                            // Same pattern as CaseSense: the parser result is applied, and the
                            // keyword is checked separately against the PartialTreshold group.
                            case "PartialTreshold":
                                if (CsvFieldParser.TryParseStringToPartialMatch(value, out tbPartialMatch))
                                    currentTerm.PartialMatch = tbPartialMatch;
                                CheckTermInfoAndLogError("PartialTreshold", value);
                                return;
                            case "PrefixBoundaries":
                                if (TryParseIntArrayAndLogError(value, "PrefixBoundaries", out prefixBoundaries))
                                {
                                    currentTerm.PrefixBoundaries = prefixBoundaries;
                                    return;
                                }
                                break;
                            case "Example":
                                currentTerm.Example = value;
                                return;
                            case "GrammarGender":
                                // The built-in property is used only when the termbase defines a
                                // built-in Term-scope GrammarGender; SingleOrDefault throws if
                                // more than one such definition exists. Otherwise the value is
                                // stored as a custom meta of that name. For example, "fem" passes
                                // the case-insensitive check and stores "Feminine".
                                gender = tbMetaDefs.SingleOrDefault(m => m.Name == "GrammarGender" && m.BuiltIn && m.Scope == TBMetaScope.ms_Term);
                                if (gender != null)
                                {
                                    if (CheckTermInfoAndLogError("GrammarGender", value))
                                        currentTerm.GrammarGender = grammarFieldMapping[value];
                                }
                                else if (TryParseCustomMetaAndLogError(meta.Name, toTBMetaScope(meta.Level), value, out metaInfos))
                                {
                                    addCustomMetas(currentTerm.CustomMetas.MetaInfos, metaInfos);
                                    return;
                                }
                                break;
                            case "GrammarNumber":
                                // Same rule as GrammarGender: "Pl" becomes "Plural" when the
                                // built-in definition exists, and a keyword from another group
                                // such as "Masc" is logged instead.
                                number = tbMetaDefs.SingleOrDefault(m => m.Name == "GrammarNumber" && m.BuiltIn && m.Scope == TBMetaScope.ms_Term);
                                if (number != null)
                                {
                                    if (CheckTermInfoAndLogError("GrammarNumber", value))
                                        currentTerm.GrammarNumber = grammarFieldMapping[value];
                                }
                                else if (TryParseCustomMetaAndLogError(meta.Name, toTBMetaScope(meta.Level), value, out metaInfos2))
                                {
                                    addCustomMetas(currentTerm.CustomMetas.MetaInfos, metaInfos2);
                                    return;
                                }
                                break;
                            case "GrammarPartOfSpeech":
                                // Same rule for part of speech: "Adj" becomes "Adjective" when the
                                // built-in definition exists, otherwise the value is treated as a
                                // custom meta.
                                partofspeech = tbMetaDefs.SingleOrDefault(m => m.Name == "GrammarPartOfSpeech" && m.BuiltIn && m.Scope == TBMetaScope.ms_Term);
                                if (partofspeech != null)
                                {
                                    if (CheckTermInfoAndLogError("GrammarPartOfSpeech", value))
                                        currentTerm.GrammarPartOfSpeech = grammarFieldMapping[value];
                                }
                                else if (TryParseCustomMetaAndLogError(meta.Name, toTBMetaScope(meta.Level), value, out metaInfos3))
                                {
                                    addCustomMetas(currentTerm.CustomMetas.MetaInfos, metaInfos3);
                                    return;
                                }
                                break;
                            default:
                                List<TBMetaInfo> metaInfos4;
                                if (TryParseCustomMetaAndLogError(meta.Name, toTBMetaScope(meta.Level), value, out metaInfos4))
                                {
                                    addCustomMetas(currentTerm.CustomMetas.MetaInfos, metaInfos4);
                                    return;
                                }
                                break;
                        }
                    }
                    break;
                default:
                    // Reached only for a level value outside Entry, Language and Term.
                    throw new ArgumentOutOfRangeException("Unsupported meta level.");
            }
        }

        /// <summary>
        /// Replaces by name rather than appending duplicates: any existing meta whose name appears
        /// in the new list is removed first. This is how a column value overrides a default already
        /// added for the same meta.
        /// </summary>
        private void addCustomMetas(List<TBMetaInfo> targetMetaList, List<TBMetaInfo> newCustomMetas)
        {
            targetMetaList.RemoveAll(m => newCustomMetas.Any(newMeta => newMeta.Name == m.Name));
            targetMetaList.AddRange(newCustomMetas);
        }

        /// <summary>
        /// The language code comparison is exact and case-sensitive. With allowAddNewLanguages
        /// false, a code missing from tbLangCodes returns false with isNewLanguge true; existing
        /// codes are always allowed.
        /// </summary>
        protected bool IsAllowedToAddLanguage(string langCode, out bool isNewLanguge)
        {
            isNewLanguge = !tbLangCodes.Any(l => langCode == l);
            return allowAddNewLanguages || !isNewLanguge;
        }

        protected bool CheckTermInfoAndLogError(string metaName, string value)
        {
            // The value must be a known keyword and belong to metaName. For example, "Noun" for
            // GrammarGender fails because it maps to GrammarPartOfSpeech. Failures are logged at
            // ErrorImporting level.
            if (!termInfoValuesDict.ContainsKey(value) || termInfoValuesDict[value] != metaName)
            {
                report.CollectLogEntry(TBImportErrorCode.UnsupportedTermInfo, metaName, value, TBImportLogLevel.ErrorImporting);
                return false;
            }

            return true;
        }

        protected bool TryParseBoolAndLogError(string value, string metaName, out bool parsedValue)
        {
            // Uses bool.TryParse, so only "true" or "false" in any casing is accepted; parsedValue
            // is false on failure.
            if (!bool.TryParse(value, out parsedValue))
            {
                report.CollectLogEntry(TBImportErrorCode.InvalidBooleanFormat, metaName, value, TBImportLogLevel.ErrorImporting);
                return false;
            }

            return true;
        }

        protected bool TryParseDateTimeAndLogError(string value, string metaName, out DateTime parsedValue)
        {
            if (!CsvFieldParser.TryParseDateTime(value, out parsedValue))
            {
                report.CollectLogEntry(TBImportErrorCode.InvalidDateTime, metaName, value, TBImportLogLevel.ErrorImporting);
                return false;
            }

            return true;
        }

        /// <summary>
        /// customMetas is set even when an error is reported, so callers must rely on the return
        /// value. Warning-level problems still return false but leave the entry's NoParsingError
        /// flag untouched; any other level marks the entry as having a parsing error.
        /// </summary>
        protected bool TryParseCustomMetaAndLogError(string metaName, TBMetaScope metaScope, string value, out List<TBMetaInfo> customMetas)
        {
            TBImportErrorCode errCode;
            TBImportLogLevel logLevel;
            customMetas = customMetaCreator.CreateTBMetaInfo(metaName, metaScope, value, out errCode, out logLevel);
            if (errCode != TBImportErrorCode.NoError)
            {
                if (logLevel != TBImportLogLevel.Warning)
                    currentParsedEntry.NoParsingError = false;

                report.CollectLogEntry(errCode, metaName, value, logLevel);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The path is relative to imageDirPath. A missing file and a file that exists but fails to
        /// load are both reported as FileNotFound, and image is null in either case.
        /// </summary>
        protected bool TryParseImageAndLogError(string relImgPath, string metaName, out TBSatelliteProxy<TBImage> image)
        {
            string imgFilePath = Path.Combine(imageDirPath, relImgPath);

            if (File.Exists(imgFilePath))
            {
                try
                {
                    image = new TBSatelliteProxy<TBImage>(TBImage.FromFile(imgFilePath));
                    return true;
                }
                catch (Exception)
                {
                    report.CollectLogEntry(TBImportErrorCode.FileNotFound, metaName, relImgPath, TBImportLogLevel.ErrorImporting);
                    image = null;
                    return false;
                }
            }
            else
            {
                report.CollectLogEntry(TBImportErrorCode.FileNotFound, metaName, relImgPath, TBImportLogLevel.ErrorImporting);
                image = null;
                return false;
            }
        }

        /// <summary>
        /// Failures are logged as InvalidIntFormat; the out value is whatever CsvFieldParser leaves
        /// in it.
        /// </summary>
        protected bool TryParseIntArrayAndLogError(string value, string metaName, out int[] parsedValue)
        {
            if (!CsvFieldParser.TryParseIntArray(value, out parsedValue))
            {
                report.CollectLogEntry(TBImportErrorCode.InvalidIntFormat, metaName, value, TBImportLogLevel.ErrorImporting);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires currentParsedEntry to be set; called once per new entry, before its columns are
        /// mapped.
        /// </summary>
        protected void SetDefaultValuesForCurrentEntry()
        {
            setDefaultValues(entryDefImportMetaValues, entryDefTbMetaValues);
        }

        /// <summary>
        /// Requires currentLangItem to be set whenever language defaults exist, because
        /// setDefaultValues writes into its custom metas without a null check.
        /// </summary>
        protected void SetDefaultValuesForCurrentLang()
        {
            setDefaultValues(langDefImportMetaValues, langDefTbMetaValues);
        }

        /// <summary>
        /// Requires currentTerm to be set whenever term defaults exist, for the same reason.
        /// </summary>
        protected void SetDefaultValuesForCurrentTerm()
        {
            setDefaultValues(termDefImportMetaValues, termDefTbMetaValues);
        }

        /// <summary>
        /// Order matters. Termbase defaults are added directly first, without deduplication. Import
        /// defaults then go through MapAndAddMeta, where custom values replace same-named metas, so
        /// an import default wins over a termbase default of the same name.
        /// </summary>
        private void setDefaultValues(List<TBMetaWithValue> defImportMetaValues, List<TBMetaDefinition> defTbMetaValues)
        {
            foreach (TBMetaDefinition def in defTbMetaValues)
            {
                List<TBMetaInfo> metaList;
                switch (def.Scope)
                {
                    case TBMetaScope.ms_Entry:
                        metaList = currentParsedEntry.Entry.CustomMetas.MetaInfos;
                        break;
                    case TBMetaScope.ms_Language:
                        metaList = currentLangItem.CustomMetas.MetaInfos;
                        break;
                    case TBMetaScope.ms_Term:
                        metaList = currentTerm.CustomMetas.MetaInfos;
                        break;
                    default:
                        // Cannot be reached with lists built by the constructor, which only
                        // contain the three handled scopes.
                        throw new ArgumentOutOfRangeException("Scope");
                }

                // The definition's DefaultValue object is passed straight to the new meta.
                metaList.Add(new TBMetaInfo(def.Name, def.Scope, def.DefaultValue));
            }

            foreach (TBMetaWithValue metaWithValue in defImportMetaValues)
            {
                MapAndAddMeta(metaWithValue.Meta, metaWithValue.Value);
            }
        }

        /// <summary>
        /// Every level other than Entry and Language, including unexpected ones, maps to the Term
        /// scope.
        /// </summary>
        private TBMetaScope toTBMetaScope(TBMetaLevel level)
        {
            if (level == TBMetaLevel.Entry)
            {
                return TBMetaScope.ms_Entry;
            }
            if (level == TBMetaLevel.Language)
            {
                return TBMetaScope.ms_Language;
            }
            return TBMetaScope.ms_Term;
        }

        /// <summary>
        /// True only for a custom-meta column whose definition exists at the same name and scope
        /// and whose runtime type name is TBStringMetaDefinition. The final Single throws if two
        /// definitions share that name and scope.
        /// </summary>
        protected bool MappedToCustomStringMeta(ColumnMappingOption mapping)
        {
            if (mapping.MappingType != ColumnMappingType.CustomMeta)
            {
                return false;
            }
            if (!tbMetaDefs.Any(d => d.Name == mapping.Meta.Name && d.Scope == toTBMetaScope(mapping.Meta.Level)))
            {
                return false;
            }
            return (tbMetaDefs.Single(d => d.Name == mapping.Meta.Name && d.Scope == toTBMetaScope(mapping.Meta.Level)).GetType().Name == "TBStringMetaDefinition");
        }

        /// <summary>
        /// Splits on ';' without trimming, so "Noun;Fem" yields GrammarPartOfSpeech=Noun and
        /// GrammarGender=Fem. "Noun; Fem" logs " Fem", and a trailing ';' logs an empty keyword.
        /// The original casing of each keyword is kept as the value.
        /// </summary>
        protected List<TBMetaWithValue> ProcessTermInfo(string termInfo)
        {
            var parsedTermInfos = new List<TBMetaWithValue>();
            var pureTermInfoValues = termInfo.Split(';');
            foreach (string tInfo in pureTermInfoValues)
            {
                string tbMetaName;
                if (termInfoValuesDict.TryGetValue(tInfo, out tbMetaName))
                {
                    parsedTermInfos.Add(new TBMetaWithValue(new TBMeta(tbMetaName, TBMetaLevel.Term), tInfo));
                }
                else
                {
                    report.CollectLogEntry(TBImportErrorCode.UnsupportedTermInfo, "TermInfo", tInfo, TBImportLogLevel.ErrorImporting);
                }
            }

            return parsedTermInfos;
        }

        /// <summary>
        /// The text and boundaries change only when the text contains '|' or '*', the helper
        /// supports langCode, and parsing yields a non-empty text with non-null boundaries. In
        /// every other case the term is left exactly as it was.
        /// </summary>
        protected void handleWildChars(TBTerm term, string langCode)
        {
            int[] newBoundaries = null;
            string convertedWildcardRemovedTerm = string.Empty;

            if (term.Text.Contains('|') || term.Text.Contains('*'))
            {
                string convertedWildcardRemovedTerm2;
                if (CustomPrefixMatchingHelper.IsLanguageSupported(langCode) && CustomPrefixMatchingHelper.TryParseWildcards(term.Text, langCode, out convertedWildcardRemovedTerm2, out newBoundaries))
                {
                    convertedWildcardRemovedTerm = convertedWildcardRemovedTerm2;
                }
            }

            if (!string.IsNullOrEmpty(convertedWildcardRemovedTerm) && newBoundaries != null)
            {
                term.Text = convertedWildcardRemovedTerm;
                term.PrefixBoundaries = newBoundaries;
            }
        }

        /// <summary>
        /// Mutates the entry in place and returns the same object. Only terms whose PartialMatch is
        /// Custom are passed to handleWildChars, using the language code of the item that holds
        /// them.
        /// </summary>
        protected ParsedTBEntry PostProcessTBEntry(ParsedTBEntry parsedEntry)
        {
            TBEntry entry = parsedEntry.Entry;
            foreach (TBItem item in entry.Languages)
            {
                foreach (TBTerm term in item.Terms)
                {
                    if (term.PartialMatch == TBPartialMatch.Custom)
                    {
                        handleWildChars(term, item.Language);
                    }
                }
            }

            return parsedEntry;
        }
    }
}
