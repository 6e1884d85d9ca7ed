/*
 * Protobuf work-unit result holding per-document errors; DocErrors has no initializer, so it stays
 * null unless set.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.ConfirmAndUpdateTaskResult
{
  [ProtoContract]
  public class ConfirmAndUpdateTaskResultDto : WorkUnitResultDtoBase
  {
    [ProtoMember(1)]
    public ConfirmAndUpdateDocErrorDto[] DocErrors { get; init; }
  }
}
