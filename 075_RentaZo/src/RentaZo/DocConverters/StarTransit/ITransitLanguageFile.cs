/*
 * Contract for a Transit language file: ParseFromStream loads it, segments are then read by index
 * up to SegmentDataCount, and WriteToMrd or WriteToExport save it while advancing progress.
 */
using System.IO;
using RentaZo.Common;

namespace RentaZo.DocConverters.StarTransit {
	interface ITransitLanguageFile {
		RentaZo.DocConverters.StarTransit.SegmentData this[int idx] { get; }
		int SegmentDataCount { get; }
		bool SourceSide { get; }
		string FileFormatGuid { get; }
		void WriteToMrd(string path, IProgressContext progress, int maxProgressForPhase);
		void WriteToExport(Stream outputStream, IProgressContext progress, int maxProgressForPhase);
		void ParseFromStream(Stream stream, bool mqCreatedMrd, IProgressContext progress, int maxProgressForPhase, long streamLength);

	}
}
