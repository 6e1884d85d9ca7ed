using System.Runtime.Serialization;
using RentaZo.Networking.Common.MiroNex.ManageProject.Enums;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Reports
{
	/// <summary>
	/// One report item.
	/// </summary>
	[DataContract]
	public class ReviewerChangeReportItem
	{
		/// <summary>
		/// Username of a 'confirm-er'.
		/// </summary>
		[DataMember]
		public string EditorName { get; private set; }
		/// <summary>
		/// Document name.
		/// </summary>
		[DataMember]
		public string DocumentName { get; private set; }
		/// <summary>
		/// Target language code.
		/// </summary>
		[DataMember]
		public string TargetLanguage { get; private set; }
		/// <summary>
		/// Maybe null.
		/// </summary>
		[DataMember]
		public AssignmentRole? Role { get; private set; }
		/// <summary>
		/// Segment count for this reviewer/document/language triple.
		/// </summary>
		[DataMember]
		public int EditedSegments { get; private set; }
		/// <summary>
		/// In these segments no change was made.
		/// </summary>
		[DataMember]
		public int IntactSegments { get; private set; }
		/// <summary>
		/// Word counts are floats because tags and Asian text can add fractional weights.
		/// </summary>
		[DataMember]
		public float EditedWords { get; private set; }
		[DataMember]
		public float InsertedWords { get; private set; }
		[DataMember]
		public float DeletedWords { get; private set; }
		[DataMember]
		public float InsertedChars { get; private set; }
		[DataMember]
		public float DeletedChars { get; private set; }
		/// <summary>
		/// These are the counts of all segments, this is for the precent to compute.
		/// </summary>
		[DataMember]
		public int NumOfAllSegments { get; private set; }
		/// <summary>
		/// Word and character totals are the denominators for the changed percentages.
		/// </summary>
		[DataMember]
		public float NumOfAllWords { get; private set; }
		[DataMember]
		public float NumOfAllChars { get; private set; }
		/// <summary>
		/// The percentages are supplied by the caller and not recomputed here; a zero total is left
		/// to the caller.
		/// </summary>
		[DataMember]
		public float ChangedSegmentPercent { get; private set; }
		[DataMember]
		public float ChangedWordPercent { get; private set; }
		[DataMember]
		public float ChangedCharPercent { get; private set; }
		/// <summary>
		/// The document name, target language and role come last, in a different order from the
		/// properties.
		/// </summary>
		public ReviewerChangeReportItem(string editorName, int editedSegments, int intactSegments, float editedWords, float insertedWords, float deletedWords, float insertedChars, float deletedChars, int numOfAllSegments, float numOfAllWords, float numOfAllChars, float changedSegmentPercent, float changedWordPercent, float changedCharPercent, string documentName, string targetLanguage, AssignmentRole? role)
		{
			this.EditorName = editorName;
			this.EditedSegments = editedSegments;
			this.IntactSegments = intactSegments;
			this.EditedWords = editedWords;
			this.InsertedWords = insertedWords;
			this.DeletedWords = deletedWords;
			this.InsertedChars = insertedChars;
			this.DeletedChars = deletedChars;
			this.NumOfAllSegments = numOfAllSegments;
			this.NumOfAllWords = numOfAllWords;
			this.NumOfAllChars = numOfAllChars;
			this.ChangedSegmentPercent = changedSegmentPercent;
			this.ChangedWordPercent = changedWordPercent;
			this.ChangedCharPercent = changedCharPercent;
			this.DocumentName = documentName;
			this.TargetLanguage = targetLanguage;
			this.Role = role;
		}
	}
}
