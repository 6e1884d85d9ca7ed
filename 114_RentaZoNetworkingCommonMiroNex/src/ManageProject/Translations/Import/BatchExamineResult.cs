/*
 * Returns the examine results for a batch of files together with the import path they share.
 */
using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations.Import {
	[DataContract]
	public class BatchExamineResult {

		[DataMember]
		public ExamineResult[] ExamineResults { get; set; }

		[DataMember]
		public string ImportPath { get; set; }

		/// <summary>
		/// The array is stored by reference, not copied, so later changes to the caller's array
		/// show through.
		/// </summary>
		public BatchExamineResult(ExamineResult[] examineResult, string importPath) {
			this.ExamineResults = examineResult;
			this.ImportPath = importPath;
		}
	}
}
