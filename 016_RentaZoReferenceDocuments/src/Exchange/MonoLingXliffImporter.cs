/*
 * Opens the given file read-only and hands the stream, with a MonoLingRefDocXliffImportPolicy
 * built for the same file and corpus, to a BilingXliffImporter, returning its result.
 */
using System.Text;
using System.IO;
using System.Windows.Forms;

using RentaZo.Common;
using RentaZo.Security;
using RentaZo.DocConverterFramework;

using RentaZo.Controls;

using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.Exchange;

using RentaZo.DocConverters.XLIFF;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using RentaZo.ApplicationFramework;

namespace RentaZo.ReferenceDocuments.Exchange
{
	class MonoLingXliffImporter
	{
		static internal bool ImportDocument(string filename, CorpusInfo corpusInfo, CorpusProxy corpusProxy)
		{
			MonoLingRefDocXliffImportPolicy importPolicy = new MonoLingRefDocXliffImportPolicy(filename, corpusInfo, corpusProxy);

			bool ret = false;
			// File.OpenRead throws if the file is missing or unreadable, so such errors propagate
			// instead of returning false; the using block closes the stream even when the import
			// throws.
			using (Stream stream = File.OpenRead(filename))
			{
				BilingXliffImporter importer = new BilingXliffImporter(importPolicy, stream, false, null, null, Encoding.UTF8);
				ret = importer.ImportReferenceDocument();
			}
			return ret;
		}
	}
}
