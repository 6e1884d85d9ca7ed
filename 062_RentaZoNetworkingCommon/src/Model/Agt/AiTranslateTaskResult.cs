/*
 * Protobuf contracts for a work-unit result that lists problems, each with an optional document
 * Guid and a description.
 */
using System;
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.Model.Agt
{
  [ProtoContract]
  public class AiTranslateProblemDto
  {
    [ProtoMember(1)]
    public Guid? DocumentGuid { get; init; }

    [ProtoMember(2)]
    public string ProblemDescription { get; init; }
  }

  [ProtoContract]
  public class AiTranslateTaskResultDto : WorkUnitResultDtoBase
  {
    /// <summary>
    /// Defaults to an empty array, not null, when no problems are set.
    /// </summary>
    [ProtoMember(1)]
    public AiTranslateProblemDto[] Problems { get; init; } = [];
  }
}
