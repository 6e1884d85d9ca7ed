using System;
using RentaZo.CoreStructures;
using RentaZo.Project.Reports.QA;

namespace RentaZo.Project.Reports.Lqa
{
	/// <summary>
	/// Details of a single document
	/// </summary>
	public class DocumentDetails
	{
		/// <summary>
		/// The unique identifier of a document
		/// </summary>
		public required Guid DocumentGuid { get; set; }
		/// <summary>
		/// Required, so every initializer must set it, together with the document name and target
		/// language.
		/// </summary>
		public required string ModelName { get; set; }
		public required string DocumentName { get; set; }
		/// <summary>
		/// True if the document passed
		/// </summary>
		public bool Passed { get; set; }
		/// <summary>
		/// The length of the document in words
		/// </summary>
		public int NumberOfWords { get; set; }
		/// <summary>
		/// The length of the document in segments
		/// </summary>
		public int NumberOfSegments { get; set; }
		/// <summary>
		/// The length of rejected segments.
		/// </summary>
		public int NumberOfRejectedSegments { get; set; }
		/// <summary>
		/// The sum of the Penalty points of the document.
		/// </summary>
		public int TotalPenaltyPoints { get; set; }
		public required string TargetLanguage { get; set; }
	}
}
