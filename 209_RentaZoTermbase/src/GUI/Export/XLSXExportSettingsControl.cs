/*
 * Settings panel for XLSX termbase export that wraps the shared cell-based export settings control
 * with the format fixed to Xlsx. Init and InitAuto pass everything to the inner control and can
 * then cut the checked fields down to a small default set. A rows-added handler keeps the image
 * field unchecked and read-only.
 */
namespace RentaZo.Termbase.GUI.Export;

using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using RentaZo.Utils.Gui;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

public partial class XLSXExportSettingsControl : UserControl, IHasCellBasedExportSettingsControl
{
    /// <summary>
    /// Default checked fields, matched exactly against each field's ColumnHeader.
    /// </summary>
    private string[] checkedHeaders = new string[] { "Entry_ID", "Term_Example", "[Language]" };

    public CSVExportEntryOptions EntryOptions
    {
        get { return cellBasedExportSettingsControl.EntryOptions; }
        set { cellBasedExportSettingsControl.EntryOptions = value; }
    }

    public XLSXExportSettingsControl()
    {
        InitializeComponent();
        // In the designer, localization and the event hookup are skipped; they happen only at
        // runtime.
        if (Bridarix.Utils.DesignHelper.IsDesigning())
            return;

        ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);

        this.cellBasedExportSettingsControl.ExportFieldsRowsAdded += exportFieldsRowsAdded;
    }

    public void Init(TBGlobalInfo tbInfo, ITBExportHandler handler, CSVExportConfiguration configuration, bool needPreview)
    {
        this.cellBasedExportSettingsControl.Init(TermbaseExportFormat.Xlsx, tbInfo, handler, configuration, needPreview);
        // Always runs after the inner Init, so only the fields in checkedHeaders stay checked,
        // whatever the configuration had selected.
        checkRequiredFieldsOnly();
    }

    public void InitAuto(CSVExportConfiguration configuration, bool checkRequiredFields)
    {
        // Automated mode has no termbase or handler and always asks for a preview.
        this.cellBasedExportSettingsControl.Init(TermbaseExportFormat.Xlsx, null, null, configuration, true);
        this.cellBasedExportSettingsControl.PrepareAutomatedActionForm();

        if (checkRequiredFields)
        {
            checkRequiredFieldsOnly();
        }

        FinishGUI();
    }

    public void FinishGUI()
    {
        this.cellBasedExportSettingsControl.FinishGUI();
    }

    private void checkRequiredFieldsOnly()
    {
        // Every field is unchecked first, so anything not listed in checkedHeaders ends up
        // unchecked.
        this.cellBasedExportSettingsControl.UnCheckFields();
        this.cellBasedExportSettingsControl.CheckFields((element) => { return this.checkedHeaders.Contains(element.ColumnHeader); });
    }

    private void exportFieldsRowsAdded(IEnumerable<DataGridViewRow> rows)
    {
        // Only a row whose header cell is exactly "Entry_Image" is changed; if there is no such
        // row, nothing happens.
        var imageRow = rows.FirstOrDefault(r => r.Cells["colFieldHeader"].Value as string == "Entry_Image");
        if (imageRow == null) return;

        // The row is made read-only and its first cell is set to false, so the image field stays
        // unchecked; the tooltip gives the reason.
        imageRow.ReadOnly = true;
        imageRow.Cells[0].Value = false;
        imageRow.Cells[0].ToolTipText = RentaZoResourceManager.Instance.GetString("TB.ExportXLSX.ImageFieldTooltip");
    }

    public void FinalizeEntryOptions()
    {
        this.cellBasedExportSettingsControl.FinalizeEntryOptions();
    }
}
