using System;
using System.Collections.Generic;
using RentaZo.Common.Job;

namespace RentaZo.TranslationMemory.Import
{
	// The first commit holds this class in TMImporterFromZip.cs, which waits for the old engine's build session;
	// built from here until that file comes in (then this copy is left out). Merge is kept for RemoteTMImporter.
	[Serializable()]
	[JobResultType]
	public class TMImportResult
	{
		public int EntriesImported;

		public int TMNewEntries;
		[System.Runtime.Serialization.OptionalField]
		public int TMExistingChanged;
		[System.Runtime.Serialization.OptionalField]
		public int TMExistingKept;

		public int SkippedUndefinedCustomFieldOrVal;
		public int SkippedBadCustomValue;

		public int FailedTMError;

		public List<TMImportLogProblem> ErrorsWarnings = new List<TMImportLogProblem>();

		[System.Runtime.Serialization.OptionalField]
		public int time1;
		[System.Runtime.Serialization.OptionalField]
		public int entries1;
		[System.Runtime.Serialization.OptionalField]
		public int time2;
		[System.Runtime.Serialization.OptionalField]
		public int entries2;

		public void Merge(TMImportResult resultToMerge)
		{
			if (resultToMerge == null)
				throw new ArgumentNullException("resultToMerge");

			if (this.ErrorsWarnings == null)
				this.ErrorsWarnings = resultToMerge.ErrorsWarnings;
			else
			{
				this.ErrorsWarnings.AddRange(resultToMerge.ErrorsWarnings);
				this.ErrorsWarnings.Sort((x, y) => x.LineNumber.CompareTo(y.LineNumber));
			}

			this.time1 += resultToMerge.time1;
			this.time2 += resultToMerge.time2;
			this.entries1 += resultToMerge.entries1;
			this.entries2 += resultToMerge.entries2;

			this.EntriesImported += resultToMerge.EntriesImported;

			this.FailedTMError += resultToMerge.FailedTMError;
			this.SkippedBadCustomValue += resultToMerge.SkippedBadCustomValue;
			this.SkippedUndefinedCustomFieldOrVal += resultToMerge.SkippedUndefinedCustomFieldOrVal;

			this.TMExistingChanged += resultToMerge.TMExistingChanged;
			this.TMExistingKept += resultToMerge.TMExistingKept;
			this.TMNewEntries += resultToMerge.TMNewEntries;
		}
	}

	// Also held by TMImporterFromZip.cs (see TMImportResult above).
	[Serializable()]
	public class TMParserState
	{
	}
}
