/*
 * Holds the settings of a multilingual delimited text and spreadsheet converter and moves them
 * between three forms: an XML document written by SaveDataContent and read back by
 * LoadDataContent, a settings DTO built by GetDataContent and applied by UpdateDataContent, and
 * another instance through CopyData. The settings cover the CSV or Excel format, per-sheet column
 * meanings or a simple source/target column pair, target import mode, segmentation and preview
 * limits. During conversion, IsSourceCell, IsTranslatedCell and GetTargetColumn answer column
 * questions from these settings. UniteExports merges per-language export files into one target,
 * retargeting the config when a single export language is not among the configured ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.Server.Api.DocConverters.Model.MuLiDelimited;

namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// The nested option objects (CSV, Excel, bilingual, column mappings) are created by field
    /// initializers, so their getters return objects unless a setter assigns null.
    /// </summary>
    [Serializable]
    public class MuLiDelimitedConfig : ParagraphBasedConverterConfigBase,IMultiDocConfig, IDocumentConverterConfigSettings<MuLiDelimitedConverterSettingsDto>
    {
        #region Attributes

        /// <summary>
        /// Attribute and element names of the saved XML; renaming any of them stops LoadDataContent
        /// from finding that value in files already saved.
        /// </summary>
        private const string Att_Version = "version";

        /// <summary>
        /// Written as the root's filtername attribute and compared exactly on load, where any other
        /// value makes LoadDataContent throw.
        /// </summary>
        private const string Val_FilterName = "Multilingual delimited text filter";

        private const string Att_FirstRowContainsColumnNames = "FirstRowContainsColumnNames";

        private const string Att_IsSimpleBilingual = "IsSimpleBilingual";

        private const string Att_IsExcel = "IsExcel";

        private const string Att_TargetImportMode = "TargetImportMode";

        private const string Att_SelectedTargetLang = "SelectedTargetLang";

        private const string Att_SourceLanguage = "SourceLanguage";

        private const string Att_FilePath = "FilePath";

        private const string Tag_CsvConfigOptions = "CsvConfigOptions";

        private const string Tag_ExcelConfigOptions = "ExcelConfigOptions";

        private const string Tag_BilingConfigOptions = "BilingConfigOptions";

        private const string Tag_ColumnMeanings = "ColumnMeanings";

        private const string Att_SegmentationMode = "SegmentationMode";

        private const string Att_ShouldSegmentSource = "ShouldSegmentSource";

        private const string Att_ShouldSegmentOnLineBreak = "ShouldSegmentOnLineBreak";

        private const string Att_IncludeInlineTagOnLineBreak = "IncludeInlineTagOnLineBreak";
        
        /// <summary>
        /// Holds the unclamped numeric import mode, saved next to the name-based TargetImportMode
        /// attribute.
        /// </summary>
        private const string Att_TargetImportModeRaw = "TargetImportModeRaw";

        private const string Att_PreviewUrl = "PreviewUrl";

        private const string Att_PreviewWpm = "PreviewWpm";

        private const string Att_PreviewCps = "PreviewCps";

        private const string Att_PreviewLineLengthLimit = "PreviewLineLengthLimit";

        /// <summary>
        /// Text forms of the segmentation modes in the SegmentationMode attribute; SaveDataContent
        /// writes Never for any mode outside these three.
        /// </summary>
        private const string Val_Never = "Never";

        private const string Val_IfThereIsNoTarget = "IfThereIsNoTarget";

        private const string Val_WheneverSameNumberOfSegments = "WheneverSameNumberOfSegments";

        #endregion

        /// <summary>
        /// Column meanings by their stored codes, as the reimport examination reads old configurations: an in-place
        /// translation column, and a translation column (a second source text beside the source column).
        /// </summary>
        public enum MeaningEnum
        {
            InPlaceTranslation = ColumnMeaningValues.InPlaceTranslation,
            SecondarySource = ColumnMeaningValues.Translation
        }

        private string filePath;

        [DocConverterTelemetry(DocConverterTelemetryAttributeAction.RedactValueAndSave)]
        public string FilePath {
            get { return filePath; }
            // Setting the path also picks the format from its extension: .xls, .xlsx and .xlsm
            // turn Excel on, and .csv, .tsv and .txt turn it off and point the CSV sample at the
            // file. The comparison is exact, so any other extension, or one in other letter case,
            // leaves IsExcel as it was.
            set {
                filePath = value;
                string extension = Path.GetExtension(filePath);
                if (extension == ".xls" || extension == ".xlsx" || extension == ".xlsm")
                    isExcel = true;
                else if (extension == ".csv" || extension == ".tsv" || extension == ".txt") {
                    isExcel = false;
                    // we dont' use multiFile csv import, so we need to set the sample file path manually
                    csvConfigOptions.SampleFilePath = filePath;
                }

            }
        }

        private CsvConfigOptions csvConfigOptions = new CsvConfigOptions();

        public CsvConfigOptions CsvConfig {
            get { return csvConfigOptions; }
            set { csvConfigOptions = value; }
        }

        private bool firstRowContainsColumnNames;

        public bool FirstRowContainsColumnNames {
            get { return firstRowContainsColumnNames; }
            set {
                firstRowContainsColumnNames = value;
            }
        }
        /// <summary>
        /// Starts as true, so a config whose path never sets the format treats its input as Excel.
        /// </summary>
        private bool isExcel = true;

        public bool IsExcel {
            get { return isExcel; }
            set { isExcel = value; }
        }

        /// <summary>
        /// Every encoding the runtime reports, sorted by display name; the code-page lookups in
        /// this class search this list.
        /// </summary>
        public static readonly List<System.Text.EncodingInfo> Encodings = new List<EncodingInfo>(Encoding.GetEncodings().OrderBy(f => f.DisplayName));

        public static readonly int ControlNewColumnCount = 26;

        /// <summary>
        /// Uses Single, so a code page that is absent from Encodings, or listed twice, throws
        /// InvalidOperationException instead of returning null.
        /// </summary>
        internal static EncodingInfo GetEncodingByCodePage(int codePage) {
            return Encodings.Single(encoding => encoding.CodePage == codePage);
        }

        private bool isSimpleBilingual;

        public bool IsSimpleBilingual {
            get { return isSimpleBilingual; }
            set { isSimpleBilingual = value; }
        }

        private BilingualConfigOptions bilingualConfigOptions = new BilingualConfigOptions();

        public BilingualConfigOptions BilingualConfigurationOptions
        {
            get { return bilingualConfigOptions; }
            set { bilingualConfigOptions = value; }
        }

        private ExcelConfigOptions excelConfig = new ExcelConfigOptions();

        public ExcelConfigOptions ExcelConfig {
            get { return excelConfig; }
            set { excelConfig = value; }
        }

        /// <summary>
        /// Derived from targetImportModeRaw by the TrgImportMode setter; LoadDataContent also sets
        /// it directly from the attribute's enum name.
        /// </summary>
        TargetImportMode targetImportMode;

        /// <summary>
        /// OptionalField lets binary deserialization of data that lacks this field proceed, leaving
        /// it at 0.
        /// </summary>
        [OptionalField]
        ushort targetImportModeRaw;

        public ushort TrgImportMode {
            get { return targetImportModeRaw; }
            set {
                // Values 0 to 2 map straight onto the enum, and anything larger falls back to
                // ImportAsEdited while the raw value is kept. For example, 5 gives ImportAsEdited
                // here, but the getter still returns 5 and GetDataContent passes 5 to the DTO.
                if (value > 2)
                    targetImportMode = TargetImportMode.ImportAsEdited;
                else
                    targetImportMode = (TargetImportMode)value;
                targetImportModeRaw = value;
            }
        }

        string sourceLangCode = "";

        public string SourceLangCode {
            get { return sourceLangCode; }
            set {
                sourceLangCode = value;
            }
        }

        /// <summary>
        /// Builds a new Language from the code on every read, so repeated reads give separate
        /// instances.
        /// </summary>
        public Language SourceLanguage {
            get {
                return new Language(sourceLangCode);
            }
        }

        /// <summary>
        /// Computed from the code through Language.GetMajorLang on every read; nothing is cached.
        /// </summary>
        public string MajorLanguage {
            get {
                return Language.GetMajorLang(sourceLangCode);
            }
        }

        private ColumnMappings columnMappings = new ColumnMappings();

        public ColumnMappings ColMappings {
            get { return columnMappings; }
            set { columnMappings = value; }
        }

        /// <summary>
        /// Target language code matched by GetTargetColumn; null means none and is saved as an
        /// empty attribute.
        /// </summary>
        private string selectedTargetLanguage;

        public string SelectedTargetLanguage {
            get { return selectedTargetLanguage; }
            set { selectedTargetLanguage = value; }
        }

        /// <summary>
        /// This and the following OptionalField members may be absent from serialized data; they
        /// then take their type defaults (default enum value, false, null).
        /// </summary>
        [OptionalField]
        private MuliDelimitedSegmentationModes segmentationMode;

        public MuliDelimitedSegmentationModes SegmentationMode {
            get { return segmentationMode; }
            set { segmentationMode = value; }
        }

        [OptionalField]
        private bool shouldSegmentOnLineBreak;

        public bool ShouldSegmentOnLineBreak {
            get { return shouldSegmentOnLineBreak; }
            set { shouldSegmentOnLineBreak = value; }
        }

        [OptionalField]
        private bool includeInlineTagOnLineBreak;

        public bool IncludeInlineTagOnLineBreak {
            get { return includeInlineTagOnLineBreak; }
            set { includeInlineTagOnLineBreak = value; }
        }

        /// <summary>
        /// Preview settings; the numeric ones are nullable, and null passes through to the DTO and
        /// is saved as an empty attribute.
        /// </summary>
        [OptionalField]
        private string previewUrl;

        [OptionalField]
        private int? previewWpm;

        [OptionalField]
        private int? previewCps;

        [OptionalField]
        private int? previewLineLengthLimit;

        public string PreviewUrl {
            get { return previewUrl; }
            set { previewUrl = value; }
        }

        public int? PreviewWpm {
            get { return previewWpm; }
            set { previewWpm = value; }
        }

        public int? PreviewCps {
            get { return previewCps; }
            set { previewCps = value; }
        }

        public int? PreviewLineLengthLimit {
            get { return previewLineLengthLimit; }
            set { previewLineLengthLimit = value; }
        }

        /// <summary>
        /// Passes three fixed flags to the base configuration; all nested option objects come from
        /// the field initializers.
        /// </summary>
        public MuLiDelimitedConfig() : base(true, true, true)
        {
        }

        /// <summary>
        /// A null path skips both steps, so format and segmentation keep their defaults; otherwise
        /// the FilePath setter chooses the format and segmentation is forced to Never.
        /// </summary>
        public MuLiDelimitedConfig(string filePath): this() {
            if (filePath != null) {
                FilePath = filePath;
                segmentationMode = MuliDelimitedSegmentationModes.Never; 
            }
        }

        /// <summary>
        /// Returns a new ChainingInformation with fixed flags on every read; no setting in this
        /// config changes them.
        /// </summary>
        public override ChainingInformation ChainingInformation {
            get {
                return new ChainingInformation(
                    true, false, true, false, true, false, true);
            }
        }
        #region IDocumentConverterConfigSettingsT Members

        /// <summary>
        /// Flattens the config into the API DTO. Enum values are cast through their numbers, so the
        /// DTO enums must keep the same numeric values. The hidden-row flag is inverted
        /// (ExcludeHiddenRows true gives IncludeHiddenRows false), and background colors become
        /// uppercase #RRGGBB strings without alpha (R 255, G 0, B 16 gives #FF0010). Null condition
        /// lists become empty lists, and a null export code page stays null.
        /// </summary>
        public MuLiDelimitedConverterSettingsDto GetDataContent() {
            return new MuLiDelimitedConverterSettingsDto {
                FirstRowContainsColumnNames = FirstRowContainsColumnNames,
                SourceLangCode = SourceLangCode,
                TargetImportMode = (TargetImportModeDto)(int)TrgImportMode,
                Format = IsExcel ? FormatTypeDto.Xls : FormatTypeDto.Csv,
                ColumnMappings = ColMappings.SheetMapping
                   .Select(sheet => new SheetMappingInfoDto {
                       Columns = sheet.GetColumnMeaningInfos()
                           .Select(kvp => new ColumnMappingEntryDto {
                               ColumnHeader = kvp.Key,
                               Info = new ColumnImportInfoDto {
                                   Meaning = (ColumnMeaningDto)kvp.Value.MeaningRaw,
                                   ForColumn = kvp.Value.ForColumn,
                                   LanguageCode = kvp.Value.LanguageCode,
                                   ConditionStrings = kvp.Value.ConditionStrings?.ToList() ?? new List<string>(),
                                   ShowInPreview = kvp.Value.ShowInPreview
                               }
                           })
                           .ToList()
                   })
                   .ToList(),
                CharacterLimitForLineLength = PreviewLineLengthLimit,
                WordsPerMinute = PreviewWpm,
                CharactersPerSecond = PreviewCps,
                ExcelSettings = new ExcelSettingsDto {
                    IncludeHiddenRows = !ExcelConfig.ExcludeHiddenRows,
                    ImportHiddenSheets = ExcelConfig.ImportHiddenSheets,
                    ImportFormulas = ExcelConfig.ImportFormulas,
                    OverwriteIgnoredFormulas = ExcelConfig.OverwriteIgnoredFormulas,
                    BackgroundColorFilterMode = ExcelConfig.ImportIfBackground ? BackgroundColorFilterModeDto.Import : BackgroundColorFilterModeDto.Skip,
                    MaintainInlineFormatting = ExcelConfig.MaintainInlineFormatting,
                    BackgroundColorHexCodes = ExcelConfig.ExcludedBackgroundColors.Select(color => $"#{color.R:X2}{color.G:X2}{color.B:X2}").ToList()
                },
                CsvSettings = new CsvSettingsDto {
                    Separator = CsvConfig.Separator.ToString(),
                    ImportCodePage = CsvConfig.ImportCodePage.CodePage,
                    ExportCodePage = CsvConfig.ExportCodePage?.CodePage,
                    WriteBom = (RentaZo.Server.Api.DocConverters.Model.Common.WriteBomModeDto)CsvConfig.WriteBom,
                },
                SegmentationMode = (SegmentationModeDto)SegmentationMode,
                ShouldSegmentOnLineBreak = ShouldSegmentOnLineBreak,
                IncludeInlineTagOnLineBreak = IncludeInlineTagOnLineBreak,
                ConfigMode = IsSimpleBilingual ? MuLiConfigModeDto.Simple : MuLiConfigModeDto.Advanced,
                SimpleConfiguration = SimpleConfigurationMapping.ToSimpleConfigurationDto(BilingualConfigurationOptions)
            };
        }

        /// <summary>
        /// Applies a DTO to this config, the inverse of GetDataContent. ColMappings is replaced by
        /// a newly built object, while ExcelConfig and CsvConfig are updated in place. FilePath,
        /// SelectedTargetLanguage and PreviewUrl are left untouched, and setting IsExcel here does
        /// not change FilePath or the CSV sample path.
        /// </summary>
        public void UpdateDataContent(MuLiDelimitedConverterSettingsDto setting) {
            // Same lookup as GetEncodingByCodePage: an unknown code page throws
            // InvalidOperationException, and the assignments made earlier in this method stay in
            // effect.
            EncodingInfo encodingByCodePage(int codePage)
                => Encodings.Single(encoding => encoding.CodePage == codePage);

            FirstRowContainsColumnNames = setting.FirstRowContainsColumnNames;
            SourceLangCode = setting.SourceLangCode;
            TrgImportMode = (ushort)setting.TargetImportMode;
            // Only Xls means Excel; every other format value is treated as CSV.
            IsExcel = setting.Format == FormatTypeDto.Xls;

            IsSimpleBilingual = setting.ConfigMode == MuLiConfigModeDto.Simple;

            // Map Simple Configuration BEFORE ColumnMappings
            if (IsSimpleBilingual && setting.SimpleConfiguration == null) {
                throw new ArgumentException("Invalid MuLiDelimited configuration: ConfigMode is Simple but SimpleConfiguration is missing.");
            } else if (setting.SimpleConfiguration != null) {
                // Validate Simple config rules before mapping (Advanced: accept permissive SimpleConfiguration)
                if (IsSimpleBilingual) {
                    // Simple mode checks the DTO's rules first, so invalid input throws before
                    // BilingualConfigurationOptions is replaced.
                    setting.SimpleConfiguration.Validate();
                }
                // In Advanced mode the simple configuration is mapped without validation; when it
                // is null there, BilingualConfigurationOptions keeps its previous value.
                BilingualConfigurationOptions = SimpleConfigurationMapping.ToBilingualConfigOptions(setting.SimpleConfiguration);
            }

            // The whole mapping is built before it is assigned, so a validation exception from any
            // entry leaves the previous ColMappings in place, although the fields set above have
            // already changed.
            ColMappings = new ColumnMappings {
                SheetMapping = setting.ColumnMappings
                     .Select(sheetDto => {
                         var mappingInfo = new SheetMappingInfo();
                         foreach (var entry in sheetDto.Columns) {
                             entry.Info.Validate(); // keep this for throwing Exceptions early
                             var info = new ColumnImportInfo {
                                 MeaningRaw = (ushort)entry.Info.Meaning,
                                 ForColumn = entry.Info.ForColumn,
                                 LanguageCode = entry.Info.LanguageCode,
                                 ShowInPreview = entry.Info.ShowInPreview,
                             };

                             // Condition strings are carried over only for Condition columns.
                             // For every other meaning, ConditionStrings stays at its default in
                             // ColumnImportInfo.
                             if (entry.Info.Meaning == ColumnMeaningDto.Condition) {
                                 info.ConditionStrings = entry.Info.ConditionStrings?.ToList() ?? new List<string>();
                             }

                             mappingInfo.AddColumnMeaning(entry.ColumnHeader, info);
                         }
                         return mappingInfo;
                     }).ToList()
            };

            PreviewLineLengthLimit = setting.CharacterLimitForLineLength;
            PreviewWpm = setting.WordsPerMinute;
            PreviewCps = setting.CharactersPerSecond;

            // Inverts IncludeHiddenRows back into ExcludeHiddenRows, matching GetDataContent.
            ExcelConfig.ExcludeHiddenRows = !setting.ExcelSettings.IncludeHiddenRows;
            ExcelConfig.ImportHiddenSheets = setting.ExcelSettings.ImportHiddenSheets;
            ExcelConfig.ImportFormulas = setting.ExcelSettings.ImportFormulas;
            ExcelConfig.OverwriteIgnoredFormulas = setting.ExcelSettings.OverwriteIgnoredFormulas;
            ExcelConfig.ImportIfBackground = setting.ExcelSettings.BackgroundColorFilterMode == BackgroundColorFilterModeDto.Import;
            ExcelConfig.MaintainInlineFormatting = setting.ExcelSettings.MaintainInlineFormatting;
            // ColorTranslator.FromHtml parses the #RRGGBB strings that GetDataContent writes; a
            // malformed code throws.
            ExcelConfig.ExcludedBackgroundColors = setting.ExcelSettings.BackgroundColorHexCodes.Select(System.Drawing.ColorTranslator.FromHtml).ToList();

            // A null or empty separator means tab; otherwise only the first character is used, so
            // ";;" gives ';'.
            CsvConfig.Separator = string.IsNullOrEmpty(setting.CsvSettings.Separator) ? '\t' : setting.CsvSettings.Separator[0];
            CsvConfig.ImportCodePage = encodingByCodePage(setting.CsvSettings.ImportCodePage);
            CsvConfig.ExportCodePage = setting.CsvSettings.ExportCodePage == null ? null : encodingByCodePage(setting.CsvSettings.ExportCodePage.Value);
            CsvConfig.WriteBom = (CsvConfigOptions.WriteBomMode)setting.CsvSettings.WriteBom;

            // Cast by number, so the DTO and config segmentation enums must keep matching values.
            SegmentationMode = (MuliDelimitedSegmentationModes)setting.SegmentationMode;
            ShouldSegmentOnLineBreak = setting.ShouldSegmentOnLineBreak;
            IncludeInlineTagOnLineBreak = setting.IncludeInlineTagOnLineBreak;
        }

        #endregion

        /// <summary>
        /// In simple bilingual mode the config reports that it does not depend on the target
        /// language.
        /// </summary>
        public override bool IsTargetLanguageDependent { get { return !IsSimpleBilingual; } }

        /// <summary>
        /// Reads the XML that SaveDataContent writes. The root must carry filtername equal to
        /// Val_FilterName and version v1, or InvalidDataException is thrown. Missing attributes
        /// leave fields unchanged, except SelectedTargetLanguage and SegmentationMode, which are
        /// reset first. Boolean.Parse, Enum.Parse and ushort.Parse throw on malformed values, while
        /// the preview numbers use TryParse and are skipped instead.
        /// </summary>
        public override void LoadDataContent(Stream stream) {
            using (XmlTextReader xtr = new XmlTextReader(stream)) {
                xtr.WhitespaceHandling = WhitespaceHandling.Significant;
                // With no XmlResolver, external DTDs or entities are not fetched while reading.
                xtr.XmlResolver = null;
                if (!xtr.ReadToFollowing("RentaZoFilterConfiguration"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (!xtr.MoveToAttribute("filtername"))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (xtr.Value != Val_FilterName)
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                if (!xtr.MoveToAttribute(Att_Version))
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
                var version = xtr.Value;
                if (version == "v1") {
                    if (xtr.MoveToAttribute(Att_FirstRowContainsColumnNames))
                        firstRowContainsColumnNames = Boolean.Parse(xtr.Value);
                    if (xtr.MoveToAttribute(Att_IsExcel))
                        isExcel = Boolean.Parse(xtr.Value);
                    if (xtr.MoveToAttribute(Att_IsSimpleBilingual))
                        isSimpleBilingual = Boolean.Parse(xtr.Value);
                    if (xtr.MoveToAttribute(Att_SourceLanguage))
                        sourceLangCode = xtr.Value;
                    if (xtr.MoveToAttribute(Att_TargetImportMode))
                        targetImportMode = (TargetImportMode) Enum.Parse(typeof(TargetImportMode), xtr.Value);
                    selectedTargetLanguage = null;
                    if (xtr.MoveToAttribute(Att_SelectedTargetLang))
                        selectedTargetLanguage = String.IsNullOrEmpty(xtr.Value) ? null : xtr.Value;
                    if (xtr.MoveToAttribute(Att_FilePath))
                        filePath= xtr.Value;

                    SegmentationMode = MuliDelimitedSegmentationModes.Never;
                    // The SegmentationMode attribute wins, and an unknown value keeps Never. Only
                    // when it is absent is the boolean ShouldSegmentSource read, with True mapping
                    // to IfThereIsNoTarget.
                    if (xtr.MoveToAttribute(Att_SegmentationMode)) {
                        switch (xtr.Value) {
                            case Val_Never:
                                break;
                            case Val_IfThereIsNoTarget:
                                SegmentationMode = MuliDelimitedSegmentationModes.IfThereIsNoTarget;
                                break;
                            case Val_WheneverSameNumberOfSegments:
                                SegmentationMode = MuliDelimitedSegmentationModes.WheneverSameNumberOfSegments;
                                break;
                        }
                    }
                    else if (xtr.MoveToAttribute(Att_ShouldSegmentSource) && Boolean.Parse(xtr.Value))
                        SegmentationMode = MuliDelimitedSegmentationModes.IfThereIsNoTarget;
                    if (xtr.MoveToAttribute(Att_ShouldSegmentOnLineBreak))
                        ShouldSegmentOnLineBreak = Boolean.Parse(xtr.Value);
                    if (xtr.MoveToAttribute(Att_IncludeInlineTagOnLineBreak))
                        IncludeInlineTagOnLineBreak = Boolean.Parse(xtr.Value);
                    // Runs after both line-break flags are read, so a Never mode clears them even
                    // if the file stored True.
                    AdjustLineBreakRelatedCheckboxesBasedOnSegmentationMode();

                    // Read independently of TargetImportMode, so both fields keep their stored
                    // values and neither is derived from the other here.
                    if (xtr.MoveToAttribute(Att_TargetImportModeRaw))
                        targetImportModeRaw = ushort.Parse(xtr.Value);

                    if (xtr.MoveToAttribute(Att_PreviewUrl))
                        previewUrl = xtr.Value;
                    // SaveDataContent writes an empty string for null, which TryParse rejects, so
                    // the field keeps its current value.
                    if (xtr.MoveToAttribute(Att_PreviewWpm)) {
                        int previewWpmInt;
                        if (Int32.TryParse(xtr.Value, out previewWpmInt)) {
                            previewWpm = previewWpmInt;
                        }
                    }
                    if (xtr.MoveToAttribute(Att_PreviewCps)) {
                        int previewCpsInt = 0;
                        if (Int32.TryParse(xtr.Value, out previewCpsInt)) {
                            previewCps = previewCpsInt;
                        }
                    }

                    if (xtr.MoveToAttribute(Att_PreviewLineLengthLimit)) {
                        int previewLineLengthLimitInt;
                        if (Int32.TryParse(xtr.Value, out previewLineLengthLimitInt)) {
                            previewLineLengthLimit = previewLineLengthLimitInt;
                        }
                    }

                    // ReadToFollowing only moves forward, so these sections must appear in this
                    // order, which is the order SaveDataContent writes. Once one is missing, the
                    // reader has run to the end and the later sections are not found either.
                    if (xtr.ReadToFollowing(Tag_CsvConfigOptions))
                        CsvConfig.LoadDataContent(xtr);
                    if (xtr.ReadToFollowing(Tag_ExcelConfigOptions))
                        ExcelConfig.LoadDataContent(xtr);
                    if (xtr.ReadToFollowing(Tag_BilingConfigOptions))
                        bilingualConfigOptions.LoadDataContent(xtr);
                    if (xtr.ReadToFollowing(Tag_ColumnMeanings))
                        ColMappings.LoadDataContent(xtr);
                    else
                        return; //compatibility with txt settings
                }
                else
                    throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");
            }
        }

        /// <summary>
        /// Converts a zero-based column index to Excel letters in bijective base 26. Index 25 gives
        /// dividend 26, modulo 25, so "Z". Index 26 gives dividend 27, modulo 0 ("A"), then
        /// dividend 1, modulo 0, so "AA". A negative index gives an empty string.
        /// </summary>
        public static string GetExcelColumnLetter(int columnIndex) {
            string column = "";
            var dividend = columnIndex + 1;

            while (dividend > 0) {
                int modulo = (dividend - 1) % 26;
                column = Convert.ToChar(65 + modulo) + column;
                dividend = (dividend - (modulo + 1)) / 26;
            }
            return column;
        }

        /// <summary>
        /// Inverse of GetExcelColumnLetter, returning a zero-based index. Each letter counts 1 to
        /// 26 (its code minus 64 after upper-casing), multiplied by a power of 26 by its position
        /// from the right. For example, "AA" gives 1 + 26 = 27, minus 1, so 26. An empty string
        /// gives -1.
        /// </summary>
        public static int GetNumberFromExcelColumn(string column) {
            int result = 0;
            string uppercaseColumn = column.ToUpper();
            for (int i = uppercaseColumn.Length - 1; i >= 0; i--) {
                char letter = uppercaseColumn[i];
                int value = letter - 64;
                result += value * (int) Math.Pow(26, uppercaseColumn.Length - (i + 1));
            }
            return result - 1;
        }

        /// <summary>
        /// Returns the first column whose meaning is Translation, whose ForColumn equals the given
        /// source column exactly and whose language code equals SelectedTargetLanguage. When none
        /// matches, the key of the default pair, null, is returned.
        /// </summary>
        public string GetTargetColumn(int sheetIndex, string sourceColumn) {
            return columnMappings[sheetIndex].GetColumnMeaningInfos().FirstOrDefault(f => f.Value.MeaningRaw == ColumnMeaningValues.Translation
                && f.Value.ForColumn == sourceColumn && f.Value.Lang.LangCode == selectedTargetLanguage).Key;
        }

        /// <summary>
        /// In simple bilingual mode only the configured target column counts, compared ignoring
        /// case, and sheetIndex is not used. Otherwise a missing sheet definition, an empty sheet
        /// or an unmapped column all give false, and only a Translation meaning gives true.
        /// </summary>
        internal bool IsTranslatedCell(string column, int sheetIndex = 0) {
            if (isSimpleBilingual)
                return bilingualConfigOptions.TargetColumn.Equals(column, StringComparison.OrdinalIgnoreCase);
            if (!columnMappings.HasSheetDefinition(sheetIndex))
                return false;
            var info = columnMappings[sheetIndex];
            if (info.IsEmpty || !info.HasDefinition(column))
                return false;
            return info[column].MeaningRaw == ColumnMeaningValues.Translation;
        }
        
        /// <summary>
        /// Mirrors IsTranslatedCell, testing the bilingual source column or a SourceText meaning
        /// instead.
        /// </summary>
        internal bool IsSourceCell(string column, int sheetIndex = 0)
        {
            if (isSimpleBilingual)
                return bilingualConfigOptions.SourceColumn.Equals(column, StringComparison.OrdinalIgnoreCase);
            if (!columnMappings.HasSheetDefinition(sheetIndex))
                return false;
            var info = columnMappings[sheetIndex];
            if (info.IsEmpty || !info.HasDefinition(column))
                return false;
            return info[column].MeaningRaw == ColumnMeaningValues.SourceText;
        }

        /// <summary>
        /// Clears line-break splitting and inline tags when segmentation is Never; in every other
        /// mode both flags stay as they were set.
        /// </summary>
        void AdjustLineBreakRelatedCheckboxesBasedOnSegmentationMode() {
            if (SegmentationMode == MuliDelimitedSegmentationModes.Never) {
                if (ShouldSegmentOnLineBreak || IncludeInlineTagOnLineBreak) {
                    ShouldSegmentOnLineBreak = false;
                    IncludeInlineTagOnLineBreak = false;
                }
            }
        }

        /// <summary>
        /// Writes one root element with the scalar settings as attributes, then child elements for
        /// the CSV, Excel, bilingual and column-meaning options in the order LoadDataContent reads
        /// them. Booleans are written as True or False and TargetImportMode as its name, the forms
        /// that Boolean.Parse and Enum.Parse accept.
        /// </summary>
        public override void SaveDataContent(Stream stream) {
            using (NonClosingStream ncs = new NonClosingStream(stream)) {
                using (XmlTextWriter xtw = new XmlTextWriter(ncs, Encoding.UTF8)) {
                    xtw.Formatting = Formatting.Indented;
                    xtw.WriteStartElement("RentaZoFilterConfiguration");
                    xtw.WriteAttributeString("filtername", Val_FilterName);
                    xtw.WriteAttributeString(Att_Version, "v1");
                    xtw.WriteAttributeString(Att_FirstRowContainsColumnNames, FirstRowContainsColumnNames.ToString());
                    xtw.WriteAttributeString(Att_IsExcel, IsExcel.ToString());
                    xtw.WriteAttributeString(Att_IsSimpleBilingual, IsSimpleBilingual.ToString());
                    xtw.WriteAttributeString(Att_SourceLanguage, SourceLangCode);
                    xtw.WriteAttributeString(Att_TargetImportMode, targetImportMode.ToString());
                    // Null is written as an empty string, which LoadDataContent turns back into
                    // null.
                    xtw.WriteAttributeString(Att_SelectedTargetLang, selectedTargetLanguage ?? "");
                    if (!String.IsNullOrEmpty(FilePath))
                        xtw.WriteAttributeString(Att_FilePath, filePath);
                    switch (SegmentationMode) {
                        case MuliDelimitedSegmentationModes.Never:
                            xtw.WriteAttributeString(Att_SegmentationMode, Val_Never);
                            break;
                        case MuliDelimitedSegmentationModes.IfThereIsNoTarget:
                            xtw.WriteAttributeString(Att_SegmentationMode, Val_IfThereIsNoTarget);
                            break;
                        case MuliDelimitedSegmentationModes.WheneverSameNumberOfSegments:
                            xtw.WriteAttributeString(Att_SegmentationMode, Val_WheneverSameNumberOfSegments);
                            break;
                        default:
                            xtw.WriteAttributeString(Att_SegmentationMode, Val_Never);
                            break;
                    }

                    // Called before the line-break flags are written, so with Never they are saved
                    // as False; it also changes this object's own flags, not just the output.
                    AdjustLineBreakRelatedCheckboxesBasedOnSegmentationMode();

                    // Any mode other than Never is written as True; LoadDataContent reads this
                    // attribute only when SegmentationMode is absent.
                    xtw.WriteAttributeString(Att_ShouldSegmentSource, SegmentationMode == MuliDelimitedSegmentationModes.Never ? "False" : "True");
                    xtw.WriteAttributeString(Att_ShouldSegmentOnLineBreak, ShouldSegmentOnLineBreak.ToString());
                    xtw.WriteAttributeString(Att_IncludeInlineTagOnLineBreak, IncludeInlineTagOnLineBreak.ToString());
                    xtw.WriteAttributeString(Att_TargetImportModeRaw, targetImportModeRaw.ToString());

                    xtw.WriteAttributeString(Att_PreviewUrl, PreviewUrl);
                    // A null value is written as an empty string, which LoadDataContent leaves
                    // unparsed.
                    xtw.WriteAttributeString(Att_PreviewWpm, PreviewWpm.ToString());
                    xtw.WriteAttributeString(Att_PreviewCps, PreviewCps.ToString());
                    xtw.WriteAttributeString(Att_PreviewLineLengthLimit, PreviewLineLengthLimit.ToString());

                    xtw.WriteStartElement(Tag_CsvConfigOptions);
                    csvConfigOptions.SaveDataContent(xtw);
                    xtw.WriteEndElement();
                    xtw.WriteStartElement(Tag_ExcelConfigOptions);
                    excelConfig.SaveDataContent(xtw);
                    xtw.WriteEndElement();
                    xtw.WriteStartElement(Tag_BilingConfigOptions);
                    BilingualConfigurationOptions.SaveDataContent(xtw);
                    xtw.WriteEndElement();
                    xtw.WriteStartElement(Tag_ColumnMeanings);
                    ColMappings.SaveDataContent(xtw);
                    xtw.WriteEndElement();
                    // Closes the root element opened at the start.
                    xtw.WriteFullEndElement();
                }
            }
        }

        /// <summary>
        /// Copies every setting from another MuLiDelimitedConfig; a null value, any other type, or
        /// this same instance is ignored. The nested CSV, Excel, bilingual and column-mapping
        /// objects are kept and filled through their own CopyData rather than replaced.
        /// </summary>
        public override void CopyData(DocumentConverterConfigurationBase config) {
            var data = config as MuLiDelimitedConfig;
            if (data == null || data == this)
                return;
            baseCopyData(data);
            // The field is set directly, so the extension logic in FilePath does not run; IsExcel
            // is copied explicitly below.
            filePath = data.FilePath;
            csvConfigOptions.CopyData(data.CsvConfig);
            firstRowContainsColumnNames = data.firstRowContainsColumnNames;
            ExcelConfig.CopyData(data.ExcelConfig);
            IsExcel = data.IsExcel;
            IsSimpleBilingual = data.IsSimpleBilingual;
            BilingualConfigurationOptions.CopyData(data.BilingualConfigurationOptions);
            // Going through the setter recomputes targetImportMode from the raw value, so the
            // copy's enum follows the source's raw number even if the source's own enum differed.
            TrgImportMode = data.TrgImportMode;
            SourceLangCode = data.SourceLangCode;
            columnMappings.CopyData(data.ColMappings);
            selectedTargetLanguage = data.selectedTargetLanguage;
            SegmentationMode = data.segmentationMode;
            ShouldSegmentOnLineBreak = data.ShouldSegmentOnLineBreak;
            IncludeInlineTagOnLineBreak = data.IncludeInlineTagOnLineBreak;
            PreviewUrl = data.PreviewUrl;
            PreviewWpm = data.PreviewWpm;
            PreviewCps = data.PreviewCps;
            PreviewLineLengthLimit = data.PreviewLineLengthLimit;
        }

        /// <summary>
        /// Clears the excluded background colors and lets each sheet mapping prune itself; all
        /// other settings are kept.
        /// </summary>
        public override void PruneAfterImport()
        {
            ExcelConfig.ExcludedBackgroundColors.Clear();
            pruneColumnMappingsAfterImport();
        }

        void pruneColumnMappingsAfterImport()
        {
            foreach (var row in ColMappings) {
                row.PruneAfterImport();
            }
        }

        /// <summary>
        /// With one file, an existing target is deleted first, and Excel output still goes through
        /// the merge path while CSV output is simply moved into place. With several files, they are
        /// passed to the merge sorted by language code.
        /// </summary>
        public void UniteExports(string targetFilePath, List<RentaZo.DocConverterFramework.Sdk.ExportUnitBase.Document> files, IProgressContext progressContext) {
            if (files.Count == 1) {
                if (DocConverterFileSystem.Default.File.Exists(targetFilePath))
                    IOHelper.DeleteFileRetry(targetFilePath);
                if (isExcel) {
                    unifyExcelExports(targetFilePath, files, progressContext);
                } else {
                    IOHelper.MoveFileRetry(files[0].ExportPath, targetFilePath);
                }
            } else {
                var docList = files.OrderBy(f => f.LangCode).ToList();
                if (isExcel) {
                    unifyExcelExports(targetFilePath, docList, progressContext);
                } else {
                    CsvExport.UnifyExports(targetFilePath, docList, this, progressContext);
                }
            }
        }

        /// <summary>
        /// Excel merging uses a config adjusted for the export languages, which may be a retargeted
        /// clone instead of this instance.
        /// </summary>
        private void unifyExcelExports(string targetFilePath, List<RentaZo.DocConverterFramework.Sdk.ExportUnitBase.Document> files, IProgressContext progressContext) {
            var targetConfig = GetConfigForExportLanguages(files.Select(f => f.LangCode).ToList());
            var export = new ExcelExport(targetConfig, progressContext);
            export.UnifyExports(targetFilePath, files);
        }

        /// <summary>
        /// When import and export language differ, returns a copy with the configured column mappings' translation language codes rewritten to match the single export language.
        /// Does not rewrite configs with specifically configured languages
        /// </summary>
        internal MuLiDelimitedConfig GetConfigForExportLanguages(IList<string> exportLangCodes) {
            // Only a simple bilingual config exported to exactly one language is a candidate; in
            // every other case this instance is used as it is.
            if (!IsSimpleBilingual || exportLangCodes.Count != 1) 
                return this;

            string exportLangCode = exportLangCodes[0];
            // There is nothing to rewrite when no translation columns exist or when the export
            // language is already configured.
            if (!ColMappings.HasTranslationColumns || ColMappings.ConfiguredTargetLangCodes.Contains(exportLangCode)) 
                return this;

            // The rewrite goes to a clone. For example, a config whose translation columns are for
            // de, exported to fr, returns a clone with fr as the selected target and its
            // translation columns retargeted to fr.
            MuLiDelimitedConfig clone = (MuLiDelimitedConfig)Clone();
            clone.SelectedTargetLanguage = exportLangCode;
            clone.ColMappings.RetargetTranslationColumns(exportLangCode);
            return clone;
        }
    }
}
