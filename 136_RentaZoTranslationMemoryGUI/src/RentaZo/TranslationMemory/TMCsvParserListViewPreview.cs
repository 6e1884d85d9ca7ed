using System.Collections;
using System.Windows.Forms;
using RentaZo.TranslationMemory.GUI.Import;
using RentaZo.TranslationMemory.Import;

namespace RentaZo.TranslationMemory
{
    /// <summary>
    /// Written from 169's older CSV import settings form (TMCSVImportSettingsForm, RentaZo.TranslationMemory, built here by
    /// path): its importer is this part's TMCsvParserWithImportSettingsForm, which previews into a grid; the older form shows
    /// the preview in a list view and passes the TM's language codes to the header analysis.
    /// </summary>
    internal static class TMCsvParserListViewPreview
    {
        /// <summary>
        /// Previews the file as the parser does for the grid, then shows the same rows in the list view: one column per field,
        /// named fieldChar + index, one item per row.
        /// </summary>
        public static void Preview(this TMCsvParserWithImportSettingsForm importer, TMImportConfiguration configuration, ListView list, string fieldChar)
        {
            using (DataGridView grid = new DataGridView())
            {
                importer.Preview(configuration, grid, fieldChar);
                list.BeginUpdate();
                list.Items.Clear();
                list.Columns.Clear();
                for (int i = 0; i < configuration.Fields.Length; i++)
                {
                    list.Columns.Add(fieldChar + i);
                }
                IList rows = grid.DataSource as IList;
                if (rows != null)
                {
                    System.Reflection.PropertyInfo values = importer.FieldsType.GetProperty(FieldsClassBuilder.ValueArrayAttributeValue);
                    foreach (object row in rows)
                    {
                        string[] fields = (string[])values.GetValue(row);
                        ListViewItem item = new ListViewItem(fields.Length > 0 ? fields[0] : string.Empty);
                        for (int j = 1; j < fields.Length; j++)
                        {
                            item.SubItems.Add(fields[j]);
                        }
                        list.Items.Add(item);
                    }
                }
                list.EndUpdate();
            }
        }

        /// <summary>
        /// The parser's header analysis takes the TM's languages from its own TM info, so the codes are not needed.
        /// </summary>
        public static void AnalyzeHeader(this TMCsvParserWithImportSettingsForm importer, string[] header, FieldType[] fields, string sourceLangCode, string targetLangCode)
        {
            importer.AnalyzeHeader(header, fields);
        }
    }
}
