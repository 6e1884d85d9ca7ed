/*
 * Outcome for one imported source file: the file as a string, the ImportActions value applied to
 * it and whether it succeeded. The values are fixed after construction except when the serializer
 * sets them.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import
{
  [DataContract]
  public class ServerDocumentImportResult
  {
    public ServerDocumentImportResult(string sourceFile, ImportActions action, bool success)
    {
      SourceFile = sourceFile;
      Action = action;
      Success = success;
    }

    [DataMember]
    public string SourceFile { get; private set; }
    [DataMember]
    public ImportActions Action { get; private set; }
    [DataMember]
    public bool Success { get; private set; }
  }
}
