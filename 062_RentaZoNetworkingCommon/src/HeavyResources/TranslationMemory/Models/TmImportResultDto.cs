/*
 * Result of a TM import work unit. It extends the shared work-unit result with counts of imported,
 * new, changed, kept, skipped and failed entries, plus parse and commit totals and the logged
 * problems.
 */
using RentaZo.Common.AsyncWorkUnit;
using ProtoBuf;

namespace RentaZo.Networking.Common.HeavyResources.TranslationMemory.Models;

[ProtoContract]
public class TmImportResultDto : WorkUnitResultDtoBase
{
    [ProtoMember(1)]
    public int EntriesImported { get; set; }
    [ProtoMember(2)]
    public int TmNewEntries { get; set; }
    [ProtoMember(3)]
    public int TmExistingChanged { get; set; }
    [ProtoMember(4)]
    public int TmExistingKept { get; set; }
    [ProtoMember(5)]
    public int SkippedUndefinedCustomFieldOrVal { get; set; }
    [ProtoMember(6)]
    public int SkippedBadCustomValue { get; set; }
    [ProtoMember(7)]
    public int FailedTmError { get; set; }
    [ProtoMember(8)]
    public int TotalParseTime { get; set; }
    [ProtoMember(9)]
    public int TotalEntriesParsed { get; set; }
    [ProtoMember(10)]
    public int TotalCommitTime { get; set; }
    [ProtoMember(11)]
    public int TotalEntriesCommitted { get; set; }
    /// <summary>
    /// Starts as an empty array, so a result built in code has no null list.
    /// </summary>
    [ProtoMember(12)]
    public TmImportLogProblemDto[] ErrorsWarnings { get; set; } = [];
}
