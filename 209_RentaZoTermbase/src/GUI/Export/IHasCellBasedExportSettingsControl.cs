namespace RentaZo.Termbase.GUI.Export;

using RentaZo.Termbase.Common;

/// <summary>
/// (In no part; written from its implementers.) An export settings page built around a CellBasedExportSettingsControl:
/// CSVExportSettingsControl and XLSXExportSettingsControl. TBExportSettingsForm sets up, loads and finishes both pages
/// through these same members.
/// </summary>
public interface IHasCellBasedExportSettingsControl
{
    /// <summary>The entry options (the field tree) the page shows and edits.</summary>
    CSVExportEntryOptions EntryOptions { get; set; }

    void Init(TBGlobalInfo tbInfo, ITBExportHandler handler, CSVExportConfiguration configuration, bool needPreview);

    void FinishGUI();

    /// <summary>Writes the page's edited entry options back into the export configuration.</summary>
    void FinalizeEntryOptions();
}
