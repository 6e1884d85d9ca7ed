using System;
using System.Text;
using System.Collections.Generic;

namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Dump information for a desktop document sync operation.
	/// </summary>
	[Serializable]
	public class DesktopDocSyncDump
	{
		/// <summary>
		/// Plain document name. This can be displayed to help identifying this
		/// dump instance.
		/// </summary>
		public string DocumentName;
		/// <summary>
		/// Identifies the document together with TargetLang. ToString writes the language before
		/// the guid.
		/// </summary>
		public Guid DocumentGuid;
		public string TargetLang;

		/// <summary>
		/// When the synchronization operation actually took place.
		/// </summary>
		public DateTime SyncOperationDateTime;
		public string ModifyingUser;

		public List<Guid> ClientSourceGuids;
		public List<int> ClientChangesIndexes;
		public List<Segment> ClientChangesSourceSegments;

		public List<Guid> ServerBeforeSourceGuids;
		public List<Segment> ServerBeforeSourceSegments;

		/// <summary>
		/// The interesting part. All lists.
		/// The regions denote contiguous places in the Server and Client sides where
		/// split or join has occured. When no split or join ocurred, the common source
		/// guids are removed from the server and the client. Whatever comes after that
		/// (client/split-joins/server) contains the interesting parts.
		/// </summary>
		[Serializable]
		public struct SplitJoinRegion
		{
			public Range LocalDocument;
			public Range ReceivedSegments;
		}

		public List<SplitJoinRegion> SplitJoinRegions;

		public List<Guid> ServerAfterSourceGuids;
		public List<Segment> ServerAfterSourceSegments;

		public override string ToString()
		{
			// The placeholders are out of order on purpose, so the guid is printed last.
			return string.Format("{0} {1} {2} {4} {3}",
				SyncOperationDateTime.ToString(),
				ModifyingUser,
				DocumentName,
				DocumentGuid,
				TargetLang
				);
		}

		/// <summary>
		/// The index and segment lists are read in parallel, so ClientChangesSourceSegments must be
		/// at least as long as ClientChangesIndexes. Indexes are printed one-based, while the guid
		/// list is printed zero-based.
		/// </summary>
		public string ToStringClientChanges()
		{
			StringBuilder tmp = new StringBuilder();

			tmp.AppendLine("Client changes");
			for (int i = 0; i < ClientChangesIndexes.Count; i++)
			{
				tmp.Append(ClientChangesIndexes[i] + 1);
				tmp.Append(" ");
				tmp.Append(ClientChangesSourceSegments[i].Id);
				tmp.Append(" ");
				tmp.Append(ClientChangesSourceSegments[i].Text);
				tmp.AppendLine();
			}

			tmp.AppendLine();
			tmp.AppendLine("Client source guids");
			for (int i = 0; i < ClientSourceGuids.Count; i++)
			{
				tmp.AppendLine(string.Format("[{0}] {1}", i, ClientSourceGuids[i]));
			}

			return tmp.ToString();
		}

		public string ToStringSplitJoin()
		{
			StringBuilder tmp = new StringBuilder();

			tmp.AppendLine("Split/Joins discovered by the server");
			tmp.AppendLine();

			// Throws if SplitJoinRegions is null. An empty list prints only the heading.
			foreach (SplitJoinRegion region in SplitJoinRegions)
			{
				tmp.AppendLine(string.Format("Server doc: {0}-{1}",
					region.LocalDocument.First, region.LocalDocument.Last));
				tmp.AppendLine(string.Format("Received form client: {0}-{1}",
					region.ReceivedSegments.First, region.ReceivedSegments.Last));
				tmp.AppendLine();
			}

			return tmp.ToString();
		}

		public string ToStringServerBefore()
		{
			StringBuilder tmp = new StringBuilder();

			tmp.AppendLine("Server document before sync");
			tmp.AppendLine();

			// ServerBeforeSourceSegments must be at least as long as the guid list. The same
			// applies to the after-sync lists.
			for (int i = 0; i < ServerBeforeSourceGuids.Count; i++)
			{
				tmp.AppendLine(string.Format("[{0}] {1} {2}", i,
					ServerBeforeSourceGuids[i], ServerBeforeSourceSegments[i].Text));
			}

			return tmp.ToString();
		}

		public string ToStringServerAfter()
		{
			StringBuilder tmp = new StringBuilder();

			tmp.AppendLine("Server document after sync");
			tmp.AppendLine();

			for (int i = 0; i < ServerAfterSourceGuids.Count; i++)
			{
				tmp.AppendLine(string.Format("[{0}] {1} {2}", i,
					ServerAfterSourceGuids[i], ServerAfterSourceSegments[i].Text));
			}

			return tmp.ToString();
		}
	}
}
