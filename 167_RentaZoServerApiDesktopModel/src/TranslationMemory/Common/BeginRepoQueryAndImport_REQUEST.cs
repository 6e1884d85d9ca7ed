/*
 * Immutable request record pairing a Guid with the TMRepoRunQueryOptions to run.
 */
using System;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.Common.TMRepository;

#nullable disable

namespace RentaZo.Server.Api.Desktop.Model.TranslationMemory.Common;

/// <summary>
/// Desktop <=> server API 
/// </summary>
public record BeginRepoQueryAndImport_REQUEST(Guid tmGuid, TMRepoRunQueryOptions options)
{
    /// <summary>
    /// Without arguments, tmGuid stays at its default and options is null, so both must be set
    /// through an initializer.
    /// </summary>
    public BeginRepoQueryAndImport_REQUEST() : this(default, null) { }
}
