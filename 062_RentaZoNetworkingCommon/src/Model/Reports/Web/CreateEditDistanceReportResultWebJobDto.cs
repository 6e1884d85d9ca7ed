/*
 * Async work-unit result for an edit distance report job: a GUID plus an optional error code that
 * protobuf-net leaves off the wire when null.
 */
using System;
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports.Web
{
    [ProtoContract]
    public class CreateEditDistanceReportResultWebJobDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public Guid Guid { get; set; }
        [ProtoMember(2)]
        public int? ErrorCode { get; set; }
    }
}
