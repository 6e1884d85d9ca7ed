/*
 * Defines position tags for legacy segments that write and read themselves in a compact binary
 * layout through a LegacyByteBuffer. LegacySegmentPart holds a position, a part id string and a
 * following-object flag. Its CompactSave and CompactLoad must keep the same field order: a 2-byte
 * position, a flag byte, then the string. It also parses ids in three ways: trimming trailing A/B
 * letters, reading a number, and ordering hierarchical labels such as L1#L3#L4# level by level.
 * LegacySubSegmentLookupInfo records a start, a length and an id for a span, and compares and
 * hashes by id alone.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Migration.Document
{
	[Serializable]
	internal class LegacyTag
	{
		#region Fields

		/// <summary>
		/// Every tag's position; LegacySegmentPart writes it through Write2ByteUint.
		/// </summary>
		public int pos = 0;
		#endregion

		#region Methods

		// override this to implement optimized saving in compact format
		public virtual void CompactSave(LegacyByteBuffer buf)
		{
			// Tags without their own compact format throw here, so any subclass saved in compact
			// form must override both methods.
			throw new Exception("Not implemented");
		}

		// override this to implement optimized loading in compact format
		public virtual void CompactLoad(LegacyByteBuffer buf)
		{
			throw new Exception("Not implemented");
		}
		#endregion
	}


	[Serializable]
	internal class LegacySegmentPart : LegacyTag
	{
		public String PartID;
		public bool HasFollowingObject;

		public LegacySegmentPart()
		{
			pos = 0;
			PartID = "none";
			HasFollowingObject = false;
		}

		public LegacySegmentPart Clone()
		{
			LegacySegmentPart sp = new LegacySegmentPart();
			sp.PartID = this.PartID;
			sp.pos = this.pos;
			sp.HasFollowingObject = this.HasFollowingObject;
			return sp;
		}

		public LegacySegmentPart(string partID)
		{
			pos = 0;
			PartID = partID;
			HasFollowingObject = false;
		}

		/// <summary>
		/// This is an overload, not an override of object.Equals, so collections using default
		/// equality ignore it; a null argument throws.
		/// </summary>
		public bool Equals(LegacySegmentPart sp)
		{
			return
				PartID == sp.PartID
				&& pos == sp.pos
				&& HasFollowingObject == sp.HasFollowingObject;
		}

		//
		// Method to recognize e.g. attribute parts in source segments.
		// Should be modified for every new input filter (actually new translatable attribute).
		//
		public String GetLabelIndex()
		{
			if (PartID == null || PartID.Length == 0)
				return null;
			// ignore span tags
			if (PartID.Contains("|"))
				return null;
			if (String.IsNullOrEmpty(PartID.Trim()))
				return null;
			else
			{
				// Removes every trailing 'A' or 'B', e.g. "L2#3AB" gives "L2#3"; an id made only
				// of those letters gives an empty string, not null.
				String res = PartID;
				while (res.Length > 0
					&& (res[res.Length - 1] == 'A' || res[res.Length - 1] == 'B'))
				{
					res = res.Remove(res.Length - 1);
				}
				return res;
			}
		}

		public int GetNumLabelIndex()
		{
			if (PartID == null || PartID.Length == 0)
			{
				return -1;
			}
			// Starts just after the last '#', or at 0 when there is none (-1 + 1); e.g. "L1#23x"
			// reads 23.
			int position = PartID.LastIndexOf('#') + 1;
			int res = 0;
			try
			{
				while (position < PartID.Length && Char.IsDigit(PartID[position]))
				{
					res = res * 10 + (int)PartID[position++] - '0';
				}
				// Only reached with no '#' and no leading digit; an id such as "L1#" returns 0,
				// not -1.
				if (position == 0)
				{
					return -1;
				}
				return res;
			}
			catch
			{
				return -1;
			}
		}

		public int GetNumLabelIndexForPreviewConversion()
		{
			if (PartID == null || PartID.Length == 0)
			{
				return -1;
			}
			// Same digit scan but from the start of the id: "12#x" gives 12, "x12" gives -1.
			int position = 0;
			int res = 0;
			try
			{
				while (position < PartID.Length && Char.IsDigit(PartID[position]))
				{
					res = res * 10 + (int)PartID[position++] - '0';
				}
				if (position == 0)
				{
					return -1;
				}
				return res;
			}
			catch
			{
				return -1;
			}
		}

		// for live preview
		public bool EqualsWithoutId(LegacySegmentPart sp)
		{
			return pos == sp.pos;
		}

		public override void CompactSave(LegacyByteBuffer buf)
		{
			// write it in compact format
			buf.Write2ByteUint(this.pos);
			// Bit 0 carries HasFollowingObject; this save never sets bit 1, which on load
			// announces an extension region after the string.
			byte flags = 0;
			if (this.HasFollowingObject) flags |= (1 << 0);
			buf.WriteByte(flags);
			buf.WriteString(this.PartID);
		}

		public override void CompactLoad(LegacyByteBuffer buf)
		{
			this.pos = buf.Read2ByteUint();
			byte flags = buf.ReadByte();
			this.HasFollowingObject = (flags & (1 << 0)) > 0;
			this.PartID = buf.ReadString();

			// OPTIONAL: read in future extension set
			if ((flags & (1 << 1)) > 0)
			{
				// Moves the buffer past the whole extension region so the next read starts at the
				// following data.
				int endPos = buf.GetSkipRegionEndPosition();
				buf.SkipToEndOfSkipRegion(endPos);
			}
		}

		/// <summary>
		/// Assumes the label is like L1#L3#L4#
		/// </summary>
		public static int CompareLabels(String aLabel, String bLabel)
		{
			// String equality, including both null, gives 0; a null label sorts before any
			// non-null one.
			if (aLabel == bLabel)
				return 0;
			if (aLabel == null)
				return -1;
			if (bLabel == null)
				return 1;

			// Compares level by level from level 1, e.g. "L1#L3#" against "L1#L4#" ties at 1, then
			// 3 < 4 gives -1; the label that runs out of levels first sorts lower, and -1 wins
			// when both run out together.
			int levelStart = 1;
			int la, lb;
			do
			{
				la = GetLevelLabel(aLabel, levelStart);
				lb = GetLevelLabel(bLabel, levelStart);
				++levelStart;
				if (la < 0)
					return -1;
				if (lb < 0)
					return 1;
				if (la > lb)
					return 1;
				if (lb > la)
					return -1;
			} while (la >= 0 && lb >= 0);

			// Should never get here
			throw new ApplicationException("SegmentPartLabel comparision failed");
		}

		/// <summary>
		/// Skips levelIdx-1 '#' characters, takes text up to the next '#', drops a leading 'L' and
		/// parses it: for "L1#L3#L4#" level 2 gives 3. A non-numeric level makes Int32.Parse throw.
		/// </summary>
		private static int GetLevelLabel(String label, int levelIdx)
		{
			int start = 0;
			for (int i = 0; i < levelIdx - 1; ++i)		// Search the nth '#' char
			{
				start = label.IndexOf('#', start) + 1;
				if (start == 0)
					return -1;
			}
			if (start >= label.Length)
				return -1;

			int end = label.IndexOf('#', start) - 1;
			if (end < 0)
				end = label.Length - 1;

			String sub = label.Substring(start, end - start + 1);
			if (sub.Length > 0 && sub[0] == 'L')		// Look like "L1#", so remove the first char before converting
				sub = sub.Remove(0, 1);
			return Int32.Parse(sub);
		}

		public bool CorrespondsToTranslatableAttribute()
		{
			// The same '|' test GetLabelIndex uses to skip span tags; a null PartID throws.
			return PartID.Contains("|");
		}

	}

	[Serializable]
	internal class LegacySubSegmentLookupInfo
	{
		#region Fields

		private int startPos = 0;
		private int length = 0;
		private string id;
		/// <summary>
		/// Optional payload; CompactSave throws when it is set, and the copy constructor clones it.
		/// </summary>
		private ICloneable tag = null;

		#endregion

		#region MiniSegment

		public void CompactSave(LegacyByteBuffer buf)
		{
			// set up flags
			ushort fe = 0;
			// Zero flags: bit 1 would announce a tag, which CompactLoad rejects.
			buf.Write2ByteUint(fe);
			buf.Write3ByteUint(this.startPos);
			buf.Write3ByteUint(this.length);
			buf.WriteString(this.id);
			if (this.tag != null) throw new InvalidProgramException("Tags are not supported yet in SubSegmentLookupInfo.CompactSave");

			// An empty skip region, kept so CompactLoad can always skip to its end.
			int x = buf.StartSkipBytesRegion();
			buf.EndSkipBytesRegion(x);
		}

		public void CompactLoad(LegacyByteBuffer buf)
		{
			ushort fe = (ushort)buf.Read2ByteUint();
			this.startPos = buf.Read3ByteUint();
			this.length = buf.Read3ByteUint();
			this.id = buf.ReadString();
			this.tag = null;
			if ((fe & (1 << 1)) != 0) throw new InvalidProgramException("Tags are not supported yet in SubSegmentLookupInfo.CompactSave");

			// read the extension region that is always written by CompactSave
			if ((fe | (1 << 0)) != 0)
			{
				int endPos = buf.GetSkipRegionEndPosition();
				buf.SkipToEndOfSkipRegion(endPos);
			}
		}


		#endregion MiniSegment

		#region Properties

		public int StartPos
		{
			get { return startPos; }
			set { this.startPos = value; }
		}

		public int Length
		{
			get { return length; }
			set { this.length = value; }
		}

		public string ID
		{
			get { return id; }
			set { this.id = value; }
		}

		public ICloneable Tag
		{
			get { return tag; }
			set { this.tag = value; }
		}

		#endregion

		#region Constructor, ...

		public LegacySubSegmentLookupInfo()
		{
		}

		public LegacySubSegmentLookupInfo(int _startPos, int _length, string _id)
		{
			this.startPos = _startPos;
			this.length = _length;
			this.id = _id;
			this.tag = null;
		}

		/// <summary>
		/// The copy receives tag's Clone() result rather than the same reference.
		/// </summary>
		public LegacySubSegmentLookupInfo(LegacySubSegmentLookupInfo rhs)
		{
			this.startPos = rhs.startPos;
			this.length = rhs.length;
			this.id = rhs.id;
			if (rhs.tag != null)
				this.tag = (ICloneable)rhs.tag.Clone();
		}

		public void SetIDFromTBNameAndEntryID(string tbName, int entryID)
		{
			// E.g. tbName "Main" and entryID 7 give "TB#Main-TB#7".
			this.id = "TB#" + tbName + "-TB#" + entryID;
		}

		/// <summary>
		/// Hash and equality use only id, so infos with different spans but one id are equal keys;
		/// a null id throws here.
		/// </summary>
		public override int GetHashCode()
		{
			return this.ID.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Casting a foreign type throws InvalidCastException; a null obj reaches the operator
			// and gives false.
			return this == (LegacySubSegmentLookupInfo)obj;
		}

		public static bool operator ==(LegacySubSegmentLookupInfo a, LegacySubSegmentLookupInfo b)
		{
			// The object casts force reference comparison instead of calling this operator again.
			if ((object)a == (object)b)
				return true;
			if ((object)a == null || (object)b == null)
				return false;
			return a.id == b.id;
		}

		public static bool operator !=(LegacySubSegmentLookupInfo a, LegacySubSegmentLookupInfo b)
		{
			return !(a == b);
		}

		#endregion Constructor, ...
	}
}
