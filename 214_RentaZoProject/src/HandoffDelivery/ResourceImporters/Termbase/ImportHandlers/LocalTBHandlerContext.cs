/*
 * Carries the services and inputs that every LocalTBHandler needs; derived context records add
 * handler-specific data.
 */
using RentaZo.Common;
using RentaZo.Common.Job;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers;

/// <summary>
/// Contains necessary data and services needed to for <see cref="LocalTBHandler{TContext}"/>.
/// </summary>
public abstract record LocalTBHandlerContext
{
    public required IJob ParentJob { get; init; }
    public required IProgressContext ProgressContext { get; init; }
    public required IHandoffTBFunctions TBFunctions { get; init; }
    public required IHandoffTBSource TBSource { get; init; }
    public required ProjectBasicInfo ProjectInfo { get; init; }
    public required string DefaultUsernameForImport { get; init; }
    /// <summary>
    /// Passed to TBSource.GetTBCsvStream when content is imported; a null stream makes the import
    /// throw.
    /// </summary>
    public required string CsvPath { get; init; }
    /// <summary>
    /// Parent of each new TB's directory; an empty value resolves to the current directory.
    /// </summary>
    public required string TBRootFolder { get; init; }
}
