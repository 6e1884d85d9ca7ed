using System.IO;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.DocConverters.XLIFF.BilingXliff;

namespace RentaZo.ReferenceDocuments.Exchange
{
	/// <summary>
	/// Write the bilingual xliff document
	/// </summary>
	class BiLingXliffExporter
	{
		/// <summary>
		/// Write the XLIFF file
		/// </summary>
		/// <param name="refDocInfo">Reference document info</param>
		/// <param name="documentRow">Rows of the reference document</param>
		/// <param name="stream">Output print steam</param>
		/// <param name="stepGlobalProgressDelegate">Caller class will step a progress bar if it is not null</param>
		internal static void ExportDocument(RefDocInfo refDocInfo, DocumentRow[] documentRow, Stream stream, StepGlobalProgressDelegate stepGlobalProgressDelegate, CorpusManager.CorpusProxy corpusProxy)
		{
			// This method only wires the bilingual policy to the shared exporter; all element
			// writing is done by the policy and BilingXliffExporter.
			BiLingRefDocXliffExportPolicy exportPolicy = new BiLingRefDocXliffExportPolicy(refDocInfo, documentRow, stepGlobalProgressDelegate, corpusProxy);
			BilingXliffExporter bil = new BilingXliffExporter(exportPolicy);
			bil.ExportReferenceDocument(stream);
		}
	}
}
