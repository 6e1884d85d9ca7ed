/*
 * One row of a reviewer change report for an editor, document, target language and optional role.
 * It holds segment, word and character change counts, with totals and changed percentages.
 */
using System.Runtime.Serialization;
namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	[DataContract]
	public class ReviewerChangeReportItem
	{
		[DataMember]
		public readonly string EditorName;

		[DataMember]
		public readonly string DocumentName;

		[DataMember]
		public readonly string TargetLanguage;

		/// <summary>
		/// Nullable, so a row can have no role.
		/// </summary>
		[DataMember]
		public readonly AssignmentRole? Role;

		[DataMember]
		public readonly int EditedSegments;

		[DataMember]
		public readonly int IntactSegments;

		/// <summary>
		/// Word and character figures are floats while segment counts are ints, so the word and
		/// character figures need not be whole numbers.
		/// </summary>
		[DataMember]
		public readonly float EditedWords;

		[DataMember]
		public readonly float InsertedWords;

		[DataMember]
		public readonly float DeletedWords;

		[DataMember]
		public readonly float InsertedChars;

		[DataMember]
		public readonly float DeletedChars;

		[DataMember]
		public readonly int NumOfAllSegments;

		[DataMember]
		public readonly float NumOfAllWords;

		[DataMember]
		public readonly float NumOfAllChars;

		[DataMember]
		public readonly float ChangedSegmentPercent;

		[DataMember]
		public readonly float ChangedWordPercent;

		[DataMember]
		public readonly float ChangedCharPercent;

		/// <summary>
		/// The percentages are passed in, not derived from the counts, so nothing keeps them
		/// consistent. documentName, targetLanguage and role come last, unlike the field order, and
		/// many adjacent float parameters can be swapped without a compile error.
		/// </summary>
		public ReviewerChangeReportItem(string editorName, int editedSegments, int intactSegments, float editedWords, float insertedWords, float deletedWords, float insertedChars, float deletedChars, int numOfAllSegments, float numOfAllWords, float numOfAllChars, float changedSegmentPercent, float changedWordPercent, float changedCharPercent, string documentName, string targetLanguage, AssignmentRole? role)
		{
			EditorName = editorName;
			EditedSegments = editedSegments;
			IntactSegments = intactSegments;
			EditedWords = editedWords;
			InsertedWords = insertedWords;
			DeletedWords = deletedWords;
			InsertedChars = insertedChars;
			DeletedChars = deletedChars;
			NumOfAllSegments = numOfAllSegments;
			NumOfAllWords = numOfAllWords;
			NumOfAllChars = numOfAllChars;
			ChangedSegmentPercent = changedSegmentPercent;
			ChangedWordPercent = changedWordPercent;
			ChangedCharPercent = changedCharPercent;
			DocumentName = documentName;
			TargetLanguage = targetLanguage;
			Role = role;
		}
	}
}
