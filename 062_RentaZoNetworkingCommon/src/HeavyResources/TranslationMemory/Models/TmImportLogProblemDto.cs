/*
 * Protobuf message describing one import problem: a line number, the exception details and a
 * problem category.
 */
using RentaZo.Common.Job;
using RentaZo.Networking.Common.Exceptions;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemory.Models;

[ProtoContract]
public class TmImportLogProblemDto
{
    [ProtoMember(1)]
    public int LineNumber { get; set; }
    [ProtoMember(2)]
    public ExceptionInfo Exception { get; set; }
    [ProtoMember(3)]
    public TmImportLogProblemTypeDto ProblemType { get; set; }
}
