/*
 * Extends the basic lookup parameters with the servers to query and a role mask per GUID, and
 * converts the whole set to and from a compact binary form. CompactSave writes a flag header for
 * the optional parts and the two booleans. It then writes the server list and the main segment
 * unconditionally, then the optional parts, and finally the role masks inside a skip region. The
 * ByteBuffer constructor reads the same sequence and sets RoleMasks only from inside that region.
 */
using System;
using System.Collections.Generic;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;

using RentaZo.CoreStructures;

namespace RentaZo.TranslationMemory.Common
{
	public class ServerLookupParams : BasicLookupParams, ICompactSerializable
	{		
		public readonly LookupServerInfo[] LookupServerInfos;		

		/// <summary>
		/// Every constructor replaces this initializer: the two parameter constructors store the
		/// passed dictionary, null included, and the buffer constructor sets null unless flag 6 is
		/// read.
		/// </summary>
		public readonly Dictionary<Guid, ulong> RoleMasks = new Dictionary<Guid, ulong>();

		public ServerLookupParams(Segment segment, Segment precedingSegment, Segment followingSegment, string contextID,
			bool bestOnly, bool unambiguityCheck, LSCOptions lscOptions, LookupServerInfo[] lookupServerInfos,
			Dictionary<Guid, ulong> roleMasks) : base(segment,precedingSegment,followingSegment,contextID,bestOnly,unambiguityCheck, lscOptions)
		{			
			LookupServerInfos = lookupServerInfos;			
			RoleMasks = roleMasks;
		}

		public ServerLookupParams(BasicLookupParams lookupParams, LookupServerInfo[] lookupServerInfos,
			Dictionary<Guid, ulong> roleMasks) : base(lookupParams.Segment, lookupParams.PrecedingSegment, lookupParams.FollowingSegment, lookupParams.ContextId,
			lookupParams.BestOnly, lookupParams.UnambiguityCheck, lookupParams.LscOptions)
		{			
			LookupServerInfos = lookupServerInfos;			
			RoleMasks = roleMasks;
		}

		// ICompactSerializable

		public void CompactSave(ByteBuffer buf)
		{			
			var csh = new CompactSerializationHelper(buf, true, false);

			// Casting to object makes this a plain reference test, bypassing any equality operator
			// Segment may define.
			if ((object)PrecedingSegment != null)			
				csh.SetFlag(1);			

			if ((object)FollowingSegment != null)			
				csh.SetFlag(2);			

			if (ContextId != null)			
				csh.SetFlag(3);			

			// BestOnly and UnambiguityCheck are carried by their flags alone; no data bytes follow
			// for them.
			if (BestOnly)			
				csh.SetFlag(4);			

			if (LscOptions != null)			
				csh.SetFlag(5);

			if (RoleMasks != null)			
				csh.SetFlag(6);

			if(UnambiguityCheck)			
				csh.SetFlag(7);

			csh.SaveFlags();

			// The server list and the main segment have no flag and are always written, so the
			// reader takes them right after the header.
			buf.CompactSaveArray(LookupServerInfos);		
			Segment.CompactSave(buf);

			if ((object)PrecedingSegment != null)
			{
				PrecedingSegment.CompactSave(buf);
			}

			if ((object)FollowingSegment != null)
			{
				FollowingSegment.CompactSave(buf);
			}

			if (ContextId != null)
			{
				buf.WriteString(ContextId);
			}

			if (LscOptions != null)
			{
				LscOptions.CompactSave(buf);
			}

			csh.StartSkipBytesRegion();

			// Example: two entries write the count 2, then a GUID and an 8-byte value for each,
			// all within the skip region.
			if (RoleMasks != null)
			{
				buf.WriteCompactNumber(RoleMasks.Count);
				foreach (var kvp in RoleMasks)
				{
					buf.WriteGUID(kvp.Key);
					buf.Write8ByteUint(kvp.Value);
				}
			}

			csh.EndSkipBytesRegion();
		}

		public ServerLookupParams(ByteBuffer buf)
		{
			var csh = new CompactSerializationHelper(buf);

			BestOnly = csh.IsFlagSet(4);
			UnambiguityCheck = csh.IsFlagSet(7);
            LookupServerInfos = buf.CreateAndCompactLoadArray(false, b => new LookupServerInfo(b));

			Segment = new Segment(buf);

			if (csh.IsFlagSet(1))
			{
				PrecedingSegment = new Segment(buf);
			}

			if (csh.IsFlagSet(2))
			{
				FollowingSegment = new Segment(buf);
			}

			if (csh.IsFlagSet(3))
			{
				ContextId = buf.ReadString();
			}

			if (csh.IsFlagSet(5))
			{
				LscOptions = new LSCOptions(buf);
			}

			RoleMasks = null;
			if (csh.GetSkipBytes())
			{
				if (csh.IsFlagSet(6))
				{
					RoleMasks = new Dictionary<Guid, ulong>();
					// Entries go back through Dictionary.Add, which throws on a repeated GUID; a
					// dictionary written by CompactSave holds none.
					int n = buf.ReadCompactNumber();
					for (int i = 0; i < n; i++)
					{
						Guid g = buf.ReadGUID();
						ulong rolMask = buf.Read8ByteUint();
						RoleMasks.Add(g, rolMask);
					}
				}

				csh.SkipToEndOfSkipRegion();
			}

		}

		// END OF ICompactSerializable
	}
}
