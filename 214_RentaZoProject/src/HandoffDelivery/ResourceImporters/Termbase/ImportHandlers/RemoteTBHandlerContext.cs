/*
 * Holds the functions, project info and package termbase info that a remote termbase handler works
 * from.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers;

public record RemoteTBHandlerContext
{
    public required IHandoffTBFunctions TBFunctions { get; init; }
    public required ProjectBasicInfo ProjectInfo { get; init; }
    public required PackageTBInfo PackageTBInfo { get; init; }
}
