/*
 * Adds LiveDocs data access to the package source: stream or extract an entry, test that a path
 * exists, extract a corpus's documents.
 */
using System.IO;
using RentaZo.ReferenceDocuments.Common;

namespace RentaZo.Project.HandoffDelivery.ResourceImporters.LiveDocs
{
	public interface IHandoffLiveDocsSource : IHandoffPackageSource
	{
		Stream GetDataStream(string dataPath);
		FileStream ExtractDataIntoFile(string dataPath, string outputFilePath);
		bool EntryExists(string path);
		void ExtractDocuments(string liveDocsName, string targetDirectory);
	}
}
