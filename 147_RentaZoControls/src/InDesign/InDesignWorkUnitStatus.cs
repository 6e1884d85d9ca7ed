namespace RentaZo.Controls.InDesign
{
  /// <summary>
  /// Members run in pipeline order; S05 to S09 are failure outcomes, and S09 can come from either
  /// service. The S-number prefixes keep each name paired with its position, so a new state belongs
  /// at the end.
  /// </summary>
  public enum InDesignWorkUnitStatus
  {
    /// <summary>
    /// Exporter service default state
    /// </summary>
    S00_NotStarted,

    /// <summary>
    /// Exporter service successfully exported the content
    /// </summary>
    S01_Exported,

    /// <summary>
    /// Exporter service successfully uploaded the exported files into content,
    /// Converter service may start to handle the request
    /// </summary>
    S02_Uploaded,

    /// <summary>
    /// Converter service successfully packed the converted files into a zip and
    /// placed the zip in $WORKUNIT/relativezipfileurl
    /// </summary>
    S03_ReadyToDownload,

    /// <summary>
    /// Exporter service successfully downloaded the converted content back and
    /// deleted the content uploaded in PHASE_EXPORTED.
    /// The user may import the translation
    /// </summary>
    S04_ResultDownloaded,

    /// <summary>
    /// Exporter service failed to export the content from InDesign
    /// </summary>
    S05_ExportFailed,

    /// <summary>
    /// Exporter service failed to upload the content
    /// </summary>
    S06_UploadFailed,

    /// <summary>
    /// Converter service failed to convert the uploaded source content into converted result
    /// </summary>
    S07_ConversionFailed,

    /// <summary>
    /// Exporter service failed to download the exported
    /// </summary>
    S08_DownloadFailed,

    /// <summary>
    /// Either exporter, or converter service had a connection timeout
    /// </summary>
    S09_TimeOut
  }
}
