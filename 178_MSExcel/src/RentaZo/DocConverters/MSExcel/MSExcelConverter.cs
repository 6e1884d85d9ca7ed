/*
 * Converts workbooks by handing the real work to an XLSXConverter. On import, the source is
 * resaved through Aspose.Cells as saved.xlsm in a new temporary subfolder, and the inner converter
 * opens that copy. On export, the inner converter writes exported.xlsm there, which is then
 * resaved to the target path. Character reads, tag filling, segment replacement and progress all
 * pass through to the inner converter, with ProgressN and MaxProgress mirrored from it.
 * OpenDocument or ExportDocument creates the temporary folder; ImportFinished, ExportDocument's
 * tail or CleanupAfterException deletes it.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XLSX;

namespace RentaZo.DocConverters.MSExcel;

public class MSExcelConverter : CharacterBasedConverterBase
{
    public const bool HasSpetialConfigForEmbeddedDocsConst = true;
    public const string ExtensionDescriptionConst = "Microsoft Excel Documents (*.xls, *.xlt, *.xlsb)";

    /// <summary>
    /// Built anew by each ConfigureXLSXConverter call and null until OpenDocument or ExportDocument
    /// runs, so GetNextChar, FillTag, ReplaceCurrentSegmentPartWithID and ImportFinished need one
    /// of those first.
    /// </summary>
    private XLSXConverter xlsxConverter;

    /// <summary>
    /// Subfolder under the path from TempPathHelper.GetTempPathC holding saved.xlsm or
    /// exported.xlsm for the current operation; each OpenDocument or ExportDocument replaces the
    /// reference with a new folder.
    /// </summary>
    protected IDirectoryInfo temporaryFolder;
    public object? sourceWorkbookCom;
    public object? sourceAppCom;

    protected MSExcelFilterConfiguration filterConfig = new MSExcelFilterConfiguration();

    public override bool HasSpetialConfigForEmbeddedDocs => true;

    public override string ExtensionDescriptionRaw => ExtensionDescriptionConst;

    public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
    {
        return config is MSExcelFilterConfiguration;
    }

    protected virtual bool IsExcelInteropAvailable()
    {
        return false;
    }


    /// <summary>
    /// True when the configuration asks for Aspose, when the extension contains xlsb, or when
    /// interop is unavailable. IsExcelInteropAvailable returns false here, so the result is true
    /// unless a subclass overrides it. The value only decides UseAsposeForPreview on the inner
    /// converter.
    /// </summary>
    protected bool useAsposeForConversion(string filePath)
    {
        return filterConfig.UseAsposeForConversions || Path.GetExtension(filePath).ToLower().Contains("xlsb") || !IsExcelInteropAvailable();
    }

    protected virtual void ResaveSourceToXlsm(string filePath, string savedXlsmPath)
    {
        // The Xlsm save format produces the OOXML workbook that the inner XLSXConverter then
        // opens.
        Aspose.Cells.OoxmlSaveOptions saveOptions = new Aspose.Cells.OoxmlSaveOptions(Aspose.Cells.SaveFormat.Xlsm);
        saveOptions.ExportCellName = true;
        CellsAsposeSingleThreadSaver.Save(filePath, savedXlsmPath, saveOptions, null);
    }

    protected virtual void ResaveExportedToTarget(string exportedXlsmPath, string targetPath)
    {
        CellsAsposeSingleThreadSaver.Save(exportedXlsmPath, targetPath, null, null);
    }

    protected virtual XLSXConverter CreateXLSXConverter()
    {
        return new XLSXConverter();
    }

    public override char GetNextChar()
    {
        // ProgressN is copied before the inner read, so it reflects progress up to the previous
        // character.
        this.ProgressN = xlsxConverter.ProgressN;
        return xlsxConverter.GetNextChar();
    }

    public override void CleanupAfterException()
    {
        // Both members may still be null when the failure happened before OpenDocument or
        // ExportDocument created them.
        if (xlsxConverter != null)
        {
            xlsxConverter.CleanupAfterException();
        }
        if (temporaryFolder != null)
        {
            temporaryFolder.Delete(recursive: true);
        }
    }

    public override void OpenDocument(string filePath, ImportTask importTask)
    {
        // Warns when the file has an xlsx or xlsm extension, which are not among the extensions
        // this converter lists.
        displayFormatWarningIfNeccesary(filePath);
        string tempPathC = TempPathHelper.GetTempPathC();
        temporaryFolder = base.FileSystem.DirectoryInfo.New(IOHelper.GetUniqueSubfolder(tempPathC, "msec"));
        temporaryFolder.Create();
        string savedXlsmPath = temporaryFolder.FullName + Path.DirectorySeparatorChar + "saved.xlsm";
        // The resave must come first because the inner converter opens saved.xlsm, not the source
        // file.
        ResaveSourceToXlsm(filePath, savedXlsmPath);
        // The original path is passed rather than saved.xlsm, so useAsposeForConversion sees the
        // real extension, for example .xlsb.
        ConfigureXLSXConverter(workingDirectory, workingFileName, filePath);
        xlsxConverter.OpenDocument(savedXlsmPath, importTask);
        // Progress limits are only known after the inner converter has opened the copy.
        this.MaxProgress = xlsxConverter.MaxProgress;
        this.ProgressN = xlsxConverter.ProgressN;
    }

    protected void displayFormatWarningIfNeccesary(string filePath)
    {
        // Contains on the lowercased extension means .XLSX and .Xlsm match as well.
        if (progressListener != null && (Path.GetExtension(filePath).ToLower().Contains("xlsx") || Path.GetExtension(filePath).ToLower().Contains("xlsm")))
        {
            progressListener.LogWarningLocalized(ExceptionMessageSources.UI, "OpenXmlFramework.FileRevertedToFallback");
        }
    }

    private void ConfigureXLSXConverter(string workingDir, string workingFile, string origFilePath)
    {
        // Each call builds a fresh inner converter; the previous one and its OnProgressChanged
        // subscription are dropped.
        this.xlsxConverter = CreateXLSXConverter();
        this.xlsxConverter.WorkingDirectory = workingDir;
        this.xlsxConverter.WorkingFileName = workingFile;
        this.xlsxConverter.SetProgressListener(base.ProgressListener);
        this.xlsxConverter.CanEmitBreakingWS = this.CanEmitBreakingWS;
        this.xlsxConverter.Configuration = this.filterConfig.XLSXConfiguration;
        this.xlsxConverter.ProgressListener = this.progressListener;
        this.xlsxConverter.OnProgressChanged += xlsxConverter_OnProgressChanged;
        this.xlsxConverter.CreatePreview = this.createPreview;
        // We dont have the values for example text and these products need include_text option - so running in non interactive environment - default to TRUE
        if (AppDefines.RunningInNonInteractiveEnvironment)
        {
            this.xlsxConverter.CreatePreview = true;
        }
        // origFilePath is the source path on import and the target path on export.
        if (useAsposeForConversion(origFilePath))
        {
            this.xlsxConverter.UseAsposeForPreview = true;
        }
    }

    private void xlsxConverter_OnProgressChanged(int maxProgress, int progress)
    {
        // The event arguments are ignored; both values are read back from the inner converter, and
        // MaxProgress is assigned only when it changed.
        this.ProgressN = xlsxConverter.ProgressN;
        if (this.MaxProgress != xlsxConverter.MaxProgress)
        {
            this.MaxProgress = xlsxConverter.MaxProgress;
        }
    }

    public override string ToString()
    {
        return "Microsoft Excel Filter";
    }

    public override DocumentConverterConfigurationBase Configuration
    {
        get
        {
            return filterConfig;
        }
        set
        {
            // A configuration of any other type stores null through the as cast.
            filterConfig = value as MSExcelFilterConfiguration;
        }
    }

    public override DocumentConverterConfigurationBase GetDefaultConfiguration(string? primaryFileName = null, string[]? additionalFileNames = null)
    {
        return new MSExcelFilterConfiguration();
    }

    public override DocumentConverterConfigurationBase GetDefaultConfigurationForEmbeddedDocs()
    {
        MSExcelFilterConfiguration msExcelFilterConfiguration = new MSExcelFilterConfiguration();
        // Embedded documents get sheet names turned off at both levels: the filter's own flag and
        // the nested XLSX configuration's sheet labels.
        msExcelFilterConfiguration.IncludeSheetNames = false;
        msExcelFilterConfiguration.XLSXConfiguration.ImportSheetLabels = false;
        return msExcelFilterConfiguration;
    }

    protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
    {
        return xlsxConverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
    }


    public override void ImportFinished()
    {
        xlsxConverter.ImportFinished();
        // Read after the inner ImportFinished so the preview result is final; the folder holding
        // saved.xlsm is deleted only after that.
        this.previewCreationFailed = xlsxConverter.PreviewCreationFailed;
        temporaryFolder.Delete(recursive: true);
    }

    public override ExITag FillTag(ExITag tagToBeFilled)
    {
        return xlsxConverter.FillTag(tagToBeFilled);
    }

    public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null)
    {
        displayFormatWarningIfNeccesary(targetPath);
        //Start Export
        string tempPathC = TempPathHelper.GetTempPathC();
        temporaryFolder = base.FileSystem.DirectoryInfo.New(IOHelper.GetUniqueSubfolder(tempPathC, "msec"));
        temporaryFolder.Create();
        // Here the target path's extension decides useAsposeForConversion.
        ConfigureXLSXConverter(workingDirectory, workingFileName, targetPath);
        string exportToPath = temporaryFolder.FullName + Path.DirectorySeparatorChar + "exported.xlsm";
        this.xlsxConverter.ExportDocument(segmentedText, status, exportToPath, docExportInfo, rows);
        // Must follow the inner export, since it reads the exported.xlsm that export just wrote.
        ResaveExportedToTarget(exportToPath, targetPath);
        try
        {
            // Deletion errors are swallowed so they do not surface after the target file has
            // already been written.
            temporaryFolder.Delete(recursive: true);
        }
        catch
        {
        }
    }
}
