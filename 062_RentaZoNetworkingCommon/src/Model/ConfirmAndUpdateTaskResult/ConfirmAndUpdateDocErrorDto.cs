/*
 * Protobuf contract pairing a document Guid with an error code string.
 */
using ProtoBuf;
using System;

namespace RentaZo.Networking.Common.Model.ConfirmAndUpdateTaskResult
{
  [ProtoContract]
  public class ConfirmAndUpdateDocErrorDto
  {
    [ProtoMember(1)]
    public Guid DocumentGuid { get; init; }

    [ProtoMember(2)]
    public string ErrorCode { get; init; }
  }
}
