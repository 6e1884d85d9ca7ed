/*
 * Declares a disposable export sink that takes a termbase as cells: header cells closed by
 * EndHeaderRow, content cells closed by EndContentRow, then EndFile.
 */
using System;

namespace RentaZo.Termbase.Common.CellBased;

public interface ICellBasedTBExportProvider : IDisposable
{
	string DialogTextKey { get; }
	bool UseEncoding { get; }

	/// <summary>
	/// Configure takes the provider settings; DialogTextKey and UseEncoding are read-only, so a
	/// caller can only inspect them.
	/// </summary>
	void Configure(CellBasedTBProviderSettings settings);
	void WriteHeaderCell(string value);
	void EndHeaderRow();
	void WriteContentCell(string value);
	/// <summary>
	/// This overload takes a CellContent value instead of plain text, for cells that need more than
	/// a string.
	/// </summary>
	void WriteContentCell(CellContent content);
	void EndContentRow();
	void EndFile();
}
