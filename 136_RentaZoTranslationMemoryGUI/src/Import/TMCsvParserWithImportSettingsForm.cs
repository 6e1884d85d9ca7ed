using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory.GUI.Import;

/// <summary>
/// (In no part; written from its callers: TMImportExecuter, TMCSVImportSettingsForm and the batch wizard's CSV item.)
/// A CSV/TSV parser whose import settings (encoding, delimiter, columns, defaults) the user sets in TMCSVImportSettingsForm.
/// The settings form edits this parser's Configuration in place.
/// </summary>
public class TMCsvParserWithImportSettingsForm : TMCsvParser
{
    public TMCsvParserWithImportSettingsForm(TMGlobalInfo info, string file, string defaultAuthor)
        : base(info, file, defaultAuthor)
    {
        // The settings form reads the default configuration when it is built, which the batch wizard does before any Init.
        base.Init();
    }

    /// <summary>How many rows of the file the settings form's preview shows (its first row may be the header).</summary>
    private const int previewRowCount = 10;

    /// <summary>The row class of the last preview (FieldsClassBuilder), which the settings form reads through reflection.</summary>
    public Type FieldsType { get; private set; }

    /// <summary>The type of the last preview's row list (a BindingList of FieldsType), the grid's data source.</summary>
    public Type BindingListType { get; private set; }

    /// <summary>
    /// Reads the first rows of the file as the given settings (encoding, delimiter) split them into the preview grid: a
    /// column per field, named fieldChar + index, as many as the widest row has. configuration.Fields gets one field per
    /// column, not imported until the header analysis or the user gives it a kind. The parser's own configuration is left
    /// alone.
    /// </summary>
    public void Preview(TMImportConfiguration configuration, DataGridView grid, string fieldChar)
    {
        var reader = new TMCsvParserWithImportSettingsForm(info, sourceFile, defaultAuthor) { Configuration = configuration };
        List<List<string>> rows = reader.readRows(previewRowCount);

        int fieldCount = 0;
        foreach (List<string> row in rows)
        {
            fieldCount = Math.Max(fieldCount, row.Count);
        }

        configuration.Fields = new FieldType[fieldCount];
        for (int i = 0; i < fieldCount; i++)
        {
            configuration.Fields[i] = new FieldType { ColumnIdx = i, Type = ImportType.DoNotImport };
        }

        FieldsType = FieldsClassBuilder.GetFieldsType(fieldCount);
        BindingListType = typeof(System.ComponentModel.BindingList<>).MakeGenericType(FieldsType);
        var list = (System.Collections.IList)System.Activator.CreateInstance(BindingListType);
        foreach (List<string> row in rows)
        {
            list.Add(FieldsClassBuilder.CreateRow(FieldsType, fieldCount, row));
        }

        grid.AutoGenerateColumns = true;
        grid.DataSource = list;
        for (int i = 0; i < grid.Columns.Count; i++)
        {
            grid.Columns[i].Name = fieldChar + i;
        }
    }

    /// <summary>The fields of up to rowCount lines of the file, as this parser's configuration splits them.</summary>
    private List<List<string>> readRows(int rowCount)
    {
        var rows = new List<List<string>>();
        // A preview cell holds at most 65535 characters.
        maxChars = 65535;
        using (System.IO.TextReader br = this.sr = new System.IO.StreamReader(sourceFile, Configuration.Encoding))
        {
            for (int i = 0; i < rowCount && this.peek() >= 0; i++)
            {
                var row = new List<string>();
                do
                {
                    row.Add(nextTerm());
                }
                while (closingChar != '\n');
                rows.Add(row);
            }
        }
        return rows;
    }

    /// <summary>
    /// Shows the settings form over the default configuration; false (no import) when the user cancels it.
    /// </summary>
    public override bool Init()
    {
        base.Init();
        using (var form = new TMCSVImportSettingsForm(info.LanguagePair.Source.DisplayName, info.LanguagePair.Target.DisplayName, this))
        {
            return form.ShowDialog() == DialogResult.OK;
        }
    }
}
