/*
 * Result of an export: an array of per-document outcomes plus a FileResult, both stored as passed
 * and without being checked against the request.
 */
using RentaZo.Networking.Common.MiroNex.Common;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export
{
  [DataContract]
  public class ExportDocumentsResult
  {
    public ExportDocumentsResult(ExportResultForDocument[] exportResultForDocuments, FileResult fileResult)
    {
      ExportResultForDocuments = exportResultForDocuments;
      FileResult = fileResult;
    }

    [DataMember]
    public ExportResultForDocument[] ExportResultForDocuments { get; private set; }
    [DataMember]
    public FileResult FileResult { get; private set; }
  }
}
