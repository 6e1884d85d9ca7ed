/*
 * Exports one reference document's rows to a stream as bilingual XLIFF: an alignment export
 * policy, built from the document info, rows, progress callback and corpus proxy, drives a
 * bilingual XLIFF exporter.
 */
using RentaZo.Common;
using System.IO;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.DocConverters.XLIFF.BilingXliff;

namespace RentaZo.ReferenceDocuments.Exchange
{
	class AlignmentXliffExporter
	{
		internal static void ExportDocument(RefDocInfo refDocInfo, DocumentRow[] documentRow, Stream stream, StepGlobalProgressDelegate stepGlobalProgressDelegate, CorpusProxy corpusProxy)
		{
			AlignmentRefDocXliffExportPolicy policy = 
				new AlignmentRefDocXliffExportPolicy(refDocInfo, documentRow, stepGlobalProgressDelegate, corpusProxy);

            BilingXliffExporter exporter = new BilingXliffExporter(policy);

            exporter.ExportReferenceDocument(stream);
		}
	}
}
