/*
 * Extends the package source to open a TMX entry or a TM meta scheme entry.
 */
using System.IO;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.TranslationMemory
{
	public interface IHandoffTMSource : IHandoffPackageSource
	{
		Stream GetTmxStream(string tmxPath);
		Stream GetTMMetaSchemeStream(string tmMetaSchemePath);
	}
}
