/*
 * Holds one named attribute with an optional value, a filtered flag and a segment number, and
 * converts it to and from compact binary. CompactSave and CompactLoad must stay in step: a flags
 * byte, the name, the value only when flag 0x1 is set, then the segment as a uint.
 */
using Bridarix.Utils.Serialization;
using System;
using RentaZo.Common.Remoting;

namespace RentaZo.Common {
	[Serializable]
	public class Attr : ICompactSerializer {
		#region ICompactSerializer Members
		public void CompactSave(ByteBuffer buf) {
			//flags
			byte bFlags = 0;
			// Bit 0x1 marks a present value and bit 0x2 the filtered flag, so a null value writes
			// nothing and reads back as null.
			if (val != null) {
				bFlags++;
			}
			if (filtered) {
				bFlags += 2;
			}

			buf.WriteByte(bFlags);
			buf.WriteString(name);
			if (val != null) {
				buf.WriteString(val);
			}
			buf.WriteUint((uint)TextHolderSegment);
		}

		public void CompactLoad(ByteBuffer buf) {
			byte bFlags = buf.ReadByte();
			name = buf.ReadString();
			if ((bFlags & 0x1) != 0) {
				val = buf.ReadString();
			}
			if ((bFlags & 0x2) != 0) {
				filtered = true;
			} else {
				filtered = false;
			}
			TextHolderSegment = (int)buf.ReadUint();
			// Bit 0x4 marks a trailing skip region, which the reader jumps past without reading.
			if ((bFlags & 0x4) > 0) {
				int endPointer = buf.GetSkipRegionEndPosition();
				buf.SkipToEndOfSkipRegion(endPointer);
			}
		}
		#endregion
		#region member variables
		private string name;
		private string val;
		private int textHolderSegment;
		private bool filtered;

		#endregion
		#region Properties

		public string Name {
			get { return name; }
			set { name = value; }
		}

		public int TextHolderSegment {
			get { return textHolderSegment; }
			set { textHolderSegment = value; }
		}

		public string Value {
			get { return val; }
			set { val = value; }
		}

		public bool Filtered {
			get { return filtered; }
			set { filtered = value; }
		}

		#endregion
		public Attr Clone() {
			return new Attr() { 
				Value = Value, 
				TextHolderSegment = TextHolderSegment, 
				Name = Name, 
				Filtered = Filtered 
			};
		}
	}
}
