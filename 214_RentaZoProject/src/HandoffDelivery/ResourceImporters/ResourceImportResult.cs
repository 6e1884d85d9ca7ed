/*
 * Pairs imported resource info with whether the import made a new resource; the factories set the
 * flag, and existing and remote resources both count as not new.
 */
namespace RentaZo.Project.HandoffDelivery.ResourceImporters
{
	public record ResourceImportResult<TResourceInfo>(
		TResourceInfo ResourceInfo,
		bool IsNewResource
	)
	{
		public static ResourceImportResult<TResourceInfo> CreateForNewResource(TResourceInfo resourceInfo)
		{
			return new ResourceImportResult<TResourceInfo>(resourceInfo, true);
		}

		public static ResourceImportResult<TResourceInfo> CreateForExistingOrRemoteResource(TResourceInfo resourceInfo)
		{
			return new ResourceImportResult<TResourceInfo>(resourceInfo, false);
		}
	}
}
