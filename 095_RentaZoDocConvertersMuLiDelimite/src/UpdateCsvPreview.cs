/*
 * Fills a WinForms ListView with a preview of delimited text. Each preview line is split by the
 * configured separator, each field is passed through quote handling, and each row becomes one list
 * item. Columns are created from the first row before any item is added.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.DocConverters.MuLiDelimited;

namespace RentaZo.DocConverters.MuLiDelimited.UI;

public static class UpdateCsvPreview
{
	public static void UpdatePreviewListView(CsvConfigOptions csvConfig, ListView view, bool firstRowContainsColumnNames)
	{
		// Items and columns are cleared before the empty check, so an empty preview leaves the
		// view blank instead of showing stale rows.
		view.Items.Clear();
		view.Columns.Clear();
		List<string> list = new List<string>();
		if (csvConfig.PreviewLines == null || csvConfig.PreviewLines.Count <= 0)
		{
			return;
		}
		// Only the first row sets the column count; later rows with more or fewer fields still get
		// one subitem per field.
		string[] array = csvConfig.SplitPreviewRowBySeparator(0);
		list.AddRange(array);
		CreateHeaders(view, list.Count);
		view.Items.Add(CreateItem(array));
		for (int i = 1; i < csvConfig.PreviewLines.Count; i++)
		{
			view.Items.Add(CreateItem(i, csvConfig));
		}
	}

	private static void CreateHeaders(ListView view, int count)
	{
		for (int i = 0; i < count; i++)
		{
			view.Columns.Add(MuLiDelimitedConfig.GetExcelColumnLetter(i));
		}
	}

	private static ListViewItem CreateItem(int index, CsvConfigOptions csvConfig)
	{
		return CreateItem(csvConfig.SplitPreviewRowBySeparator(index));
	}

	private static ListViewItem CreateItem(string[] row)
	{
		// Quote handling is told to suppress exceptions, so a badly quoted field does not stop the
		// preview; the row needs at least one element.
		ListViewItem listViewItem = new ListViewItem(CsvImport.HandleQuotes(row[0], suppressExceptions: true));
		for (int i = 1; i < row.Length; i++)
		{
			listViewItem.SubItems.Add(CsvImport.HandleQuotes(row[i], suppressExceptions: true));
		}
		return listViewItem;
	}
}
