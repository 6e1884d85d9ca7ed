/*
 * Represents an inline tag with a position, a type, a name, placeholder and not-editable flags and
 * an array of LegacyAttr. It saves and loads these through LegacyByteBuffer in a fixed field order
 * that ends with the attributes. Clone copies the attributes deeply. The Equals overloads and
 * CompareToWithoutPlaceholderWithAttributes compare name, type and, optionally, the attributes,
 * and they all ignore position and both flags.
 */
using System;
using RentaZo.Migration.Document;
using System.Xml.Serialization;


namespace RentaZo.Migration.Document
{
    [Serializable]
    internal class LegacyITag : LegacyTag
    {
        /// <summary>
        /// Starts as an empty array, so CompactSave can read Length on a new tag; the Attributes
        /// setter can still store null.
        /// </summary>
        private LegacyAttr[] attributes = new LegacyAttr[0];
        private LegacyITagType type;
        private string name;
        private bool placeHolder;
        private bool notEditable = false;

        /// <summary>
        /// Fields are written in this order: position (2 bytes), type (1 byte), name, flags byte,
        /// attribute count (2 bytes), then the attributes. Flag 1 is placeholder and flag 4 is not
        /// editable, so both set gives 5; flag 2 marks a skip region that only CompactLoad handles.
        /// Position and count must be within 0 to 65535, and the type is cut to one byte.
        /// </summary>
        public override void CompactSave(LegacyByteBuffer buf)
        {
            byte specialNotEditableNeedByte = 0;
            buf.Write2ByteUint(this.pos);

            byte typeByte = (byte)this.type;
            buf.WriteByte(typeByte);

            buf.WriteString(this.name);

            if (this.placeHolder)
                specialNotEditableNeedByte += 1;

            if (this.notEditable)
                specialNotEditableNeedByte += 4;

            buf.WriteByte(specialNotEditableNeedByte);

            buf.Write2ByteUint(this.attributes.Length);
            foreach (LegacyAttr a in this.attributes)
                a.CompactSave(buf);
        }


        public override void CompactLoad(LegacyByteBuffer buf)
        {
            this.pos = buf.Read2ByteUint();
            this.type = (LegacyITagType)buf.ReadByte();
            this.name = buf.ReadString();

            byte b = buf.ReadByte();
            this.placeHolder = (b & 0x1) > 0;
            this.notEditable = (b & 0x4) > 0;

            // Replaces the attribute array with a new one of the saved count, and
            // LegacyAttr.CompactLoad fills each entry in order.
            attributes = new LegacyAttr[buf.Read2ByteUint()];
            for (int i = 0; i < attributes.Length; i++)
            {
                attributes[i] = new LegacyAttr();
                attributes[i].CompactLoad(buf);
            }

            // A flagged skip region comes after the attributes, so it is read only once they have
            // all been consumed.
            if ((b & 0x2) > 0)
            {
                int skipRegionEndPoz = buf.GetSkipRegionEndPosition();
                buf.SkipToEndOfSkipRegion(skipRegionEndPoz);
            }
        }


        /// <summary>
        /// Name of the tag
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }


        /// <summary>
        /// Type of the tag.
        /// </summary>
        public LegacyITagType Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }


        /// <summary>
        /// Indicates whether the tag is a placeholder.
        /// </summary>
        public bool PlaceHolder
        {
            get
            {
                return placeHolder;
            }
            set
            {
                placeHolder = value;
            }
        }


        /// <summary>
        /// Attributes of the tag.
        /// </summary>
        public LegacyAttr[] Attributes
        {
            get
            {
                return attributes;
            }
            set
            {
                attributes = value;
            }
        }

        /// <summary>
        /// Hides the inherited Position with one backed by pos. Code that holds the tag typed as
        /// LegacyTag binds to the base member instead.
        /// </summary>
        public new int Position
        {
            get
            {
                return this.pos;
            }
            set
            {
                this.pos = value;
            }
        }

        public bool NotEditable
        {
            get
            {
                return this.notEditable;
            }
            set
            {
                notEditable = value;
            }
        }
        public LegacyITag()
        {
        }
        public LegacyITag(LegacyITagType type, int pos)
        {
            this.type = type;
            this.pos = pos;
        }
        /// <summary>
        /// Returns true when the name is exactly "tw:it" or "st:it" (the comparison is
        /// case-sensitive) or when NotEditable is set.
        /// </summary>
        public bool IsNonEditable()
        {
            return this.name == "tw:it" || this.name == "st:it" ||
                   notEditable;
        }


        /// <summary>
        /// Copies each attribute, so the clone and the original share no attribute instances.
        /// </summary>
        public LegacyITag Clone()
        {
            LegacyITag o = new LegacyITag();

            o.Type = this.Type;
            o.Position = this.Position;
            o.PlaceHolder = this.PlaceHolder;
            o.NotEditable = this.NotEditable;
            o.Name = this.Name;
            // If this tag's attributes are null, the clone keeps the empty array from its field
            // initializer, so null becomes empty.
            if (this.attributes != null)
            {
                o.Attributes = new LegacyAttr[this.attributes.Length];
                for (int i = 0; i < o.Attributes.Length; i++)
                {
                    o.Attributes[i] = this.attributes[i].Clone();
                }
            }
            return o;
        }


        /// <summary>
        /// Attribute values are also compared whenever withAttributes is true.
        /// </summary>
        public bool Equals(LegacyITag t, bool withAttributes)
        {
            return Equals(t, withAttributes, true);
        }


        public bool Equals(LegacyITag t, bool withAttributes, bool compareAttVals)
        {
            if (this.Name != t.Name)
                return false;
            if (this.Type != t.Type)
                return false;

            if (!withAttributes)
                return true;

            // The same array, or two null arrays, counts as equal. This return also keeps the
            // Length check below from running on two null arrays.
            if (this.attributes == t.attributes)
                return true;

            if ((this.attributes == null && t.attributes != null) ||
                (this.attributes != null && t.attributes == null) ||
                this.attributes.Length != t.attributes.Length)
                return false;

            // Attributes are matched by index, so the same attributes in a different order compare
            // unequal. TextHolderSegment and Filtered are not compared.
            for (int i = 0; i < this.attributes.Length; i++)
            {
                if (this.attributes[i].Name != t.attributes[i].Name)
                    return false;
                if (compareAttVals && (this.attributes[i].Value != t.attributes[i].Value))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The result is not an ordering. It returns 1 when name or type differ, -1 when the
        /// attributes differ in count, name, value or TextHolderSegment, and 0 when all of these
        /// match. Placeholder, not-editable, position and Filtered are not compared.
        /// </summary>
        public int CompareToWithoutPlaceholderWithAttributes(LegacyITag t)  
        {
            if (t.name != name)
                return 1;

            if (t.type != type)
                return 1;

            if (this.attributes == null && t.attributes == null)
                return 0;

            if ((this.attributes == null && t.attributes != null) ||
                (this.attributes != null && t.attributes == null) ||
                this.attributes.Length != t.attributes.Length)
                return -1;

            for (int i = 0; i < this.attributes.Length; i++)
            {
                if (this.attributes[i].Name != t.attributes[i].Name)
                    return -1;
                if (this.attributes[i].Value != t.attributes[i].Value)
                    return -1;
                if (this.attributes[i].TextHolderSegment != t.attributes[i].TextHolderSegment)
                    return -1;
            }
            return 0;
        }

    }
}
