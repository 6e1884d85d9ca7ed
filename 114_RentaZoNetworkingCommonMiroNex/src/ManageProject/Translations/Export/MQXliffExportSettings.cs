/*
 * Three flags for an MQXliff export: include skeleton and preview, include major version history,
 * and save a compressed file. ExportDocumentsRequest stores this object only through its MQXliff
 * constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export
{
  [DataContract]
  public class MQXliffExportSettings
  {
    public MQXliffExportSettings(bool includeSkeletonAndPreview, bool includeMajorVersionHistory, bool saveCompressedFile)
    {
      IncludeSkeletonAndPreview = includeSkeletonAndPreview;
      IncludeMajorVersionHistory = includeMajorVersionHistory;
      SaveCompressedFile = saveCompressedFile;
    }

    [DataMember]
    public bool IncludeSkeletonAndPreview { get; private set; }

    [DataMember]
    public bool IncludeMajorVersionHistory { get; private set; }

    [DataMember]
    public bool SaveCompressedFile { get; private set; }
  }
}
