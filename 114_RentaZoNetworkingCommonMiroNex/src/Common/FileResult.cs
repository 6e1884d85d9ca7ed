/*
 * Carries a file's Guid and an optional suggested file name in a serializable result; the name is
 * null when the constructor gets only the id.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Common
{
  [DataContract]
  public class FileResult
  {
    [DataMember]
    public System.Guid FileId { get; set; }
    [DataMember]
    public string SuggestedFileName { get; set; }

    public FileResult(System.Guid fileId, string suggestedFileName = null)
    {
      FileId = fileId;
      SuggestedFileName = suggestedFileName;
    }
  }
}
