using System;

namespace RentaZo.TranslationMemory.Import
{
	/// <summary>
	/// One problem met while importing: the entry's place in the source file, what became of it and why.
	/// </summary>
	[Serializable]
	public class TMImportLogProblem
	{
		public enum ProblemType
		{
			Failed,
			Skipped,
			Warning
		}

		public int LineNumber { get; set; }
		public ProblemType Problem { get; set; }
		public Exception Exception { get; set; }
	}
}
