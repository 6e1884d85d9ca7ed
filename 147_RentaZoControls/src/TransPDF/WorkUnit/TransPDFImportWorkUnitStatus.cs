/*
 * Import work unit states numbered 0 to 13. S01 to S07 are successive progress steps, S08 to S12
 * failures of copy, upload, export, build and download, and S13 a timeout.
 */
namespace RentaZo.Controls.TransPDF.WorkUnit
{
    public enum TransPDFImportWorkUnitStatus
    {
        S00_NotStarted = 0,
        S01_Copied,
        S02_Uploaded,
        S03_CalledExport,
        S04_Exported,
        S05_CalledBuild,
        S06_Built,
        S07_ResultDownloaded,
        S08_CopyFailed,
        S09_UploadFailed,
        S10_ExportFailed,
        S11_BuildFailed,
        S12_DownloadFailed,
        S13_TimeOut
    }
}
