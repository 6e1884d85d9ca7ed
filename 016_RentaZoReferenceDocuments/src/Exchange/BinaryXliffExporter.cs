/*
 * Copies a file from disk into a stream that the caller supplies, in 64 KB chunks, and leaves that
 * stream open for the caller.
 */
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
    /// Copies the contents of a binary file into the given stream.
    /// </summary>
	class BinaryXliffExporter
    {
        internal static void ExportDocument(RefDocInfo refDocInfo, string pathOfBinaryFile, Stream stream, StepGlobalProgressDelegate stepGlobalProgressDelegate, CorpusProxy corpusProxy)
        {
            // The file is opened with FileShare.Read, so other readers can keep it open while the
            // copy runs.
            using (BinaryReader data = new BinaryReader(System.IO.File.Open(pathOfBinaryFile, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                int bufferSize = 65536;
                byte[] buffer;
                // ReadBytes returns an empty array only at end of file, which ends the loop. The
                // last chunk can be shorter than bufferSize, so Write uses buffer.Length.
                while ((buffer = data.ReadBytes(bufferSize)).Length > 0)
                {
                    stream.Write(buffer, 0, buffer.Length);
                }
            }
        }
    }
}
