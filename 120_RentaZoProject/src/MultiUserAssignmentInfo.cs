/*
 * Holds one role's assignment state (role number, assigned user names, bidding permission, bidding
 * status and rejection) and converts it to and from a compact binary form. CompactSave writes the
 * two booleans as helper flags, then the role, names and status inside a skip-bytes region. The
 * ByteBuffer constructor reads the flags and then the region fields, so the field order inside the
 * region must match between the two.
 */
using System.Collections.Generic;
using System.Linq;
using Bridarix.Utils.Serialization;
using RentaZo.Networking.Common;

namespace RentaZo.Project
{
	/// <summary>
	/// This class stores multiuser assignment information for a control point in <see cref="WorkflowStatusTreeTable"/>.
	/// The assignment information shows who is assigned to the task.
	/// An assignment is possible for each role (translator, reviewer 1 and so on.)
	/// </summary>
	public class MultiUserAssignmentInfo
		: ICompactSerializable
	{
		public ushort Role { get => role; set => role = value; }

		public List<string> AssignedUserNames { get => assignedUserNames; set => assignedUserNames = value; }

		public bool UserCanBid { get => userCanBid; set => userCanBid = value; }

		public Networking.Common.ServerProject.BiddingStatus BiddingStatus { get => biddingStatus; set => biddingStatus = value; }

		public bool BiddingRejected { get => biddingRejected; set => biddingRejected = value; }

		private ushort role;
		private List<string> assignedUserNames;
		private bool userCanBid;
		private Networking.Common.ServerProject.BiddingStatus biddingStatus;
		private bool biddingRejected;

		public MultiUserAssignmentInfo()
		{
		}

		public void CompactSave(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf, true);

			// The booleans travel as flags 1 and 2 rather than region bytes, and the loading
			// constructor tests the same flag numbers.
			if (userCanBid)
				helper.SetFlag(1);

			if (biddingRejected)
				helper.SetFlag(2);

			helper.SaveFlags();

			helper.StartSkipBytesRegion();
			// The role takes exactly two bytes, which covers the full ushort range.
			buf.WriteNByteUint(2, role);
			buf.CompactSaveArray(assignedUserNames);
			// The status is written as one byte, and the load side casts that byte back to the
			// enum type.
			buf.WriteByte((byte)biddingStatus);
			helper.EndSkipBytesRegion();
		}

		public MultiUserAssignmentInfo(ByteBuffer buf)
		{
			CompactSerializationHelper helper = new CompactSerializationHelper(buf);

			userCanBid = helper.IsFlagSet(1);
			biddingRejected = helper.IsFlagSet(2);

			// When this returns false, role and status keep their defaults and assignedUserNames
			// stays null.
			if (helper.GetSkipBytes())
			{
				role = (ushort)buf.ReadNByteUint(2);
				assignedUserNames = buf.CreateAndCompactLoadArrayString().ToList();
				biddingStatus = unchecked((Networking.Common.ServerProject.BiddingStatus)buf.ReadByte());
				helper.SkipToEndOfSkipRegion();
			}
		}
	}
}
