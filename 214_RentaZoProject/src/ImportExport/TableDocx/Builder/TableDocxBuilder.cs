using System;
using System.Collections.Generic;
using System.Linq;
using Aspose.Words;
using Aspose.Words.Settings;
using Aspose.Words.Tables;
using RentaZo.CoreStructures;
using RentaZo.Project.ImportExport.TableDocx.Abstractions;
using RentaZo.Project.ImportExport.TableDocx.Abstractions.Docx;
using RentaZo.Translation;
using RentaZo.Common;

namespace RentaZo.Project.ImportExport.TableDocx.Builder;

/// <summary>
/// This object uses the <see cref="IDocumentBuilder"/> object to build up the content of the exported docx document.
/// </summary>
internal class TableDocxBuilder : ITableDocxBuilder
{
    private readonly IDocumentBuilder docxBuilder;
    private readonly ILocalizationManager locaManager;
    private readonly ITranslationRowCellFactory translationRowCellFactory;

    public TableDocxBuilder(IDocumentBuilder docxBuilder, ILocalizationManager locaManager, ITranslationRowCellFactory translationRowCellFactory)
    {
        this.docxBuilder = docxBuilder;
        this.locaManager = locaManager;
        this.translationRowCellFactory = translationRowCellFactory;
    }

    /// <summary>
    /// The high-level method of building the Translation Table Docx document.
    /// </summary>
    /// <param name="builder">The <see cref="ITableDocxBuilder"/> object with which we access the Docx API.</param>
    /// <param name="documents">The list of documents to export.</param>
    /// <param name="options"></param>
    public static void Build(ITableDocxBuilder builder, IEnumerable<IReadOnlyDocumentCore> documents, TableDocxBuilderOptions options, IProgressContext progressContext)
    {
        // The total counts every row, locked ones included, because the loop below advances
        // progress for skipped rows too, so the bar always reaches its maximum.
        progressContext.MaxProgress = documents.Sum(doc => doc.Rows.Count);

        builder.SetupCustomProperties(options);

        // The source language is added so that its paragraph style is also created; Distinct keeps
        // duplicate target languages from creating the same style twice.
        var languages = documents.Select(doc => doc.TargetLangCode).Concat(new[] { options.SourceLangCode }).Distinct().ToArray();

        builder.SetupDefaults(languages);

        // Create a table for each document
        foreach (var translationDocument in documents)
        {
            var columnDefinitions = builder.CreateColumnDefinitions(options, translationDocument.TargetLangCode);

            builder.StartTable(translationDocument.BirthId, translationDocument.TargetLangCode);

            builder.BuildTitleHeader(options, translationDocument, columnDefinitions.Count);

            builder.BuildColumnHeaders(columnDefinitions);

            // Row numbers start at 1 and advance for skipped locked rows as well, so a shown
            // number always matches the row's position in the document.
            int rowIdx = 1;
            foreach(var translationRow in translationDocument.Rows)
            {
                var translationRowContext = new TranslationRowContext(
                    RowIdx: rowIdx++,
                    SourceLangCode: options.SourceLangCode,
                    TargetLangCode: translationDocument.TargetLangCode
                );
                // Locked rows are left out unless ExportLockedSegments is set.
                if ((!translationRow.Decoration.Locked) || options.ExportLockedSegments)
                {
                    builder.BuildTranslationRow(columnDefinitions, translationRowContext, translationRow);
                }
                progressContext.CurrentProgress++;
            }

            builder.EndTable();
        }

        // Every document is written into the one file at FilePath.
        builder.Save(options.FilePath);
    }

    public void Save(string filePath)
    {
        // specify that we wish to optimise the document for Word 2010 when saving it
        docxBuilder.Document.OptimizeFor(MsWordVersion.Word2010);
        docxBuilder.Document.Save(filePath);
    }

    public void StartTable(Guid documentBirthId, string targetLangCode)
    {
        // This push is undone by the pop in EndTable, so font changes made inside a table do not
        // leak into the text that follows it.
        docxBuilder.PushFont();
        docxBuilder.Table.StartTableNoAutoFit("TableDocxTableTitle", $"{documentBirthId}");
    }

    public void EndTable()
    {
        docxBuilder.Table.EndTable();
        docxBuilder.PopFont();

        // Add some whitespace to the end of the table.
        // Without this, there would be no space between the table and the next paragraph.
        docxBuilder.Write("\n");
    }

    public void SetupCustomProperties(TableDocxBuilderOptions options)
    {
        // These properties record which optional columns exist, so the column layout of the file
        // can be told without reading the tables.
        docxBuilder.Document.AddProperty("rentaZoVersion", options.CurrentVersion.ToString());
        docxBuilder.Document.AddProperty("HasTwoTargetColumn", options.ExportTwoTargetColumns);
        docxBuilder.Document.AddProperty("HasCommentColumn", options.ExportComments);
        docxBuilder.Document.AddProperty("HasStatusColumn", options.ExportSegmentStatus);
    }

    public void SetupDefaults(IReadOnlyCollection<string> langCodes)
    {
        // Setup the page format
        docxBuilder.Page.PaperSize = PaperSize.A4;
        docxBuilder.Page.Orientation = Orientation.Landscape;
        docxBuilder.Page.Margins = Margins.Narrow;

        // Set the default font that document will use
        var defaultFontName = "Tahoma";
        var defaultFontSize = 10;
        docxBuilder.Document.DefaultFont.Name = defaultFontName;
        docxBuilder.Document.DefaultFont.Size = defaultFontSize;
        // The Bi values are set as well so that right-to-left text also uses the default font and
        // size.
        docxBuilder.Document.DefaultFont.NameBi = defaultFontName;
        docxBuilder.Document.DefaultFont.SizeBi = defaultFontSize;

        // internal tags styles
        var tagStyle = docxBuilder.Document.CreateCharacterStyle(TableDocxStyles.InternalTagStyleName);
        tagStyle.Font.Color = TableDocxColors.InternalTagStyle;

        // Create paragraph styles for each language in the document
        // The translation import procedure relies on the existence of these culture specific styles, since the language
        // of a paragraph is defined by the language of their style.
        foreach (var langCode in langCodes)
        {
            var style = docxBuilder.Document.CreateParagraphStyle(TableDocxStyles.ParagraphStyleName(langCode));
            var localeId = locaManager.GetLocaleId(langCode);
            if (localeId.HasValue)
            {
                style.Font.LocaleId = localeId.Value;
                style.Font.LocaleIdBi = localeId.Value;
                style.Font.LocaleIdFarEast = localeId.Value;
            }

            var isRtl = locaManager.IsRtlLanguage(langCode);
            if (isRtl)
            {
                style.ParagraphFormat.Bidi = true;
            }
        }
    }

    public IReadOnlyCollection<ColumnDefinition> CreateColumnDefinitions(TableDocxBuilderOptions options, string targetLangCode)
    {
        // The capacity covers the three fixed columns; optional columns grow the list past it.
        var columnDefinitions = new List<ColumnDefinition>(capacity: 3)
        {
            new ColumnDefinition(locaManager.GetString("Project.TableDocx.Docx.ColumnSegmentID"),
                Width: TableDocxDimensions.IdColumnWidth,
                CellBuilder: translationRowCellFactory.Id()
            ),
            new ColumnDefinition(locaManager.GetLanguageString(options.SourceLangCode),
                Width: null, /* last column gets the remaining width */
                CellBuilder: translationRowCellFactory.SourceSegment()
            ),
            new ColumnDefinition(locaManager.GetLanguageString(targetLangCode),
                Width: null, /* last column gets the remaining width */
                CellBuilder: translationRowCellFactory.TargetSegment(isReadOnly: options.ExportTwoTargetColumns, leaveEmpty: false)
            ),
        };
        if (options.ExportTwoTargetColumns)
        {
            columnDefinitions.Add(new ColumnDefinition(locaManager.GetLanguageString(targetLangCode),
                Width: null, /* last column gets the remaining width */
                CellBuilder: translationRowCellFactory.TargetSegment(isReadOnly: false, leaveEmpty: options.LeaveSecondTargetColumnEmpty)
            ));
        }
        if (options.ExportComments)
        {
            columnDefinitions.Add(new ColumnDefinition(locaManager.GetString("Project.TableDocx.Docx.ColumnComment"),
                Width: TableDocxDimensions.CommentColumnWidth,
                CellBuilder: translationRowCellFactory.Comment()
            ));
        }
        if (options.ExportSegmentStatus)
        {
            columnDefinitions.Add(new ColumnDefinition(locaManager.GetString("Project.TableDocx.Docx.ColumnStatus"),
                Width: TableDocxDimensions.StatusColumnWidth,
                CellBuilder: translationRowCellFactory.Status()));
        }

        return columnDefinitions;
    }

    /// <summary>
    /// Builds the header of the page, printing information about the document.
    /// </summary>
    public void BuildTitleHeader(TableDocxBuilderOptions options, IReadOnlyDocumentCore translationDocument, int totalColumnCount)
    {
        docxBuilder.PushFont();
        docxBuilder.Font.NoProofing = true;

        //  -------------------------------------------------
        // |                         Title                   |
        //  -------------------------------------------------
        docxBuilder.Table.InsertCell();
        docxBuilder.Table.CellBackground = TableDocxColors.ReadOnlyCellBackgroundColor;
        var titleText = string.Join("\n", new[] {
            translationDocument.DocumentName,
            locaManager.GetString("Project.TableDocx.Docx.CautionText"),
            $"V{options.CurrentVersion} {translationDocument.BirthId}"
        });
        docxBuilder.Font.Formatting = Formatting.None with { Bold = true };
        docxBuilder.Paragraph.Alignment = ParagraphAlignment.Center;
        docxBuilder.Write(titleText);
        // The title cell spans all columns: one cell plus totalColumnCount - 1 merged cells, so
        // with 5 columns 4 cells are merged into it.
        docxBuilder.Table.InsertCellsMergeToPrevious(totalColumnCount - 1);
        docxBuilder.Table.EndRow();

        docxBuilder.PopFont();
    }

    /// <summary>
    /// Builds the column header row of the table from the column definitions.
    /// </summary>
    public void BuildColumnHeaders(IReadOnlyCollection<ColumnDefinition> columnDefinitions)
    {
        docxBuilder.PushFont();
        docxBuilder.Font.NoProofing = true;

        // This is computed once per header row; the widths set in this row define the widths of
        // the columns below it.
        var calculatedColumnWidth = CalculateVariableColumnWidth(columnDefinitions);
        docxBuilder.Font.Formatting = Formatting.None with { Bold = true };
        docxBuilder.Paragraph.Alignment = ParagraphAlignment.Left;
        foreach(var column in columnDefinitions)
        {
            docxBuilder.Table.InsertCell();
            // the last column gets the remaining width
            docxBuilder.Table.CellWidth = PreferredWidth.FromPoints(column.Width ?? calculatedColumnWidth);
            docxBuilder.Write(column.Header);
        }
        docxBuilder.Table.EndRow();
        // The width is reset so that cells in later rows do not inherit the last header's fixed
        // width.
        docxBuilder.Table.CellWidth = PreferredWidth.Auto;

        docxBuilder.PopFont();
    }

    /// <summary>
    /// Builds a row in the table based from the given segment list. That is, so each segment is a column in the row.
    /// </summary>
    /// <param name="columnDefinitions"></param>
    /// <param name="translationRow">The <see cref="TranslationRow"/> that will be exported.</param>
    public void BuildTranslationRow(IReadOnlyCollection<ColumnDefinition> columnDefinitions, TranslationRowContext rowContext, TranslationRow translationRow)
    {
        foreach(var column in columnDefinitions)
        {
            // Each cell has its own font push and pop, so formatting set by one cell builder does
            // not carry into the next cell.
            docxBuilder.PushFont();
            docxBuilder.Table.InsertCell();
            // The paragraph style is cleared so that a language style set by the previous cell
            // does not carry over; cell builders set their own style.
            docxBuilder.Paragraph.StyleName = null;
            column.CellBuilder.Build(rowContext, translationRow);
            docxBuilder.PopFont();
        }
        docxBuilder.Table.EndRow();
    }

    /// <summary>
    /// Calculates how much of a total width each column with a variable width should get, so that
    /// the total width of the table would fill the page.
    /// </summary>
    /// <param name="columnDefinitions"></param>
    private double CalculateVariableColumnWidth(IReadOnlyCollection<ColumnDefinition> columnDefinitions)
    {
        var hasColumnWithVariableWidth = columnDefinitions.Any(col => col.Width is null);
        if (!hasColumnWithVariableWidth)
        {
            // Returning 0 is harmless here because this value is only used for columns without a
            // fixed width.
            return 0;
        }
        // For example, an available width of 770 with fixed columns of 33 and 82 leaves 655; two
        // variable columns then get 327.5 each.
        var remainingWidth = docxBuilder.Page.AvailableWidth - columnDefinitions.Sum(col => col.Width ?? 0);
        var variableWidthColumnCount = columnDefinitions.Count(col => col.Width is null);
        return remainingWidth / variableWidthColumnCount;
    }
}
