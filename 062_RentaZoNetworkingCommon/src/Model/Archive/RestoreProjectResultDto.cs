/*
 * Protobuf work-unit result carrying a single Guid under field tag 1.
 */
using System;
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Archive
{
  [ProtoContract]
  public class RestoreProjectResultDto : WorkUnitResultDtoBase
  {
    [ProtoMember(1)]
    public Guid Guid { get; set; }
  }
}
