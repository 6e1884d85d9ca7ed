/*
 * Declares the result codes of a document update and two serializable structs that hold SQL table
 * data. One struct describes a document and the other holds its segment lists from FirstSegmentIdx
 * on; both have a DocumentID field.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.SqlServerCe;

using RentaZo.Common;
using RentaZo.Framework;
using RentaZo.ApplicationFramework;
using RentaZo.Common.Interfaces;
using RentaZo.Translation;
using RentaZo.DocConverterFramework;
using RentaZo.DocConverters.RESX;

using RentaZo.Networking.Common;

namespace RentaZo.Translation2SQL
{
	/// <summary>
	/// Every value is set explicitly, so reordering the members keeps each stored number.
	/// </summary>
	public enum DocUpdateResult
	{
		CommitedNoServerUpdate = 0,
		CommitedRefreshGrid = 1,
		NotAllCommitedRefreshGrid = 2,
		ServerError = 3,
		DocumentRemovedFromProject = 4,
		DocumentAssignmentRoleIsChangedOnServer = 5,
	}

	[Serializable]
	public struct SQLDocumentRowTableEntry
	{
		public int DocumentID;
		public int FirstSegmentIdx;
		/// <summary>
		/// Nothing in the struct ties the lengths of these three lists together.
		/// </summary>
		public List<Segment> SrcSegments;
		public List<Segment> DestSegments;
		public List<TranslationSegmentStatus> RowStatus;
	}

	[Serializable]
	public struct SQLDocumentTableEntry
	{
		public int DocumentID;
		public string DocumentName;
		public bool IsView;
		public int NumberOfRows;
		public uint TimeStamp;
		public uint ImportedTimeStamp;
		/// <summary>
		/// The counters are unsigned, so they can never hold a negative value.
		/// </summary>
		public uint ConfirmedCount;
		public uint ProofreadCount;
		public uint LockedCount;
		public Guid ProjectGuid;
	}
}
