using System;

namespace RentaZo.Project
{
	/// <summary>
	/// The result of a pretranslate operation on a document
	/// </summary>
	public class PreTranslateDocResult
	{
		/// <summary>
		/// the document that has been pretranslated
		/// </summary>
		public readonly Guid DocGuid;

		/// <summary>
		/// the status of the document after the operation
		/// </summary>
		public PreTranslateDocResultStatus DocStatus;

		/// <summary>
		/// Ctors
		/// </summary>
		/// <param name="docGuid"></param>
		/// <param name="docStatus"></param>
		public PreTranslateDocResult(Guid docGuid, PreTranslateDocResultStatus docStatus)
		{
			// The document id is fixed at construction; only the status may be updated afterwards.
			this.DocGuid = docGuid;
			this.DocStatus = docStatus;
		}
	}
}
