/*
 * Identifies an uploaded file by Guid, file name and file path, all fixed once constructed.
 * ImportFileSettings refers to one of these.
 */
using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import
{
  [DataContract]
  public class UploadedFile
  {
    public UploadedFile(Guid fileId, string fileName, string filePath)
    {
      FileId = fileId;
      FileName = fileName;
      FilePath = filePath;
    }

    [DataMember]
    public Guid FileId { get; private set; }

    [DataMember]
    public string FileName { get; private set; }

    [DataMember]
    public string FilePath { get; private set; }
  }
}
