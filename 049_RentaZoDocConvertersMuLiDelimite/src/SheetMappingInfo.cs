/*
 * Holds how each column of one delimited sheet is treated on import, as a map from column key to
 * ColumnImportInfo, plus optional header texts whose positions match the keys through
 * MuLiDelimitedConfig's letter and number helpers. Setting Headers checks them against the map
 * and, when the map is empty, fills in one NotImported entry per header. The query methods filter
 * the map by meaning to find source, translation, comment, condition, context, subtitle and
 * length-limit columns. CreatePreviewInfo combines these queries into one SheetInfoForPreview per
 * source or in-place column, and ToListItemString turns one entry into a display string. Clone
 * deep-copies the entries, and PruneAfterImport drops entries not needed for export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using RentaZo.DocConverters.MuLiDelimited;

namespace RentaZo.DocConverters.MuLiDelimited
{
	[Serializable]
    public class SheetMappingInfo : Bridarix.Utils.ICloneable<SheetMappingInfo>, ICloneable
    {
        /// <summary>
        /// Keyed by column key as produced by GetExcelColumnLetter; each value records the column's
        /// meaning and, for dependent meanings, the column it refers to (ForColumn) and a language.
        /// </summary>
        private Dictionary<string, ColumnImportInfo> columnMeanings = new Dictionary<string, ColumnImportInfo>();
        /// <summary>
        /// Header texts indexed by the number GetNumberFromExcelColumn gives for a key; null when
        /// no headers were set or the last value set failed validation.
        /// </summary>
        private string[] headers = null;

        public SortedDictionary<string, ColumnImportInfo> SortedColumnMappings
        {
            // Builds a new dictionary on every access, ordered by column number through
            // ColumnComparer rather than by the string order of the keys; adding or removing keys
            // in it does not change this mapping.
            get { return new SortedDictionary<string, ColumnImportInfo>(this.columnMeanings, new ColumnComparer()); }
        }

        /// <summary>
        /// Null until CreatePreviewInfo runs; keyed by source or in-place translation column.
        /// </summary>
        internal Dictionary<string, SheetInfoForPreview> PreviewInfo { get; private set; }

        [Serializable]
        internal class SheetInfoForPreview
        {
            public Dictionary<string, string> TargetColumns { get; private set; }
            public string[] OtherSourceColumns { get; private set; }
            public KeyValuePair<string, ColumnImportInfo> ConditionColumn { get; private set; }
            public string[] CommentColumns { get; private set; }
            public string[] ContextColumns { get; private set; }
            public List<int> NotImportedColumnIndices { get; private set; }
            /// <summary>
            /// OptionalField lets deserialization succeed when the stored data lacks these two
            /// fields; they are then left null.
            /// </summary>
            [System.Runtime.Serialization.OptionalField]
            public string[] SubtitleStartColumns;
            [System.Runtime.Serialization.OptionalField]
            public string[] SubtitleEndColumns;

            public string[] LengthLimitColumns { get; set; }

            /// <summary>
            /// Takes a snapshot of the related columns when it is built, as new arrays and a new
            /// list, so later changes to the mapping's keys are not reflected here.
            /// </summary>
            public SheetInfoForPreview(SheetMappingInfo info, string columnHeader, string currentLang)
            {
                NotImportedColumnIndices = info.GetNotImportedColumnIndecesForPreview();
                ConditionColumn = info.GetConditionHeader(columnHeader);
                CommentColumns = info.GetCommentColumnHeaders(columnHeader);
                ContextColumns = info.GetContextColumnHeaders();
                SubtitleStartColumns = info.GetSubtitleStartColumnHeaders();
                SubtitleEndColumns = info.GetSubtitleEndColumnHeaders();

                // A SourceText column previews its translation columns; any other column
                // (CreatePreviewInfo passes in-place translation columns) is its own target in
                // currentLang, has no sibling source columns, and takes only the length limits
                // that apply to it directly.
                if (info[columnHeader].MeaningRaw == (int)ColumnImportInfo.Meanings.SourceText)
                {
                    TargetColumns = info.GetTargetColumns(columnHeader, currentLang);
                    OtherSourceColumns = info.GetSourceColumnHeaders(columnHeader);
                    LengthLimitColumns = info.GetLengthLimitColumnsForPreview(columnHeader, currentLang);
                }
                else
                {
                    TargetColumns = new Dictionary<string, string>
                    {
                        { columnHeader, currentLang }
                    };
                    OtherSourceColumns = new string[] { };
                    LengthLimitColumns = info.GetLengthLimitColumnsForPreview(columnHeader);
                }
            }
        }

        public bool IsEmpty
        {
            get { return columnMeanings.Count == 0; }
        }

        public int Count
        {
            get { return this.columnMeanings.Count; }
        }

        public string[] Headers
        {
            get
            {
                return this.headers;
            }
            set
            {
                // On failure the stored headers become null, so GetHeader then returns null and
                // UnusableHeaderInfo holds the reason.
                if (headerValidityCheck(value))
                {
                    this.headers = value;
                }
                else
                {
                    this.headers = null;
                }
            }
        }

        /// <summary>
        /// Localized reason why the last rejected header set was unusable; cleared when a header
        /// set is accepted.
        /// </summary>
        public string UnusableHeaderInfo { get; private set; }

        /// <summary>
        /// An unmapped key gives a fresh empty ColumnImportInfo, unless the mapping is non-empty
        /// and the key's column number lies past the highest mapped number, which throws.
        /// </summary>
        public virtual ColumnImportInfo this[string key]
        {
            get 
            {
                if (this.columnMeanings.ContainsKey(key))
                {
                    return this.columnMeanings[key];
                }
                else
                {
                    if(false == this.IsEmpty)
                    {
                        // Example: with mapped keys whose numbers are 0 to 4, an unmapped key with
                        // number 2 returns a default entry, while one with number 7 throws
                        // InvalidOperationException.
                        int maximalNumber = this.columnMeanings.Max(s => MuLiDelimitedConfig.GetNumberFromExcelColumn(s.Key));
                        if(MuLiDelimitedConfig.GetNumberFromExcelColumn(key) > maximalNumber)
                        {
                            throw new InvalidOperationException(string.Format("Column {0} is not mapped, and the last column is {1}.", key, maximalNumber));
                        }
                    }

                    //To spare the UI code null checks, we simply return an empty default value here.
                    return new ColumnImportInfo();
                }
            }
            // Adds the entry or replaces it; unlike AddColumnMeaning it does not throw when the
            // key already exists.
            set { this.columnMeanings[key] = value; }
        }

        public string GetHeader(string key)
        {
            if(this.headers != null)
            {
                // Precondition: the key's number must lie within the headers array, or the array
                // access throws.
                return this.headers[MuLiDelimitedConfig.GetNumberFromExcelColumn(key)];
            }
            else
            {
                return null;
            }
        }

        private bool headerValidityCheck(string[] headersToCheck)
        {
            // Null is rejected without touching UnusableHeaderInfo, so an earlier message stays.
            if (headersToCheck == null)
            {
                return false;
            }

            // Checks run in the order duplicates, blank entries, count, so only the first problem
            // found is reported.
            if (StaticMethods.HasDuplicates(headersToCheck))
            {
                UnusableHeaderInfo = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Config.Headers.EqualValues.Warning");
                return false;
            }

            if (headersToCheck.Any(string.IsNullOrWhiteSpace))
            {
                UnusableHeaderInfo = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Config.Headers.EmptyString.Warning");
                return false;
            }

            // A count mismatch is an error only once columns are mapped; with an empty mapping the
            // headers define the columns.
            if (headersToCheck.Length != this.columnMeanings.Count)
            {
                if (this.columnMeanings.Count > 0)
                {
                    UnusableHeaderInfo = RentaZoResourceManager.Instance.GetString("MuLiDelimitedConverter.Config.Headers.DifferentNumberOfValues.Warning");
                    return false;
                }
                else
                {
                    //lets add some columns with missing configuration.
                    for (int i = 0; i < headersToCheck.Length; i++)
                    {
                        // For three headers this adds the keys GetExcelColumnLetter(0), (1) and
                        // (2), each NotImported, matching the positions GetHeader reads back; the
                        // check thus changes the mapping as a side effect.
                        var columnInfo = new ColumnImportInfo() { MeaningRaw = (int)ColumnImportInfo.Meanings.NotImported };
                        this.columnMeanings.Add(MuLiDelimitedConfig.GetExcelColumnLetter(i), columnInfo);
                    }
                }
            }

            UnusableHeaderInfo = null;
            return true;
        }

        public string ToListItemString(string columnIndex, bool useHeaders)
        {
            // Headers are shown only when asked for and present; otherwise raw column keys are
            // shown.
            useHeaders = useHeaders && this.headers != null;

            ColumnImportInfo info = this[columnIndex];
            string columnHeader;
            // ForColumn names the column this entry refers to; it is turned into header text only
            // when it is set.
            if (useHeaders && !string.IsNullOrEmpty(info.ForColumn))
            {
                columnHeader = this.GetHeader(info.ForColumn);
            }
            else
            {
                columnHeader = info.ForColumn;
            }

            switch (info.MeaningRaw)
            {
                case (int)ColumnImportInfo.Meanings.NotImported:
                    return this.generateNotImportedListViewString();
                case (int)ColumnImportInfo.Meanings.Context:
                    return this.generateContextListViewString();
                case (int)ColumnImportInfo.Meanings.Comment:
                    return this.generateCommentListViewString(columnHeader);
                case (int)ColumnImportInfo.Meanings.Condition:
                    return this.generateConditionListViewString(columnHeader);
                case (int)ColumnImportInfo.Meanings.SourceText:
                    return this.generateSourceTextListViewString();
                case (int)ColumnImportInfo.Meanings.Translation:
                    return this.generateTranslationListViewString(columnHeader, info.LanguageCode);
                case ColumnMeaningValues.InPlaceTranslation:
                    return this.generateInPlaceTranslationListViewString();
                case ColumnMeaningValues.LengthLimit:
                    // Length limits get the raw ForColumn and the flag, because the column they
                    // display may be the limited column's source rather than ForColumn itself.
                    return this.generateLengthLimitListViewString(info.ForColumn, useHeaders);
                case ColumnMeaningValues.SubtitleStart:
                    return this.generateSubtitleStartListViewString();
                case ColumnMeaningValues.SubtitleEnd:
                    return this.generateSubtitleEndListViewString();
                default:
                    // Any meaning value not listed above throws.
                    throw new InvalidOperationException("Unknown column meaning value.");
            }
        }

        private string generateNotImportedListViewString()
        {
            return LocalizedStrings.ColumnMeaningStrings[0];
        }

        private string generateContextListViewString()
        {
            return LocalizedStrings.ColumnMeaningStrings[1];
        }

        private string generateCommentListViewString(string forColumnHeader)
        {
            if (string.IsNullOrEmpty(forColumnHeader))
            {
                return LocalizedStrings.ColumnMeaningStrings[2];
            }
            else
            {
                return string.Format(LocalizedStrings.CommentForColumn, forColumnHeader);
            }
        }

        private string generateConditionListViewString(string forColumnHeader)
        {
            if (string.IsNullOrEmpty(forColumnHeader))
            {
                return LocalizedStrings.ColumnMeaningStrings[3];
            }
            else
            {
                return string.Format(LocalizedStrings.ConditionForColumn, forColumnHeader);
            }
        }

        private string generateSourceTextListViewString()
        {
            return LocalizedStrings.ColumnMeaningStrings[4];
        }

        private string generateTranslationListViewString(string forColumnHeader, string languageCode)
        {
            return string.Format(LocalizedStrings.TranslationForColumnInLang, forColumnHeader, languageCode);
        }

        private string generateInPlaceTranslationListViewString()
        {
            return LocalizedStrings.ColumnMeaningStrings[6];
        }

        private string generateLengthLimitListViewString(string forColumn, bool useHeaders)
        {
            string forColumnHeader;
            string maximalForLanguage;
            // Throws KeyNotFoundException if the limited column is not in the mapping.
            var importInfo = this.columnMeanings[forColumn];
            // Example: a limit on a Translation column for source B in language de shows B and de;
            // a limit on B itself shows B and AllTranslations.
            if(importInfo.MeaningRaw == (int)ColumnImportInfo.Meanings.Translation)
            {
                //This is a target column, target language limit
                forColumnHeader = importInfo.ForColumn;
                maximalForLanguage = importInfo.LanguageCode;
            }
            else
            {
                //a source column or in-place-translation column, length limit for source text or all languages
                forColumnHeader = forColumn;
                maximalForLanguage = LocalizedStrings.AllTranslations;
            }

            if (useHeaders)
            {
                // The header lookup runs after the choice above, so it names whichever column was
                // chosen.
                forColumnHeader = GetHeader(forColumnHeader);
            }

            return string.Format(LocalizedStrings.LengthLimitForColumn, forColumnHeader, maximalForLanguage);
        }

        private string generateSubtitleStartListViewString()
        {
            return LocalizedStrings.ColumnMeaningStrings[8];
        }

        private string generateSubtitleEndListViewString()
        {
            return LocalizedStrings.ColumnMeaningStrings[9];
        }
        
        public string GetColumnIndexFromHeader(string header)
        {
            // Precondition: headers must be set, or headers.Length throws; the comparison is exact
            // and case-sensitive, and the key of the first equal position is returned.
            for(int i = 0; i < headers.Length; i++)
            {
                if (headers[i] == header)
                {
                    return MuLiDelimitedConfig.GetExcelColumnLetter(i);
                }
            }

            return null;
        }

        public void AddColumnMeaning(string key, ColumnImportInfo value)
        {
            // Throws ArgumentException when the key is already mapped, unlike the indexer setter.
            this.columnMeanings.Add(key, value);
        }

        public void ClearColumnMeanings()
        {
            this.columnMeanings.Clear();
        }

        public Dictionary<string, ColumnImportInfo> GetColumnMeaningInfos(Func<KeyValuePair<string, ColumnImportInfo>, bool> filter = null)
        {
            if (filter != null)
            {
                // A filter yields a new dictionary; without one the internal dictionary itself is
                // returned, so a caller's edits change this mapping.
                return this.columnMeanings.Where(filter).ToDictionary(k => k.Key, v => v.Value);
            }
            else
            {
                return this.columnMeanings;
            }
        }

        public string[] GetSourceColumnHeaders(string excludedHeader = null)
        {
            // excludedHeader lets a source column list the other source columns without itself;
            // null excludes nothing, because dictionary keys are never null.
            return this.columnMeanings.Where(p => p.Value.MeaningRaw == (int)ColumnImportInfo.Meanings.SourceText && p.Key != excludedHeader).Select(s => s.Key).ToArray();
        }

        /// <summary>
        /// Returns ForColumn only for Translation entries; unmapped columns and other meanings give
        /// null.
        /// </summary>
        public virtual string GetSourceColumnHeaderForTarget(string targetHeader)
        {
            if (!this.columnMeanings.ContainsKey(targetHeader))
            {
                return null;
            }

            var stuff = this.columnMeanings[targetHeader];
            if (stuff.MeaningRaw == (int)ColumnImportInfo.Meanings.Translation)
            {
                return stuff.ForColumn;
            }

            return null;
        }

        public string GetTargetLanguageOfColumn(string header)
        {
            // Null for unmapped columns and for any meaning other than Translation.
            if(false == this.columnMeanings.ContainsKey(header))
            {
                return null;
            }

            var stuff = this.columnMeanings[header];
            if (stuff.Meaning == ColumnImportInfo.Meanings.Translation)
            {
                return stuff.LanguageCode;
            }

            return null;
        }
        
        public string[] GetCommentColumnHeaders(string sourceColumn)
        {
            // Comments with an empty ForColumn apply to every source column, so they are returned
            // for any sourceColumn along with those bound to it.
            return this.columnMeanings.Where(p => p.Value.MeaningRaw == (int)ColumnImportInfo.Meanings.Comment && 
                (p.Value.ForColumn == sourceColumn || string.IsNullOrEmpty(p.Value.ForColumn))).Select(s => s.Key).ToArray();
        }

        public string[] GetContextColumnHeaders()
        {
            return this.columnMeanings.Where(p => p.Value.MeaningRaw == (int)ColumnImportInfo.Meanings.Context).Select(s => s.Key).ToArray();
        }

        public string[] GetSubtitleStartColumnHeaders()
        {
            return this.columnMeanings.Where(p => p.Value.MeaningRaw == ColumnMeaningValues.SubtitleStart).Select(s => s.Key).ToArray();
        }

        public string[] GetSubtitleEndColumnHeaders()
        {
            return this.columnMeanings.Where(p => p.Value.MeaningRaw == ColumnMeaningValues.SubtitleEnd).Select(s => s.Key).ToArray();
        }

        public KeyValuePair<string, ColumnImportInfo> GetConditionHeader(string sourceColumn)
        {
            // SingleOrDefault throws InvalidOperationException if more than one condition column
            // matches, including a general one (empty ForColumn) together with a specific one;
            // with no match the result has a null Key.
            return this.columnMeanings.SingleOrDefault(p => p.Value.MeaningRaw == (int)ColumnImportInfo.Meanings.Condition && 
                (p.Value.ForColumn == sourceColumn || string.IsNullOrEmpty(p.Value.ForColumn)));
        }

        public Dictionary<string, string> GetTargetColumns(string sourceColumn, string currentLang)
        {
            // Keeps translations of sourceColumn that are in currentLang or marked ShowInPreview;
            // entries with equal sort keys keep their order because OrderBy is stable.
            var result = this.columnMeanings.Where(p => p.Value.MeaningRaw == (int)ColumnImportInfo.Meanings.Translation &&
                p.Value.ForColumn == sourceColumn && (p.Value.Lang.LangCode == currentLang || p.Value.ShowInPreview)).
                OrderBy(p => p.Value.LanguageCode == currentLang ? -1 : 0);//current language first.

            // Maps each target column key to its language code.
            return result.ToDictionary(item => item.Key, item => item.Value.Lang.LangCode);
        }

        public string[] GetAllImportedColumns()
        {
            return this.columnMeanings.Where(p => p.Value.MeaningRaw != (int)ColumnImportInfo.Meanings.NotImported).Select(s => s.Key).ToArray();
        }

        public List<int> GetNotImportedColumnIndecesForPreview()
        {
            // Returns column numbers, not keys, for NotImported columns marked ShowInPreview.
            return this.columnMeanings.Where(p => p.Value.MeaningRaw == (int)ColumnImportInfo.Meanings.NotImported &&
                p.Value.ShowInPreview).Select(s => MuLiDelimitedConfig.GetNumberFromExcelColumn(s.Key)).ToList();
        }

        public string[] GetInPlaceTranslationColumnHeaders()
        {
            return this.columnMeanings.Where(m => m.Value.MeaningRaw == ColumnMeaningValues.InPlaceTranslation).Select(m => m.Key).ToArray();
        }

        public string[] GetInPlaceTranslationColumnHeadersForConfig(string excludedHeader)
        {
            // Leaves out one column, so an in-place column can list the others.
            return GetInPlaceTranslationColumnHeaders().Where(h => h != excludedHeader).ToArray();
        }

        public string[] GetTranslationColumnHeaders()
        {
            return this.columnMeanings.Where(m => m.Value.MeaningRaw == (int)ColumnImportInfo.Meanings.Translation).Select(m => m.Key).ToArray();
        }

        public string[] GetAllTargetColumns(string sourceColumn)
        {
            return this.columnMeanings.Where(c => c.Value.MeaningRaw == (int)ColumnImportInfo.Meanings.Translation &&
                c.Value.ForColumn == sourceColumn).Select(c => c.Key).ToArray();
        }


        public string[] GetLengthLimitColumns(string targetColumn)
        {
            // The first filter keeps length-limit entries; the second keeps those that
            // doesLengthLimitApplyToColumn accepts for targetColumn.
            return this.columnMeanings.
                Where(columnImportInfo => columnImportInfo.Value.MeaningRaw == (ColumnMeaningValues.LengthLimit)).
                Where(columnImportInfo => doesLengthLimitApplyToColumn(targetColumn, columnImportInfo.Value)).
                Select(columnImportInfo => columnImportInfo.Key).
                ToArray();
        }

        public string[] GetLengthLimitColumnsForPreview(string sourceColumn, string language)
        {
            // Finds the translation of sourceColumn in the requested language; SingleOrDefault
            // throws if two such translations exist.
            var languageSpecificTargetColumn = this.columnMeanings.SingleOrDefault(
                c => c.Value.MeaningRaw == (int)ColumnImportInfo.Meanings.Translation &&
                c.Value.ForColumn == sourceColumn && c.Value.LanguageCode == language);

            // A default KeyValuePair has a null Key, which means no such translation exists, so no
            // limits are returned.
            if (languageSpecificTargetColumn.Key == null)
            {
                return new string[0];
            }

            return GetLengthLimitColumnsForPreview(languageSpecificTargetColumn.Key);
        }

        public string[] GetLengthLimitColumnsForPreview(string targetColumn)
        {
            // Of the limits that apply, keeps those marked ShowInPreview.
            return this.GetLengthLimitColumns(targetColumn).Where(h => this.columnMeanings[h].ShowInPreview).ToArray();
        }

        private bool doesLengthLimitApplyToColumn(string columnHeader, ColumnImportInfo lengthLimitColumnImportInfo)
        {
            // A limit bound directly to the column applies; otherwise, when the column is a
            // translation, a limit on its source applies as well. So a limit on source B covers
            // every translation whose ForColumn is B.
            if (lengthLimitColumnImportInfo.ForColumn == columnHeader)
            {
                return true;
            }

            // Throws KeyNotFoundException if columnHeader is not mapped and the direct match above
            // failed.
            ColumnImportInfo columnHeaderInfo = this.columnMeanings[columnHeader];
            return columnHeaderInfo.MeaningRaw == (int)ColumnImportInfo.Meanings.Translation &&
                lengthLimitColumnImportInfo.ForColumn == columnHeaderInfo.ForColumn;
        }

        public void CreatePreviewInfo(string currentLang)
        {
            // Replaces any earlier preview info, so it must run again after the mapping changes.
            this.PreviewInfo = new Dictionary<string, SheetInfoForPreview>();
            string[] sourceColumns = this.GetSourceColumnHeaders();
            string[] inPlaceColumns = this.GetInPlaceTranslationColumnHeaders();

            var allSourceColumns = sourceColumns.Concat(inPlaceColumns);
            // Entries are built in column-number order.
            var allSourceColumnsOrderedByNumber = allSourceColumns.OrderBy(s => MuLiDelimitedConfig.GetNumberFromExcelColumn(s));
            foreach (var columnHeader in allSourceColumnsOrderedByNumber)
            {
                PreviewInfo.Add(columnHeader, new SheetInfoForPreview(this, columnHeader, currentLang));
            }
        }

        public virtual bool HasDefinition(string column)
        {
            return this.columnMeanings.ContainsKey(column);
        }

        public SheetMappingInfo Clone()
        {
            // Entries are copied before Headers is assigned, so the header count check sees the
            // full mapping; the headers array itself is shared, not copied.
            var clone = new SheetMappingInfo();
            foreach (var item in this.columnMeanings)
            {
                clone.columnMeanings.Add(item.Key, item.Value.Clone());
            }
            clone.Headers = Headers;
            return clone;
        }

        object ICloneable.Clone() { return Clone(); }

        public void PruneAfterImport()
        {
            // Keys are copied to a list first because removing from a Dictionary while enumerating
            // it throws.
            foreach (var key in this.columnMeanings.Keys.ToList())    
            {
                var ci = columnMeanings[key];
                if (!MeaningHelper.IsNeededForExport(ci.MeaningRaw)) columnMeanings.Remove(key);
            }
        }

        internal class ColumnComparer : IComparer<string>
        {
            public int Compare(string c1, string c2)
            {
                if (null != c1 && null != c2)
                {
                    // Non-null keys compare by column number, so the order follows sheet position.
                    return MuLiDelimitedConfig.GetNumberFromExcelColumn(c1).CompareTo(MuLiDelimitedConfig.GetNumberFromExcelColumn(c2));
                }
                else if (null != c1)
                {
                    return c1.CompareTo(null);
                }
                else if (null != c2)
                {
                    return c2.CompareTo(null);
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
