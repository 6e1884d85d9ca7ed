using System.IO;
using System.Text;
using RentaZo.Common;
using RentaZo.DocConverters.XLIFF.BilingXliff;

namespace RentaZo.ReferenceDocuments.Exchange
{
	/// <summary>
	/// Holds information about an XLIFF file that can be imported as a bilingual reference corpus.
	/// </summary>
	internal class AlignmentXliffImporter
	{
		/// <summary>
		/// Imports an XLIFF file in the passed corpus. Reports errors and asks for user decisions.
		/// </summary>
		/// <param name="filename">Path to the XLIFF file to import</param>
		/// <param name="corpusInfo"></param>
		/// <param name="corpusProxy"></param>
		/// <returns></returns>
		internal static bool ImportDocument(string filename, Common.CorpusInfo corpusInfo,
			CorpusManager.CorpusProxy corpusProxy)
		{
			// The policy carries the file name, target corpus and proxy into the import.
			AlignmentRefDocXliffImportPolicy policy = new AlignmentRefDocXliffImportPolicy(filename, corpusInfo,
				corpusProxy);

			// The stream is closed when the import returns or throws; the importer is given UTF-8
			// as its encoding.
			using (Stream stream = File.OpenRead(filename)) {
				BilingXliffImporter importer = new BilingXliffImporter(policy, stream, false, null, null, Encoding.UTF8);
				return importer.ImportReferenceDocument();
			}
		}
	}
}
