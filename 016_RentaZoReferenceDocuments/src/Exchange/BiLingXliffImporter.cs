using System.Linq;
using System.Text;
using System.IO;

using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.DocConverters.XLIFF.BilingXliff;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.DocConverters;
using RentaZo.Common.Utils;
using RentaZo.DocConverters.XLIFF;
using RentaZo.Activator.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.DocConverterFramework;

namespace RentaZo.ReferenceDocuments.Exchange
{
    /// <summary>
    /// Wrapper above RentaZo.DocConverters.XLIFF.BilingXliff.BilingXliffImporter for bilingual reference document import.
    /// </summary>
	class BiLingXliffImporter
    {
        /// <summary>
        /// Imports a bilingual reference document from an XLIFF file into the corpus.
        /// </summary>
        internal static bool ImportDocument(string filename, CorpusInfo corpusInfo, CorpusProxy corpusProxy)
        {
            BiLingRefDocXliffImportPolicy policy = new BiLingRefDocXliffImportPolicy(filename, corpusInfo, corpusProxy);

            using (Stream stream = File.OpenRead(filename))
            {
                // The stream is read as UTF-8; the policy decides how the parsed rows become a
                // corpus document.
                BilingXliffImporter importer = new BilingXliffImporter(policy, stream, false, null, null, Encoding.UTF8);
                return importer.ImportReferenceDocument();
            }
        }
    }
}
