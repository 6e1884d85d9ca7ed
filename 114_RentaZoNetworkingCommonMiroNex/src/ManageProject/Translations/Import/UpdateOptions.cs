/*
 * Six nullable flags for updating documents from received files. Two apply to MQXLIFF, one to
 * bilingual RTF and three to table RTF, and each property has a public setter.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import
{
  [DataContract]
  public class UpdateOptions
  {
    /// <summary>
    /// Null is passed through and kept, so each flag has three states. Code reading a value must
    /// treat null apart from false, for example through HasValue or GetValueOrDefault.
    /// </summary>
    public UpdateOptions(bool? mQXLIFFUseReceivedSegmentationIfPossible, bool? mQXLIFFMakeChangedRowsEdited, bool? bilingualRTFSourceMustBeIdentical, bool? tableRTFSourceMustBeIdentical, bool? tableRTFTagFormattingMustMatch, bool? tableRTFChangeTrackingEnabled)
    {
      MQXLIFFUseReceivedSegmentationIfPossible = mQXLIFFUseReceivedSegmentationIfPossible;
      MQXLIFFMakeChangedRowsEdited = mQXLIFFMakeChangedRowsEdited;
      BilingualRTFSourceMustBeIdentical = bilingualRTFSourceMustBeIdentical;
      TableRTFSourceMustBeIdentical = tableRTFSourceMustBeIdentical;
      TableRTFTagFormattingMustMatch = tableRTFTagFormattingMustMatch;
      TableRTFChangeTrackingEnabled = tableRTFChangeTrackingEnabled;
    }

    [DataMember]
    public bool? MQXLIFFUseReceivedSegmentationIfPossible { get; set; }

    [DataMember]
    public bool? MQXLIFFMakeChangedRowsEdited { get; set; }

    [DataMember]
    public bool? BilingualRTFSourceMustBeIdentical { get; set; }

    [DataMember]
    public bool? TableRTFSourceMustBeIdentical { get; set; }

    [DataMember]
    public bool? TableRTFTagFormattingMustMatch { get; set; }

    [DataMember]
    public bool? TableRTFChangeTrackingEnabled { get; set; }
  }
}
