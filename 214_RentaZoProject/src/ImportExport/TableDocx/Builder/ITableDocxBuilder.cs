/*
 * Builds a DOCX table of translation rows. It can set defaults for language codes and custom
 * properties from options, start and end a table for a document and target language, add title and
 * column headers and rows, and save to a file path. CreateColumnDefinitions returns the column
 * collection type that BuildColumnHeaders and BuildTranslationRow accept.
 */
using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;
using RentaZo.Translation;

namespace RentaZo.Project.ImportExport.TableDocx.Builder;

internal interface ITableDocxBuilder
{
    IReadOnlyCollection<ColumnDefinition> CreateColumnDefinitions(TableDocxBuilderOptions options, string targetLangCode);

    void BuildColumnHeaders(IReadOnlyCollection<ColumnDefinition> columnDefinitions);

    /// <summary>
    /// Gets the total column count as a plain number, apart from any column definitions.
    /// </summary>
    void BuildTitleHeader(
        TableDocxBuilderOptions options,
        IReadOnlyDocumentCore translationDocument,
        int totalColumnCount);

    void BuildTranslationRow(
        IReadOnlyCollection<ColumnDefinition> columnDefinitions,
        TranslationRowContext rowContext,
        TranslationRow translationRow);

    void Save(string filePath);

    void SetupCustomProperties(TableDocxBuilderOptions options);

    void SetupDefaults(IReadOnlyCollection<string> langCodes);

    void StartTable(Guid documentBirthId, string targetLangCode);

    void EndTable();
}
