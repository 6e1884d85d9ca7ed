using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Immutable.
    /// </summary>
    public class TagDefinitionAttribute : ICompactSerializable
    {
        private readonly string name;
        /// <summary>
        /// The name of the attribute.
        /// </summary>
        public string Name { get { return name; } }

        private readonly bool filtered;
        /// <summary>
        /// Whether the original value for the attribute can be modified by a filter.
        /// </summary>
        public bool Filtered { get { return filtered; } }

        private readonly bool required;
        /// <summary>
        /// Whether the attribute is required on the tag.
        /// </summary>
        public bool Required { get { return required; } }
        
        private readonly bool translatable;
        /// <summary>
        /// Whether the attribute is a translatable attribute for which a translation should be accepted from the user.
        /// </summary>
        public bool Translatable { get { return translatable; } }

        private readonly bool contentSpecific = true;
        /// <summary>
        /// Whether the attribute is content specific or includes shared information for all occurances of the attribute's tag.
        /// For example an element may have multiple attribute "style" occuring multiple times, each of them would be content specific.
        /// An element may have a id attribute which is created based on the number of such elements already in a document, therefore
        /// It is not content specific. We expect very small amount of such attributes from the average filter.
        /// </summary>
        public bool ContentSpecific { get { return contentSpecific; } }

        public TagDefinitionAttribute(string name, bool filtered, bool required, bool translatable, bool contentSpecific = true)
        {
            // A null or empty name becomes a fresh GUID string, so two attributes built without a
            // name never compare equal and Name is never empty here.
            this.name = string.IsNullOrEmpty(name) ? System.Guid.NewGuid().ToString() : name;
            this.filtered = filtered;
            this.required = required;
            this.translatable = translatable;
            this.contentSpecific = contentSpecific;
        }

        public bool Equals(TagDefinitionAttribute obj)
        {
            if (obj == null) { return false; }
            // Equals compares all five fields; GetHashCode below mixes the same five, so equal
            // attributes always hash equal.
            if (Name.Equals(obj.Name))
            {
                if (Filtered.Equals(obj.Filtered))
                {
                    if (Required.Equals(obj.Required))
                    {
                        if (Translatable.Equals(obj.Translatable))
                        {
                            return ContentSpecific.Equals(obj.ContentSpecific);
                        }
                    }
                }
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as TagDefinitionAttribute);
        }

        public override int GetHashCode()
        {
            int hashCode = 19;
            hashCode = hashCode * 31 + Name.GetHashCode();
            hashCode = hashCode * 31 + Filtered.GetHashCode();
            hashCode = hashCode * 31 + Required.GetHashCode();
            hashCode = hashCode * 31 + Translatable.GetHashCode();
            return hashCode * 31 + ContentSpecific.GetHashCode();
        }

        #region Compact serialization.
        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            //1st byte: 8 flags that are globaly applicable.
            if (filtered) { helper.SetFlag(1); }
            if (required) { helper.SetFlag(2); }
            if (translatable) { helper.SetFlag(3); }
            if (contentSpecific) { helper.SetFlag(4); }
            helper.SaveFlags();


            buf.WriteString(this.Name);
        }

        /// <summary>
        /// This constructor does not replace an empty name with a GUID; TagDefinitionElement's
        /// loader does that after reading.
        /// </summary>
        public TagDefinitionAttribute(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            //1st byte: 8 flags that are globaly applicable.
            this.filtered = helper.IsFlagSet(1);
            this.required = helper.IsFlagSet(2);
            this.translatable = helper.IsFlagSet(3);
            this.contentSpecific = helper.IsFlagSet(4);


            this.name = buf.ReadString();

            // Moves past any bytes left in the skip region, so the next object in the buffer
            // starts at the right position.
            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }
        #endregion
    }
}
