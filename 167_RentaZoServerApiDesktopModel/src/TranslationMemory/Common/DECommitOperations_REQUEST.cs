/*
 * Immutable request record holding an edit session Guid and a CommitDupeMode; the static using
 * lets CommitDupeMode be named without its TMOperation prefix.
 */
using System;
using RentaZo.TranslationMemory.Common;
using static RentaZo.TranslationMemory.Common.TMOperation;

#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common;

/// <summary>
/// Desktop <=> server API 
/// </summary>
public record DECommitOperations_REQUEST(Guid editSessionId, CommitDupeMode dupeMode)
{
    /// <summary>
    /// default(CommitDupeMode) is the enum's zero value, whichever member that is.
    /// </summary>
    public DECommitOperations_REQUEST() : this(default, default(CommitDupeMode)) { }
}
