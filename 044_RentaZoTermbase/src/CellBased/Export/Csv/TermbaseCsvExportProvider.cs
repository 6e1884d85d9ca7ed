/*
 * Writes cell-based termbase data as delimited text to the settings' writer. Configure must run
 * first. Each later call is checked for order by the state manager. Cells in a row are separated
 * by the delimiter, each value is escaped, and rows end with a line break.
 */
using RentaZo.Termbase.Common.CellBased;
using System;

namespace RentaZo.Termbase.CellBased.Export.Csv
{
	public class TermbaseCsvExportProvider : ICellBasedTBExportProvider, IDisposable
	{
		private readonly CellBasedStateManager stateManager = new CellBasedStateManager();

		private TermbaseCsvExportSettings exportSettings;

		/// <summary>
		/// This is never reset, so it records whether any header cell has been written at all.
		/// </summary>
		private bool headerHasBeenWritten;

		private bool contentRowHasBeenWritten;

		public string DialogTextKey => "CSV";

		public bool UseEncoding => true;

		public void Configure(CellBasedTBProviderSettings settings)
		{
			stateManager.CheckConfigure();
			exportSettings = (TermbaseCsvExportSettings)settings;
		}

		public void EndContentRow()
		{
			stateManager.CheckEndContentRow();
			exportSettings.WriterToUse.WriteLine();
			// Cleared so that the first cell of the next row gets no leading delimiter.
			contentRowHasBeenWritten = false;
		}

		public void EndFile()
		{
			stateManager.CheckEndFile();
			// The writer is only flushed, not closed; Dispose does not close it either.
			exportSettings.WriterToUse.Flush();
		}

		public void EndHeaderRow()
		{
			stateManager.CheckEndHeaderRow();
			// If no header cells were written, no empty line is written.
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
			exportSettings.WriterToUse.Write(CsvEscaper.EscapeValue(value, exportSettings.Delimiter));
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
			exportSettings.WriterToUse.Write(CsvEscaper.EscapeValue(value, exportSettings.Delimiter));
			headerHasBeenWritten = true;
		}

		public void Dispose()
		{
		}
	}
}
