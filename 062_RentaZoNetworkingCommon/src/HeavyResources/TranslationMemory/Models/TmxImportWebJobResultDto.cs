/*
 * Work-unit result that carries only the number of entries a TMX import job brought in.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemory.Models;

[ProtoContract]
public class TmxImportWebJobResultDto : WorkUnitResultDtoBase
{
    [ProtoMember(1)]
    public int ImportedEntries { get; init; }
}
