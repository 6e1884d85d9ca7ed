/*
 * Four flags for a document import: create a preview, record version history, and import embedded
 * objects and embedded images. Public setters let callers change any flag after construction.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import
{
  [DataContract]
  public class ImportOptions
  {
    public ImportOptions(bool createPreview, bool recordVersionHistory, bool importEmbeddedObjects, bool importEmbeddedImages)
    {
      CreatePreview = createPreview;
      RecordVersionHistory = recordVersionHistory;
      ImportEmbeddedObjects = importEmbeddedObjects;
      ImportEmbeddedImages = importEmbeddedImages;
    }

    [DataMember]
    public bool CreatePreview { get; set; }
    [DataMember]
    public bool RecordVersionHistory { get; set; }
    [DataMember]
    public bool ImportEmbeddedObjects { get; set; }
    [DataMember]
    public bool ImportEmbeddedImages { get; set; }
  }
}
