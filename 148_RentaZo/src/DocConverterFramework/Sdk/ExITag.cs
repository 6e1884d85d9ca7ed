using System;

namespace RentaZo.DocConverterFramework.Sdk
{
    [Serializable]
    public sealed class ExITag : ExTag
    {
        /// <summary>
        /// Tag name
        /// </summary>
        public string Name;
        /// <summary>
        /// Tag type.
        /// </summary>
        public ExITagType Type;
        /// <summary>
        /// Set to true if you don't have to show the tag in the textedit.
        /// </summary>
        public bool PlaceHolder;
        /// <summary>
        /// Set to true if you don't have to allow the tag to be edited.
        /// </summary>
        public bool NotEditable;

        public int Position
        {
            get { return this.pos; }
            set { this.pos = value; }
        }

        /// <summary>
        /// Array of attributes.
        /// </summary>
        public ExAttr[] Attributes = new ExAttr[0];

        public ExITag()
        {
        }

        public ExITag(ExITagType type, int pos)
        {
            this.Type = type;
            this.pos = pos;
        }

        /// <summary>
        /// Position and the PlaceHolder and NotEditable flags are not set from the XML tag.
        /// </summary>
        public ExITag(Common.RentaZoXmlITag tag)
        {
            this.Name = tag.Name;
            this.Type = tag.Type.ConvertToExITagType();

            this.Attributes = new ExAttr[tag.Attributes.Length];

            for (int i = 0; i < tag.Attributes.Length; i++)
            {
                this.Attributes[i] = new ExAttr(tag.Attributes[i]);
            }
        }

        /// <summary>
        /// Deep-copies the attributes and keeps the NotEditable flag on the clone. Throws
        /// if any attribute entry is null.
        /// </summary>
        public ExITag Clone()
        {
            ExITag result = new ExITag();

            result.Type = this.Type;
            result.Position = this.Position;
            result.PlaceHolder = this.PlaceHolder;
            result.NotEditable = this.NotEditable;
            result.Name = this.Name;

            if (this.Attributes != null)
            {
                result.Attributes = new ExAttr[this.Attributes.Length];
                for (int i = 0; i < result.Attributes.Length; i++)
                {
                    result.Attributes[i] = this.Attributes[i].Clone();
                }
            }

            return result;
        }

        /// <summary>
        /// Compares attributes
        /// </summary>
        public bool Equals(ExITag t, bool withAttributes)
        {
            return Equals(t, withAttributes, true);
        }

        /// <summary>
        /// Attributes are compared by position, so the same attributes in a different order count
        /// as different. Throws on a null t.
        /// </summary>
        public bool Equals(ExITag t, bool withAttributes, bool compareAttVals)
        {
            if (this.Name != t.Name || this.Type != t.Type)
            {
                return false;
            }

            if (!withAttributes)
            {
                return true;
            }

            // Same array instance, or both null, counts as equal.
            if (this.Attributes == t.Attributes)
            {
                return true;
            }

            if (this.Attributes == null && t.Attributes != null
                || this.Attributes != null && t.Attributes == null
                || this.Attributes.Length != t.Attributes.Length)
            {
                return false;
            }

            for (int i = 0; i < this.Attributes.Length; i++)
            {
                if (this.Attributes[i].Name != t.Attributes[i].Name || (compareAttVals && this.Attributes[i].Value != t.Attributes[i].Value))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
