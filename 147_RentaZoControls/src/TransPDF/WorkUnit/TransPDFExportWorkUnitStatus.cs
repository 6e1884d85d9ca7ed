/*
 * Export work unit states numbered 0 to 10. S01 to S05 are successive progress steps, S06 to S09
 * failures of copy, upload, build and download, and S10 a timeout.
 */
namespace RentaZo.Controls.TransPDF.WorkUnit
{
    public enum TransPDFExportWorkUnitStatus
    {
        S00_NotStarted = 0,
        S01_Copied,
        S02_Uploaded,
        S03_BuildPreviewCalled,
        S04_PreviewBuilt,
        S05_PreviewResultDownloaded,
        S06_CopyFailed,
        S07_UploadFailed,
        S08_PreviewBuildFailed,
        S09_PreviewDownloadFailed,
        S10_TimeOut
    }
}
