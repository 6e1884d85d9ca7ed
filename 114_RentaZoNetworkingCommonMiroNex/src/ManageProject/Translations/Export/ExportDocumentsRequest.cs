/*
 * Request to export a project's documents in one ExportMode, optionally with settings for that
 * mode. The two constructors that take settings chain to the mode constructor, which fixes the
 * mode to MQXliff or TwoColumnRtf. Each then stores its matching settings object, so construction
 * never sets more than one of the two settings members.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Export
{
  [DataContract]
  public class ExportDocumentsRequest
  {
    public ExportDocumentsRequest(Guid projectId, IEnumerable<Guid> documentIds, MQXliffExportSettings mQXliffExportSettings)
      : this(projectId, documentIds, ExportMode.MQXliff)
    {
      MQXliffExportSettings = mQXliffExportSettings;
    }

    public ExportDocumentsRequest(Guid projectId, IEnumerable<Guid> documentIds, TwoColumnRtfExportSettings twoColumnRtfExportSettings)
      : this(projectId, documentIds, ExportMode.TwoColumnRtf)
    {
      TwoColumnRtfExportSettings = twoColumnRtfExportSettings;
    }

    /// <summary>
    /// ToArray takes a snapshot of the ids, so later changes to the source sequence do not reach
    /// the request. A null sequence makes ToArray throw ArgumentNullException. Called directly,
    /// this constructor leaves both settings members null.
    /// </summary>
    public ExportDocumentsRequest(Guid projectId, IEnumerable<Guid> documentIds, ExportMode exportMode)
    {
      ProjectId = projectId;
      DocumentIds = documentIds.ToArray();
      ExportMode = exportMode;
    }

    [DataMember]
    public Guid ProjectId { get; private set; }
    [DataMember]
    public Guid[] DocumentIds { get; private set; }
    [DataMember]
    public ExportMode ExportMode { get; private set; }
    [DataMember]
    public MQXliffExportSettings MQXliffExportSettings { get; private set; }
    [DataMember]
    public TwoColumnRtfExportSettings TwoColumnRtfExportSettings { get; private set; }
  }
}
