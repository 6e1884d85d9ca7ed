/*
 * Resolves a remote translation memory from a package. It reuses a TM already known by the package
 * Guid; otherwise it registers a clone for the project. It reports the package's assignments
 * unchanged.
 */
using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory.ImportHandlers;

public class RemoteTMHandler : ITMImportHandler
{
	private readonly RemoteTMHandlerContext context;

	public RemoteTMHandler(RemoteTMHandlerContext context)
	{
		this.context = context ?? throw new ArgumentNullException(nameof(context));
	}

	public ResourceImportResult<TMGlobalInfo>? Import()
	{
		TMGlobalInfo? tm = context.TMFunctions.GetTMInfo(context.PackageTMInfo.TMInfo.Guid);
		if (tm is not null)
		{
			return ResourceImportResult<TMGlobalInfo>.CreateForExistingOrRemoteResource(tm);
		}

		// If registration returns null, Import returns null, so the caller makes no assignments
		// for this TM.
		tm = context.TMFunctions.PrepareAndRegisterRemoteTM(context.PackageTMInfo.TMInfo.Clone(), context.ProjectInfo.ProjectGuid);
		if (tm is null)
		{
			return null;
		}

		return ResourceImportResult<TMGlobalInfo>.CreateForExistingOrRemoteResource(tm);
	}

	public IReadOnlyCollection<TMProjectAssignment> GetTMProjectAssignments(string tmInfoOrTmxPath)
	{
		// The path argument is ignored; the assignments come from the package description.
		return context.PackageTMInfo.TMProjectAssignments;
	}
}
