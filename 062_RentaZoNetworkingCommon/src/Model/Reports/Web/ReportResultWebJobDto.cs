/*
 * Async work-unit result carrying only a report GUID.
 */
using System;
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Reports.Web
{
    [ProtoContract]
    public class ReportResultWebJobDto : WorkUnitResultDtoBase
    {
        [ProtoMember(1)]
        public Guid Guid { get; set; }
    }
}
