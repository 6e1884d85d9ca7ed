/*
 * Pairs a document Guid with a flag telling whether that document's export succeeded, so partial
 * failures in a batch can be reported.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export
{
  [DataContract]
  public class ExportResultForDocument
  {
    public ExportResultForDocument(Guid docGuid, bool success)
    {
      DocGuid = docGuid;
      Success = success;
    }

    [DataMember]
    public Guid DocGuid { get; private set; }
    [DataMember]
    public bool Success { get; private set; }
  }
}
