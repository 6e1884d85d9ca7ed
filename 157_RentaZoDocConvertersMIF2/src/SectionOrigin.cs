using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Describes the origin of this section char in terms of where it was. At the moment this only concerns
    /// formatting changes before or after the section char.
    /// </summary>
    public class SectionOrigin : IMifSerializable
    {        
        /// <summary>
        /// This is the order of the section in the file. The first section gets a number of 0,
        /// The second gets number 1 etc.
        /// </summary>
        public int SectionNumber = -1; //default value. this should be set in the parser

        /// <summary>
        /// The original section.
        /// </summary>
        public TextSourceType Origin = TextSourceType.Undefined;

        /// <summary>
        /// The guid of the original.
        /// </summary>
        public Guid OriginGuid = Guid.Empty;

        /// <summary>
        /// The inline tags that stand before the section
        /// </summary>
        private List<TagRepresentation> inlineTagsBeforeSection = new List<TagRepresentation>();

        /// <summary>
        /// Builds a fresh inline-tag SectionChar for every stored representation, so the caller can
        /// change the result without touching this origin. The first attribute is always added,
        /// even when its name and value are empty.
        /// </summary>
        public List<SectionChar> GetInlineTagsBeforeSection()
        {
            List<SectionChar> tags = new List<SectionChar>();
            foreach (TagRepresentation rep in inlineTagsBeforeSection)
            {
                SectionTag tag = new SectionTag(rep.TagType, rep.TagName);
                tag.Attributes.Add(new SectionAttribute(rep.AttributeName, rep.AttributeValue));
                // The second attribute is added only when both its name and value have text. One
                // that is present but blank is dropped, so a round trip through Set and Get can
                // lose it.
                if (!String.IsNullOrWhiteSpace(rep.AttributeName2) && !String.IsNullOrWhiteSpace(rep.AttributeValue2))
                {
                    tag.Attributes.Add(new SectionAttribute(rep.AttributeName2, rep.AttributeValue2));
                }
                tags.Add(SectionChar.CreateITag(tag, rep.Bold, rep.Italic, rep.Underline, rep.Superscript, rep.Subscipt));
            }
            return tags;
        }


        /// <summary>
        /// Filters on the tag name "font", ignoring case. Only the first attribute is carried over, and
        /// any second attribute is left off.
        /// </summary>
        public List<SectionChar> GetFontInlineTagsBeforeSection()
        {
            List<SectionChar> tags = new List<SectionChar>();
            foreach (TagRepresentation rep in inlineTagsBeforeSection.Where(x => String.Equals(x.TagName, "font", StringComparison.OrdinalIgnoreCase)))
            {
                SectionTag tag = new SectionTag(rep.TagType, rep.TagName);
                tag.Attributes.Add(new SectionAttribute(rep.AttributeName, rep.AttributeValue));
                tags.Add(SectionChar.CreateITag(tag, rep.Bold, rep.Italic, rep.Underline, rep.Superscript, rep.Subscipt));
            }
            return tags;
        }


        /// <summary>
        /// Replaces the inline tags before the section with the inline tags of the given section chars
        /// </summary>
        public void SetInLineTagsBeforeSection(List<SectionChar> value)
        {
            // Replaces the whole list; an empty input leaves no tags before the section. Chars
            // without an ITag are skipped without notice.
            inlineTagsBeforeSection.Clear();
            foreach (SectionChar secChar in value)
            {
                if (secChar.ITag != null)
                {
                    TagRepresentation tagRep = new TagRepresentation();
                    tagRep.TagName = secChar.ITag.Name;
                    // First() throws when the tag has no attributes, so every inline tag stored
                    // here needs at least one.
                    tagRep.AttributeName = secChar.ITag.Attributes.First().Name;
                    tagRep.AttributeValue = secChar.ITag.Attributes.First().Value;
                    // A third or later attribute is never kept, because the representation has
                    // room for only two.
                    if (secChar.ITag.Attributes.Count > 1)
                    {
                        tagRep.AttributeName2 = secChar.ITag.Attributes[1].Name;
                        tagRep.AttributeValue2 = secChar.ITag.Attributes[1].Value;
                    }
                    tagRep.TagType = secChar.ITag.TagType;

                    tagRep.Bold = secChar.FmtBold;
                    tagRep.Italic = secChar.FmtItalic;
                    tagRep.Underline = secChar.FmtUnderline;
                    tagRep.Subscipt = secChar.FmtSub;
                    tagRep.Superscript = secChar.FmtSuper;
                    inlineTagsBeforeSection.Add(tagRep);
                }
            }
        }

        /// <summary>
        /// Add the TageList to this in the prototype sections creation time in the TextSection
        /// </summary>
        /// <param name="secChar">This must be an inlineTag, the method will add its representation to the appropriate tag list</param>
        public void AddInlineTagBeforeSections(SectionChar secChar)
        {
            // Appends to the existing list without clearing it, so calling this twice with the
            // same char stores the tag twice.
            if (secChar.ITag != null)
            {
                TagRepresentation tagRep = new TagRepresentation();                
                tagRep.TagName = secChar.ITag.Name;
                // Throws when the inline tag has no attributes, the same rule as in the setter.
                tagRep.AttributeName = secChar.ITag.Attributes.First().Name;
                tagRep.AttributeValue = secChar.ITag.Attributes.First().Value;
                if (secChar.ITag.Attributes.Count > 1)
                {
                    tagRep.AttributeName2 = secChar.ITag.Attributes[1].Name;
                    tagRep.AttributeValue2 = secChar.ITag.Attributes[1].Value;
                }
                tagRep.TagType = secChar.ITag.TagType;

                tagRep.Bold = secChar.FmtBold;
                tagRep.Italic = secChar.FmtItalic;
                tagRep.Underline = secChar.FmtUnderline;
                tagRep.Subscipt = secChar.FmtSub;
                tagRep.Superscript = secChar.FmtSuper;
                inlineTagsBeforeSection.Add(tagRep);
            }
        }

        /// <summary>
        /// Stored as plain representations rather than SectionChars so XmlSerializer can write the
        /// list in WriteToXml.
        /// </summary>
        private List<TagRepresentation> inlineTagsAfterSection = new List<TagRepresentation>();

        /// <summary>
        /// Gets the list of inlinetags created from the tagrepresentations
        /// </summary>
        public List<SectionChar> GetInlineTagsAfterSection()
        {
            List<SectionChar> tags = new List<SectionChar>();

            foreach (TagRepresentation rep in this.inlineTagsAfterSection)
            {
                SectionTag tag = new SectionTag(rep.TagType, rep.TagName);
                tag.Attributes.Add(new SectionAttribute(rep.AttributeName, rep.AttributeValue));
                // As with the tags before the section, a second attribute with a blank name or
                // value is left off.
                if (!String.IsNullOrWhiteSpace(rep.AttributeName2) && !String.IsNullOrWhiteSpace(rep.AttributeValue2))
                {
                    tag.Attributes.Add(new SectionAttribute(rep.AttributeName2, rep.AttributeValue2));
                }
                tags.Add(SectionChar.CreateITag(tag, rep.Bold, rep.Italic, rep.Underline, rep.Superscript, rep.Subscipt));
            }

            return tags;
        }

        /// <summary>
        /// Filters on the tag name "font", ignoring case, as the lookup before the section does.
        /// </summary>
        public List<SectionChar> GetFontInlineTagsAfterSection()
        {
            List<SectionChar> tags = new List<SectionChar>();
            foreach (TagRepresentation rep in this.inlineTagsAfterSection.Where(x => String.Equals(x.TagName, "font", StringComparison.OrdinalIgnoreCase)))
            {
                SectionTag tag = new SectionTag(rep.TagType, rep.TagName);
                tag.Attributes.Add(new SectionAttribute(rep.AttributeName, rep.AttributeValue));                
                tags.Add(SectionChar.CreateITag(tag, rep.Bold, rep.Italic, rep.Underline, rep.Superscript, rep.Subscipt));
            }

            return tags;
        }

        /// <summary>
        /// Replaces the inline tags after the section with the inline tags of the given section chars
        /// </summary>
        public void SetInlineTagsAfterSection(List<SectionChar> value)
        {
            // Clears first, so this replaces rather than adds to the list. Chars without an ITag
            // are ignored.
            inlineTagsAfterSection.Clear();
            foreach (SectionChar secChar in value)
            {
                if (secChar.ITag != null)
                {
                    TagRepresentation tagRep = new TagRepresentation();
                    tagRep.TagName = secChar.ITag.Name;
                    tagRep.AttributeName = secChar.ITag.Attributes.First().Name;
                    tagRep.AttributeValue = secChar.ITag.Attributes.First().Value;
                    if (secChar.ITag.Attributes.Count > 1)
                    {
                        tagRep.AttributeName2 = secChar.ITag.Attributes[1].Name;
                        tagRep.AttributeValue2 = secChar.ITag.Attributes[1].Value;
                    }
                    tagRep.TagType = secChar.ITag.TagType;

                    tagRep.Bold = secChar.FmtBold;
                    tagRep.Italic = secChar.FmtItalic;
                    tagRep.Underline = secChar.FmtUnderline;
                    tagRep.Subscipt = secChar.FmtSub;
                    tagRep.Superscript = secChar.FmtSuper;
                    inlineTagsAfterSection.Add(tagRep);
                }
            }
        }

        /// <summary>
        /// Add the TageList to this in the prototype sections creation time in the TextSection
        /// </summary>
        /// <param name="secChar">This must be an inlineTag, the method will add its representation to the appropriate tag list</param>
        public void AddInlineTagAfterSections(SectionChar secChar)
        {
            // Appends without a duplicate check, so the order of calls is the order the tags are
            // rebuilt in.
            if (secChar.ITag != null)
            {
                TagRepresentation tagRep = new TagRepresentation();
                tagRep.TagName = secChar.ITag.Name;
                tagRep.AttributeName = secChar.ITag.Attributes.First().Name;
                tagRep.AttributeValue = secChar.ITag.Attributes.First().Value;
                if (secChar.ITag.Attributes.Count > 1)
                {
                    tagRep.AttributeName2 = secChar.ITag.Attributes[1].Name;
                    tagRep.AttributeValue2 = secChar.ITag.Attributes[1].Value;
                }
                tagRep.TagType = secChar.ITag.TagType;

                tagRep.Bold = secChar.FmtBold;
                tagRep.Italic = secChar.FmtItalic;
                tagRep.Underline = secChar.FmtUnderline;
                tagRep.Subscipt = secChar.FmtSub;
                tagRep.Superscript = secChar.FmtSuper;
                inlineTagsAfterSection.Add(tagRep);
            }
        }

        /// <summary>
        /// If the section comes from a condition, the guid of the placeholder marker
        /// that contains the condition from where the section comes from
        /// </summary>
        public Guid ConditionContentPlaceholderGuid = Guid.Empty;


        /// <summary>
        /// If the section comes from a show-condition, the guid of the hypertext tag
        /// that contains the shown condition.
        /// </summary>
        public Guid ShownConditionalGuid = Guid.Empty;

        /// <summary>
        /// True only when a placeholder guid has been set. ShownConditionalGuid plays no part in
        /// this.
        /// </summary>
        public bool ComesFromHiddenCondition
        {
            get
            {
                return ConditionContentPlaceholderGuid != Guid.Empty;
            }
        }

        /// <summary>
        /// To keep the unicity of the section chars
        /// </summary>
        public int MarkerUniqueNumber = -1; //default value. This must be unique in the whole document. 
        
        /// <summary>
        /// The tag lists are rebuilt through the Get and Set pair rather than shared, so changing
        /// the copy's tags leaves this instance alone. Blank second attributes are lost along the
        /// way.
        /// </summary>
        public SectionOrigin Copy()
        {
            SectionOrigin copy = new SectionOrigin()
            {
                SectionNumber = SectionNumber,
                Origin = Origin,
                OriginGuid = OriginGuid,
                ConditionContentPlaceholderGuid = ConditionContentPlaceholderGuid,
                ShownConditionalGuid = ShownConditionalGuid,
                MarkerUniqueNumber = MarkerUniqueNumber
            };
            copy.SetInLineTagsBeforeSection(this.GetInlineTagsBeforeSection());
            copy.SetInlineTagsAfterSection(this.GetInlineTagsAfterSection());

            return copy;

        }

        #region "XML serialization"
        public SectionOrigin() { }

        public SectionOrigin(XmlReader reader)
        {
            // Moves past the SectionOrigin wrapper element written by WriteToXml. The fields are
            // then read in a fixed order with no name check.
            reader.Read(); //The root element is when we created the XmlSerializer
            //Don't check name get the properties
            XmlSerializer intSerializer = new XmlSerializer(typeof(int));
            // This order must match WriteToXml exactly: two ints, the source type, three guids,
            // then the two tag lists. SectionNumber comes first and MarkerUniqueNumber second,
            // because both are written as plain int elements that the reader cannot tell apart.
            SectionNumber = (int)intSerializer.Deserialize(reader);
            MarkerUniqueNumber = (int)intSerializer.Deserialize(reader);
            XmlSerializer sourceTypeSerializer = new XmlSerializer(typeof(TextSourceType));
            Origin = (TextSourceType)sourceTypeSerializer.Deserialize(reader);
            XmlSerializer guidSerializer = new XmlSerializer(typeof(Guid));
            OriginGuid = (Guid)guidSerializer.Deserialize(reader);
            ConditionContentPlaceholderGuid = (Guid)guidSerializer.Deserialize(reader);
            ShownConditionalGuid = (Guid)guidSerializer.Deserialize(reader);
            XmlSerializer tagListSerializer = new XmlSerializer(typeof(List<TagRepresentation>));
            inlineTagsBeforeSection = (List<TagRepresentation>)tagListSerializer.Deserialize(reader);
            inlineTagsAfterSection = (List<TagRepresentation>)tagListSerializer.Deserialize(reader);
        }

        /// <summary>
        /// Writes each field as its own XmlSerializer root element inside SectionOrigin. Reordering
        /// these lines breaks the reading constructor.
        /// </summary>
        public void WriteToXml(XmlTextWriter dest)
        {
            dest.WriteStartElement("SectionOrigin");
            XmlSerializer intSerializer = new XmlSerializer(typeof(int));
            //In the constructor we don't check the name we don't need it
            intSerializer.Serialize(dest, SectionNumber);
            intSerializer.Serialize(dest, MarkerUniqueNumber);            
            XmlSerializer sourceTypeSerializer = new XmlSerializer(typeof(TextSourceType));
            sourceTypeSerializer.Serialize(dest, Origin);
            XmlSerializer guidSerializer = new XmlSerializer(typeof(Guid));
            guidSerializer.Serialize(dest, OriginGuid);
            guidSerializer.Serialize(dest, ConditionContentPlaceholderGuid);
            guidSerializer.Serialize(dest, ShownConditionalGuid);
            XmlSerializer tagListSerializer = new XmlSerializer(typeof(List<TagRepresentation>));
            tagListSerializer.Serialize(dest, this.inlineTagsBeforeSection);
            tagListSerializer.Serialize(dest, this.inlineTagsAfterSection);
            dest.WriteEndElement();
        }
        #endregion
    }

}
