using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase.ImportHandlers;

/// <summary>
/// Contains necessary data and services needed to for <see cref="RemoteTBHandler"/>.
/// </summary>
public record RemoteTBHandlerContext
{
    public required IHandoffTBFunctions TBFunctions { get; init; }
    public required ProjectBasicInfo ProjectInfo { get; init; }
    public required PackageTBInfo PackageTBInfo { get; init; }
}

/// <summary>
/// An <see cref="ITBImportHandler"/> implementation that works with remote TB resources.
/// These remote TBs will not be imported, the resource in visibly linked to the project.
/// </summary>
public class RemoteTBHandler : ITBImportHandler
{
    private readonly RemoteTBHandlerContext context;

    public RemoteTBHandler(RemoteTBHandlerContext context)
    {
        this.context = context ?? throw new ArgumentNullException(nameof(context));
    }

    /// <summary>
    /// Remote TBs may encapsulate any filtering that is needed already at the remote location, so
    /// there is usually only one assignment that encompasses the entire remote TB for the given target language.
    /// </summary>
    public IReadOnlyCollection<TBProjectAssignment> GetTBProjectAssignments()
    {
        return context.PackageTBInfo.TBProjectAssignments;
    }

    /// <summary>
    /// Remote TBs are not imported, the local rentaZo server constact the handoff owner TB service to
    /// get the TB info and content.
    /// </summary>
    /// <returns>The "proxy" TB info in this rentaZo Server instance.</returns>
    public ResourceImportResult<TBGlobalInfo> Import()
    {
        // A TB already registered under the package Guid is reused, so repeated imports link the
        // same remote TB once.
        TBGlobalInfo? tbInfo = context.TBFunctions.GetTBInfo(context.PackageTBInfo.TBInfo.Guid);

        if (tbInfo != null)
        {
            return ResourceImportResult<TBGlobalInfo>.CreateForExistingOrRemoteResource(tbInfo);
        }

        // A clone is passed so the package TB info is not modified by registration, and the TB is
        // tied to this project.
        tbInfo = context.TBFunctions.PrepareAndRegisterRemoteTB(context.PackageTBInfo.TBInfo.Clone(), context.ProjectInfo.ProjectGuid);
        if (tbInfo == null)
        {
            // When registration yields nothing the caller receives null despite the non-nullable
            // return type and must check for it.
            return null!;
        }
        return ResourceImportResult<TBGlobalInfo>.CreateForExistingOrRemoteResource(tbInfo);
    }
}
