using System;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Translations {

	/// <summary>
	/// Identifies either a whole document or one of its divisions within it.
	/// </summary>
	[DataContract]
	public class DocumentOrDivisionId {

		/// <summary>Document GUID needed for referencing the document in most translation server calls (DocumentOrDivisionBase actually).</summary>
		[DataMember]
		public Guid DocumentId { get; private set; }

		/// <summary>Document GUID needed for referencing the document division in most translation server calls (DocumentOrDivisionBase actually).</summary>
		[DataMember]
		public Guid? DivisionId { get; private set; }

		/// <summary>DocGUid == Guid.Empty means project.</summary>
		public DocumentOrDivisionId(Guid documentId, Guid? divisionId = null) {
			this.DocumentId = documentId;
			this.DivisionId = divisionId;
		}

		/// <summary>
		/// Value equality: two ids match only when both the document GUID and the nullable division
		/// GUID are equal.
		/// </summary>
		public override bool Equals(object obj) {
			var that = obj as DocumentOrDivisionId;
			return that != null && that.DocumentId == DocumentId && that.DivisionId == DivisionId;
		}

		/// <summary>
		/// Hashes the same two fields Equals compares, keeping equal ids in one hash bucket.
		/// </summary>
		public override int GetHashCode() {
			return String.Format("{0}-{1}", DocumentId, DivisionId).GetHashCode();
		}
	}
}
