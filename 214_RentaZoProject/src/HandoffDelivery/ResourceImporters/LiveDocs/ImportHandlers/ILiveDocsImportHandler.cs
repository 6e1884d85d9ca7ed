/*
 * Runs one LiveDocs import and returns its LiveDocsImportResult.
 */
using RentaZo.Common.ResFx;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs.ImportHandlers
{
	public interface ILiveDocsImportHandler
	{
		LiveDocsImportResult Import();
	}
}
