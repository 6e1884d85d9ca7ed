using System;
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiDelimited
{
    /// <summary>
    /// The step that turns a sheet's rows into translatable sections, one per cell the skeleton holds a target placeholder
    /// for (CsvImport.CreateSkeletonFile), in the same row-major order, so the export fills the placeholders from the
    /// sections one by one: a translation column of the selected target language whose source cell has text (its source
    /// the source cell, its target the cell's own text as the target import mode says), and an in-place translation cell
    /// with text. The row's context, comment and length limit columns go into the section's meta. Part labels keep
    /// counting across calls on the same instance.
    /// </summary>
    internal class SectionCreator
    {
        private readonly MuLiDelimitedConfig config;
        private readonly WorkBookCellInfoCache cache;
        private int partLabel = 1;

        /// <summary>The whitespace kept between a section's parts, by section index; the aggregate skeleton info saves it.</summary>
        public Dictionary<int, List<SegmentPartBreaker>> SegmentPartBreakers { get; } = new Dictionary<int, List<SegmentPartBreaker>>();

        /// <summary>
        /// The sheet's cell cache (null for a delimited text file). Progress goes to the listener each call is given; a cell's
        /// text is kept whole (its line breaks too), so whether breaking whitespace may be emitted changes nothing here.
        /// </summary>
        public SectionCreator(MuLiDelimitedConfig config, WorkBookCellInfoCache cache, IProgressContext progress, bool canEmitBreakingWS)
        {
            this.config = config;
            this.cache = cache;
        }

        /// <summary>
        /// The sections of the rows (the header row, when the configuration has one, left out); a sheet of a workbook is
        /// named with its cache, a delimited text file has one mapping and no sheet name.
        /// </summary>
        public ParagraphBasedImportResult CreateSectionsFromRows(List<string[]> rows, IProgressContext progressListener,
            Dictionary<string, ExITagPreviewInfo> exITagPreviewInfos, string sheetName)
        {
            int sheetIndex = cache != null && sheetName != null ? cache.SheetIndex(sheetName, !config.IsExcel || config.ExcelConfig.ImportHiddenSheets) : 0;
            SheetMappingInfo mapping = config.ColMappings[sheetIndex];
            var sections = new List<TranslatableSection>();
            int first = config.FirstRowContainsColumnNames ? 1 : 0;
            for (int rowIndex = first; rowIndex < rows.Count; rowIndex++)
            {
                string[] row = rows[rowIndex];
                for (int fieldIndex = 0; fieldIndex < row.Length; fieldIndex++)
                {
                    string column = MuLiDelimitedConfig.GetExcelColumnLetter(fieldIndex);
                    if (!mapping.HasDefinition(column))
                        continue;
                    ColumnImportInfo info = mapping[column];
                    if (cache != null && cache.IsCellIgnored(sheetName, rowIndex, fieldIndex))
                        continue;
                    string sourceColumn;
                    string sourceText;
                    string targetText = null;
                    if (info.MeaningRaw == ColumnMeaningValues.Translation && info.LanguageCode == config.SelectedTargetLanguage)
                    {
                        sourceColumn = info.ForColumn;
                        int sourceIndex = MuLiDelimitedConfig.GetNumberFromExcelColumn(sourceColumn);
                        sourceText = cellText(row[sourceIndex]);
                        if (sourceText.All(CharType.IsWhiteSpace)
                            || CsvImport.IgnoreBasedOnCondition(cache, sourceColumn, sheetName, sheetIndex, rowIndex, config, row))
                            continue;
                        if (config.TrgImportMode != TargetImportModes.DoNotImport)
                            targetText = cellText(row[fieldIndex]);
                    }
                    else if (info.MeaningRaw == ColumnMeaningValues.InPlaceTranslation)
                    {
                        sourceColumn = column;
                        sourceText = cellText(row[fieldIndex]);
                        if (string.IsNullOrWhiteSpace(sourceText)
                            || CsvImport.IgnoreBasedOnCondition(cache, column, sheetName, sheetIndex, rowIndex, config, row))
                            continue;
                    }
                    else
                        continue;
                    sections.Add(createSection(mapping, row, column, sourceColumn, sourceText, targetText));
                }
                if (progressListener != null && rows.Count > 0)
                    progressListener.CurrentProgress = 75 + 24 * (rowIndex + 1) / rows.Count;
            }
            return new ParagraphBasedImportResult { Sections = sections, ConfigAfterImport = config };
        }

        private TranslatableSection createSection(SheetMappingInfo mapping, string[] row, string targetColumn, string sourceColumn,
            string sourceText, string targetText)
        {
            SectionText target = string.IsNullOrEmpty(targetText) ? null : SectionTextHelper.RawFromString(targetText);
            var section = new TranslatableSection(SectionTextHelper.RawFromString(sourceText), target, segmentationMode(target != null),
                SectionSplitJoinMode.EverythingGoes, false);
            SectionMeta meta = section.CreateNewMeta(false, -1, -1, SectionSegmentationMode.Default, SectionSplitJoinMode.Default);
            string context = string.Join(" ", mapping.GetContextColumnHeaders().Select(c => cellText(row[MuLiDelimitedConfig.GetNumberFromExcelColumn(c)]))
                .Where(t => t.Length > 0));
            if (context.Length > 0)
                meta.Context = context;
            foreach (string commentColumn in mapping.GetCommentColumnHeaders(sourceColumn))
            {
                string comment = cellText(row[MuLiDelimitedConfig.GetNumberFromExcelColumn(commentColumn)]);
                if (comment.Length > 0)
                    meta.AddComment(new Comment(comment, RentaZoResourceManager.Instance.GetString("DocConverters.Multilingual delimited text filter"),
                        new TimeStamp(DateTime.Now.ToUniversalTime()), 0, CommentOrigin.SourceFile, CommentAppliesTo.Row), true, null);
            }
            foreach (string limitColumn in mapping.GetLengthLimitColumns(targetColumn))
            {
                if (LengthLimitHelper.TryParse(cellText(row[MuLiDelimitedConfig.GetNumberFromExcelColumn(limitColumn)]), CellType.String, out uint limit) && limit > 0)
                {
                    meta.MaxLength = (int)limit;
                    break;
                }
            }
            if (target != null)
                setTranslationState(meta);
            meta.PartLabels.Add(partLabel++);
            return section;
        }

        private SectionSegmentationMode segmentationMode(bool hasTarget)
        {
            switch (config.SegmentationMode)
            {
                case MuliDelimitedSegmentationModes.IfThereIsNoTarget:
                    return hasTarget ? SectionSegmentationMode.NoSegmentation : SectionSegmentationMode.SegmentSource;
                case MuliDelimitedSegmentationModes.WheneverSameNumberOfSegments:
                    return SectionSegmentationMode.SegmentSource;
                default:
                    return SectionSegmentationMode.NoSegmentation;
            }
        }

        /// <summary>The imported translation's state by the target import mode (TargetImportModes' codes).</summary>
        private void setTranslationState(SectionMeta meta)
        {
            switch (config.TrgImportMode)
            {
                case TargetImportModes.Edited:
                    meta.TranslationState = 2000;
                    break;
                case TargetImportModes.ConfirmedAndLocked:
                    meta.TranslationState = 3000;
                    meta.Locked = true;
                    break;
                case TargetImportModes.ConfirmedByTranslator:
                    meta.TranslationState = 3000;
                    break;
                case TargetImportModes.ConfirmedByReviewer1:
                    meta.TranslationState = 3200;
                    break;
                case TargetImportModes.ConfirmedByReviewer2:
                    meta.TranslationState = 5000;
                    break;
            }
        }

        /// <summary>A field's text: its enclosing quotes taken off, a line break as the file has it.</summary>
        private static string cellText(string field) => CsvImport.HandleQuotes(field ?? string.Empty, true);
    }
}
