/*
 * Describes an inline tag at a position with a type, name, flags and attributes, and serializes it
 * compactly. CompactSave writes the position as a 2-byte uint, the type byte, the name, a flags
 * byte, then the attribute count and each Attr in turn, and CompactLoad reads the same order back.
 * Clone deep-copies the attributes, and the two comparison methods match tags by name, type and
 * attribute contents.
 */
using Bridarix.Utils.Serialization;
using System;
using Bridarix.Utils.CrossMachineSync;
using RentaZo.Common.Remoting;

namespace RentaZo.Common {
	[Serializable]
	public class ITag : Tag {
		#region member variables
		private ITagType type;
		private string name;
		private bool placeHolder;
		/// <summary>
		/// Starts as an empty array, so a fresh tag serializes a count of zero; the setter can
		/// still store null.
		/// </summary>
		private Attr[] attributes = new Attr[0];
		bool notEditable;
		#endregion

		#region ICompactSerializer Members

		public override void CompactSave(ByteBuffer buf) {
			buf.Write2ByteUint(pos);
			buf.WriteByte((byte)type);
			buf.WriteString(name);
			//flags
			byte bFlags = 0;
			if (placeHolder) {
				bFlags++;
			}
			if (notEditable) {
				bFlags += 4;
			}
			buf.WriteByte(bFlags);

			//attrs:
			buf.Write2ByteUint(attributes.Length);
			foreach (Attr a in attributes) {
				a.CompactSave(buf);
			}

		}

		public override void CompactLoad(ByteBuffer buf) {
			pos = buf.Read2ByteUint();
			type = (ITagType)buf.ReadByte();
			name = buf.ReadString();
			//flags
			byte bFlags = buf.ReadByte();
			placeHolder = (bFlags & 0x1) > 0;
			notEditable = (bFlags & 0x4) > 0;

			//attrs:
			attributes = new Attr[buf.Read2ByteUint()];
			for (int i = 0; i < attributes.Length; i++) {
				attributes[i] = new Attr();
				attributes[i].CompactLoad(buf);
			}
			// Bit 0x2 marks a skip region after the attributes, which is jumped over unread.
			if ((bFlags & 0x2) > 0) {
				int endPointer = buf.GetSkipRegionEndPosition();
				buf.SkipToEndOfSkipRegion(endPointer);
			}
		}
        #endregion

		#region properties
		/// <summary>
		/// tagname
		/// </summary>
		public string Name {
			get { return name; }
			set { name = value; }
		}
		/// <summary>
		/// enum type of the tag
		/// </summary>
		public ITagType Type {
			get { return type; }
			set { type = value; }
		}
		/// <summary>
		/// true if a tag should be visible after clean filter
		/// </summary>
		public bool PlaceHolder {
			get { return placeHolder; }
			set { placeHolder = value; }
		}

		/// <summary>
		/// Attributes of the tag
		/// </summary>
		public Attr[] Attributes {
			get { return attributes; }
			set { attributes = value; }
		}

		public int Position {
			get { return pos; }
			set { pos = value; }
		}
		public bool NotEditable {
			get { return notEditable; }
			set { notEditable = value; }
		}
		#endregion

		public ITag() {
		}

		public ITag(ITagType type, int pos) {
			this.type = type;
			this.pos = pos;
		}

        public bool IsNonEditable() {
            // A tag counts as non-editable when the flag is set or its name is one of two fixed
            // names, so those names stay locked whatever the flag says.
            return name == "tw:it" || name == "st:it" || notEditable;
        }
		public ITag Clone() {
			ITag t = new ITag();
			t.Type = Type;
			t.Position = Position;
			t.PlaceHolder = PlaceHolder;
			t.NotEditable = NotEditable;
			t.Name = Name;
			// A null attribute array stays null on the copy; otherwise each Attr is cloned, so
			// edits to the copy don't reach this tag.
			if (attributes != null) {
				t.Attributes = new Attr[attributes.Length];
				for (int iSegm = 0; iSegm < t.Attributes.Length; iSegm++) {
					t.Attributes[iSegm] = attributes[iSegm].Clone();
				}
			}
			return t;
		}

		/// <summary>
		/// Without attributes only name and type decide. With them, both arrays must be null, or of
		/// equal length with matching names and values at each index, so order matters and
		/// TextHolderSegment and Filtered are ignored.
		/// </summary>
		public bool Equals(ITag t, bool withAttributes) {
			if (Name != t.Name || Type != t.Type) {
				return false;
			}
			if (!withAttributes) {
				return true;
			}
			if (attributes == null && t.attributes == null) {
				return true;
			}
			if ((attributes == null && t.attributes != null) ||
				(attributes != null && t.attributes == null) ||
				attributes.Length != t.attributes.Length) {
				return false;
			}
			for (int i = 0; i < attributes.Length; i++) {
				if (attributes[i].Name != t.attributes[i].Name ||
					attributes[i].Value != t.attributes[i].Value) {
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Not an ordering: returns 1 when name or type differ, -1 when the attribute arrays differ
		/// in nullness, length or any name, value or segment, and 0 when all match. Placeholder and
		/// position are ignored.
		/// </summary>
		public int CompareToWithoutPlaceholderWithAttributes(ITag t) {
			if (t.name != name) {
				return 1;
			}
			if (t.type != type) {
				return 1;
			}
			if (attributes == null && t.attributes == null) {
				return 0;
			}
			if ((attributes == null && t.attributes != null) ||
				(attributes != null && t.attributes == null) ||
				attributes.Length != t.attributes.Length) {
				return -1;
			}
			for (int i = 0; i < attributes.Length; i++) {
				if (attributes[i].Name != t.attributes[i].Name ||
					attributes[i].Value != t.attributes[i].Value ||
					attributes[i].TextHolderSegment != t.attributes[i].TextHolderSegment
					) {
					return -1;
				}
			}
			return 0;
		}
	}
}
