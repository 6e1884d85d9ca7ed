/*
 * Holds one user's workflow assignment on a server project document and reads and writes it in a
 * compact binary form. CompactSave writes a flag set, then the basic workflow info, three handoff
 * bytes, the optional division array, and a skip region holding the multi-user assignments; the
 * ByteBuffer constructor reads them back in that same order, so both sides must change together.
 * The query methods look up the multi-user entries by role to get assigned users, bidding status
 * and whether the user can bid.
 */
using RentaZo.Networking.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project
{
    using Bridarix.Utils;
    using Bridarix.Utils.Serialization;

	/// <summary>
	/// This stores information on the assignement of a user on a project document on the server. This is a subset of
	/// ProjectDocumentAssignment, and must be kept in sync.
	/// </summary>
	public class WorkflowInfo : ICompactSerializable
	{
		byte translatorHandoffStatus;
		byte reviewer1HandoffStatus;
		byte reviewer2HandoffStatus;
		/// <summary>
		/// Starts as an empty array so both a new instance and a read without flag 4 still have an
		/// array to search.
		/// </summary>
		MultiUserAssignmentInfo[] multiUserAssignmentInfo = new MultiUserAssignmentInfo[0];
		bool isDeleted;
		
		/// <summary>
		/// Stays null unless flag 2 was read; an empty but non-null array is still flagged and
		/// written.
		/// </summary>
		DocDivisionInfo[] assignedDivisions;

		public WorkflowInfo()
		{
		}

		public WorkflowInfo(ByteBuffer buf)
		{
			CompactSerializationHelper sh = new CompactSerializationHelper(buf);
			this.IsDeleted = sh.IsFlagSet(1);
			this.BasicWorkflowInfo = new BasicWorkflowInfo(buf);
			translatorHandoffStatus = buf.ReadByte();
			reviewer1HandoffStatus = buf.ReadByte();
			reviewer2HandoffStatus = buf.ReadByte();

			if (sh.IsFlagSet(2))
			{
				assignedDivisions = buf.CreateAndCompactLoadArray(false, b => new DocDivisionInfo(b));
			}

			// The multi-user array lives inside the skip region; after reading it, the reader
			// moves to the region's end via SkipToEndOfSkipRegion.
			if (sh.GetSkipBytes())
			{
				if (sh.IsFlagSet(4))
				{
					multiUserAssignmentInfo = buf.CreateAndCompactLoadArray(false, b => new MultiUserAssignmentInfo(b));
				}
				sh.SkipToEndOfSkipRegion();
			}
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper sh = new CompactSerializationHelper(buf, true, false);

			if (this.IsDeleted) sh.SetFlag(1);
			
			if (this.AssignedDivisions != null) sh.SetFlag(2);

			// Flag 4 is set only for a non-empty array, so a null or empty array is not written
			// and reads back as the default empty array.
			if (this.MultiUserAssignmentInfo != null && this.MultiUserAssignmentInfo.Length > 0)
			{
				sh.SetFlag(4);
			}
			// The flags are saved before any payload because the reading constructor checks them
			// before it reads the rest.
			sh.SaveFlags();
			
			BasicWorkflowInfo.CompactSave(buf);
			buf.WriteByte(translatorHandoffStatus);
			buf.WriteByte(reviewer1HandoffStatus);
			buf.WriteByte(reviewer2HandoffStatus);
			
			if (this.AssignedDivisions != null) buf.CompactSaveArray(AssignedDivisions, false);

			// The skip region must be written last, matching where the reading constructor looks
			// for it.
			sh.StartSkipBytesRegion();
			if (this.MultiUserAssignmentInfo != null && this.MultiUserAssignmentInfo.Length > 0)
			{
				buf.CompactSaveArray(this.MultiUserAssignmentInfo, false);
			}
			sh.EndSkipBytesRegion();
		}

		/// <summary>
		/// Readonly, yet the ByteBuffer constructor still replaces it, which C# allows in a
		/// constructor.
		/// </summary>
		public readonly BasicWorkflowInfo BasicWorkflowInfo = new BasicWorkflowInfo();

		#region BasicWorkflowInfo compatibility
		public TimeStamp Deadline
		{
			get { return BasicWorkflowInfo.Deadline; }
			set { BasicWorkflowInfo.Deadline = value; }
		}

		public ushort Role
		{
			get { return BasicWorkflowInfo.Role; }
			set { BasicWorkflowInfo.Role = value; }
		}

		public bool IsDeadlineApplicable
		{
			get { return BasicWorkflowInfo.IsDeadlineApplicable; }
		}
		
		public ushort WorkFlowStatus
		{
			get { return BasicWorkflowInfo.WorkFlowStatus; }
			set { BasicWorkflowInfo.WorkFlowStatus = value; }
		}
	#endregion BasicWorkflowInfo compatibility

		public byte TranslatorHandoffStatus
		{
			get { return translatorHandoffStatus; }
			set { translatorHandoffStatus = value; }
		}

		public byte Reviewer1HandoffStatus
		{
			get { return reviewer1HandoffStatus; }
			set { reviewer1HandoffStatus = value; }
		}

		public byte Reviewer2HandoffStatus
		{
			get { return reviewer2HandoffStatus; }
			set { reviewer2HandoffStatus = value; }
		}

		/// <summary>
		/// This array must always be indexable from 0.
		/// </summary>
		public MultiUserAssignmentInfo[] MultiUserAssignmentInfo
		{
			get { return multiUserAssignmentInfo; }
			set { multiUserAssignmentInfo = value; }
		}

		/// <summary>
		/// Returns the user names of the single entry for this role unless its bidding was
		/// rejected, and an empty list otherwise; Single throws if two entries share the role.
		/// </summary>
		public List<string> GetAssignedUsers(ushort role)
		{
			if (multiUserAssignmentInfo != null)
			{
				if (multiUserAssignmentInfo.Any(ai => ai.Role.Equals(role)) &&
					!multiUserAssignmentInfo.Single(ai => ai.Role.Equals(role)).BiddingRejected)
				{
					return multiUserAssignmentInfo.Single(ai => ai.Role.Equals(role)).AssignedUserNames;
				}
			}
			return new List<string>();
		}

		public Networking.Common.ServerProject.BiddingStatus GetBiddingStatus(ushort role)
		{
			if (multiUserAssignmentInfo != null)
			{
				if (multiUserAssignmentInfo.Any(ai => ai.Role.Equals(role)))
				{
					// Single throws if more than one entry has this role.
					return multiUserAssignmentInfo.Single(ai => ai.Role.Equals(role)).BiddingStatus;
				}
			}
			//  if biddingStatus is missing (null or has no records) because the server has doesn't support bids
			//  then the XliffMetaData should not sent anyway
			//  In every case Networking.Common.ServerProject.BiddingStatus.UserNotAsgined is OK
			return (Networking.Common.ServerProject.BiddingStatus)0xFF;
		}
		
		/// <summary>
		/// When the MQXliff user is on an asssigned workflow phase
		/// </summary>
		public bool UserCanBid()
		{
			if (multiUserAssignmentInfo != null)
			{
				return multiUserAssignmentInfo.Any(ai => ai.UserCanBid);
			}
			return false;
		}

		/// <summary>
		/// When the MQXliff user is on assigned workflow phase
		/// for a current workflow state
		/// </summary>
		public bool UserCanBidInCurrentWorkflowPhase()
		{
			// Maps the workflow status to the role whose bidding counts: 0, 1000 and 2000 check
			// role 1000; 3000 and 4000 check 2000; 5000 and 6000 check 3000. For example, status
			// 4000 is true only if a role-2000 entry has UserCanBid set.
			switch (WorkFlowStatus)
			{
				case 0:
				case 1000:
				case 2000:
					if (multiUserAssignmentInfo != null)
					{
						return multiUserAssignmentInfo.Any(ai => ai.UserCanBid && ai.Role == 1000);
					}
					return false;
				case 3000:
				case 4000:
					if (multiUserAssignmentInfo != null)
					{
						return multiUserAssignmentInfo.Any(ai => ai.UserCanBid && ai.Role == 2000);
					}
					return false;
				case 5000:
				case 6000:
					if (multiUserAssignmentInfo != null)
					{
						return multiUserAssignmentInfo.Any(ai => ai.UserCanBid && ai.Role == 3000);
					}
					return false;
				default:                    
					//  on assigned phases
					//  ready, trsp, rev1p, rev2p, prjc
					break;
			}
			return false;
		}

		public bool IsDeleted
		{
			get { return this.isDeleted; }
			set { this.isDeleted = value; }	
		}
		
		public DocDivisionInfo[] AssignedDivisions
		{
			get { return assignedDivisions; }
			set { assignedDivisions = value; }
		}

		public WorkflowInfo Clone()
		{
			// MemberwiseClone is shallow, so the copy shares the BasicWorkflowInfo object and both
			// arrays with the original.
			return (WorkflowInfo)this.MemberwiseClone();
		}
	}
}
