/*
 * Extends the package source to open a termbase CSV entry.
 */
using System.IO;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.Termbase
{
	public interface IHandoffTBSource : IHandoffPackageSource
	{
		Stream GetTBCsvStream(string csvPath);
	}
}
