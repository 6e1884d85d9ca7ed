/*
 * Immutable record of one document held in a handoff package: its identifier, its name and the
 * target language code it belongs to.
 */
namespace RentaZo.Project.HandoffDelivery
{
	public class PackageContainedDocumentInfo
	{
		public readonly System.Guid DocumentGuid;

		public readonly string DocumentName;

		public readonly string TargetLangCode;

		public PackageContainedDocumentInfo(System.Guid documentGuid, string documentName, string targetLangCode)
		{
			DocumentGuid = documentGuid;
			DocumentName = documentName;
			TargetLangCode = targetLangCode;
		}
	}
}
