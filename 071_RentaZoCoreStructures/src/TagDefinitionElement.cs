using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;
using System.Linq;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Immutable.
    /// </summary>
    public class TagDefinitionElement : ICompactSerializable
    {
        /// <summary>
        /// Whether the tag is required to be present in the target document as well.
        /// </summary>
        public enum RequiredType
        {
            /// <summary>
            /// Tag is not required, but if it is present, the issue that it is removed will be red flagged.
            /// </summary>
            Normal = 0,
            /// <summary>
            /// Tag can be removed with impunity.
            /// </summary>
            Optional = 1,
            /// <summary>
            /// Tag needs to be in the target document, but the translators may move it inside the text.
            /// </summary>
            Required = 2,
            /// <summary>
            /// An empty (unary) tag, as the chained converter defines for Word's tw:it.
            /// </summary>
            Unary = 3,
            // 222's TargetValidity: tags whose missing copies are errors (Table), and removable tags left out of the missing/extra-tag warnings (Yes)
            Table = Required,
            Yes = Optional,
            // 082's LongSegmentHandler (the mq:oversized tag)
            None = 4,
            // 168's XLIFF 2 filter (its mq:ch and mq:xliff2 tags)
            Unknown = Normal,
        } 

        private readonly string name;
        /// <summary>
        /// The name of the element (tag) in the document.
        /// </summary>
        public string Name { get { return name; } }
        
        /// <summary>
        /// Returns true if <c>name</c> is the name of an attribute defined on this tag.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool HasAttribute(String name)
        {
            // The name match is exact and case-sensitive; use GetAttribute for a case-insensitive
            // lookup.
            return this.Attributes.Exists(delegate(TagDefinitionAttribute t) { return t.Name.Equals(name); });
        }
        
		private readonly RequiredType tagRequired;
        /// <summary>
        /// Whether the element is required in the target document.
        /// </summary>
        /// <value></value>
        public RequiredType TagRequired { get { return tagRequired; } }
        
        
        /// <summary>
        /// The initializer matters only for the buffer constructor: when flag 1 is clear, the list
        /// stays empty instead of null.
        /// </summary>
        private readonly List<TagDefinitionAttribute> attributes = new List<TagDefinitionAttribute>();
        public List<TagDefinitionAttribute> Attributes { get { return attributes; } }


        public TagDefinitionElement(string name, RequiredType tagRequired, List<TagDefinitionAttribute> attributes)
        {
            this.name = name;
            this.tagRequired = tagRequired;
            // The list is stored as passed, not copied, so later changes by the caller show
            // through Attributes.
            this.attributes = attributes;
        }

        /// <summary>
        /// Creates a copy of this element that also holds the attributes of <c>other</c> not yet present by name.
        /// Both elements must have the same name.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public TagDefinitionElement CloneAndMerge(TagDefinitionElement other)
        {
            // This is a new list, so merging leaves this element's own attributes untouched.
            List<TagDefinitionAttribute> newAttributes = new List<TagDefinitionAttribute>(Attributes);
            TagDefinitionElement ret;
            if (other.Name != Name) { throw new ApplicationException("Merging tags with different names is not normal."); }

            foreach (TagDefinitionAttribute attr in other.Attributes)
            {
                // The check runs against this element's original list, not newAttributes, so names
                // repeated inside other are all added. For example, {a} merged with {a, b, b}
                // gives {a, b, b}. On a clash this element's definition wins, and tagRequired is
                // always taken from this element.
                if (!Attributes.Exists(delegate(TagDefinitionAttribute a) { return a.Name.Equals(attr.Name); }))
                {
                    newAttributes.Add(attr);
                }
            }
            
            ret = new TagDefinitionElement(Name, this.tagRequired, newAttributes);
            return ret;
        }
        
        public TagDefinitionElement Clone()
        {
            // This copies the list but shares the attribute objects, which cannot change.
            TagDefinitionElement ret = new TagDefinitionElement(Name, this.tagRequired, new List<TagDefinitionAttribute>(this.attributes));
            return ret;
        }

        public List<String> GetAttributeNames()
        {
            List<String> ret = new List<String>();
            foreach (TagDefinitionAttribute def in this.attributes) { ret.Add(def.Name); }

            return ret;
        }
        
        /// <summary>
        /// Returns the requested attribute or null, if not found.
        /// </summary>
        /// <param name="attName"></param>
        /// <param name="handleNamesCaseInsensitive"></param>
        /// <returns></returns>
        public TagDefinitionAttribute GetAttribute(string attName, bool handleNamesCaseInsensitive = false)
        {
            foreach (TagDefinitionAttribute att in attributes)
            {
                if (handleNamesCaseInsensitive)
                {
                    // Comparison uses invariant lowercase; the first match in list order is
                    // returned.
                    if (att.Name.ToLowerInvariant() != attName.ToLowerInvariant()) { continue; }
                    return att;
                }
                if (att.Name == attName) { return att; }
            }
            return null;
        }

        public bool Equals(TagDefinitionElement obj)
        {
            if (obj == null) return false;
            if (Name.Equals(obj.Name))
            {
                if (tagRequired.Equals(obj.tagRequired))
                {
                    // SequenceEqual is order-sensitive, so the same attributes in a different
                    // order make the elements unequal.
                    if (Attributes.SequenceEqual(obj.Attributes)) { return true; }
                }
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as TagDefinitionElement);
        }

        public override int GetHashCode()
        {
            int hashCode = 19;
            // The hash follows attribute order, consistent with the order-sensitive Equals.
            foreach (TagDefinitionAttribute att in this.Attributes)
            {
                hashCode = hashCode * 31 + att.GetHashCode();
            }
            hashCode = hashCode * 31 + Name.GetHashCode();
            return hashCode * 31 + tagRequired.GetHashCode();
        }

        #region Compact serialization

        public void CompactSave(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf, false, false);
            //1st byte: 8 flags that are globaly applicable.
            if (Attributes != null && Attributes.Count > 0) { helper.SetFlag(1); }
            // Normal is stored as neither flag 2 nor flag 3. The reader tests flag 2 before flag
            // 3.
            if (tagRequired == TagDefinitionElement.RequiredType.Required) { helper.SetFlag(2); }
            if (tagRequired == TagDefinitionElement.RequiredType.Optional) { helper.SetFlag(3); }
            helper.SaveFlags();


            buf.WriteString(Name);
            // The false argument must match the one passed to CreateAndCompactLoadArray when
            // loading.
            if (Attributes != null && Attributes.Count > 0) { buf.CompactSaveArray(Attributes, false); }
        }

        public TagDefinitionElement(ByteBuffer buf)
        {
            CompactSerializationHelper helper = new CompactSerializationHelper(buf);
            //1st byte: 8 flags that are globaly applicable.
            if (helper.IsFlagSet(2))
            {
                this.tagRequired = TagDefinitionElement.RequiredType.Required;
            }
            else if (helper.IsFlagSet(3))
            {
                this.tagRequired = TagDefinitionElement.RequiredType.Optional;
            }
            else
            {
                this.tagRequired = TagDefinitionElement.RequiredType.Normal;
            }


            this.name = buf.ReadString();
            if (helper.IsFlagSet(1))
            {
                this.attributes = loadAttributesAvoidEmptyNames(buf);
            }

            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }

        /// <summary>
        /// An attribute read with a null or empty name gets a fresh GUID name and keeps its four
        /// flags. As a result, such an element does not equal the one that was saved, and each load
        /// gives a different name.
        /// </summary>
        private List<TagDefinitionAttribute> loadAttributesAvoidEmptyNames(ByteBuffer buf)
        {
            List<TagDefinitionAttribute> attsFresh = new List<TagDefinitionAttribute>(buf.CreateAndCompactLoadArray(false, (b => new TagDefinitionAttribute(b))));
            List<TagDefinitionAttribute> ret = new List<TagDefinitionAttribute>();
            foreach (TagDefinitionAttribute att in attsFresh)
            {
                if (string.IsNullOrEmpty(att.Name))
                {
                    TagDefinitionAttribute enjoyable = new TagDefinitionAttribute(System.Guid.NewGuid().ToString(), att.Filtered, att.Required, att.Translatable, att.ContentSpecific);
                    ret.Add(enjoyable);
                }
                else
                {
                    ret.Add(att);
                }
            }
            return ret;
        }
        #endregion
    }
}
