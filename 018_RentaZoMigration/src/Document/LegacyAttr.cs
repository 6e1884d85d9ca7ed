/*
 * Holds one attribute of an inline tag: a name, an optional value, a text holder segment number
 * and a filtered flag. CompactSave and CompactLoad write and read these fields through
 * LegacyByteBuffer in one fixed order, led by a flags byte, so a loader must consume them exactly
 * as they were saved. Clone copies all four fields.
 */
using System;
using System.Xml.Serialization;
using RentaZo.Migration.Document;


namespace RentaZo.Migration.Document
{
    [Serializable]
    internal class LegacyAttr
    {
        string name;
        string val;
        int textHolderSegment;
        bool filtered;

        /// <summary>
        /// In the flags byte, 1 means a value follows the name and 2 means filtered, so a filtered
        /// attribute with a value writes 3. The name is written even when null and then reads back
        /// as an empty string.
        /// </summary>
        public void CompactSave(LegacyByteBuffer buf)
        {
            byte b = 0;
            if (this.val != null) b += 1;

            if (this.filtered)
                b += 2;

            // 4 is reserved for skip region info
            buf.WriteByte(b);

            buf.WriteString(this.name);
            if (this.val != null)
            {
                buf.WriteString(this.val);
            }
            // Under the default unchecked conversion a negative segment becomes a large uint here
            // and is cast back to int on load, so it survives the round trip.
            buf.WriteUint((uint) this.TextHolderSegment);
            
        }


        /// <summary>
        /// The buffer must be positioned at a record written by CompactSave. When flag 1 is clear,
        /// val is not assigned, so a fresh instance keeps null. Flag 4 means a skip region follows
        /// the segment: its 3-byte length is read and the cursor jumps past the region's bytes.
        /// </summary>
        public void CompactLoad(LegacyByteBuffer buf)
        {            
            byte b = buf.ReadByte();
            this.name = buf.ReadString();

            if ((b & 0x1) != 0)
            {
                this.val = buf.ReadString();
            }

            if ((b & 0x2) != 0)
            {
                this.filtered = true;
            }
            else
            {
                this.filtered = false;
            }

            TextHolderSegment =(int) buf.ReadUint();

            if ((b & 0x4) > 0)
            {
                int skipRegionEndPoz = buf.GetSkipRegionEndPosition();
                buf.SkipToEndOfSkipRegion(skipRegionEndPoz);
            }
        }


        /// <summary>
        /// The name of the attribute.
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

        
        public int TextHolderSegment
        {
            get
            {
                return this.textHolderSegment;
            }
            set
            {
                textHolderSegment = value;
            }
        }


        /// <summary>
        /// The value of the attribute. Nullable.
        /// </summary>
        public string Value
        {
            get
            {
                return val;
            }
            set
            {
                val = value;
            }
        }


        public bool Filtered
        {
            get
            {
                return filtered;
            }
            set
            {
                this.filtered = value;
            }
        }


        ///<summary>
        ///Creates a new LegacyAttr object that is a copy of the current instance.
        ///</summary>
        ///<returns>A new LegacyAttr object that is a copy of this instance.</returns>
        public LegacyAttr Clone()
        {
            LegacyAttr o = new LegacyAttr();
            
            o.Value = this.Value;
            o.TextHolderSegment = this.TextHolderSegment;
            o.Name = this.Name;
            o.Filtered = this.Filtered;
            return o;
        }
    }
}
