/*
 * Builds termbase entries from CSV cells by routing each value to the entry, the current language
 * item or the current term, according to the level of its meta. A value either sets a built-in
 * property (creator, dates, image, case sensitivity, grammar and so on) or becomes a custom meta
 * created by CustomMetaCreator. Each value that fails to parse is recorded in the shared
 * TBImportReport rather than thrown. Concrete builders set currentParsedEntry, currentLangItem and
 * currentTerm as they walk a row, call the SetDefaultValues methods when a new entry, language or
 * term starts, and call PostProcessTBEntry when the entry is complete to turn wildcard markers
 * into prefix boundaries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RentaZo.Termbase.CellBased.Import.Csv.Generic.Parsers;
using RentaZo.Termbase.CellBased.Import.Csv.RentaZo;
using RentaZo.Termbase.Common;
using RentaZo.Termbase.Common.Server.CsvImport;
using RentaZo.Termbase.General.Import;
using TBMetaLevel = RentaZo.Termbase.Common.Server.CsvImport.TBMetaLevel;

namespace RentaZo.Termbase.CellBased.Import.Csv.Generic.EntryBuilders
{
    /// <summary>
    /// Abstract builder of TBEntry
    /// </summary>
    public abstract class TermbaseEntryBuilderBase
    {
        /// <summary>
        /// Maps each accepted term-info token to the meta name it belongs to, compared
        /// case-insensitively; for example "fem" and "Fem" both resolve to "GrammarGender". Used
        /// both to split a TermInfo cell and to check that a value fits the meta it was given to.
        /// </summary>
        private static readonly Dictionary<string, string> termInfoValuesDict
            = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"NoPrefix", "PartialTreshold"},
                {"HalfPrefix", "PartialTreshold"},
                {"Prefix", "PartialTreshold"},
                {"Custom", "PartialTreshold"},

                {"CasePermissive", "CaseSense"},
                {"CaseInsense", "CaseSense"},
                {"CaseSense", "CaseSense"},

                {"Noun", "GrammarPartOfSpeech"},
                {"Verb", "GrammarPartOfSpeech"},
                {"Adj", "GrammarPartOfSpeech"},
                {"Adv", "GrammarPartOfSpeech"},
                {"PoSOther", "GrammarPartOfSpeech"},

                {"Masc", "GrammarGender"},
                {"Fem", "GrammarGender"},
                {"Neu", "GrammarGender"},

                {"Sg", "GrammarNumber"},
                {"Pl", "GrammarNumber"},

                {"NonTerm", "Forbidden"}
            };

        /// <summary>
        /// Maps a grammar token to the text stored on the term, for example "Fem" to "Feminine".
        /// Every token that termInfoValuesDict assigns to a grammar meta has a key here, so the
        /// lookup in AddGrammarMeta succeeds once CheckTermInfoAndLogError has passed.
        /// </summary>
        private static readonly Dictionary<string, string> grammarFieldMapping
            = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"Noun", "Noun"},
                {"Verb", "Verb"},
                {"Adj", "Adjective"},
                {"Adv", "Adjverb"},
                {"PoSOther", "Other"},

                {"Masc", "Masculine"},
                {"Fem", "Feminine"},
                {"Neu", "Neuter"},

                {"Sg", "Singular"},
                {"Pl", "Plural"}
            };

        /// <summary>
        /// Turns raw text into custom meta infos using the termbase's meta definitions and the
        /// image folder.
        /// </summary>
        private readonly CustomMetaCreator customMetaCreator;
        /// <summary>
        /// Base folder that image cell values are resolved against; an empty value resolves to the
        /// current directory in IsInsideImageDir.
        /// </summary>
        private readonly string imageDirPath;
        /// <summary>
        /// Only definitions in the Entry scope whose default value is non-null, selected by
        /// FilterByMetaScope in the constructor.
        /// </summary>
        private readonly List<TBMetaDefinition> entryDefTbMetaValues; // stores default values of meta-values which belongs to a TBEntry
        /// <summary>
        /// Only definitions in the Language scope whose default value is non-null.
        /// </summary>
        private readonly List<TBMetaDefinition> langDefTbMetaValues;  // stores default values of meta-values which belongs to a TBItem
        /// <summary>
        /// Only definitions in the Term scope whose default value is non-null.
        /// </summary>
        private readonly List<TBMetaDefinition> termDefTbMetaValues;  // stores default values of meta-values which belongs to a TBTerm
        /// <summary>
        /// When false, IsAllowedToAddLanguage rejects every language code not already in
        /// tbLangCodes.
        /// </summary>
        private readonly bool allowAddNewLanguages; // termbase importer user gives the permission to create new language in termbase
        /// <summary>
        /// Looked up with the list's default comparer, so language codes must match exactly,
        /// including case.
        /// </summary>
        private readonly List<string> tbLangCodes;  // the languages of the currently opened termbase

        //==============================================================================
        // fields which set or should be set by concrete builders
        protected ParsedTBEntry currentParsedEntry; // which entry do we currently build
        /// <summary>
        /// Null until a language column is reached; language-level values arriving while it is null
        /// are ignored by AddLangLevelMeta.
        /// </summary>
        protected TBItem currentLangItem;           // which language section of the entry do we actually build
        /// <summary>
        /// Null until a term is started; term-level values arriving while it is null are ignored by
        /// AddTermLevelMeta.
        /// </summary>
        protected TBTerm currentTerm;               // which term we are currently processing

        //==============================================================================
        // imported meta values which determine the value of TBMeta on a specific level

        // e.g. importing level is "Entry"
        // This list store those meta values which has level "Entry",
        // so they have priority higher than default values.
        // That means that if the user selected an imported value for TBEntry.Meta["Note"]
        // the builder will set the value from csv instead of default.
        private readonly List<TBMetaWithValue> entryDefImportMetaValues = new List<TBMetaWithValue>();

        // contains those <TBMetaWithValue> which has a level "Language"
        private readonly List<TBMetaWithValue> langDefImportMetaValues = new List<TBMetaWithValue>();

        // contains those <TBMetaWithValue> which has a level "Term"
        private readonly List<TBMetaWithValue> termDefImportMetaValues = new List<TBMetaWithValue>();

        // cells which are marked as forbidden
        private readonly List<CellInfo> forbiddenCells = new List<CellInfo>();

        /// <summary>
        /// Implemented by concrete builders; receives one mapped cell value together with its row
        /// and column position so it can be routed or checked against forbidden cells.
        /// </summary>
        public abstract void AddNextColumn(ColumnMappingOption mappedTo, string value, int rowIndex, int columnIndex);

        //==============================================================================
        // fields which help to create logs
        protected List<TBMetaDefinition> tbMetaDefs; // the meta definitions at the currently opened termbase
        /// <summary>
        /// Collects every warning and error raised while building entries; each parse helper below
        /// writes to it instead of throwing.
        /// </summary>
        protected TBImportReport report;


        //==============================================================================
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="tbMetaDefs">The meta definitions of the *currently opened* termbase.</param>
        /// <param name="imageDirPath">The local folder of images</param>
        /// <param name="defMetaValues"></param>
        /// <param name="tbLangCodes">The languages of the currently opened termbase</param>
        /// <param name="allowAddNewLanguages"></param>
        /// <param name="report"></param>
        protected TermbaseEntryBuilderBase(List<TBMetaDefinition> tbMetaDefs, string imageDirPath,
            List<TBMetaWithValue> defMetaValues, List<string> tbLangCodes, bool allowAddNewLanguages,
            TBImportReport report)
        {
            // Kept for the built-in checks in AddTermLevelMeta, AddGrammarMeta and
            // MappedToCustomStringMeta.
            this.tbMetaDefs = tbMetaDefs;
            this.imageDirPath = imageDirPath;
            // The creator shares the same definitions and image folder, so custom values are
            // validated against the open termbase.
            customMetaCreator = new CustomMetaCreator(tbMetaDefs, imageDirPath);

            this.tbLangCodes = tbLangCodes;
            this.allowAddNewLanguages = allowAddNewLanguages;

            this.report = report;

            // With no user-selected import values the three import lists keep their empty initial
            // lists, so SetDefaultValues only applies the termbase defaults.
            if (defMetaValues != null)
            {
                // Splits the user's import values by level once, so each SetDefaultValues call
                // only walks the values for its own level.
                entryDefImportMetaValues = FilterByMetaLevel(defMetaValues, TBMetaLevel.Entry);
                langDefImportMetaValues = FilterByMetaLevel(defMetaValues, TBMetaLevel.Language);
                termDefImportMetaValues = FilterByMetaLevel(defMetaValues, TBMetaLevel.Term);
            }

            // Termbase defaults are split by scope; definitions without a default value are
            // dropped here and never written.
            entryDefTbMetaValues = FilterByMetaScope(tbMetaDefs, TBMetaScope.Entry);
            langDefTbMetaValues = FilterByMetaScope(tbMetaDefs, TBMetaScope.Language);
            termDefTbMetaValues = FilterByMetaScope(tbMetaDefs, TBMetaScope.Term);
        }



        private List<TBMetaWithValue> FilterByMetaLevel(List<TBMetaWithValue> defMetaValues, TBMetaLevel metaLevel)
        {
            // Keeps the original order of the import values, which is the order MapAndAddMeta
            // later applies them in.
            return defMetaValues.Where(m => m.Meta.Level == metaLevel).ToList();
        }

        private static List<TBMetaDefinition> FilterByMetaScope(List<TBMetaDefinition> tbMetaDefs, TBMetaScope metaScope)
        {
            // A definition qualifies only if it matches the scope and its default value object is
            // non-null.
            return tbMetaDefs.Where(m => m.Scope == metaScope && m.DefaultValue.ValueAsObject != null).ToList();
        }


        //==============================================================================
        // add values to the entry


        public void MapAndAddMeta(TBMeta meta, string value)
        {
            if (string.IsNullOrEmpty(value)) return;

            switch (meta.Level)
            {
                case TBMetaLevel.Entry:
                    AddEntryLevelMeta(meta, value);
                    break;
                case TBMetaLevel.Language:
                    AddLangLevelMeta(meta, value);
                    break;
                case TBMetaLevel.Term:
                    AddTermLevelMeta(meta, value);
                    break;
                default:
                    // Only the three levels are handled; any other level value is reported to the
                    // caller as an argument error.
                    throw new ArgumentException(string.Format("Unsupported meta level: {0}.", meta.Level), "meta");
            }
        }

        private void AddEntryLevelMeta(TBMeta meta, string value)
        {
            // Known names set typed properties of the entry; every other name falls through to a
            // custom meta at entry level.
            switch (meta.Name)
            {
                // creator
                case "Creator":
                    currentParsedEntry.Entry.Creator = value;
                    break;
                case "CreateTime":
                    DateTime createTime;
                    // An unparseable date is logged as InvalidDate and the entry keeps its
                    // previous Created value.
                    if (!TryParseDateTimeAndLogError(value, "CreateTime", out createTime))
                        break;
                    currentParsedEntry.Entry.Created = createTime;
                    break;

                // modifier
                case "Modifier":
                    currentParsedEntry.Entry.Modifier = value;
                    break;
                case "LastModified":
                    DateTime lastModified;
                    // As with CreateTime, a bad date leaves LastModified untouched after the
                    // warning.
                    if (!TryParseDateTimeAndLogError(value, "LastModified", out lastModified))
                        break;
                    currentParsedEntry.Entry.LastModified = lastModified;
                    break;

                // others
                case "Domain":
                    currentParsedEntry.Entry.Domain = value;
                    break;
                case "Subject":
                    currentParsedEntry.Entry.Subject = value;
                    break;
                case "Client":
                    currentParsedEntry.Entry.ClientID = value;
                    break;
                case "Project":
                    currentParsedEntry.Entry.ProjectID = value;
                    break;

                case "ImageCaption":
                    currentParsedEntry.Entry.ImageCaption = value;
                    break;
                case "Image":
                    TBSatelliteProxy<TBImage> tbImage;
                    // The cell holds a path relative to imageDirPath; if the file cannot be found
                    // or loaded, the entry's Image stays unchanged.
                    if (!TryParseImageAndLogError(value, "Image", out tbImage))
                        break;
                    currentParsedEntry.Entry.Image = tbImage;
                    break;

                case "Note":
                    currentParsedEntry.Entry.Note = value;
                    break;
                default:
                    AddCustomMeta(meta, value);
                    break;
            }
        }

        private void AddLangLevelMeta(TBMeta meta, string value)
        {
            // Language-level values that arrive before any language section exists are discarded
            // without a log entry.
            if (currentLangItem == null) return;

            // Only Definition is a built-in language property; all other names are stored as
            // custom metas on the language item.
            switch (meta.Name)
            {
                case "Definition":
                    currentLangItem.Definition = value;
                    break;
                default:
                    AddCustomMeta(meta, value);
                    break;
            }
        }

        private void AddTermLevelMeta(TBMeta meta, string value)
        {
            // Term-level values with no current term are discarded silently, as for languages.
            if (currentTerm == null)
                return;

            switch (meta.Name)
            {
                case "CaseSense":
                    TBCaseSense caseSense;
                    // The parsed value is set when the parser accepts it, and
                    // CheckTermInfoAndLogError then runs independently, so a value outside
                    // termInfoValuesDict is logged as InvalidValue whether or not the parser took
                    // it.
                    if (TermbaseFieldParser.TryParseStringToCaseSense(value, out caseSense))
                    {
                        currentTerm.CaseSense = caseSense;
                    }
                    CheckTermInfoAndLogError("CaseSense", value);
                    break;
                case "Forbidden":
                    // "NonTerm", in any case, is the term-info token for a forbidden term; any
                    // other text must parse as a boolean.
                    if (value.ToLower() == "nonterm")
                    {
                        currentTerm.IsForbidden = true;
                        break;
                    }
                    bool forbidden;
                    // bool.TryParse accepts "true"/"false" case-insensitively; for example "Yes"
                    // fails here, logs BooleanNeeded and leaves IsForbidden unchanged.
                    if (!TryParseBoolAndLogError(value, "Forbidden", out forbidden))
                        break;
                    currentTerm.IsForbidden = forbidden;
                    break;
                case "PartialTreshold":
                    TBPartialMatch partialMatch;
                    // Same pattern as CaseSense: set on a successful parse, then checked against
                    // the term-info table on its own.
                    if (TermbaseFieldParser.TryParseStringToPartialMatch(value, out partialMatch))
                    {
                        currentTerm.PartialMatch = partialMatch;
                    }
                    CheckTermInfoAndLogError("PartialTreshold", value);
                    break;
                case "PrefixBoundaries":
                    int[] prefixBoundaries;
                    // A value that TryParseIntArray rejects is logged as NotNumericFormat and the
                    // term keeps its previous boundaries.
                    if (!TryParseIntArrayAndLogError(value, "PrefixBoundaries", out prefixBoundaries))
                        break;
                    currentTerm.PrefixBoundaries = prefixBoundaries;
                    break;
                case "Example":
                    // Example is a term property only when the termbase defines it as a built-in
                    // Term-scope meta; otherwise the same text is stored as a custom meta named
                    // Example.
                    TBMetaDefinition example = tbMetaDefs.SingleOrDefault(m => m.Name == "Example" && m.BuiltIn && m.Scope == TBMetaScope.Term);
                    if (example != null)
                    {
                        currentTerm.Example = value;
                        break;
                    }
                    AddCustomMeta(meta, value);
                    break;
                case "GrammarGender":
                case "GrammarNumber":
                case "GrammarPartOfSpeech":
                    AddGrammarMeta(meta, value, meta.Name);
                    break;
                default:
                    AddCustomMeta(meta, value);
                    break;
            }
        }

        private void AddGrammarMeta(TBMeta meta, string value, string metaName)
        {
            // Grammar values become term properties only if the termbase has the matching built-in
            // Term-scope definition; without it the raw value is kept as a custom meta.
            TBMetaDefinition grammarDef = tbMetaDefs.SingleOrDefault(
                m => m.Name == metaName && m.BuiltIn && m.Scope == TBMetaScope.Term);
            if (grammarDef != null)
            {
                // Rejects tokens that belong to another meta, such as "Sg" sent to GrammarGender;
                // the warning is logged and nothing is stored, not even as a custom meta.
                if (!CheckTermInfoAndLogError(metaName, value)) return;

                // Translates the token to its stored form, for example "Adj" becomes "Adjective".
                string mappedValue = grammarFieldMapping[value];
                switch (metaName)
                {
                    case "GrammarGender":
                        currentTerm.GrammarGender = mappedValue;
                        break;
                    case "GrammarNumber":
                        currentTerm.GrammarNumber = mappedValue;
                        break;
                    case "GrammarPartOfSpeech":
                        currentTerm.GrammarPartOfSpeech = mappedValue;
                        break;
                    default:
                        // Reached only if a caller passes a name other than the three grammar
                        // metas.
                        throw new ArgumentOutOfRangeException("metaName", metaName, null);
                }
            }
            else
            {
                AddCustomMeta(meta, value);
            }
        }

        /// <summary>
        /// Parses the text through CustomMetaCreator and, only on success, merges the result into
        /// the custom meta list of the object matching the meta's level.
        /// </summary>
        private void AddCustomMeta(TBMeta meta, string value)
        {
            List<TBMetaInfo> customMetas;
            // The level is converted to a scope because the creator identifies definitions by
            // scope.
            if (TryParseCustomMetaAndLogError(meta.Name, ToTBMetaScope(meta.Level), value, out customMetas))
            {
                TBMetaData metaData = GetCustomMetas(meta.Level);
                MergeCustomMetas(metaData.MetaInfos, customMetas);
            }
        }

        /// <summary>
        /// Picks the custom meta container of the entry, language item or term; the caller has
        /// already checked that the language item or term exists for those levels.
        /// </summary>
        private TBMetaData GetCustomMetas(TBMetaLevel level)
        {
            TBMetaData customMetas;
            switch (level)
            {
                case TBMetaLevel.Entry:
                    customMetas = currentParsedEntry.Entry.CustomMetas;
                    break;
                case TBMetaLevel.Language:
                    customMetas = currentLangItem.CustomMetas;
                    break;
                case TBMetaLevel.Term:
                    customMetas = currentTerm.CustomMetas;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("level", level, null);
            }
            return customMetas;
        }

        /// <summary>
        /// Replaces by name: every existing meta whose name appears in the new list is removed,
        /// then the new ones are appended. For example [Color=red, Size=1] merged with [Color=blue]
        /// gives [Size=1, Color=blue].
        /// </summary>
        private void MergeCustomMetas(List<TBMetaInfo> targetMetaList, List<TBMetaInfo> newCustomMetas)
        {
            targetMetaList.RemoveAll(m => newCustomMetas.Any(newMeta => newMeta.Name == m.Name));
            targetMetaList.AddRange(newCustomMetas);
        }


        //==============================================================================
        // some boolean checkers
        protected bool IsAllowedToAddLanguage(string langCode, out bool isNewLanguge)
        {
            isNewLanguge = !tbLangCodes.Contains(langCode);
            return allowAddNewLanguages || !isNewLanguge;
        }

        /// <summary>
        /// True only when the value is a known token and that token belongs to metaName; otherwise
        /// logs InvalidValue as a warning and returns false.
        /// </summary>
        protected bool CheckTermInfoAndLogError(string metaName, string value)
        {
            // Both conditions are needed: the first rejects unknown tokens, the second rejects
            // known tokens given to the wrong meta, such as "Noun" for GrammarGender.
            if (!termInfoValuesDict.ContainsKey(value) || termInfoValuesDict[value] != metaName)
            {
                report.CollectLogEntry(TBImportErrorCode.InvalidValue, metaName, value, TBImportLogLevel.Warning);
                return false;
            }
            return true;
        }


        //==============================================================================
        // parsing and creating different values which require logging
        protected bool TryParseBoolAndLogError(string value, string metaName, out bool parsedValue)
        {
            if (!bool.TryParse(value, out parsedValue))
            {
                report.CollectLogEntry(TBImportErrorCode.BooleanNeeded, metaName, value, TBImportLogLevel.Warning);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Delegates the format rules to TermbaseFieldParser and logs InvalidDate on failure.
        /// </summary>
        protected bool TryParseDateTimeAndLogError(string value, string metaName, out DateTime parsedValue)
        {
            if (!TermbaseFieldParser.TryParseDateTime(value, out parsedValue))
            {
                report.CollectLogEntry(TBImportErrorCode.InvalidDate, metaName, value, TBImportLogLevel.Warning);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false and logs with the creator's own error code and level whenever it reports
        /// anything but NoError, including warnings; callers use customMetas only when this returns
        /// true.
        /// </summary>
        protected bool TryParseCustomMetaAndLogError(
            string metaName, TBMetaScope metaScope, string value, out List<TBMetaInfo> customMetas)
        {
            TBImportErrorCode importErrorCode;
            TBImportLogLevel importLogLevel;
            customMetas = customMetaCreator.CreateTBMetaInfo(metaName, metaScope, value, out importErrorCode, out importLogLevel);
            if (importErrorCode != TBImportErrorCode.NoError)
            {
                // Only an Error-level problem marks the entry as failed; a Warning clears nothing.
                // The flag is combined, not assigned, so a later warning does not set it back to
                // true after an earlier error.
                currentParsedEntry.NoParsingError &= importLogLevel != TBImportLogLevel.Error;
                report.CollectLogEntry(importErrorCode, metaName, value, importLogLevel);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Joins the relative path to the image folder and loads the file only if the resolved path
        /// lies under that folder and exists. Both a rejected or missing path and a load exception
        /// are logged as ImageFileNotFoundExc and give a null image.
        /// </summary>
        protected bool TryParseImageAndLogError(string relImgPath, string metaName, out TBSatelliteProxy<TBImage> image)
        {
            // If relImgPath is rooted, Path.Combine returns it unchanged, so the containment check
            // below is what keeps the result under the image folder.
            string localImgPath = Path.Combine(imageDirPath, relImgPath);
            if (IsInsideImageDir(localImgPath) && File.Exists(localImgPath))
            {
                try
                {
                    image = new TBSatelliteProxy<TBImage>(TBImage.FromFile(localImgPath));
                    return true;
                }
                catch (Exception)
                {
                    report.CollectLogEntry(TBImportErrorCode.ImageFileNotFoundExc, metaName, relImgPath, TBImportLogLevel.Warning);
                    image = null;
                    return false;
                }
            }
            report.CollectLogEntry(TBImportErrorCode.ImageFileNotFoundExc, metaName, relImgPath, TBImportLogLevel.Warning);
            image = null;
            return false;
        }

        /// <summary>
        /// Compares full paths so that ".." segments are resolved before the check; any exception
        /// from path resolution, such as invalid characters, yields false.
        /// </summary>
        private bool IsInsideImageDir(string path)
        {
            try
            {
                // The trailing separator makes the prefix match whole folders: with base "C:\img",
                // the path "C:\img2\a.png" does not start with "C:\img\" and is rejected.
                string baseDir = Path.GetFullPath(string.IsNullOrEmpty(imageDirPath) ? "." : imageDirPath)
                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(path);
                // The comparison ignores case, so a path that differs from the base folder only in
                // letter case still counts as inside it.
                return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Logs NotNumericFormat when TermbaseFieldParser cannot read the text as an integer array.
        /// </summary>
        protected bool TryParseIntArrayAndLogError(string value, string metaName, out int[] parsedValue)
        {
            if (!TermbaseFieldParser.TryParseIntArray(value, out parsedValue))
            {
                report.CollectLogEntry(TBImportErrorCode.NotNumericFormat, metaName, value, TBImportLogLevel.Warning);
                return false;
            }
            return true;
        }


        //==============================================================================
        // setting default values

        /// <summary>
        /// Set the default values for TBEntry-level meta values.
        /// Default values has lower priority than selected default values of importing.
        /// </summary>
        protected void SetDefaultValuesForCurrentEntry()
        {
            SetDefaultValues(entryDefImportMetaValues, entryDefTbMetaValues);
        }

        /// <summary>
        /// Set the default values for TBItem-level meta values.
        /// Default values has lower priority than selected default values of importing.
        /// </summary>
        protected void SetDefaultValuesForCurrentLang()
        {
            SetDefaultValues(langDefImportMetaValues, langDefTbMetaValues);
        }

        /// <summary>
        /// Set the default values for TBTerm-level meta values.
        /// Default values has lower priority than selected default values of importing.
        /// </summary>
        protected void SetDefaultValuesForCurrentTerm()
        {
            SetDefaultValues(termDefImportMetaValues, termDefTbMetaValues);
        }

        /// <summary>
        /// Writes the termbase defaults first, straight into the custom metas of the current
        /// object, and then applies the user's import values through MapAndAddMeta. Because
        /// MergeCustomMetas replaces same-name entries, an import value overrides a default of the
        /// same name; import values for built-in names set properties instead. The entry, language
        /// item or term for the scope must be set before calling.
        /// </summary>
        private void SetDefaultValues(List<TBMetaWithValue> defImportMetaValues, List<TBMetaDefinition> defTbMetaValues)
        {
            foreach (var defDef in defTbMetaValues)
            {
                List<TBMetaInfo> metaInfos;
                switch (defDef.Scope)
                {
                    case TBMetaScope.Entry:
                        metaInfos = currentParsedEntry.Entry.CustomMetas.MetaInfos;
                        break;
                    case TBMetaScope.Language:
                        metaInfos = currentLangItem.CustomMetas.MetaInfos;
                        break;
                    case TBMetaScope.Term:
                        metaInfos = currentTerm.CustomMetas.MetaInfos;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("Scope");
                }
                // Added without a name check, so each call appends another copy of every default
                // to the target list.
                metaInfos.Add(new TBMetaInfo(defDef.Name, defDef.Scope, defDef.DefaultValue));
            }

            foreach (TBMetaWithValue item in defImportMetaValues)
            {
                // Goes through the normal routing, so import values get the same parsing,
                // validation and logging as cell values.
                MapAndAddMeta(item.Meta, item.Value);
            }
        }

        /// <summary>
        /// Levels and scopes correspond one to one; any other level is reported as out of range.
        /// </summary>
        private TBMetaScope ToTBMetaScope(TBMetaLevel level)
        {
            switch (level)
            {
                case TBMetaLevel.Entry:
                    return TBMetaScope.Entry;
                case TBMetaLevel.Language:
                    return TBMetaScope.Language;
                case TBMetaLevel.Term:
                    return TBMetaScope.Term;
                default:
                    throw new ArgumentOutOfRangeException("level", level.ToString(), null);
            }
        }

        /// <summary>
        /// True only for a custom-meta mapping whose definition, matched by name and scope, exists
        /// in the termbase and has the runtime type TBStringMetaDefinition. The Any check runs
        /// first, so Single has at least one match to find.
        /// </summary>
        protected bool MappedToCustomStringMeta(ColumnMappingOption mapping)
        {
            return mapping.MappingType == ColumnMappingType.CustomMeta
                   && tbMetaDefs.Any(d => d.Name == mapping.Meta.Name
                        && d.Scope == ToTBMetaScope(mapping.Meta.Level))
                   && tbMetaDefs.Single(d => d.Name == mapping.Meta.Name && d.Scope == ToTBMetaScope(mapping.Meta.Level))
                        .GetType().Name == "TBStringMetaDefinition";
        }

        /// <summary>
        /// Splits a TermInfo cell on ';' and turns each known token into a Term-level meta named
        /// after its group. For example "Noun;Fem;Xyz" gives GrammarPartOfSpeech=Noun and
        /// GrammarGender=Fem, and logs an InvalidValue warning for "Xyz". Pieces are looked up
        /// exactly as split, without trimming, so " Fem" is not found.
        /// </summary>
        protected List<TBMetaWithValue> ProcessTermInfo(string termInfo)
        {
            var tbMetas = new List<TBMetaWithValue>();
            foreach (string item in termInfo.Split(';'))
            {
                string metaName;
                if (termInfoValuesDict.TryGetValue(item, out metaName))
                {
                    tbMetas.Add(new TBMetaWithValue(new TBMeta(metaName, TBMetaLevel.Term), item));
                }
                else
                {
                    report.CollectLogEntry(TBImportErrorCode.InvalidValue, "TermInfo", item,
                                           TBImportLogLevel.Warning);
                }
            }
            return tbMetas;

        }

        /// <summary>
        /// Rewrites a term containing '|' or '*' into plain text plus prefix boundaries, but only
        /// for languages CustomPrefixMatchingHelper supports and only when its wildcard parse
        /// succeeds. In every other case the term keeps its text and boundaries.
        /// </summary>
        protected void HandleWildChars(TBTerm term, string langCode)
        {
            int[] prefixBoundaries = null;
            string newText = string.Empty;
            bool isText;

            if (term.Text.Contains('|') || term.Text.Contains('*'))
            {
                isText = CustomPrefixMatchingHelper.IsLanguageSupported(langCode);
                if (isText)
                {
                    string wildText;
                    bool customPrefixMatchingSingCharacter = CustomPrefixMatchingHelper.TryParseWildcards(term.Text, langCode, out wildText, out prefixBoundaries);
                    if (customPrefixMatchingSingCharacter)
                        newText = wildText;
                }
            }
            // Both results are required; a successful parse that produced empty text or no
            // boundaries leaves the term unchanged.
            if (!string.IsNullOrEmpty(newText) && prefixBoundaries != null)
            {
                term.Text = newText;
                term.PrefixBoundaries = prefixBoundaries;
            }
        }
        /// <summary>
        /// Runs once the entry is complete, so that each term's final PartialMatch is known; only
        /// terms set to Custom have their wildcards processed. The entry is changed in place and
        /// the same instance is returned.
        /// </summary>
        protected ParsedTBEntry PostProcessTBEntry(ParsedTBEntry parsedEntry)
        {
            TBEntry entry = parsedEntry.Entry;

            foreach (var item in entry.Languages)
            {
                foreach (TBTerm term in item.Terms)
                {
                    if (term.PartialMatch == TBPartialMatch.Custom)
                        HandleWildChars(term, item.Language);
                }
            }

            return parsedEntry;
        }

        /// <summary>
        /// Records a cell so that later builder steps can check it with IsCellForbidden; adding the
        /// same cell twice is harmless for that check.
        /// </summary>
        public void MarkCellForbidden(CellInfo cellInfo)
        {
            forbiddenCells.Add(cellInfo);
        }

        /// <summary>
        /// Linear search over all marked cells, matching on both row and column index.
        /// </summary>
        protected bool IsCellForbidden(int rowIndex, int colIndex)
        {
            return forbiddenCells.Exists(x => x.RowIndex == rowIndex && x.ColumnIndex == colIndex);
        }
    }
}
