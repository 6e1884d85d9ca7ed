/*
 * Writes a termbase export as delimited text through the writer in the settings. Each cell is
 * escaped by CSVEscaper, and the delimiter is written before every cell except the first of a row.
 * Row ends write a line break. Every call is first checked by CellBasedStateManager, so Configure
 * must come before any cell is written.
 */
using RentaZo.Termbase.Common.CellBased;
using RentaZo.Termbase.CellBased.Export;

namespace RentaZo.Termbase.CellBased.CSV
{
	public class CSVTBExportProvider : ICellBasedTBExportProvider
	{
		private CSVTBExportSettings exportSettings;

		/// <summary>
		/// Set by the first header cell and never cleared, so only header cells after the first get
		/// a leading delimiter.
		/// </summary>
		private bool headerHasBeenWritten;

		/// <summary>
		/// True once the current content row has a cell, and cleared at each row end so the next
		/// row starts without a delimiter.
		/// </summary>
		private bool contentRowHasBeenWritten;

		private readonly CellBasedStateManager stateManager = new CellBasedStateManager();

		public string DialogTextKey
		{
			get
			{
				return "CSV";
			}
		}

		public bool UseEncoding
		{
			get
			{
				return true;
			}
		}

		public void Configure(CellBasedTBProviderSettings settings)
		{
			stateManager.CheckConfigure();
			exportSettings = (CSVTBExportSettings)settings;
		}

		public void EndContentRow()
		{
			stateManager.CheckEndContentRow();
			exportSettings.WriterToUse.WriteLine();
			contentRowHasBeenWritten = false;
		}

		public void EndFile()
		{
			stateManager.CheckEndFile();
			exportSettings.WriterToUse.Flush();
		}

		public void EndHeaderRow()
		{
			stateManager.CheckEndHeaderRow();
			// A header row with no cells writes no line break, so the file then starts directly
			// with content.
			if (headerHasBeenWritten)
			{
				exportSettings.WriterToUse.WriteLine();
			}
		}

		public void WriteContentCell(string value)
		{
			stateManager.CheckWriteContentCell();
			if (contentRowHasBeenWritten)
			{
				exportSettings.WriterToUse.Write(exportSettings.Delimiter);
			}
			exportSettings.WriterToUse.Write(CSVEscaper.EscapeValue(value, exportSettings.Delimiter));
			contentRowHasBeenWritten = true;
		}

		public void WriteContentCell(CellContent content)
		{
			WriteContentCell(content.Content);
		}

		public void WriteHeaderCell(string value)
		{
			stateManager.CheckWriteHeaderCell();
			if (headerHasBeenWritten)
			{
				exportSettings.WriterToUse.Write(exportSettings.Delimiter);
			}
			exportSettings.WriterToUse.Write(CSVEscaper.EscapeValue(value, exportSettings.Delimiter));
			headerHasBeenWritten = true;
		}

		public void Dispose()
		{
		}
	}
}
