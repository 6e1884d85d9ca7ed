/*
 * Eight flags for a two-column RTF export. They cover comments, segment status, a second target
 * column and whether it stays empty, tag formatting with internal style, full text of tags, locked
 * segments and export into a single RTF. ExportDocumentsRequest stores this object only through
 * its TwoColumnRtf constructor.
 */
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export
{
  [DataContract]
  public class TwoColumnRtfExportSettings
  {
    /// <summary>
    /// All eight parameters are bool, so the compiler cannot catch swapped arguments.
    /// TwoTargetColumnsInTable and SecondTargetColumnEmpty are stored independently and not checked
    /// against each other.
    /// </summary>
    public TwoColumnRtfExportSettings(bool exportComments, bool exportSegmentStatus, bool twoTargetColumnsInTable, bool secondTargetColumnEmpty, bool formatTagsWithInternalStyle, bool exportFullTextOfITags, bool exportLockedSegments, bool exportInOneRtf)
    {
      ExportComments = exportComments;
      ExportSegmentStatus = exportSegmentStatus;
      TwoTargetColumnsInTable = twoTargetColumnsInTable;
      SecondTargetColumnEmpty = secondTargetColumnEmpty;
      FormatTagsWithInternalStyle = formatTagsWithInternalStyle;
      ExportFullTextOfITags = exportFullTextOfITags;
      ExportLockedSegments = exportLockedSegments;
      ExportInOneRtf = exportInOneRtf;
    }

    [DataMember]
    public bool ExportComments { get; private set; }

    [DataMember]
    public bool ExportSegmentStatus { get; private set; }

    [DataMember]
    public bool TwoTargetColumnsInTable { get; private set; }

    [DataMember]
    public bool SecondTargetColumnEmpty { get; private set; }

    [DataMember]
    public bool FormatTagsWithInternalStyle { get; private set; }

    [DataMember]
    public bool ExportFullTextOfITags { get; private set; }

    [DataMember]
    public bool ExportLockedSegments { get; private set; }

    [DataMember]
    public bool ExportInOneRtf { get; private set; }
  }
}
